/*
 * Holds the data behind several dialogs, most of them plain property bags on top of
 * DialogViewModel that a dialog fills in and reads back. The collaborator dialog splits one copied
 * list of recipients into separately filtered user and group views. The version dialog offers yes
 * and no buttons and opens a download link. The name query lets a caller override the confirm
 * button text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Windows.Data;
using RalteFen.NET.Interfaces;
using BeldeVia.UI.Properties;

namespace BeldeVia.UI.ViewModels
{
	public class ExportToServiceData : DialogViewModel
	{
		public ExportToServiceData()
		{
			MaxLength = 0;
		}

		public string PromptAddress { get; set; }

		public string NameAddress { get; set; }

		public string PromptWorkspace { get; set; }

		public string NameWorkspace { get; set; }

		public int MaxLength { get; set; }
	}

	public class SaveImageData : DialogViewModel
	{
		public bool Marking { get; set; }

		public bool Labels { get; set; }

		public bool Image { get; set; }

		public bool Focused { get; set; }

		public double Zoom { get; set; }

		public override string ApplyText => Resources.Dialog_ExportView;
	}

	public class OptimizeModelData : DialogViewModel
	{
		public bool LabeledMatches { get; set; }

		public double MatchThreshold { get; set; }

		public bool SearchSpace { get; set; }

		public bool NodeFielding { get; set; }

		public bool NodePosition { get; set; }

		public bool NodeOrientation { get; set; }
	}

	public class EditSampleModeData : DialogViewModel
    {
        public string SampleNameRegex { get; set; }

        public int FrameWindow { get; set; }
    }

	public class ConfirmActionData : DialogViewModel
	{
		public string Text { get; set; }
	}

	public class WorkspaceCollaboratorsViewModel : DialogViewModel
	{
		public WorkspaceCollaboratorsViewModel(IEnumerable<WorkspaceRecipient> collaborators)
		{
			if (collaborators == null)
				throw new ArgumentNullException();

			// The input is copied, so later changes to the passed sequence do not show here; a
			// null sequence throws instead.
			Collaborators = new ObservableCollection<WorkspaceRecipient>(collaborators);

			// Each CollectionViewSource builds its own view over the shared collection, so the
			// user and group filters do not overwrite each other, and additions or removals in
			// Collaborators show in both.
			var usersView = new CollectionViewSource { Source = Collaborators }.View;
			usersView.Filter = UsersFilter;
			CollaboratingUsers = usersView;

			var groupsView = new CollectionViewSource { Source = Collaborators }.View;
			groupsView.Filter = GroupsFilter;
			CollaboratingGroups = groupsView;
		}

		public ObservableCollection<WorkspaceRecipient> Collaborators { get; }

		public System.ComponentModel.ICollectionView CollaboratingUsers { get; private set; }

		public System.ComponentModel.ICollectionView CollaboratingGroups { get; private set; }


		private bool UsersFilter(object obj)
		{
			return obj is WorkspaceRecipient user && user.Type == WorkspaceRecipientType.User;
		}

		private bool GroupsFilter(object obj)
		{
			return obj is WorkspaceRecipient group && group.Type == WorkspaceRecipientType.Group;
		}
	}

	public class VersionMismatchData : DialogViewModel
	{
		public string Text { get; set; }

		public override string ApplyText => Resources.Generic_Yes;
		public override string CancelText => Resources.Generic_No;
		public string DownloadLink { get; set; }

		public IRelayCommand GoToDownloadPageCommand => new RelayCommand(GoToDownloadPage, () => true);

		private void GoToDownloadPage()
		{
			// DownloadLink must be set before this command runs, since it is handed straight to
			// Process.Start.
			Process.Start(DownloadLink);
		}
	}

	public class AutoTestSimpleDialogMessage
	{
		public string NewWorkspaceName = string.Empty;
		public int WorkspaceCount = 0;
	}

	public class QueryNameData : DialogViewModel, IQueryNameData
	{
		public QueryNameData()
		{
			MaxLength = 0;
		}

		public string Prompt { get; set; }

		private string _Name;
		public string Name
		{
			get => _Name;
			// Going through Set raises a property change, which DialogViewModel turns into a
			// re-query of Apply.
			set => Set(ref _Name, value);
		}

		public int MaxLength { get; set; }

		/// <summary>
		/// Text of the button to press to confirm
		/// </summary>
		public string ApplyButtonText { get; set; }

		/// <summary>
		/// A null ApplyButtonText falls back to the base OK text.
		/// </summary>
		public override string ApplyText => ApplyButtonText ?? base.ApplyText;
	}
}
