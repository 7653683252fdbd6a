/*
 * Carries one image-save job: the chart, an NC options object and a file name. Only the second
 * constructor sets the file name, so the first leaves FileName null.
 */
using Arction.Wpf.Charting;
using A;

namespace Arction.Wpf.Charting.Internal
{
	internal class ImageSaveRequest
	{
		internal NC Options;
		internal LightningChart Chart;
		internal string FileName;

		public ImageSaveRequest( LightningChart chart, NC options)
		{
			this.Options = options;
			this.Chart = chart;
		}
		public ImageSaveRequest( LightningChart chart, NC options, string fileName)
		{
			this.Options = options;
			this.Chart = chart;
			this.FileName = fileName;
		}
	}
}
