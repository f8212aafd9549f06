/*
 * Backs a dialog that reorders and removes scenario-list items before the caller accepts or
 * cancels. The constructor copies the given items into a new ObservableCollection, so moves and
 * removals affect only the copy, while writes to IsSelected and Seq reach the shared item objects.
 * The bound DataGrid arrives through ScenarioListDataGridLoadedCommand and must be set before Up,
 * Down or Remove runs, because those read its SelectedItems. After each change UpdateSequence
 * renumbers Seq from 1. Ok and Cancel set the owner window's DialogResult and close it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using AutomaticTest.Interface;

namespace AutomaticTest.ViewModel
{
    public class ScenarioListEditorViewModel : ViewModelBase
    {
        #region Properties
        // 모델 : 시나리오 리스트
        private ObservableCollection<ISample> _ScenarioList;
        public ObservableCollection<ISample> ScenarioList
        {
            get { return this._ScenarioList; }
            set
            {
                this._ScenarioList = value;
                this.RaisePropertyChanged("ScenarioList");
            }
        }

        // 모델 : 선택된 Scneario
        private ISample _SelectedScenario;
        public ISample SelectedScenario
        {
            get { return this._SelectedScenario; }
            set
            {
                this._SelectedScenario = value;
                this.RaisePropertyChanged("SelectedScenario");
            }
        }

        // Command : DataGrid Loaded
        public ICommand ScenarioListDataGridLoadedCommand { get; set; }

        // Command : Remove
        public ICommand RemoveCommand { get; set; }

        // Command : Up
        public ICommand UpCommand { get; set; }

        // Command : Down
        public ICommand DownCommand { get; set; }

        // Command : Ok button
        public ICommand OkCommand { get; set; }

        // Command : Cancel button
        public ICommand CancelCommand { get; set; }
        #endregion

        #region Field
        /// <summary>
        /// The dialog window; it must have been opened with ShowDialog for the DialogResult
        /// assignments in OnOk and OnCancel to succeed.
        /// </summary>
        private Window _owner;
        private DataGrid _ScenarioListDataGrid;
        #endregion

        #region Constructor
        public ScenarioListEditorViewModel(Window owner, ObservableCollection<ISample> scenarioList)
        {
            this.ScenarioListDataGridLoadedCommand = new RelayCommand<object>(new Action<object>(this.OnScenarioListDataGridLoadedCommand));
            this.RemoveCommand = new RelayCommand(new Action(this.OnRemoveCommand));
            this.UpCommand = new RelayCommand(new Action(this.OnUpCommand));
            this.DownCommand = new RelayCommand(new Action(this.OnDownCommand));
            this.OkCommand = new RelayCommand(new Action(this.OnOk));
            this.CancelCommand = new RelayCommand(new Action(this.OnCancel));

            this._owner = owner;

            this.ScenarioList = new ObservableCollection<ISample>();
            foreach(var item in scenarioList)
            {
                this.ScenarioList.Add(item);
            }

            // 초기 순서 번호 설정
            this.UpdateSequence();
        }

        #endregion

        #region Event handler
        private void OnScenarioListDataGridLoadedCommand(object obj)
        {
            // Any argument whose ToString is non-empty is stored, and one that is not a DataGrid
            // leaves the field null.
            if (string.IsNullOrEmpty(obj.ToString()))
            {
                return;
            }

            this._ScenarioListDataGrid = obj as DataGrid;
        }

        private void OnUpCommand()
        {
            var selectItems = this._ScenarioListDataGrid.SelectedItems;
            if (selectItems == null || selectItems.Count == 0)
            {
                return;
            }

            // 선택 전환시, 기존 선택이 날아가므로 먼저 선택 목록을 저장후 일괄 처리
            List<ISample> list = new List<ISample>();
            foreach (var item in this._ScenarioListDataGrid.SelectedItems)
            {
                list.Add(item as ISample);
            }

            // The grid selection is copied into each item's IsSelected flag, so the move loop can
            // test flags while the collection is being reordered.
            foreach (var item in this.ScenarioList)
            {
                if (list.Contains(item))
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }

            // Up 처리
            if (1 < this.ScenarioList.Count && this.ScenarioList[0].IsSelected)
            {
                return;
            }

            // The forward scan moves each selected item one slot up, and adjacent selections move
            // together. For example, [A,B,C] with B and C selected becomes [B,A,C] at i=1, then
            // [B,C,A] when i=2 moves C.
            for (int i = 1; i < this.ScenarioList.Count; i++)
            {
                if (this.ScenarioList[i].IsSelected)
                {
                    this.ScenarioList.Move(i, i - 1);
                }
            }

            this.UpdateSequence();
        }

        private void OnDownCommand()
        {
            var selectItems = this._ScenarioListDataGrid.SelectedItems;
            if (selectItems == null || selectItems.Count == 0)
            {
                return;
            }

            // 선택 전환시, 기존 선택이 날아가므로 먼저 선택 목록을 저장후 일괄 처리
            List<ISample> list = new List<ISample>();
            foreach (var item in this._ScenarioListDataGrid.SelectedItems)
            {
                list.Add(item as ISample);
            }

            foreach (var item in this.ScenarioList)
            {
                if (list.Contains(item))
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }

            // Down 처리
            if (1 < this.ScenarioList.Count && this.ScenarioList[this.ScenarioList.Count - 1].IsSelected)
            {
                return;
            }

            // The backward scan from the second-to-last item moves adjacent selections down as a
            // block. For example, [A,B,C] with A and B selected becomes [A,C,B] at i=1, then
            // [C,A,B] at i=0.
            for (int i = this.ScenarioList.Count - 2; 0 <= i; i--)
            {
                if (this.ScenarioList[i].IsSelected)
                {
                    this.ScenarioList.Move(i, i + 1);
                }
            }

            this.UpdateSequence();
        }

        private void OnRemoveCommand()
        {
            var selectItems = this._ScenarioListDataGrid.SelectedItems;
            if (selectItems == null || selectItems.Count == 0)
            {
                return;
            }

            // The selection is copied first because removing rows from the bound list changes the
            // grid's SelectedItems, which would otherwise be the collection being enumerated.
            List<ISample> list = new List<ISample>();
            foreach (var item in selectItems)
            {
                list.Add(item as ISample);
            }

            // Remove
            list.ForEach(new Action<ISample>((element) => this.ScenarioList.Remove(element)));

            this.UpdateSequence();
        }

        /// <summary>
        /// Seq is 1-based and follows list order, so [B,C,A] gets B=1, C=2, A=3. It runs after the
        /// constructor and after every reorder or removal.
        /// </summary>
        private void UpdateSequence()
        {
            for (int i = 0; i < this.ScenarioList.Count; ++i)
            {
                this.ScenarioList[i].Seq = i + 1;
            }
        }

        private void OnCancel()
        {
            this._owner.DialogResult = false;
            this._owner.Close();
        }

        private void OnOk()
        {
            this._owner.DialogResult = true;
            this._owner.Close();
        }
        #endregion
    }
}
