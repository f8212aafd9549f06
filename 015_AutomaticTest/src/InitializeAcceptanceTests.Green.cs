/*
 * Builds the ordered list of acceptance steps for the Green tool scenario. One method calls
 * step-factory helpers of this partial class, each of which returns an ISample, and appends every
 * result to a single list in the sequence the scenario needs. The sequence creates a workspace and
 * a tool named "Green_HDM", tags images, and then trains through a series of parameter changes
 * that share one StepParam. A fresh StepParam is then used for the GreenFocus group. Later
 * sections chain downstream tools off "Green_HDM", exercise resizing, multi-selection, sets and
 * renaming, and finish by saving, exporting, deleting and re-importing the workspace.
 */
using AutomaticTest.Interface;
using ISample = AutomaticTest.Interface.ISample;
using AutomaticTest.Model;
using System.Collections.Generic;
using BeldeVia;

namespace AutomaticTest
{
	public partial class InitializeAcceptanceTests
	{
		/// <summary>
		/// Returns a new list on each call, with steps only in the order written. Later steps refer
		/// by string to tools, tags, sets and folders introduced earlier, so moving or removing a
		/// step can break the steps after it.
		/// </summary>
		public List<ISample> InitGreen()
		{
			List<ISample> g = new List<ISample>();

			g.Add(Create_Workspace("Green Classify"));
			// "Green_HDM" is the upstream name passed to every ToolChain_CreateDownStreamTool call
			// below and to several SelectTool calls, and it also appears in the file name used by
			// ImportTool. Renaming it means updating all of these strings.
			g.Add(Create_Tool("Green_HDM", ToolType.GreenStandard));
			g.Add(Add_Images(GreenImagePath));
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));
			g.Add(Filter("'A'"));
			g.Add(Add_Tag("A", false));
			g.Add(Filter("'B'"));
			g.Add(Add_Tag("B", false));
			g.Add(Filter("'C'"));
			g.Add(Add_Tag("C", false));
			g.Add(Filter("'D'"));
			g.Add(Add_Tag("D", false));
			g.Add(Filter("tag![name='A']"));
			g.Add(Add_Tag("A1", false));
			g.Add(Filter("not labeled"));
			g.Add(Filter("labeled"));
			g.Add(Clear_Views("Label", false));
			g.Add(Filter("all"));
			// The pattern matches three digits, an underscore, one captured character, an
			// underscore and four digits. For a name such as 123_B_4567, the group captures B. The
			// same pattern is reused at each later regex tagging step.
			g.Add(Add_Tag_UsingRegularExpression(@"\d{3}_(.{1})_\d{4}"));
			g.Add(ToolParameterPanel(true));
			g.Add(DatabaseOverviewPanel(true));
			g.Add(Set_TrainingViews_FromAll(0.5));
			// This single StepParam instance is passed to every ParameterPanel_*_GreenHDM call
			// that follows. Those calls therefore all work with the same object throughout the
			// Green_HDM parameter sequence.
			StepParam param = new StepParam();
			// Each parameter step here is followed by its own Train_UntilTheEnd step, so every
			// setting change gets a training run before the next change is applied.
			g.Add(ParameterPanel_NetworkModel_GreenHDM("large", param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_NetworkModel_GreenHDM("extra large", param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_NetworkModel_GreenHDM("small", param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Epoch_GreenHDM(10, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_MinEpoch_GreenHDM(5, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Patience_GreenHDM(5, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_ValidationSetRatio_GreenHDM(40, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Augmentation_GreenHDM(null, param, true));
			g.Add(Train_UntilTheEnd());
			// The augmentation list grows by one perturbation per pass, so with three enum names
			// the calls receive one, then two, then three perturbations. The cast from the loop
			// index assumes the enum's values run 0, 1, 2 and so on without gaps, up to the count
			// that GetNames returns.
			List<GreenHDMPerturbation> augmentation = new List<GreenHDMPerturbation>();
			for (int i = 0; i < System.Enum.GetNames(typeof(GreenHDMPerturbation)).Length; i++)
			{
				augmentation.Add((GreenHDMPerturbation)i);
				g.Add(ParameterPanel_Augmentation_GreenHDM(augmentation, param, false));
				g.Add(Train_UntilTheEnd());
			}
			// From here on, the threshold and heat-map changes are followed by Process instead of
			// a training run.
			g.Add(ParameterPanel_Threshold_GreenHDM(10, param));
			g.Add(Process(false));
			g.Add(ParameterPanel_HeatMap_GreenHDM(false, param));
			g.Add(Process(false));
			g.Add(ViewInspector());
			g.Add(ParameterPanel_HeatMap_GreenHDM(true, param));
			g.Add(Process(false));
			g.Add(ViewInspector());
			// The epoch is raised to 100 only for the two-minute timed training step and is set
			// back to 10 right after it.
			g.Add(ParameterPanel_Epoch_GreenHDM(100, param));
			g.Add(Train_ForMinutes(2));
			g.Add(ParameterPanel_Epoch_GreenHDM(10, param));
			g.Add(Filter("'B' or tag![name='C']"));
			g.Add(Filter("'best_tag='C' and score > threshold"));
			g.Add(Filter("new"));
			g.Add(Filter("trained"));
			g.Add(Filter("not trained"));
			g.Add(Filter("unknown"));
			g.Add(Filter("mismatch"));
			// The "ExportedTools" folder must match the folder prefix in the ImportTool path a few
			// steps later. The second tool created next, "Green Classify", is the target named in
			// that ImportTool call.
			g.Add(ExportTool("ExportedTools"));
			g.Add(Create_Tool("Green Classify", ToolType.GreenStandard));
			g.Add(ImportTool(@"ExportedTools\Auto_Exported_Green_HDM.vgta", "Green Classify"));
			g.Add(Process(false));
			g.Add(CloneTool("Green Classify"));
			g.Add(Process(false));
			g.Add(ChangeTrainingMode_Green(false));
			g.Add(Filter("all"));
			g.Add(Add_Tag_UsingRegularExpression(@"\d{3}_(.{1})_\d{4}"));
			g.Add(ToolParameterPanel(true));
			g.Add(DatabaseOverviewPanel(true));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			////////////////////////////////////// GreenFocus

			param = new StepParam();
			// A fresh StepParam was assigned just above, so the GreenFocus parameter steps start
			// from a new instance rather than the one used by the GreenHDM steps.
			g.Add(ParameterPanel_NetworkModel_GreenFocus("Medium", param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_NetworkModel_GreenFocus("Small", param));
			g.Add(Train_UntilTheEnd());
			// Exclusive is turned off before the steps that add comma-separated multi-tag names,
			// and it is turned back on after them.
			g.Add(ParameterPanel_Exclusive_GreenFocus(false, param));
			g.Add(Add_Tag("Tag3, Tag4", false));
			g.Add(Train_UntilTheEnd());
			g.Add(Add_Tag("Tag3, Tag5", false));
			g.Add(Train_UntilTheEnd());
			g.Add(Add_Tag("Tag1, Tag2, Tag3, Tag4, Tag5, Tag6", false));
			g.Add(Add_Tag("", true));
			g.Add(Add_Tag_UsingRegularExpression(@"\d{3}_(.{1})_\d{4}"));
			g.Add(ParameterPanel_Exclusive_GreenFocus(true, param));
			g.Add(ParameterPanel_FeatureSize_GreenFocus(100, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_ColorCh_GreenFocus(2, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_ColorCh_GreenFocus(3, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_ColorCh_GreenFocus(4, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Epoch_GreenFocus(10, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_LowPrecision_GreenFocus(true, param));
			g.Add(Process(false));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_LowPrecision_GreenFocus(false, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Rotation_GreenFocus(0, 20, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Scale_GreenFocus(0.2, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_AspectRatio_GreenFocus(0.2, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Shear_GreenFocus(0.2, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Flip_GreenFocus("Horizontal", param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Flip_GreenFocus("Vertical", param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Flip_GreenFocus("Both", param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Luminance_GreenFocus(0.2, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Contrast_GreenFocus(0.2, param));
			g.Add(Train_UntilTheEnd());
			g.Add(ParameterPanel_Density_GreenFocus(10, param));
			g.Add(Process(false));
			g.Add(ParameterPanel_Threshold_GreenFocus(0.1, param));
			g.Add(Process(false));
			g.Add(Train_ForMinutes(2));

			// Each downstream block follows the same pattern: create a tool under Green_HDM with a
			// name and type, apply Apply_ROI, configure labels or models, then set training views
			// and train.
			g.Add(ToolChain_CreateDownStreamTool("Green_HDM", "DownRed_Unsupervised", ToolType.RedLegacy));
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));
			g.Add(Filter("'A' or 'B'"));

			g.Add(Labeling_RedFocus(true, false));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(ToolChain_CreateDownStreamTool("Green_HDM", "DownRed_Supservised", ToolType.RedLegacy));
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));
			g.Add(RedFocus_ChangeMode(false));

			// Four images, at indexes 0 to 3, are selected and edited one after another. The same
			// sequence is repeated for the next Red tool.
			g.Add(SelectImageByIndex(0));
			g.Add(EditRegions());
			g.Add(SelectImageByIndex(1));
			g.Add(EditRegions());
			g.Add(SelectImageByIndex(2));
			g.Add(EditRegions());
			g.Add(SelectImageByIndex(3));
			g.Add(EditRegions());
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(ToolChain_CreateDownStreamTool("Green_HDM", "DownRed_HighDetail", ToolType.RedStandard));
			g.Add(RedFocus_ChangeMode());
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));

			g.Add(SelectImageByIndex(0));
			g.Add(EditRegions());
			g.Add(SelectImageByIndex(1));
			g.Add(EditRegions());
			g.Add(SelectImageByIndex(2));
			g.Add(EditRegions());
			g.Add(SelectImageByIndex(3));
			g.Add(EditRegions());
			g.Add(Filter("labeled"));
			// The training views here are set while the 'labeled' filter is active. The filter is
			// reset to 'all' before training.
			g.Add(Set_TrainingViews_FromAll(1));
			g.Add(Filter("all"));
			g.Add(Train_UntilTheEnd());

			g.Add(ToolChain_CreateDownStreamTool("Green_HDM", "DownBlue_Locate_Node", ToolType.Blue));
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));

			g.Add(BlueLocate_EditNodeModels());
			g.Add(BlueLocate_CreateFeature());
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(ToolChain_CreateDownStreamTool("Green_HDM", "DownBlue_Locate_Layout", ToolType.Blue));
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));

			g.Add(BlueLocate_EditLayoutModels());
			g.Add(BlueLocate_CreateFeature());
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(ToolChain_CreateDownStreamTool("Green_HDM", "DownBlue_Read_Node", ToolType.BlueRead));
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));
			g.Add(AcceptViews());
			g.Add(BlueRead_EditNodeModels());
			g.Add(BlueLocate_CreateFeature());
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(ToolChain_CreateDownStreamTool("Green_HDM", "DownBlue_Read_Regex", ToolType.BlueRead));
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));
			g.Add(AcceptViews());
			g.Add(BlueRead_EditRegexModels(".{3}"));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(ToolChain_CreateDownStreamTool("Green_HDM", "DownBlue_Read_String", ToolType.BlueRead));
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));
			g.Add(AcceptViews());
			g.Add(BlueRead_EditStringModels(3));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(ToolChain_CreateDownStreamTool("Green_HDM", "DownGreen_HighDetail", ToolType.GreenStandard));
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));
			g.Add(Add_Tag_UsingRegularExpression(@"\d{3}_(.{1})_\d{4}"));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(ToolChain_CreateDownStreamTool("Green_HDM", "DownGreen_Focus", ToolType.GreenStandard));
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));
			g.Add(ChangeTrainingMode_Green(false));
			g.Add(Add_Tag_UsingRegularExpression(@"\d{3}_(.{1})_\d{4}"));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			////////////////////////////////////////////////// Edge case

			g.Add(ExpertMode(true));
			// Expert mode is switched on before the edge-case steps. The resize steps below run on
			// Green_HDM using images from two extra resize-test paths.
			g.Add(SelectTool("Green_HDM", ToolType.GreenStandard));
			g.Add(Add_Images(GreenResizeTestPath));
			g.Add(Filter("not labeled"));
			g.Add(SelectImageByIndex(0));
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));
			g.Add(Resize(false));
			g.Add(Apply_ROI(false, true, 0, 0, 1500, 1500));
			g.Add(Filter("'2000'"));
			g.Add(SelectImageByIndex(0));
			g.Add(Resize(false));
			g.Add(Filter("all"));
			g.Add(Add_Images(GreenResizeBigHeightPath));
			g.Add(Apply_ROI(false, false, 0, 0, 0, 0));
			g.Add(Resize(false));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());
			// The three sized resize calls pass 300 by 300, 150 by 300 and 300 by 150, covering a
			// square shape and both non-square orientations.
			g.Add(Resize(true, 300, 300));
			g.Add(Resize(true, 150, 300));
			g.Add(Resize(true, 300, 150));
			g.Add(Apply_ROI(false, true, 0, 0, 300, 300));
			g.Add(Filter("'2000'"));
			g.Add(SelectImageByIndex(0));
			g.Add(Resize(true));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			// The next four blocks alternate between the downstream DownGreen_HighDetail tool and
			// Green_HDM. They use Resize(false) first and then Resize(true), with training after
			// each one.
			g.Add(SelectTool_ToolChain("Green_HDM", "DownGreen_HighDetail"));
			g.Add(Resize(false));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(SelectTool("Green_HDM"));
			g.Add(Resize(false));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(SelectTool_ToolChain("Green_HDM", "DownGreen_HighDetail"));
			g.Add(Resize(true));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(SelectTool("Green_HDM"));
			g.Add(Resize(true));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(Resize(false));
			g.Add(CloneTool("Green_HDM"));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());

			g.Add(Resize(true));
			g.Add(CloneTool(""));
			g.Add(Set_TrainingViews_FromAll(0.5));
			g.Add(Train_UntilTheEnd());


			/////////////////////////// Multiselect
			g.Add(MultiSelect());
			g.Add(Clear_Views("MarkingLabel", true));
			g.Add(Filter("'A'"));
			g.Add(MultiSelect());
			g.Add(Process(true));
			g.Add(Add_Tag_Selected("MultiSelect"));
			g.Add(AcceptViews());

			g.Add(MultiSelect());
			g.Add(Clear_Views("Marking", true));
			g.Add(MultiSelect());
			g.Add(Add_Tag_Selected("MultiSelect"));

			/////////////////////////// SETS


			g.Add(Sets_Add("test", false, true, false));
			g.Add(Sets_Add("TestSet", false, false, true));
			g.Add(Sets_Remove("TestSet", false, false, true));
			g.Add(SelectTool("Green_HDM"));
			// The set 'up' is added while Green_HDM is selected. It is then filtered on and
			// removed after switching to the downstream tool.
			g.Add(Sets_Add("up"));
			g.Add(SelectTool_ToolChain("Green_HDM", "DownGreen_HighDetail"));
			g.Add(Filter($"sets='up'"));
			g.Add(Sets_Remove("up"));
			g.Add(Filter("all"));
			g.Add(Sets_Add("down"));
			g.Add(SelectTool("Green_HDM"));
			g.Add(Filter($"sets='down'"));
			g.Add(CloneTool(""));
			g.Add(Filter($"sets='down'"));
			// The filter after this step looks for 'Modified_down', not 'down' or 'Green'. It must
			// stay consistent with the set name that exists after Sets_Change.
			g.Add(Sets_Change("down", "Green"));
			g.Add(Filter($"sets='Modified_down'"));
			g.Add(TrainingSet_FromViews());
			g.Add(TrainingSet_FromViews(false));

			/////////////////////////// Renaming

			g.Add(Rename("test_", true, false, false));
			g.Add(Rename("test_", true, false, false));
			g.Add(Rename("sh_", false, false, true));
			g.Add(Rename("OG_", false, true, false));

			/////////////////////////// WORKSPACE END

			g.Add(SaveWorkspace());
			g.Add(CloseWorkspace());
			g.Add(OpenWorkspace("Green Classify"));
			g.Add(ExportWorkspace("ExportedWorkspace"));
			g.Add(DeleteWorkspace());
			g.Add(ImportWorkspace(@"ExportedWorkspace\Green Classify.vwsa"));
			g.Add(OpenWorkspace("Green Classify"));


			// The returned list holds every step in the order it was added.
			return g;
		}
	}
}
