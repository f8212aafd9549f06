/*
 * Lists the class weights from a tool's high-detail parameters, sorted by class name and numbered
 * from 1, for editing in a dialog. Apply sets the dialog result to true and shows any exception
 * raised meanwhile in a message box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using BeldeVia.Training;
using BeldeVia.Training.UI.Windows;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ClassWeightSetViewModel : DialogViewModel
    {
        /// <summary>
        /// Wraps a new view model in a Dialog titled from resources; the caller shows it.
        /// </summary>
        public static Dialog CreateDialog(ITool database)
        {
            var createClassWeightSetViewModel = new ClassWeightSetViewModel(database);

            var createClassWeightSetDialog = new Dialog()
            {
                Title = BeldeVia.UI.Properties.Resources.ClassWeight_Title,
                DataContext = createClassWeightSetViewModel
            };

            return createClassWeightSetDialog;
        }

        public ClassWeightSetViewModel(ITool tool)
        {
            // The as-cast yields null when the parameters do not implement
            // IToolParametersHighDetail.
            var parameters = tool.ParametersBase as IToolParametersHighDetail;

            //add all classes from parameters
            var classes = new List<ClassWeightItem>();
            foreach (var cw in parameters.ClassWeights)
            {
                // Each weight is converted to int with an explicit cast.
                classes.Add(new ClassWeightItem(cw.Key, (int)cw.Value));
            }

            // Numbers are assigned after sorting, so classes b and a become a=1 and b=2.
            classes = classes.OrderBy(c => c.ClassName).ToList();
            for (int i = 0; i < classes.Count; i++)
            {
                classes[i].No = i + 1;
            }

            ClassWeights = new ObservableCollection<ClassWeightItem>(classes.OrderBy(c => c.ClassName));

            // Setting DialogResult to true closes the window. A FilterParseError is reported with
            // its message, expected text and surrounding context, and any other exception with its
            // message alone.
            Apply = new RelayCommand(() =>
            {
                try
                {
                    Window.DialogResult = true;
                }
                catch (BeldeVia.FilterParseError e)
                {
                    string msg = string.Format(BeldeVia.UI.Properties.Resources.ClassWeightSetViewModelErrorMesage0123, e.Message, e.Expected, e.Before, e.After);
                    WindowService.ShowMessageBox(msg, BeldeVia.UI.Properties.Resources.DatabaseCommands_SelectTrainingSet, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception e)
                {
                    WindowService.ShowMessageBox(e.Message, BeldeVia.UI.Properties.Resources.DatabaseCommands_SelectTrainingSet, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            });
        }

        private ObservableCollection<ClassWeightItem> _ClassWeights;

        /// <summary>
        /// The setter raises the change so that a replaced collection is rebound.
        /// </summary>
        public ObservableCollection<ClassWeightItem> ClassWeights
        {
            get { return _ClassWeights; }
            set
            {
                _ClassWeights = value;
                RaisePropertyChanged("ClassWeights");
            }
        }

        public IToolDatabase Database { get; }
    }
}
