/*
 * Contract for a view listing one ITool's parameters, with expert mode.
 */
using BeldeVia;
using BeldeVia.Training;
using BeldeVia.Training.UI;

namespace BeldeVia.Training.UI
{
    public interface IToolParameterList
    {
        ITool Tool { get; set; }
        bool IsExpertMode { get; set; }
    }
}
