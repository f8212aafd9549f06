/*
 * Holds the settings for an add-images test step: a folder path, a list of chosen files, and two
 * flags recording which source is in use. Each setter stores the value and raises a change
 * notification on every assignment, with no equality check, so bound views refresh. Clone produces
 * a separate copy for queuing a step.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using BeldeVia.Training.GUI.Tests.Interface;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class AddImagesParam : GalaSoft.MvvmLight.ObservableObject, IAddImagesParam
    {
        #region Member Variables
        private string _imagesFolder;
        private bool _isUsingFiles;
        private bool _isUsingFolder;
        /// <summary>
        /// Filled by the image-file dialog in the scenario view model, which reuses this collection
        /// when present, clearing and refilling it.
        /// </summary>
        private ObservableCollection<string> _files;
        #endregion

        #region Properties
        [JsonProperty]
        public string ImagesFolder
        {
            get { return _imagesFolder; }
            set { _imagesFolder = value; RaisePropertyChanged("ImagesFolder"); }
        }
        [JsonProperty]
        public bool IsUsingFiles
        {
            get { return _isUsingFiles; }
            set { _isUsingFiles = value; RaisePropertyChanged("IsUsingFiles"); }
        }
        [JsonProperty]
        public bool IsUsingFolder
        {
            get { return _isUsingFolder; }
            set { _isUsingFolder = value; RaisePropertyChanged("IsUsingFolder"); }
        }
        [JsonProperty]
        public ObservableCollection<string> Files
        {
            get { return _files; }
            set { _files = value; RaisePropertyChanged("Files"); }
        }
        #endregion

        #region Method
        public AddImagesParam Clone()
        {
            // Copying into a new collection means adding or removing files in the copy leaves the
            // source list unchanged; a null Files becomes an empty collection, e.g. Files = null
            // clones to Files.Count == 0.
            ObservableCollection<string> tempCollection = new ObservableCollection<string>();

            if (this.Files != null)
            {
                foreach(var item in this.Files)
                {
                    tempCollection.Add(item);
                }
            }

            return new AddImagesParam
            {
                Files = tempCollection,
                ImagesFolder = this.ImagesFolder,
                IsUsingFiles = this.IsUsingFiles,
                IsUsingFolder = this.IsUsingFolder,
            };
        }
        #endregion

    }
}
