using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.Common.Utilities;
using BeldeVia.UI;

namespace BeldeVia.UI.ViewModels {

    /// <summary>
    /// Shared base joining MVVM Light's view model with IViewModelBase.
    /// </summary>
    public class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase, IViewModelBase
    {
        private bool _IsExpertMode;
        private bool _IsPreviewMode;

        /// <param name="useDefaultDispatcher">Raise property changes on the UI thread through the registered IDispatcher.</param>
        /// <param name="searchEntryPoint">Find the engine's licence through the application (the program's entry point) for the limitation flags.</param>
        /// <param name="saveDatabaseOnCleanup">Kept for derived view models that own a database.</param>
        public ViewModelBase(bool useDefaultDispatcher = true, bool searchEntryPoint = true, bool saveDatabaseOnCleanup = true)
        {
            UseDefaultDispatcher = useDefaultDispatcher;
            SearchEntryPoint = searchEntryPoint;
            SaveDatabaseOnCleanup = saveDatabaseOnCleanup;

            // Messages keep the mode flags in sync; initial values come from the services when
            // registered, otherwise they stay false.
            Messenger.Default.Register<IsExpertModeChangedMessage>(this, m => IsExpertMode = m.IsExpertMode);
            Messenger.Default.Register<IsPreviewModeChangedMessage>(this, m => IsPreviewMode = m.IsPreviewMode);
            if (ServiceLocator.IsInitialized)
            {
                if (ServiceLocator.Instance.IsRegistered<IExpertModeStateService>())
                    _IsExpertMode = ServiceLocator.Instance.GetExistingInstance<IExpertModeStateService>().IsExpertMode;
                if (ServiceLocator.Instance.IsRegistered<IPreviewModeStateService>())
                    _IsPreviewMode = ServiceLocator.Instance.GetExistingInstance<IPreviewModeStateService>().IsPreviewMode;
            }
        }

        protected bool UseDefaultDispatcher { get; }
        protected bool SearchEntryPoint { get; }
        protected bool SaveDatabaseOnCleanup { get; }

        public bool IsExpertMode
        {
            get => _IsExpertMode;
            private set => Set(ref _IsExpertMode, value);
        }

        public bool IsPreviewMode
        {
            get => _IsPreviewMode;
            private set => Set(ref _IsPreviewMode, value);
        }

        /// <summary>
        /// The licence allows labelling only.
        /// </summary>
        public bool IsLabelOnly => Limit?.Labeling == true;

        /// <summary>
        /// The licence limits training or runtime to the red and green focused tools.
        /// </summary>
        public bool IsRedGreenFocusedOnly => IsTrainingRedGreenFocusedOnly || IsRuntimeRedGreenFocusedOnly;

        public bool IsRuntimeRedGreenFocusedOnly => Limit?.RuntimeRedGreenFocused == true;

        public bool IsTrainingRedGreenFocusedOnly => Limit?.TrainingRedGreenFocused == true;

        /// <summary>
        /// The limitation of the engine's licence; null when no engine is reachable (nothing is
        /// limited then).
        /// </summary>
        protected Limitation Limit => SearchEntryPoint ? FindControl()?.License?.Limit : null;

        /// <summary>
        /// The engine control held by the running application (a field or property of type IControl).
        /// </summary>
        private static IControl FindControl()
        {
            var app = Application.Current;
            if (app == null)
                return null;
            var members = controlMembers ?? (controlMembers = ControlMembers(app.GetType()));
            return members.Select(m => m(app)).OfType<IControl>().FirstOrDefault();
        }

        private static List<Func<object, object>> controlMembers;

        private static List<Func<object, object>> ControlMembers(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var fields = type.GetFields(flags).Where(f => typeof(IControl).IsAssignableFrom(f.FieldType))
                .Select(f => (Func<object, object>)f.GetValue);
            var properties = type.GetProperties(flags).Where(p => typeof(IControl).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
                .Select(p => (Func<object, object>)p.GetValue);
            return fields.Concat(properties).ToList();
        }

        /// <summary>
        /// With the default dispatcher, notifications raised off the UI thread are passed to it.
        /// </summary>
        public override void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (UseDefaultDispatcher && ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IDispatcher>())
                ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() => base.RaisePropertyChanged(propertyName));
            else
                base.RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Stores the value and runs changed when it differs from the field, otherwise runs equal.
        /// Returns whether the value changed.
        /// </summary>
        protected bool OnPropertyEquals<T>(ref T field, T value, Action changed, Action equal)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                equal?.Invoke();
                return false;
            }
            field = value;
            changed?.Invoke();
            return true;
        }

        public override void Cleanup()
        {
            base.Cleanup();
        }

        public void Dispose()
        {
            Cleanup();
        }
    }
}
