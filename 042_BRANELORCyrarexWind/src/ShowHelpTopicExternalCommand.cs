/*
 * Opens a topic in the compiled help file Cyrarex.chm, stored under the configured help folder
 * beside the executing assembly. The file's existence is checked once at construction. That cached
 * flag both enables the command and guards the call that opens the help.
 */
using System.Windows.Input;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BRANELOR.Cyrarex.Util.CommandSystem;

namespace BRANELOR.Cyrarex.Wind {
	public class ShowHelpTopicExternalCommand : CommandModel {
		private string _helpTopic;

		private string _helpFileLocation;
		private bool _helpFileExists;

		public ShowHelpTopicExternalCommand(string topic, string commandName, string icon = @"pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ManualTopic.png") {
			_helpTopic = topic;

			this.Name = commandName;

			this.IconSource = icon;

			_helpFileLocation = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Cyrarex.Wind.Properties.Settings.Default.HelpFolder, @"Cyrarex.chm");

			// If the check throws, the flag keeps its default false and the command stays
			// disabled.
			try {
				_helpFileExists = File.Exists(_helpFileLocation);
			} catch {
			}
		}

		protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = _helpFileExists;
			e.Handled = true;
		}

		protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e) {
			if (_helpFileExists) {
				Help.ShowHelp(null, _helpFileLocation , HelpNavigator.Topic, _helpTopic);
			}
		}
	}
}
