using System;
using System.Windows;
using SharpDX;
using Arction.RenderingDefinitions;
using DirectWrite = SharpDX.DirectWrite;
using Direct2D1 = SharpDX.Direct2D1;

namespace Arction.RenderingEngine11
{
	/// <summary>
	/// Holds a DirectWrite text layout together with its rotation transform, rotated bounds and
	/// alignment relative to Position.
	/// </summary>
	internal class TextLayoutHolder
	{
		internal const int GLYPH_EXTRA_PIXELS = 1;
		/// <summary>
		/// Is the resource already released
		/// </summary>
		public bool Disposed;
		public TextLayoutStore Store;
		public PointFloat Position;
		public TextLayoutCacheNode CacheNode;
		public DirectWrite.TextLayout TextLayout;
		public bool UseUnderline;
		public uint Version;
		public uint PreviousVersion;
		public TextLayoutCacheInfo CacheInfo;
		public bool IsEmpty;
		public Relation2DStore Relations;
		public SizeInt Size;
		public bool IsVisible;
		public bool IsOverlapped;
		private Vector2 m_visualOffset;
		public Matrix3x2 TransformMatrix
		{
			get
			{
				return transformMatrix;
			}
		}
		public RectangleRD BoundingBox
		{
			get
			{
				return boundingBox;
			}
		}
		private Matrix3x2 transformMatrix = Matrix3x2.Identity;
		public Vector2[] m_rotatedCorners = new Vector2[4];
		private RectangleRD boundingBox = RectangleRD.Empty;
		private PointFloat m_ExtraScale = new PointFloat(1, 1);
		internal TextLayoutHolder(TextLayoutStore store, DirectWrite.TextLayout layout, uint version, PointFloat extraScale)
		{
			Store = store;
			TextLayout = layout;
			UseUnderline = false;
			m_ExtraScale = extraScale;
			PreviousVersion = Version = version;
			IsEmpty = false;
			// An empty holder keeps an identity transform and an empty bounding box and sets no
			// CacheInfo.
			if (layout == null || String.IsNullOrEmpty(Store.TextValue))
			{
				IsEmpty = true;
				return;
			}

			// Leading/Near alignment is forced so that alignment comes only from the offset
			// computed in CalculateLeftOffset.
			TextLayout.ParagraphAlignment = DirectWrite.ParagraphAlignment.Near;
			TextLayout.TextAlignment = DirectWrite.TextAlignment.Leading;
			if (!Double.IsNaN(Store.Angle))
			{
				// Generate rotated rectangle data
				// Counter-clockwise -> minus for normal rotation view
				Matrix3x2 matrix = Matrix3x2.Rotation((float)(-1f * Store.Angle * Math.PI / 180));

				// Need to rotate about the 1st quadrant, so translate our rotated rect by half its size
				// Then move back again.
				// We therefore need to perform the transformation in the following order:
				// 1) Translate Right to move the axis of rotation over by 1/2 of the rect size
				// 2) Rotate as normal
				// 3) Translate Left by the same distance to move the rect back to its original position
				// Note, we need to translate left as per the rotation above (returning to the first quadrant based at 0,0)... and then move all the way back to the left when we know our transformed bounding rect
				transformMatrix = matrix;
				// Bounds are computed with the rotation alone; the translation added next does not
				// appear in boundingBox.
				CalculateSharedData();
				// Translation calculation needs to happen after the first transformation (so we know how far to move back).
				Vector2 translationLeft = -layout.CalculateVisualCenterOffset(true);
				// Row-vector order: the text is first shifted so its visual center is at the
				// origin, then rotated about that center.
				transformMatrix = (Matrix3x2)Matrix.Translation(translationLeft.X, translationLeft.Y, 0) * matrix;
			}
			else
			{
				// Without an angle, boundingBox stays empty, so the layout rectangle has zero
				// size.
				transformMatrix = (Matrix3x2)Matrix.Identity;
				CacheInfo = TextLayoutCacheInfo.Nothing;
			}
		}
		public RectangleRD CalculateTextLayoutRectangle()
		{
			Vector2 loc = CalcualteTopLeftCorner();
			return new RectangleRD(loc.X, loc.Y, boundingBox.Width, boundingBox.Height);
		}
		public Vector2 CalcualteTopLeftCorner()
		{
			return CalculateLeftOffset() + new Vector2(Position.X, Position.Y);
		}
		public Vector2 CalculateLeftOffset()
		{
			// Half the box size, plus one pixel, is multiplied by the alignment factor. For a box
			// 40 wide with factor -1: -21 - 20 = -41, which puts the right edge one pixel left of
			// Position; 0 gives -20, which centers it.
			Vector2 offSet = new Vector2(boundingBox.Width / 2f, boundingBox.Height / 2.0f);
			int one = 1;
			return AlignmentFactor() * (offSet + new Vector2(one, one)) - offSet;
		}
		/// <summary>
		/// Each axis is -1, 0 or 1; any alignment other than Negative or Positive leaves 0, which
		/// centers that axis.
		/// </summary>
		public Vector2 AlignmentFactor()
		{
			Vector2 returnValue = new Vector2();
			switch (Store.HorizontalAlignment)
			{
				case Alignment.Negative:
					returnValue.X = -1;
					break;
				case Alignment.Positive:
					returnValue.X = 1;
					break;
			}
			switch (Store.VerticalAlignment)
			{
				case Alignment.Negative:
					returnValue.Y = -1;
					break;
				case Alignment.Positive:
					returnValue.Y = 1;
					break;
			}
			return returnValue;
		}
		internal void CalculateSharedData()
		{
			float width = TextLayout.CalculatedWidthMetrics();
			float height = TextLayout.CalculatedHeightMetrics();
			m_rotatedCorners = RenderingEngine11.CalcRotatedCorners(ref transformMatrix, width, height);
			// The bounds from the rotated corners are then scaled per axis by the extra scale.
			boundingBox = RenderingEngine11.CalcRectFromCorners(ref m_rotatedCorners).Multiply(m_ExtraScale);
			m_visualOffset = TextLayout.CalculateVisualOffset(false);
		}

		public override string ToString()
		{
			return base.ToString();
		}
	}
}
