/*
 * Typed accessors over a tool's string-valued parameters: properties read or write a relative key
 * through the string indexer and convert the text to bool (the literal "true"/"false"), int,
 * double, enum (parsed ignoring case, written lower-case) or a JSON dictionary via Converter.
 * ToolParametersStandard keeps the owning Tool, builds the tool-scoped base path on every access,
 * sends writes straight to LibraryAccess.SetParameter and cuts the tool's own subtree out of the
 * full parameter listing. The Red and Green standard and product-variant classes build on it, and
 * AnomalyDetectionParameters derives from ToolParameters and uses different key prefixes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.IO;

using BeldeVia;
using BeldeVia.Data;
using BeldeVia.Local;
using BeldeVia.Training;

namespace BeldeVia.Runtime
{
   /// <summary>
   /// Keys here sit under training/, processing/ and post_processing/, unlike the
   /// post_process_parameters/ prefix used by RedStandardParameters, so the two classes do not
   /// share stored values.
   /// </summary>
   internal class AnomalyDetectionParameters : ToolParameters, IAnomalyDetectionParameters
   {
      internal AnomalyDetectionParameters(Tool tool) : base(tool) { }

      /// <summary>
      /// Read-only; Enum.Parse ignores case but throws ArgumentException when the stored text names
      /// no RedCapacity member.
      /// </summary>
      public RedCapacity Capacity => (RedCapacity)Enum.Parse(typeof(RedCapacity), this["training/red/capacity"], true);
      
      public IReadOnlyDictionary<string, double> RegionThresholds
      {
         get => Converter.ToReadOnlyDictionaryStringDouble(this["post_processing/red/region_thresholds"]);
         set
         {
            // The thresholds are stored first and the auto-threshold flag is cleared second, so an
            // explicit threshold set always leaves AutoThresholdOn false.
            this["post_processing/red/region_thresholds"] = Converter.ToJson(value);
            AutoThresholdOn = false;
         }
      }

      public IReadOnlyDictionary<string, string> RegionColors
      {
         get => Converter.ToReadOnlyDictionaryStringString(this["post_processing/red/region_colors"]);
         set => this["post_processing/red/region_colors"] = Converter.ToJson(value);
      }

      public bool SimpleRegions
      {
         // Only the exact lower-case text "true" reads as true; "True", an empty string or any
         // other text reads as false.
         get => this["post_processing/red/simple_regions"] == "true";
         set => this["post_processing/red/simple_regions"] = value ? "true" : "false";
      }

      public string RegionFilter
      {
         get => this["post_processing/red/region_filter"];
         set => this["post_processing/red/region_filter"] = value;
      }
      [ParameterType(1d, "", "[1,10]")]
      public int SamplingIterations
      {
         // int.Parse throws FormatException on non-numeric text; the setter writes with the
         // invariant culture.
         get => int.Parse(this["processing/red/sampling_iterations"]);
         set => this["processing/red/sampling_iterations"] = value.ToString(CultureInfo.InvariantCulture);
      }

      public AutoThresholdMode AutoThresholdMode
      {
         get => (AutoThresholdMode)Enum.Parse(typeof(AutoThresholdMode), this["post_processing/red/auto_threshold_mode"], true);
         // Writes the lower-cased member name, which the case-insensitive getter parses back to
         // the same value.
         set => this["post_processing/red/auto_threshold_mode"] = value.ToString().ToLower();
      }

      public bool AutoThresholdOn
      {
         get => this["post_processing/red/auto_threshold_on"] == "true";
         set => this["post_processing/red/auto_threshold_on"] = value ? "true" : "false";
      }
   }


   /// <summary>
   /// Adds the product-variant keys to the Green standard set; the two Set methods write the paired
   /// knowledge and input-type keys together.
   /// </summary>
   internal class GreenProductVariantParameters : GreenStandardParameters, IGreenProductVariantParameters
   {
      public bool ProductKnowledge
      {
         get => this["runtime_parameters/product_knowledge"] == "true";
         set => this["runtime_parameters/product_knowledge"] = value ? "true" : "false";
      }

      public string InputDataType
      {
         get
         {
            return this["runtime_parameters/input_data_type"];
         }
         set
         {
            this["runtime_parameters/input_data_type"] = value;
         }
      }

      public string ProductSet
      {
         get => this["runtime_parameters/product_set"];
         set => this["runtime_parameters/product_set"] = value;
      }

      public GreenProductVariantParameters(Tool tool) : base(tool) { }

      /// <summary>
      /// Absolute path equal to BasePath plus the key, rebuilt on each access from the current
      /// workspace, stream and tool names.
      /// </summary>
      private string ProductVariantProductKnowledgeParamPath => $"workspaces/{tool.Stream.Workspace.UniqueName}/streams/{tool.Stream.Name}/tools/{tool.Name}/runtime_parameters/product_knowledge";

      private string ProductVariantInputDataTypeParamPath => $"workspaces/{tool.Stream.Workspace.UniqueName}/streams/{tool.Stream.Name}/tools/{tool.Name}/runtime_parameters/input_data_type";
      /// <summary>
      /// Pairs product_knowledge "true" with input_data_type "single"; SetDefectKnowledge pairs
      /// "false" with "multi". These go to LibraryAccess directly with the full path, which matches
      /// what the indexer setter would write.
      /// </summary>
      public void SetProductKnowledge()
      {
         tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantProductKnowledgeParamPath, "true");
         tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantInputDataTypeParamPath, "single");
      }

      public void SetDefectKnowledge()
      {
         tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantProductKnowledgeParamPath, "false");
         tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantInputDataTypeParamPath, "multi");
      }
   }


   internal class GreenStandardParameters : ToolParametersStandard, IGreenStandardParameters
   {
      public GreenStandardParameters(Tool tool) : base(tool) { }

      public double ProbabilityThreshold
      {
         get
         {
            // Returns a value only when every tag shares one threshold, e.g. {a:0.5, b:0.5} gives
            // 0.5 while {a:0.5, b:0.7} throws; an empty dictionary yields a distinct count of 0
            // and also throws.
            if (TagThresholds.Values.Distinct().Count() == 1)
               return TagThresholds.Values.First();
            else
               throw new InvalidOperationException("The thresholds for each class are set differently. Use IGreenStandardParameters.TagThresholds to verify.");
         }
         // Keeps the existing tag keys and gives each the new value, so no tags are added; with no
         // tags an empty dictionary is written.
         set => TagThresholds = TagThresholds.ToDictionary(kvp => kvp.Key, kvp => value);
      }

      public IReadOnlyDictionary<string, double> TagThresholds
      {
         get => Converter.ToReadOnlyDictionaryStringDouble(this["post_process_parameters/green/tag_thresholds"]);
         set
         {
            this["post_process_parameters/green/tag_thresholds"] = Converter.ToJson(value);
         }
      }
      public IReadOnlyDictionary<string, double> TagUncertainties
      {
         get => Converter.ToReadOnlyDictionaryStringDouble(this["post_process_parameters/green/tag_uncertainty"]);
         set => this["post_process_parameters/green/tag_uncertainty"] = Converter.ToJson(value);
      }

      public IReadOnlyDictionary<string, string> TagColors
      {
         get => Converter.ToReadOnlyDictionaryStringString(this["post_process_parameters/green/tag_colors"]);
         set => this["post_process_parameters/green/tag_colors"] = Converter.ToJson(value);
      }

      public int BatchSize
      {
         get
         {
            // Parsed and written without an explicit culture, unlike the invariant-culture
            // properties elsewhere in this file.
            return int.Parse(this["runtime_parameters/batch_size"]);
         }
         set
         {
            this["runtime_parameters/batch_size"] = value.ToString();
         }
      }
   }


   /// <summary>
   /// Red counterpart of GreenProductVariantParameters with the same keys and the same paired
   /// writes.
   /// </summary>
   internal class RedProductVariantParameters : RedStandardParameters, IRedProductVariantParameters
   {
      public bool ProductKnowledge
      {
         get => this["runtime_parameters/product_knowledge"] == "true";
         set => this["runtime_parameters/product_knowledge"] = value ? "true" : "false";
      }
      public string InputDataType
      {
         get => this["runtime_parameters/input_data_type"];
         set => this["runtime_parameters/input_data_type"] = value;
      }
      public string ProductSet
      {
         get => this["runtime_parameters/product_set"];
         set => this["runtime_parameters/product_set"] = value;
      }

      public RedProductVariantParameters(Tool tool) : base(tool) { }

      private string ProductVariantProductKnowledgeParamPath => $"workspaces/{tool.Stream.Workspace.UniqueName}/streams/{tool.Stream.Name}/tools/{tool.Name}/runtime_parameters/product_knowledge";

      private string ProductVariantInputDataTypeParamPath => $"workspaces/{tool.Stream.Workspace.UniqueName}/streams/{tool.Stream.Name}/tools/{tool.Name}/runtime_parameters/input_data_type";

      public void SetProductKnowledge()
      {
         tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantProductKnowledgeParamPath, "true");
         tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantInputDataTypeParamPath, "single");
      }

      public void SetDefectKnowledge()
      {
         tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantProductKnowledgeParamPath, "false");
         tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantInputDataTypeParamPath, "multi");
      }
   }

   /// <summary>
   /// Red standard settings stored under post_process_parameters/red and runtime_parameters.
   /// </summary>
   internal class RedStandardParameters : ToolParametersStandard, IRedStandardParameters
   {
      public RedStandardParameters(Tool tool) : base(tool) { }

      public IReadOnlyDictionary<string, double> RegionThresholds
      {
         get => Converter.ToReadOnlyDictionaryStringDouble(this["post_process_parameters/red/region_thresholds"]);
         set
         {
            this["post_process_parameters/red/region_thresholds"] = Converter.ToJson(value);
            AutoThresholdOn = false;
         }
      }

      public IReadOnlyDictionary<string, string> ClassColors
      {
         // Stored under the region_colors key even though the property is named ClassColors.
         get => Converter.ToReadOnlyDictionaryStringString(this["post_process_parameters/red/region_colors"]);
         set => this["post_process_parameters/red/region_colors"] = Converter.ToJson(value);
      }

      public bool SimpleRegions
      {
         get => this["post_process_parameters/red/simple_regions"] == "true";
         set => this["post_process_parameters/red/simple_regions"] = value ? "true" : "false";
      }

      public string RegionFilter
      {
         get => this["post_process_parameters/red/region_filter"];
         set => this["post_process_parameters/red/region_filter"] = value;
      }

      public bool OptimizedBatchSizeOn
      {
         get
         {
            // True only when max_batch_size is exactly 8192; the setter writes 8192 or 32, so any
            // other stored value such as 64 reads as false, and non-integer text throws
            // FormatException.
            if (int.Parse(this["runtime_parameters/max_batch_size"], CultureInfo.InvariantCulture) == 8192)
               return true;
            else
               return false;
         }
         set => this["runtime_parameters/max_batch_size"] = value ? "8192" : "32";
      }

      public bool RegionSmoothing
      {
         get => this["post_process_parameters/red/region_smoothing"] == "true";
         set => this["post_process_parameters/red/region_smoothing"] = value ? "true" : "false";
      }

      public AutoThresholdMode AutoThresholdMode
      {
         get => (AutoThresholdMode)Enum.Parse(typeof(AutoThresholdMode), this["post_process_parameters/red/auto_threshold_mode"], true);
         set => this["post_process_parameters/red/auto_threshold_mode"] = value.ToString().ToLower();
      }

      public bool AutoThresholdOn
      {
         get => this["post_process_parameters/red/auto_threshold_on"] == "true";
         set => this["post_process_parameters/red/auto_threshold_on"] = value ? "true" : "false";
      }

      /// <summary>
      /// Read-only value parsed with the invariant culture, so a decimal point is expected
      /// regardless of the machine's locale.
      /// </summary>
      public double TrainedAdaptiveDownsampling => double.Parse(this["runtime_parameters/adaptive_downsampling"], CultureInfo.InvariantCulture);
   }


   internal class ToolParametersStandard : Parameters, IToolParametersStandard
   {
      /// <summary>
      /// Kept so that paths are rebuilt from the tool's current names rather than fixed at
      /// construction.
      /// </summary>
      protected Tool tool;

      public ToolParametersStandard(Tool tool) : base(tool.Stream.Workspace.LibraryAccess)
      {
         this.tool = tool;
      }

      /// <summary>
      /// Ends with a slash so relative keys such as "runtime_parameters/trt_mode" can be appended
      /// directly.
      /// </summary>
      protected override string BasePath => $"workspaces/{tool.Stream.Workspace.UniqueName}/streams/{tool.Stream.Name}/tools/{tool.Name}/";

      public override XmlDocument List
      {
         get
         {
            var retval = new XmlDocument();
            // The listing holds the whole nested tree from the root; the next line selects this
            // tool's element through the workspaces, streams and tools groups and reloads the
            // document from that element alone, so the tool becomes the root. If no element
            // matches, SelectSingleNode returns null and reading OuterXml throws
            // NullReferenceException.
            retval.LoadXml(LibraryAccess.ListParameters(BasePath, -1));
            retval.LoadXml(retval.SelectSingleNode($"/parameters/group[@name='workspaces']/workspace[@name={Extension.XPathLiteral(tool.Stream.Workspace.UniqueName)}]/group[@name='streams']/stream[@name='{tool.Stream.Name}']/group[@name='tools']/tool[@name='{tool.Name}']").OuterXml);

            return retval;
         }
      }

      public override string this[string name]
      {
         get
         {
            return base[name];
         }
         set
         {
            // Writes go to LibraryAccess with the full path, while reads use the base indexer.
            LibraryAccess.SetParameter(BasePath + name, value);
         }
      }

      public TensorRTMode TensorRTMode
      {
         // Same enum pattern: parsed ignoring case, written as the lower-case member name.
         get => (TensorRTMode)Enum.Parse(typeof(TensorRTMode), this["runtime_parameters/trt_mode"], true);
         set => this["runtime_parameters/trt_mode"] = value.ToString().ToLower();
      }

      public int OptimizedBatch
      {
         // The three Optimized dimensions are read-only and throw FormatException if the stored
         // text is not an integer.
         get => int.Parse(this["runtime_parameters/optimized_batch"]);
      }

      public int OptimizedHeight
      {
         get => int.Parse(this["runtime_parameters/optimized_height"]);
      }

      public int OptimizedWidth
      {
         get => int.Parse(this["runtime_parameters/optimized_width"]);
      }

      public string SampleSelection
      {
         get
         {
            return this["runtime_parameters/sample_selection"];
         }
         set
         {
            this["runtime_parameters/sample_selection"] = value;
         }
      }
   }
}
