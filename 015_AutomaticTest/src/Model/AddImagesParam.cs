/*
 * Holds the settings for adding images as bindable, JSON-serializable state: a folder path, a list
 * of file paths, and two flags that record which of the two sources is in use. Each setter stores
 * the value and then raises PropertyChanged, with no equality check, so assigning the same value
 * still notifies bindings. Nothing keeps the two flags exclusive; both can be true or both false.
 * Clone gives a copy whose file list is a separate collection.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace AutomaticTest.Model
{
    public class AddImagesParam : ObservableObject, IAddImagesParam
    {
        private string _imagesFolder;
        private bool _isUsingFiles;
        private bool _isUsingFolder;
        /// <summary>
        /// Replacing Files raises PropertyChanged, but adding or removing items raises only the
        /// collection's own CollectionChanged event.
        /// </summary>
        private ObservableCollection<string> _files;

        [JsonProperty]
        public string ImagesFolder
        {
            get
            {
                return _imagesFolder;
            }

            set
            {
                _imagesFolder = value;
                RaisePropertyChanged(nameof(ImagesFolder));
            }
        }

        [JsonProperty]
        public bool IsUsingFiles
        {
            get
            {
                return _isUsingFiles;
            }

            set
            {
                _isUsingFiles = value;
                RaisePropertyChanged(nameof(IsUsingFiles));
            }
        }

        [JsonProperty]
        public bool IsUsingFolder
        {
            get
            {
                return _isUsingFolder;
            }

            set
            {
                _isUsingFolder = value;
                RaisePropertyChanged(nameof(IsUsingFolder));
            }
        }

        [JsonProperty]
        public ObservableCollection<string> Files
        {
            get
            {
                return _files;
            }

            set
            {
                _files = value;
                RaisePropertyChanged(nameof(Files));
            }
        }

        public AddImagesParam Clone()
        {
            // Items are copied into a fresh collection so the clone and the original can be edited
            // independently; a null Files yields an empty list in the clone, not null.
            ObservableCollection<string> filesClone = new ObservableCollection<string>();
            if (Files != null)
            {
                foreach (var item in Files)
                {
                    filesClone.Add(item);
                }
            }

            return new AddImagesParam()
            {
                Files = filesClone,
                ImagesFolder = ImagesFolder,
                IsUsingFiles = IsUsingFiles,
                IsUsingFolder = IsUsingFolder,
            };
        }
    }
}
