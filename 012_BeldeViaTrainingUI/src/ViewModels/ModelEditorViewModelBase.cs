/*
 * Base for model editors that hold one tool and one model, reject a null for either, and listen to
 * the tool's parameter-change and closing events. Subclasses react to parameter changes by
 * overriding OnToolParametersChanged. Both subscriptions are dropped when the tool closes or on
 * Cleanup.
 */
using System;
using BeldeVia.Training;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public abstract class ModelEditorViewModelBase : ViewModelBase, IModelEditorViewModel
    {
        public IBlueTool Tool { get; }
        public IModel Model { get; }

        protected ModelEditorViewModelBase(IBlueTool tool, IModel model) : base(useDefaultDispatcher:false)
        {
            if (tool == null  || model == null )
            {
                throw new BeldeVia.InvalidOperationException("Neither the tool nor the model can be null");
            }

            Tool = tool;
            Model = model;

            // These subscriptions are made in the constructor, so each instance stays attached to
            // the tool until OnToolClosing or Cleanup detaches it.
            Tool.Parameters.ChangedAsync += OnToolParametersChanged;
            Tool.Closing += OnToolClosing;
        }
        protected virtual void OnToolParametersChanged(string name)
        {
        }

        protected virtual void OnToolClosing(ITool tool, ClosingEventArgs args)
        {
            if (Tool?.Parameters != null)
            {
                Tool.Parameters.ChangedAsync -= OnToolParametersChanged;
            }
            if (Tool != null)
            {
                Tool.Closing -= OnToolClosing;
            }
        }

        public override void Cleanup()
        {
            Tool.Parameters.ChangedAsync -= OnToolParametersChanged;
            Tool.Closing -= OnToolClosing;

            base.Cleanup();
        }
    }
}
