/*
 * Contract for the label view step's settings: a tag name, a regular-expression string and seven
 * boolean flags, with Clone returning a concrete LabelViewParam copy.
 */
using Newtonsoft.Json;
using BeldeVia.Training.GUI.Tests.Model;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface ILabelViewParam
    {
        bool IsList { get; set; }
        bool IsSelected { get; set; }
        string TagName { get; set; }
        string RegularExpression { get; set; }
        bool IsTag { get; set; }
        bool IsRegularExpression { get; set; }
        bool IsGood { get; set; }
        bool IsBad { get; set; }
        bool IsCancel { get; set; }

        LabelViewParam Clone();
    }
}
