/*
 * Declares one model row in the view model's model list. It holds a check flag, creation, train,
 * train time and loss values as strings, an import flag, the model name, class weights keyed by
 * string, a capacity string and a contextual flag.
 */
using System.Collections.Generic;
using System.Windows;

namespace RalbeLor.Interface
{
    public interface IHighDetailModel
    {
        int Num { get; set; }
        bool IsChecked { get; set; }
        string CreationTime { get; set; }
        string Train { get; set; }
        string TrainTime { get; set; }
        string Loss { get; set; }

        bool Imported { get; set; }

        string ModelName { get; set; }
        Dictionary<string, double> ClassWeights { get; set; }
        string ModelCapacity { get; set; }
        bool IsContextual { get; set; }
    }
}
