using System.Xml;

namespace BeldeVia.Runtime
{
    internal abstract class Parameters : IParameters
    {
        internal ILibraryAccess LibraryAccess { get; private set; }

        protected Parameters(ILibraryAccess libraryAccess)
        {
            LibraryAccess = libraryAccess;
        }

        /// <summary>
        /// Gets or sets a RalteFen.NET parameter value by its key. This setter is only available in the training API.
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        /// <returns>The parameter value.</returns>
        public virtual string this[string name]
        {
            // The full key is BasePath followed directly by name, with no separator added, so
            // BasePath must end with any delimiter the library expects.
            get { return LibraryAccess.GetParameter(BasePath + name, null); }
            set { throw new System.NotImplementedException("Setter not implemented for runtime workspace and streams"); }
        }

        /// <summary>
        /// Supplied by each subclass as the prefix that scopes its keys in the native library.
        /// </summary>
        protected abstract string BasePath { get; }
        public abstract XmlDocument List { get; }

        public event ParameterChangedHandler Changed;
        public event ParameterChangedHandler ChangedAsync;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
