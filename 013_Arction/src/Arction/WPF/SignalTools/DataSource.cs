using System.Windows;
using System.Windows.Markup;

namespace Arction.WPF.SignalTools
{
	/// <summary>
	/// <para>
	/// Helper class to get the relevant <see cref="IDataSource"/> object (normally this is the <see cref="Arction.WPF.SignalTools.DataSourceViewModel"/> object).
	/// </para>
	/// </summary>
	public static class DataSource
	{
		/// <summary>
		/// <para>
		/// The the <see cref="Arction.WPF.SignalTools.DataSourceViewModel"/> object in XAML. The value is automatically binded to <see cref="Arction.WPF.SignalTools.DataSourceViewModel"/> object when WpfDataSource is initialized.
		/// </para>
		/// 
		/// <para>
		/// See example.<br/><br/>
		/// 
		/// <![CDATA[
		/// <StackPanel DataContext="{dt:DataSource ('06CE2EFF-8D2C-4429-8F82-E31517823063')}" >
		///
		/// ]]>
		/// </para>
		/// </summary>
		public const string ViewModelResourceKey = "06CE2EFF-8D2C-4429-8F82-E31517823063";

		/// <summary>
		/// <para>
		///	Gets the data source. The data source object can either be provided as object itself or as a framework element (normally WPF Window) which DataContext is pointing for the <see cref="IDataSource" /> object usually <see cref="Arction.WPF.SignalTools.DataSourceViewModel" />.
		/// </para>
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <returns></returns>
		public static IDataSource GetDataSource(object obj)
		{
			// The object itself is checked first, so an element that implements IDataSource is
			// returned even if its DataContext holds another source.
			IDataSource dataSource = obj as IDataSource;
			if (dataSource == null)
			{
				// Only a FrameworkElement has its DataContext checked; only that one level is
				// looked at, not parent elements.
				var dep = obj as FrameworkElement;
				if (dep != null)
				{
					dataSource = dep.DataContext as IDataSource;
				}
			}

			// Returns null when obj is null, is neither kind, or its DataContext is not an
			// IDataSource.
			return dataSource;
		}
	}
}
