/*
 * Base class for parameter sets that are read from and written to the library under a path prefix
 * given by each subclass. The full parameter list comes from a shared single-value XML cache,
 * optionally passed through a filter, and every change signal first invalidates that cache. Change
 * notifications can be deferred: while any DeferChangedSignal handle is open, signals are held
 * back, and only the last name is sent once the final handle is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Threading.Tasks;

namespace BeldeVia.Training
{
  internal abstract class Parameters : IParameters, INotifyPropertyChanged, ICachedXmlDocument
  {
    protected System.ComponentModel.INotifyPropertyChanged owner;
    /// <summary>
    /// Applied on each read of the cached document. The constructor uses the identity function when
    /// no filter is given.
    /// </summary>
    private Func<XmlDocument, XmlDocument> filterCache;
    private SingleValueCache<XmlDocument> cache;
    /// <summary>
    /// Number of open Deferrer handles. While it is above zero, SignalChanged only records
    /// signalPending and the latest signalName.
    /// </summary>
    private int deferCounter;
    private bool signalPending;
    private string signalName;

    internal Parameters(ILibraryAccess libraryAccess, SingleValueCache<XmlDocument> cache, Func<XmlDocument, XmlDocument> filter = null)
    {
      LibraryAccess = libraryAccess;
      this.cache = cache;

      if (filter == null)
      {
        this.filterCache = (XmlDocument c) => c; 
      }
      else
      {
        this.filterCache = filter;
      }
    }

    SingleValueCache<XmlDocument> ICachedXmlDocument.Cache { get { return cache; } }

    internal virtual void Invalidate()
    {
      cache.Invalidate();
    }

    internal ILibraryAccess LibraryAccess { get; }
    protected abstract string BasePath { get; }

    /// <summary>
    /// Each read and write goes straight to the library with BasePath in front, e.g. BasePath "a/"
    /// and name "b" give "a/b". This base version does not signal and does not invalidate the
    /// cache.
    /// </summary>
    public virtual string this[string name]
    {
      get { return LibraryAccess.GetParameter(BasePath + name); }
      set { LibraryAccess.SetParameter(BasePath + name, value); }
    }

    public XmlDocument List => CachedXml;
    /// <summary>
    /// The filter runs on every access; the cache decides whether the document is fetched again.
    /// </summary>
    public XmlDocument CachedXml => filterCache(cache.GetValue());

    public IDisposable DeferChangedSignal()
    {
      return new Deferrer(this);
    }

    private class Deferrer : IDisposable
    {
      private Parameters parameters;

      public Deferrer(Parameters parameters)
      {
        lock (parameters)
        {
          this.parameters = parameters;
          parameters.deferCounter++;
        }
      }
      /// <summary>
      /// Example: two nested handles, with SignalChanged("x") and then SignalChanged("y") called
      /// inside them. Nothing fires until the outer handle is disposed, and then one signal is sent
      /// with "y".
      /// </summary>
      public void Dispose()
      {
        lock (parameters)
        {
          parameters.deferCounter--;
          if (parameters.signalPending && parameters.deferCounter == 0)
            parameters.SignalChanged(parameters.signalName);
          if (parameters.deferCounter == 0)
            parameters.signalPending = false;
        }
      }
    }

    /// <summary>
    /// The cache is invalidated even while signals are deferred, so List shows the change at once;
    /// only the events wait.
    /// </summary>
    internal void SignalChanged(string name)
    {
      Invalidate();

      if (deferCounter > 0)
      {
        signalPending = true;
        signalName = name;
        return;
      }

      if (ChangedAsync != null)
      {
        // Each async handler gets its own pool task, so a slow handler holds back neither the
        // others nor the caller. Changed then runs synchronously on this thread.
        foreach (ParameterChangedHandler handler in ChangedAsync.GetInvocationList())
          Task.Run(() => handler(name));
      }

      Changed?.Invoke(name);
    }

    public event ParameterChangedHandler Changed;
    public event ParameterChangedHandler ChangedAsync;

    internal void RaisePropertyChanged(string prop)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(prop));
    }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
