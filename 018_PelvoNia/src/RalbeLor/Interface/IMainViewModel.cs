/*
 * Declares the migration view model: a running visibility, a completion flag, the model list and
 * the IMigration it uses, plus calls to initialize, confirm, check and cancel.
 */
using System.Collections.ObjectModel;
using System.Windows;
using BeldeVia.Training;

namespace RalbeLor.Interface
{
    public interface IMainViewModel
    {
        Visibility Running { get; set; }
        bool IsCompleted { get; set; }
        ObservableCollection<IHighDetailModel> SuaModelList { get; set; }
        IMigration Migration { get; }

        void InitData();
        void OnOk();
        void CheckData();
        bool CancelTask();
        /// <summary>
        /// AddStream needs an IWorkspace, which AddWorkspace returns, so a workspace is created
        /// before its streams.
        /// </summary>
        IStream AddStream(IWorkspace workspace, string name);
        IWorkspace AddWorkspace(string name);
    }
}
