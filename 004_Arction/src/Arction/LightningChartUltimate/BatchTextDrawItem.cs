/*
 * Holds one text string queued for batched drawing: its anchor point, font, color, alignments,
 * rotation angle and measured bounds, plus the object or title it belongs to.
 */
using System;
using System.Drawing;
using Arction.LightningChartUltimate.Axis;
using Arction.LightningChartUltimate.Views.View2D;

namespace Arction.LightningChartUltimate {

	[Serializable]
	internal sealed class BatchTextDrawItem 
	{
		internal string						m_strText = null;
		internal PointFloat					m_pnLocation = new PointFloat();
		internal Font						m_font = null;
		internal Color						m_color;
		internal Alignment					m_enumHorizontalAlign;
		internal Alignment					m_enumVerticalAlign;
		internal double						m_dAngle = 0;
		/// <summary>
		/// RectangleF is a struct, so this field keeps its own copy of the measured bounds.
		/// </summary>
		internal RectangleF					m_rectFTextMeasured = new RectangleF();

		internal object						m_objectRelated = null;
		internal Arction.LightningChartUltimate.Titles.TitleBase	m_titleRelated = null;

		/// <summary>
		/// Copies each argument into its field; rectFTextMeasured is only read, so the ref changes
		/// nothing for the caller.
		/// </summary>
		internal BatchTextDrawItem( object objectRelated, Arction.LightningChartUltimate.Titles.TitleBase charttitleRelatedText, string strText, PointFloat pnLocation, Font font, Color color, Alignment horizAlign, Alignment vertAlign, double dAngle, ref RectangleF rectFTextMeasured )	
		{
			m_objectRelated = objectRelated;
			m_titleRelated = charttitleRelatedText;

			m_strText = strText;
			m_pnLocation = pnLocation;
			m_font = font;
			m_color = color;
			m_enumHorizontalAlign = horizAlign;
			m_enumVerticalAlign = vertAlign;
			m_dAngle = dAngle;
			m_rectFTextMeasured = rectFTextMeasured;
		}

	}
}
