/*
 * Property holders for a rename-images dialog: prompt, prefix and RenameMode, plus text-and-mode
 * items.
 */
using System;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
  class RenameImagesAppendItem : DialogViewModel
  {
    public RenameMode Mode { get; set; }
    public String Text { get; set; }
  }

  class RenameImagesData : DialogViewModel
  {
    public string Prompt { get; set; }
    public String Prefix { get; set; }
    public RenameMode AppendMode { get; set; }
  }
}
