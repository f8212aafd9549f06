/*
 * RedTool picks a parameter wrapper from its ToolType in the constructor and exposes it as
 * IRedParameters. KnownClasses, OptimizedTensorRT and OptimizeTarget each fetch and parse the
 * tool-info XML again on every access, so each read costs a library call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BeldeVia;
using BeldeVia.Data;
using BeldeVia.Local;

using System.Collections.ObjectModel;

namespace BeldeVia.Runtime
{
   internal class RedTool : Tool, IRedTool
   {
      internal RedTool(Stream stream, Tool parent, ToolModel tool) : base(stream, parent, tool)
      {
         // RedHighDetailQuick shares the RedStandard wrapper; a type with no case here leaves
         // parameters as the base constructor set it.
         switch (Type)
         {
            case ToolType.RedHighDetailQuick:
            case ToolType.RedStandard:
               parameters = new RedStandardParameters(this);
               break;
            case ToolType.AnomalyDetection:
               parameters = new AnomalyDetectionParameters(this);
               break;
            case ToolType.RedLegacy:
               parameters = new RedLegacyParameters(this);
               break;
            case ToolType.RedProductVariant:
               parameters = new RedProductVariantParameters(this);
               break;
         }
      }

      #region Properties
      /// <summary>
      /// The as cast yields null when the stored wrapper does not implement IRedParameters.
      /// </summary>
      public IRedParameters Parameters => parameters as IRedParameters;

      public ReadOnlyCollection<string> KnownClasses
      {
         get
         {
            var infoDoc = new XmlDocument();
            infoDoc.LoadXml(Stream.Workspace.LibraryAccess.GetToolInfo(Stream.Workspace.UniqueName, Stream.Name, Name));
            // Collects the name attribute of each class element in document order; no matching
            // elements gives an empty list.
            return new List<string>(infoDoc.SelectNodes("tool_info/known_classes/class").Cast<XmlElement>().Select(f => f.GetAttribute("name"))).AsReadOnly();
         }
      }

      public bool OptimizedTensorRT
      {
         get
         {
            var infoDoc = new XmlDocument();
            infoDoc.LoadXml(Stream.Workspace.LibraryAccess.GetToolInfo(Stream.Workspace.UniqueName, Stream.Name, Name));

            // True only when the optimized attribute is exactly "true"; a missing attribute gives
            // false.
            return infoDoc?.SelectSingleNode("tool_info/@optimized")?.Value == "true";
         }
      }

      public string OptimizeTarget
      {
         get
         {
            var infoDoc = new XmlDocument();
            infoDoc.LoadXml(Stream.Workspace.LibraryAccess.GetToolInfo(Stream.Workspace.UniqueName, Stream.Name, Name));

            // Null when the tool info has no optimize_target attribute.
            return infoDoc?.SelectSingleNode("tool_info/@optimize_target")?.Value;
         }
      }
      #endregion Properties
   }
}
