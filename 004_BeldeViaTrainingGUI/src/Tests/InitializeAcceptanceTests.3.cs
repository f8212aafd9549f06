/*
 * Builds one long scripted acceptance scenario for the training GUI as an ordered list of steps,
 * starting from a Green HDM tool. Each step is a StepSample whose Content names a GUI action and
 * whose Parameter comes from stepParam.Clone(), taken from a single StepParam that the method
 * keeps changing between steps. A setting therefore stays in force for every later step until
 * another assignment overwrites it, so the order of assignments and Add calls decides what each
 * step sees. The script moves through workspace setup, filtering and labeling, Green HDM and Green
 * Focus parameter sweeps, a downstream tool chain, resizing, sets, renaming, and a workspace save,
 * export and import round trip.
 */
using System;
using System.Collections.Generic;
using BeldeVia;
using BeldeVia.Local;
using BeldeVia.Training;
using BeldeVia.Training.Local;
using BeldeVia.Training.UI;
using System.IO;
using System.Windows;
using BeldeVia.Training.GUI;
using BeldeVia.Training.GUI.Tests.Model;
using System.Collections.ObjectModel;
using BeldeVia.Training.GUI.Tests.Module;
using BeldeVia.Training.GUI.Tests.Interface;
using static BeldeVia.Training.GUI.Tests.Module.MainWindowViewModelAcceptanceTestsModel;

namespace BeldeVia.Training.GUI.Tests
{
    public partial class InitializeAcceptanceTests
    {
        /// <summary>
        /// Returns the scenario as a new list whose order is the order a runner would execute the
        /// steps in. Steps that act on a tool, such as Train or Process, are queued only after the
        /// steps that create the workspace, create or select the tool, add images and set training
        /// views. Nothing is removed or reordered after an Add, so inserting a step shifts every
        /// later one, and changing a shared setting changes every later step that reads it.
        /// </summary>
        public List<ISample> InitGreenHDM()
        {
            // Starts empty and only grows through Add calls; the method returns this same list at
            // the end.
            List<ISample> arrSamples = new List<ISample>();
            // The one mutable parameter object for the whole script. For example, the Filter of
            // "'A'" set below is what the first six steps carry, and it stays in force until
            // Filter is reassigned to "'B'" further down.
            StepParam stepParam = new StepParam();
            // The workspace name is also the name the later Open Workspace step uses. It appears
            // again in the tool names and in the workspace import file name near the end.
            stepParam.WorkspaceTest.WorkspaceName = "Green Classify";
            stepParam.ToolTest.ToolName = "Green_HDM";
            stepParam.ToolTest.ToolType = (int)ToolType.GreenHDM;
            // Images come from a folder rather than from single files; every Add Images step in
            // this method sets these two flags to this same pair.
            stepParam.AddImagesTest.ImagesFolder = GreenImagePath;
            stepParam.AddImagesTest.IsUsingFiles = false;
            stepParam.AddImagesTest.IsUsingFolder = true;
            // Filter strings are passed as written; a quoted letter such as 'A' is one form, and
            // later steps use tag![...], keywords like "all" or "new", and or/and combinations.
            stepParam.Filter = "'A'";
            // Labeling here is list-based and by tag, with TagName matching the letter in the
            // filter, so the views shown by 'A' are tagged "A".
            stepParam.LabelViewTest.IsList = true;
            stepParam.LabelViewTest.IsTag = true;
            stepParam.LabelViewTest.TagName = "A";
            // All six opening steps get a Clone() taken from the same settings, so they carry
            // identical parameters. They differ only by the action named in Content.
            arrSamples.Add(new StepSample() { Content = "New Workspace", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Create Tool", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Add Images", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "ROI", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });

            // Repeats the Filter plus Label Views pair for the letters B, C and D. Each pair
            // changes only Filter and TagName, and leaves the list and tag flags set above as they
            // are.
            stepParam.Filter = "'B'";
            stepParam.LabelViewTest.TagName = "B";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });

