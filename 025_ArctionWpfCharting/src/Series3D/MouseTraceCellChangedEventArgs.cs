/*
 * Event data holding a surface series and the new row and column of a cell.
 */
namespace Arction.Wpf.Charting.Series3D 
{ 
    public class MouseTraceCellChangedEventArgs : ChartEventArgs
    {
        public int NewRow; 
        public int NewColumn;
        public SurfaceSeries3DBase Series; 

        public MouseTraceCellChangedEventArgs()
        {
        } 
    }
} 
