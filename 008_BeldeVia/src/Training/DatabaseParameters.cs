using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;

namespace BeldeVia.Training
{
  /// <summary>
  /// 2nd Version of Tool Database Parameters.
  /// Framework Intern, use only.
  /// Changes to this class could influence subsequent Interfaces.
  /// </summary>
  class DatabaseParameters : Parameters, IToolDatabaseParameters
  {
    #region Instance Management
    protected Tool tool;

    internal DatabaseParameters(Tool tool)
      : base(tool.LibraryAccess, new SingleValueCache<XmlDocument>(() => ToolParameters.LoadTree(tool, "database_parameters"), tool.LibraryAccess.UseCaching))
    {
      this.tool = tool;
    }
    #endregion


    internal override void Invalidate()
    {
      base.Invalidate();
      // Every invalidation also marks the owning workspace as modified.
      tool.Stream.Workspace.SignalModified();
    }

    #region Parameters List
    /// <SUMMARY>
    /// Return Base XPath
    /// </SUMMARY>
    protected override string BasePath
    {
      get
      {
        return "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/database_parameters/";
      }
    }

    /// <summary>
    /// List of Parameter
    /// </summary>
    /// <param name="name">Name of Parameter</param>
    /// <returns>Value of Parameter</returns>
    public override string this[string name]
    {
      get
      {
        XmlElement e = List.DocumentElement;

        // Set on every read, even when the lookup below then throws.
        tool.Status.IsLoaded = true;

        // Each slash-separated segment selects the first child whose "name" attribute matches. For
        // example, "a/b" finds element a, then its child b, then b's "value" child.
        string[] names = name.Split('/');
        for (int i = 0; i < names.Length; i++)
        {
          string n = names[i];
          e = e != null ? e.ChildNodes.Cast<XmlElement>().FirstOrDefault((el) => el.GetAttribute("name") == n) : null;
        }

        e = e != null ? e.ChildNodes.Cast<XmlElement>().FirstOrDefault((el) => el.LocalName == "value") : null;
        // A missing segment and a missing value element raise the same exception.
        if (e == null)
        {
          throw new InvalidArgumentException("Unknown parameter name: " + name);
        }

        return e.InnerText;
      }
      set
      {
        LibraryAccess.SetParameter(BasePath + name, value);
        SignalChanged(name);
        RaisePropertyChanged("List");     // properties fetching from lists will change
      }
    }
    #endregion

  }
}
