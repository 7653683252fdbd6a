using System;
using Arction.RenderingDefinitions;
using SharpDX;

namespace Arction.WinForms.Charting.Annotations
{
    /// <summary>
    /// Geometry of an annotation's box and text (written for this build from AnnotationBase, which calls it). The
    /// box of size at location is placed by its anchor (a fraction of the size from its top-left corner) and turned
    /// by the angle (degrees) about location.
    /// </summary>
    internal static class AnnotationGeometry
    {
        /// <summary>How far v reaches along onto, in lengths of onto (1 at its end).</summary>
        internal static float ProjectionRatio(Vector2 v, Vector2 onto)
        {
            float lengthSquared = onto.LengthSquared();
            if (lengthSquared == 0f)
                return 0f;
            return Vector2.Dot(v, onto) / lengthSquared;
        }

        internal static PointFloat[] ToPointArray(Vector2[] vectors)
        {
            PointFloat[] points = new PointFloat[vectors.Length];
            for (int i = 0; i < vectors.Length; i++)
                points[i] = new PointFloat(vectors[i].X, vectors[i].Y);
            return points;
        }

        /// <summary>
        /// The point the text is aligned at within the box: its edge or centre by the alignments, padding inside
        /// the edges. textNeutralLocation is that point in the unturned box, textLocation the point turned with
        /// the box.
        /// </summary>
        internal static void CalculateTextCoordinates(SizeFloat size, PointFloat location, PointFloat anchor, AlignmentHorizontal horizontal,
            AlignmentVertical vertical, double angle, int padding, out PointFloat textLocation, out PointFloat textNeutralLocation)
        {
            float left = location.X - anchor.X * size.Width;
            float top = location.Y - anchor.Y * size.Height;
            float x;
            float y;
            switch (horizontal)
            {
                case AlignmentHorizontal.Left: x = left + padding; break;
                case AlignmentHorizontal.Right: x = left + size.Width - padding; break;
                default: x = left + size.Width / 2f; break;
            }
            switch (vertical)
            {
                case AlignmentVertical.Top: y = top + padding; break;
                case AlignmentVertical.Bottom: y = top + size.Height - padding; break;
                default: y = top + size.Height / 2f; break;
            }
            textNeutralLocation = new PointFloat(x, y);
            textLocation = Rotate(textNeutralLocation, location, angle);
        }

        /// <summary>
        /// Whether point lies in the text of the given size centred at textLocation and turned by the angle.
        /// </summary>
        internal static bool IsPointInTextArea(PointFloat point, PointFloat textLocation, PointFloat textNeutralLocation, SizeFloat textSize, double angle)
        {
            PointFloat local = Rotate(point, textLocation, -angle);
            return Math.Abs(local.X - textLocation.X) <= textSize.Width / 2f && Math.Abs(local.Y - textLocation.Y) <= textSize.Height / 2f;
        }

        private static PointFloat Rotate(PointFloat point, PointFloat center, double angleDegrees)
        {
            if (angleDegrees == 0.0)
                return point;
            double radians = angleDegrees * Math.PI / 180.0;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            double dx = point.X - center.X;
            double dy = point.Y - center.Y;
            return new PointFloat((float)(center.X + dx * cos - dy * sin), (float)(center.Y + dx * sin + dy * cos));
        }
    }
}