            stepParam.Filter = "'C'";
            stepParam.LabelViewTest.TagName = "C";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });
            
            stepParam.Filter = "'D'";
            stepParam.LabelViewTest.TagName = "D";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });

            // Uses the tag![name='A'] filter form with the label "A1"; TagName keeps "A1" until
            // the tag labeling steps in the Green Focus part reassign it.
            stepParam.Filter = "tag![name='A']";
            stepParam.LabelViewTest.TagName = "A1";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });

            // Filters for "not labeled" and queues a Clear Views step aimed at "Label".
            // ClearTarget is never reset, so every later sample also carries "Label" in that
            // field.
            stepParam.Filter = "not labeled";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });

            stepParam.ClearViewTest.ClearTarget = "Label";
            arrSamples.Add(new StepSample() { Content = "Clear Views", Parameter = stepParam.Clone() });

            // Switches from tag labeling to regular-expression labeling. IsTag is set false so
            // only one labeling mode is on, and IsSelected false keeps the list mode used before.
            stepParam.Filter = "all";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            stepParam.LabelViewTest.IsRegularExpression = true;
            stepParam.LabelViewTest.IsTag = false;
            // The pattern matches three digits, an underscore, one captured character, an
            // underscore and four digits. For example, "123_B_4567" matches with the group holding
            // "B".
            stepParam.LabelViewTest.RegularExpression = "\\d{3}_(.{1})_\\d{4}";
            stepParam.LabelViewTest.IsList = true;
            stepParam.LabelViewTest.IsSelected = false;
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });


            // Stays true for all later samples, because nothing in this method sets it back.
            stepParam.ShowDatabaseOverview = true;
            arrSamples.Add(new StepSample() { Content = "Database Overview", Parameter = stepParam.Clone() });
            

            // Training views come from all views, not from sets, with Ratio 0.5f. This method
            // assigns the same three values again before each later Set Training Views step and
            // never sets them to anything else.
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            
            // First Green HDM configuration: "large" network, completed-train mode instead of
            // wait-minutes mode, and 10 epochs.
            stepParam.GreenHDMParamTest.NetworkModel = "large";
            stepParam.TrainTest.IsCompletedTrain = true;
            stepParam.TrainTest.IsWaitMinutesTrain = false;
            stepParam.GreenHDMParamTest.Epoch = 10;
            // Creates the augmentation list only when StepParam does not already provide one; an
            // existing list is kept as it is.
            if (stepParam.GreenHDMParamTest.Augs == null)
            {
                stepParam.GreenHDMParamTest.Augs = new ObservableCollection<GreenHDMAug>();
                // Adds one unchecked GreenHDMAug per name in GreenHDMPerturbation, casting each
                // index 0 to n-1 to the enum for its Name.
                for (int j = 0; j < Enum.GetNames(typeof(GreenHDMPerturbation)).Length; j++)
                {
                    stepParam.GreenHDMParamTest.Augs.Add(new GreenHDMAug { IsChecked = false, Name = (GreenHDMPerturbation)j });
                }
            }
                

            // The "Tool Parameter(Green HDM)" step applies the current settings; the Train step
            // queued right after it uses the same snapshot.
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green HDM)", Parameter = stepParam.Clone() });

            //Optimize
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            // Sweeps the network model through "extra large" and then "small", each followed by a
            // Train step. "small" remains the model for every later Green HDM sample.
            stepParam.GreenHDMParamTest.NetworkModel = "extra large";
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green HDM)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenHDMParamTest.NetworkModel = "small";
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green HDM)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });

            // MinEpoch and then the GreenHDMParamTest Ratio are changed one at a time, and each is
            // trained. This Ratio is a different field from TrainTest.Ratio, which stays 0.5f.
            stepParam.GreenHDMParamTest.MinEpoch = 5;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green HDM)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenHDMParamTest.Ratio = 40;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green HDM)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });

            // The pass count is read once from the current augmentation list, before the loop
            // starts replacing that list.
            int count = stepParam.GreenHDMParamTest.Augs.Count;            
            // Trains with a growing prefix of checked augmentations. With three perturbations,
            // pass 0 checks the first, pass 1 checks the first two and pass 2 checks all three,
            // which queues six steps.
            for (int i = 0; i < count; i++)
            {
                // Building a new list on each pass resets every flag to unchecked, so only the
                // prefix set below is checked. The list from the previous pass is not changed
                // after its samples were queued.
                stepParam.GreenHDMParamTest.Augs = new ObservableCollection<GreenHDMAug>();
                for (int j = 0; j < Enum.GetNames(typeof(GreenHDMPerturbation)).Length; j++)
                {
                    stepParam.GreenHDMParamTest.Augs.Add(new GreenHDMAug { IsChecked = false, Name = (GreenHDMPerturbation)j });
                }
                // Checks entries 0 to i inclusive, so pass i has exactly i + 1 checked entries.
                for (int j = 0; j <= i; j++)
                {
                    stepParam.GreenHDMParamTest.Augs[j].IsChecked = true;
                }
                // Sets completed-train mode again on each pass, so every loop Train step uses it.
                stepParam.TrainTest.IsCompletedTrain = true;
                stepParam.TrainTest.IsWaitMinutesTrain = false;
                arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green HDM)", Parameter = stepParam.Clone() });
                arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            }

            // Threshold 10 and then the heat map are applied with Process steps instead of Train,
            // so these two settings are run against the current trained model.
            stepParam.GreenHDMParamTest.Threshold = 10;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green HDM)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Process", Parameter = stepParam.Clone() });
            stepParam.GreenHDMParamTest.HeatMap = true;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green HDM)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Process", Parameter = stepParam.Clone() });

            //Wait Minutes Train to Completed Train
            stepParam.TrainTest.IsCompletedTrain = false;
            // Wait-minutes variant: completed mode off, wait mode on, 100 epochs and a 2-minute
            // wait. These values reach only the Tool Parameter and Train pair queued next.
            stepParam.TrainTest.IsWaitMinutesTrain = true;
            stepParam.GreenHDMParamTest.Epoch = 100;
            stepParam.TrainTest.WaitTime = 2;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green HDM)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            // Restores completed mode and 10 epochs without queuing a step, so the next Train
            // steps do not inherit the 100-epoch wait-minutes settings. WaitTime stays 2 until it
            // is set to 1 later.
            stepParam.TrainTest.IsCompletedTrain = true;
            stepParam.TrainTest.IsWaitMinutesTrain = false;
            stepParam.GreenHDMParamTest.Epoch = 10;
            stepParam.TrainTest.WaitTime = 2;


            // A run of Filter-only steps: a combined or expression, a score expression, and then
            // the state keywords new, trained, not trained, unknown and mismatch. Each step gets
            // its own filter value, and "mismatch" stays in force until a later assignment.
            stepParam.Filter = "'B' or tag![name='C']";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });

            stepParam.Filter = "'best_tag='C' and score > threshold";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });

            stepParam.Filter = "new";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            
            stepParam.Filter = "trained";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            
            stepParam.Filter = "not trained";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            
            stepParam.Filter = "unknown";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });

            stepParam.Filter = "mismatch";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });

            // Export Tool writes into "ExportedTools"; the Import Tool step below reads a .vgta
            // file from that same folder name.
            stepParam.ToolTest.ExportPath = "ExportedTools";
            arrSamples.Add(new StepSample() { Content = "Export Tool", Parameter = stepParam.Clone() });

            // A second tool is created with the workspace's name and the Green HDM type, before
            // the import and clone steps that use that same name.
            stepParam.ToolTest.ToolName = "Green Classify";
            stepParam.ToolTest.ToolType = (int)ToolType.GreenHDM;
            arrSamples.Add(new StepSample() { Content = "Create Tool", Parameter = stepParam.Clone() });

            // ImportedToolName and ImportPath are queued together for Import Tool, and Process
            // then runs on the result.
            stepParam.ToolTest.ImportedToolName = "Green Classify";
            stepParam.ToolTest.ImportPath = @"ExportedTools\Auto_Exported_Green_HDM.vgta";
            arrSamples.Add(new StepSample() { Content = "Import Tool", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Process", Parameter = stepParam.Clone() });

            // Clone Tool then Process repeat that check for a cloned tool under the same name.
            // After that the tool type is switched to Green Focus.
            stepParam.ToolTest.ClonedToolName = "Green Classify";
            arrSamples.Add(new StepSample() { Content = "Clone Tool", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Process", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Change to Green Focus", Parameter = stepParam.Clone() });

            //Initialize GreenFocus
            stepParam.LabelViewTest.IsRegularExpression = true;
            // Same regex labeling settings as before, assigned again here for the Green Focus
            // tool; the values do not differ from the ones still set.
            stepParam.LabelViewTest.IsTag = false;
            stepParam.LabelViewTest.RegularExpression = "\\d{3}_(.{1})_\\d{4}";
            stepParam.LabelViewTest.IsList = true;
            stepParam.LabelViewTest.IsSelected = false;
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });

            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            
            // This first Green Focus Train runs before any GreenFocusParamTest field is assigned
            // in this method, so it uses whatever values that object starts with.
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            // Green Focus model names are written as "Medium" and "Small", each followed by a
            // Train step.
            stepParam.GreenFocusParamTest.NetworkModel = "Medium";
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.NetworkModel = "Small";
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            // Turns exclusive mode off and then labels with several tags at once. Each TagName is
            // a comma-separated list, first two tags and then six.
            stepParam.GreenFocusParamTest.IsExclusive = false;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            stepParam.LabelViewTest.IsList = true;
            stepParam.LabelViewTest.IsSelected = false;
            stepParam.LabelViewTest.IsTag = true;
            stepParam.LabelViewTest.TagName = @"Tag3, Tag4";
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.LabelViewTest.IsList = true;
            stepParam.LabelViewTest.IsSelected = false;
            stepParam.LabelViewTest.IsTag = true;
            stepParam.LabelViewTest.TagName = @"Tag1, Tag2, Tag3, Tag4, Tag5, Tag6";
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });
            // A Label Views step with an empty tag name and IsCancel set. IsCancel is cleared
            // again at once so that later Label Views steps do not carry it.
            stepParam.LabelViewTest.TagName = "";
            stepParam.LabelViewTest.IsCancel = true;
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });
            stepParam.LabelViewTest.IsCancel = false;
            // Goes back to regex labeling before exclusive mode is turned back on, so the
            // exclusive-mode Tool Parameter step follows regex labels.
            stepParam.LabelViewTest.IsRegularExpression = true;
            stepParam.LabelViewTest.IsTag = false;
            stepParam.LabelViewTest.RegularExpression = "\\d{3}_(.{1})_\\d{4}";
            stepParam.LabelViewTest.IsList = true;
            stepParam.LabelViewTest.IsSelected = false;
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.IsExclusive = true;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            // Sweeps FeatureSize and then ColorCh through 2, 3 and 4, with a Train step after each
            // value; ColorCh ends at 4 for all later samples.
            stepParam.GreenFocusParamTest.FeatureSize = 100;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.ColorCh = 2;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.ColorCh = 3;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.ColorCh = 4;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.Epoch = 10;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            // Low precision is on only for the Train pair queued next; it is turned off again
            // together with the rotation change that follows.
            stepParam.GreenFocusParamTest.IsLowPrecision = true;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.IsLowPrecision = false;
            // From rotation on, each Green Focus augmentation value is set and trained in turn and
            // never reset. The Train after Density therefore runs with rotation, scale, aspect
            // ratio, shear, the last flip, luminance, contrast and density all set.
            stepParam.GreenFocusParamTest.RotationX = 0;
            stepParam.GreenFocusParamTest.RotationY = 90;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.Scale = 0.2;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.AspectRatio = 0.2;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.Shear = 0.2;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            // Flip is given three string values in turn, each spelled and cased as written; "both"
            // is the value that stays.
            stepParam.GreenFocusParamTest.Flip = "HORIZONTAL";
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.Flip = "Vertical";
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.Flip = "both";
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.Luminance = 0.2;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.Contrast = 0.2;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.GreenFocusParamTest.Density = 0.1;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            // Threshold 0.1 is applied without its own Train step; the Train queued after the next
            // block picks it up.
            stepParam.GreenFocusParamTest.Threshold = 0.1;
            arrSamples.Add(new StepSample() { Content = "Tool Parameter(Green Focus)", Parameter = stepParam.Clone() });
            
            // Sets completed-train mode with a WaitTime of 1 before the last Green Focus Train.
            // The wait time goes with wait-minutes mode, which is off here.
            stepParam.TrainTest.IsWaitMinutesTrain = false;
            stepParam.TrainTest.IsCompletedTrain = true;
            stepParam.TrainTest.WaitTime = 1;
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });

            //ToolChain
            for (int i = 1; i < Enum.GetNames(typeof(ToolType)).Length - 1; i++)
            {
                // Inside a loop over i = 1 to (number of ToolType names - 2), so a ToolType enum
                // with six names gives i = 1 to 4 and four Tool Chain steps. Each tool is named
                // "DownTool_" plus the enum name for i, under the upper tool "Green_HDM".
                stepParam.ToolChainTest.UpperToolName = "Green_HDM";
                stepParam.ToolChainTest.ToolName = "DownTool_" + (ToolType)i;
                // The stored ToolType is i - 1, one below the index used to build the name, while
                // the explicit Tool Chain steps further down store the enum value directly.
                stepParam.ToolChainTest.ToolType = (int)i-1;
                arrSamples.Add(new StepSample() { Content = "Tool Chain(Down Stream)", Parameter = stepParam.Clone() });
            }
            // Selects "DownTool_Blue" as a BlueLocate tool under "Green_HDM". The ROI, Create Blue
            // Feature, model, training view and Train steps that follow are queued with these
            // selection fields in place.
            stepParam.ToolTest.SelectedToolName = "DownTool_Blue";
            stepParam.ToolChainTest.UpperToolName = "Green_HDM";
            stepParam.ToolTest.SelectedToolType = (int)ToolType.BlueLocate;
            arrSamples.Add(new StepSample() { Content = "Select Tool(Tool Chain)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "ROI", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Create Blue Feature", Parameter = stepParam.Clone() });
            // Node mode with three named points on a diagonal, at (0,0), (1,1) and (2,2); IsLayout
            // is false, so exactly one of the two modes is on.
            stepParam.BlueLocateTest.IsNode = true;
            stepParam.BlueLocateTest.IsLayout = false;
            // A new collection is assigned before adding nodes, so the layout list built later
            // does not start with these entries.
            stepParam.BlueLocateTest.Nodes = new ObservableCollection<BlueLocateModel>();
            stepParam.BlueLocateTest.Nodes.Add(new BlueLocateModel { Name = "Node1", PosX = 0, PosY = 0 });
            stepParam.BlueLocateTest.Nodes.Add(new BlueLocateModel { Name = "Node2", PosX = 1, PosY = 1 });
            stepParam.BlueLocateTest.Nodes.Add(new BlueLocateModel { Name = "Node3", PosX = 2, PosY = 2 });
            arrSamples.Add(new StepSample() { Content = "Blue Locate Models", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });

            // Adds a second BlueLocate tool through an explicit Tool Chain step and then selects
            // it by the same name.
            stepParam.ToolChainTest.UpperToolName = "Green_HDM";
            stepParam.ToolChainTest.ToolName = "DownTool_Blue2";
            stepParam.ToolChainTest.ToolType = (int)ToolType.BlueLocate;
            arrSamples.Add(new StepSample() { Content = "Tool Chain(Down Stream)", Parameter = stepParam.Clone() });
            stepParam.ToolTest.SelectedToolName = "DownTool_Blue2";
            stepParam.ToolChainTest.UpperToolName = "Green_HDM";
            stepParam.ToolTest.SelectedToolType = (int)ToolType.BlueLocate;
            arrSamples.Add(new StepSample() { Content = "Select Tool(Tool Chain)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "ROI", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Create Blue Feature", Parameter = stepParam.Clone() });
            // Layout mode with three 100 by 100 boxes at offsets 10, 30 and 50. Layout1 covers x
            // 10 to 110, so Layout2, which starts at 30, overlaps it.
            stepParam.BlueLocateTest.IsNode = false;
            stepParam.BlueLocateTest.IsLayout = true;
            stepParam.BlueLocateTest.Nodes = new ObservableCollection<BlueLocateModel>();
            stepParam.BlueLocateTest.Nodes.Add(new BlueLocateModel { Name = "Layout1", PosX = 10, PosY = 10, Width = 100, Height = 100 });
            stepParam.BlueLocateTest.Nodes.Add(new BlueLocateModel { Name = "Layout2", PosX = 30, PosY = 30, Width = 100, Height = 100 });
            stepParam.BlueLocateTest.Nodes.Add(new BlueLocateModel { Name = "Layout3", PosX = 50, PosY = 50, Width = 100, Height = 100 });
            arrSamples.Add(new StepSample() { Content = "Blue Locate Models", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });

            // Selects the BlueRead tool; unlike the locate tools, an Accept Views step comes
            // before its model is defined.
            stepParam.ToolTest.SelectedToolName = "DownTool_BlueRead";
            stepParam.ToolChainTest.UpperToolName = "Green_HDM";
            stepParam.ToolTest.SelectedToolType = (int)ToolType.BlueRead;
            arrSamples.Add(new StepSample() { Content = "Select Tool(Tool Chain)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "ROI", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Accept Views", Parameter = stepParam.Clone() });
            
            // BlueRead models are defined in one of three modes: nodes here, then a regex, then a
            // fixed string length. In each block exactly one of IsNode, IsRegex and IsString is
            // true.
            stepParam.BlueReadTest.IsNode = true;
            stepParam.BlueReadTest.IsRegex = false;
            stepParam.BlueReadTest.IsString = false;
            stepParam.BlueReadTest.Nodes = new ObservableCollection<BlueReadModel>();
            stepParam.BlueReadTest.Nodes.Add(new BlueReadModel { Name = "Node1", PosX = 0, PosY = 0 });
            stepParam.BlueReadTest.Nodes.Add(new BlueReadModel { Name = "Node2", PosX = 1, PosY = 1 });
            stepParam.BlueReadTest.Nodes.Add(new BlueReadModel { Name = "Node3", PosX = 2, PosY = 2 });
            arrSamples.Add(new StepSample() { Content = "Blue Read Models", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            
            stepParam.ToolChainTest.UpperToolName = "Green_HDM";
            stepParam.ToolChainTest.ToolName = "DownTool_BlueRead2";
            stepParam.ToolChainTest.ToolType = (int)ToolType.BlueRead;
            arrSamples.Add(new StepSample() { Content = "Tool Chain(Down Stream)", Parameter = stepParam.Clone() });
            stepParam.ToolTest.SelectedToolName = "DownTool_BlueRead2";
            stepParam.ToolChainTest.UpperToolName = "Green_HDM";
            stepParam.ToolTest.SelectedToolType = (int)ToolType.BlueRead;
            arrSamples.Add(new StepSample() { Content = "Select Tool(Tool Chain)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "ROI", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Accept Views", Parameter = stepParam.Clone() });
            stepParam.BlueReadTest.IsNode = false;
            stepParam.BlueReadTest.IsRegex = true;
            stepParam.BlueReadTest.IsString = false;
            // The regex ".{2}" matches any two characters, and it applies to the second BlueRead
            // tool.
            stepParam.BlueReadTest.Regex = ".{2}";
            arrSamples.Add(new StepSample() { Content = "Blue Read Models", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            
            stepParam.ToolChainTest.UpperToolName = "Green_HDM";
            stepParam.ToolChainTest.ToolName = "DownTool_BlueRead3";
            stepParam.ToolChainTest.ToolType = (int)ToolType.BlueRead;
            arrSamples.Add(new StepSample() { Content = "Tool Chain(Down Stream)", Parameter = stepParam.Clone() });
            stepParam.ToolTest.SelectedToolName = "DownTool_BlueRead3";
            stepParam.ToolChainTest.UpperToolName = "Green_HDM";
            stepParam.ToolTest.SelectedToolType = (int)ToolType.BlueRead;
            arrSamples.Add(new StepSample() { Content = "Select Tool(Tool Chain)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "ROI", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Accept Views", Parameter = stepParam.Clone() });
            stepParam.BlueReadTest.IsNode = false;
            stepParam.BlueReadTest.IsRegex = false;
            stepParam.BlueReadTest.IsString = true;
            // String mode with a length of 3, for the third BlueRead tool.
            stepParam.BlueReadTest.StringLength = 3;
            arrSamples.Add(new StepSample() { Content = "Blue Read Models", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });

            //Unsupervised
            stepParam.ToolTest.SelectedToolName = "DownTool_Red";
            // Switches to the red tool, first in unsupervised mode. Views matching 'A' or 'B' are
            // labeled good, not bad, and trained.
            stepParam.ToolChainTest.UpperToolName = "Green_HDM";
            stepParam.ToolTest.SelectedToolType = (int)ToolType.RedUnsupervisedDefectDetection;
            arrSamples.Add(new StepSample() { Content = "Select Tool(Tool Chain)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "ROI", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Change to Red Unsupervised", Parameter = stepParam.Clone() });
            stepParam.Filter = "'A' or 'B'";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            stepParam.LabelViewTest.IsGood = true;
            stepParam.LabelViewTest.IsBad = false;
            stepParam.LabelViewTest.IsList = true;
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            // Switches the same tool to supervised mode and edits regions on images at indices 0
            // to 3, each by a Select Image step followed by Edit Regions.
            arrSamples.Add(new StepSample() { Content = "Change to Red Supervised", Parameter = stepParam.Clone() });
            stepParam.Filter = "all";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            stepParam.SelectImageTest.IndexOfImage = 0;
            arrSamples.Add(new StepSample() { Content = "Select Image", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Edit Regions", Parameter = stepParam.Clone() });
            stepParam.SelectImageTest.IndexOfImage = 1;
            arrSamples.Add(new StepSample() { Content = "Select Image", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Edit Regions", Parameter = stepParam.Clone() });
            stepParam.SelectImageTest.IndexOfImage = 2;
            arrSamples.Add(new StepSample() { Content = "Select Image", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Edit Regions", Parameter = stepParam.Clone() });
            stepParam.SelectImageTest.IndexOfImage = 3;
            arrSamples.Add(new StepSample() { Content = "Select Image", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Edit Regions", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            
            // The downstream GreenHDM tool is labeled with the same regex as before; this line
            // uses a verbatim string, which gives the same pattern as the escaped form used
            // elsewhere.
            stepParam.ToolTest.SelectedToolName = "DownTool_GreenHighDetail";
            stepParam.ToolChainTest.UpperToolName = "Green_HDM";
            stepParam.ToolTest.SelectedToolType = (int)ToolType.GreenHDM;
            arrSamples.Add(new StepSample() { Content = "Select Tool(Tool Chain)", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "ROI", Parameter = stepParam.Clone() });
            stepParam.Filter = "all";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            stepParam.LabelViewTest.IsRegularExpression = true;
            stepParam.LabelViewTest.IsTag = false;
            stepParam.LabelViewTest.RegularExpression = @"\d{3}_(.{1})_\d{4}";
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            // After training it as Green HDM, the downstream tool is changed to Green Focus,
            // relabeled and trained again.
            arrSamples.Add(new StepSample() { Content = "Change to Green Focus", Parameter = stepParam.Clone() });
            stepParam.LabelViewTest.IsRegularExpression = true;
            stepParam.LabelViewTest.IsTag = false;
            stepParam.LabelViewTest.RegularExpression = "\\d{3}_(.{1})_\\d{4}";
            arrSamples.Add(new StepSample() { Content = "Label Views", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            


            // Back on the upper "Green_HDM" tool, changed to Green HDM mode, images from
            // GreenResizeTestPath are added. The "new" filter then limits the ROI and resize steps
            // to those images.
            stepParam.ToolTest.SelectedToolName = "Green_HDM";
            arrSamples.Add(new StepSample() { Content = "Select Tool", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Change to Green HDM", Parameter = stepParam.Clone() });
            stepParam.AddImagesTest.ImagesFolder = GreenResizeTestPath;
            stepParam.AddImagesTest.IsUsingFiles = false;
            stepParam.AddImagesTest.IsUsingFolder = true;
            arrSamples.Add(new StepSample() { Content = "Add Images", Parameter = stepParam.Clone() });
            stepParam.Filter = "new";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "ROI", Parameter = stepParam.Clone() });
            // The first resize is automatic. Next, a pixel ROI of 1500 by 1500 at offset (0,0) is
            // followed by another automatic resize.
            stepParam.ResizeTest.IsManual = false;
            arrSamples.Add(new StepSample() { Content = "Resize", Parameter = stepParam.Clone() });
            stepParam.RoiTest.IsPixel = true;
            stepParam.RoiTest.IsPercent = false;
            stepParam.RoiTest.OffsetX = 0;
            stepParam.RoiTest.OffsetY = 0;
            stepParam.RoiTest.AreaWidth = 1500;
            stepParam.RoiTest.AreaHeight = 1500;
            arrSamples.Add(new StepSample() { Content = "ROI", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Resize", Parameter = stepParam.Clone() });
            // Adds the images in GreenResizeBigHeightPath and trains before the manual resize
            // sweep below.
            stepParam.AddImagesTest.ImagesFolder = GreenResizeBigHeightPath;
            stepParam.AddImagesTest.IsUsingFiles = false;
            stepParam.AddImagesTest.IsUsingFolder = true;
            arrSamples.Add(new StepSample() { Content = "Add Images", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            // Manual resizes to 300x300, 150x300 and 300x150, giving a square, a narrower and a
            // wider target. Width and Height keep 300 and 150 afterwards.
            stepParam.ResizeTest.IsManual = true;
            stepParam.ResizeTest.Width = 300;
            stepParam.ResizeTest.Height = 300;
            arrSamples.Add(new StepSample() { Content = "Resize", Parameter = stepParam.Clone() });
            stepParam.ResizeTest.IsManual = true;
            stepParam.ResizeTest.Width = 150;
            stepParam.ResizeTest.Height = 300;
            arrSamples.Add(new StepSample() { Content = "Resize", Parameter = stepParam.Clone() });
            stepParam.ResizeTest.IsManual = true;
            stepParam.ResizeTest.Width = 300;
            stepParam.ResizeTest.Height = 150;
            arrSamples.Add(new StepSample() { Content = "Resize", Parameter = stepParam.Clone() });
            // The ROI is cut to 300 by 300 at the origin, resized again and trained, and then
            // resizing is set back to automatic.
            stepParam.RoiTest.IsPixel = true;
            stepParam.RoiTest.IsPercent = false;
            stepParam.RoiTest.OffsetX = 0;
            stepParam.RoiTest.OffsetY = 0;
            stepParam.RoiTest.AreaWidth = 300;
            stepParam.RoiTest.AreaHeight = 300;
            arrSamples.Add(new StepSample() { Content = "ROI", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Resize", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            stepParam.ResizeTest.IsManual = false;
            arrSamples.Add(new StepSample() { Content = "Resize", Parameter = stepParam.Clone() });

            // The cloned name is set to an empty string here and is never reassigned, so the Clone
            // Tool steps below carry it as well.
            stepParam.ToolTest.ClonedToolName = "";
            arrSamples.Add(new StepSample() { Content = "Clone Tool", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });
            // Turns manual resize on without new sizes, so this step reuses Width 300 and Height
            // 150 from the last manual setting.
            stepParam.ResizeTest.IsManual = true;
            arrSamples.Add(new StepSample() { Content = "Resize", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Clone Tool", Parameter = stepParam.Clone() });
            stepParam.TrainTest.IsFromAll = true;
            stepParam.TrainTest.IsFromSets = false;
            stepParam.TrainTest.Ratio = 0.5f;
            arrSamples.Add(new StepSample() { Content = "Set Training Views", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Train", Parameter = stepParam.Clone() });

            //Sets
            arrSamples.Add(new StepSample() { Content = "Multi Selection", Parameter = stepParam.Clone() });

            // Adds and then removes a set named "TestSet" over all views, and then resets the
            // filter to "all".
            stepParam.TrainTest.AddedSetName = "TestSet";
            stepParam.TrainTest.IsAllViews = true;
            arrSamples.Add(new StepSample() { Content = "Sets", Parameter = stepParam.Clone() });
            
            stepParam.TrainTest.RemovedSetName = "TestSet";
            stepParam.TrainTest.IsAllViews = true;
            arrSamples.Add(new StepSample() { Content = "Remove Sets", Parameter = stepParam.Clone() });
            
            stepParam.Filter = "all";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            
            stepParam.ToolTest.SelectedToolName = "Green_HDM";
            arrSamples.Add(new StepSample() { Content = "Select Tool", Parameter = stepParam.Clone() });
            
            // Creates the set "up" on Green_HDM and filters by it. The downstream tool is then
            // selected and "up" is removed there, so the add and the remove happen under different
            // selected tools.
            stepParam.TrainTest.AddedSetName = "up";
            stepParam.TrainTest.IsAllViews = true;
            arrSamples.Add(new StepSample() { Content = "Sets", Parameter = stepParam.Clone() });
            
            stepParam.Filter = "sets='up'";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            
            stepParam.ToolTest.SelectedToolName = "DownTool_GreenHighDetail";
            arrSamples.Add(new StepSample() { Content = "Select Tool", Parameter = stepParam.Clone() });
            
            stepParam.TrainTest.RemovedSetName = "up";
            stepParam.TrainTest.IsAllViews = true;
            arrSamples.Add(new StepSample() { Content = "Remove Sets", Parameter = stepParam.Clone() });
            
            stepParam.Filter = "all";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            
            // Adds "down" on the downstream tool. Back on Green_HDM, after a clone, it filters by
            // "down" again and changes that set's color to "Red".
            stepParam.TrainTest.AddedSetName = "down";
            stepParam.TrainTest.IsAllViews = true;
            arrSamples.Add(new StepSample() { Content = "Sets", Parameter = stepParam.Clone() });
            
            stepParam.Filter = "sets='down'";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            
            stepParam.ToolTest.SelectedToolName = "Green_HDM";
            arrSamples.Add(new StepSample() { Content = "Select Tool", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Clone Tool", Parameter = stepParam.Clone() });
            
            stepParam.Filter = "sets='down'";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            
            stepParam.TrainTest.ChangedSetName = "down";
            stepParam.TrainTest.SetColor = "Red";
            arrSamples.Add(new StepSample() { Content = "Change Sets", Parameter = stepParam.Clone() });
            
            stepParam.Filter = "all";
            arrSamples.Add(new StepSample() { Content = "Filter", Parameter = stepParam.Clone() });
            
            // The add and remove of training-set views run with the filter "all", which is still
            // set from the line above.
            arrSamples.Add(new StepSample() { Content = "Add Views to Training Set", Parameter = stepParam.Clone() });
            
            arrSamples.Add(new StepSample() { Content = "Remove Views to Training Set", Parameter = stepParam.Clone() });



            // Rename Images runs four times; each time exactly one of running index, shuffled or
            // original is true. The first two runs use identical settings with the "test_" prefix.
            stepParam.RenameImagesTest.Prefix = @"test_";
            stepParam.RenameImagesTest.IsRunningIndex = true;
            stepParam.RenameImagesTest.IsOrigin = false;
            stepParam.RenameImagesTest.IsShuffled = false;
            arrSamples.Add(new StepSample() { Content = "Rename Images", Parameter = stepParam.Clone() });

            stepParam.RenameImagesTest.Prefix = @"test_";
            stepParam.RenameImagesTest.IsRunningIndex = true;
            stepParam.RenameImagesTest.IsOrigin = false;
            stepParam.RenameImagesTest.IsShuffled = false;
            arrSamples.Add(new StepSample() { Content = "Rename Images", Parameter = stepParam.Clone() });

            stepParam.RenameImagesTest.Prefix = @"sh_";
            stepParam.RenameImagesTest.IsRunningIndex = false;
            stepParam.RenameImagesTest.IsOrigin = false;
            stepParam.RenameImagesTest.IsShuffled = true;
            arrSamples.Add(new StepSample() { Content = "Rename Images", Parameter = stepParam.Clone() });
            
            stepParam.RenameImagesTest.Prefix = @"OG_";
            stepParam.RenameImagesTest.IsRunningIndex = false;
            stepParam.RenameImagesTest.IsOrigin = true;
            stepParam.RenameImagesTest.IsShuffled = false;
            arrSamples.Add(new StepSample() { Content = "Rename Images", Parameter = stepParam.Clone() });

            // Saves and closes the workspace, then reopens it by the same name, exports it to
            // "ExportedWorkspace" and deletes it.
            arrSamples.Add(new StepSample() { Content = "Save Workspace", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Close Workspace", Parameter = stepParam.Clone() });

            stepParam.WorkspaceTest.WorkspaceName = "Green Classify";
            arrSamples.Add(new StepSample() { Content = "Open Workspace", Parameter = stepParam.Clone() });

            stepParam.WorkspaceTest.ExportPath = "ExportedWorkspace";
            arrSamples.Add(new StepSample() { Content = "Export Workspace", Parameter = stepParam.Clone() });
            arrSamples.Add(new StepSample() { Content = "Delete Workspace", Parameter = stepParam.Clone() });

            // Imports the workspace from a .vwsa file under the export folder; the file name is
            // the workspace name set above.
            stepParam.WorkspaceTest.ImportPath = @"ExportedWorkspace\Green Classify.vwsa";
            arrSamples.Add(new StepSample() { Content = "Import Workspace", Parameter = stepParam.Clone() });

            // Returns the list with every queued step in insertion order; the caller receives the
            // list itself, not a copy.
            return arrSamples;
        }
    }
}
