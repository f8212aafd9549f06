/*
 * Provides the editing logic for region and mask annotation of training views, plus a flood-fill
 * helper that turns a click into a mask. The region editor keeps an observable list of colored
 * classes loaded from the tool database summary. It keeps that list in step with the database's
 * rename and recolor events, and it reads and writes one region bitmap per view and class. The
 * mask editor reads and writes one mask per view and can copy it to the tool's region of interest.
 * FloodFill holds state between calls: set Source, then Drawing, then call Fill, because Fill uses
 * the blurred image, drawn mask and scale those setters leave behind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using BeldeVia.Training.UI.Annotations;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;
using BeldeVia.UI.Win;
using System.Xml;
using System.Collections.ObjectModel;
using BeldeVia.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BeldeVia.Media.Utils;
using System.Drawing.Imaging;
using AForge.Imaging;
using AForge.Imaging.Filters;
using System.Windows.Interactivity;
using System.Reflection;
using BeldeVia.Common.Utilities;

namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// Edits the region bitmap of the current view for one selected class at a time, and manages
    /// the class list by adding, renaming, recoloring, removing and merging classes through the
    /// tool.
    /// </summary>
    public class RegionEditorViewModel : BitmapEditorViewModel
    {
        /// <summary>
        /// NotifyClassNameShouldBeModified sets this to true and then straight back to false.
        /// </summary>
        private bool _shouldConfirmCurrentClassName;

        private ColoredClass _selectedClass;

        #region Constructors

        /// <summary>
        /// Commands that touch class data are disabled while the tool is busy, and remove and merge
        /// also need at least two classes. By the end of the constructor KnownClasses holds at
        /// least one class and the first one is selected, so SelectedClass is set before any
        /// database or status handler is attached.
        /// </summary>
        public RegionEditorViewModel(RedToolViewerViewModel parent)
            : base(parent)
        {
            ChangeClassColorCommand = new RelayCommand(ChangeSelectedClassColor, () => { return !Tool.Status.IsBusy; });
            AddNewClassCommand = new RelayCommand(AddNewClass, () => { return true; });
            EditClassNameCommand = new RelayCommand(NotifyClassNameShouldBeModified, () => { return !Tool.Status.IsBusy; });
            RemoveClassCommand = new RelayCommand(RemoveSelectedClass, () => { return CanExecuteCommandsRequiringMultipleClasses() && !Tool.Status.IsBusy; });
            MergeClassesCommand = new RelayCommand(MergeClasses, () => { return CanExecuteCommandsRequiringMultipleClasses() && !Tool.Status.IsBusy; });

            // Initialize the known classes.
            KnownClasses = new ObservableCollection<ColoredClass>();
            // Each region element in the summary becomes one class, in document order, and a
            // missing color attribute falls back to red.
            foreach (XmlElement summaryElement in Tool.Database.Summary("").SelectNodes("//region_metrics/region").Cast<XmlElement>())
            {
                string className = summaryElement.GetAttribute("name");
                string classColor = summaryElement.HasAttribute("color") ? summaryElement.GetAttribute("color") : DefaultColor;
                ColoredClass coloredClass = new ColoredClass(Tool, className, classColor);
                KnownClasses.Add(coloredClass);
            }
            // With an empty summary, AddNewClass creates a default class, so the First() call
            // below cannot throw.
            ColoredClass knownRegionExists = KnownClasses.FirstOrDefault();
            if (knownRegionExists == null)
            {
                // If there was no suggested class, add one.
                AddNewClass();
            }

            SelectedClass = KnownClasses.First();

            // Update ClassName in the list if it's changed on the tool.
            Tool.Database.ClassNameChanged += DatabaseOnClassNameChanged;

            // Update color in the list if it's changed on the tool.
            Tool.Database.ClassColorChanged += DatabaseOnClassColorChanged;

            Tool.Status.PropertyChanged += ToolStatusOnPropertyChanged;
        }

        /// <summary>
        /// Detaches the three handlers attached in the constructor; otherwise the database and
        /// status objects keep referencing this view model and keep calling into it.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            Tool.Database.ClassNameChanged -= DatabaseOnClassNameChanged;
            Tool.Database.ClassColorChanged -= DatabaseOnClassColorChanged;
            Tool.Status.PropertyChanged -= ToolStatusOnPropertyChanged;
        }

        /// <summary>
        /// Mirrors a database rename into the matching ColoredClass and keeps its color. Renames of
        /// classes that are not listed are ignored, identical names return early, and a rename onto
        /// another listed name throws.
        /// </summary>
        private void DatabaseOnClassNameChanged(ClassNameChangedEventArgs changes)
        {
            if (changes.OldClassName == changes.NewClassName)
                return;

            ColoredClass existingClassWithOldName = KnownClasses.FirstOrDefault(knownClass => knownClass.ClassName == changes.OldClassName);
            ColoredClass existingClassWithNewName = KnownClasses.FirstOrDefault(knownClass => knownClass.ClassName == changes.NewClassName);

            if (existingClassWithOldName != null)
            {
                // Renaming a class to an existing name - this is done via MergeClass().
                if (existingClassWithNewName != null)
                    throw new InvalidOperationException("Classes must be merged through the region editor.");

                // Renaming a class to a new name - update the name, keep the color.
                existingClassWithOldName.ClassName = changes.NewClassName;
            }
        }

        /// <summary>
        /// Copies a database color change into the listed class and, if that class is selected,
        /// into the editor's drawing color. Unknown class names and unchanged colors do nothing.
        /// </summary>
        private void DatabaseOnClassColorChanged(ClassColorChangedEventArgs changes)
        {
            ColoredClass classToModify = KnownClasses.FirstOrDefault(knownClass => knownClass.ClassName == changes.ClassName);

            if (classToModify != null && classToModify.Color != changes.NewClassColor)
            {
                classToModify.Color = changes.NewClassColor;
                if (classToModify == SelectedClass)
                    Color = (Color)ColorConverter.ConvertFromString(classToModify.Color ?? DefaultColor);
            }
        }

        /// <summary>
        /// Only IsBusy is handled. When the tool becomes busy, ClassName is raised again on the
        /// selected class so bindings reread it. On both transitions the four busy-gated commands
        /// requery CanExecute. AddNewClassCommand is not refreshed because it can always run.
        /// </summary>
        private void ToolStatusOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Tool.Status.IsBusy))
            {
                if (Tool.Status.IsBusy)
                {
                    SelectedClass.RaisePropertyChanged(nameof(SelectedClass.ClassName));
                }

                EditClassNameCommand.RaiseCanExecuteChanged(true);
                RemoveClassCommand.RaiseCanExecuteChanged(true);
                MergeClassesCommand.RaiseCanExecuteChanged(true);
                ChangeClassColorCommand.RaiseCanExecuteChanged(true);
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Base name for new classes: "deviation" in Novelty mode and "defect" in every other mode.
        /// </summary>
        internal string DefaultDefectName => Tool.Parameters.Mode == RedMode.Novelty ? "deviation" : "defect";

        internal static string DefaultColor => Colors.Red.ToString();

        public override string Name { get { return Properties.Resources.Region; } }

        public bool ShouldConfirmCurrentClassName
        {
            get { return _shouldConfirmCurrentClassName; }
            set { Set(ref _shouldConfirmCurrentClassName, value, false); }
        }

        public ObservableCollection<ColoredClass> KnownClasses { get; }

        public ColoredClass SelectedClass
        {
            get { return _selectedClass; }
            set
            {
                // Before switching, unsaved edits on the current view can be applied to the
                // outgoing class; answering No discards nothing and just proceeds. The question is
                // asked even when the same class is assigned again.
                if (ViewKey != null && ChangedSinceRender)
                {
                    MessageBoxResult result = ToolViewerViewModel.UIView.ShowMessageBox(Properties.Resources.ApplyChangesToView, Properties.Resources.ChangeView, MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                        Apply.Execute(null);
                }
                // Only a real change updates the brush color and loads the new class's stored
                // region bitmap for the current view, shown as an opacity mask over the full view
                // size.
                if (Set(ref _selectedClass, value))
                {
                    Color = (Color)ColorConverter.ConvertFromString(SelectedClass.Color ?? DefaultColor);

                    if (ViewKey != null)
                    {
                        using (var image = Tool.Database.GetRegionsImage(ViewKey, SelectedClass.ClassName))
                        {
                            Add(new ImageDrawing(image.BitmapSource().ToOpacityMask(), new Rect(ViewSize)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The base tool cast with as, so this is null for a tool that does not implement IRedTool.
        /// </summary>
        public IRedTool Tool => base.Tool as IRedTool;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Changing the view also loads the selected class's stored region bitmap for the new view;
        /// a null key loads nothing.
        /// </summary>
        public override ViewKey ViewKey
        {
            get { return base.ViewKey; }
            set
            {
                base.ViewKey = value;
                if (ViewKey != null)
                {
                    using (var image = Tool.Database.GetRegionsImage(ViewKey, SelectedClass.ClassName))
                    {
                        Add(new ImageDrawing(image.BitmapSource().ToOpacityMask(), new Rect(ViewSize)));
                    }
                }
            }
        }

        /// <summary>
        /// Each read builds a new command. It stores the rendered drawing as the selected class's
        /// region bitmap for this view, then reloads that bitmap so the editor shows exactly what
        /// was saved.
        /// </summary>
        public override IRelayCommand Apply
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Tool.Database.SetRegionsImage(ViewKey, SelectedClass.ClassName, Render());
                    ClearLegacy();

                    using (var image = Tool.Database.GetRegionsImage(ViewKey, SelectedClass.ClassName))
                    {
                        Add(new ImageDrawing(image.BitmapSource().ToOpacityMask(), new Rect(ViewSize)));
                    }
                });
            }
        }
        public IRelayCommand ChangeClassColorCommand { get; }
        /// <summary>
        /// Opens the color dialog preset with the current drawing color. On OK both the editor
        /// color and the selected class's color string change; a cancelled or closed dialog changes
        /// nothing.
        /// </summary>
        private void ChangeSelectedClassColor()
        {
            var viewModel = new ChooseColorData { Color = Color };
            var service = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
            service.Title = Properties.Resources.ChooseRegionColor;
            service.DataContext = viewModel;
            var ok = service.ShowDialog();

            // Show the color selection dialog.
            if (ok != null && ok.Value)
            {
                // Set the code color to the user selection
                Color = viewModel.Color.Value;

                // Set the current class color to the user selection and notify Tool
                SelectedClass.Color = viewModel.Color.ToString();
            }
        }

        public IRelayCommand AddNewClassCommand { get; }
        /// <summary>
        /// Creates a uniquely named class with the default color, selects it, requests a name edit,
        /// then refreshes remove and merge, which may have just become executable.
        /// </summary>
        private void AddNewClass()
        {
            int newClassID = 0;

            string newClassName = DefaultDefectName;
            // ToDictionary throws if two listed classes share a name.
            var knownClasses = KnownClasses.ToDictionary(knownClass => knownClass.ClassName, knownClass => knownClass.Color);
            // Example: with "defect" and "defect 1" listed, the loop tries "defect", then "defect
            // 1", and settles on "defect 2".
            while (knownClasses.ContainsKey(newClassName))
                newClassName = $"{DefaultDefectName} {++newClassID}";

            ColoredClass newClass = new ColoredClass(Tool, newClassName, DefaultColor);
            KnownClasses.Add(newClass);

            // Select.
            SelectedClass = newClass;

            // Edit new class name.
            NotifyClassNameShouldBeModified();

            RemoveClassCommand.RaiseCanExecuteChanged(true);
            MergeClassesCommand.RaiseCanExecuteChanged(true);
        }

        public IRelayCommand EditClassNameCommand { get; }
        /// <summary>
        /// Set reports only real changes, so going back to false lets the next request again change
        /// the value from false to true and be seen by whatever observes the property.
        /// </summary>
        private void NotifyClassNameShouldBeModified()
        {
            ShouldConfirmCurrentClassName = true;
            ShouldConfirmCurrentClassName = false;
        }

        public IRelayCommand RemoveClassCommand { get; }
        /// <summary>
        /// After confirmation, the current view's mask for this class is emptied and stored. The
        /// class is then removed from the tool and the database is updated while change signals are
        /// deferred. Answering No changes nothing.
        /// </summary>
        private void RemoveSelectedClass()
        {
            ColoredClass classToRemove = SelectedClass;

            MessageBoxResult result = ToolViewerViewModel.UIView.ShowMessageBox(string.Format(Properties.Resources.RemoveClassFromTool, classToRemove.ClassName), Properties.Resources.RemoveClass, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                Clear.Execute(null); // Discard unsaved mask.
                Apply.Execute(null); // Make sure the mask is removed.

                using (Tool.Database.DeferChangedSignal())
                {
                    Tool.RemoveClass(classToRemove.ClassName);
                    Tool.Database.Update("view_index > -1", true, true);
                }

                // The command is enabled only with more than one class, so First finds another
                // class. Selecting it before the removal keeps SelectedClass pointing at a listed
                // class.
                SelectedClass = KnownClasses.First(knownClass => knownClass != classToRemove);
                KnownClasses.Remove(classToRemove);
                
                RemoveClassCommand.RaiseCanExecuteChanged(true);
                MergeClassesCommand.RaiseCanExecuteChanged(true);
            }
        }

        /// <summary>
        /// Shared CanExecute condition for remove and merge: both leave a different class selected,
        /// so at least two must exist.
        /// </summary>
        private bool CanExecuteCommandsRequiringMultipleClasses()
        {
            return KnownClasses.Count > 1;
        }

        public IRelayCommand MergeClassesCommand { get; }
        /// <summary>
        /// Merges the selected class into another class chosen from a fixed list. Unsaved edits on
        /// the view must be applied first; answering No cancels the whole merge.
        /// </summary>
        private void MergeClasses()
        {
            bool userCancel = false;

            if (ViewKey != null && ChangedSinceRender)
            {
                MessageBoxResult result = ToolViewerViewModel.UIView.ShowMessageBox(Properties.Resources.ApplyChangesToView, Properties.Resources.ChangeView, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                    Apply.Execute(null);
                else
                    userCancel = true;
            }

            if (!userCancel)
            {
                // Selection wasn't cancelled due to some reason - continue.
                QueryNameDataWithChoice targetClassSelection = new QueryNameDataWithChoice
                {
                    Choices = KnownClasses.Where(knownClass => knownClass != SelectedClass).Select(knownClass => knownClass.ClassName).ToList()
                };
                // Choices holds every other class and is not empty because merging needs two
                // classes. The first choice is preselected, and the list is not editable, so only
                // listed names come back.
                targetClassSelection.Name = targetClassSelection.Choices.First();
                targetClassSelection.Prompt = string.Format(Properties.Resources.SelectAClassToMergeInto, SelectedClass.ClassName);
                targetClassSelection.Editable = false;

                var service = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
                service.Title = Properties.Resources.MergeClasses;
                service.DataContext = targetClassSelection;
                var ok = service.ShowDialog();

                // Show the class selection dialog.
                if (ok != null && ok.Value)
                {
                    ColoredClass classA = SelectedClass;
                    // Single throws if no class, or more than one class, has the chosen name.
                    ColoredClass classB = KnownClasses.Single(knownClass => knownClass.ClassName == targetClassSelection.Name);

                    // The merge is carried out by renaming the selected class to the target's name
                    // while change signals are deferred; Tool.Wait() runs before the target's
                    // color is copied over.
                    using (Tool.Database.DeferChangedSignal())
                    {
                        classA.ClassName = classB.ClassName;
                        Tool.Wait();
                        classA.Color = classB.Color;
                    }

                    // The target is selected before the merged class is removed, so SelectedClass
                    // stays in the list.
                    SelectedClass = classB;
                    KnownClasses.Remove(classA);

                    RemoveClassCommand.RaiseCanExecuteChanged(true);
                    MergeClassesCommand.RaiseCanExecuteChanged(true);
                }
            }
        }

        #endregion Methods
    }

    /// <summary>
    /// Edits one mask per view, drawn in orange red.
    /// </summary>
    public class MaskEditorViewModel : BitmapEditorViewModel
    {
        #region Constructors

        public MaskEditorViewModel(ToolViewerViewModel parent)
            : base(parent)
        {
            Color = Colors.OrangeRed;
        }

        #endregion Constructors

        #region Properties

        public override string Name { get { return Properties.Resources.Mask; } }

        /// <summary>
        /// Loads the stored mask of the new view; when none is stored, an empty drawing is added
        /// instead.
        /// </summary>
        public override ViewKey ViewKey
        {
            get { return base.ViewKey; }
            set
            {
                base.ViewKey = value;
                if (ViewKey != null)
                {
                    var viewMask = Tool.Database.GetViewMask(ViewKey);
                    if (viewMask == null)
                    {
                        Add(new ImageDrawing());
                        return;
                    }

                    Add(new ImageDrawing(viewMask.BitmapSource().ToOpacityMask(), new Rect(ViewSize)));
                }
            }
        }

        /// <summary>
        /// Saves the rendered mask under the current view's filter string, then asks whether to
        /// copy the view's mask to the tool's region of interest as well. The command is disabled
        /// while the tool is busy.
        /// </summary>
        public override IRelayCommand Apply
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Tool.Database.SetViewMask(ViewKey.ToFilterString(), Render());
                    
                    if (ToolViewerViewModel.UIView.ShowMessageBox(Properties.Resources.ApplyThisMaskAlsoToTheToolAndAllViews, Properties.Resources.ApplyMask, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // Store the mask as the tool mask.
                        Tool.Database.Tool.RegionOfInterest.Mask = ToolViewerViewModel.View.Mask;
                    }
                }, () => { return !Tool.Status.IsBusy; });
            }
        }

        #endregion Properties
    }

    /// <summary>
    /// Computes a flood-fill mask on a blurred 8-bit copy of an image, seeded at a clicked point
    /// and bounded by a drawn area.
    /// </summary>
    internal class FloodFill
    {
        private BitmapSource originalSource;
        /// <summary>
        /// Blurred working copy with 8 bits per channel that Fill compares against.
        /// </summary>
        private WriteableBitmap sourceImage;
        /// <summary>
        /// Opaque pixels of the last Drawing, marked and eroded; each Fill starts from a copy.
        /// </summary>
        private WriteableBitmap currentMask;
        /// <summary>
        /// Image pixels per drawing unit on each axis.
        /// </summary>
        private Point scale;
        /// <summary>
        /// Channel count for the working copy's pixel format; any unlisted format throws
        /// NotSupportedException. It sets the byte step in Fill and the AForge pixel format.
        /// </summary>
        private int Channels
        {
            get
            {
                if (sourceImage.Format == PixelFormats.Gray8 ||
                    sourceImage.Format == PixelFormats.Indexed8 ||
                    sourceImage.Format == PixelFormats.Gray16)
                {
                    return 1;
                }
                else if (sourceImage.Format == PixelFormats.Rgb24 ||
                    sourceImage.Format == PixelFormats.Bgr24 ||
                    sourceImage.Format == PixelFormats.Rgb48)
                {
                    return 3;
                }
                else if (sourceImage.Format == PixelFormats.Bgr32 ||
                    sourceImage.Format == PixelFormats.Bgra32 ||
                    sourceImage.Format == PixelFormats.Pbgra32 ||
                    sourceImage.Format == PixelFormats.Rgba64)
                {
                    return 4;
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
        }
        public BitmapSource Source
        {
            get { return originalSource; }
            set
            {
                if (originalSource == value)
                    return;

                originalSource = value;
                sourceImage = new WriteableBitmap(value);

                // Formats with 16 bits per channel are reduced to 8 bits. For example, Rgb48 gives
                // 48 / 3 = 16 and becomes Rgb24, while Bgr32 gives 32 / 4 = 8 and is kept.
                if (originalSource.Format.BitsPerPixel / Channels == 16)
                {
                    System.Windows.Media.PixelFormat tempFormat = PixelFormats.Default;
                    if (sourceImage.Format == PixelFormats.Gray16)
                        tempFormat = PixelFormats.Gray8;
                    else if (sourceImage.Format == PixelFormats.Rgb48)
                        tempFormat = PixelFormats.Rgb24;
                    else if (sourceImage.Format == PixelFormats.Rgba64)
                        tempFormat = PixelFormats.Bgra32;
                    else
                        throw new NotSupportedException();
                    WriteableBitmap newImg = new WriteableBitmap(sourceImage.PixelWidth,
                        sourceImage.PixelHeight,
                        sourceImage.DpiX, sourceImage.DpiY,
                        tempFormat, null);

                    sourceImage.Lock();
                    newImg.Lock();

                    unsafe
                    {
                        // Bytes of pixel data per source row, at two per sample; a Gray16 row 100
                        // pixels wide has 200 bytes, and 100 of them are written.
                        int rowBytes = 2 * Channels * sourceImage.PixelWidth;
                        for (int row = 0; row < sourceImage.PixelHeight; ++row)
                        {
                            byte* ptrPixels = (byte*)sourceImage.BackBuffer + row * sourceImage.BackBufferStride;
                            byte* ptrNewPixels = (byte*)newImg.BackBuffer + row * newImg.BackBufferStride;
                            // Each row is walked separately so stride padding is skipped.
                            byte* ptrEnd = ptrPixels + rowBytes;
                            // Starting at the second byte of each sample and stepping by two
                            // copies only the high byte, so a sample of 0x1234, stored as 34 12,
                            // becomes 0x12.
                            ptrPixels++; // Skip LSB.
                            while (ptrPixels < ptrEnd)
                            {
                                *ptrNewPixels = *ptrPixels;
                                ptrPixels += 2;
                                ptrNewPixels++;
                            }
                        }
                    }

                    sourceImage.Unlock();
                    newImg.Unlock();

                    sourceImage = newImg;
                }

                // The blur runs directly on the locked back buffer, so the buffer stays locked
                // until the dirty rect is marked.
                System.Drawing.Imaging.PixelFormat format = Channels == 1 ? System.Drawing.Imaging.PixelFormat.Format8bppIndexed :
                    Channels == 3 ? System.Drawing.Imaging.PixelFormat.Format24bppRgb :
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb;

                sourceImage.Lock();

                var unmanagedImage = new UnmanagedImage(sourceImage.BackBuffer,
                    sourceImage.PixelWidth, sourceImage.PixelHeight,
                    sourceImage.BackBufferStride,
                    format);

                // Fill compares against these smoothed values; originalSource keeps the unblurred
                // image.
                var filter = new GaussianBlur();
                filter.ApplyInPlace(unmanagedImage);

                sourceImage.AddDirtyRect(new Int32Rect(0, 0, sourceImage.PixelWidth, sourceImage.PixelHeight));
                sourceImage.Unlock();
            }
        }

        /// <summary>
        /// Rasterizes the drawn rectangle at the working copy's pixel size and builds the barrier
        /// mask from it, so Source must be set first.
        /// </summary>
        public System.Windows.Shapes.Rectangle Drawing
        {
            set
            {
                // Render WPF Drawing to Bitmap
                RenderTargetBitmap bmp = new RenderTargetBitmap(sourceImage.PixelWidth, sourceImage.PixelHeight, 96, 96, PixelFormats.Default);
                bmp.Render(value);

                // Four bytes per pixel, with rows packed because the stride passed is width times
                // 4.
                byte[] pixelsC = new byte[bmp.PixelWidth * bmp.PixelHeight * 4];
                bmp.CopyPixels(pixelsC, bmp.PixelWidth * 4, 0);

                // Create new Wrtiable Bitmap for the mask.
                currentMask = new WriteableBitmap(sourceImage.PixelWidth, sourceImage.PixelHeight, 96, 96, PixelFormats.Gray8, BitmapPalettes.Gray256);
                currentMask.Lock();
                unsafe
                {
                    // Offset of the first pixel's alpha byte, advanced by four per pixel. Only
                    // fully opaque pixels become 1; partly covered edge pixels stay 0.
                    int read = 3;
                    byte* pixels = (byte*)currentMask.BackBuffer;
                    for (int row = 0; row < currentMask.PixelHeight; ++row)
                    {
                        for (int col = 0; col < currentMask.PixelWidth; ++col)
                        {
                            int alpha = pixelsC[read];
                            pixels[col] = (byte)(alpha == 255 ? 1 : 0);

                            read += 4;
                        }

                        // Advances by the mask's stride, which may exceed its width, while the
                        // rendered buffer is read without gaps.
                        pixels += currentMask.BackBufferStride;
                    }
                }

                System.Drawing.Imaging.PixelFormat format = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;

                var unmanagedImage = new UnmanagedImage(currentMask.BackBuffer,
                    currentMask.PixelWidth, currentMask.PixelHeight,
                    currentMask.BackBufferStride,
                    format);

                // Erosion shrinks the marked area before it is used as the starting mask.
                var filter = new BinaryErosion3x3();
                filter.ApplyInPlace(unmanagedImage);

                currentMask.AddDirtyRect(new Int32Rect(0, 0, currentMask.PixelWidth, currentMask.PixelHeight));
                currentMask.Unlock();

                // Example: a 1000-pixel-wide image in a 500-unit-wide rectangle gives scale.X = 2,
                // so a click at x = 100.4 becomes pixel 201 after rounding in Fill.
                scale.X = (double)sourceImage.PixelWidth / value.Width;
                scale.Y = (double)sourceImage.PixelHeight / value.Height;
            }
        }

        /// <summary>
        /// Grows a region breadth-first from start, accepting pixels whose first three channels (or
        /// single channel) each lie within threshold of the start pixel, and returns it as an
        /// opacity mask. Nonzero drawn pixels are never queued, so they stop the fill.
        /// </summary>
        public BitmapSource Fill(Point start, int threshold, bool close)
        { 
            // Use a minimal amount of fuzziness (arbitrary value).
            threshold = Math.Max(5, threshold);

            WriteableBitmap mask = new WriteableBitmap(currentMask);
            sourceImage.Lock();
            mask.Lock();
            unsafe
            {
                // Pointer to source (and default mask) image color values (R, G, B or grayscale values).
                byte* ptrSrcPixels = (byte*)sourceImage.BackBuffer;

                // mask starts as copy of drawn red pixels and expands.
                byte* ptrMaskPixels = (byte*)mask.BackBuffer;

                // For filling a 1 channel grayscale image or arbitrary number of channels
                int channels = Channels;

                // Mask values: 0 not yet seen, 1 drawn or already queued, 255 accepted. Marking a
                // neighbor as 1 when it is queued keeps it from being queued twice.
                Queue<IntPoint> pendingPixels = new Queue<IntPoint>();

                // Set the initial point.
                IntPoint node = new IntPoint
                {
                    x = (int)Math.Round(start.X * scale.X),
                    y = (int)Math.Round(start.Y * scale.Y)
                };
                // Source offsets step by the channel count per column; the Gray8 mask steps by one
                // byte.
                node.srcIndex = node.y * sourceImage.BackBufferStride + node.x * channels;
                node.dstIndex = node.y * mask.BackBufferStride + node.x;
                pendingPixels.Enqueue(node);

                // Store color values at this x, y.
                byte* start_position = ptrSrcPixels + node.srcIndex;
                byte[] minVal = new byte[channels];
                byte[] maxVal = new byte[channels];

                for (int i = 0; i < channels; ++i)
                {
                    // Per-channel range clamped to 0..255: a start value of 250 with threshold 10
                    // gives 240..255.
                    minVal[i] = (byte)Math.Max(0, start_position[i] - threshold);
                    maxVal[i] = (byte)Math.Min(255, start_position[i] + threshold);
                }

                // Only the first three channels are compared, so alpha plays no part.
                Func<int, bool> inThreshold = null;

                if (channels == 1)
                    inThreshold = idx =>
                        ptrSrcPixels[idx] >= minVal[0] && ptrSrcPixels[idx] <= maxVal[0];
                else if (channels == 2)
                    inThreshold = idx =>
                        ptrSrcPixels[idx] >= minVal[0] && ptrSrcPixels[idx] <= maxVal[0] &&
                        ptrSrcPixels[idx + 1] >= minVal[1] && ptrSrcPixels[idx + 1] <= maxVal[1];
                else if (channels >= 3)
                    inThreshold = idx =>
                        ptrSrcPixels[idx] >= minVal[0] && ptrSrcPixels[idx] <= maxVal[0] &&
                        ptrSrcPixels[idx + 1] >= minVal[1] && ptrSrcPixels[idx + 1] <= maxVal[1] &&
                        ptrSrcPixels[idx + 2] >= minVal[2] && ptrSrcPixels[idx + 2] <= maxVal[2];

                while (pendingPixels.Count > 0)
                {
                    IntPoint p = pendingPixels.Dequeue();

                    // A rejected pixel keeps its queued mark of 1, so no neighbor queues it again.
                    if (inThreshold(p.srcIndex))
                    {
                        ptrMaskPixels[p.dstIndex] = 255; // Set mask pixel to white

                        // A neighbor is queued only if it lies inside the image and is still 0.
                        if (p.y < sourceImage.PixelHeight - 1 && ptrMaskPixels[p.dstIndex + mask.BackBufferStride] == 0)
                        {
                            ptrMaskPixels[p.dstIndex + mask.BackBufferStride] = 1;

                            // IntPoint is a struct, so Enqueue stores a copy; p is moved to the
                            // neighbor, queued, then moved back.
                            p.y++;
                            p.srcIndex += sourceImage.BackBufferStride;
                            p.dstIndex += mask.BackBufferStride;
                            pendingPixels.Enqueue(p);

                            p.y--;
                            p.srcIndex -= sourceImage.BackBufferStride;
                            p.dstIndex -= mask.BackBufferStride;
                        }
                        if (p.y > 0 && ptrMaskPixels[p.dstIndex - mask.BackBufferStride] == 0)
                        {
                            ptrMaskPixels[p.dstIndex - mask.BackBufferStride] = 1;

                            p.y--;
                            p.srcIndex -= sourceImage.BackBufferStride;
                            p.dstIndex -= mask.BackBufferStride;
                            pendingPixels.Enqueue(p);

                            p.y++;
                            p.srcIndex += sourceImage.BackBufferStride;
                            p.dstIndex += mask.BackBufferStride;
                        }
                        if (p.x < sourceImage.PixelWidth - 1 && ptrMaskPixels[p.dstIndex + 1] == 0)
                        {
                            ptrMaskPixels[p.dstIndex + 1] = 1;

                            p.x++;
                            p.srcIndex += channels;
                            p.dstIndex++;
                            pendingPixels.Enqueue(p);

                            p.x--;
                            p.srcIndex -= channels;
                            p.dstIndex--;
                        }
                        // The last direction needs no restore because p is not used afterwards.
                        if (p.x > 0 && ptrMaskPixels[p.dstIndex - 1] == 0)
                        {
                            ptrMaskPixels[p.dstIndex - 1] = 1;

                            p.x--;
                            p.srcIndex -= channels;
                            p.dstIndex--;
                            pendingPixels.Enqueue(p);
                        }
                    }
                }

                // AForge Closing is a dilation followed by an erosion, applied in place while the
                // mask is still locked.
                if (close == true)
                {
                    UnmanagedImage binary_image = new UnmanagedImage(mask.BackBuffer, mask.PixelWidth, mask.PixelHeight, mask.BackBufferStride, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                    Closing close_filter = new Closing();
                    close_filter.ApplyInPlace(binary_image);
                }
            }
            mask.AddDirtyRect(new Int32Rect(0, 0, mask.PixelWidth, mask.PixelHeight));
            mask.Unlock();

            WpfImage resultImage = new WpfImage(mask);

            BitmapSource test = resultImage.BitmapSource.ToOpacityMask();
            return test;
        }

        /// <summary>
        /// Queue entry holding a pixel's coordinates and its byte offsets in the source and mask
        /// buffers.
        /// </summary>
        struct IntPoint
        {
            public int srcIndex;
            public int dstIndex;
            public int x;
            public int y;
        }
    }
}
