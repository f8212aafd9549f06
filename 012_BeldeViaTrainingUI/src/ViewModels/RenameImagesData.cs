/*
 * Dialog state for renaming images: a prompt, a prefix and a rename mode, plus an internal pair of
 * mode and text.
 */
using BeldeVia.UI;


namespace BeldeVia.Training.UI.ViewModels
{
    internal class RenameImagesAppendItem : DialogViewModel
    {

        public RenameMode Mode { get; set; }

        public string Text { get; set; }
    }

    public class RenameImagesData : DialogViewModel
    {
        public string Prompt { get; set; }

        public string Prefix { get; set; }

        public RenameMode AppendMode { get; set; }
    }
}
