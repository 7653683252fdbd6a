/*
 * Runs whichever simulation the simulations view reports as active, asking WindAnalysisManager
 * both whether it may run and to start it.
 */
using System.Windows.Input;
using BRANELOR.Cyrarex.Util.CommandSystem;
using BRANELOR.Cyrarex.Wind.Project;

namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// Run the simulation that is active in the simulations view
    /// </summary>
    public class RunCurrentSimulationCommand : CommandModel
    {
        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The active simulation is fetched on each query, so enabling follows the current
            // selection in the simulations view.
            SimulationData activeSimulation = App.MainView.SimulationsView.GetActiveSimulation();
            e.CanExecute = (activeSimulation != null) && WindAnalysisManager.Instance.CanRunSimulation(activeSimulation);
            e.Handled = true;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SimulationData activeSimulation = App.MainView.SimulationsView.GetActiveSimulation();
            // Fetched again rather than kept from CanExecute; a null result does nothing.
            if (activeSimulation != null)
            {
                WindAnalysisManager.Instance.RunSimulation(activeSimulation);
            }
        }
    }
}
