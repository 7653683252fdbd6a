/*
 * Describes one range from Start to End with its min and max values, an index, screen bounds, a
 * highlight flag and optional sample values. Equality compares only Bounds and Highlighted, so
 * ranges with different Start or End but the same bounds and highlight state are equal. Clone
 * copies every field and gives the copy its own Values array.
 */
using System;
using System.Drawing;

namespace Arction.WinForms.Charting.Internal
{
	internal class ValueRange
	{
		public double Start;

		public double End;

		public double ValueMin;

		public double ValueMax;

		public int Index;

		public RectangleF Bounds;

		public bool Highlighted;

		public double[] Values;

		public ValueRange()
		{
			this.Index = -1;
		}

		public override string ToString()
		{
			return this.Start.ToString() + global::A.HM.C(32968) + this.End.ToString();
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			ValueRange other = obj as ValueRange;
			return other != null && this.Bounds.Equals(other.Bounds) && this.Highlighted == other.Highlighted;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Checks left for null first, so Equals is never called on null; two nulls compare equal.
		/// </summary>
		public static bool operator ==(ValueRange left, ValueRange right)
		{
			if (ReferenceEquals(left, null))
			{
				return ReferenceEquals(right, null);
			}
			return left.Equals(right);
		}

		public static bool operator !=(ValueRange left, ValueRange right)
		{
			return !(left == right);
		}

		internal ValueRange Clone()
		{
			return new ValueRange
			{
				Bounds = this.Bounds,
				Highlighted = this.Highlighted,
				ValueMax = this.ValueMax,
				ValueMin = this.ValueMin,
				Values = ((this.Values != null) ? ((double[])this.Values.Clone()) : null),
				End = this.End,
				Start = this.Start,
				Index = this.Index
			};
		}
	}
}
