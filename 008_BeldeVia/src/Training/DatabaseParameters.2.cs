using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BeldeVia.Data;

namespace BeldeVia.Training
{
  /// <summary>
  /// Reads walk the cached XML document instead of asking the library, while writes go through the
  /// library and then invalidate that cache so the next read reloads it.
  /// </summary>
  internal class DatabaseParameters : Parameters, IToolDatabaseParameters
  {
    protected Tool tool;

    internal override void Invalidate()
    {
      base.Invalidate();
      // Every invalidation, including the one a write triggers, also marks the owning workspace as
      // modified.
      tool.Stream.Workspace.SignalModified();
    }

    protected override string BasePath
    {
      get { return $"workspaces/{tool.Stream.Workspace.UniqueName}/streams/{tool.Stream.Name}/tools/{tool.Name}/database_parameters/"; }
    }

    public override string this[string name]
    {
      get
      {
        // It may happen that no changes have been made to database parameters through .NET interface. Then LoadXml 
        // wouldn't have been called. This can be fixed by marking the tool as loaded in that case:
        var element = List.DocumentElement;
        tool.Status.IsLoaded = true;

        // Parse all elements in the path, as '/' may be used in the command. Find the child element recursively.
        var path = name.Split('/');
        // Each segment picks the child whose "name" attribute matches, so "a/b" finds name="a" and
        // then its child name="b". A missing segment leaves element null for the rest of the chain
        // and ends in the exception below.
        foreach (var p in path)
          element = element?.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("name") == p);
        element = element?.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.LocalName == "value");

        if (element == null)
          throw new InvalidArgumentException("Unknown parameter name: " + name);

        return element.InnerText;
      }
      set
      {
        LibraryAccess.SetParameter(BasePath + name, value, null);
        SignalChanged(name);
        RaisePropertyChanged("List");
      }
    }
  }

  internal class GreenDatabaseParameters : DatabaseParameters, IGreenDatabaseParameters
  {
    public GreenDatabaseParameters(Tool tool) : base(tool)
    {
    }

    public bool Exclusive
    {
      // Stored text other than "true" in any casing reads as false.
      get { return this["exclusive"].ToLower() == "true"; }
      set
      {
        // The parameter is written before the labels are updated and before the database signals.
        this["exclusive"] = value.ToString().ToLower();
        tool.Database.UpdateLabels(true, true);
        RaisePropertyChanged("Exclusive");
        tool.Database.SignalChanged(null, true);
      }
    }

    public IReadOnlyCollection<string> LabeledClass
    {
      get { return Converter.ToReadOnlyCollectionString(this["labeled_tags"]); }
    }
  }
}
