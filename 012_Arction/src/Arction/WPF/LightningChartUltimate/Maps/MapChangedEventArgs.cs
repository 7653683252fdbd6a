/*
 * Carries the names of the previous map and the new map to handlers of a map change. Both names
 * are fixed in the constructor and exposed read-only.
 */
using System;
using System.ComponentModel;

namespace Arction.WPF.LightningChartUltimate.Maps
{
    /// <summary>
    /// Map changed event arguments.
    /// </summary>
    [Description("Map changed event arguments.")]
    public class MapChangedEventArgs : EventArgs
    {
        string m_oldMapName;
        string m_newMapName;
        /// <summary>
        /// Stores both names as given, without checks; either may be null, or the two may be equal.
        /// </summary>
        public MapChangedEventArgs(string oldMapName, string newMapName)
        {
            m_oldMapName = oldMapName;
            m_newMapName = newMapName;
        }

        #region Properties
        /// <summary>
        /// Old map name.
        /// </summary>
        [Description("Old map name.")]
        public string OldMapName
        {
            get
            {
                return m_oldMapName;
            }
        }
        /// <summary>
        /// New map name.
        /// </summary>
        [Description("New map name.")]
        public string NewMapName
        {
            get
            {
                return m_newMapName;
            }
        }
        #endregion
    }
}
