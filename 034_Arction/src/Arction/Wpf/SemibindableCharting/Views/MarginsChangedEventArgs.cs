using System.Windows;
namespace Arction.Wpf.SemibindableCharting.Views
{
	/// <summary>
	/// Chart margins have been changed.
	/// </summary>
    public class MarginsChangedEventArgs : ChartEventArgs
    {
        /// <summary>
        /// New left margin
        /// </summary>
        public int NewMarginLeft;

        /// <summary>
        /// Old left margin
        /// </summary>
        public int OldMarginLeft;

        /// <summary>
        /// New top margin
        /// </summary>
        public int NewMarginTop;

        /// <summary>
        /// Old top margin
        /// </summary>
        public int OldMarginTop;

        /// <summary>
        /// New bottom margin
        /// </summary>
        public int NewMarginBottom;

        /// <summary>
        /// Old bottom margin
        /// </summary>
        public int OldMarginBottom;

        /// <summary>
        /// New right margin
        /// </summary>
        public int NewMarginRight;

        /// <summary>
        /// Old right margin
        /// </summary>
        public int OldMarginRight;
    }
}
