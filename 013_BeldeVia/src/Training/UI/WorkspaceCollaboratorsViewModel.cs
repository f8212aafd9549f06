/*
 * Shows a workspace's collaborators split into users and groups. The recipients are copied into
 * Collaborators, and two views over that one collection filter it by recipient type. Each
 * CollectionViewSource yields its own view, so the two filters don't interfere. Items added to or
 * removed from Collaborators appear in whichever view matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Training.UI
{
    internal class WorkspaceCollaboratorsViewModel : DialogViewModel
    {
        public WorkspaceCollaboratorsViewModel(IEnumerable<WorkspaceRecipient> collaborators)
        {
            // A null list throws before any view exists, while an empty one gives two empty views.
            if (collaborators == null)
                throw new ArgumentNullException();

            Collaborators = new ObservableCollection<WorkspaceRecipient>(collaborators);

            CollaboratingUsers = new CollectionViewSource
            {
                Source = Collaborators
            }.View;
            CollaboratingUsers.Filter = UsersFilter;

            CollaboratingGroups = new CollectionViewSource
            {
                Source = Collaborators
            }.View;
            CollaboratingGroups.Filter = GroupsFilter;
        }

        public ObservableCollection<WorkspaceRecipient> Collaborators { get; }

        public ICollectionView CollaboratingUsers { get; private set; }
        public ICollectionView CollaboratingGroups { get; private set; }

        private bool UsersFilter(object obj)
        {
            var item = obj as WorkspaceRecipient;
            // Non-recipient objects are excluded, and a recipient of any other type appears in
            // neither view.
            if (item == null) return false;
            return item.Type == WorkspaceRecipientType.USER;
        }

        private bool GroupsFilter(object obj)
        {
            var item = obj as WorkspaceRecipient;
            if (item == null) return false;
            return item.Type == WorkspaceRecipientType.GROUP;
        }
    }
}
