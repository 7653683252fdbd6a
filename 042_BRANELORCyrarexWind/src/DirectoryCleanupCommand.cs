/*
 * Defines a Directory Cleanup menu command with a name and a delete icon; its CanExecute handler
 * answers true and marks the query handled, so the command is not disabled.
 */
using System.Windows.Input;
using BRANELOR.Cyrarex.Util.CommandSystem;

namespace BRANELOR.Cyrarex.Wind {
	public class DirectoryCleanupCommand : CommandModel {
		public DirectoryCleanupCommand()
			: base() {
			this.Name = "Directory Cleanup...";
			this.IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Delete2.png";
		}

		protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = true;
			e.Handled = true;
		}

		protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e) {
		}
	}
}
