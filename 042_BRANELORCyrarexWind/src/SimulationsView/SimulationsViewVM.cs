using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction;
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction.CyrarexCallback;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Wind.Project;

namespace BRANELOR.Cyrarex.Wind.SimulationsView
{
    /// <summary>
    /// A simulation of the project and the analysis job that last ran it.
    /// </summary>
    public class SimulationVM : ViewModelBase
    {
        public SimulationVM(SimulationData simulation)
        {
            Simulation = simulation;
        }

        public SimulationData Simulation { get; private set; }

        public Guid JobID { get; internal set; }

        /// <summary>
        /// True while the engine holds the simulation's job and has not stopped or finished it.
        /// </summary>
        public bool IsInProgress
        {
            get
            {
                if (JobID == Guid.Empty)
                    return false;
                var job = AnalysisManager.GetInstance().FindJob(JobID);
                return job != null && job.State != EEJobStates.Stopped && job.State != EEJobStates.Finished && job.State != EEJobStates.None;
            }
        }
    }

    /// <summary>
    /// The project's simulations, the one the user works on (the active one), and which of them
    /// run.
    /// </summary>
    public class SimulationsViewVM : ViewModelBase
    {
        private SimulationVM _activeSimulation;

        public SimulationsViewVM()
        {
            Simulations = new ObservableCollection<SimulationVM>();
            WindProjectManager.Instance.SimulationsCollectionChanged += (sender, e) => Refresh();
            WindProjectManager.Initialized += (sender, e) => Refresh();
            WindProjectManager.UnInitialized += (sender, e) => Refresh();
            WindAnalysisManager.Instance.SimulationStarted += OnSimulationStarted;
        }

        public ObservableCollection<SimulationVM> Simulations { get; private set; }

        public SimulationVM ActiveSimulation
        {
            get { return _activeSimulation; }
            set { _activeSimulation = value; SendPropertyChanged("ActiveSimulation"); }
        }

        public IEnumerable<SimulationVM> GetSimulations()
        {
            return Simulations;
        }

        public SimulationData GetActiveSimulation()
        {
            return ActiveSimulation != null ? ActiveSimulation.Simulation : null;
        }

        private void Refresh()
        {
            var jobs = Simulations.ToDictionary(s => s.Simulation, s => s.JobID);
            var active = GetActiveSimulation();
            Simulations.Clear();
            foreach (var simulation in WindProjectManager.Instance.Simulations)
            {
                Guid jobID;
                jobs.TryGetValue(simulation, out jobID);
                Simulations.Add(new SimulationVM(simulation) { JobID = jobID });
            }
            ActiveSimulation = Simulations.FirstOrDefault(s => s.Simulation == active) ?? Simulations.FirstOrDefault();
        }

        private void OnSimulationStarted(object sender, SimulationStartedEventArgs e)
        {
            this.DelayRun(() =>
            {
                var simulation = Simulations.FirstOrDefault(s => s.Simulation.Name == e.SimulationName);
                if (simulation != null)
                    simulation.JobID = e.SimulationJobID;
            });
        }
    }
}
