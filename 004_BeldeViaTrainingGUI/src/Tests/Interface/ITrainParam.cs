/*
 * Declares training options: wait flags with a wait time, source flags with a double ratio, names
 * of sets to add, remove or change, three view-scope flags, a set colour and an observable
 * SetList, plus a Clone returning Model.TrainParam.
 */
using BeldeVia.Training.GUI.Tests.Model;
using System.Collections.ObjectModel;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface ITrainParam
    {
        bool IsCompletedTrain { get; set; }
        bool IsWaitMinutesTrain { get; set; }
        int WaitTime { get; set; }

        bool IsFromAll { get; set; }
        bool IsFromSets { get; set; }
        double Ratio { get; set; }
        string AddedSetName { get; set; }
        string RemovedSetName { get; set; }
        string ChangedSetName { get; set; }

        bool IsCurrentView { get; set; }
        bool IsMultiViews { get; set; }
        bool IsAllViews { get; set; }

        string SetColor { get; set; }

        ObservableCollection<SetInfo> SetList { get; set; }

        Model.TrainParam Clone();
    }
}
