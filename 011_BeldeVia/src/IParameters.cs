using System.Xml;
using System.ComponentModel;

namespace BeldeVia
{    
    /// <summary>
    /// A single parameter object.
    /// </summary>
    public interface IParameters : INotifyPropertyChanged
    {
        /// <summary>
        /// An xml document listing all the parameters.
        /// </summary>
        XmlDocument List { get; }

        /// <summary>
        /// Parameter Accessor.
        /// </summary>
        /// <param name="name">Name of the parameter</param>
        /// <returns></returns>
        string this[string name] { get; set; }


        /// <summary>
        /// Event raised on changes to a parameter value.
        /// </summary>
        event ParameterChangedHandler Changed;

        /// <summary>
        /// Event raised asynchronously on changes to a parameter value.
        /// </summary>
        event ParameterChangedHandler ChangedAsync;

    }
}
