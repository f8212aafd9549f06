namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// One entry of a tool parameter mode list: the tool type it selects and the name shown for it.
    /// </summary>
    public class ToolTypeNameValueModel
    {
        public ToolTypeNameValueModel(ToolType value, string name)
        {
            Value = value;
            Name = name;
        }

        public ToolType Value { get; }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
