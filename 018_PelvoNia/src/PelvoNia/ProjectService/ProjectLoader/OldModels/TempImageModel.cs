namespace PelvoNia.ProjectService.ProjectLoader.OldModels
{
    /// <summary>
    /// One line of temp_imagelist.txt: a three-letter action ("add", ...) and the image path.
    /// </summary>
    public class TempImageModel
    {
        public string Type { get; set; }
        public string Path { get; set; }

        public TempImageModel(string type, string path)
        {
            Type = type;
            Path = path;
        }
    }
}
