/*
 * Event arguments for a failure to load a map. They carry a short error text, a longer description
 * and the map's name, each set once in the constructor and exposed through a read-only property.
 */
using System;
using System.ComponentModel;

namespace Arction.WPF.LightningChartUltimate.Maps
{
    /// <summary>Load error event arguments.</summary>
    [Description("Load error event arguments.")]
    public class LoadErrorEventArgs : EventArgs
    {
        private string m_stringShortError;
        private string m_stringDescription;
        private string m_stringMapName;

        /// <summary>Constructor.</summary>
        /// <param name="shortError">Short error.</param>
        /// <param name="description">More detailed description.</param>
        /// <param name="mapName">Map name.</param>
        public LoadErrorEventArgs(string shortError, string description, string mapName)
        {
            // Values are stored as given; the constructor does not reject null, so readers of
            // these properties should allow for it.
            m_stringShortError = shortError;
            m_stringDescription = description;
            m_stringMapName = mapName;
        }

        /// <summary>Short error string.</summary>
        [Description("Short error string.")]
        public string ShortError {
            get{return m_stringShortError;}
        }
        /// <summary>More detailed description.</summary>
        [Description("Detailed description.")]
        public string Description {
            get{return m_stringDescription;}
        }
        /// <summary>Map name.</summary>
        [Description("Map name.")]
        public string MapName {
            get{return m_stringMapName;}
        }
    }
}
