/*
 * Hosts the general data bar view; when built with a MultiPumpControl it keeps that object and
 * makes it the DataContext, so bindings in the view resolve against it, while the parameterless
 * constructor leaves DataContext to be inherited or set elsewhere.
 */
using System.Windows.Controls;
using PumpControl;

namespace PumpControl_UI.UserControls
{
    public partial class UCGeneralDataBar : UserControl
    {
        /// <summary>
        /// The multi pump control
        /// </summary>
        private readonly MultiPumpControl multiPumpControl;

        /// <summary>
        /// Constructor
        /// </summary>
        public UCGeneralDataBar()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="multiPumpControl"></param>
        public UCGeneralDataBar(MultiPumpControl multiPumpControl)
        {
            this.multiPumpControl = multiPumpControl;
            InitializeComponent();
            DataContext = multiPumpControl;
        }
    }
}
