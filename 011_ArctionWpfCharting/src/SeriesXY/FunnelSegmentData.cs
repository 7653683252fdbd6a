/*
 * Holds the state of one funnel segment: its node, the label, value and percent texts, the label
 * and value rectangles, a label color, fixed-size point arrays for the outline, shadow, label and
 * connector, and four draw data objects. Dispose frees those four objects and nulls them.
 * Subclasses add their own data by overriding Dispose(bool) and then calling the base.
 */
using System;
using System.Windows;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine11;
namespace Arction.Wpf.Charting.SeriesXY
{
	internal class FunnelSegmentData
	{
		/// <summary>
		/// The texts start empty rather than null, and the draw data start null; Dispose skips the
		/// nulls.
		/// </summary>
		public FunnelSegmentData()
		{
			this.node = null;
			this.labelText = "";
			this.valueText = "";
			this.percentText = "";
			this.fillDrawData = null;
			this.borderDrawData = null;
			this.labelDrawData = null;
			this.shadowDrawData = null;
			this.labelRect = default(RectangleRD);
			this.valueRect = default(RectangleRD);
			this.labelColor = ColorRD.White;
			// Outline and shadow get 12 points each, and label and connector get 9; code that
			// fills them must stay within these sizes.
			this.outlinePoints = new PointFloat[12];
			this.shadowPoints = new PointFloat[12];
			this.labelPoints = new PointFloat[9];
			this.connectorPoints = new PointFloat[9];
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			this.Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.fillDrawData != null)
				{
					this.fillDrawData.Dispose();
				}
				if (this.borderDrawData != null)
				{
					this.borderDrawData.Dispose();
				}
				if (this.labelDrawData != null)
				{
					this.labelDrawData.Dispose();
				}
				if (this.shadowDrawData != null)
				{
					this.shadowDrawData.Dispose();
				}
			}
			// The fields are nulled whether or not disposing is set, so a repeated Dispose finds
			// nulls and does nothing more.
			this.fillDrawData = null;
			this.borderDrawData = null;
			this.labelDrawData = null;
			this.shadowDrawData = null;
		}

		internal ChartNode node;

		internal string labelText;

		internal string valueText;

		internal string percentText;

		internal DrawData fillDrawData;

		internal DrawData borderDrawData;

		internal DrawData labelDrawData;

		internal DrawData shadowDrawData;

		internal RectangleRD labelRect;

		internal RectangleRD valueRect;

		internal ColorRD labelColor;

		internal PointFloat[] outlinePoints;

		internal PointFloat[] shadowPoints;

		internal PointFloat[] labelPoints;

		internal PointFloat[] connectorPoints;
	}
}
