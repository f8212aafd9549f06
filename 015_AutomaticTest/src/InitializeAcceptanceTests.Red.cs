/*
 * Builds the ordered list of steps for the Red acceptance run and returns it from InitRed. The run
 * first trains three RedLegacy tools in turn. The first is unsupervised, the second is imported
 * from the first one's export, and the third is an HDM tool imported from the supervised clone's
 * export. Green, Red and Blue downstream tools are then attached under three parent tools,
 * followed by expert-mode set and rename steps and a workspace save, export, delete, import and
 * reopen. Every helper call returns one ISample that is appended to a single local list, so a
 * step's place in the list is its place in the run. Later steps refer by string to tool names,
 * folders and workspace names set up by earlier steps, so those strings must stay in step with
 * each other.
 */
using AutomaticTest.Model;
using System.Collections.Generic;
using AutomaticTest.Interface;
using ISample = AutomaticTest.Interface.ISample;
using BeldeVia;

namespace AutomaticTest
{
    public partial class InitializeAcceptanceTests
    {
        /// <summary>
        /// ToolType 설명
        /// - BeldeVia.ToolType.Blue = 1;
        /// - BeldeVia.ToolType.BlueRead = 2;
        /// - BeldeVia.ToolType.RedLegacy = 3;
        /// - BeldeVia.ToolType.GreenStandard = 5;
        /// </summary>

