using System;
using System.ComponentModel;

namespace Arction.LightningChartUltimate.Maps
{
    /// <summary>
    /// Provides data for a map load error event.
    /// </summary>
    [Description("Load error event arguments.")]
    public class LoadErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Return short error string.
        /// </summary>
        [Description("Short error string.")]
        public String ShortError
        {
            get { return this.m_strShort; }
        }

        /// <summary>
        /// Return detailed description of the error.
        /// </summary>
        [Description("Detailed description.")]
        public String Description
        {
            get { return this.m_strDesc; }
        }

        /// <summary>
        /// Return name of the map.
        /// </summary>
        [Description("Map name.")]
        public String MapName
        {
            get { return this.m_strName; }
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public LoadErrorEventArgs(String shortError, String description, String mapName)
        {
            this.m_strShort = shortError;
            this.m_strDesc = description;
            this.m_strName = mapName;
        }

        private String m_strShort;
        private String m_strDesc;
        private String m_strName;
    }
}
