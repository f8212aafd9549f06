/*
 * Reads the project-info section of an old project file. It streams the JSON tokens from
 * ProjectFullPath until the first property, at any nesting depth, whose upper-cased name equals
 * "PROJECTINFO", and deserializes that property's value. LoadOldProjectInfo returns null when the
 * file cannot be read or parsed, or when no such property exists.
 */
using Newtonsoft.Json;
using PelvoNia.ProjectService.ProjectLoader.OldModels.ProjectModels;
using System;
using System.IO;

namespace PelvoNia.ProjectService.ProjectLoader.Loader
{
    public class OldProjectLoader : IOldProjectLoader
    {
        #region fields

        private const string OLD_PROJECT_INFO_JSON_PROPERTY = "PROJECTINFO";
        public string ProjectFullPath { get; set; }

        #endregion

        #region constructor

        public OldProjectLoader(string projectFullPath)
        {
            ProjectFullPath = projectFullPath;
        }

        #endregion

        #region public methods
        public ProjectInfoModel LoadOldProjectInfo()
        {
            try
            {
                return ParseProjectInfoJson();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }
        #endregion

        #region private methods
        private ProjectInfoModel ParseProjectInfoJson()
        {
            ProjectInfoModel projectInfo = null;
            using (StreamReader sr = new StreamReader(ProjectFullPath))
            using (JsonReader reader = new JsonTextReader(sr))
            {
                while (reader.Read())
                {
                    if (reader.TokenType.Equals(JsonToken.PropertyName) && reader.Value != null &&
                        reader.Value.ToString().ToUpper().Equals(OLD_PROJECT_INFO_JSON_PROPERTY))
                    {
                        var ser = new JsonSerializer();
                        // Moves from the property name to its value token; the serializer then
                        // consumes that value only, so the rest of the file is never read.
                        var result = reader.Read();
                        if (!result)
                            break;

                        projectInfo = ser.Deserialize<ProjectInfoModel>(reader);
                        break;
                    }
                }
            }

            return projectInfo;
        }
        #endregion
    }
}
