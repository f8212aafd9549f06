using BeldeVia;
using BeldeVia.Training;

namespace BeldeVia.training.ToolParameters.Standard
{
  /// <summary>
  /// Product Variant Parameters.
  /// Framework Intern use only.
  /// Change of this class could influence subsequent interfaces.
  /// </summary>
  class GreenProductVariantParameters : GreenStandardParameters, BeldeVia.Training.IGreenProductVariantParameters
  {
    /// <summary>
    /// Config parameter product knowledge. If the flag is active, product knowledge will  be extracted during training.
    /// </summary>
    public bool ProductKnowledge
    {
      get
      {
        // Only the exact lowercase string "true" reads as true. Any other stored value reads as
        // false.
        return this["training_parameters/product_knowledge"] == "true";
      }
      set
      {
        // Stored as lowercase text so the getter's exact comparison round-trips.
        this["training_parameters/product_knowledge"] = value ? "true" : "false";
        RaisePropertyChanged("ProductKnowledge");
      }
    }

    /// <summary>
    /// Input data type. It will be set automatically according to the set product knowledge.
    /// </summary>
    public string InputDataType
    {
      get
      {
        return this["training_parameters/input_data_type"];
      }
      set
      {
        this["training_parameters/input_data_type"] = value;
        RaisePropertyChanged("InputDataType");
      }
    }

    /// <summary>
    /// Name of a product set. Used to tag the product knowledge for subsequent uses.
    /// </summary>
    public string ProductSet
    {
      get
      {
        return this["training_parameters/product_set"];
      }
      set
      {
        this["training_parameters/product_set"] = value;
        RaisePropertyChanged("ProductSet");
      }
    }

    #region Constructor
    public GreenProductVariantParameters(Tool tool)
      : base(tool)
    {
    }
    #endregion

    #region Helpers

    /// <summary>
    /// These are absolute paths built from the current workspace, stream and tool names on every
    /// access. Writes through them bypass this class's indexer, so its change signals are not
    /// raised automatically.
    /// </summary>
    private string ProductVariantProductKnowledgeParamPath => "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/training_parameters/product_knowledge";
    private string ProductVariantInputDataTypeParamPath => "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/training_parameters/input_data_type";
    private string TrainingModeParamPath => "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/training_parameters/training_mode";

    /// <summary>
    /// Set input data type and product knowledge parameter to product knowledge.
    /// </summary>
    public void SetProductKnowledge()
    {
      tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantProductKnowledgeParamPath, "true");
      tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantInputDataTypeParamPath, "single");
      // Training mode is "product_variant" for both knowledge kinds. Only the flag and the input
      // data type tell them apart.
      tool.Stream.Workspace.LibraryAccess.SetParameter(TrainingModeParamPath, "product_variant");

      // product variant is in training_parameters
      SignalChanged("ProductKnowledge");
      // Signalled by hand because the writes above bypass the indexer. Training mode has no
      // property here, so it gets no signal.
      SignalChanged("InputDataType");

      // raise property changes
      RaisePropertyChanged("ProductKnowledge");
      RaisePropertyChanged("InputDataType");
    }

    /// <summary>
    /// Set input data type and product knowledge parameter to defect knowledge.
    /// </summary>
    public void SetDefectKnowledge()
    {
      // Mirror of SetProductKnowledge: flag "false" always pairs with input data type "multi".
      tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantProductKnowledgeParamPath, "false");
      tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantInputDataTypeParamPath, "multi");
      tool.Stream.Workspace.LibraryAccess.SetParameter(TrainingModeParamPath, "product_variant");

      // product variant is in training_parameters
      SignalChanged("ProductKnowledge");
      SignalChanged("InputDataType");

      // raise property changes
      RaisePropertyChanged("ProductKnowledge");
      RaisePropertyChanged("InputDataType");
    }
    #endregion
  }

}
