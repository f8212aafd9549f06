/*
 * Contract for the rename step's settings: matching flags, a match string, an IsCoverWrite flag, a
 * regular-expression string and an observable list of rule strings, with Clone returning
 * Model.RenameImagesParam.
 */
using System.Collections.ObjectModel;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IRenameImagesParam
    {
        bool IsRegularExpression { get; set; }
        bool IsSequence { get; set; }
        bool IsAte { get; set; }
        string Match { get; set; }
        bool IsCoverWrite { get; set; }
        string RegularExpression { get; set; }
        ObservableCollection<string> Rule { get; set; }

        Model.RenameImagesParam Clone();
    }
}