        #region Red
        /// <summary>
        /// The order of steps is important for the correct automated execution
        /// </summary>
        public List<ISample> InitRed()
        {
            // The only state the method owns is this local list. Nothing is executed here; each
            // helper only builds a step object, and the caller receives the whole sequence at the
            // end.
            List<ISample> Samples = new List<ISample>();

            #region RedAnalyze
            // Workspace
            Samples.Add(Create_Workspace("RedAnalyze_Test"));

            // RedAnalyze
            Samples.Add(Create_Tool("Red_Unsupervised", ToolType.RedLegacy));

            // Images and ROI are set up right after the first tool is created, so the labeling and
            // filter steps below have images to act on.
            Samples.Add(Add_Images(RedImagePath));
            // Every ROI step in this method passes false.
            Samples.Add(Apply_ROI(false));

            //RedAnalyze_Labeling
            Samples.Add(Filter("'defect'"));
            // Labeling is done in filtered pairs: the 'defect' filter is followed by the label
            // call with false, and the 'normal' filter by the call with true. Reversing a filter
            // and its label call would apply the flag to the other group of images.
            Samples.Add(Labeling_RedFocus(false));
            Samples.Add(Filter("'normal'"));
            Samples.Add(Labeling_RedFocus(true));

            // Filter
            Samples.Add(Filter("good"));
            // These filters run one after another with no other step in between, so each one
            // replaces the previous filter. The last one, "all", leaves every image in view for
            // the panel steps that follow.
            Samples.Add(Filter("not labeled"));
            Samples.Add(Filter("labeled"));
            Samples.Add(Filter("all"));

            // Panels
            Samples.Add(ToolParameterPanel());
            // The panels are opened and the training views are chosen before the parameter series
            // below starts.
            Samples.Add(DatabaseOverviewPanel(true));
            // Every call to Set_TrainingViews_FromAll in this method uses the same 0.5 argument.
            Samples.Add(Set_TrainingViews_FromAll(0.5));

            // Train - RedFocus
            StepParam RedFocusTrainParam = new StepParam();
            // One StepParam variable is handed to every parameter step of this series. Each
            // parameter change is followed by its own run, usually Train_UntilTheEnd, so every
            // setting gets a separate training pass in list order.
            Samples.Add(ParameterPanel_NetworkModel_RedFocus("Medium", RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_NetworkModel_RedFocus("Small", RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            // Numeric settings such as feature size 100, color channels 2 to 4 and epoch 10 are
            // fixed literals, so each run of the test uses the same values.
            Samples.Add(ParameterPanel_FeatureSize_RedFocus(100, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_ColorCh_RedFocus(2, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_ColorCh_RedFocus(3, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_ColorCh_RedFocus(4, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Epoch_RedFocus(10, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            // The capacity is stepped down from "Huge" through "Medium" and "Small" to "Tiny",
            // each with its own training run.
            Samples.Add(ParameterPanel_Capacity_RedFocus("Huge", RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Capacity_RedFocus("Medium", RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Capacity_RedFocus("Small", RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Capacity_RedFocus("Tiny", RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_TrainingPasses_RedFocus(2, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            // The low-precision setting is switched on and followed by Process(false) instead of
            // training. It is then switched off before the next training run, so only that one
            // process step runs with it on.
            Samples.Add(ParameterPanel_LowPrecision_RedFocus(true, RedFocusTrainParam));
            Samples.Add(Process(false));
            Samples.Add(ParameterPanel_LowPrecision_RedFocus(false, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            // Rotation takes two values, 0 and 20. The scale, aspect-ratio, shear, luminance and
            // contrast steps below each take a single value of 0.2.
            Samples.Add(ParameterPanel_Rotation_RedFocus(0, 20, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Scale_RedFocus(0.2, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_AspectRatio_RedFocus(0.2, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Shear_RedFocus(0.2, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            // The flip mode is walked through "Horizontal", "Vertical" and "Both", with a training
            // run after each.
            Samples.Add(ParameterPanel_Flip_RedFocus("Horizontal", RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Flip_RedFocus("Vertical", RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Flip_RedFocus("Both", RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Luminance_RedFocus(0.2, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Contrast_RedFocus(0.2, RedFocusTrainParam));
            Samples.Add(Train_UntilTheEnd());
            // Density and simple-region are each followed by Process(false), not by training, like
            // the low-precision step above.
            Samples.Add(ParameterPanel_Density_RedFocus(10, RedFocusTrainParam));
            Samples.Add(Process(false));
            Samples.Add(ParameterPanel_IsSimpleRegion_RedFocus(true, RedFocusTrainParam));
            Samples.Add(Process(false));
            // The epoch count is raised to 1000 and then paired with a two-minute time-limited
            // run, not Train_UntilTheEnd, so this step's length is set by the time limit.
            Samples.Add(ParameterPanel_Epoch_RedFocus(1000, RedFocusTrainParam));
            Samples.Add(Train_ForMinutes(2));

            // Filter
            Samples.Add(Filter("'defect' or bad"));
            // The expression strings are passed as written; their quoting and operators must match
            // what the filter step accepts.
            Samples.Add(Filter("'defect' and score[labeled] > T2"));
            Samples.Add(Filter("new"));
            Samples.Add(Filter("trained"));
            Samples.Add(Filter("not trained"));

            // Export / Import
            Samples.Add(ExportTool("ExportedTools"));

            // Red Supervised
            Samples.Add(Create_Tool("Red_Supervised", ToolType.RedLegacy));
            // The path joins the "ExportedTools" folder from the ExportTool call above with a file
            // name that ends in the exported tool's name. If the tool name or the folder changes,
            // this string has to change too. The second argument is the tool created on the line
            // above.
            Samples.Add(ImportTool("ExportedTools\\Auto_Exported_Red_Unsupervised.vrta", "Red_Supervised"));
            // After the import is processed, a clone is made with an empty-string argument. Later
            // steps refer to that clone as "Red_Supervised Clone", so they depend on the name the
            // clone step produces.
            Samples.Add(Process(false));

            // Clone
            Samples.Add(CloneTool(""));

            // Clear - Clear Marking Features TEST
            Samples.Add(Clear_Views("Marking", false));
            // Markings are cleared and the tool is processed at once, before the labeling below.
            Samples.Add(Process(false));

            // Supervised RedFocus Training
            Samples.Add(Filter("'normal'"));
            // This is the two-argument form of the labeling call, used in the supervised blocks
            // and in expert mode. The one-argument form is used for the unsupervised labeling.
            Samples.Add(Labeling_RedFocus(true, false));
            Samples.Add(Filter("all"));

            // Clear - Clear Label Features TEST
            Samples.Add(Clear_Views("Label", false));

            // Supervised RedFocus Training - 다시
            Samples.Add(RedFocus_ChangeMode(false));

            // Labels were cleared and the mode was changed just above, so the 'normal' images are
            // labeled again here before the manual region edits.
            Samples.Add(Filter("'normal'"));
            Samples.Add(Labeling_RedFocus(true, false));
            Samples.Add(Filter("not labeled"));

            // (주의!) validate image 를 수기 체크(validate:yes)해야지만, Recreated Markings 버튼이 Enable 됨.
            // 0번~7번째 이미지를 수기 체크해야 함.
            // View 만 체크하게 되면, Recreated Markings 버튼이 Disable 됨.
            for (int i = 0; i < 8; i++)
            {
                // Indices 0 through 7 give eight select-and-edit pairs, 16 steps in all. Each edit
                // comes right after the selection of its image, so the pairs must stay in this
                // order.
                Samples.Add(SelectImageByIndex(i));
                Samples.Add(EditRegions());
            }

            // The training views are set again after the region edits, so the supervised series
            // trains on the freshly edited images.
            Samples.Add(Set_TrainingViews_FromAll(0.5));

            // Supervised RedFocus Training
            StepParam SupervisedRFTrainParam = new StepParam();
            // This series repeats the unsupervised one above with its own StepParam variable,
            // except that the Capacity and TrainingPasses steps are absent.
            Samples.Add(ParameterPanel_NetworkModel_RedFocus("Medium", SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_NetworkModel_RedFocus("Small", SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_FeatureSize_RedFocus(100, SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_ColorCh_RedFocus(2, SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_ColorCh_RedFocus(3, SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_ColorCh_RedFocus(4, SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Epoch_RedFocus(10, SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            // As in the unsupervised series, low precision is on for one Process(false) step only
            // and is off again before the next training run.
            Samples.Add(ParameterPanel_LowPrecision_RedFocus(true, SupervisedRFTrainParam));
            Samples.Add(Process(false));
            Samples.Add(ParameterPanel_LowPrecision_RedFocus(false, SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Rotation_RedFocus(0, 20, SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Scale_RedFocus(0.2, SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_AspectRatio_RedFocus(0.2, SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Shear_RedFocus(0.2, SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Flip_RedFocus("Horizontal", SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Flip_RedFocus("Vertical", SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Flip_RedFocus("Both", SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Luminance_RedFocus(0.2, SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Contrast_RedFocus(0.2, SupervisedRFTrainParam));
            Samples.Add(Train_UntilTheEnd());
            // Density and simple-region end in processing, and the series closes with epoch 1000
            // under a two-minute limit.
            Samples.Add(ParameterPanel_Density_RedFocus(10, SupervisedRFTrainParam));
            Samples.Add(Process(false));
            Samples.Add(ParameterPanel_IsSimpleRegion_RedFocus(true, SupervisedRFTrainParam));
            Samples.Add(Process(false));
            // This last training run is followed by a filter with a score threshold of 0 and a
            // second export into the same folder.
            Samples.Add(ParameterPanel_Epoch_RedFocus(1000, SupervisedRFTrainParam));
            Samples.Add(Train_ForMinutes(2));

            // Filter
            Samples.Add(Filter("'defect' and score[labeled] > 0"));

            // Export / Import
            Samples.Add(ExportTool("ExportedTools"));
            #endregion

            #region Red HDM

            // Red HDM
            Samples.Add(Create_Tool("Red_HDM", ToolType.RedLegacy));
            // The file name ends in "Red_Supervised Clone", matching the clone made in the
            // supervised block. It assumes the export above was taken while that clone was the
            // current tool.
            Samples.Add(ImportTool("ExportedTools\\Auto_Exported_Red_Supervised Clone.vrta", "Red_HDM"));
            // The HDM block then follows the same clone, clear-markings, label, clear-labels and
            // relabel sequence as the supervised block.
            Samples.Add(Process(false));

            // Red HDM
            Samples.Add(CloneTool(""));

            // Clear - Clear Marking Features TEST
            Samples.Add(Clear_Views("Marking", false));
            // Clearing markings and processing at once keeps the same order as in the supervised
            // block.
            Samples.Add(Process(false));

            // Supervised RedFocus Training
            Samples.Add(Filter("'normal'"));
            // The labeling here repeats the supervised block's two-argument form.
            Samples.Add(Labeling_RedFocus(true, false));
            Samples.Add(Filter("all"));

            // Clear - Clear Label Features TEST
            Samples.Add(Clear_Views("Label", false));

            // Supervised RedFocus Training - 다시
            Samples.Add(RedFocus_ChangeMode());

            // The mode change just above passes no argument, so the method's default applies here,
            // while the supervised block passes false explicitly.
            Samples.Add(Filter("'normal'"));
            Samples.Add(Labeling_RedFocus(true, false));
            Samples.Add(Filter("not labeled"));

            // (주의!) validate image 를 수기 체크(validate:yes)해야지만, Recreated Markings 버튼이 Enable 됨.
            // 0번~7번째 이미지를 수기 체크해야 함.
            // View 만 체크하게 되면, Recreated Markings 버튼이 Disable 됨.
            for (int i = 0; i < 8; i++)
            {
                // The loop again covers indices 0 through 7, giving 16 select-and-edit steps, the
                // same as in the supervised block.
                Samples.Add(SelectImageByIndex(i));
                Samples.Add(EditRegions());
            }

            // The training views are taken only after all region edits, as in the supervised
            // block.
            Samples.Add(Set_TrainingViews_FromAll(0.5));

            // Supervised Red HDM Training
            StepParam SupervisedRHDMTrainParam = new StepParam();
            // The HDM series uses its own StepParam variable and the _RedHDM parameter steps. The
            // network model goes from "Large" to "Extra Large" to "Small", each with a training
            // run.
            Samples.Add(ParameterPanel_NetworkModel_RedHDM("Large", SupervisedRHDMTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_NetworkModel_RedHDM("Extra Large", SupervisedRHDMTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_NetworkModel_RedHDM("Small", SupervisedRHDMTrainParam));
            Samples.Add(Train_UntilTheEnd());
            // Patch size is given as the text "256x256", not as numbers.
            Samples.Add(ParameterPanel_PatchSize_RedHDM("256x256", SupervisedRHDMTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Epoch_RedHDM(10, SupervisedRHDMTrainParam));
            Samples.Add(Train_UntilTheEnd());
            // Minimum epoch, patience and validation-set ratio each get their own training run.
            Samples.Add(ParameterPanel_MinEpoch_RedHDM(5, SupervisedRHDMTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_Patience_RedHDM(5, SupervisedRHDMTrainParam));
            Samples.Add(Train_UntilTheEnd());
            Samples.Add(ParameterPanel_ValidationSetRatio_RedHDM(40, SupervisedRHDMTrainParam));
            Samples.Add(Train_UntilTheEnd());
            // Stride and the augmentation call with null are set back to back and share one
            // training run. The null call also leaves out the third argument that the loop below
            // passes as false.
            Samples.Add(ParameterPanel_Stride_RedHDM(40, SupervisedRHDMTrainParam));
            Samples.Add(ParameterPanel_Augmentation_RedHDM(null, SupervisedRHDMTrainParam));
            Samples.Add(Train_UntilTheEnd());

            // GreenHDMPerturbation
            List<GreenHDMPerturbation> GreenHDMPerturbationList = new List<GreenHDMPerturbation>();
            // The loop runs once per name in the GreenHDMPerturbation enum, casting each index to
            // the enum. This reaches every member only if the enum's values run from 0 upward
            // without gaps.
            for (int i = 0; i < System.Enum.GetNames(typeof(GreenHDMPerturbation)).Length; i++)
            {
                // The list is never cleared, so each pass adds one more value. With three enum
                // names, the three augmentation steps receive lists holding 1, 2 and 3 entries,
                // and each is followed by a training run. The same list object is passed every
                // time.
                GreenHDMPerturbationList.Add((GreenHDMPerturbation)i);
                Samples.Add(ParameterPanel_Augmentation_RedHDM(GreenHDMPerturbationList, SupervisedRHDMTrainParam, false));
                Samples.Add(Train_UntilTheEnd());
            }

            // The two threshold values, 0.3 and 0.7, are checked with processing only. The region
            // filter "area > 1000" that follows is then paired with the two-minute training run.
            Samples.Add(ParameterPanel_Threshold_RedHDM(0.3, 0.7, SupervisedRHDMTrainParam));
            Samples.Add(Process(false));
            Samples.Add(ParameterPanel_RegionFilter_RedHDM("area > 1000", SupervisedRHDMTrainParam));
            Samples.Add(Train_ForMinutes(2));

            // Export / Import
            Samples.Add(ExportTool("ExportedTools"));
            #endregion

            #region Down Stream Tool

            // Red
            Samples.Add(Create_Tool("Red_HDM_Imported", ToolType.RedLegacy));
            // As with the earlier imports, the path depends on the HDM clone's name and the
            // "ExportedTools" folder.
            Samples.Add(ImportTool("ExportedTools\\Auto_Exported_Red_HDM Clone.vrta", "Red_HDM_Imported")); // Clone
            // The imported HDM tool is processed, cloned and has its markings cleared, like the
            // earlier tools. No training is added for it.
            Samples.Add(Process(false));

            // Red
            Samples.Add(CloneTool(""));

            // Clear - Clear Marking Features TEST
            Samples.Add(Clear_Views("Marking", false));
            // This is the last step on the imported HDM tool before the downstream tools are
            // built.
            Samples.Add(Process(false));

            #region Green High Detail
            // Green HighDetail
            Samples.Add(ToolChain_CreateDownStreamTool("Red_Unsupervised", "DownGreen_HighDetail", ToolType.GreenStandard));
            // Each downstream tool is created under a named parent and then given an ROI, labels
            // or tags, training views and a training run. Creating the tool is what makes it the
            // target of the steps that follow.
            Samples.Add(Apply_ROI(false));

            // Filter by using Expression
            Samples.Add(Filter("'normal'"));
            // The 'normal' images are tagged "A" and the 'defect' images "B". Each tag step relies
            // on the filter just before it.
            Samples.Add(Add_Tag("A"));

            Samples.Add(Filter("'defect'"));
            Samples.Add(Add_Tag("B"));

            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());
            #endregion

            #region Green Focus
            // Green Focus
            Samples.Add(ToolChain_CreateDownStreamTool("Red_Unsupervised", "DownGreen_Focus", ToolType.GreenStandard));
            // This Green tool differs from the previous one only in the training-mode change to
            // false that comes before tagging.
            Samples.Add(Apply_ROI(false));

            // Supervised GreenFocus training mode
            Samples.Add(ChangeTrainingMode_Green(false));

            // Filter by using Expression
            Samples.Add(Filter("'normal'"));
            // The tag pairs follow the same filter order as the HighDetail tool.
            Samples.Add(Add_Tag("A"));
            Samples.Add(Filter("'defect'"));
            Samples.Add(Add_Tag("B"));

            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());
            #endregion

            #region Red Unsupervised
            // Red Unsupervised
            Samples.Add(ToolChain_CreateDownStreamTool("Red_Unsupervised", "DownRed_Unsupervised", ToolType.RedLegacy));
            // This downstream Red tool reuses the one-argument labeling pairs from the first tool.
            Samples.Add(Apply_ROI(false));

            // Filter by using Expression
            Samples.Add(Filter("'defect'"));
            // As in the first tool, false follows the 'defect' filter and true follows 'normal'.
            Samples.Add(Labeling_RedFocus(false));
            Samples.Add(Filter("'normal'"));
            Samples.Add(Labeling_RedFocus(true));

            Samples.Add(Set_TrainingViews_FromAll(0.5));
            // Each downstream tool gets one training run with no parameter series.
            Samples.Add(Train_UntilTheEnd());
            #endregion

            #region Red Supervised RedFocus
            // Red Supervised RedFocus
            Samples.Add(ToolChain_CreateDownStreamTool("Red_Unsupervised", "DownRed_Supservised", ToolType.RedLegacy));
            // Here the region-editing loop runs over indices 0 through 3, giving eight steps.
            // There is no relabel step, unlike the upstream supervised blocks.
            Samples.Add(Apply_ROI(false));

            // Supervised RedFocus Training - 다시
            Samples.Add(RedFocus_ChangeMode(false));

            for (int i = 0; i < 4; i++)
            {
                // Each edit follows the selection of its image.
                Samples.Add(SelectImageByIndex(i));
                Samples.Add(EditRegions());
            }

            Samples.Add(Set_TrainingViews_FromAll(0.5));
            // Training starts only after all four images are edited.
            Samples.Add(Train_UntilTheEnd());
            #endregion

            #region Blue Annotation
            // Blue Annotation
            Samples.Add(ToolChain_CreateDownStreamTool("Red_Unsupervised", "DownBlue_Locate_Node", ToolType.Blue));
            // For the two Blue locate tools, the ROI is followed by node or layout model editing,
            // then feature creation, training views and training.
            Samples.Add(Apply_ROI(false));
            Samples.Add(BlueLocate_EditNodeModels());
            Samples.Add(BlueLocate_CreateFeature());
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            // The training run closes this tool before the next downstream tool is created.
            Samples.Add(Train_UntilTheEnd());

            Samples.Add(ToolChain_CreateDownStreamTool("Red_Unsupervised", "DownBlue_Locate_Layout", ToolType.Blue));
            Samples.Add(Apply_ROI(false));
            // This tool differs from the node variant only in editing layout models.
            Samples.Add(BlueLocate_EditLayoutModels());
            Samples.Add(BlueLocate_CreateFeature());
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            Samples.Add(ToolChain_CreateDownStreamTool("Red_Unsupervised", "DownBlue_Read_Node", ToolType.BlueRead));
            Samples.Add(Apply_ROI(false));
            // The three BlueRead tools call AcceptViews before editing models. Only the node
            // variant also calls BlueLocate_CreateFeature.
            Samples.Add(AcceptViews());
            Samples.Add(BlueRead_EditNodeModels());
            Samples.Add(BlueLocate_CreateFeature());
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            Samples.Add(ToolChain_CreateDownStreamTool("Red_Unsupervised", "DownBlue_Read_Regex", ToolType.BlueRead));
            Samples.Add(Apply_ROI(false));
            Samples.Add(AcceptViews());
            // The regex ".{3}" matches any three characters.
            Samples.Add(BlueRead_EditRegexModels(".{3}"));
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            Samples.Add(ToolChain_CreateDownStreamTool("Red_Unsupervised", "DownBlue_Read_String", ToolType.BlueRead));
            Samples.Add(Apply_ROI(false));
            Samples.Add(AcceptViews());
            // The string-model step takes the number 3 and is followed directly by the training
            // views, with no feature step.
            Samples.Add(BlueRead_EditStringModels(3));
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());
            #endregion

            #region Red_Supervised Clone

            // Clone Red Supervised Clone
            Samples.Add(ToolChain_CreateDownStreamTool("Red_Supervised Clone", "DownGreen_HighDetail", ToolType.GreenStandard));
            // The same set of downstream tools is built again under "Red_Supervised Clone". The
            // child names repeat those used under "Red_Unsupervised", so only the parent name
            // tells the two sets apart.
            Samples.Add(Apply_ROI(false));

            // Filter by using Expression
            Samples.Add(Filter("'normal'"));
            // The tagging is the same as for the HighDetail tool under the first parent.
            Samples.Add(Add_Tag("A"));

            Samples.Add(Filter("'defect'"));
            Samples.Add(Add_Tag("B"));

            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            // Green Focus
            Samples.Add(ToolChain_CreateDownStreamTool("Red_Supervised Clone", "DownGreen_Focus", ToolType.GreenStandard));
            // The Green focus tool again changes its training mode before tagging.
            Samples.Add(Apply_ROI(false));

            // Supervised GreenFocus training mode
            Samples.Add(ChangeTrainingMode_Green(false));

            // Filter by using Expression
            Samples.Add(Filter("'normal'"));
            // The tag order is unchanged from the first parent.
            Samples.Add(Add_Tag("A"));

            Samples.Add(Filter("'defect'"));
            Samples.Add(Add_Tag("B"));

            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            // Red Unsupervised
            Samples.Add(ToolChain_CreateDownStreamTool("Red_Supervised Clone", "DownRed_Unsupervised", ToolType.RedLegacy));
            // The labeling pairs are the same as in the earlier downstream Red tool.
            Samples.Add(Apply_ROI(false));

            // Filter by using Expression
            Samples.Add(Filter("'defect'"));
            // As before, false follows the 'defect' filter and true follows 'normal'.
            Samples.Add(Labeling_RedFocus(false));
            Samples.Add(Filter("'normal'"));
            Samples.Add(Labeling_RedFocus(true));

            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            // Red Supervised RedFocus
            Samples.Add(ToolChain_CreateDownStreamTool("Red_Supervised Clone", "DownRed_Supservised", ToolType.RedLegacy));
            // The region loop below again covers four images, indices 0 through 3.
            Samples.Add(Apply_ROI(false));

            // Supervised RedFocus Training - 다시
            Samples.Add(RedFocus_ChangeMode(false));

            for (int i = 0; i < 4; i++)
            {
                // The select comes before the edit for each image.
                Samples.Add(SelectImageByIndex(i));
                Samples.Add(EditRegions());
            }

            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            // Blue Annotation
            Samples.Add(ToolChain_CreateDownStreamTool("Red_Supervised Clone", "DownBlue_Locate_Node", ToolType.Blue));
            // The Blue locate node steps are the same as under the first parent.
            Samples.Add(Apply_ROI(false));
            Samples.Add(BlueLocate_EditNodeModels());
            Samples.Add(BlueLocate_CreateFeature());
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            Samples.Add(ToolChain_CreateDownStreamTool("Red_Supervised Clone", "DownBlue_Locate_Layout", ToolType.Blue));
            // This is the layout variant for this parent.
            Samples.Add(Apply_ROI(false));
            Samples.Add(BlueLocate_EditLayoutModels());
            Samples.Add(BlueLocate_CreateFeature());
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            Samples.Add(ToolChain_CreateDownStreamTool("Red_Supervised Clone", "DownBlue_Read_Node", ToolType.BlueRead));
            Samples.Add(Apply_ROI(false));
            // As before, AcceptViews comes before editing read models.
            Samples.Add(AcceptViews());
            Samples.Add(BlueRead_EditNodeModels());
            Samples.Add(BlueLocate_CreateFeature());
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            Samples.Add(ToolChain_CreateDownStreamTool("Red_Supervised Clone", "DownBlue_Read_Regex", ToolType.BlueRead));
            // The regex variant for this parent uses the same ".{3}" pattern.
            Samples.Add(Apply_ROI(false));
            Samples.Add(AcceptViews());
            Samples.Add(BlueRead_EditRegexModels(".{3}"));
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            Samples.Add(ToolChain_CreateDownStreamTool("Red_Supervised Clone", "DownBlue_Read_String", ToolType.BlueRead));
            // The string variant for this parent uses the same count, 3.
            Samples.Add(Apply_ROI(false));
            Samples.Add(AcceptViews());
            Samples.Add(BlueRead_EditStringModels(3));
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());
            #endregion

            #region Red_HDM Clone
            // Clone Red HDM Clone
            Samples.Add(ToolChain_CreateDownStreamTool("Red_HDM Clone", "DownGreen_HighDetail", ToolType.GreenStandard));
            // The third copy of the downstream set hangs off "Red_HDM Clone", the clone made in
            // the HDM block.
            Samples.Add(Apply_ROI(false));

            // Filter by using Expression
            Samples.Add(Filter("'normal'"));
            // The tags are again "A" for 'normal' and "B" for 'defect'.
            Samples.Add(Add_Tag("A"));

            Samples.Add(Filter("'defect'"));
            Samples.Add(Add_Tag("B"));

            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            // Green Focus
            Samples.Add(ToolChain_CreateDownStreamTool("Red_HDM Clone", "DownGreen_Focus", ToolType.GreenStandard));
            // The training-mode change for the Green focus tool is repeated here.
            Samples.Add(Apply_ROI(false));

            // Supervised GreenFocus training mode
            Samples.Add(ChangeTrainingMode_Green(false));

            // Filter by using Expression
            Samples.Add(Filter("'normal'"));
            // The tag pairs are the same as under the other parents.
            Samples.Add(Add_Tag("A"));

            Samples.Add(Filter("'defect'"));
            Samples.Add(Add_Tag("B"));

            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            // Red Unsupervised
            Samples.Add(ToolChain_CreateDownStreamTool("Red_HDM Clone", "DownRed_Unsupervised", ToolType.RedLegacy));
            // These are the same downstream Red unsupervised steps.
            Samples.Add(Apply_ROI(false));

            // Filter by using Expression
            Samples.Add(Filter("'defect'"));
            // The labeling pairs are unchanged.
            Samples.Add(Labeling_RedFocus(false));
            Samples.Add(Filter("'normal'"));
            Samples.Add(Labeling_RedFocus(true));

            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            // Red Supervised RedFocus
            Samples.Add(ToolChain_CreateDownStreamTool("Red_HDM Clone", "DownRed_Supservised", ToolType.RedLegacy));
            // This tool again edits four images after the mode change.
            Samples.Add(Apply_ROI(false));

            // Supervised RedFocus Training - 다시
            Samples.Add(RedFocus_ChangeMode(false));

            for (int i = 0; i < 4; i++)
            {
                // Each select is followed by its edit.
                Samples.Add(SelectImageByIndex(i));
                Samples.Add(EditRegions());
            }

            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            // Blue Annotation
            Samples.Add(ToolChain_CreateDownStreamTool("Red_HDM Clone", "DownBlue_Locate_Node", ToolType.Blue));
            // The Blue locate node steps are repeated for the HDM clone.
            Samples.Add(Apply_ROI(false));
            Samples.Add(BlueLocate_EditNodeModels());
            Samples.Add(BlueLocate_CreateFeature());
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            Samples.Add(ToolChain_CreateDownStreamTool("Red_HDM Clone", "DownBlue_Locate_Layout", ToolType.Blue));
            // This is the layout variant for the HDM clone.
            Samples.Add(Apply_ROI(false));
            Samples.Add(BlueLocate_EditLayoutModels());
            Samples.Add(BlueLocate_CreateFeature());
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            Samples.Add(ToolChain_CreateDownStreamTool("Red_HDM Clone", "DownBlue_Read_Node", ToolType.BlueRead));
            Samples.Add(Apply_ROI(false));
            // AcceptViews comes first for the read tools, as before.
            Samples.Add(AcceptViews());
            Samples.Add(BlueRead_EditNodeModels());
            Samples.Add(BlueLocate_CreateFeature());
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            Samples.Add(ToolChain_CreateDownStreamTool("Red_HDM Clone", "DownBlue_Read_Regex", ToolType.BlueRead));
            // The regex variant repeats the ".{3}" pattern.
            Samples.Add(Apply_ROI(false));
            Samples.Add(AcceptViews());
            Samples.Add(BlueRead_EditRegexModels(".{3}"));
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());

            Samples.Add(ToolChain_CreateDownStreamTool("Red_HDM Clone", "DownBlue_Read_String", ToolType.BlueRead));
            // The string variant repeats the count 3.
            Samples.Add(Apply_ROI(false));
            Samples.Add(AcceptViews());
            Samples.Add(BlueRead_EditStringModels(3));
            Samples.Add(Set_TrainingViews_FromAll(0.5));
            Samples.Add(Train_UntilTheEnd());
            #endregion
            #endregion

            #region Expert Mode
            // Expert Mode
            Samples.Add(ExpertMode()); // On

            // Expert mode is switched on before the first tool is selected again. The filter "all"
            // and multi-select then act on every image of that tool.
            Samples.Add(SelectTool("Red_Unsupervised"));

            Samples.Add(Filter("all"));
            // The clear steps below use a single argument and so fall back on their defaults,
            // while the earlier clear steps passed false explicitly.
            Samples.Add(MultiSelect());

            // Clear
            Samples.Add(Clear_Views("MarkingLabel"));
            // This is the only process step in the method that passes true.
            Samples.Add(Process(true));

            Samples.Add(Clear_Views("MarkingLabel"));
            // The labeling call passes true for both arguments, unlike the supervised blocks,
            // which pass true and false.
            Samples.Add(Labeling_RedFocus(true, true));
            Samples.Add(AcceptViews());

            // Clear - Clear Marking Features TEST
            Samples.Add(Clear_Views("Marking"));

            // Sets
            Samples.Add(Sets_Add("test", false, true, false));
            // The set "TestSet" is added and then removed with the same three flags, so it should
            // be gone again before the next step.
            Samples.Add(Sets_Add("TestSet", false, false, true));
            Samples.Add(Sets_Remove("TestSet", false, false, true));

            Samples.Add(SelectTool("Red_Unsupervised"));
            // The set "up" is added on "Red_Unsupervised" but filtered and removed from its
            // downstream "DownGreen_HighDetail" tool. This depends on the downstream tool seeing
            // the parent's sets.
            Samples.Add(Sets_Add("up", false, false, true));

            Samples.Add(SelectTool_ToolChain("Red_Unsupervised", "DownGreen_HighDetail"));
            Samples.Add(Filter("sets='up'"));
            Samples.Add(Sets_Remove("up", false, false, true));

            // Sets
            Samples.Add(Filter("all"));
            // The set "down" is added while the filter shows all images, so it covers every image
            // of the selected tool.
            Samples.Add(Sets_Add("down", false, false, true));
            Samples.Add(SelectTool("Red_Unsupervised"));

            Samples.Add(Filter("sets='down'"));
            Samples.Add(CloneTool(""));
            Samples.Add(Filter("sets='down'"));
            // The filter that follows expects the changed set to appear as "Modified_down". That
            // string has to match the name the set-change step produces.
            Samples.Add(Sets_Change("down", "Green"));
            Samples.Add(Filter("sets='Modified_down'"));

            // TrainingSet
            Samples.Add(TrainingSet_FromViews());
            // This is the same training-set step with false passed in place of its default.
            Samples.Add(TrainingSet_FromViews(false));

            // Rename
            Samples.Add(Rename("test_", true));
            // The same rename with the same arguments is repeated once. The last two renames use
            // different prefixes and flag combinations.
            Samples.Add(Rename("test_", true));
            Samples.Add(Rename("sh_", false, false, true));
            Samples.Add(Rename("OG_", false, true, false));
            #endregion

            #region Workspace Save/Close/Open
            // Saving comes before closing, and the workspace is reopened by the name given when it
            // was created at the start.
            Samples.Add(SaveWorkspace());
            Samples.Add(CloseWorkspace());
            Samples.Add(OpenWorkspace("RedAnalyze_Test"));
            #endregion

            #region Workspace Export/Delete/Import
            // The workspace is exported before it is deleted, because the import that follows
            // names a file under the "ExportedWorkspace" folder.
            Samples.Add(ExportWorkspace("ExportedWorkspace"));
            Samples.Add(DeleteWorkspace());
            // The file name is the workspace name with a .vwsa extension, so it depends on the
            // name used at creation.
            Samples.Add(ImportWorkspace("ExportedWorkspace\\RedAnalyze_Test.vwsa"));

            // The workspace is opened again after the import, making it the last step in the list.
            Samples.Add(OpenWorkspace("RedAnalyze_Test"));
            #endregion

            // The list goes back to the caller in the order the steps were added.
            return Samples;
        }
        #endregion
    }
}
