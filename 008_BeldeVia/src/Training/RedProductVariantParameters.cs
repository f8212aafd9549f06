namespace BeldeVia.Training
{
	/// <summary>
	/// Defines the parameters of a red tool for use with the Product Variant features
	/// </summary>
	class RedProductVariantParameters : RedStandardParameters, IRedProductVariantParameters
	{

		/// <summary>
		/// Takes the boolean true/false and sets the string format to true/false in the tool paramer.json
		/// </summary>
		public bool ProductKnowledge
		{
			get { return this["training_parameters/product_knowledge"] == "true"; }
			set
			{
				// This writes only product_knowledge. Input data type and training mode stay as
				// they are. SetProductKnowledge and SetDefectKnowledge change all three together.
				this["training_parameters/product_knowledge"] = value ? "true" : "false";
				RaisePropertyChanged(nameof(ProductKnowledge));
			}
		}

		public string InputDataType
		{
			get { return this["training_parameters/input_data_type"]; }
			set
			{
				this["training_parameters/input_data_type"] = value;
				RaisePropertyChanged(nameof(InputDataType));
			}
		}

		public string ProductSet
		{
			get { return this["training_parameters/product_set"]; }    // retrieves the value in the training_parameters.json
			set
			{
				this["training_parameters/product_set"] = value;       // sets the training_paramters.json
				RaisePropertyChanged(nameof(ProductSet));
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public RedProductVariantParameters(Tool tool) : base(tool)
		{

		}
		/// <summary>
		/// These are rebuilt on every access from the current workspace, stream and tool names.
		/// They address the same keys the indexer properties read.
		/// </summary>
		private string ProductVariantProductKnowledgeParamPath
		{ get { return "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/training_parameters/product_knowledge"; } }
		private string ProductVariantInputDataTypeParamPath
		{ get { return "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/training_parameters/input_data_type"; } }
		private string TrainingModeParamPath
		{ get { return "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/training_parameters/training_mode"; } }

		/// <summary>
		/// Sets the product kowledge and signals change
		/// </summary>
		public void SetProductKnowledge()
		{
			// Product knowledge pairs "true" with "single" input, and both modes set training_mode
			// to "product_variant". Keep these pairings in step with SetDefectKnowledge.
			tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantProductKnowledgeParamPath, "true");
			tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantInputDataTypeParamPath, "single");
			tool.Stream.Workspace.LibraryAccess.SetParameter(TrainingModeParamPath, "product_variant");
			// Each changed property gets both SignalChanged and RaisePropertyChanged. Training
			// mode gets neither.
			SignalChanged(nameof(ProductKnowledge));
			SignalChanged(nameof(InputDataType));
			RaisePropertyChanged(nameof(ProductKnowledge));
			RaisePropertyChanged(nameof(InputDataType));
		}

		/// <summary>
		/// Sets the product defect kowledge and signals change
		/// </summary>
		public void SetDefectKnowledge()
		{
			// Defect knowledge pairs "false" with "multi" input, mirroring SetProductKnowledge.
			tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantProductKnowledgeParamPath, "false");
			tool.Stream.Workspace.LibraryAccess.SetParameter(ProductVariantInputDataTypeParamPath, "multi");
			tool.Stream.Workspace.LibraryAccess.SetParameter(TrainingModeParamPath, "product_variant");
			SignalChanged(nameof(ProductKnowledge));
			SignalChanged(nameof(InputDataType));
			RaisePropertyChanged(nameof(ProductKnowledge));
			RaisePropertyChanged(nameof(InputDataType));
		}
	}
}
