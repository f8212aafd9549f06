/*
 * Builds the ordered list of steps for an end-to-end acceptance run of the "BlueLocate" tool. Each
 * entry is an Interface.ISample returned by a helper of this partial class, and a caller is
 * expected to run the entries in list order. The run creates a workspace and tool, loads images,
 * and defines features. It then pairs each parameter-panel setting with a training run, tries
 * filters, exports and imports the tool, rebuilds the tool with layout models for a second
 * training pass, and chains downstream tools off both the original tool and "BlueLocate_Imported
 * Clone". It ends with multi-select, sets, renaming and workspace round-trips. Later steps rely on
 * earlier ones: the import names a file under the folder the export used, and the chained tools
 * need the tool cloned after the import.
 */
using System.Collections.Generic;
using BeldeVia;

namespace AutomaticTest
{
    public partial class InitializeAcceptanceTests
    {
        /// <summary>
        /// Contains the test order.
        /// </summary>
        public List<Interface.ISample> InitBlueLocate()
        {
            // This one instance is passed to every parameter-panel step in the first training
            // pass, against the tool built with node models, so those steps share it rather than
            // each getting its own. It is created before the list so the same reference can appear
            // in many initializer entries. Any state one step leaves in it is visible to the steps
            // that receive it afterwards, so reordering the first-pass parameter steps can change
            // what later ones see. It is declared as a local, so each call to InitBlueLocate
            // builds a fresh instance, and nothing from an earlier call carries over.
            Model.StepParam firstStepParam = new Model.StepParam();
            // This is a second, separate instance for the pass that runs after the models are
            // cleared and rebuilt as layout models (BlueLocate_ClearModels,
            // BlueLocate_EditLayoutModels). Keeping it apart from firstStepParam means the second
            // pass does not start from whatever the first pass left behind. Steps given
            // secondStepParam share it with each other in the same way the first pass shares
            // firstStepParam.
            Model.StepParam secondStepParam = new Model.StepParam();
            List<Interface.ISample> Test_Cases = new List<Interface.ISample>
            {
                /////////// BlueLocate Ours ///////////
                /*000*/ Create_Workspace("BlueLocate"),
                /*001*/ Create_Tool("BlueLocate", ToolType.Blue),
                /*002*/ Add_Images(BlueLocateImagePath),
                /*003*/ SelectImageByIndex(0),
                /*004*/ Apply_ROI(),

                /// BlueLocate Features
                /*005*/ BlueLocate_CreateFeature(),
                /*006*/ BlueLocate_EditNodeModels(),

                // BlueLocate DataBase
                /*007*/ DatabaseOverviewPanel(true),
                /*008*/ ToolParameterPanel(true),
                /*009*/ Set_TrainingViews_FromAll(),

                /// BlueLocate Train
                // Parameter
                    // NetworkModel
                /*010*/ ParameterPanel_NetworkModel_BlueLocate("Large", firstStepParam),
                /*011*/ Train_UntilTheEnd(),
                /*012*/ ParameterPanel_NetworkModel_BlueLocate("Medium", firstStepParam),
                /*013*/ Train_UntilTheEnd(),
                /*014*/ ParameterPanel_NetworkModel_BlueLocate("Small", firstStepParam),
                /*015*/ Train_UntilTheEnd(),

                    // Orientation
                /*016*/ ParameterPanel_Oriented_BlueLocate(true, firstStepParam),
                /*017*/ Train_UntilTheEnd(),
                /*018*/ ParameterPanel_Oriented_BlueLocate(false, firstStepParam),
                
                    // Scale
                /*019*/ ParameterPanel_Scale_BlueLocate(true, "Uniform", firstStepParam),
                /*020*/ Train_UntilTheEnd(),
                /*021*/ ParameterPanel_Scale_BlueLocate(true, "Non-uniform", firstStepParam),
                /*022*/ Train_UntilTheEnd(),
                /*023*/ ParameterPanel_Scale_BlueLocate(false, null, firstStepParam),

                    // WhiteSpaceAnalysis
                /*024*/ ParameterPanel_Legacy_BlueLocate(true, firstStepParam),
                /*025*/ Train_UntilTheEnd(),

                    // Feature Size
                /*026*/ ParameterPanel_FeatureSize_BlueLocate(100, firstStepParam),
                /*027*/ Train_UntilTheEnd(),
                
                    // ColorChannel
                /*028*/ ParameterPanel_ColorCh_BlueLocate(2, firstStepParam),
                /*029*/ Train_UntilTheEnd(),
                /*030*/ ParameterPanel_ColorCh_BlueLocate(3, firstStepParam),
                /*031*/ Train_UntilTheEnd(),
                /*032*/ ParameterPanel_ColorCh_BlueLocate(4, firstStepParam),
                /*033*/ Train_UntilTheEnd(),

                    // Epoch
                /*034*/ ParameterPanel_Epoch_BlueLocate(10, firstStepParam),
                /*035*/ Train_UntilTheEnd(),

                   //////// New parameter ////////
                    // Advanced
                     // Rotation
                /*036*/ ParameterPanel_Rotation_BlueLocate(0, 20, firstStepParam),
                /*037*/ Train_UntilTheEnd(),

                    // Scale New
                /*038*/ ParameterPanel_Scale_BlueLocate(0.2, firstStepParam),
                /*039*/ Train_UntilTheEnd(),

                    // Aspect Ratio 
                /*040*/ ParamterPanel_AspectRatio_BlueLocate(0.2, firstStepParam),
                /*041*/ Train_UntilTheEnd(),

                    // Shear
                /*042*/ ParameterPanel_Shear_BlueLocate(0.2, firstStepParam),
                /*043*/ Train_UntilTheEnd(),

                    // Flip
                /*044*/ ParameterPanel_Flip_BlueLocate("Horizontal", firstStepParam),
                /*045*/ Train_UntilTheEnd(),
                /*046*/ ParameterPanel_Flip_BlueLocate("Vertical", firstStepParam),
                /*047*/ Train_UntilTheEnd(),
                /*048*/ ParameterPanel_Flip_BlueLocate("Both", firstStepParam),
                /*049*/ Train_UntilTheEnd(),

                    // Luminance
                /*050*/ ParameterPanel_Luminance_BlueLocate(0.2, firstStepParam),
                /*051*/ Train_UntilTheEnd(),

                    // Contrast
                /*052*/ ParameterPanel_Contrast_BlueLocate(0.2, firstStepParam),
                /*053*/ Train_UntilTheEnd(),

                    // Density
                /*054*/ ParameterPanel_Density_BlueLocate(5, firstStepParam),
                /*055*/ Train_UntilTheEnd(),

                    // Threshold
                /*056*/ ParameterPanel_Threshold_BlueLocate(0.7, firstStepParam),
                /*057*/ Train_UntilTheEnd(),

                    // Precision
                /*058*/ ParameterPanel_Precision_BlueLocate(0.05, firstStepParam),
                /*059*/ Train_UntilTheEnd(),

                ////////////// Filter //////////////
                /*060*/ Filter("'bad'"),
                /*061*/ Filter("feature[id='0']"),
                /*062*/ Filter("feature[id='0'] or 'bad'"),
                /*063*/ Filter("feature![id='0'] and trained"),
                /*064*/ Filter("all"),
                /*065*/ Filter("new"),
                /*066*/ Filter("labeled"),
                /*067*/ Filter("not labeled"),
                /*068*/ Filter("trained"),
                /*069*/ Filter("not trained"),
                /*070*/ Filter("no matches"),
                /*071*/ Filter("found features"),
                /*072*/ Filter("labeled features"),

                /// BlueLocate Test
                //////// tool export/import /////////
                /*073*/ ExportTool("ExportedTools", null),
                /*074*/ Create_Tool("BlueLocate_Imported", ToolType.Blue),
                /*075*/ ImportTool("ExportedTools\\Auto_Exported_BlueLocate.vbta", "BlueLocate_Imported"),
                /*076*/ Process(false), //过程Process产生足够的信息可供Read Node 将这些信息Label用于后序的Train
                /*077*/ CloneTool(""),
                //////// Visualize /////////
                /*078*/ Clear_Views("Marking", false),
                /*079*/ Process(false), //过程Process产生足够的信息可供Read Node 将这些信息Label用于后序的Train

                /// BlueLoacte Node Model
                /*080*/ Blue_ExportModel("ExportedModels"),
                /*081*/ Blue_ImportModel("ExportedModels\\Model 1 (Node).vbtma"),

                /*082*/ BlueLocate_ClearModels(),
                /*083*/ BlueLocate_EditLayoutModels(),
                /*084*/ BlueLocate_CreateFeature(),

                // BlueLocate Database
                /*085*/ Filter("all"),
                /*086*/ Set_TrainingViews_FromAll(),

                // Blue Train
                /*087*/ ParameterPanel_NetworkModel_BlueLocate("Large", secondStepParam),
                /*088*/ Train_UntilTheEnd(),
                /*089*/ ParameterPanel_NetworkModel_BlueLocate("Medium", secondStepParam),
                /*090*/ Train_UntilTheEnd(),
                /*091*/ ParameterPanel_NetworkModel_BlueLocate("Small", secondStepParam),
                /*092*/ Train_UntilTheEnd(),

                    // Orientation
                /*093*/ ParameterPanel_Oriented_BlueLocate(true, secondStepParam),
                /*094*/ Train_UntilTheEnd(),
                /*095*/ ParameterPanel_Oriented_BlueLocate(false, secondStepParam),

                    // Scale
                /*096*/ ParameterPanel_Scale_BlueLocate(true, "Uniform", secondStepParam),
                /*097*/ Train_UntilTheEnd(),
                /*098*/ ParameterPanel_Scale_BlueLocate(true, "Non-uniform", secondStepParam),
                /*099*/ Train_UntilTheEnd(),
                /*100*/ ParameterPanel_Scale_BlueLocate(false, null, secondStepParam),

                    // WhiteSpaceAnalysis
                /*101*/ ParameterPanel_Legacy_BlueLocate(true, secondStepParam),
                /*102*/ Train_UntilTheEnd(),

                    // Feature Size
                /*103*/ ParameterPanel_FeatureSize_BlueLocate(100, secondStepParam),
                /*104*/ Train_UntilTheEnd(),

                    // ColorChannel
                /*105*/ ParameterPanel_ColorCh_BlueLocate(2, secondStepParam),
                /*106*/ Train_UntilTheEnd(),
                /*107*/ ParameterPanel_ColorCh_BlueLocate(3, secondStepParam),
                /*108*/ Train_UntilTheEnd(),
                /*109*/ ParameterPanel_ColorCh_BlueLocate(4, secondStepParam),
                /*110*/ Train_UntilTheEnd(),

                    // Epoch
                /*111*/ ParameterPanel_Epoch_BlueLocate(10, secondStepParam),
                /*112*/ Train_UntilTheEnd(),

                   //////// New parameter ////////
                    // Advanced
                     // Rotation
                /*113*/ ParameterPanel_Rotation_BlueLocate(0, 20, secondStepParam),
                /*114*/ Train_UntilTheEnd(),

                    // Scale New
                /*115*/ ParameterPanel_Scale_BlueLocate(0.2, secondStepParam),
                /*116*/ Train_UntilTheEnd(),

                    // Aspect Ratio 
                /*117*/ ParamterPanel_AspectRatio_BlueLocate(0.2, secondStepParam),
                /*118*/ Train_UntilTheEnd(),

                    // Shear
                /*119*/ ParameterPanel_Shear_BlueLocate(0.2, secondStepParam),
                /*120*/ Train_UntilTheEnd(),

                    // Flip
                /*121*/ ParameterPanel_Flip_BlueLocate("Horizontal", secondStepParam),
                /*122*/ Train_UntilTheEnd(),
                /*123*/ ParameterPanel_Flip_BlueLocate("Vertical", secondStepParam),
                /*124*/ Train_UntilTheEnd(),
                /*125*/ ParameterPanel_Flip_BlueLocate("Both", secondStepParam),
                /*126*/ Train_UntilTheEnd(),

                    // Luminance
                /*127*/ ParameterPanel_Luminance_BlueLocate(0.2, secondStepParam),
                /*128*/ Train_UntilTheEnd(),

                    // Contrast
                /*129*/ ParameterPanel_Contrast_BlueLocate(0.2, secondStepParam),
                /*130*/ Train_UntilTheEnd(),

                    // Density
                /*131*/ ParameterPanel_Density_BlueLocate(5, secondStepParam),
                /*132*/ Train_UntilTheEnd(),

                    // Threshold
                /*133*/ ParameterPanel_Threshold_BlueLocate(0.7, secondStepParam),
                /*134*/ Train_UntilTheEnd(),

                    // Precision
                /*135*/ ParameterPanel_Precision_BlueLocate(0.05, secondStepParam),
                /*136*/ Train_UntilTheEnd(),
                /*137*/ Train_ForMinutes(2),

                /// DownStreamTool
                /*138*/ ToolChain_CreateDownStreamTool("BlueLocate", "DownRed_Unsupervised", ToolType.RedLegacy),
                /*139*/ Apply_ROI(),
                /*140*/ Filter("'good'"),
                /*141*/ Labeling_RedFocus(true, false, null),
                /*142*/ Set_TrainingViews_FromAll(),
                /*143*/ Train_UntilTheEnd(),

                /*144*/ ToolChain_CreateDownStreamTool("BlueLocate", "DownRed_Supservised", ToolType.RedLegacy),
                /*145*/ Apply_ROI(),
                /*146*/ RedFocus_ChangeMode(false),
                /*147*/ SelectImageByIndex(0),
                /*148*/ EditRegions(),
                /*149*/ SelectImageByIndex(1),
                /*150*/ EditRegions(),
                /*151*/ SelectImageByIndex(2),
                /*152*/ EditRegions(),
                /*153*/ SelectImageByIndex(3),
                /*154*/ EditRegions(),
                /*155*/ Set_TrainingViews_FromAll(),
                /*156*/ Train_UntilTheEnd(),

                /*157*/ ToolChain_CreateDownStreamTool("BlueLocate", "DownRed_HighDetail", ToolType.RedStandard),
                /*158*/ RedFocus_ChangeMode(),
                /*159*/ Apply_ROI(),
                /*160*/ SelectImageByIndex(0),
                /*161*/ EditRegions(),
                /*162*/ SelectImageByIndex(1),
                /*163*/ EditRegions(),
                /*164*/ SelectImageByIndex(2),
                /*165*/ EditRegions(),
                /*166*/ SelectImageByIndex(3),
                /*167*/ EditRegions(),
                /*168*/ Filter("labeled"),
                /*169*/ Set_TrainingViews_FromAll(1.0),
                /*170*/ Filter("all"),
                /*171*/ Train_UntilTheEnd(),

                /*172*/ ToolChain_CreateDownStreamTool("BlueLocate", "DownBlue_Locate_Node", ToolType.Blue),
                /*173*/ Apply_ROI(),
                /*174*/ BlueLocate_EditNodeModels(),
                /*175*/ BlueLocate_CreateFeature(),
                /*176*/ Set_TrainingViews_FromAll(),
                /*177*/ Train_UntilTheEnd(),

                /*178*/ ToolChain_CreateDownStreamTool("BlueLocate", "DownBlue_Locate_Layout", ToolType.Blue),
                /*179*/ Apply_ROI(),
                /*180*/ BlueLocate_EditLayoutModels(),
                /*181*/ BlueLocate_CreateFeature(),
                /*182*/ Set_TrainingViews_FromAll(),
                /*183*/ Train_UntilTheEnd(),

                /*184*/ ToolChain_CreateDownStreamTool("BlueLocate", "DownBlue_Read_Node", ToolType.BlueRead),
                /*185*/ Apply_ROI(),
                /*186*/ AcceptViews(),
                /*187*/ BlueRead_EditNodeModels(),
                /*188*/ BlueLocate_CreateFeature(),
                /*189*/ Set_TrainingViews_FromAll(),
                /*190*/ Train_UntilTheEnd(),

                /*191*/ ToolChain_CreateDownStreamTool("BlueLocate", "DownBlue_Read_Regex", ToolType.BlueRead),
                /*192*/ Apply_ROI(),
                /*193*/ AcceptViews(),
                /*194*/ BlueRead_EditRegexModels(".{3}"),
                /*195*/ Set_TrainingViews_FromAll(),
                /*196*/ Train_UntilTheEnd(),

                /*197*/ ToolChain_CreateDownStreamTool("BlueLocate", "DownBlue_Read_String", ToolType.BlueRead),
                /*198*/ Apply_ROI(),
                /*199*/ AcceptViews(),
                /*200*/ BlueRead_EditStringModels(3),
                /*201*/ Set_TrainingViews_FromAll(),
                /*202*/ Train_UntilTheEnd(),

                /*203*/ ToolChain_CreateDownStreamTool("BlueLocate", "DownGreen_HighDetail", ToolType.GreenStandard),
                /*204*/ Apply_ROI(),
                /*205*/ Filter("'bad'"),
                /*206*/ Add_Tag("Bad"),
                /*207*/ Filter("'good'"),
                /*208*/ Add_Tag("Good"),
                /*209*/ Filter("all"),
                /*210*/ Set_TrainingViews_FromAll(),
                /*211*/ Train_UntilTheEnd(),

                /*212*/ ToolChain_CreateDownStreamTool("BlueLocate", "DownGreen_Focus", ToolType.GreenStandard),
                /*213*/ Apply_ROI(),
                /*214*/ ChangeTrainingMode_Green(false),
                /*215*/ Filter("'bad'"),
                /*216*/ Add_Tag("Bad"),
                /*217*/ Filter("'good'"),
                /*218*/ Add_Tag("Good"),
                /*219*/ Filter("all"),
                /*220*/ Set_TrainingViews_FromAll(),
                /*221*/ Train_UntilTheEnd(),

                ////////// Tool /////////

                // tool clone
                /*222*/ ToolChain_CreateDownStreamTool("BlueLocate_Imported Clone", "DownRed_Unsupervised", ToolType.RedLegacy),
                /*223*/ Apply_ROI(),
                /*224*/ Filter("'good'"),
                /*225*/ Labeling_RedFocus(true, false, null),
                /*226*/ Set_TrainingViews_FromAll(),
                /*227*/ Train_UntilTheEnd(),

                /*228*/ ToolChain_CreateDownStreamTool("BlueLocate_Imported Clone", "DownRed_Supservised", ToolType.RedLegacy),
                /*229*/ Apply_ROI(),
                /*230*/ RedFocus_ChangeMode(false),
                /*231*/ SelectImageByIndex(0),
                /*232*/ EditRegions(),
                /*233*/ SelectImageByIndex(1),
                /*234*/ EditRegions(),
                /*235*/ SelectImageByIndex(2),
                /*236*/ EditRegions(),
                /*237*/ SelectImageByIndex(3),
                /*238*/ EditRegions(),
                /*239*/ Set_TrainingViews_FromAll(),
                /*240*/ Train_UntilTheEnd(),

                /*241*/ ToolChain_CreateDownStreamTool("BlueLocate_Imported Clone", "DownRed_HighDetail", ToolType.RedStandard),
                /*242*/ RedFocus_ChangeMode(),
                /*243*/ Apply_ROI(),
                /*244*/ Filter("all"),
                /*245*/ SelectImageByIndex(0),
                /*246*/ EditRegions(),
                /*247*/ SelectImageByIndex(1),
                /*248*/ EditRegions(),
                /*249*/ SelectImageByIndex(2),
                /*250*/ EditRegions(),
                /*251*/ SelectImageByIndex(3),
                /*252*/ EditRegions(),
                /*253*/ SelectImageByIndex(4),
                /*254*/ EditRegions(),
                /*255*/ SelectImageByIndex(5),
                /*256*/ EditRegions(),
                /*257*/ SelectImageByIndex(6),
                /*258*/ EditRegions(),
                /*259*/ SelectImageByIndex(7),
                /*260*/ EditRegions(),
                /*261*/ Filter("labeled"),
                /*262*/ Set_TrainingViews_FromAll(1.0),
                /*263*/ Filter("all"),
                /*264*/ Train_UntilTheEnd(),

                /*265*/ ToolChain_CreateDownStreamTool("BlueLocate_Imported Clone", "DownBlue_Locate_Node", ToolType.Blue),
                /*266*/ Apply_ROI(),
                /*267*/ BlueLocate_EditNodeModels(),
                /*268*/ BlueLocate_CreateFeature(),
                /*269*/ Set_TrainingViews_FromAll(),
                /*270*/ Train_UntilTheEnd(),

                /*271*/ ToolChain_CreateDownStreamTool("BlueLocate_Imported Clone", "DownBlue_Locate_Layout", ToolType.Blue),
                /*272*/ Apply_ROI(),
                /*273*/ BlueLocate_EditLayoutModels(),
                /*274*/ BlueLocate_CreateFeature(),
                /*275*/ Set_TrainingViews_FromAll(),
                /*276*/ Train_UntilTheEnd(),

                /*277*/ ToolChain_CreateDownStreamTool("BlueLocate_Imported Clone", "DownBlue_Read_Node", ToolType.BlueRead),
                /*278*/ Apply_ROI(),
                /*279*/ AcceptViews(),
                /*280*/ BlueRead_EditNodeModels(),
                /*281*/ BlueLocate_CreateFeature(),
                /*282*/ Set_TrainingViews_FromAll(),
                /*283*/ Train_UntilTheEnd(),

                /*284*/ ToolChain_CreateDownStreamTool("BlueLocate_Imported Clone", "DownBlue_Read_Regex", ToolType.BlueRead),
                /*285*/ Apply_ROI(),
                /*286*/ AcceptViews(),
                /*287*/ BlueRead_EditRegexModels(".{3}"),
                /*288*/ BlueLocate_CreateFeature(),
                /*289*/ AcceptViews(),
                /*290*/ Set_TrainingViews_FromAll(),
                /*291*/ Train_UntilTheEnd(),

                /*292*/ ToolChain_CreateDownStreamTool("BlueLocate_Imported Clone", "DownBlue_Read_String", ToolType.BlueRead),
                /*293*/ Apply_ROI(),
                /*294*/ AcceptViews(),
                /*295*/ BlueRead_EditStringModels(3),
                /*296*/ BlueLocate_CreateFeature(),
                /*297*/ AcceptViews(),
                /*298*/ Set_TrainingViews_FromAll(),
                /*299*/ Train_UntilTheEnd(),

                /*300*/ ToolChain_CreateDownStreamTool("BlueLocate_Imported Clone", "DownGreen_HighDetail", ToolType.GreenStandard),
                /*301*/ Apply_ROI(),
                /*302*/ Filter("'bad'"),
                /*303*/ Add_Tag("Bad"),
                /*304*/ Filter("'good'"),
                /*305*/ Add_Tag("Good"),
                /*306*/ Filter("all"),
                /*307*/ Set_TrainingViews_FromAll(),
                /*308*/ Train_UntilTheEnd(),

                /*309*/ ToolChain_CreateDownStreamTool("BlueLocate_Imported Clone", "DownGreen_Focus", ToolType.GreenStandard),
                /*310*/ Apply_ROI(),
                /*311*/ ChangeTrainingMode_Green(false),
                /*312*/ Filter("'bad'"),
                /*313*/ Add_Tag("Bad"),
                /*314*/ Filter("'good'"),
                /*315*/ Add_Tag("Good"),
                /*316*/ Filter("all"),
                /*317*/ Set_TrainingViews_FromAll(),
                /*318*/ Train_UntilTheEnd(),

                //////////// Mult-Select /////////
                // Operate all the tools
                /*319*/ ExpertMode(),
                /*320*/ SelectTool("BlueLocate"),
                /*321*/ Filter("all"),
                /*322*/ MultiSelect(),
                /*323*/ Clear_Views("MarkingLabel"),
                /*324*/ Process(true),
                /*325*/ Clear_Views("MarkingLabel"),
                /*326*/ Labeling_RedFocus(true, true),
                /*327*/ AcceptViews(),
                /*328*/ Clear_Views("Marking"),

                //////////// Sets /////////
                /*329*/ Sets_Add("test", false, true, false),
                /*330*/ Sets_Add("TestSet", false, false, true),
                /*331*/ Sets_Remove("TestSet", false, false, true),
                /*332*/ SelectTool("BlueLocate"),
                /*333*/ Sets_Add("up", false, false, true),
                /*334*/ SelectTool_ToolChain("BlueLocate", "DownGreen_HighDetail"),
                /*335*/ Filter("sets='up'"),
                /*336*/ Sets_Remove("up", false, false, true),
                /*337*/ Filter("all"),
                /*338*/ Sets_Add("down", false, false, true),
                /*339*/ SelectTool("BlueLocate"),
                /*340*/ Filter("sets='down'"),
                /*341*/ CloneTool(""),
                /*342*/ Filter("sets='down'"),
                /*343*/ Sets_Change("down", "Green"),
                /*345*/ Filter("sets='Modified_down'"),

                //////////// Training Data /////////
                /*346*/ TrainingSet_FromViews(true),
                /*347*/ TrainingSet_FromViews(false),

                //////////// Rename /////////
                /*348*/ Rename("test_", true, false, false),
                /*349*/ Rename("test_", true, false, false),
                /*350*/ Rename("sh_", false, false, true),
                /*351*/ Rename("OG_", false, true, false),

                //////////// Workspace /////////
                /*352*/ SaveWorkspace(),
                /*353*/ CloseWorkspace(),
                /*354*/ OpenWorkspace("BlueLocate"),

                /////////// Workspace export / import /////////
                /*355*/ ExportWorkspace("ExportedWorkspace"),
                /*356*/ DeleteWorkspace(),
                /*357*/ ImportWorkspace("ExportedWorkspace\\BlueLocate.vwsa"),
                /*358*/ OpenWorkspace("BlueLocate"),
            };
            // The caller receives the complete ordered list; nothing here runs a step. Because the
            // list is new on every call, the caller may change it without affecting later calls.
            // The steps themselves were already constructed while the initializer ran.
            return Test_Cases;
        }
    }
}
