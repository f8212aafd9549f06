/*
 * Builds, without running anything, the ordered list of steps for a GUI acceptance run of a Red
 * tool. The run creates a workspace and tool, loads images, labels and filters views, and sweeps
 * tool parameters with a Train or Process step after each change. It then exports, imports and
 * clones tools, switches tool modes, chains downstream tools, manages sets, renames images, and
 * finally saves, exports, deletes and reimports the workspace. One mutable StepParam, p, carries
 * every setting; before each step is appended its fields are adjusted, and the step receives
 * p.Clone() as its Parameter. p is never reset, so a setting stays in force for every later step
 * until it is reassigned. Later steps refer by name to tools, export files and sets created by
 * earlier steps, so the order of the Add calls carries those dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Training.GUI.Tests.Model;
using BeldeVia.Training.GUI.Tests.Interface;

namespace BeldeVia.Training.GUI.Tests
{
    public partial class InitializeAcceptanceTests
    {
        #region RedAnalyze_SampleSet
        /// <summary>
        /// Takes no input and builds a new list on every call, so a caller that edits the returned
        /// list does not affect the list another call produces. Every entry is a StepSample stored
        /// as ISample. The list is never empty, and its order is exactly the order in which the Add
        /// calls below execute, including the entries added inside loops.
        /// </summary>
        public List<ISample> InitRed()
        {
            // Steps are only ever appended, never removed or reordered, so the position of each
            // Add call fixes where its step appears in the run.
            var parameterList = new List<ISample>();

            // The single working parameter set. Each step stores what p.Clone() returns at the
            // moment that step is added, so a field changed here is meant to reach only steps
            // added after the change; that separation holds only as far as Clone copies the nested
            // test objects instead of sharing them.
            var p=new StepParam();

            // The same workspace name is assigned again before the Open Workspace step near the
            // end, and the same text appears in the workspace import path, so changing it here
            // means changing those literals too.
            p.WorkspaceTest.WorkspaceName = "RedAnalyze_Test";

            // The first tool is created under the name Red with numeric type 2. Every later Create
            // Tool step in this list also uses type 2, and the downstream selection of
            // DownTool_Red uses SelectedToolType 2.
            p.ToolTest.ToolName = "Red";
            p.ToolTest.ToolType = 2;

            // Images are added from the RedImagePath folder. The file option is switched off in
            // the same line, so only the folder flag is true for this and every later step.
            p.AddImagesTest.ImagesFolder = RedImagePath; p.AddImagesTest.IsUsingFiles = false; p.AddImagesTest.IsUsingFolder = true;

            // maching label
            p.Filter = "'defect'"; p.LabelViewTest.IsGood = false; p.LabelViewTest.IsBad = true; p.LabelViewTest.IsList = true;

            // Setup steps. Each clone taken here carries the same values, including the 'defect'
            // filter and the bad labeling set just above, even for steps such as New Workspace
            // that come before any filtering.
            parameterList.Add(new StepSample { Content = "New Workspace", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Create Tool", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Add Images", Parameter = p.Clone() });
            // No ROI fields are set on p anywhere in this method, so every ROI step carries only
            // whatever settings have accumulated by that point.
            parameterList.Add(new StepSample { Content = "ROI", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            // This Label Views step follows the Filter step, pairing the 'defect' filter text with
            // the bad flag set alongside it.
            parameterList.Add(new StepSample { Content = "Label Views", Parameter = p.Clone() });
            // Switches to labeling the 'normal' views as good. Each time IsGood and IsBad are
            // assigned in this method they are assigned as an opposite pair, so exactly one of
            // them is true after such a line.
            p.Filter = "'normal'"; p.LabelViewTest.IsGood = true; p.LabelViewTest.IsBad = false; p.LabelViewTest.IsList = true;
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Label Views", Parameter = p.Clone() });

            // Runs through the plain filter keywords one after another. Only Filter changes
            // between these entries, so each of these steps otherwise carries the 'normal' filter
            // pairing's good labeling flags.
            p.Filter = "good";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.Filter = "not labeled";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.Filter = "labeled";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.Filter = "all";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });

            // Once turned on, ShowToolParameter stays true for every later step, as does
            // ShowDatabaseOverview below, because neither is ever set back to false.
            p.ShowToolParameter = true;
            parameterList.Add(new StepSample { Content = "Tool Parameter", Parameter = p.Clone() });
            p.ShowDatabaseOverview = true;
            parameterList.Add(new StepSample { Content = "Database Overview", Parameter = p.Clone() });

            // Training views are drawn from all views rather than from sets, with Ratio 0.5. The
            // same three assignments are repeated before each later Set Training Views step, so
            // those steps do not depend on the earlier values surviving untouched.
            p.TrainTest.IsFromAll = true; p.TrainTest.IsFromSets = false; p.TrainTest.Ratio = 0.5;
            parameterList.Add(new StepSample { Content = "Set Training Views", Parameter = p.Clone() });

            // Start of the first Red Focus sweep. Each change below is followed by a Tool
            // Parameter(Red Focus) step and a Train step. Nothing is reset between pairs, so
            // settings stack: the Train step after the ColorCh 3 change carries NetworkModel
            // Small, FeatureSize 100 and ColorCh 3 together.
            p.RedFocusParamTest.NetworkModel = "Medium";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.NetworkModel = "Small";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.FeatureSize = 100;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // ColorCh takes the values 2, 3 and 4 in turn, each with its own parameter and train
            // pair. The last value, 4, stays in force for the rest of this sweep and is still
            // present when the second sweep begins.
            p.RedFocusParamTest.ColorCh = 2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.ColorCh = 3;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.ColorCh = 4;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // Epoch 10 is added on top of everything set so far; it is never changed again for Red
            // Focus.
            p.RedFocusParamTest.Epoch = 10;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // Capacity steps through Huge, Medium, Small and Tiny. Tiny is the value left in p
            // afterwards, so it is present in all later Red Focus steps, including the start of
            // the second sweep.
            p.RedFocusParamTest.Capacity = "Huge";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.RedFocusParamTest.Capacity = "Medium";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.RedFocusParamTest.Capacity = "Small";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.RedFocusParamTest.Capacity = "Tiny";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // TrainingPasses 2 joins the accumulated settings and is never reassigned later.
            p.RedFocusParamTest.TrainingPasses = 2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // Low precision is on for exactly one parameter and train pair. The next assignment
            // line turns it off again together with the rotation change, so no later step carries
            // it as true until the second sweep repeats this toggle.
            p.RedFocusParamTest.IsLowPrecision = true;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // RotationX 0 and RotationY 20 are set in the same line, so both rotation values
            // change within a single step.
            p.RedFocusParamTest.IsLowPrecision = false; p.RedFocusParamTest.RotationX = 0; p.RedFocusParamTest.RotationY = 20;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // Scale, AspectRatio and Shear are each set to 0.2 in turn; each one remains set once
            // the next is added, so the Shear pair carries all three.
            p.RedFocusParamTest.Scale = 0.2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.AspectRatio = 0.2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.Shear = 0.2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // Flip cycles Horizontal, Vertical and Both, each with its own pair. Both stays set
            // for all later Red Focus steps.
            p.RedFocusParamTest.Flip = "Horizontal";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.RedFocusParamTest.Flip = "Vertical";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.RedFocusParamTest.Flip = "Both";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // Luminance and Contrast are each set to 0.2 and remain set from then on.
            p.RedFocusParamTest.Luminance = 0.2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.Contrast = 0.2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // After the Density and IsSimpleRegion changes, the pairs end in Process instead of
            // Train, so these two settings are only followed by processing steps.
            p.RedFocusParamTest.Density = 10;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Process", Parameter = p.Clone() });
            p.RedFocusParamTest.IsSimpleRegion = true;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Process", Parameter = p.Clone() });

            // A single Train step that waits a fixed WaitTime of 2 instead of waiting for
            // completion. The next line restores IsCompletedTrain with WaitTime 0 before any other
            // step is cloned, so only this one step uses the timed wait.
            p.TrainTest.IsWaitMinutesTrain = true; p.TrainTest.IsCompletedTrain = false; p.TrainTest.WaitTime = 2;
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.TrainTest.IsWaitMinutesTrain = false; p.TrainTest.IsCompletedTrain = true; p.TrainTest.WaitTime = 0;

            // These filters combine a label with a keyword using or, and a label with a comparison
            // on score[labeled] against T2 using and. They are stored as plain strings; nothing
            // here checks their syntax.
            p.Filter = "'defect' or bad";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.Filter = "'defect' and score[labeled] > T2";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            // Keyword filters for new, trained and not trained views, each in its own Filter step
            // after the training steps above.
            p.Filter = "new";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.Filter = "trained";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.Filter = "not trained";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });

            // Export, create, import, clone. The export folder set here is the folder named in the
            // import path below, and the Create Tool step makes the Red_Imported tool that
            // ImportedToolName then refers to.
            p.ToolTest.ExportPath = "ExportedTools";
            parameterList.Add(new StepSample { Content = "Export Tool", Parameter = p.Clone() });
            p.ToolTest.ToolName = "Red_Imported"; p.ToolTest.ToolType = 2;
            parameterList.Add(new StepSample { Content = "Create Tool", Parameter = p.Clone() });
            // The import file lies in ExportedTools and its name embeds the first tool's name,
            // Red, so this step relies on the earlier Export Tool step having written that file;
            // renaming the first tool or the export folder means updating this literal.
            p.ToolTest.ImportedToolName = "Red_Imported"; p.ToolTest.ImportPath = "ExportedTools\\Auto_Exported_Red.vrta";
            parameterList.Add(new StepSample { Content = "Import Tool", Parameter = p.Clone() });
            // Clone Tool carries ToolName Red_Imported at this point. The later import path
            // containing 'Red_Imported Clone' shows these literals assume a clone is named after
            // its source with ' Clone' appended.
            parameterList.Add(new StepSample { Content = "Clone Tool", Parameter = p.Clone() });

            // Markings are cleared and the tool processed; then ClearTarget is overwritten with
            // Label, so each Clear Views step carries only its own target.
            p.ClearViewTest.ClearTarget = "Marking";
            parameterList.Add(new StepSample { Content = "Clear Views", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Process", Parameter = p.Clone() });

            p.ClearViewTest.ClearTarget = "Label";
            parameterList.Add(new StepSample { Content = "Clear Views", Parameter = p.Clone() });
            // The switch to unsupervised mode comes straight after the label clear, and the
            // labeling that follows is the first after both.
            parameterList.Add(new StepSample { Content = "Change to Red Unsupervised", Parameter = p.Clone() });
            // The 'normal' filter and the good labeling flags are set together before the filter
            // step is cloned, so both the Filter and the Label Views step carry them.
            p.Filter = "'normal'"; p.LabelViewTest.IsGood = true; p.LabelViewTest.IsBad = false; p.LabelViewTest.IsList = true;
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Label Views", Parameter = p.Clone() });
            // With 'not labeled' in force, images 0 to 7 are each selected and then followed by an
            // Edit Regions step, so each Select Image step directly precedes the region edit for
            // that index.
            p.Filter = "not labeled";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 0; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 1; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 2; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 3; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 4; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 5; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 6; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 7; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });

            // Second Red Focus sweep, after the unsupervised switch. Because p was never reset,
            // RedFocusParamTest still holds every value the first sweep left, such as Capacity
            // Tiny, Flip Both, Density 10 and IsSimpleRegion true, so even the first pair here
            // carries them. The assignments then repeat the first sweep's sequence of values.
            p.TrainTest.IsFromAll = true; p.TrainTest.IsFromSets = false; p.TrainTest.Ratio = 0.5;
            parameterList.Add(new StepSample { Content = "Set Training Views", Parameter = p.Clone() });

            p.RedFocusParamTest.NetworkModel = "Medium";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.NetworkModel = "Small";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.FeatureSize = 100;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.ColorCh = 2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.ColorCh = 3;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.ColorCh = 4;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.Epoch = 10;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.Capacity = "Huge";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.RedFocusParamTest.Capacity = "Medium";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.RedFocusParamTest.Capacity = "Small";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.RedFocusParamTest.Capacity = "Tiny";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.TrainingPasses = 2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.IsLowPrecision = true;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // As in the first sweep, low precision is turned off again on the same line as the
            // rotation values.
            p.RedFocusParamTest.IsLowPrecision = false; p.RedFocusParamTest.RotationX = 0; p.RedFocusParamTest.RotationY = 20;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.Scale = 0.2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.AspectRatio = 0.2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.Shear = 0.2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.Flip = "Horizontal";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.RedFocusParamTest.Flip = "Vertical";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.RedFocusParamTest.Flip = "Both";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.Luminance = 0.2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.RedFocusParamTest.Contrast = 0.2;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // As in the first sweep, these two pairs end with Process rather than Train.
            p.RedFocusParamTest.Density = 10;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Process", Parameter = p.Clone() });
            p.RedFocusParamTest.IsSimpleRegion = true;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Process", Parameter = p.Clone() });

            // Timed Train step again, reset straight after so later Train steps wait for
            // completion.
            p.TrainTest.IsWaitMinutesTrain = true; p.TrainTest.IsCompletedTrain = false; p.TrainTest.WaitTime = 2;
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.TrainTest.IsWaitMinutesTrain = false; p.TrainTest.IsCompletedTrain = true; p.TrainTest.WaitTime = 0;

            // Unlike the earlier score filter, this one compares score[labeled] against 0.
            p.Filter = "'defect' and score[labeled] > 0";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });

            // Second export round. ToolName becomes RedHDM for the newly created tool, while the
            // import path names a file carrying the 'Red_Imported Clone' name produced by the
            // previous round's clone.
            p.ToolTest.ExportPath = "ExportedTools";
            parameterList.Add(new StepSample { Content = "Export Tool", Parameter = p.Clone() });
            p.ToolTest.ToolName = "RedHDM"; p.ToolTest.ToolType = 2;
            parameterList.Add(new StepSample { Content = "Create Tool", Parameter = p.Clone() });
            p.ToolTest.ImportedToolName = "RedHDM"; p.ToolTest.ImportPath = "ExportedTools\\Auto_Exported_Red_Imported Clone.vrta";
            parameterList.Add(new StepSample { Content = "Import Tool", Parameter = p.Clone() });
            // Cloning the imported RedHDM tool is what the next export round's import path, ending
            // in 'RedHDM Clone', depends on.
            parameterList.Add(new StepSample { Content = "Clone Tool", Parameter = p.Clone() });

            p.ClearViewTest.ClearTarget = "Marking";
            parameterList.Add(new StepSample { Content = "Clear Views", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Process", Parameter = p.Clone() });

            p.ClearViewTest.ClearTarget = "Label";
            parameterList.Add(new StepSample { Content = "Clear Views", Parameter = p.Clone() });
            // The tool is switched to HDM mode after the label clear. From here on the parameter
            // steps use RedHDMParamTest instead of RedFocusParamTest, whose values remain in p but
            // are no longer changed.
            parameterList.Add(new StepSample { Content = "Change to Red HDM", Parameter = p.Clone() });

            // Here the Filter step is cloned before the labeling flags are assigned, unlike the
            // earlier pairs. The flags already hold good true and bad false from the last
            // labeling, so the Filter step's clone carries the same values either way.
            p.Filter = "'normal'";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.LabelViewTest.IsGood = true; p.LabelViewTest.IsBad = false; p.LabelViewTest.IsList = true;
            parameterList.Add(new StepSample { Content = "Label Views", Parameter = p.Clone() });
            p.Filter = "not labeled";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            // Same eight-image region editing as in the unsupervised pass, indices 0 to 7, under
            // the 'not labeled' filter.
            p.SelectImageTest.IndexOfImage = 0; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 1; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 2; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 3; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 4; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 5; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 6; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 7; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });

            p.TrainTest.IsFromAll = true; p.TrainTest.IsFromSets = false; p.TrainTest.Ratio = 0.5;
            parameterList.Add(new StepSample { Content = "Set Training Views", Parameter = p.Clone() });
            // NetworkModel uses lowercase names here (large, extra large, small), unlike the
            // capitalized Red Focus values; the strings are stored exactly as given.
            p.RedHDMParamTest.NetworkModel = "large";
            // The train flags are set again so the HDM Train steps wait for completion regardless
            // of any earlier values.
            p.TrainTest.IsCompletedTrain = true; p.TrainTest.IsWaitMinutesTrain = false;
            p.RedHDMParamTest.Epoch = 10;
            // Augs is created only when absent, with one unchecked entry per GreenHDMPerturbation
            // name, so the first HDM parameter steps carry no augmentation selected.
            if (p.RedHDMParamTest.Augs == null)
            {
                p.RedHDMParamTest.Augs = new System.Collections.ObjectModel.ObservableCollection<GreenHDMAug>();
                // Each index is cast to GreenHDMPerturbation, which gives named members only if
                // the enum's values run from 0 without gaps. Enum.GetNames is evaluated again each
                // time the loop condition is tested.
                for (int i = 0; i < Enum.GetNames(typeof(GreenHDMPerturbation)).Length; i++)
                {
                    p.RedHDMParamTest.Augs.Add(new GreenHDMAug() { IsChecked = false, Name = (GreenHDMPerturbation)i });
                }
            }
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });


            // extra large, then small, each followed by a Train step, with Epoch 10 still in
            // force.
            p.RedHDMParamTest.NetworkModel = "extra large";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.RedHDMParamTest.NetworkModel = "small";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            // MinEpoch 5 and then Ratio 40 are added on top of NetworkModel small. Both belong to
            // RedHDMParamTest and are separate from TrainTest.Ratio.
            p.RedHDMParamTest.MinEpoch = 5;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.RedHDMParamTest.Ratio = 40;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // cnt is read once, before the loop replaces Augs, so the number of passes is fixed by
            // the collection that exists at this point.
            var cnt = (p.RedHDMParamTest.Augs.Count);
            // Each pass k adds a parameter and train pair in which the first k + 1 augmentations
            // are checked. For example, k = 0 checks only index 0, k = 2 checks indices 0, 1 and
            // 2, and the last pass checks all cnt entries.
            for (int k = 0; k < cnt; k++)
            {
                // A new collection with new entries is built on every pass instead of editing the
                // previous one, so every pass starts from all entries unchecked and the entry
                // objects handed to earlier clones are not modified afterwards.
                p.RedHDMParamTest.Augs = new System.Collections.ObjectModel.ObservableCollection<GreenHDMAug>();
                for (int i = 0; i < Enum.GetNames(typeof(GreenHDMPerturbation)).Length; i++)
                {
                    p.RedHDMParamTest.Augs.Add(new GreenHDMAug() { IsChecked = false, Name = (GreenHDMPerturbation)i });
                }
                // Indexing up to k requires the rebuilt collection to hold at least cnt entries,
                // which holds when cnt came from a collection built from the same enum.
                for (int i = 0; i <= k; i++)
                    p.RedHDMParamTest.Augs[i].IsChecked = true;
                p.TrainTest.IsCompletedTrain = true; p.TrainTest.IsWaitMinutesTrain = false;

                // After the last pass, p keeps the final collection with every augmentation
                // checked, and all later HDM steps carry it.
                parameterList.Add(new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = p.Clone() });
                parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            }

            // The thresholds and region filter are followed by Process steps, not Train.
            // LowThreshold 0.0 and HighThreshold 0.1 remain set when the region filter step is
            // added.
            p.RedHDMParamTest.LowThreshold = 0.0;
            p.RedHDMParamTest.HighThreshold = 0.1;
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Process", Parameter = p.Clone() });

            // The region filter is stored as a plain string; nothing here checks its syntax.
            p.RedHDMParamTest.RegionFilter = "area > 1000";
            parameterList.Add(new StepSample { Content = "Tool Parameter(Red HDM)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Process", Parameter = p.Clone() });

            // One more timed Train step, reset straight after in the same way as before.
            p.TrainTest.IsWaitMinutesTrain = true; p.TrainTest.IsCompletedTrain = false; p.TrainTest.WaitTime = 2;
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            p.TrainTest.IsWaitMinutesTrain = false; p.TrainTest.IsCompletedTrain = true; p.TrainTest.WaitTime = 0;

            // Third export round, importing RedHDM_2 from the file whose name ends in 'RedHDM
            // Clone'. After its Clone Tool step the downstream tools below are attached to
            // 'RedHDM_2 Clone', the name these literals assume for that clone.
            p.ToolTest.ExportPath = "ExportedTools";
            parameterList.Add(new StepSample { Content = "Export Tool", Parameter = p.Clone() });
            p.ToolTest.ToolName = "RedHDM_2"; p.ToolTest.ToolType = 2;
            parameterList.Add(new StepSample { Content = "Create Tool", Parameter = p.Clone() });
            p.ToolTest.ImportedToolName = "RedHDM_2"; p.ToolTest.ImportPath = "ExportedTools\\Auto_Exported_RedHDM Clone.vrta";
            parameterList.Add(new StepSample { Content = "Import Tool", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Clone Tool", Parameter = p.Clone() });

            // Markings are cleared and the tool processed once more before the tool chain is
            // built.
            p.ClearViewTest.ClearTarget = "Marking";
            parameterList.Add(new StepSample { Content = "Clear Views", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Process", Parameter = p.Clone() });

            // Adds one downstream tool per ToolType member except the first and last: i runs from
            // 1 to the member count minus 2. Each name is DownTool_ followed by the text of
            // (ToolType)i, and its numeric ToolType is i - 1, so i = 1 stores type 0. The later
            // Select Tool steps pick these tools by name with SelectedToolType 0, 1, 2 and 4, so
            // renaming enum members or changing this offset changes which names and types those
            // steps use.
            for (int i = 1; i < (Enum.GetNames(typeof(ToolType)).Length - 1); i++)
            {
                // UpperToolName is the same on every pass; only the name and type differ.
                p.ToolChainTest.UpperToolName = "RedHDM_2 Clone"; p.ToolChainTest.ToolName = "DownTool_" + (ToolType)i; p.ToolChainTest.ToolType = i - 1;
                parameterList.Add(new StepSample { Content = "Tool Chain(Down Stream)", Parameter = p.Clone() });

            }


            // Selection is by name and type; UpperToolName is reassigned to the same upstream
            // clone on each selection step, then ROI and Create Blue Feature follow.
            p.ToolTest.SelectedToolName = "DownTool_Blue"; p.ToolChainTest.UpperToolName = "RedHDM_2 Clone"; p.ToolTest.SelectedToolType = 0;
            parameterList.Add(new StepSample { Content = "Select Tool(Tool Chain)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "ROI", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Create Blue Feature", Parameter = p.Clone() });

            // Node mode for Blue locate models: three nodes on the diagonal at (0,0), (1,1) and
            // (2,2). The Nodes collection is replaced rather than appended to, so it holds exactly
            // these three.
            p.BlueLocateTest.IsNode = true; p.BlueLocateTest.IsLayout = false;
            p.BlueLocateTest.Nodes = new System.Collections.ObjectModel.ObservableCollection<BlueLocateModel>();
            p.BlueLocateTest.Nodes.Add(new BlueLocateModel() { Name = "Node1", PosX = 0, PosY = 0 });
            p.BlueLocateTest.Nodes.Add(new BlueLocateModel() { Name = "Node2", PosX = 1, PosY = 1 });
            p.BlueLocateTest.Nodes.Add(new BlueLocateModel() { Name = "Node3", PosX = 2, PosY = 2 });
            parameterList.Add(new StepSample { Content = "Blue Locate Models", Parameter = p.Clone() });
            p.TrainTest.IsFromAll = true; p.TrainTest.IsFromSets = false; p.TrainTest.Ratio = 0.5;
            parameterList.Add(new StepSample { Content = "Set Training Views", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // A second Blue tool, DownTool_Blue2, is chained explicitly with type 0 and then
            // selected, so the layout mode runs on its own tool.
            p.ToolChainTest.UpperToolName = "RedHDM_2 Clone"; p.ToolChainTest.ToolName = "DownTool_Blue2"; p.ToolChainTest.ToolType = 0;
            parameterList.Add(new StepSample { Content = "Tool Chain(Down Stream)", Parameter = p.Clone() });
            p.ToolTest.SelectedToolName = "DownTool_Blue2"; p.ToolChainTest.UpperToolName = "RedHDM_2 Clone"; p.ToolTest.SelectedToolType = 0;
            parameterList.Add(new StepSample { Content = "Select Tool(Tool Chain)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "ROI", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Create Blue Feature", Parameter = p.Clone() });

            // Layout mode: three 100 by 100 boxes at positions stepping by 20 from (10,10) to
            // (50,50), so neighbouring boxes overlap by 80 along each axis. Nodes is again
            // replaced, dropping the three node entries.
            p.BlueLocateTest.IsNode = false; p.BlueLocateTest.IsLayout = true;
            p.BlueLocateTest.Nodes = new System.Collections.ObjectModel.ObservableCollection<BlueLocateModel>();
            p.BlueLocateTest.Nodes.Add(new BlueLocateModel() { Name = "Layout1", PosX = 10, PosY = 10, Width = 100, Height = 100 });
            p.BlueLocateTest.Nodes.Add(new BlueLocateModel() { Name = "Layout2", PosX = 30, PosY = 30, Width = 100, Height = 100 });
            p.BlueLocateTest.Nodes.Add(new BlueLocateModel() { Name = "Layout3", PosX = 50, PosY = 50, Width = 100, Height = 100 });
            parameterList.Add(new StepSample { Content = "Blue Locate Models", Parameter = p.Clone() });
            p.TrainTest.IsFromAll = true; p.TrainTest.IsFromSets = false; p.TrainTest.Ratio = 0.5;
            parameterList.Add(new StepSample { Content = "Set Training Views", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // DownTool_BlueRead is selected with type 1 and its views accepted before read models
            // are defined.
            p.ToolTest.SelectedToolName = "DownTool_BlueRead"; p.ToolChainTest.UpperToolName = "RedHDM_2 Clone"; p.ToolTest.SelectedToolType = 1;
            parameterList.Add(new StepSample { Content = "Select Tool(Tool Chain)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "ROI", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Accept Views", Parameter = p.Clone() });

            // In each read configuration below exactly one of IsNode, IsRegex and IsString is
            // true: nodes first, then a regex, then a fixed string length.
            p.BlueReadTest.IsNode = true; p.BlueReadTest.IsRegex = false; p.BlueReadTest.IsString = false;
            p.BlueReadTest.Nodes = new System.Collections.ObjectModel.ObservableCollection<BlueReadModel>();
            p.BlueReadTest.Nodes.Add(new BlueReadModel() { Name = "Node1", PosX = 0, PosY = 0 });
            p.BlueReadTest.Nodes.Add(new BlueReadModel() { Name = "Node2", PosX = 1, PosY = 1 });
            p.BlueReadTest.Nodes.Add(new BlueReadModel() { Name = "Node3", PosX = 2, PosY = 2 });
            parameterList.Add(new StepSample { Content = "Blue Read Models", Parameter = p.Clone() });
            p.TrainTest.IsFromAll = true; p.TrainTest.IsFromSets = false; p.TrainTest.Ratio = 0.5;
            parameterList.Add(new StepSample { Content = "Set Training Views", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // BlueRead2 and BlueRead3 are chained explicitly, each with type 1, so the regex and
            // string modes each run on a separate tool.
            p.ToolChainTest.UpperToolName = "RedHDM_2 Clone"; p.ToolChainTest.ToolName = "DownTool_BlueRead2"; p.ToolChainTest.ToolType = 1;
            parameterList.Add(new StepSample { Content = "Tool Chain(Down Stream)", Parameter = p.Clone() });
            p.ToolTest.SelectedToolName = "DownTool_BlueRead2"; p.ToolChainTest.UpperToolName = "RedHDM_2 Clone"; p.ToolTest.SelectedToolType = 1;
            parameterList.Add(new StepSample { Content = "Select Tool(Tool Chain)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "ROI", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Accept Views", Parameter = p.Clone() });

            p.BlueReadTest.IsNode = false; p.BlueReadTest.IsRegex = true; p.BlueReadTest.IsString = false;
            // As a .NET regular expression, .{2} matches any two characters other than a newline.
            p.BlueReadTest.Regex = ".{2}";
            parameterList.Add(new StepSample { Content = "Blue Read Models", Parameter = p.Clone() });
            p.TrainTest.IsFromAll = true; p.TrainTest.IsFromSets = false; p.TrainTest.Ratio = 0.5;
            parameterList.Add(new StepSample { Content = "Set Training Views", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            p.ToolChainTest.UpperToolName = "RedHDM_2 Clone"; p.ToolChainTest.ToolName = "DownTool_BlueRead3"; p.ToolChainTest.ToolType = 1;
            parameterList.Add(new StepSample { Content = "Tool Chain(Down Stream)", Parameter = p.Clone() });
            p.ToolTest.SelectedToolName = "DownTool_BlueRead3"; p.ToolChainTest.UpperToolName = "RedHDM_2 Clone"; p.ToolTest.SelectedToolType = 1;
            parameterList.Add(new StepSample { Content = "Select Tool(Tool Chain)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "ROI", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Accept Views", Parameter = p.Clone() });

            // StringLength 3 goes with the string mode; the regex set for BlueRead2 stays in p but
            // IsRegex is now false.
            p.BlueReadTest.IsNode = false; p.BlueReadTest.IsRegex = false; p.BlueReadTest.IsString = true;
            p.BlueReadTest.StringLength = 3;
            parameterList.Add(new StepSample { Content = "Blue Read Models", Parameter = p.Clone() });
            p.TrainTest.IsFromAll = true; p.TrainTest.IsFromSets = false; p.TrainTest.Ratio = 0.5;
            parameterList.Add(new StepSample { Content = "Set Training Views", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // DownTool_Red, type 2, is trained in unsupervised mode on the normal and defect
            // labels, then switched to supervised mode.
            p.ToolTest.SelectedToolName = "DownTool_Red"; p.ToolChainTest.UpperToolName = "RedHDM_2 Clone"; p.ToolTest.SelectedToolType = 2;

            parameterList.Add(new StepSample { Content = "Select Tool(Tool Chain)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "ROI", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Change to Red Unsupervised", Parameter = p.Clone() });
            p.Filter = "'normal'";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.LabelViewTest.IsGood = true; p.LabelViewTest.IsBad = false; p.LabelViewTest.IsList = true;
            parameterList.Add(new StepSample { Content = "Label Views", Parameter = p.Clone() });
            p.Filter = "'defect'";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            // Defect views are labeled bad; these flags are the last IsGood and IsBad values set
            // in the method.
            p.LabelViewTest.IsGood = false; p.LabelViewTest.IsBad = true; p.LabelViewTest.IsList = true;
            parameterList.Add(new StepSample { Content = "Label Views", Parameter = p.Clone() });
            p.Filter = "all";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });

            p.TrainTest.IsFromAll = true; p.TrainTest.IsFromSets = false; p.TrainTest.Ratio = 0.5;
            parameterList.Add(new StepSample { Content = "Set Training Views", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            // After the supervised switch, images 0 to 3 are each selected and region-edited with
            // the all filter in force, then training views are set and the tool trained.
            parameterList.Add(new StepSample { Content = "Change to Red Supervised", Parameter = p.Clone() });

            p.Filter = "all";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 0; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 1; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 2; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });
            p.SelectImageTest.IndexOfImage = 3; parameterList.Add(new StepSample { Content = "Select Image", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Edit Regions", Parameter = p.Clone() });

            p.TrainTest.IsFromAll = true; p.TrainTest.IsFromSets = false; p.TrainTest.Ratio = 0.5;
            parameterList.Add(new StepSample { Content = "Set Training Views", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // DownTool_GreenHighDetail, type 4, is labeled by tag: TagName Bad for 'defect' views
            // and Good for 'normal' views. IsGood and IsBad are not touched, so these steps still
            // carry IsGood false and IsBad true from the defect labeling of DownTool_Red.
            p.ToolTest.SelectedToolName = "DownTool_GreenHighDetail"; p.ToolChainTest.UpperToolName = "RedHDM_2 Clone"; p.ToolTest.SelectedToolType = 4;

            parameterList.Add(new StepSample { Content = "Select Tool(Tool Chain)", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "ROI", Parameter = p.Clone() });
            p.Filter = "'defect'";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.LabelViewTest.IsList = true; p.LabelViewTest.IsTag = true; p.LabelViewTest.TagName = "Bad";
            parameterList.Add(new StepSample { Content = "Label Views", Parameter = p.Clone() });
            p.Filter = "'normal'";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.LabelViewTest.IsList = true; p.LabelViewTest.IsTag = true; p.LabelViewTest.TagName = "Good";
            parameterList.Add(new StepSample { Content = "Label Views", Parameter = p.Clone() });
            p.Filter = "all";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });

            p.TrainTest.IsFromAll = true; p.TrainTest.IsFromSets = false; p.TrainTest.Ratio = 0.5;
            parameterList.Add(new StepSample { Content = "Set Training Views", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });
            // After the switch to Green Focus the same tag labeling and training run again; IsTag
            // stays true and TagName alternates Bad, then Good.
            parameterList.Add(new StepSample { Content = "Change to Green Focus", Parameter = p.Clone() });
            p.Filter = "'defect'";

            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.LabelViewTest.IsList = true; p.LabelViewTest.IsTag = true; p.LabelViewTest.TagName = "Bad";
            parameterList.Add(new StepSample { Content = "Label Views", Parameter = p.Clone() });
            p.Filter = "'normal'";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.LabelViewTest.IsList = true; p.LabelViewTest.IsTag = true; p.LabelViewTest.TagName = "Good";
            parameterList.Add(new StepSample { Content = "Label Views", Parameter = p.Clone() });
            p.Filter = "all";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });

            p.TrainTest.IsFromAll = true; p.TrainTest.IsFromSets = false; p.TrainTest.Ratio = 0.5;
            parameterList.Add(new StepSample { Content = "Set Training Views", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Train", Parameter = p.Clone() });

            // Expert mode stays on for every remaining step.
            p.IsExpertMode = true;
            parameterList.Add(new StepSample { Content = "Expert", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Multi Selection", Parameter = p.Clone() });
            // TestSet is added and then removed again; IsAllViews is true on every set step here.
            p.TrainTest.AddedSetName = "TestSet"; p.TrainTest.IsAllViews = true;
            parameterList.Add(new StepSample { Content = "Sets", Parameter = p.Clone() });
            p.TrainTest.RemovedSetName = "TestSet"; p.TrainTest.IsAllViews = true;
            parameterList.Add(new StepSample { Content = "Remove Sets", Parameter = p.Clone() });
            p.Filter = "all";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.ToolTest.SelectedToolName = "RedHDM_2 Clone";
            parameterList.Add(new StepSample { Content = "Select Tool", Parameter = p.Clone() });
            // The up set is added while RedHDM_2 Clone is selected, then removed after switching
            // to DownTool_GreenHighDetail, with the filter sets='up' still in force.
            p.TrainTest.AddedSetName = "up"; p.TrainTest.IsAllViews = true;
            parameterList.Add(new StepSample { Content = "Sets", Parameter = p.Clone() });
            p.Filter = "sets='up'";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.ToolTest.SelectedToolName = "DownTool_GreenHighDetail";
            parameterList.Add(new StepSample { Content = "Select Tool", Parameter = p.Clone() });
            p.TrainTest.RemovedSetName = "up"; p.TrainTest.IsAllViews = true;
            parameterList.Add(new StepSample { Content = "Remove Sets", Parameter = p.Clone() });
            p.Filter = "all";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            // The down set is added and filtered; the upstream tool is then selected and cloned
            // while that filter applies, and the filter is set again before Change Sets recolors
            // down to Red.
            p.TrainTest.AddedSetName = "down"; p.TrainTest.IsAllViews = true;

            parameterList.Add(new StepSample { Content = "Sets", Parameter = p.Clone() });
            p.Filter = "sets='down'";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.ToolTest.SelectedToolName = "RedHDM_2 Clone";
            parameterList.Add(new StepSample { Content = "Select Tool", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Clone Tool", Parameter = p.Clone() });
            p.Filter = "sets='down'";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            p.TrainTest.ChangedSetName = "down"; p.TrainTest.SetColor = "Red";
            parameterList.Add(new StepSample { Content = "Change Sets", Parameter = p.Clone() });
            p.Filter = "all";
            parameterList.Add(new StepSample { Content = "Filter", Parameter = p.Clone() });
            // Adds and then removes views from the training set, with the all filter applied.
            parameterList.Add(new StepSample { Content = "Add Views to Training Set", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Remove Views to Training Set", Parameter = p.Clone() });


            // Each rename mode is chosen by setting exactly one of IsRunningIndex, IsOrigin and
            // IsShuffled true, each with its own prefix.
            p.RenameImagesTest.Prefix = "test_"; p.RenameImagesTest.IsRunningIndex = true; p.RenameImagesTest.IsOrigin = false; p.RenameImagesTest.IsShuffled = false;
            parameterList.Add(new StepSample { Content = "Rename Images", Parameter = p.Clone() });
            // The same four values are assigned again, so the second Rename Images step uses the
            // same test_ running-index settings as the first.
            p.RenameImagesTest.Prefix = "test_"; p.RenameImagesTest.IsRunningIndex = true; p.RenameImagesTest.IsOrigin = false; p.RenameImagesTest.IsShuffled = false;

            parameterList.Add(new StepSample { Content = "Rename Images", Parameter = p.Clone() });
            // Shuffled renaming with prefix sh_, followed by renaming with prefix OG_ where only
            // IsOrigin is true.
            p.RenameImagesTest.Prefix = "sh_"; p.RenameImagesTest.IsRunningIndex = false; p.RenameImagesTest.IsOrigin = false; p.RenameImagesTest.IsShuffled = true;
            parameterList.Add(new StepSample { Content = "Rename Images", Parameter = p.Clone() });
            p.RenameImagesTest.Prefix = "OG_"; p.RenameImagesTest.IsRunningIndex = false; p.RenameImagesTest.IsOrigin = true; p.RenameImagesTest.IsShuffled = false;
            parameterList.Add(new StepSample { Content = "Rename Images", Parameter = p.Clone() });
            // Save and close, then reopen by name; the workspace name is reassigned to the value
            // it already holds.
            parameterList.Add(new StepSample { Content = "Save Workspace", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Close Workspace", Parameter = p.Clone() });

            p.WorkspaceTest.WorkspaceName = "RedAnalyze_Test";
            parameterList.Add(new StepSample { Content = "Open Workspace", Parameter = p.Clone() });
            // Export to ExportedWorkspace, delete, then import from a file in that folder whose
            // name matches the workspace name, so the import step relies on the export having
            // written that file before the delete.
            p.WorkspaceTest.ExportPath = "ExportedWorkspace";
            parameterList.Add(new StepSample { Content = "Export Workspace", Parameter = p.Clone() });
            parameterList.Add(new StepSample { Content = "Delete Workspace", Parameter = p.Clone() });
            p.WorkspaceTest.ImportPath = "ExportedWorkspace\\RedAnalyze_Test.vwsa";
            parameterList.Add(new StepSample { Content = "Import Workspace", Parameter = p.Clone() });

            // The list is only returned; no step is run or validated here.
            return parameterList;
        }
        #endregion
    }
}
