using BeldeVia.Common.Utilities;

namespace BeldeVia.UI
{
    /// <summary>
    /// Resource locator for XAML: hands out the view model registered for T in the service locator.
    /// </summary>
    public class ViewModelLocatorBase<T> where T : class
    {
        public T ViewModel => ServiceLocator.IsInitialized ? ServiceLocator.Instance.GetExistingInstanceOrDefault<T>() : null;
    }
}
