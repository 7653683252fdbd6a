/*
 * Pairs the item stored in Series with the Windows Forms mouse arguments behind the action.
 */
using System.Xml.Serialization;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
namespace Arction.WinForms.Charting.Views
{
    public class SeriesTitleMouseActionEventArgs : ChartEventArgs
    {
        #region Fields



        public MouseItemBase Series;
        public System.Windows.Forms.MouseEventArgs MouseEventArguments;
        #endregion

        #region Constructors (1)



        /// <summary>
        /// Both fields stay null until assigned after construction.
        /// </summary>
        public SeriesTitleMouseActionEventArgs()
        {
        }

        #endregion
    }
}
