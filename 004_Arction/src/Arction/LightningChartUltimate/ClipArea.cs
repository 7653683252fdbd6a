using System;
using global::System.Drawing;
using System.ComponentModel;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Clip area. Prevents data owner series data from rendering in this area. 
    /// </summary>
    [Serializable]
    [Description("Clip area. Prevents data owner series data from rendering in this area. ")]
    public struct ClipArea
    {
        /// <summary>
        /// Begin value. Start clipping from here.
        /// </summary>
        [Description("Begin value. Start clipping from here.")]
        public double Begin;
        /// <summary>
        /// End value. End clipping here.
        /// </summary>
        [Description("End value. End clipping here.")]
        public double End;
        /// <summary>
        /// Clip direction, X or Y.
        /// </summary>
        [Description("Clip direction, X or Y.")]
        public ClipDirection ClipDirection;
        /// <summary>
        /// Margin pixels
        /// </summary>
        [Description("Margin pixels")]
        public int MarginPixels;
        /// <summary>
        /// Tag. Freely assignable object.
        /// </summary>
        [Description("Tag. Freely assignable object.")]
        public object Tag;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="begin">Begin value. Start clipping from here.</param>
        /// <param name="end">End value. End clipping here.</param>
        /// <param name="marginPixels">Margin pixels.</param>
        /// <param name="clipDirection">Clip direction, X or Y.</param>
        public ClipArea(double begin, double end, int marginPixels, ClipDirection clipDirection)
        {
            // Begin and End are stored as given; nothing checks that Begin is below End.
            Begin = begin;
            End = end;
            ClipDirection = clipDirection;
            MarginPixels = marginPixels;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="begin">Begin value. Start clipping from here.</param>
        /// <param name="end">End value. End clipping here.</param>
        /// <param name="marginPixels">Margin pixels.</param>
        /// <param name="clipDirection">Clip direction, X or Y.</param>
        /// <param name="tag">Tag assigned to this clip area. Freely assignable.</param>
        public ClipArea(double begin, double end, int marginPixels, ClipDirection clipDirection, object tag)
        {
            Begin = begin;
            End = end;
            ClipDirection = clipDirection;
            MarginPixels = marginPixels;
            Tag = tag;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="begin">Begin value. Start clipping from here.</param>
        /// <param name="end">End value. End clipping here.</param>
        /// <param name="clipDirection">Clip direction, X or Y.</param>
        public ClipArea(double begin, double end, ClipDirection clipDirection)
        {
            Begin = begin;
            End = end;
            ClipDirection = clipDirection;
            // With no margin given, the margin is zero pixels.
            MarginPixels = 0;
            Tag = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="begin">Begin value. Start clipping from here.</param>
        /// <param name="end">End value. End clipping here.</param>
        /// <param name="clipDirection">Clip direction, X or Y.</param>
        /// <param name="tag">Tag assigned to this clip area. Freely assignable.</param>
        public ClipArea(double begin, double end, ClipDirection clipDirection, object tag)
        {
            Begin = begin;
            End = end;
            ClipDirection = clipDirection;
            MarginPixels = 0;
            Tag = tag;
        }

        public override string ToString()
        {
            return "";
        }
    }
}
