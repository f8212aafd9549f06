/*
 * Holds one test scenario: a generated Guid, a name and description, an ordered list of ISample
 * steps, the selected step and a queue of processing times. Most properties raise PropertyChanged
 * through MVVM Light's ObservableObject so that bound views refresh, but ID does not. ID, Name,
 * Description and ScenarioList carry Json.NET's JsonProperty attribute.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;

using GalaSoft.MvvmLight;
using Newtonsoft.Json;

using AutomaticTest.Interface;
using AutomaticTest.Model;

namespace AutomaticTest.ViewModel
{
    /// <summary>
    /// 기존 Scenario 클래스
    /// </summary>
    public class TestScenario : ObservableObject
    {
        #region Field
        private int _num;
        private Guid _id;
        private string _name;
        /// <summary>
        /// Starts as an empty string, so Description is not null before it is first assigned.
        /// </summary>
        private string _description = "";
        private ObservableCollection<ISample> _scenarios;
        private ISample _selected;
        /// <summary>
        /// ConcurrentQueue lets processing times be enqueued and dequeued from several threads
        /// without extra locking.
        /// </summary>
        private ConcurrentQueue<double> _procTimes;
        #endregion

        #region Properties
        /// <summary>
        /// Number of Scenarios
        /// </summary>
        public int Num
        {
            get { return this._num; }
            set
            {
                this._num = value;
                this.RaisePropertyChanged("Num");
            }
        }

        /// <summary>
        /// Scenario Id
        /// </summary>
        [JsonProperty]
        public Guid ID
        {
            get { return this._id; }
            // No change notification is raised here, so bindings to ID do not refresh when it is
            // reassigned.
            set { this._id = value; }
        }

        /// <summary>
        /// Scenario Name
        /// </summary>
        [JsonProperty]
        public string Name
        {
            get { return this._name; }
            set
            {
                this._name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Scenario Description
        /// </summary>
        [JsonProperty]
        public string Description
        {
            get => this._description;
            set
            {
                this._description = value;
                this.RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// List of associated scenarios
        /// </summary>
        [JsonProperty]
        public ObservableCollection<ISample> ScenarioList
        {
            get { return this._scenarios; }
            set
            {
                this._scenarios = value;
                this.RaisePropertyChanged("ScenarioList");
            }
        }

        /// <summary>
        /// Selected Scenario
        /// </summary>
        public ISample SelectedScenenario
        {
            get { return this._selected; }
            set
            {
                this._selected = value;
                // The string passed to RaisePropertyChanged must match the property name as it is
                // spelled, or bindings to the property are not refreshed.
                this.RaisePropertyChanged("SelectedScenenario");
            }
        }

        /// <summary>
        /// Processing time queue
        /// </summary>
        public ConcurrentQueue<double> ProcessTimes
        {
            get { return this._procTimes; }
            set
            {
                this._procTimes = value;
                this.RaisePropertyChanged("ProcessTimes");
            }
        }
        #endregion

        #region Constructor
        public TestScenario()
        {
            // Each new instance gets a fresh Guid and empty collections. Json.NET runs this
            // parameterless constructor before it sets properties, so an ID read from JSON
            // replaces the generated one.
            this.ScenarioList = new ObservableCollection<ISample>();
            this.ProcessTimes = new ConcurrentQueue<double>();
            this.ID = Guid.NewGuid();
        }
        #endregion
    }
}
