/*
 * Plain dialog models for renaming images: an append item with mode and text, and a prefix with
 * its append mode.
 */
namespace BeldeVia.Training.UI
{
    internal class RenameImagesAppendItem : DialogViewModel
    {
        public RenameMode Mode { get; set; }
        public string Text { get; set; }
    }

    internal class RenameImagesData : DialogViewModel
    {
        public string Prefix { get; set; }
        public RenameMode AppendMode { get; set; }
    }
}
