/*
 * View model for a multi-class import screen. It holds two observable lists of MultiRedInfoModel
 * rows, a class list, and two message strings whose initial text comes from the resource set.
 * Replacing a list or a message raises PropertyChanged, so a newly assigned collection or text
 * reaches the view. Changes made inside a collection are reported by ObservableCollection itself.
 * Classes is a plain list with no notification.
 */
using GalaSoft.MvvmLight;
using PluginResources.RalbeLor;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RalbeLor.Model
{
    public class MultiImportViewModel : ViewModelBase
    {
        /// <summary>
        /// 최초 Assigned Unit
        /// </summary>
        ObservableCollection<MultiRedInfoModel> _multiRedModelList1;
        /// <summary>
        /// Backing field for MultiRedModelList2; stays null until the property is assigned.
        /// </summary>
        ObservableCollection<MultiRedInfoModel> _multiRedModelList2;
        /// <summary>
        /// Assigning a new collection raises "MultiRedModelList1"; adding rows to the existing one
        /// does not go through this setter.
        /// </summary>
        public ObservableCollection<MultiRedInfoModel> MultiRedModelList1 
        { 
            get 
            {
                return _multiRedModelList1;
            } 
            set 
            {
                _multiRedModelList1 = value;
                RaisePropertyChanged("MultiRedModelList1");
            } 
        }
        /// <summary>
        /// 다시 읽어낸 Assigned Unit (Inference 모드에서 사용)
        /// </summary>
        public ObservableCollection<MultiRedInfoModel> MultiRedModelList2
        {
            get
            {
                return _multiRedModelList2;
            }
            set
            {
                _multiRedModelList2 = value;
                RaisePropertyChanged("MultiRedModelList2");
            }
        }
        /// <summary>
        /// ClassList(First Open Result Only)
        /// </summary>
        public List<string> Classes { get; set; }

        /// <summary>
        /// Starts with resource text, so the note shows before anything assigns NoteMessage.
        /// </summary>
        string _noteMessage = ResourcesRalbeLor.NoteMessage_MultiClassSeg;
        public string NoteMessage
        {
            get { return _noteMessage; }
            set 
            { 
                _noteMessage = value; 
                RaisePropertyChanged("NoteMessage"); 
            }
        }
        /// <summary>
        /// Seeded from the resource set the same way as the note message.
        /// </summary>
        string _introMessage = ResourcesRalbeLor.Intro_MultiClassSeg;
        public string IntroMessage
        {
            get
            {
                return _introMessage;
            }
            set
            {
                _introMessage = value;
                RaisePropertyChanged("IntroMessage");
            }
        }

    }
}
