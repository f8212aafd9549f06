/*
 * Builds the BlueRead acceptance scenario as an ordered list of steps. Each step is a StepSample
 * whose Content string names the action and whose Parameter carries a StepParam set up for that
 * action, or null when the action needs no data. InitBlueRead only appends the samples that helper
 * methods return and runs nothing itself, so the order of the list is the order of the scenario.
 * Most helpers start from a new StepParam, set the few fields their action uses and store its
 * Clone. A few accept an existing StepParam and change it in place, so settings can build up
 * across steps. Later steps rely on tool names, set names and exported files that earlier steps
 * create.
 */
using System.Collections.Generic;
using BeldeVia;
using AutomaticTest.Interface;
using ISample = AutomaticTest.Interface.ISample;
using AutomaticTest.ViewModel;
using AutomaticTest.Model;

namespace AutomaticTest
{
    public partial class InitializeAcceptanceTests
    {
        /// <summary>
        /// Returns a new list on every call. The list keeps insertion order, and many later entries
        /// only make sense after earlier ones: tools are exported and then imported again by file
        /// path, clones are taken of whichever tool is current, and filters refer to sets created a
        /// few steps before. Moving or removing an entry can therefore invalidate steps further
        /// down.
        /// </summary>
        public List<ISample> InitBlueRead()
        {
            // Typed as ISample, so the StepSample values returned by the helpers are stored
            // through that interface.
            List<ISample> acceptanceTest = new List<ISample>();
            // Must come first, because every following step works inside the workspace this
            // creates. The same name is used again by OpenWorkspace near the end of the list.
            acceptanceTest.Add(Create_Workspace("BlueRead"));                   //创建一个名为.vwsa的新工作空间文件
            // Create_Tool turns the enum into a zero-based index, so ToolType.BlueRead is stored
            // as its underlying value minus one.
            acceptanceTest.Add(Create_Tool("BlueRead", ToolType.BlueRead));     //在新创建的BlueRead工作空间中创建一个名为BlueRead的工具
            acceptanceTest.Add(Add_Images(BlueReadImagePath));                  //在BlueRead工具中导入图片
            // Index 0 selects the first image from the folder that Add_Images imported just above.
            acceptanceTest.Add(SelectImageByIndex(0));                          //选择指定index的图片，初始化后当前选中图片index为0
            // Pixel mode is set (isPercent false, isPixel true) with offset (0, 300) and a 350 by
            // 80 area. The same arguments are repeated for every ROI in this scenario, so the
            // tools compared later share one region.
            acceptanceTest.Add(Apply_ROI(false, true, 0, 300, 350, 80));
            acceptanceTest.Add(AcceptViews());
            // Passing null leaves BlueRead_EditNodeModels without an existing StepParam to build
            // on.
            acceptanceTest.Add(BlueRead_EditNodeModels(null));                  //编辑BlueRead Setting内的Parameter，名称，单位，字符掩码等参数
            acceptanceTest.Add(DatabaseOverviewPanel(true));                    //点击左侧Database Overview面板，打开图库概览
            acceptanceTest.Add(ToolParameterPanel(true));                       //点击左侧Tool Parameter面板，弹出软件预设的参数菜单，用于修改部分训练参数
            acceptanceTest.Add(Set_TrainingViews_FromAll(0.5));                 //设置图片的标注方式为随机，标注比例0.5，标出图片集合中的一半
            // This one instance is handed to every ParameterPanel_*_BlueRead call in this block,
            // unlike the fresh StepParam that most helpers create for themselves.
            StepParam stepParam = new StepParam();
            // Each parameter change is followed by its own Train_UntilTheEnd step, so training
            // runs once per changed training parameter.
            acceptanceTest.Add(ParameterPanel_FeatureSize_BlueRead(100, stepParam));                        //设置随机标注参数，Feature Size为100
            acceptanceTest.Add(Train_UntilTheEnd());                                            //释放进度条，点击Train按钮，等待至训练结束
            acceptanceTest.Add(ParameterPanel_Polarity_BlueRead("Inverted", stepParam));                    //设置随机标注参数，Polarity为Inverted
            acceptanceTest.Add(Train_UntilTheEnd());

            acceptanceTest.Add(ParameterPanel_Epoch_BlueRead(10, stepParam));                         //设置训练参数，Epoch为10
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_AspectRatio_BlueRead(0.2, stepParam));                    //设置训练参数，Aspect Ratio为0.2
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Shear_BlueRead(0.2, stepParam));                          //设置训练参数，Shear为0.2
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Luminance_BlueRead(0.2, stepParam));                      //设置训练参数，Luminance为0.2
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Contrast_BlueRead(0.2, stepParam));                       //设置训练参数，Contrast为0.2
            acceptanceTest.Add(Train_UntilTheEnd());
            // From Density onwards the steps are followed by Process instead of Train, so these
            // settings are checked by running detection without retraining.
            acceptanceTest.Add(ParameterPanel_Density_BlueRead(5, stepParam));                          //设置训练参数，Density为5
            acceptanceTest.Add(Process());

            acceptanceTest.Add(ParameterPanel_Threshold_BlueRead(0.1, stepParam));                     //设置结果参数，Threshold为0.1
            acceptanceTest.Add(Process());
            acceptanceTest.Add(ParameterPanel_AngleRange_BlueRead(-10, 20, stepParam));            //设置结果参数，Angle Range为-10 ~ 20
            acceptanceTest.Add(Process());
            acceptanceTest.Add(ParameterPanel_SizeRange_BlueRead(20, 70, stepParam));              //设置结果参数，Size Range 为 20 ~ 70
            acceptanceTest.Add(Process());

            // Filter passes its string through unchanged. This one names a single image in quotes;
            // the next ones use feature id selectors, or/and combinations and the negated form
            // feature![...].
            acceptanceTest.Add(Filter("'image_000015_0'"));             //预设Database Overview面板中所有的Filter（mixed，NG，IG，new，labeled，not labeled，trained，not trained，no matches，found features，labeled features）

            acceptanceTest.Add(Filter("feature[id='4']"));
            acceptanceTest.Add(Filter("feature[id='0'] or 'image_000015_0'"));
            acceptanceTest.Add(Filter("feature![id='0'] and trained"));

            // Keyword filters run one after another, each replacing the previous Filter value with
            // a new StepParam. "all" is also used later to reset the view after set-based filters.
            acceptanceTest.Add(Filter("all"));
            acceptanceTest.Add(Filter("new"));
            acceptanceTest.Add(Filter("labeled"));
            acceptanceTest.Add(Filter("not labeled"));
            acceptanceTest.Add(Filter("trained"));
            acceptanceTest.Add(Filter("not trained"));
            acceptanceTest.Add(Filter("no matches"));
            acceptanceTest.Add(Filter("found features"));
            acceptanceTest.Add(Filter("labeled features"));

            // exportedToolName is left null, so only the target folder is given. The import below
            // expects a file in that folder named after the BlueRead tool.
            acceptanceTest.Add(ExportTool("ExportedTools"));            //当前选中的工具为BlueRead工具，导出该BlueRead工具至指定文件夹

            // The empty tool created here is the target that ImportTool names as its second
            // argument.
            acceptanceTest.Add(Create_Tool("BlueRead_Imported_Regex", ToolType.BlueRead));     //创建一个名为BlueRead_Imported_Regex的工具，点击Description和Import，导入刚刚导出的BlueRead工具
            // The file name is the exported tool's name prefixed with Auto_Exported_. It must
            // match the tool that was current at the ExportTool step, so renaming the first tool
            // means updating this path.
            acceptanceTest.Add(ImportTool("ExportedTools\\Auto_Exported_BlueRead.vbta", "BlueRead_Imported_Regex"));//从指定路径导入之前导出的BlueRead工具，指定导入名称，不指定为源工具导出时的名称

            acceptanceTest.Add(Process());          //不做任何处理，点击Process进行检测，结果保持不变

            // An empty clone name is passed. The later import path "BlueRead_Imported_Regex Clone"
            // shows the clone carrying the source name followed by " Clone", and the following
            // steps act on that clone.
            acceptanceTest.Add(CloneTool(""));      //克隆当前选中的工具，指定克隆名称，不指定为源工具加上Clone之后的名称（新建name_Clone）

            // The false argument targets views without restricting them to the current selection.
            // The selected-only form with true is used later, after MultiSelect.
            acceptanceTest.Add(Clear_Views("Marking", false));         //不在SelectedView内，清除两个工具的Marking（在MainView左侧图片列表中，用矩形画出的区域）
            // The same pixel ROI as the first tool, so any difference between the two exported
            // models does not come from the region.
            acceptanceTest.Add(Apply_ROI(false, true, 0, 300, 350, 80));        //添加ROI（设置为Pixel），在克隆工具的图片列表中添加ROI，之后重新训练，训练后保存并导出两模型，查看不使用ROI时，两个模型导出后是否完全相同

            // Model files go to a different folder from tool files. The import path below expects
            // the model name with a Node suffix, which matches the node models edited earlier in
            // this scenario.
            acceptanceTest.Add(Blue_ExportModel("ExportedModels")); //在工具列表中选中克隆工具，单击右键，选择导出节点模型，导出至指定路径的ExportedModels文件夹，出现在工具列表下的Setting，会变成Model
            acceptanceTest.Add(Blue_ImportModel("ExportedModels\\Model 1 (Node).vbtma"));  //从指定路径导入之前导出的BlueRead节点模型

            // Clears the models right after the import, so the following edit and training start
            // from an empty model list.
            acceptanceTest.Add(BlueLocate_ClearModels());          //选中克隆工具，Components，右键单击Clear，清除导入的BlueRead节点模型

            // The ".{3}" pattern is passed through to the regex model edit. The later import of
            // "Model 1 (Regex)" depends on this step.
            acceptanceTest.Add(BlueRead_EditRegexModels(".{3}", null));  //克隆工具的Setting内的Model，编辑之前导入的BlueRead节点模型的参数，名称，单位，掩码

            // Resets any filter that earlier steps left active before views are accepted and
            // training views are chosen from all images.
            acceptanceTest.Add(Filter("all"));
            acceptanceTest.Add(AcceptViews());
            acceptanceTest.Add(Set_TrainingViews_FromAll(0.5));     //训练正式开始，视图随机挑选，训练各训练参数
            // A new StepParam here stops parameter values from the first training block carrying
            // over through this shared variable.
            stepParam = new StepParam();
            acceptanceTest.Add(ParameterPanel_FeatureSize_BlueRead(100, stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Polarity_BlueRead("Inverted", stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());

            acceptanceTest.Add(ParameterPanel_Epoch_BlueRead(10, stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_AspectRatio_BlueRead(0.2, stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Shear_BlueRead(0.2, stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Luminance_BlueRead(0.2, stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Contrast_BlueRead(0.2, stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Density_BlueRead(5, stepParam));
            acceptanceTest.Add(Process());

            acceptanceTest.Add(ParameterPanel_Threshold_BlueRead(0.1, stepParam));
            acceptanceTest.Add(Process());
            acceptanceTest.Add(ParameterPanel_AngleRange_BlueRead(-10, 20, stepParam));
            acceptanceTest.Add(Process());
            acceptanceTest.Add(ParameterPanel_SizeRange_BlueRead(20, 70, stepParam));
            acceptanceTest.Add(Process());

            // Exports the tool that is current at this point, the clone. The import below
            // therefore names "BlueRead_Imported_Regex Clone".
            acceptanceTest.Add(ExportTool("ExportedTools"));    //选中想导出的克隆工具，导出至指定路径的文件夹中

            acceptanceTest.Add(Create_Tool("BlueRead_Imported_String", ToolType.BlueRead));     //再次创建BlueRead工具，将上一步导出的克隆工具导入至这个新工具中
            // If the clone's name changes, this path must change with it.
            acceptanceTest.Add(ImportTool("ExportedTools\\Auto_Exported_BlueRead_Imported_Regex Clone.vbta", "BlueRead_Imported_String")); //选中导入的新工具，配置与上个工具类似
            acceptanceTest.Add(Process());

            acceptanceTest.Add(CloneTool(""));
            acceptanceTest.Add(Clear_Views("Marking", false));
            // The ROI is applied again to the new clone after its markings are cleared, so the
            // same 350 by 80 region is in place before the model export.
            acceptanceTest.Add(Apply_ROI(false, true, 0, 300, 350, 80));
            acceptanceTest.Add(Blue_ExportModel("ExportedModels"));                     //选中想导出节点模型的克隆工具，导出节点模型至指定路径的文件夹中
            // The Regex suffix pairs with BlueRead_EditRegexModels above, just as Node paired with
            // the node model edit.
            acceptanceTest.Add(Blue_ImportModel("ExportedModels\\Model 1 (Regex).vbtma"));      //选择克隆出的新工具，导入刚刚导出的节点模型
            acceptanceTest.Add(BlueLocate_ClearModels());   //导入之前先清除克隆工具Model，因为工具List中当前选中的工具是得到了节点模型训练参数的，先清除 

            // 3 is passed as the first argument to the string model edit, with no existing
            // StepParam. The later "Model 1 (String)" import relies on this step.
            acceptanceTest.Add(BlueRead_EditStringModels(3, null));             //修改节点模型参数，名称，单位，掩码
            acceptanceTest.Add(Filter("all"));
            acceptanceTest.Add(AcceptViews());
            acceptanceTest.Add(Set_TrainingViews_FromAll(0.5));
            // The third training block again starts from a fresh StepParam so the earlier blocks'
            // values do not leak in.
            stepParam = new StepParam();
            acceptanceTest.Add(ParameterPanel_FeatureSize_BlueRead(100, stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Polarity_BlueRead("Inverted", stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());

            acceptanceTest.Add(ParameterPanel_Epoch_BlueRead(10, stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_AspectRatio_BlueRead(0.2, stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Shear_BlueRead(0.2, stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Luminance_BlueRead(0.2, stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Contrast_BlueRead(0.2, stepParam));
            acceptanceTest.Add(Train_UntilTheEnd());
            acceptanceTest.Add(ParameterPanel_Density_BlueRead(5, stepParam));
            acceptanceTest.Add(Process());

            acceptanceTest.Add(ParameterPanel_Threshold_BlueRead(0.1, stepParam));
            acceptanceTest.Add(Process());
            acceptanceTest.Add(ParameterPanel_AngleRange_BlueRead(-10, 20, stepParam));
            acceptanceTest.Add(Process());
            acceptanceTest.Add(ParameterPanel_SizeRange_BlueRead(20, 70, stepParam));
            acceptanceTest.Add(Process());

            acceptanceTest.Add(ExportTool("ExportedTools"));    //选中想导出的克隆工具，导出至bvIML.Core这个项目的生成目录下

            acceptanceTest.Add(Create_Tool("BlueRead_Imported_Last", ToolType.BlueRead));
            // The import path again follows the pattern of Auto_Exported_, the source tool name, "
            // Clone" and .vbta.
            acceptanceTest.Add(ImportTool("ExportedTools\\Auto_Exported_BlueRead_Imported_String Clone.vbta", "BlueRead_Imported_Last")); //选中最新克隆出来的工具，导入上一步导出的工具

            acceptanceTest.Add(Process());

            acceptanceTest.Add(CloneTool(""));
            acceptanceTest.Add(Clear_Views("Marking", false));
            // Unlike the two earlier clone blocks, this one runs Process instead of applying an
            // ROI before exporting the model.
            acceptanceTest.Add(Process());
            acceptanceTest.Add(Blue_ExportModel("ExportedModels"));     //选中最新克隆出来的工具，导出节点模型至bvIML.Core这个项目的生成目录下
            // The String suffix pairs with BlueRead_EditStringModels, the last model kind edited
            // before this export.
            acceptanceTest.Add(Blue_ImportModel("ExportedModels\\Model 1 (String).vbtma"));    //选中最新克隆出来的工具，导入上一步导出的节点模型

            // A second image folder is added through the same folder-only mode as the first, so
            // the later labeling and training include the new images.
            acceptanceTest.Add(Add_Images(BlueReadImagePath_2));
            acceptanceTest.Add(Apply_ROI(false, true, 0, 300, 350, 80));
            // With both arguments true, Labeling_RedFocus sets IsGood and IsSelected, leaving
            // IsBad and IsList false.
            acceptanceTest.Add(Labeling_RedFocus(true, true));        //标注选中的图片为OK
            acceptanceTest.Add(AcceptViews());      //训练正式开始

            acceptanceTest.Add(Set_TrainingViews_FromAll(0.5));     //视图随机挑选，训练各训练参数
            
            // Uses a fixed two-minute wait instead of waiting for training to finish. Both
            // training helpers use the Content "Train", and their flags tell them apart.
            acceptanceTest.Add(Train_ForMinutes(2));         //释放进度条，训练过程中允许修改ROI形状，进入专家模式，训练过程中允许修改参数

            acceptanceTest.Add(ExpertMode(true)); //开启专家模式，除了打开Appearance群组下的Palette中Enable Features，其余群组下的所有内容

            // The one-argument SelectTool sets only the tool name and leaves SelectedToolType at
            // its default.
            acceptanceTest.Add(SelectTool("BlueRead")); //选中的工具为BlueRead工具
            acceptanceTest.Add(Filter("all"));

            // MultiSelect comes before the selected-only clear, Process and label steps that
            // follow, so those steps act on a selection.
            acceptanceTest.Add(MultiSelect());                  //按下Ctrl键多选

            // True limits clearing to selected views. Label markings are cleared both before and
            // after the selected-only Process, so the relabel starts from nothing.
            acceptanceTest.Add(Clear_Views("MarkingLabel", true));
            // Process(true) sets the top-level IsSelected flag, unlike the earlier Process()
            // calls, which leave it false.
            acceptanceTest.Add(Process(true));                 //重新执行检测，显示结果
            acceptanceTest.Add(Clear_Views("MarkingLabel", true));
            acceptanceTest.Add(Labeling_RedFocus(true, true));       //再次标注，选中的图片 

            acceptanceTest.Add(AcceptViews());
            acceptanceTest.Add(Clear_Views("Marking", true));       //选中的图片，清除旧标注

            // Scope flags are (isCurrent, isMulti, isAll). Here only isMulti is true, so the set
            // "test" is added to the multiple selected views.
            acceptanceTest.Add(Sets_Add("test", false, true, false));      //选中图片，更改其集合（标蓝线）,新建test集合，选中的所有图片都属于test集合
            // With isAll true the set covers every view. It is removed again straight away with
            // the same scope.
            acceptanceTest.Add(Sets_Add("TestSet", false, false, true));   //新建TestSet集合，所有图片都属于TestSet集合
            acceptanceTest.Add(Sets_Remove("TestSet", false, false, true));
            acceptanceTest.Add(SelectTool("BlueRead"));
            acceptanceTest.Add(Sets_Add("up", false, false, true));
            // The filter uses the sets='name' form and must be followed by Sets_Remove and
            // Filter("all"), or later steps would still see only the "up" views.
            acceptanceTest.Add(Filter("sets='up'"));
            acceptanceTest.Add(Sets_Remove("up", false, false, true));
            acceptanceTest.Add(Filter("all"));

            acceptanceTest.Add(Sets_Add("down", false, false, true));
            acceptanceTest.Add(SelectTool("BlueRead"));
            // The clone is made after "down" is added, so the set-based steps that follow run on
            // the clone.
            acceptanceTest.Add(CloneTool(""));
            acceptanceTest.Add(Filter("sets='down'"));
            acceptanceTest.Add(Sets_Change("down", "Green"));   //down集合更改标注颜色
            // No Sets_Add here creates "Modified_down", so this filter depends on the Change Sets
            // step just before it having renamed "down".
            acceptanceTest.Add(Filter("sets='Modified_down'")); //down集合更改名称
            // The true then false calls first remove views from the training set and then add them
            // back.
            acceptanceTest.Add(TrainingSet_FromViews(true));            //从训练集中移除图片
            acceptanceTest.Add(TrainingSet_FromViews(false));       //将图片加入训练集

            // Rename is called twice with the same prefix and running index. The last two calls
            // switch to the shuffled and origin modes.
            acceptanceTest.Add(Rename("test_", true, false, false)); //图片重命名，增加索引
            acceptanceTest.Add(Rename("test_", true, false, false));
            acceptanceTest.Add(Rename("sh_", false, false, true));
            acceptanceTest.Add(Rename("OG_", false, true, false));

            // Saving before CloseWorkspace keeps the renames and set changes, and the reopen that
            // follows loads them from the saved .vwsa file.
            acceptanceTest.Add(SaveWorkspace());
            acceptanceTest.Add(CloseWorkspace());

            acceptanceTest.Add(OpenWorkspace("BlueRead"));  //关闭工作空间，重新打开.vwsa文件

            // Export must come before DeleteWorkspace, because the import below reads the exported
            // copy from the ExportedWorkspace folder.
            acceptanceTest.Add(ExportWorkspace("ExportedWorkspace"));           //将BlueRead工作空间导出至bvIML.Core项目的生成目录
            acceptanceTest.Add(DeleteWorkspace());                              //删除bvIML.Core项目生成目录下的BlueRead工作空间

            // The path is the export folder joined with the workspace name and .vwsa.
            // OpenWorkspace then reopens it by the same name that Create_Workspace used.
            acceptanceTest.Add(ImportWorkspace("ExportedWorkspace\\BlueRead.vwsa"));    //导入之前导出的BlueRead工作空间
            acceptanceTest.Add(OpenWorkspace("BlueRead"));
            return acceptanceTest;
        }

        #region Assist Function

        /// <summary>
        /// 专家模式
        /// </summary>
        /// <param name="isExpert"></param>
        /// <returns></returns>
        public StepSample ExpertMode(bool isExpert = true)
        {
            // IsExpertMode is the only field this helper sets. Calling it with false yields a
            // sample with the same Content that carries the flag turned off.
            StepParam newParam = new StepParam();
            newParam.IsExpertMode = isExpert;
            return new StepSample { Content = "Expert", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 选中工具
        /// 如果传入已有参数，则在其基础上修改，否则使用默认参数
        /// </summary>
        /// <param name="toolName"></param>
        /// <param name="toolType"></param>
        /// <param name="existedParam"></param>
        /// <returns></returns>
        public StepSample SelectTool(string toolName, ToolType toolType, StepParam existedParam = null)
        {
            StepParam newParam = new StepParam();
            // When existedParam is given, the caller's own object is changed in place and then
            // cloned, so the caller sees the new tool name and type afterwards.
            if (existedParam != null) { newParam = existedParam; }
            newParam.ToolTest.SelectedToolName = toolName;
            // Stores a zero-based index: an enum member with underlying value 3 becomes 2. The
            // one-argument SelectTool overload further down skips this field.
            newParam.ToolTest.SelectedToolType = (int)toolType - 1;
            return new StepSample { Content = "Select Tool", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 选中图片
        /// 如果传入已有参数，则在其基础上修改，否则使用默认参数
        /// </summary>
        /// <param name="index"></param>
        /// <param name="existedParam"></param>
        /// <returns></returns>
        public StepSample SelectImageByIndex(int index, StepParam existedParam = null)
        {
            StepParam newParam = new StepParam();
            // The same in-place reuse of existedParam as SelectTool, so an index set here stays on
            // the caller's object.
            if (existedParam != null) { newParam = existedParam; }
            newParam.SelectImageTest.IndexOfImage = index;
            return new StepSample { Content = "Select Image", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 创建工作空间
        /// </summary>
        /// <param name="workspaceName"></param>
        /// <returns></returns>
        public StepSample Create_Workspace(string workspaceName)
        {
            StepParam newParam = new StepParam();
            // Create_Workspace and OpenWorkspace both write WorkspaceName, and only their Content
            // strings tell them apart.
            newParam.WorkspaceTest.WorkspaceName = workspaceName;
            return new StepSample { Content = "New Workspace", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 创建工具
        /// </summary>
        /// <param name="toolName"></param>
        /// <param name="toolType"></param>
        /// <returns></returns>
        public StepSample Create_Tool(string toolName, ToolType toolType)
        {
            StepParam newParam = new StepParam();
            newParam.ToolTest.ToolName = toolName;
            // Uses the same minus-one conversion as SelectTool, so tool type values must have
            // underlying values starting at 1 for the index to start at 0.
            newParam.ToolTest.ToolType = (int)toolType - 1;
            return new StepSample { Content = "Create Tool", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 创建筛选
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public StepSample Filter(string filter)
        {
            StepParam newParam = new StepParam();
            // No checking or parsing is done here; the expression is stored exactly as given,
            // quotes included.
            newParam.Filter = filter;
            return new StepSample { Content = "Filter", Parameter = newParam.Clone() };
        }


        /// <summary>
        /// 添加图片
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public StepSample Add_Images(string folderPath)
        {
            StepParam newParam = new StepParam();
            newParam.AddImagesTest.ImagesFolder = folderPath;
            // The two source flags are set as opposites, so only folder import is requested and
            // individual files are never used.
            newParam.AddImagesTest.IsUsingFiles = false;
            newParam.AddImagesTest.IsUsingFolder = true;
            return new StepSample { Content = "Add Images", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 添加ROI
        /// </summary>
        /// <param name="isPercent"></param>
        /// <param name="isPixel"></param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public StepSample Apply_ROI(bool isPercent = false, bool isPixel = false, 
            double offsetX = 0, double offsetY = 0, double width = 0, double height = 0)
        {
            StepParam newParam = new StepParam();
            // All six values default to false or 0, so Apply_ROI() with no arguments asks for
            // neither unit mode and a zero-sized region.
            newParam.RoiTest.IsPercent = isPercent;
            newParam.RoiTest.IsPixel = isPixel;
            newParam.RoiTest.OffsetX = offsetX;
            newParam.RoiTest.OffsetY = offsetY;
            newParam.RoiTest.AreaWidth = width;
            newParam.RoiTest.AreaHeight = height;
            return new StepSample { Content = "ROI", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 清除标注
        /// </summary>
        /// <param name="clearTarget"></param>
        /// <param name="isSelected"></param>
        /// <returns></returns>
        public StepSample Clear_Views(string clearTarget, bool isSelected = false)
        {
            StepParam newParam = new StepParam();
            newParam.ClearViewTest.ClearTarget = clearTarget;
            // ClearTarget is a free-form string; this scenario passes "Marking" and
            // "MarkingLabel".
            newParam.ClearViewTest.IsSelected = isSelected;
            return new StepSample { Content = "Clear Views", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// Tool Parameter
        /// </summary>
        /// <param name="isShow"></param>
        /// <returns></returns>
        public StepSample ToolParameterPanel(bool isShow = true)
        {
            StepParam newParam = new StepParam();
            // Only ToolParameterPanel defaults isShow to true; DatabaseOverviewPanel requires the
            // argument.
            newParam.ShowToolParameter = isShow; 
            return new StepSample { Content = "Tool Parameter", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// Database Overview
        /// </summary>
        /// <param name="isShow"></param>
        /// <returns></returns>
        public StepSample DatabaseOverviewPanel(bool isShow)
        {
            StepParam newParam = new StepParam();
            newParam.ShowDatabaseOverview = isShow;
            return new StepSample { Content = "Database Overview", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 随机标注训练
        /// </summary>
        /// <param name="ratio"></param>
        /// <returns></returns>
        public StepSample Set_TrainingViews_FromAll(double ratio = 0.5)
        {
            StepParam newParam = new StepParam();
            // IsFromAll and IsFromSets are set as opposites. The ratio is passed on unchecked, and
            // 0.5 requests half of the views.
            newParam.TrainTest.IsFromAll = true;
            newParam.TrainTest.IsFromSets = false;
            newParam.TrainTest.Ratio = ratio;
            return new StepSample { Content = "Set Training Views", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 释放训练进度条，等待训练结束
        /// </summary>
        /// <returns></returns>
        public StepSample Train_UntilTheEnd()
        {
            StepParam newParam = new StepParam();
            // The completed-training and timed-training flags are always opposite between
            // Train_UntilTheEnd and Train_ForMinutes. WaitTime is set only by the timed variant.
            newParam.TrainTest.IsCompletedTrain = true;
            newParam.TrainTest.IsWaitMinutesTrain = false;
            return new StepSample { Content = "Train", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 释放训练进度条，等待n分钟
        /// </summary>
        /// <param name="minutes"></param>
        /// <returns></returns>
        public StepSample Train_ForMinutes(int minutes)
        {
            StepParam newParam = new StepParam();
            newParam.TrainTest.IsCompletedTrain = false;
            newParam.TrainTest.IsWaitMinutesTrain = true;
            // The integer is stored as given, so Train_ForMinutes(2) yields WaitTime 2, with no
            // bound checks.
            newParam.TrainTest.WaitTime = minutes;
            return new StepSample { Content = "Train", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 不等待处理图片
        /// </summary>
        /// <param name="isSelected"></param>
        /// <returns></returns>
        public StepSample Process(bool isSelected = false)
        {
            StepParam newParam = new StepParam();
            // Sets the top-level IsSelected on StepParam, not the ClearViewTest or LabelViewTest
            // copies of that flag.
            newParam.IsSelected = isSelected;
            return new StepSample { Content = "Process", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 导出工具
        /// </summary>
        /// <param name="exportedPath"></param>
        /// <param name="exportedToolName"></param>
        /// <returns></returns>
        public StepSample ExportTool(string exportedPath, string exportedToolName = null)
        {
            StepParam newParam = new StepParam();
            newParam.ToolTest.ExportPath = exportedPath;
            // A null exportedToolName is stored as null, which is what every ExportTool call in
            // InitBlueRead passes.
            newParam.ToolTest.ExportedToolName = exportedToolName;
            return new StepSample { Content = "Export Tool", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 导入工具
        /// </summary>
        /// <param name="importedPath"></param>
        /// <param name="importedToolName"></param>
        /// <returns></returns>
        public StepSample ImportTool(string importedPath, string importedToolName = null)
        {
            StepParam newParam = new StepParam();
            newParam.ToolTest.ImportedToolName = importedToolName;
            // InitBlueRead always passes an explicit importedToolName that matches the tool
            // created just before the import.
            newParam.ToolTest.ImportPath = importedPath;
            return new StepSample { Content = "Import Tool", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 克隆工具
        /// </summary>
        /// <param name="clonedToolName"></param>
        /// <returns></returns>
        public StepSample CloneTool(string clonedToolName)
        {
            StepParam newParam = new StepParam();
            // The name is stored unchanged, including the empty string that InitBlueRead passes.
            newParam.ToolTest.ClonedToolName = clonedToolName;
            return new StepSample { Content = "Clone Tool", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 创建从属工具
        /// </summary>
        /// <param name="upStreamToolName"></param>
        /// <param name="downStreamToolName"></param>
        /// <param name="downStreamToolType"></param>
        /// <returns></returns>
        public StepSample ToolChain_CreateDownStreamTool(string upStreamToolName, string downStreamToolName, ToolType downStreamToolType)
        {
            StepParam newParam = new StepParam();
            newParam.ToolChainTest.UpperToolName = upStreamToolName;
            newParam.ToolChainTest.ToolName = downStreamToolName;
            // The downstream tool type uses the same minus-one index conversion as Create_Tool;
            // the upstream tool is identified only by name.
            newParam.ToolChainTest.ToolType = (int)downStreamToolType - 1;
            return new StepSample { Content = "Tool Chain(Down Stream)", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 应用标注
        /// </summary>
        /// <returns></returns>
        public StepSample AcceptViews()
        {
            // Parameter is null here, so whatever handles an "Accept Views" step has only the
            // Content to go on.
            return new StepSample { Content = "Accept Views", Parameter = null };
        }

        /// <summary>
        /// 指定工具选中
        /// </summary>
        /// <param name="selectedToolName"></param>
        /// <returns></returns>
        public StepSample SelectTool(string selectedToolName)
        {
            StepParam newParam = new StepParam();
            // Sets only SelectedToolName, leaving SelectedToolType at the value a new StepParam
            // has, unlike the overload that takes a ToolType.
            newParam.ToolTest.SelectedToolName = selectedToolName;
            return new StepSample { Content = "Select Tool", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// ToolChain转换为工具
        /// </summary>
        /// <param name="upperToolName"></param>
        /// <param name="downToolName"></param>
        /// <returns></returns>
        public StepSample SelectTool_ToolChain(string upperToolName, string downToolName)
        {
            StepParam newParam = new StepParam();
            newParam.ToolChainTest.UpperToolName = upperToolName;
            // Uses the same ToolChainTest fields as ToolChain_CreateDownStreamTool but without a
            // type, and returns a different Content.
            newParam.ToolChainTest.ToolName = downToolName;
            return new StepSample { Content = "Select Tool(Tool Chain)", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 进入工具列表多选选择
        /// </summary>
        /// <returns></returns>
        public StepSample MultiSelect()
        {
            // Carries no parameter; the steps that follow it in InitBlueRead pass isSelected true
            // to act on the selection.
            return new StepSample { Content = "Multi Selection", Parameter = null };
        }

        /// <summary>
        /// 新建Set
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="isCurrent"></param>
        /// <param name="isMulti"></param>
        /// <param name="isAll"></param>
        /// <returns></returns>
        public StepSample Sets_Add(string setName, bool isCurrent = false, bool isMulti = false, bool isAll = true)
        {
            StepParam newParam = new StepParam();
            // Sets_Add and Sets_Remove fill the same three scope flags and differ only in the
            // set-name field and the Content. The defaults pick all views.
            newParam.TrainTest.AddedSetName = setName;
            newParam.TrainTest.IsCurrentView = isCurrent;
            newParam.TrainTest.IsMultiViews = isMulti;
            newParam.TrainTest.IsAllViews = isAll;
            return new StepSample { Content = "Sets", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 移除Set
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="isCurrent"></param>
        /// <param name="isMulti"></param>
        /// <param name="isAll"></param>
        /// <returns></returns>
        public StepSample Sets_Remove(string setName, bool isCurrent = false, bool isMulti = false, bool isAll = true)
        {
            StepParam newParam = new StepParam();
            // Only RemovedSetName is filled, so a remove step never carries an added set name.
            newParam.TrainTest.RemovedSetName = setName;
            newParam.TrainTest.IsCurrentView = isCurrent;
            newParam.TrainTest.IsMultiViews = isMulti;
            newParam.TrainTest.IsAllViews = isAll;
            return new StepSample { Content = "Remove Sets", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 切换Set
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="setColor"></param>
        /// <returns></returns>
        public StepSample Sets_Change(string setName, string setColor)
        {
            StepParam newParam = new StepParam();
            newParam.TrainTest.ChangedSetName = setName;
            // Only the set name and the colour string are stored. The renamed set that
            // InitBlueRead filters on afterwards is not named here.
            newParam.TrainTest.SetColor = setColor;       
            return new StepSample { Content = "Change Sets", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 训练集增添或移除Views
        /// </summary>
        /// <param name="isRemove"></param>
        /// <returns></returns>
        public StepSample TrainingSet_FromViews(bool isRemove = true)
        {
            StepParam newParam = new StepParam();
            // The new StepParam has no fields set; the remove or add choice is carried only by the
            // Content string.
            if (isRemove)
            {
                return new StepSample { Content = "Remove Views to Training Set", Parameter = newParam.Clone() };
            }
            else
            {
                return new StepSample { Content = "Add Views to Training Set", Parameter = newParam.Clone() };
            }
        }

        /// <summary>
        /// 图片重命名
        /// </summary>
        /// <returns></returns>
        public StepSample Rename(string prefix, bool isIndex, bool isOrigin = false, bool isShuffled = false)
        {
            StepParam newParam = new StepParam();          
            // Four independent fields are stored with no check that they agree; InitBlueRead sets
            // at most one of the index, origin and shuffled flags on each call.
            newParam.RenameImagesTest.Prefix = prefix;
            newParam.RenameImagesTest.IsRunningIndex = isIndex;
            newParam.RenameImagesTest.IsOrigin = isOrigin;
            newParam.RenameImagesTest.IsShuffled = isShuffled;
            return new StepSample { Content = "Rename Images", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 保存工作空间
        /// </summary>
        /// <returns></returns>
        public StepSample SaveWorkspace()
        {
            // Like CloseWorkspace and DeleteWorkspace, this step carries no parameter and acts on
            // whatever workspace is open.
            return new StepSample { Content = "Save Workspace", Parameter = null };
        }

        /// <summary>
        /// 打开工作空间
        /// </summary>
        /// <returns></returns>
        public StepSample OpenWorkspace(string targetWorkspace)
        {
            StepParam newParam = new StepParam();
            newParam.WorkspaceTest.WorkspaceName = targetWorkspace;
            return new StepSample { Content = "Open Workspace", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 关闭工作空间
        /// </summary>
        /// <returns></returns>
        public StepSample CloseWorkspace()
        {
            return new StepSample { Content = "Close Workspace", Parameter = null };
        }

        /// <summary>
        /// 删除工作空间
        /// </summary>
        /// <returns></returns>
        public StepSample DeleteWorkspace()
        {
            return new StepSample { Content = "Delete Workspace", Parameter = null };
        }

        /// <summary>
        /// 导出工作空间
        /// </summary>
        /// <returns></returns>
        public StepSample ExportWorkspace(string exportedPath)
        {
            StepParam newParam = new StepParam();
            // Only the target folder is stored. ImportWorkspace later expects the workspace file
            // inside it.
            newParam.WorkspaceTest.ExportPath = exportedPath;
            return new StepSample { Content = "Export Workspace", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 导入工作空间
        /// </summary>
        /// <returns></returns>
        public StepSample ImportWorkspace(string importedPath)
        {
            StepParam newParam = new StepParam();
            // The path includes the .vwsa file name, unlike ExportWorkspace, which takes only the
            // folder.
            newParam.WorkspaceTest.ImportPath = importedPath;

            return new StepSample { Content = "Import Workspace", Parameter = newParam.Clone() };
        }

        public StepSample EditRegions()
        {
            // A parameterless step with no further settings. InitBlueRead does not add it to the
            // BlueRead list.
            return new StepSample { Content = "Edit Regions", Parameter = null };
        }

        /// <summary>
        /// 标注
        /// </summary>
        /// <param name="isGood"></param>
        /// <param name="isSelected"></param>
        /// <param name="existedParam"></param>
        /// <returns></returns>
        public StepSample Labeling_RedFocus(bool isGood, bool isSelected = false, StepParam existedParam = null)
        {
            StepParam newParam = new StepParam();
            // With existedParam the caller's object is changed and then cloned, so labeling flags
            // stay on it for later steps that reuse it.
            if (existedParam != null) { newParam = existedParam; }
            newParam.LabelViewTest.IsGood = isGood;
            // Each pair is written as opposites: (true, false) gives IsGood true, IsBad false,
            // IsList true and IsSelected false.
            newParam.LabelViewTest.IsBad = !isGood;
            newParam.LabelViewTest.IsList = !isSelected;
            newParam.LabelViewTest.IsSelected = isSelected;
            return new StepSample { Content = "Label Views", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 改变红色工具模式
        /// </summary>
        /// <param name="isUnsupervised"></param>
        /// <returns></returns>
        public StepSample RedFocus_ChangeMode(bool? isUnsupervised = null)
        {
            // The nullable flag picks one of three Contents: null gives HDM, true gives
            // unsupervised and false gives supervised. None of them carries a parameter.
            if (isUnsupervised == null)
            {
                return new StepSample { Content = "Change to Red HDM", Parameter = null };
            }
            else if (isUnsupervised == true)
            {
                return new StepSample { Content = "Change to Red Unsupervised", Parameter = null };
            }
            else
            {
                return new StepSample { Content = "Change to Red Supervised", Parameter = null };
            }

        }

        /// <summary>
        /// 红色工具ModelFile Parameter
        /// </summary>
        /// <param name="networkModel"></param>
        /// <param name="existedParam"></param>
        /// <returns></returns>
        public StepSample ParameterPanel_NetworkModel_RedFocus(string networkModel, StepParam existedParam = null)
        {
            StepParam newParam = new StepParam();
            // Calling this and ParameterPanel_FeatureSize_RedFocus with the same StepParam leaves
            // both values on that object. The second sample is cloned from an object that already
            // holds the first setting.
            if (existedParam != null) { newParam = existedParam; }
            newParam.RedFocusParamTest.NetworkModel = networkModel;
            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = newParam.Clone() };
        }

        /// <summary>
        /// 红色工具Detail Level Parameter
        /// </summary>
        /// <param name="featureSize"></param>
        /// <param name="existedParam"></param>
        /// <returns></returns>
        public StepSample ParameterPanel_FeatureSize_RedFocus(int featureSize, StepParam existedParam = null)
        {
            StepParam newParam = new StepParam();
            if (existedParam != null) { newParam = existedParam; }
            // Shares the Content "Tool Parameter(Red Focus)" with the network model helper, so
            // only the fields set on the parameter tell the two steps apart.
            newParam.RedFocusParamTest.FeatureSize = featureSize;
            return new StepSample { Content = "Tool Parameter(Red Focus)", Parameter = newParam.Clone() };
        }

        #endregion
    }
}
