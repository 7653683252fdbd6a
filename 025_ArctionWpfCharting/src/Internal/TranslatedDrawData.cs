/*
 * Collects the geometry and styling for one draw item of a given kind: points, optional per-point
 * colors, scale factors, a pen, a brush, an image and two spare numeric values. The AddPoints
 * overloads convert several point types to System.Drawing.PointF and append them. SetPoint writes
 * by index and fills any gap with default values. SetPen and SetBrush replace the owned GDI+
 * objects, which Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using A;

namespace Arction.Wpf.Charting.Internal
{
    internal class TranslatedDrawData : Arction.RenderingEngine.DrawData
    {
        internal enum DrawDataKind
        {
            Empty = 0, Line, Curve, Node, Shape, Rect, String, Wave, Worminess, Tube
        }
        internal List<System.Drawing.PointF> Points;
        internal List<System.Drawing.Color> Colors;
        /// <summary>
        /// The constructor does not create this list, unlike Points and Colors, so it stays null
        /// until assigned.
        /// </summary>
        internal List<System.Drawing.Color> SecondaryColors;
        internal float ScaleX = 1.0F;
        internal float ScaleY = 1.0F;
        internal TranslatedDrawData.DrawDataKind Kind;
        internal System.Drawing.Pen Pen;
        internal System.Drawing.Brush Brush;
        internal System.Drawing.Image Image;
        internal float FloatValue;
        internal int IntValue;

        /// <summary>
        /// The lists start with room for 100 entries each. The default black Pen and Brush belong
        /// to this instance until SetPen or SetBrush replaces them or Dispose releases them.
        /// </summary>
        public TranslatedDrawData( TranslatedDrawData.DrawDataKind kind)
        {
            this.Kind = kind;
            this.Points = new List<System.Drawing.PointF>( 100 );
            Colors = new List<System.Drawing.Color>( 100 );
            Pen = new System.Drawing.Pen( System.Drawing.Color.Black );
            Brush = new SolidBrush( System.Drawing.Color.Black );
        }

        protected override void Dispose( bool disposing)
        {
            if (disposing)
            {
                // TC.PB receives this instance before the pen and brush are released.
                TC.PB( this );
                if (Brush != null)
                {
                    Brush.Dispose();
                    Brush = null;
                }
                if (Pen != null)
                {
                    Pen.Dispose();
                    Pen = null;
                }
            }
            base.Dispose( disposing);
        }

        /// <summary>
        /// Every AddPoints overload appends to the existing lists, and none of them clears the
        /// lists first.
        /// </summary>
        public void AddPoints( List<System.Drawing.PointF> points)
        {
            this.Points.AddRange( points );
        }

        /// <summary>
        /// The two lists are appended separately, so their lengths are never checked against each
        /// other.
        /// </summary>
        public void AddPoints( List<System.Drawing.PointF> points, List<System.Drawing.Color> colors)
        {
            this.Points.AddRange( points );
            this.Colors.AddRange( colors );
        }

        /// <summary>
        /// Copies each point's X and Y into a new PointF list, then appends that list in one
        /// AddRange.
        /// </summary>
        public void AddPoints( Arction.Wpf.Charting.PointFloat[] points)
        {
            int count = points.Length;
            List<System.Drawing.PointF> list = new List<System.Drawing.PointF>( count );
            for (int i = 0; i < count; i++)
            {
                list.Add( new System.Drawing.PointF( points[i].X, points[i].Y ) );
            }
            this.Points.AddRange( list );
        }
        internal void AddPoints( Arction.RenderingDefinitions.PointFloat[] points)
        {
            int count = points.Length;
            List<System.Drawing.PointF> list = new List<System.Drawing.PointF>( count );
            for (int i = 0; i < count; i++)
            {
                list.Add( new System.Drawing.PointF( points[i].X, points[i].Y ) );
            }
            this.Points.AddRange( list );
        }

        /// <summary>
        /// All colors are appended, whatever the number of points.
        /// </summary>
        internal void AddPoints( Arction.RenderingDefinitions.PointFloat[] points, System.Drawing.Color[] colors)
        {
            int count = points.Length;
            List<System.Drawing.PointF> list = new List<System.Drawing.PointF>( count );
            for (int i = 0; i < count; i++)
            {
                list.Add( new System.Drawing.PointF( points[i].X, points[i].Y ) );
            }
            this.Points.AddRange( list );
            this.Colors.AddRange( colors );
        }

        public void AddPoints( Arction.Wpf.Charting.PointFloat[] points, System.Drawing.Color[] colors)
        {
            int count = points.Length;
            List<System.Drawing.PointF> list = new List<System.Drawing.PointF>( count );
            List<System.Drawing.Color> colorList = new List<System.Drawing.Color>( count );
            // Only the first points.Length colors are taken, so a shorter colors array throws
            // IndexOutOfRangeException and extra colors are ignored.
            for (int i = 0; i < count; i++)
            {
                list.Add( new System.Drawing.PointF( points[i].X, points[i].Y ) );
                colorList.Add( colors[i] );
            }
            this.Points.AddRange( list );
            this.Colors.AddRange( colorList );
        }
        public void AddPoints( System.Drawing.PointF[] points)
        {
            this.Points.AddRange( points );
        }
        public void AddPoints( System.Drawing.PointF[] points, System.Drawing.Color[] colors)
        {
            this.Points.AddRange( points );
            this.Colors.AddRange( colors );
        }

        /// <summary>
        /// Takes ownership of the given pen. The current pen is disposed unless it is the same
        /// instance, and Dispose later releases the new one. SetBrush below follows the same rule.
        /// </summary>
        public void SetPen( System.Drawing.Pen pen)
        {
            if (Pen != null && Pen != pen)
            {
                Pen.Dispose();
            }
            Pen = pen;
        }
        public void SetBrush( System.Drawing.Brush brush)
        {
            if (Brush != null && Brush != brush)
            {
                Brush.Dispose();
            }
            Brush = brush;
        }

        /// <summary>
        /// A list holding more items than the requested capacity is emptied first, because
        /// List&lt;T&gt;.Capacity cannot be set below Count. For example, with 150 points, 40
        /// colors and a capacity of 100, Points is cleared and the 40 colors are kept.
        /// </summary>
        public void SetCapacity( int capacity)
        {
            if (this.Points.Count > capacity)
            {
                this.Points.Clear();
            }
            if (Colors.Count > capacity)
            {
                Colors.Clear();
            }
            this.Points.Capacity = capacity;
            Colors.Capacity = capacity;
        }

        /// <summary>
        /// Writes the point and color at index, first filling both lists with default values up to
        /// index. Example: with 2 points and an index of 5, defaults fill indices 2–4, then the
        /// point is appended as index 5.
        /// </summary>
        public void SetPoint( int index, System.Drawing.PointF point, System.Drawing.Color color = default(System.Drawing.Color))
        {
            while (this.Points.Count < index)
            {
                this.Points.Add( default(System.Drawing.PointF) );
            }
            // Colors is filled separately from Points, so a Colors list shorter than Points still
            // gets an entry at index.
            while (this.Colors.Count < index)
            {
                this.Colors.Add( default(System.Drawing.Color) );
            }
            if (this.Points.Count == index)
            {
                this.Points.Add( point );
            }
            else
            {
                this.Points[index] = point;
            }
            if (this.Colors.Count == index)
            {
                this.Colors.Add( color );
                return;
            }
            this.Colors[index] = color;
        }      
    }
}
