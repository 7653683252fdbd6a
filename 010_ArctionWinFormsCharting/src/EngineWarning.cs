using System;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection.Emit;

//native imports
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Licensing;
#if NET45
using Arction.RenderingEngine11;
#else
using Arction.RenderingEngine9;
#endif

#region Using Directives

using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.TypeConverters;

#endregion

namespace Arction.WinForms.Charting
{
    #region EngineWarning

    /// <summary>
    /// Holds an engine warning.
    /// </summary>
    public struct EngineWarning
    {
        #region Members

        /// <summary>Severity of the message.</summary>
        public MessageSeverity MessageSeverity;

        /// <summary>Type of the message.</summary>
        public Arction.RenderingDefinitions.EngineMessageType MessageType;

        /// <summary>Description of the message</summary>
        public String Description;

        /// <summary>Additional details of the message.</summary>
        public String Details;

        /// <summary>Time when the message occurred.</summary>
        public DateTime TimeStamp;

        #endregion Members

        #region Operators (1)

        /// <summary>
        /// Explicit operator for conversion from native struct Arction.RenderingDefinitions.EngineWarning to EngineWarning.
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static explicit operator EngineWarning( Arction.RenderingDefinitions.EngineWarning src )
        { 
            return new EngineWarning
            {
                MessageSeverity = src.MessageSeverity,
                MessageType = src.MessageType,
                Description = src.Description,
                Details = src.Details,
                TimeStamp = src.TimeStamp
            };
        }

        #endregion Operators
    }
    #endregion

}
