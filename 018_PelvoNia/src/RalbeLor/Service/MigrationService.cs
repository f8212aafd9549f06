/*
 * Reads an older project (a JSON .sua file plus a "data" folder beside it) and turns its classes,
 * images, masks, labels and trained-model records into the RalbeLor model types. GetVersion must
 * run first: it stores the project path, name, ToolMode and ProjectType and returns the raw
 * version string. CheckVersion then turns that string into _version. CheckClassList,
 * GetSuaModelInfo and GetImageInfo all branch on _version: the Second layout is read from the
 * project file itself, and the Third layout from classInfo.dat, images* and ModelDataList.dat
 * files in the data folder. Results are left in shared state (_classInfo, _images, AllImageCount,
 * RoiApplied), which later calls read back.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalbeLor.Interface;
using RalbeLor.Model;
using PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels;
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace RalbeLor.Service
{
    /// <summary>
    /// Keeps per-project state between calls and never resets the image cache once it is filled, so
    /// each project to be loaded needs its own instance.
    /// </summary>
    public class MigrationService : IMigration
    {
        /// <summary>
        /// These keys are compared with upper-cased JSON property names, so "Version", "version"
        /// and "VERSION" all match; INPUT is matched by substring rather than equality.
        /// </summary>
        private const string _VERSION_ = "VERSION";
        private const string _PROJECT_TYPE_ = "PROJECTTYPE";
        private const string _CLASS_ = "CLASSLIST";
        private const string _INPUT_ = "INPUT";
        
        /// <summary>
        /// Empty until GetVersion reads a file; every reader below derives its paths from this
        /// value, either the file itself or its sibling "data"/"image" folders.
        /// </summary>
        private string _projectFullPath { set; get; } = string.Empty;

        public string ProjectName { get; set; } 
        public string ProjectType { get; set; } 
        public SupportedMode ToolMode { get; set; }
        /// <summary>
        /// Only the Third branch of CheckClassList adds to this, once per images* file during the
        /// first class pass; nothing in this class sets it back to zero.
        /// </summary>
        public int AllImageCount { get; set; }

        #region Path Functions

        /// <summary>
        /// Returns the path stored by the last GetVersion call that got past parsing, or an empty
        /// string before that.
        /// </summary>
        public string GetPath()
        {
            return _projectFullPath;
        }

        // Load File Dialog
        public string GetProjectFullPath()
        {
            try
            {
                // A WinForms dialog inside a WPF service; ShowDialog needs an STA thread, so this
                // must be called from the UI thread.
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Filter = "TalmeVo Project (*.sua)|*.sua";
                ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                // Cancel or close returns an empty string; the chosen path is only returned here,
                // and _projectFullPath is not set until GetVersion is called with it.
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return ofd.FileName;
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                // Any dialog failure comes back as a plain Exception that carries only the
                // original message.
                throw new Exception("RalbeLor GetProjectFullPath Failed " + e.Message);
            }
        }

        #endregion

        #region Version Functions

        /// <summary>
        /// Stays NotSupported until CheckVersion succeeds, and while it does, SetModelList and
        /// GetImageInfo return null and CheckClassList returns null without reading anything.
        /// </summary>
        public TalmeVoVersion _version = TalmeVoVersion.NotSupported;

        /// <summary>
        /// Parses the whole project file as one JSON object and returns its version string only for
        /// supported type/input pairs; it returns empty for a blank path and null for anything
        /// else.
        /// </summary>
        public string GetVersion(string projectFullPath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(projectFullPath)) { return string.Empty; }
                using (StreamReader file = File.OpenText(projectFullPath))
                using (Newtonsoft.Json.JsonTextReader reader = new JsonTextReader(file))
                {
                    // The root must be a JSON object; an array or scalar root makes this cast
                    // throw, and the exception is wrapped below.
                    JObject o = (JObject)JToken.ReadFrom(reader);

                    // If any of the three keys is absent, FirstOrDefault gives null and .Value
                    // throws, so the whole call fails rather than returning null.
                    string version = o.Properties().FirstOrDefault(element => element.Name.ToUpper().Equals(_VERSION_)).Value.ToString();
                    string projectType = o.Properties().FirstOrDefault(element => element.Name.ToUpper().Equals(_PROJECT_TYPE_)).Value.ToString();
                    // Takes the first property whose upper-cased name contains INPUT, so a key
                    // such as "InputType" would be read here as well.
                    string input = o.Properties().FirstOrDefault(element => element.Name.ToUpper().Contains(_INPUT_)).Value.ToString();

                    // Name and path are stored before the type check, so a file rejected at the
                    // null return below still becomes the current project.
                    ProjectName = Path.GetFileNameWithoutExtension(projectFullPath);
                    _projectFullPath = projectFullPath;

                    // Type "1" or "OneClassification" with input "0" gives Classification, and
                    // type "0" or "OneSegmentation" with input "0" gives Segmentation. For
                    // example, type "0" with input "1" matches neither line and ends at the null
                    // return.
                    if (projectType == "1" || projectType == "OneClassification") { if (input == "0") { ToolMode = SupportedMode.Classification; ProjectType = PluginResources.RalbeLor.ResourcesRalbeLor.SupportedProjectTitle_Classification; return version; } }
                    if (projectType == "0" || projectType == "OneSegmentation") { if (input == "0") { ToolMode = SupportedMode.Segmentation; ProjectType = PluginResources.RalbeLor.ResourcesRalbeLor.SupportedProjectTitle_Segmentation; return version; } }


                    // Reached for every unsupported type or input value; ToolMode and ProjectType
                    // keep whatever they held before.
                    return null;
                }
           } catch ( Exception e)
            {
                throw new Exception("RalbeLor GetVersion Failed " + e.Message);
            }
        }

        /// <summary>
        /// Collapses per-class rows into a Bad row (everything labelled) and a Good row (the
        /// UnKnown images). Example: rows A(Label 5), B(Label 2), UnKnown(Image 4) with allCount 10
        /// give Bad Label 7, Image 6, and Good Label 4, Image 4.
        /// </summary>
        public List<MultiRedInfoModel> CreateRaltefenClassList(List<MultiRedInfoModel> originDatas, int allCount)
        {
            List<MultiRedInfoModel> result = new List<MultiRedInfoModel>();
            
            int badLabelCount = 0;
            int unknownCnt = 0;

            originDatas.ForEach(element => 
            {
                // An UnKnown row adds nothing to the Bad label total; if several UnKnown rows are
                // passed, the last one's ImageCount wins.
                if (element.ClassName == "UnKnown") 
                { unknownCnt = element.ImageCount; return; }

                badLabelCount += element.LabelCount; 
            });

            // The Bad image count is every image not counted as UnKnown, so it can exceed the sum
            // of per-class ImageCounts when one image carries several classes.
            result.Add(new MultiRedInfoModel() { ClassName = "Bad", LabelCount = badLabelCount ,  ImageCount = allCount - unknownCnt });
            // Good uses the unlabelled image count for both fields, since those images have no
            // labels to count.
            result.Add(new MultiRedInfoModel() { ClassName = "Good", LabelCount = unknownCnt, ImageCount = unknownCnt });

            return result;
        }
        #endregion

        #region Multi-Red Classification(3.1.1) Class List Function

        /// <summary>
        /// Third layout: the class list lives in data/classInfo.dat under a CLASSLIST key whose
        /// value is parsed as a JSON array.
        /// </summary>
        public object GetClassInfoTempDataFromThird()
        {
            try
            {
                DirectoryInfo dataPath = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(_projectFullPath), "data"));
                // An empty result makes classInfoPath[0] throw; the catch below turns that into
                // null, as it does for any parse failure or missing key.
                string[] classInfoPath = Directory.GetFiles(dataPath.ToString(), "classInfo.dat");

                if (!Exists(classInfoPath[0])) { return null; }

                using (StreamReader file = File.OpenText(classInfoPath[0]))
                using (Newtonsoft.Json.JsonTextReader reader = new JsonTextReader(file))
                {
                    JObject o = (JObject)JToken.ReadFrom(reader);

                    var result = o.Properties().FirstOrDefault(element => element.Name.ToUpper().Equals(_CLASS_)).Value.ToString();
                    JArray mainObjects = JArray.Parse(result);

                    return mainObjects;
                }
            }
            catch (Exception)
            {
                // A null return here becomes a null JArray for callers, which GetClassDataFromJson
                // ignores and CheckClassList turns into a wrapped exception.
                return null;
            }
        }

        /// <summary>
        /// Maps class name to colour string; it is rebuilt by GetClassDataFromJson and returned by
        /// reference from GetClassData, so callers see later reloads.
        /// </summary>
        private Dictionary<string, string> _classInfo = new Dictionary<string, string>();

        public Dictionary<string, string> GetClassData()
        {
            return _classInfo;
        }

        /// <summary>
        /// Fills _classInfo from a class array, using the key names of the current layout:
        /// "ClassName" for Second and "Name" for Third.
        /// </summary>
        private void GetClassDataFromJson(JArray jsonDatas)
        {
            try
            {
                // Clears the map before the switch, so an unsupported version or a null array
                // leaves it empty rather than holding the previous project's classes.
                if (_classInfo.Count > 0) { _classInfo.Clear(); }

                switch (_version)
                {
                    case TalmeVoVersion.Second:
                        {
                            // Dictionary.Add throws on a duplicate or null name; the empty catch
                            // below swallows it, so the map keeps only the entries added before
                            // the failing one.
                            foreach (JToken jsonData in jsonDatas) { _classInfo.Add(jsonData["ClassName"]?.ToString(), jsonData["Color"]?.ToString()); }
                            break;
                        }

                    case TalmeVoVersion.Third:
                        {
                            foreach (JToken jsonData in jsonDatas) { _classInfo.Add(jsonData["Name"]?.ToString(), jsonData["Color"]?.ToString()); }
                            break;
                        }
                    default:
                        break;
                }
            } catch (Exception ){ }
        }

        #endregion

        #region One-Segmentation(2.x) Class List Function

        /// <summary>
        /// Second layout: the class list is the CLASSLIST property of the project file itself; any
        /// failure returns null.
        /// </summary>
        private object GetClassInfoTempDataFromSecond()
        {
            try
            {
                using (StreamReader file = File.OpenText(_projectFullPath))
                using (Newtonsoft.Json.JsonTextReader reader = new JsonTextReader(file))
                {
                    JObject o = (JObject)JToken.ReadFrom(reader);

                    var result = o.Properties().FirstOrDefault(element => element.Name.ToUpper().Equals(_CLASS_)).Value.ToString();
                    JArray mainObjects = JArray.Parse(result);

                    return mainObjects;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Second layout: images sit under IMAGELIST in the project file; the whole file is parsed
        /// again on every call.
        /// </summary>
        private object GetImageInfoTempDataFromSecond()
        {
            try
            {
                using (StreamReader file = File.OpenText(_projectFullPath))
                using (Newtonsoft.Json.JsonTextReader reader = new JsonTextReader(file))
                {
                    JObject o = (JObject)JToken.ReadFrom(reader);

                    var result = o.Properties().FirstOrDefault(element => element.Name.ToUpper().Equals("IMAGELIST")).Value.ToString();
                    JArray mainObjects = JArray.Parse(result);

                    return mainObjects;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        // Check ImageCount per every classList;
        #endregion

        public List<MultiRedInfoModel> CheckClassList()
        {
            // Classification projects only refresh the class colour map and return null. Per-class
            // counting below runs for Segmentation alone.
            if (ToolMode != SupportedMode.Segmentation)
            {
                switch (_version)
                {
                    case TalmeVoVersion.Second:
                        {
                            GetClassDataFromJson(GetClassInfoTempDataFromSecond() as JArray);
                            break;
                        }
                    case TalmeVoVersion.Third:
                        {
                            GetClassDataFromJson(GetClassInfoTempDataFromThird() as JArray);
                            break;
                        }
                    default:
                        break;
                }
                // Callers in Classification mode must read the classes through GetClassData, not
                // through this return value.
                return null;
            } 

            // Each entry gets LabelCount (matching labels over all images) and ImageCount (images
            // holding at least one matching label).
            List<MultiRedInfoModel> multiRedInfoModel = new List<MultiRedInfoModel>();

            try
            {
                int unKnownCnt = 0;
                bool unKnownFlag = true;

                switch (_version)
                {
                    case TalmeVoVersion.Second:
                        {
                            // A failed read yields null here, and the foreach then throws; the
                            // catch at the end rewraps that.
                            JArray classData = GetClassInfoTempDataFromSecond() as JArray;
                            unKnownCnt = 0; unKnownFlag = true;

                            // Example: classes A and B; images [A,A], [B] and [] give A Label 2,
                            // Image 1 and B Label 1, Image 1, and the empty image adds 1 to
                            // unKnownCnt.
                            foreach (JToken eachClassData in classData)
                            {
                                MultiRedInfoModel eachModelInfo = new MultiRedInfoModel { ClassName = eachClassData["ClassName"]?.ToString(), LabelCount = 0, ImageCount = 0 };

                                // GetImageInfo
                                JArray imageData = GetImageInfoTempDataFromSecond() as JArray;

                                // The image list is re-read and re-parsed from the project file
                                // once per class, so the file is parsed once for each class.
                                foreach (JToken eachImageInfo in imageData)
                                {
                                    int cnt = 0;

                                    // Labels are stored as JSON text, so each label list and each
                                    // label's class object is parsed again from its string form.
                                    JArray eachUserLabelList = JArray.Parse(eachImageInfo["UserLabelList"]?.ToString());

                                    foreach (JToken eachUserLabelData in eachUserLabelList)
                                    {
                                        JObject eachLabelClassData = JObject.Parse(eachUserLabelData["LabelClass"]?.ToString());

                                        // Labels are matched to classes by name, not by index, so
                                        // a label whose class name is not in the list is counted
                                        // nowhere.
                                        if (eachLabelClassData["ClassName"]?.ToString() == eachModelInfo.ClassName)
                                        {
                                            cnt += 1;
                                            eachModelInfo.LabelCount += 1;
                                        }
                                    }

                                    // Only the first class pass counts empty images, which keeps
                                    // each unlabelled image from being counted once per class.
                                    if (eachUserLabelList.Count == 0 && unKnownFlag) { unKnownCnt += 1; }
                                    // One image adds 1 to ImageCount however many matching labels
                                    // it holds.
                                    if (cnt != 0) { eachModelInfo.ImageCount += 1; }
                                }
                                unKnownFlag = false;
                                multiRedInfoModel.Add(eachModelInfo);
                            }

                            // UnKnown is appended only when at least two entries exist. A
                            // single-class project gets no UnKnown row, and CreateRaltefenClassList
                            // then gets no Good count from it.
                            if (multiRedInfoModel.Count > 1)
                            {
                                multiRedInfoModel.Add(new MultiRedInfoModel { ClassName = "UnKnown", LabelCount = 0, ImageCount = unKnownCnt, });
                            }

                            return multiRedInfoModel;
                        }
                    case TalmeVoVersion.Third:
                        {
                            // Third layout splits images across data/images* files, each a JSON
                            // array; the files are re-read once per class.
                            DirectoryInfo dataPath = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(_projectFullPath), "data"));
                            // The pattern takes every file whose name starts with "images", in
                            // whatever order Directory.GetFiles returns them.
                            string[] imagelistPath = Directory.GetFiles(dataPath.ToString(), "images*");

                            JArray classData = GetClassInfoTempDataFromThird() as JArray;
                            unKnownCnt = 0; unKnownFlag = true;

                            foreach (JToken eachClassData in classData)
                            {
                                MultiRedInfoModel eachModelInfo = new MultiRedInfoModel { ClassName = eachClassData["Name"]?.ToString(), LabelCount = 0, ImageCount = 0 };

                                // GetImageInfo
                                foreach (string eachFilePath in imagelistPath)
                                {
                                    using (StreamReader file = File.OpenText(eachFilePath))
                                    {
                                        string jsonData = file.ReadToEnd();

                                        JArray imageDatas = JArray.Parse(jsonData);
                                        // Counts every image in the file during the first class
                                        // pass, labelled or not, so AllImageCount ends up as the
                                        // total across all images* files.
                                        if (unKnownFlag) { AllImageCount += imageDatas.Count; }

                                        foreach (JToken imageData in imageDatas)
                                        {
                                            int cnt = 0;

                                            // Third-layout keys differ from Second: "UserLabels"
                                            // and "Class"/"Name" instead of "UserLabelList" and
                                            // "LabelClass"/"ClassName".
                                            JArray eachUserLabels = JArray.Parse(imageData["UserLabels"]?.ToString());

                                            foreach (JToken eachLabelData in eachUserLabels)
                                            {
                                                JObject eachLabelClassData = JObject.Parse(eachLabelData["Class"]?.ToString());

                                                if (eachLabelClassData["Name"]?.ToString() == eachModelInfo.ClassName)
                                                {
                                                    cnt += 1;
                                                    eachModelInfo.LabelCount += 1;
                                                }
                                            }

                                            // Same once-only counting of empty images as the
                                            // Second branch, controlled by the same flag.
                                            if (eachUserLabels.Count == 0 && unKnownFlag) { unKnownCnt += 1; }
                                            if (cnt != 0) { eachModelInfo.ImageCount += 1; }
                                        }
                                    }
                                }

                                // Cleared after every images file of the first class pass is read,
                                // so unlabelled images and AllImageCount cover all of them.
                                unKnownFlag = false;
                                multiRedInfoModel.Add(eachModelInfo);
                            }

                            if (multiRedInfoModel.Count > 1)
                            {
                                multiRedInfoModel.Add(new MultiRedInfoModel { ClassName = "UnKnown", LabelCount = 0, ImageCount = unKnownCnt, });
                            }
                            return multiRedInfoModel;
                        }
                    case TalmeVoVersion.NotSupported:
                        {
                            break;
                        }
                    default:
                        break;
                }

                // Reached only when _version is NotSupported, that is, when CheckVersion failed or
                // was never called.
                return null;

            } catch (Exception e) { throw new Exception("RalbeLor GetVersion-OneSegmentation-ChechClassList Failed : " + e.Message); }
        }

        public int ConvertVersionToInt(string version)
        {
            try
            {
                // Blank input or input without a dot gives 0, which CheckVersion treats as
                // unsupported.
                if (string.IsNullOrWhiteSpace(version) || !version.Contains('.')) { return 0; }

                string[] splitVersonData = version.Split('.');

                int firstVersionData = int.Parse(splitVersonData[0]);
                int secondVersionData = int.Parse(splitVersonData[1]);
                int thirdVersionData = int.Parse(splitVersonData[2]);
                int fourthVersionData = int.Parse(splitVersonData[3]);

                // Real Version Check Number
                return firstVersionData * 10000 + secondVersionData * 1000 + thirdVersionData * 100 + fourthVersionData * 10;

            } catch (Exception e) { throw new Exception("RalbeLor ConvertVersionToInt is Failed : " + e.Message); }
        }

        public bool CheckVersion(string version)
        {
            try
            {
                int versionInt = ConvertVersionToInt(version);
                if (versionInt >= 22000 && versionInt < 23000) 
                {
                    _version = TalmeVoVersion.Second;
                    return true;
                }

                if (versionInt >= 23000 )
                {
                    _version = TalmeVoVersion.Third;
                    return true;
                }

                _version = TalmeVoVersion.NotSupported;
                return false;
            }
            catch (Exception e)
            {
                throw new Exception($"RalbeLor CheckVersion Failed {e.Message}");
            }
        }

        #region Model Data Only for 2.x, 3.x
        /// <summary>
        /// Reads data/ModelDataList.dat, a JSON array with one object per trained model, and
        /// returns null when that file does not exist.
        /// </summary>
        private List<IHighDetailModel> CreateThirdVersionModelDatas(DirectoryInfo dir)
        {
            try
            {
                List<IHighDetailModel> result = new List<IHighDetailModel>();
                string[] modelDataPath = Directory.GetFiles(dir.ToString(), "ModelDataList.dat");

                if (modelDataPath == null || modelDataPath.Length == 0) { return null; }

                using (StreamReader file = File.OpenText(modelDataPath[0]))
                {
                    string jsonData = file.ReadToEnd();
                    JArray mainObjects = JArray.Parse(jsonData);

                    foreach (JToken imageData in mainObjects)
                    {
                        // Is null when the key is missing; the foreach further down then throws,
                        // and the whole load fails with a wrapped exception.
                        JToken[] classList = imageData["RefenceClassList"]?.ToArray();

                        HighDetailModel modelInfoModel = new HighDetailModel()
                        {
                            Num = int.Parse(imageData["Num"]?.ToString()),
                            CreationTime = imageData["CreationDate"]?.ToString(),
                            Train = imageData["TrainCount"]?.ToString(),
                            TrainTime = imageData["TrainTimeString"]?.ToString(),
                            Loss = imageData["BestLoss"]?.ToString(),
                            Imported = bool.Parse(imageData["IsImported"]?.ToString()),
                            ModelName = imageData["ModelName"]?.ToString()
                        };

                        // TrainParameter is optional; without it ModelCapacity keeps its default
                        // value.
                        if (imageData["TrainParameter"] != null)
                        {
                            JObject trainParameter = JObject.Parse(imageData["TrainParameter"]?.ToString());
                            // Third layout stores the capacity as text; it is lower-cased to match
                            // the names GetModelType produces for Second.
                            modelInfoModel.ModelCapacity = trainParameter["ModelCapacity"]?.ToString().ToLower();
                        }

                        modelInfoModel.ClassWeights = new Dictionary<string, double>();
                        // Weights are parsed as int and stored as double; a duplicate class name
                        // makes Add throw and aborts the load.
                        foreach (JToken classData in classList)
                        {
                            modelInfoModel.ClassWeights.Add(
                                classData["Name"]?.ToString(),
                                int.Parse(classData["TrainWizardClassWeight"]?.ToString()));
                        }

                        result.Add(modelInfoModel);
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                throw new Exception("RalbeLor CreateThirdVersionModelDatas Failed : " + e.Message);
            }
        }
 
        /// <summary>
        /// Maps the Second layout's numeric NetworkCapacity to a name: 0 small, 1 normal, 2 large,
        /// and any other value, including negatives, extra_large.
        /// </summary>
        private string GetModelType (int num)
        {
            if (num == 0) { return "small"; };
            if (num == 1) { return "normal"; };
            if (num == 2) { return "large"; };
            return "extra_large";

        }
        /// <summary>
        /// Second layout stores one JSON object per model, each in its own file, and every file in
        /// the folder is parsed.
        /// </summary>
        private List<IHighDetailModel> CreateSecondVersionModelDatas(DirectoryInfo dir)
        {
            try
            {
                List<IHighDetailModel> result = new List<IHighDetailModel>();
                // Any file in the folder that is not such a JSON object makes the parse fail, and
                // the whole list is lost to the rethrow below.
                FileInfo[] trainFiles = dir.GetFiles();
                foreach (FileInfo file in trainFiles)
                {
                    using (StreamReader reader = File.OpenText(file.FullName))
                    {
                        string jsonData = reader.ReadToEnd();
                        JObject imageData = JObject.Parse(jsonData);
                        // A missing ClassList key makes this parse fail, so every model file must
                        // carry one.
                        JArray classList = JArray.Parse(imageData["ClassList"]?.ToString());

                        HighDetailModel modelInfoModel = new HighDetailModel()
                        {
                            Num = int.Parse(imageData["Num"]?.ToString()),
                            CreationTime = imageData["CreationDate"]?.ToString(),
                            Train = imageData["TrainCount"]?.ToString(),
                            TrainTime = imageData["TrainTimeString"]?.ToString(),
                            Loss = imageData["BestLoss"]?.ToString(),
                            Imported = bool.Parse(imageData["IsImported"]?.ToString()),
                            ModelName = imageData["ModelName"]?.ToString()
                        };


                        if (imageData["TrainParameter"] != null)
                        {
                            JObject trainParameter = JObject.Parse(imageData["TrainParameter"]?.ToString());
                            // NetworkCapacity must be an integer string; GetModelType turns it
                            // into the same lower-case names the Third layout stores.
                            modelInfoModel.ModelCapacity = GetModelType(int.Parse(trainParameter["NetworkCapacity"]?.ToString()));
                        }

                        modelInfoModel.ClassWeights = new Dictionary<string, double>();
                        // Class weights come from "ClassName"/"Weight" here, against
                        // "Name"/"TrainWizardClassWeight" in the Third layout.
                        foreach (JToken classData in classList)
                        {
                            modelInfoModel.ClassWeights.Add(
                                classData["ClassName"]?.ToString(),
                                int.Parse(classData["Weight"]?.ToString()));
                        }

                        result.Add(modelInfoModel);
                    }

                }

                return result;
            }
            catch (Exception e)
            {
                throw new Exception("RalbeLor CreateSecondVersionModelDatas Failed : " + e.Message);
            }
        }
 
        /// <summary>
        /// Picks the model reader for _version; returns null when unsupported, and rewraps any
        /// reader exception with this fixed text in front.
        /// </summary>
        public List<IHighDetailModel> SetModelList(DirectoryInfo dirInfo)
        {
            try
            {
                switch (_version)
                {
                    case TalmeVoVersion.Second:
                        {
                           return CreateSecondVersionModelDatas(dirInfo);
                        }
                    case TalmeVoVersion.Third:
                        {
                            return CreateThirdVersionModelDatas(dirInfo);
                        }
                    case TalmeVoVersion.NotSupported:
                        {
                            return null;
                        }
                    default:
                        return null;
                }
            }
            catch (Exception e)
            {
                throw new Exception("RalbeLor GetSuaMoldeInfo Failed :: NotSupported Version Loaded " + e.Message);
            }
        }

        /// <summary>
        /// Both layouts keep model records in the "data" folder beside the project file; null means
        /// that folder does not exist.
        /// </summary>
        public List<IHighDetailModel> GetSuaModelInfo()
        {
            string projFullPath = _projectFullPath;
            // Relies on GetVersion having stored the project path.
            DirectoryInfo dataFolder = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(projFullPath), "data"));

            if (!dataFolder.Exists) { return null; }

            return SetModelList(dataFolder);
        }

        #endregion

        /// <summary>
        /// Returns the "image" folder beside the project without checking that it exists.
        /// </summary>
        public DirectoryInfo GetImagePath()
        {
            DirectoryInfo dataFolder = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(_projectFullPath), "image"));

            return dataFolder;
        }

        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// Parses originColor with WPF's BrushConverter, casts the result to SolidColorBrush, and
        /// returns that brush's Color as a string; unparsable text throws.
        /// </summary>
        private string MigrationColor(string originColor ,double opacity)
        {
            BrushConverter converter = new BrushConverter();
            SolidColorBrush color = (SolidColorBrush)converter.ConvertFromString(originColor);
            color.Opacity = opacity;

            return color.Color.ToString();
        }


        #region ImageModelFunction

        /// <summary>
        /// Set to true as soon as any image's ROI does not match the image size; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool RoiApplied { get; set; }

        /// <summary>
        /// Filled by the first GetImageInfo call for a supported version and reused afterwards,
        /// even if the path or _version changes.
        /// </summary>
        private List<IImageInfo> _images;
        /// <summary>
        /// Builds image models from every images* file in dir. Each entry must carry ImageFiles,
        /// ROI, Masks, UserLabels, ImageWidth and ImageHeight, or the whole load throws.
        /// </summary>
        private List<IImageInfo> CreateThirdVersionImageData(DirectoryInfo dir)
        {
            try
            {
                // Files are read in the order Directory.GetFiles returns them, and images are
                // appended in that order.
                string[] imagelistPath = Directory.GetFiles(dir.ToString(), "images*");
                List<IImageInfo> result = new List<IImageInfo>();

                foreach (string eachFilePath in imagelistPath)
                {
                    using (StreamReader file = File.OpenText(eachFilePath))
                    {
                        string jsonData = file.ReadToEnd();

                        JArray imageDatas = JArray.Parse(jsonData);

                        foreach (JToken imageData in imageDatas)
                        {
                            JArray imageFiles = JArray.Parse(imageData["ImageFiles"]?.ToString());

                            JObject classInfo = null;
                            // The selected class is read only for Classification projects; other
                            // modes leave the three SelectedClass fields null.
                            if (ToolMode == SupportedMode.Classification)
                            {
                                string getClassInfo = imageData["SelectedClass"]?.ToString();
                                if (!string.IsNullOrEmpty(getClassInfo)) { classInfo = JObject.Parse(getClassInfo); }
                            }

                            // ROI, Masks and UserLabels are stored as JSON text and parsed from
                            // their string form; a missing entry makes the parse fail.
                            JObject roiInfo = JObject.Parse(imageData["ROI"]?.ToString());
                            JArray maskList = JArray.Parse(imageData["Masks"]?.ToString());
                            JArray labelList = JArray.Parse(imageData["UserLabels"]?.ToString());

                            // Only the first ImageFiles entry is kept, and an empty array makes
                            // the indexer throw. A missing ROI Data gives new Rect(), which is all
                            // zeros.
                            ImageInfoModel convertData = new ImageInfoModel()
                            {
                                ImageFilesName = imageFiles?[0]["FileName"]?.ToString(),
                                Set = imageData["Set"]?.ToString(),

                                SelectedClassName = classInfo?["Name"]?.ToString(),
                                SelectedClassColor = classInfo?["Color"]?.ToString(),
                                SelectedClassOpacity = classInfo?["Opacity"]?.ToString(),

                                InfoROIAlreadySet = bool.Parse(roiInfo["AlreadySet"]?.ToString()),
                                InfoROIPosX = int.Parse(roiInfo["PosX"]?.ToString()),
                                InfoROIPosY = int.Parse(roiInfo["PosY"]?.ToString()),
                                InfoROIWidth = int.Parse(roiInfo["Width"]?.ToString()),
                                InfoROIHeight = int.Parse(roiInfo["Height"]?.ToString()),
                                InfoROIData = roiInfo["Data"] == null ? new Rect() : roiInfo["Data"].ToObject<Rect>(),
                                ImageSize = new Size(int.Parse(imageData["ImageWidth"]?.ToString()), int.Parse(imageData["ImageHeight"]?.ToString()))
                            };

                            // With AllowAlreadySet, the PosX/PosY/Width/Height numbers are
                            // compared. Example: image 640x480 with PosX 0, Width 640, PosY 0,
                            // Height 480 leaves RoiApplied alone, while PosX 10 gives 630 ≠ 640
                            // and sets it.
                            if (convertData.InfoROIAlreadySet)
                            {
                                if (((convertData.InfoROIWidth - convertData.InfoROIPosX) != convertData.ImageSize.Width) ||
                                    ((convertData.InfoROIHeight - convertData.InfoROIPosY) != convertData.ImageSize.Height))
                                {
                                    RoiApplied = true;
                                }
                            }
                            else if (!convertData.InfoROIAlreadySet)
                            {
                                // Otherwise the Rect from Data is compared the same way. When Data
                                // was missing, the all-zero Rect gives 0 ≠ image width and sets
                                // RoiApplied.
                                if (((convertData.InfoROIData.Width - convertData.InfoROIData.X) != convertData.ImageSize.Width) ||
                                    ((convertData.InfoROIData.Height - convertData.InfoROIData.Y) != convertData.ImageSize.Height))
                                {
                                    RoiApplied = true;
                                }
                            }
    
                            // A mask without a Shape object makes the indexer throw; missing
                            // Points becomes an empty array rather than null.
                            foreach (JToken imagelist in maskList)
                            {
                                Mask eachMask = new Mask()
                                {
                                    Shape = imagelist["Shape"]["Shape"]?.ToString(),
                                    Class = int.Parse(imagelist["Shape"]["Class"]?.ToString()),
                                    Points = imagelist["Shape"]["Points"] != null ? imagelist["Shape"]["Points"].ToObject<System.Windows.Point[]>() : new System.Windows.Point[(0)],
                                    StrokeThickness = int.Parse(imagelist["Shape"]["StrokeThickness"]?.ToString()),
                                };

                                convertData.Masks.Add(eachMask);
                            }

                            // Label class indices are taken as stored here, without the +1 shift
                            // the Second layout applies.
                            foreach (JToken label in labelList)
                            {
                                Mask eachMaskLabel = new Mask()
                                {
                                    Shape = label["Shape"]["Shape"]?.ToString(),
                                    Class = int.Parse(label["Shape"]["Class"]?.ToString()),
                                    Points = label["Shape"]["Points"] != null ? label["Shape"]["Points"].ToObject<System.Windows.Point[]>() : new System.Windows.Point[(0)],
                                    StrokeThickness = int.Parse(label["Shape"]["StrokeThickness"]?.ToString()),
                                };

                                convertData.Labels.Add(eachMaskLabel);
                            }

                            result.Add(convertData);

                        }
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                throw new Exception("RalbeLor CreateThirdVersionImageData Failed " + e.Message);

            }
        }

        // Convert to Raltefen Classes
        private List<IImageInfo> CreateSecondVersionImageData()
        {
            // Second layout: the whole project file is deserialized into the old ProjectDataModel,
            // and each ImageModel is copied into an ImageInfoModel.
            try
            {
                List<IImageInfo> result = new List<IImageInfo>();

                using (StreamReader streamReader = new StreamReader(_projectFullPath))
                using (JsonReader de = new JsonTextReader(streamReader))
                {
                    JsonSerializer serial = new JsonSerializer();
                    // Deserializes with default JsonSerializer settings, so property matching
                    // follows the old model classes' own attributes and names.
                    ProjectDataModel projectModels = serial.Deserialize<ProjectDataModel>(de);

                    foreach (ImageModel eachImageModelData in projectModels.ImageList)
                    {
                        List<ILabelData> maskList = new List<ILabelData>();
                        List<ILabelData> labelList = new List<ILabelData>();

                        // A mask whose Shape, Class or StrokeThickness is null fails the int
                        // casts, and the whole load throws.
                        foreach (MaskModel eachImageModelMaskData in eachImageModelData.MaskList)
                        {
                            Mask eachMask = new Mask()
                            {
                                Shape = eachImageModelMaskData?.Shape?.Shape.ToString(),
                                StrokeThickness = ((int)eachImageModelMaskData?.Shape?.StrokeThickness),
                                Points = eachImageModelMaskData?.Shape?.Points,
                                Class = (int)(eachImageModelMaskData?.Shape?.Class)
                            };

                            maskList.Add(eachMask);
                        }

                        // Same conversion as masks, except the class index is shifted up by one as
                        // the comment below notes; for example, stored class 0 becomes 1.
                        foreach (LabelModel eachImageModelLabelData in eachImageModelData.UserLabelList)
                        {
                            Mask eachLabel = new Mask()
                            {
                                Shape = eachImageModelLabelData?.Shape?.Shape.ToString(),
                                StrokeThickness = ((int)eachImageModelLabelData?.Shape?.StrokeThickness),
                                Points = eachImageModelLabelData?.Shape?.Points,
                                Class = (int)(eachImageModelLabelData?.Shape?.Class) + 1
                                // Class Index change for Red & Green Version have Issue
                            };

                            labelList.Add(eachLabel);
                        }

                        // This layout has no opacity or tag, so both are empty strings; the ROI is
                        // always treated as set and is built from its stored position and size.
                        ImageInfoModel tmpImageInfoModel = new ImageInfoModel()
                        {
                            ImageFilesName = eachImageModelData.FileName,

                            SelectedClassColor = eachImageModelData.SelectedClass?.Color,
                            SelectedClassName = eachImageModelData.SelectedClass?.ClassName,
                            SelectedClassOpacity = "",
                            Masks = maskList,
                            Labels = labelList,
                            Tag = "",
                            InfoROIData = new Rect(eachImageModelData.ROI.Position, eachImageModelData.ROI.Size),
                            InfoROIAlreadySet = true,
                            ImageSize = new Size(eachImageModelData.ImageWidth, eachImageModelData.ImageHeight)
                        };

                        // Same size check as the Third layout, on the Rect built from ROI: an ROI
                        // at (0,0) sized to the image leaves RoiApplied unchanged.
                        if ((tmpImageInfoModel.InfoROIData.Width - tmpImageInfoModel.InfoROIData.X) != tmpImageInfoModel.ImageSize.Width ||
                            (tmpImageInfoModel.InfoROIData.Height - tmpImageInfoModel.InfoROIData.Y) != tmpImageInfoModel.ImageSize.Height)
                        {
                            RoiApplied = true;
                        }

                        // Train, Validation and Test become "1", "2" and "3", and None becomes an
                        // empty string.
                        switch (eachImageModelData.ImageUseType)
                        {
                            case ImageUseType.Train:
                                {
                                    tmpImageInfoModel.Set = "1";
                                    break;
                                }
                            case ImageUseType.Validation:
                                {
                                    tmpImageInfoModel.Set = "2";
                                    break;
                                }
                            case ImageUseType.Test:
                                {
                                    tmpImageInfoModel.Set = "3";
                                    break;
                                }
                            case ImageUseType.None:
                                {
                                    tmpImageInfoModel.Set = "";
                                    break;
                                }
                            // Any other ImageUseType leaves Set at its default value.
                            default:
                                break;
                        }

                        result.Add(tmpImageInfoModel);
                    }

                    return result;
                }
            }
            catch (Exception e)
            {
                throw new Exception("RalbeLor CreateSecondVersionImageData Failed " + e.Message);
            }
        }

        /// <summary>
        /// Builds the image list for _version on the first call and returns the cached _images
        /// afterwards; unsupported versions get null and fill no cache.
        /// </summary>
        public List<IImageInfo> GetImageInfo()
        {
            switch (_version)
            {
                case TalmeVoVersion.Second:
                    {
                        // If a build throws, _images stays null, so the next call tries the build
                        // again.
                        if (_images == null)
                        {
                            _images = CreateSecondVersionImageData();
                            return _images;
                        }
                        return _images;
                    }
                case TalmeVoVersion.Third:
                    {
                        if (_images == null)
                        {
                            // The Third layout reads its images* files from the "data" folder
                            // beside the project file.
                            _images = CreateThirdVersionImageData(new DirectoryInfo(Path.Combine(Path.GetDirectoryName(_projectFullPath), "data")));
                            return _images;
                        }
                        return _images;
                    }
                case TalmeVoVersion.NotSupported:
                    {
                        return null;
                    }
                default: return null;
            }
        }
        #endregion
    }
}
