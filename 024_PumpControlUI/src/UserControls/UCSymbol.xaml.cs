/*
 * Describes an icon control by a symbol kind and a colour. It carries a table of relative image
 * paths under UCSymbolImages, named by symbol, colour and pixel size. Symbol, Color, State, the
 * image dimensions and ImagePath are separate auto-properties, so setting one leaves the others
 * unchanged. The class implements INotifyPropertyChanged by declaring the PropertyChanged event.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PumpControl_UI.UserControls
{
    /// <summary>
    /// Interaction logic for UCSymbol.xaml
    /// </summary>
    public partial class UCSymbol : UserControl, INotifyPropertyChanged
    {
        #region Type Declarations
        /// <summary>
        /// The 22 members are numbered from 0 in declaration order, Engine = 0 through Weight = 21.
        /// Inserting a member in the middle shifts the numbers of all later ones. A Symbols field
        /// defaults to Engine.
        /// </summary>
        public enum Symbols
        {
            Engine,
            Transmission,
            Pump,
            Hydraulic,

            /// <summary>
            /// Lockup has a generic member plus three state members. The path table holds images
            /// only for the Active, Inactive and Inhibit variants, with none for plain Lockup.
            /// </summary>
            Lockup,
            LockupActive,
            LockupInactive,
            LockupInhibit,

            Start,
            Stop,
            Settings,

            Flowmeter,
            FlowmeterTotal,
            Pressure,
            Speed,

            Down1,
            Down2,
    
            Up1,
            Up2,

            Power,
        
            Menu,

            Weight
        }

        /// <summary>
        /// Values run from Inactive = 0 to Active = 6, so Color defaults to Inactive. The states
        /// Inactive and Active sit beside the real colour names.
        /// </summary>
        public enum Colors
        {
            Inactive,
            Gray,
            Green,
            Yellow,
            Red,
            White,
            Active
        }
        #endregion Type Declarations
    
        #region Constants
        /// <summary>
        /// Each path follows the pattern symbol, colour, then size in pixels, for example
        /// EngineGreen36x36.png. The paths are relative with no pack URI prefix, so they resolve
        /// against the base URI of whatever loads them.
        /// </summary>
        public const string ENGINE_INACTIVE = "UCSymbolImages/EngineInactive36x36.png";
        public const string ENGINE_GRAY = "UCSymbolImages/EngineGray36x36.png";
        public const string ENGINE_GREEN = "UCSymbolImages/EngineGreen36x36.png";
        public const string ENGINE_YELLOW = "UCSymbolImages/EngineYellow36x36.png";
        public const string ENGINE_RED = "UCSymbolImages/EngineRed36x36.png";

        public const string TRANSMISSION_INACTIVE = "UCSymbolImages/TransmissionInactive36x36.png";
        public const string TRANSMISSION_GRAY = "UCSymbolImages/TransmissionGray36x36.png";
        public const string TRANSMISSION_GREEN = "UCSymbolImages/TransmissionGreen36x36.png";
        public const string TRANSMISSION_YELLOW = "UCSymbolImages/TransmissionYellow36x36.png";
        public const string TRANSMISSION_RED = "UCSymbolImages/TransmissionRed36x36.png";

        public const string HYDRAULIC_INACTIVE = "UCSymbolImages/HydraulicInactive36x36.png";
        public const string HYDRAULIC_GRAY = "UCSymbolImages/HydraulicGray36x36.png";
        public const string HYDRAULIC_GREEN = "UCSymbolImages/HydraulicGreen36x36.png";
        public const string HYDRAULIC_YELLOW = "UCSymbolImages/HydraulicYellow36x36.png";
        public const string HYDRAULIC_RED = "UCSymbolImages/HydraulicRed36x36.png";

        public const string PUMP_INACTIVE = "UCSymbolImages/PumpInactive36x36.png";
        public const string PUMP_GRAY = "UCSymbolImages/PumpGray36x36.png";
        public const string PUMP_GREEN = "UCSymbolImages/PumpGreen36x36.png";
        public const string PUMP_YELLOW = "UCSymbolImages/PumpYellow36x36.png";
        public const string PUMP_RED = "UCSymbolImages/PumpRed36x36.png";

        /// <summary>
        /// Lockup paths vary by state and colour. Active has gray, green, yellow and red; Inactive
        /// adds white to those; Inhibit has only gray, red and white.
        /// </summary>
        public const string LOCKUP_ACTIVE_GRAY = "UCSymbolImages/LockupActiveGray36x36.png";
        public const string LOCKUP_ACTIVE_GREEN = "UCSymbolImages/LockupActiveGreen36x36.png";
        public const string LOCKUP_ACTIVE_YELLOW = "UCSymbolImages/LockupActiveYellow36x36.png";
        public const string LOCKUP_ACTIVE_RED = "UCSymbolImages/LockupActiveRed36x36.png";
        public const string LOCKUP_INACTIVE_WHITE = "UCSymbolImages/LockupInactiveWhite36x36.png";
        public const string LOCKUP_INACTIVE_GRAY = "UCSymbolImages/LockupInactiveGray36x36.png";
        public const string LOCKUP_INACTIVE_GREEN = "UCSymbolImages/LockupInactiveGreen36x36.png";
        public const string LOCKUP_INACTIVE_YELLOW = "UCSymbolImages/LockupInactiveYellow36x36.png";
        public const string LOCKUP_INACTIVE_RED = "UCSymbolImages/LockupInactiveRed36x36.png";
        public const string LOCKUP_INHIBIT_GRAY = "UCSymbolImages/LockupInhibitGray36x36.png";
        public const string LOCKUP_INHIBIT_RED = "UCSymbolImages/LockupInhibitRed36x36.png";
        public const string LOCKUP_INHIBIT_WHITE = "UCSymbolImages/LockupInhibitWhite36x36.png";

        /// <summary>
        /// Start and Stop each come only in their own signal colour and gray, and Settings only in
        /// gray.
        /// </summary>
        public const string START_GREEN = "UCSymbolImages/StartGreen36x36.png";
        public const string START_GRAY = "UCSymbolImages/StartGray36x36.png";
        public const string STOP_RED = "UCSymbolImages/StopRed36x36.png";
        public const string STOP_GRAY = "UCSymbolImages/StopGray36x36.png";
        public const string SETTINGS_GRAY = "UCSymbolImages/SettingsGray36x36.png";

        public const string FLOWMETER_GRAY = "UCSymbolImages/FlowmeterGray36x36.png";
        public const string FLOWMETER_WHITE = "UCSymbolImages/FlowmeterWhite36x36.png";
        /// <summary>
        /// The two FlowmeterTotal images are 56x36, the only non-square size in the table; the
        /// others are all 36x36.
        /// </summary>
        public const string FLOWMETER_TOTAL_GRAY = "UCSymbolImages/FlowmeterTotalGray56x36.png";
        public const string FLOWMETER_TOTAL_WHITE = "UCSymbolImages/FlowmeterTotalWhite56x36.png";
        public const string PRESSURE_GRAY = "UCSymbolImages/PressureGray36x36.png";
        public const string PRESSURE_WHITE = "UCSymbolImages/PressureWhite36x36.png";
        public const string SPEED_GRAY = "UCSymbolImages/SpeedGray36x36.png";
        public const string SPEED_WHITE = "UCSymbolImages/SpeedWhite36x36.png";

        /// <summary>
        /// The four arrow symbols each come in Inactive, Gray and White, with no coloured variant.
        /// </summary>
        public const string DOWN1_INACTIVE = "UCSymbolImages/Down1Inactive36x36.png";
        public const string DOWN1_GRAY = "UCSymbolImages/Down1Gray36x36.png";
        public const string DOWN1_WHITE = "UCSymbolImages/Down1White36x36.png";
    
        public const string DOWN2_INACTIVE = "UCSymbolImages/Down2Inactive36x36.png";
        public const string DOWN2_GRAY = "UCSymbolImages/Down2Gray36x36.png";
        public const string DOWN2_WHITE = "UCSymbolImages/Down2White36x36.png";

        public const string UP1_INACTIVE = "UCSymbolImages/Up1Inactive36x36.png";
        public const string UP1_GRAY = "UCSymbolImages/Up1Gray36x36.png";
        public const string UP1_WHITE = "UCSymbolImages/Up1White36x36.png";
    
        public const string UP2_INACTIVE = "UCSymbolImages/Up2Inactive36x36.png";
        public const string UP2_GRAY = "UCSymbolImages/Up2Gray36x36.png";
        public const string UP2_WHITE = "UCSymbolImages/Up2White36x36.png";

        /// <summary>
        /// Power has no gray image, only Inactive, Green and Red.
        /// </summary>
        public const string POWER_INACTIVE = "UCSymbolImages/PowerInactive36x36.png";
        public const string POWER_GREEN = "UCSymbolImages/PowerGreen36x36.png";
        public const string POWER_RED = "UCSymbolImages/PowerRed36x36.png";

        /// <summary>
        /// Menu exists only in gray, and Weight only in gray and white.
        /// </summary>
        public const string MENU_GRAY = "UCSymbolImages/MenuGray36x36.png";
        public const string WEIGHT_GRAY = "UCSymbolImages/WeightGray36x36.png";
        public const string WEIGHT_WHITE = "UCSymbolImages/WeightWhite36x36.png";
        
        #endregion Constants

        #region Class Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Class Events

        #region Properties
        /// <summary>
        /// Symbol defaults to Engine and Color to Inactive, the zero members of their enums.
        /// </summary>
        public Symbols Symbol { get; set; }
        public Colors Color { get; set; }

        public double ImageSize { set { } }
        /// <summary>
        /// Height and width are separate values, which the 56x36 images need; both default to 0.
        /// </summary>
        public double ImageHeight { get; set; }
        public double ImageWidth { get; set; }

        /// <summary>
        /// An int with no range check that defaults to 0.
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// A free-standing string that defaults to null; none of these properties derive it from
        /// Symbol and Color.
        /// </summary>
        public string ImagePath { get; set; }
        #endregion Properties
    }

}
