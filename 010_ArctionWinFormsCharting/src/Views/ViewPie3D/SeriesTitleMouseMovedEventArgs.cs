using System.Security.Cryptography;


using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

using SharpDX;


namespace Arction.WinForms.Charting.Views.ViewPie3D
{
    #region PieSeriestitleTypesLC
    /// <summary>
    /// Title mouse moved event arguments.
    /// </summary>
    public class SeriesTitleMouseMovedEventArgs : ChartEventArgs
    {
        /// <summary>
        /// Pie slice.
        /// </summary>
        public PieSlice Series;



        /// <summary>
        /// Constructor.
        /// </summary>
        public SeriesTitleMouseMovedEventArgs()
            : base()
        {

            

        }




    }
    #endregion
}
