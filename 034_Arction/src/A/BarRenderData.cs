/*
 * Collects per-bar drawing data for one bar series in four parallel lists, where entry i of each
 * list describes the same bar. Add appends one entry to all four, and Reset empties them between
 * passes and disposes the fills. Dispose releases the fills and drops every list, so calling Add
 * or Reset afterwards throws NullReferenceException.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal class BarRenderData : IDisposable
    {
        #region Private fields.
        private Arction.Wpf.SemibindableCharting.SeriesXY.BarSeries barSeries;
        #endregion

        /// <summary>
        /// Add writes all four lists together; appending to one list directly breaks the pairing of
        /// entries by position.
        /// </summary>
        internal List<System.Drawing.RectangleF> Rectangles = new List<System.Drawing.RectangleF>();
        internal List<double> Values = new List<double>();
        internal List<Arction.Wpf.SemibindableCharting.Fill> Fills = new List<Arction.Wpf.SemibindableCharting.Fill>();
        internal List<Int32> Indexes = new List<Int32>();

        public BarRenderData(Arction.Wpf.SemibindableCharting.SeriesXY.BarSeries series)
        {
            barSeries = series;
            Rectangles = new List<System.Drawing.RectangleF>();
            Values = new List<double>();
            Fills = new List<Arction.Wpf.SemibindableCharting.Fill>();
            Indexes = new List<Int32>();
        }

        #region Dispose

        /// <summary>
        /// Dispose the instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Fills != null)
                    Arction.Wpf.SemibindableCharting.ExtensionsClass.GB(Fills);
                if (Values != null)
                    Values.Clear();
                if (Indexes != null)
                    Indexes.Clear();
                if (Rectangles != null)
                    Rectangles.Clear();

            }
            // These run even when disposing is false, so the object never keeps its lists after
            // Dispose.
            Fills = null;
            Values = null;
            Indexes = null;
            Rectangles = null;
        }
        #endregion

        ///<summary>
        /// Resets the lists.
        ///</summary>
        public void Reset()
        {
            Rectangles.Clear();
            Values.Clear();
            // Fills passed to Add are disposed here, so a caller must not reuse a fill object
            // after Reset.
            foreach (var fill in Fills)
                fill.Dispose();
            Fills.Clear();
            Indexes.Clear();
        }

        ///<summary>
        /// Adds new value to the lists.
        ///</summary>
        public int Add(System.Drawing.RectangleF rectangle, double value, Arction.Wpf.SemibindableCharting.Fill fill, int index)
        {
            Rectangles.Add(rectangle);
            Values.Add(value);
            Fills.Add(fill);
            Indexes.Add(index);
            // Returns the new count, which is one more than the new entry's position: the first
            // Add returns 1.
            return Rectangles.Count;
        }
    }
}
