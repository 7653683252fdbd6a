/*
 * Extends the WPF Button with Pressed, Released and ReleasedDelayed events and with settings for a
 * delayed release and for repeated firing while pressed; the setting names give their times in
 * milliseconds.
 */
using System;
using System.Timers;
using System.Windows.Controls;
using PumpControl;

namespace PumpControl_UI.UserControls
{
    public class PressReleaseButton : Button
    {
        #region Type Declarations
        #endregion Type Declarations

        #region Class Events
        public event System.EventHandler Pressed;
        public event System.EventHandler Released;
        public event System.EventHandler ReleasedDelayed;
        #endregion Class Events

        #region Properties
        public double ReleaseDelayedDelayMs { get; set; }
        /// <summary>
        /// All four settings are plain auto-properties, so each starts at 0 or false until it is
        /// set.
        /// </summary>
        public bool PressedRepeating { get; set; }
        public double PressedRepeatingPeriodMs { get; set; }
        public double PressedRepeatingDelayMs { get; set; }
        #endregion Properties

        #region Class Event Overrides
        #endregion Class Event Overrides

        #region Event Handling
        #endregion Event Handling

    }
}
