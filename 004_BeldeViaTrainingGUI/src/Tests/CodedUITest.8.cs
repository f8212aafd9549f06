namespace BeldeVia.Training.GUI.Tests
{
	using System;
	using System.Threading.Tasks;
	using System.Windows.Forms;

	public partial class CodedUITest : Interface.ICodedUITest
	{
		#region Public Methods

		public async Task ImportWorkspace()
		{
			var _isBusy = false;



			// Polling runs on a pool thread so the UI thread stays free to carry out the import
			// and to run the dispatched checks.
			await Task.Run(async () =>
			{
				// After Import action triggered, a Progress of action was performed and UI Element will be destroyed after this Progress was finished.
				while (!_isBusy)
				{
					await Task.Delay(SleepTime);
					// The view model and message boxes belong to the UI thread, so every status
					// read and every click goes through the dispatcher.
					System.Windows.Application.Current.Dispatcher.Invoke(() =>
					{
						var workspaceBrowser = MainWindow.WorkspaceBrowserViewModel;
						_isBusy = (workspaceBrowser.StatusItemContainer.Count == 0);

						if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.WorkspaceCommands_ImportExists))
						{
							_isBusy = true;
							MainWindow.ClickOnce(GetCenterOfScreen());
							MainWindow.ClickOnce(GetCenterOfScreen());
							MainWindow.InputKey(Keys.Return);
						}
					});
				}
			});
		}

		public async Task ExportWorkspace()
		{
			var _isBusy = false;

			// Same thread split as ImportWorkspace. Only the message text being checked differs.
			await Task.Run(async () =>
			{
				// After Export action triggered, a Progress of action was performed and UI Element will be destroyed after this Progress was finished.
				while (!_isBusy)
				{
					await Task.Delay(SleepTime);
					System.Windows.Application.Current.Dispatcher.Invoke(() =>
					{
						var workspaceBrowser = MainWindow.WorkspaceBrowserViewModel;
						_isBusy = (workspaceBrowser.StatusItemContainer.Count == 0);

						if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.WorkspaceCommands_Export))
						{
							_isBusy = true;
							MainWindow.ClickOnce(GetCenterOfScreen());
							MainWindow.ClickOnce(GetCenterOfScreen());
							MainWindow.InputKey(Keys.Return);
						}
					});
				}
			});
		}

		public async Task DeleteWorkspace()
		{
			var _isBusy = false;

			// Same thread split as ImportWorkspace. Only the message text being checked differs.
			await Task.Run(async () =>
			{
				// After Delete action triggered, a Progress of action was performed and UI Element will be destroyed after this Progress was finished.
				while (!_isBusy)
				{
					await Task.Delay(SleepTime);
					System.Windows.Application.Current.Dispatcher.Invoke(() =>
					{
						var workspaceBrowser = MainWindow.WorkspaceBrowserViewModel;
						_isBusy = (workspaceBrowser.StatusItemContainer.Count == 0);

						if (MainWindow.CheckMessageBox(BeldeVia.UI.Properties.Resources.WorkspaceCommands_Delete))
						{
							_isBusy = true;
							MainWindow.ClickOnce(GetCenterOfScreen());
							MainWindow.ClickOnce(GetCenterOfScreen());
							MainWindow.InputKey(Keys.Return);
						}
					});
				}
			});
		}

		#endregion Public Methods
	}
}
