using System.Windows;
using Size = System.Windows.Size;
using System.Windows.Input;
namespace Arction.Wpf.SemibindableCharting.Views
{
	/// <summary>
	/// Series title mouse action.
	/// </summary>
    public class SeriesTitleMouseActionEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Series
        /// </summary>
        public MouseItemBase Series;

        /// <summary>
        /// MouseEventArguments
        /// </summary>
        public MouseEventArgs MouseEventArguments;        
    }
}
