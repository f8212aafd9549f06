/*
 * Abstract base for a selection of model items of type T. It carries the selected items, the tool
 * type they belong to and a factory for deferral scopes, and subclasses supply the reaction to
 * parameter changes.
 */
using System;
using System.Collections.Generic;

namespace BeldeVia.Training.UI.ViewModels
{
    public abstract class ModelItemSelection<T> : BeldeVia.UI.ViewModels.ViewModelBase
    {
        public List<T> ModelItems { get; set; }
        public bool IsSingle => ModelItems.Count == 1;

        private ToolType _ToolType;
        public ToolType ToolType
        {
            get { return _ToolType; }
            set { Set(ref _ToolType, value); }
        }

        public Func<IDisposable> DeferChangedSignal { get; set; }

        public abstract void ParametersOnChanged(string name);

        protected ModelItemSelection() : base(useDefaultDispatcher:false) { }
    }
}
