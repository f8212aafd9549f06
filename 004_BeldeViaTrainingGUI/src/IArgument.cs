namespace BeldeVia.Training.GUI
{
    /// <summary>
    /// The editable value of a startup option: Save takes the current state as the baseline and
    /// Revert goes back to it.
    /// </summary>
    public interface IArgument
    {
        void Save();
        void Revert();
    }

    /// <summary>
    /// Which control edits an option's argument; ArgumentUIControls.xaml holds one template each.
    /// </summary>
    public enum ArgumentType
    {
        Normal,
        ComboBox,
        TextBox,
        Both,
        LabelTextBoxButton
    }

    /// <summary>
    /// Shows a message to the user (DefaultDisplay: a message box).
    /// </summary>
    public interface IDisplay
    {
        void ShowMessage(string message);
    }
}
