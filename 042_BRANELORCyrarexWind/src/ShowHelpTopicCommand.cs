/*
 * Opens the in-app help view at a help provider's URL, and is bound to WPF's built-in Help
 * command.
 */
using BRANELOR.Cyrarex.Util.CommandSystem;
using System.Windows.Input;
using BRANELOR.Cyrarex.DataModels;

namespace BRANELOR.Cyrarex.Wind {
	public class ShowHelpTopicCommand : CommandModel {
		IHelpProvider _helpProvider;

		public ShowHelpTopicCommand(IHelpProvider helpProvider)
			: base(ApplicationCommands.Help) {
			_helpProvider = helpProvider;

			this.AcceleratorKey = 'h';

			// A null or empty title gives the plain name Help; otherwise the title is appended to
			// the name.
			if (string.IsNullOrEmpty(_helpProvider.HelpTitle)) {
				this.Name = "Help";
			} else {
				this.Name = "Show Help for " + _helpProvider.HelpTitle;
			}
			this.IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/Help.png";
		}

		protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e) {
			// The URL is set before the view is shown and selected, and any exception here is
			// swallowed.
			try {
				App.MainView.HelpView.URL = _helpProvider.HelpURL;
				App.MainView.HelpView.IsVisible = true;
				App.MainView.HelpView.IsSelected = true;
			} catch {
				//Mute any help exceptions
			}

		}
	}
}
