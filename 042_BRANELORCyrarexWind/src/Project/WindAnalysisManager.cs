/*
 * Starts solver runs for wind simulations and reports when each run's analysis job exists.
 * RunSimulation checks the licence and the structure, regenerates the project files and waits for
 * dependency updates. It then hands the simulation file and its restart slaves to the analysis
 * service, with OnAnalysisJobStarted as the callback. The job may or may not be in the analysis
 * job collection yet when that callback fires, so its ID is either announced at once or parked in
 * _expectedJobs until OnAnalysisJobCollectionChanged sees it added. Initialize must succeed before
 * CanRunSimulation allows a run.
 */
using BRANELOR.Cyrarex.DataModels.AnalysisInteraction;
using BRANELOR.Cyrarex.DataModels.FileModels;
using BRANELOR.Cyrarex.Licensing;
using BRANELOR.Cyrarex.Util;
using BRANELOR.Cyrarex.Wind.SimulationsView;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BRANELOR.Cyrarex.Wind.Project
{
    public class SimulationStartedEventArgs : EventArgs
    {
        public string SimulationName { get; }
        public Guid SimulationJobID { get; }

        public SimulationStartedEventArgs( string simulationName, Guid simulationJobID )
        {
            SimulationName = simulationName;
            SimulationJobID = simulationJobID;
        }
    }

    public class WindAnalysisManager
    {
        private static WindAnalysisManager _instanse = null;
        /// <summary>
        /// IDs of started jobs not yet seen in the analysis job collection; while any remain,
        /// CanRunSimulation returns false.
        /// </summary>
        private static HashSet<Guid> _expectedJobs;

        public bool IsInitialized { get; private set; }
        public static WindAnalysisManager Instance
        {
            get
            {
                if (_instanse == null)
                    _instanse = new WindAnalysisManager();
                return _instanse;
            }
        }

        public event EventHandler<SimulationStartedEventArgs> SimulationStarted;

        private WindAnalysisManager()
        {
            _expectedJobs = new HashSet<Guid>();

            IsInitialized = false;
        }

        /// <summary>
        /// With communications disabled the service is not started and IsInitialized stays false,
        /// so CanRunSimulation returns false for every simulation.
        /// </summary>
        public void Initialize()
        {
            if( !CyrarexGlobalConfig.Default.IsEnabledCommunications )
                return;

            AnalysisManager.GetInstance().StartCyrarexWCFService();
            AnalysisManager.GetInstance().JobCollectionChanged += OnAnalysisJobCollectionChanged;

            IsInitialized = true;
        }

        public bool CanRunSimulation( SimulationData simulation )
        {
            if( !WindProjectManager.Instance.IsInitialized || !IsInitialized || _expectedJobs.Count != 0 )
                return false;

            // Only one simulation may be in progress at a time, as listed by the simulations view.
            var isRunning = App.MainView.SimulationsView.GetSimulations().FirstOrDefault( s => s.IsInProgress );

            return isRunning == null;
        }

        public void RunSimulation( SimulationData simulation )
        {
            if (!Licensing.Licensing.IsBRANELORNordaraOnly && !LicenceFile.IsWind)
            {
                MessageBox.Show(Application.Current.MainWindow, "Cannot run simulation, Cyrarex Wind license is required!", "Cyrarex Wind", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            List<string> missingBits;
            if( !WindProjectManager.Instance.Structure.IsComplete( out missingBits ) )
            {
                // Builds a sentence from the ordered missing list. [Blade, Tower] gives "Blade and
                // Tower components are required." [Blade, Tower, Mooring] gives "Blade, Tower and
                // Mooring components are required." A single entry gives "Blade component is
                // required."
                string missing = missingBits.First();
                if( missingBits.Count() > 1 )
                {
                    foreach( string missingBit in missingBits.Skip( 1 ).Take( missingBits.Count - 2 ) )
                        missing += string.Format( ", {0}", missingBit );
                    missing += string.Format( " and {0} components are required.", missingBits.Last() );
                }
                else
                    missing += " component is required.";

                MessageBox.Show( Application.Current.MainWindow, string.Format( "Cannot run simulation, the structure is incomplete. {0}", missing ),
                    "Cyrarex Wind", MessageBoxButton.OK, MessageBoxImage.Hand );

                return;
            }

            // The project is reset and regenerated from this simulation before each run, and the
            // structure data model is refreshed from the model file.
            ProjectManager.Reset();
            string projectFileName = WindProjectManager.Instance.GenerateCyrarexProject( simulation );
            WindProjectManager.Instance.UpdateStructureDM( WindProjectManager.Instance.GetModelFileName() );

            if( !ProjectManager.IsInitialized )
                ProjectManager.LoadProject( projectFileName );
            // Blocks the calling thread, polling every 250 ms, until dependency updates finish so
            // the restart lookup below works on the current project.
            while( ProjectManager.IsUpdatingDependencies )
                System.Threading.Thread.Sleep( 250 );

            using( ProjectManager.WaitToReadProjectItems() )
            {
                var simulationFileName = WindProjectManager.Instance.GetSimulationFile( simulation );

                // The restart slaves come first in the list and the simulation file itself is
                // appended last.
                var filesToRun = ProjectManager.GetRestartSlaves( simulationFileName, true );
                filesToRun.Add( simulationFileName );
                AnalysisManager.GetInstance().StartFiles( simulation.Name, false, filesToRun, JobTypes.CyrarexSolver, 
                    ProjectManager.RootFolder, false, OnAnalysisJobStarted );
            }
        }

        private void OnAnalysisJobStarted( Guid jobID, string jobName )
        {
            // An empty job ID means no job was created. The cursor reset and the message are run
            // through the application dispatcher.
            if( Guid.Empty == jobID )
            {
                ThreadingUtil.DelayRun( Application.Current.Dispatcher, () =>
                {
                    Mouse.OverrideCursor = null;
                    MessageBox.Show( "Cannot create Analysis Job for this Cyrarex Wind Simulation!", "Cyrarex Wind", MessageBoxButton.OK, MessageBoxImage.Hand );
                } );

                return;
            }

            // Checked under the jobs read lock. The job is either found here and announced now, or
            // its ID is recorded for the collection-changed handler.
            using( AnalysisManager.GetInstance().WaitToReadJobs() )
            {
                var job = AnalysisManager.GetInstance().FindJob( jobID );
                if( job != null )
                {
                    SimulationStarted?.Invoke( null, new SimulationStartedEventArgs( job.Name, job.JobID ) );
                    return;
                }

                _expectedJobs.Add( jobID );
            }
        }

        private void OnAnalysisJobCollectionChanged( object sender, NotifyCollectionChangedEventArgs args )
        {
            switch( args.Action )
            {
            case NotifyCollectionChangedAction.Add:

                // Only Add notifications matter. The first newly added job whose ID is expected is
                // removed from the set and announced with a null sender.
                var job = args.NewItems.OfType<AnalysisJobDM>().FirstOrDefault( j => _expectedJobs.Contains( j.JobID ) );
                if( job == null )
                    return;

                _expectedJobs.Remove( job.JobID );
                SimulationStarted?.Invoke( null, new SimulationStartedEventArgs( job.Name, job.JobID ) );

                break;
            }
        }
    }
}
