/*
 * Carries the before and after values of each of the four margins as public integer fields.
 */
using System.Xml.Serialization;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
namespace Arction.WinForms.Charting.Views
{
    public class MarginsChangedEventArgs : ChartEventArgs
    {
        #region Fields



        public int NewMarginLeft;
        public int OldMarginLeft;
        public int NewMarginTop;
        public int OldMarginTop;
        public int NewMarginBottom;
        public int OldMarginBottom;
        public int NewMarginRight;
        public int OldMarginRight;
        #endregion

        #region Constructors (1)



        /// <summary>
        /// Every field stays zero until the code raising the event assigns it after construction.
        /// </summary>
        public MarginsChangedEventArgs()
        {
        }

        #endregion
    }
}
