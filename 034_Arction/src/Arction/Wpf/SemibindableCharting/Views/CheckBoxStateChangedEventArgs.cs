using System.Windows;
namespace Arction.Wpf.SemibindableCharting.Views
{
	/// <summary>
	/// Checkbox's state has been changed.
	/// </summary>
    public class CheckBoxStateChangedEventArgs: ChartEventArgs
    {
        /// <summary>
        /// Every time you check/uncheck a CheckBox, this variable is set to true/false. 
        /// It represents the new state of the CheckBox at that moment.
        /// </summary>
        public bool IsChecked;

        /// <summary>
        /// Series.
        /// </summary>
        public MouseItemBase Series;                       
    }
}
