/*
 * Contract for the automated UI test driver: it holds the main window, a list of reserved
 * scenarios and a sleep time, adds and removes samples, looks scenarios up by Guid, and controls
 * runs from start through pause, continue, stop and kill, plus a record-path setter reporting
 * success and an awaitable CreateIssueFromJira.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BeldeVia.Training.GUI.Tests.ViewModel;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface ICodedUITest
    {
        MainWindow MainWindow { get; set; }
        List<ReservedScenarios> ReservedList { get; set; }
        int SleepTime { get; set; }

        void Add(ISample sample);
        void Remove(ISample sample);
        void AddScenarios(string name);
        ReservedScenarios GetScene(Guid id);
        void RunAsync();
        void RunSingle(TestID task);
        void GoOn();
        void Pause();
        void Stop();
        void KillTask();
        bool SetRecordPath();
        Task CreateIssueFromJira();
    }
}
