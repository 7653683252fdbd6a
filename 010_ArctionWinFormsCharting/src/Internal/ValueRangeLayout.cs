/*
 * Groups the primary and secondary range lists and labels with visibility flags and a size. Reset
 * replaces both lists and both labels with new empty ones but leaves Visible, SecondaryVisible,
 * Width and Height untouched. Clone clones each range and label, so changing the copy's ranges or
 * labels does not affect the original.
 */
using System.Collections.Generic;

namespace Arction.WinForms.Charting.Internal
{
	internal class ValueRangeLayout
	{
		public List<ValueRange> Ranges;

		public List<ValueRange> SecondaryRanges;

		public ValueRangeLabel Label;

		public ValueRangeLabel SecondaryLabel;

		public bool Visible;

		public bool SecondaryVisible;

		public float Width;

		public float Height;

		public ValueRangeLayout()
		{
			this.Reset();
		}

		public void Reset()
		{
			this.Ranges = new List<ValueRange>();
			this.SecondaryRanges = new List<ValueRange>();
			this.Label = new ValueRangeLabel();
			this.SecondaryLabel = new ValueRangeLabel();
		}

		internal ValueRangeLayout Clone()
		{
			ValueRangeLayout layout = new ValueRangeLayout();
			foreach (ValueRange range in this.Ranges)
			{
				layout.Ranges.Add(range.Clone());
			}
			foreach (ValueRange range2 in this.SecondaryRanges)
			{
				layout.SecondaryRanges.Add(range2.Clone());
			}
			layout.Label = this.Label.Clone();
			layout.SecondaryLabel = this.SecondaryLabel.Clone();
			layout.Visible = this.Visible;
			layout.SecondaryVisible = this.SecondaryVisible;
			layout.Width = this.Width;
			layout.Height = this.Height;
			return layout;
		}
	}
}
