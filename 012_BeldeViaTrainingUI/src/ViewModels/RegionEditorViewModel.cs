/*
 * Edits the region images of each class for a red tool, painting each class in its own color over
 * the current view. The constructor loads the known classes from the database summary and makes
 * sure at least one exists. It selects the first class and subscribes to database rename and
 * recolor events and to the tool's busy flag; Cleanup removes these subscriptions. The selected
 * class decides both the brush color and which stored region image is shown, and Apply writes the
 * rendered bitmap back under that class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml;
using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    using Rect = System.Windows.Rect;

    public class RegionEditorViewModel : BitmapEditorViewModel, IRegionEditorViewModel
    {
        public RegionEditorViewModel(RedToolViewerViewModel parent)
            : base(parent)
        {
            // Commands are created before any class is added, because AddNewClass raises
            // CanExecuteChanged on the remove and merge commands. Remove and merge also need at
            // least two classes, and every command but add is disabled while the tool is busy.
            ChangeClassColorCommand = new RelayCommand(ChangeSelectedClassColor, () => !Tool.Status.IsBusy);
            AddNewClassCommand = new RelayCommand(AddNewClass, () => true);
            EditClassNameCommand = new RelayCommand(NotifyClassNameShouldBeModified, () => !Tool.Status.IsBusy);
            RemoveClassCommand = new RelayCommand(RemoveSelectedClass, () => CanExecuteCommandsRequiringMultipleClasses() && !Tool.Status.IsBusy);
            MergeClassesCommand = new RelayCommand(MergeClasses, () => CanExecuteCommandsRequiringMultipleClasses() && !Tool.Status.IsBusy);

            KnownClasses = new ObservableCollection<IColoredClass>();

            // The XPath returns every class element under known_classes; a class without a color
            // attribute gets the default red.
            foreach (XmlElement classNode in Tool.Database.Summary("").SelectNodes("//known_classes/class").Cast<XmlElement>())
            {
                var className = classNode.GetAttribute("name");
                var color = classNode.HasAttribute("color") ? classNode.GetAttribute("color") : DefaultColor;
                var colClassColor = new ColoredClass(Tool, className, color);
                KnownClasses.Add(colClassColor);
            }

            // With no stored classes a default class is created, so First() below has an element.
            // AddNewClass has already selected it, so the assignment below finds the same class
            // and changes nothing.
            if (KnownClasses.Count == 0)
            {
                AddNewClass();
            }


            SelectedClass = KnownClasses.First();

            // These handlers keep KnownClasses in step with changes made through the database;
            // Cleanup must run to detach them.
            Tool.Database.ClassNameChanged += DatabaseOnClassNameChanged;
            Tool.Database.ClassColorChanged += DatabaseOnClassColorChanged;

            Tool.Status.PropertyChanged += ToolStatusOnPropertyChanged;
        }

        public override void Cleanup()
        {
            base.Cleanup();
            Tool.Database.ClassNameChanged -= DatabaseOnClassNameChanged;
            Tool.Database.ClassColorChanged -= DatabaseOnClassColorChanged;

            Tool.Status.PropertyChanged -= ToolStatusOnPropertyChanged;
        }

        /// <summary>
        /// Ignores renames that keep the same name or whose old name is not a known class. A rename
        /// onto a name another known class already uses throws instead of merging the two entries.
        /// </summary>
        private void DatabaseOnClassNameChanged(ClassNameChangedEventArgs changes)
        {
            if (changes.OldClassName == changes.NewClassName)
                return;
            var classA = KnownClasses.FirstOrDefault(knownClass => knownClass.ClassName == changes.OldClassName);
            var classB = KnownClasses.FirstOrDefault(knownClass => knownClass.ClassName == changes.NewClassName);
            if (classA != null)
            {
                if (classB != null)
                {
                    throw new InvalidOperationException("Classes must be merged through the region editor.");
                }
                classA.ClassName = changes.NewClassName;
            }
        }

        /// <summary>
        /// The brush color is refreshed only when the recolored class is the selected one; an empty
        /// color string falls back to the default red.
        /// </summary>
        private void DatabaseOnClassColorChanged(ClassColorChangedEventArgs changes)
        {
            var classToChange = KnownClasses.FirstOrDefault(knownClass => knownClass.ClassName == changes.ClassName);
            if (classToChange != null)
            {
                if (classToChange.Color != changes.NewClassColor)
                {
                    classToChange.Color = changes.NewClassColor;
                    if (classToChange == SelectedClass)
                    {
                        Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(string.IsNullOrEmpty(classToChange.Color) ? DefaultColor : classToChange.Color);
                    }
                }
            }
        }

        /// <summary>
        /// A change of busy state re-queries CanExecute on every command whose predicate reads
        /// IsBusy; AddNewClassCommand is left out because its predicate is always true.
        /// </summary>
        private void ToolStatusOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsBusy")
            {
                if (Tool.Status.IsBusy)
                {
                    SelectedClass.RaisePropertyChanged("ClassName");
                }
                EditClassNameCommand.RaiseCanExecuteChanged();
                RemoveClassCommand.RaiseCanExecuteChanged();
                MergeClassesCommand.RaiseCanExecuteChanged();
                ChangeClassColorCommand.RaiseCanExecuteChanged();
            }
        }

        internal string DefaultDefectName
        {
            get
            {
                // The name is "deviation" only when the tool type is neither RedStandard nor
                // RedProductVariant and Mode is non-zero; a RedStandard tool gets "defect"
                // whatever its mode.
                if (Tool.Type != BeldeVia.ToolType.RedStandard && Tool.Type != BeldeVia.ToolType.RedProductVariant && Tool.Parameters.Mode != 0)
                {
                    return "deviation";
                }
                else
                {
                    return "defect";
                }
            }
        }

        internal static string DefaultColor
        {
            get
            {
                // Yields red in the #AARRGGBB form that Color.ToString produces, #FFFF0000, the
                // same string form that ChangeSelectedClassColor stores.
                return System.Windows.Media.Colors.Red.ToString();
            }
        }

        public override string Name => BeldeVia.UI.Properties.Resources.Region;

        private bool _shouldConfirmCurrentClassName;
        /// <summary>
        /// Used as a pulse: NotifyClassNameShouldBeModified sets it to true and then false, so
        /// bound listeners see the change to true while the stored value ends false.
        /// </summary>
        public bool ShouldConfirmCurrentClassName
        {
            get { return _shouldConfirmCurrentClassName; }
            set { Set(ref _shouldConfirmCurrentClassName, value); }
        }

        public ObservableCollection<IColoredClass> KnownClasses { get; }
        private IColoredClass _selectedClass;
        /// <summary>
        /// Before the switch, a prompt can apply unsaved edits to the current view; answering No
        /// goes on without applying them. The color and the overlay are reloaded only when Set
        /// reports a new value.
        /// </summary>
        public IColoredClass SelectedClass
        {
            get { return _selectedClass; }
            set
            {
                if (ViewKey != null && ChangedSinceRender)
                {
                    MessageBoxResult result = ToolViewerViewModel.UIView.ShowMessageBox(BeldeVia.UI.Properties.Resources.ApplyChangesToView, BeldeVia.UI.Properties.Resources.ChangeView, MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (result == MessageBoxResult.Yes)
                    {
                        Apply.Execute(null);
                    }
                }
                if (Set(ref _selectedClass, value))
                {
                    Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(string.IsNullOrEmpty(SelectedClass?.Color) ? DefaultColor : SelectedClass.Color);
                    if (ViewKey != null)
                    {
                        // The selected class's region image for the current view is disposed once
                        // the opacity-mask drawing has been built from it.
                        using (var image = Tool.Database.GetRegionsImage(ViewKey, SelectedClass.ClassName))
                        {
                            this.Add(new System.Windows.Media.ImageDrawing(image.BitmapSource().ToOpacityMask(), new Rect(ViewSize)));
                        }
                    }
                }
            }
        }

        public IRedTool Tool => base.Tool as IRedTool;

        /// <summary>
        /// Relies on SelectedClass being non-null, which the constructor ensures by selecting a
        /// class.
        /// </summary>
        public override ViewKey ViewKey
        {
            get
            {
                return base.ViewKey;
            }
            set
            {
                base.ViewKey = value;
                if (ViewKey != null)
                {
                    using (var image = Tool.Database.GetRegionsImage(ViewKey, SelectedClass.ClassName))
                    {
                        this.Add(new System.Windows.Media.ImageDrawing(image.BitmapSource().ToOpacityMask(), new Rect(ViewSize)));
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the group was modified. After storing, the overlay is cleared and
        /// reloaded from the database, so the editor shows what was saved. A new command is built
        /// on every read, with no CanExecute predicate.
        /// </summary>
        public override IRelayCommand Apply => new RelayCommand(() =>
        {
            if (!GroupModified)
            {
                return;
            }
            Tool.Database.SetRegionsImage(ViewKey, SelectedClass.ClassName, Render());
            _Clear(false);
            using (var image = Tool.Database.GetRegionsImage(ViewKey, SelectedClass.ClassName))
            {
                this.Add(new System.Windows.Media.ImageDrawing(image.BitmapSource().ToOpacityMask(), new Rect(ViewSize)));
            }
        });

        public IRelayCommand ChangeClassColorCommand { get; }

        private void ChangeSelectedClassColor()
        {
            // The picker starts at the current brush color; the class's stored color changes only
            // when the dialog returns true.
            var colorPicker = new ColorPicker(Color);
            var optionsService = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
            optionsService.Title = BeldeVia.UI.Properties.Resources.ChooseRegionColor;
            optionsService.DataContext = colorPicker;
            var result = optionsService.ShowDialog();
            if (result.HasValue && result.Value)
            {
                Color = colorPicker.SelectedColor;
                SelectedClass.Color = colorPicker.SelectedColor.ToString();
            }
        }

        public IRelayCommand AddNewClassCommand { get; }

        /// <summary>
        /// Takes the first free name, starting with the default name and then its numbered forms:
        /// with "defect" and "defect 1" taken, the new class is "defect 2". ToDictionary throws if
        /// two known classes share a name.
        /// </summary>
        private void AddNewClass()
        {
            var index = 0;

            var className = DefaultDefectName;

            var knownClassNames = KnownClasses.ToDictionary(knownClass => knownClass.ClassName, knownClass => knownClass.Color);

            while (knownClassNames.ContainsKey(className))
            {
                className = $"{DefaultDefectName} {++index}";
            }

            var newColClass = new ColoredClass(Tool, className, DefaultColor);
            KnownClasses.Add(newColClass);

            SelectedClass = newColClass;
            NotifyClassNameShouldBeModified();

            RemoveClassCommand.RaiseCanExecuteChanged();
            MergeClassesCommand.RaiseCanExecuteChanged();
        }

        public IRelayCommand EditClassNameCommand { get; }

        private void NotifyClassNameShouldBeModified()
        {
            ShouldConfirmCurrentClassName = true;
            ShouldConfirmCurrentClassName = false;
        }

        public IRelayCommand RemoveClassCommand { get; }

        /// <summary>
        /// Clearing and then applying writes the class's emptied drawing for the current view. The
        /// removal and the database update then run inside DeferChangedSignal.
        /// </summary>
        private void RemoveSelectedClass()
        {
            IColoredClass classToRemove = SelectedClass;
            MessageBoxResult result = ToolViewerViewModel.UIView.ShowMessageBox(String.Format(BeldeVia.UI.Properties.Resources.RemoveClassFromTool, classToRemove.ClassName), BeldeVia.UI.Properties.Resources.RemoveClass, MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                Clear.Execute(null);
                Apply.Execute(null);
                using (Tool.Database.DeferChangedSignal())
                {
                    Tool.RemoveClass(classToRemove.ClassName);
                    Tool.Database.Update("view_index > -1");
                }

                // Another class is selected before the removal, so SelectedClass never refers to a
                // removed entry; the CanExecute rule guarantees a second class for First to find.
                SelectedClass = KnownClasses.First(knownClass => knownClass != classToRemove);
                KnownClasses.Remove(classToRemove);

                RemoveClassCommand.RaiseCanExecuteChanged();
                MergeClassesCommand.RaiseCanExecuteChanged();
            }
        }

        private bool CanExecuteCommandsRequiringMultipleClasses()
        {
            return KnownClasses.Count > 1;
        }

        public IRelayCommand MergeClassesCommand { get; }

        /// <summary>
        /// When switching classes, answering No only skips applying the edits, but here answering
        /// No cancels the merge.
        /// </summary>
        private void MergeClasses()
        {
            bool cancel = false;
            if (ViewKey != null && ChangedSinceRender)
            {
                MessageBoxResult result = ToolViewerViewModel.UIView.ShowMessageBox(BeldeVia.UI.Properties.Resources.ApplyChangesToView, BeldeVia.UI.Properties.Resources.ChangeView, MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (result == MessageBoxResult.Yes)
                {
                    Apply.Execute(null);
                }
                else
                {
                    cancel = true;
                }
            }

            if (!cancel)
            {
                // Choices hold every other class name and are never empty, since the command needs
                // two classes. The first choice is preselected and is not editable.
                var targetClassSelection = new QueryNameDataWithChoice
                {
                    Choices = KnownClasses.Where(knownClass => knownClass != SelectedClass).Select(knownClass => knownClass.ClassName).ToList(),
                };
                targetClassSelection.Name = targetClassSelection.Choices.First();
                targetClassSelection.Prompt = String.Format(BeldeVia.UI.Properties.Resources.SelectAClassToMergeInto, SelectedClass.ClassName);
                targetClassSelection.Editable = false;

                var optionsService = ServiceLocator.Instance.GetNewInstance<IOptionsDialogService>();
                optionsService.Title = BeldeVia.UI.Properties.Resources.MergeClasses;
                optionsService.DataContext = targetClassSelection;
                var result = optionsService.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    var currentClass = SelectedClass;
                    var targetClass = KnownClasses.Single(knownClass => knownClass.ClassName == targetClassSelection.Name);
                    // The current class is renamed to the target's name, the tool is waited on,
                    // and then the target's color is copied, all under deferred change signals.
                    using (Tool.Database.DeferChangedSignal())
                    {
                        currentClass.ClassName = targetClass.ClassName;
                        Tool.Wait();
                        currentClass.Color = targetClass.Color;
                    }
                    // The target is selected before the merged entry leaves KnownClasses, and the
                    // remove and merge commands are re-queried because the class count has dropped
                    // by one.
                    SelectedClass = targetClass;
                    KnownClasses.Remove(currentClass);

                    RemoveClassCommand.RaiseCanExecuteChanged();
                    MergeClassesCommand.RaiseCanExecuteChanged();
                }
            }
        }
    }
}
