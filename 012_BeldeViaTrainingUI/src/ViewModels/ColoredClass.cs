/*
 * A view model for one named class with a color, tied to a tool. Both setters refuse changes while
 * the tool is busy, and they pass real changes to the tool. A rename also updates the tool's
 * database records.
 */
using System;
using System.Windows.Media;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.Converters;
using BeldeVia.UI.Converters;
using BeldeVia.UI.Properties;

namespace BeldeVia.Training.UI.ViewModels
{
	public class ColoredClass : BeldeVia.UI.ViewModels.ViewModelBase, IColoredClass
	{
		private readonly ITool _tool;
		private string _className;
		private string _color;

		public ColoredClass(ITool tool, string className, string color) : base(false)
		{
			_tool = tool;
			_className = className;
			_color = color;
		}

		public string ClassName
		{
			get { return _className; }
			set
			{
				if (_tool.Status.IsBusy)
					throw new InvalidOperationException(Resources.CannotRenameClassWhileToolIsBusy);
				var oldclassName = ClassName;
				// Surrounding whitespace is trimmed before comparing; if the trimmed name equals
				// the current one, nothing is renamed.
				var newclassName = value.Trim();
				if (Set(ref _className, newclassName))
				{
					if (ServiceLocator.IsInitialized && ServiceLocator.Instance.IsRegistered<IBusyService>())
					{
						ServiceLocator.Instance.GetExistingInstance<IBusyService>()?.PrepareForLongRunningOperation(true);
					}
					// The rename and the record update run inside a scope from DeferChangedSignal
					// that is disposed after both calls.
					using (_tool.Database.DeferChangedSignal())
					{
						_tool.RenameClass(oldclassName, ClassName);
						_tool.Database.Update("view_index > -1", true, true);
					}
				}
			}
		}

		public string Color
		{
			get { return _color; }
			set
			{
				if (_tool.Status.IsBusy)
					throw new InvalidOperationException(Resources.CannotChangeClassColorWhileToolIsBusy);
				var color = value;
				// A null or empty color falls back to the region editor's default color.
				if (string.IsNullOrEmpty(color))
					color = RegionEditorViewModel.DefaultColor;
				if (Set(ref _color, color))
				{
					_tool.SetClassColor(ClassName, Color);
				}
			}
		}
	}
}
