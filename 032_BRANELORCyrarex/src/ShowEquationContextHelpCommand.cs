/*
 * Shows itself only while the caret is on an equation, and opens the equation theory page in the
 * help view. It follows the editing context through two events subscribed in the constructor and
 * released in OnDispose.
 */
namespace BRANELOR.Cyrarex
{
    using BRANELOR.Cyrarex.KeywordFileEditor.KeywordView;
    using BRANELOR.Cyrarex.Util;
    using BRANELOR.Cyrarex.Util.CommandSystem;
    using System.Windows.Input;

    internal class ShowEquationContextHelpCommand : CommandModel
    {
        #region Fields
        private EditingContext _context = null;
        #endregion

        public ShowEquationContextHelpCommand(EditingContext context)
        {
            _context = context;
            // These subscriptions keep the command reachable from the context, so OnDispose must
            // run to detach them.
            _context.LineChanged += OnContextChanged;
            _context.CaretMovedInsideLine += OnContextChanged;
        }

        #region Methods

        private void OnContextChanged(object sender, System.EventArgs e)
        {
            // The update is deferred and reads IsOnEquation when it runs, not when the event
            // fired.
            ThreadingUtil.DelayRun(this, () => { this.IsVisible = _context.IsOnEquation; });
        }
        #endregion

        #region CommandModel

        public override void OnDispose()
        {
            _context.LineChanged -= OnContextChanged;
            _context.CaretMovedInsideLine -= OnContextChanged;
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // This is checked again at execution, so a stale visible state does nothing once the
            // caret has left the equation.
            if (_context.IsOnEquation)
            {
                try
                {
                    App.MainView.HelpView.URL = "theory_keyword_equations.html";
                    App.MainView.HelpView.IsVisible = true;
                    App.MainView.HelpView.IsSelected = true;
                }
                catch { }
            }
        }

        #endregion
    }
}
