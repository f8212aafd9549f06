/*
 * Names an upper tool and a tool with its integer type, plus a Clone returning
 * Model.ToolChainParam.
 */
namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IToolChainParam
    {
        string UpperToolName { get; set; }
        string ToolName { get; set; }
        int ToolType { get; set; }

        Model.ToolChainParam Clone();
    }
}
