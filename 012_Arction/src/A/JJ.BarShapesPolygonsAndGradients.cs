/*
 * Builds flat triangle lists for 2D drawing. Each YI vertex is made from an X, a Y and a packed
 * ARGB color int, and every three consecutive entries form one triangle. The lists cover bar-shape
 * silhouettes, triangle fans around a centre, caller-supplied triangles with optional winding
 * reversal, and rectangles filled with two- or three-color gradients. Every method tags its XI
 * result with DI.G in A. When the JJ member M is true, the vertex array itself is stored in C.
 * Otherwise the array is passed to LF.H and the returned value goes into B, so consumers must read
 * whichever field matches M.
 */
namespace A
{
using System.Drawing;
using SharpDX;
using Arction.WPF.LightningChartUltimate;

internal partial class JJ : SharpDX.Component
{
	/// <summary>
	/// Picks the vertex layout from the BarShape3D value, using size as the full width and height
	/// around center. Ellipsoid and Simple are delegated to FH and OI with a point style. Each
	/// other shape is hand-built from fixed fractions of the size. A shape value not matched by any
	/// case leaves the array null before the M step.
	/// </summary>
	internal XI CI(
		Arction.WPF.LightningChartUltimate.PointFloat center,
		Arction.WPF.LightningChartUltimate.SizeFloat size,
		Arction.WPF.LightningChartUltimate.BarShape3D shape,
		System.Drawing.Color color)
	{
		XI result = null;
		global::A.DI type = global::A.DI.G;
		YI[] bIArray = null;

		int Color = color.ToArgb();

		// G is cleared only here; the other methods in this file leave it unset.
		result = new XI();
		result.G = null;
		result.A = type;


		// The single-point array and the style are used only by the Ellipsoid and Simple branches,
		// which pass them to FH and OI. The three colors and the width and height describe one
		// marker filling the bar's box.
		Arction.WPF.LightningChartUltimate.PointFloat[] points = new Arction.WPF.LightningChartUltimate.PointFloat[] { center };
		Arction.WPF.LightningChartUltimate.PointShapeStyle style = new PointShapeStyle(null);
		style.Angle = 0;
		style.m_color1 = color;
		style.m_color2 = color;
		style.m_color3 = color;
		style.m_fWidth = size.Width;
		style.m_fHeight = size.Height;

		int count = 0;

		// These are the bar's right, left and two vertical bounds. They are recomputed to the same
		// values inside the Beveled and Cylinder cases and narrowed to one third of the width on
		// each side of center in RoundedCylinder.
		float _X = center.X + size.Width / 2;
		float _XL = _X - size.Width;
		float _Y = center.Y + size.Height / 2;
		float _YL = _Y - size.Height;


		switch (shape)
		{
		// Six triangles form an octagon: a full-height middle rectangle plus a right and a left
		// strip with both corners cut off.
		case Arction.WPF.LightningChartUltimate.BarShape3D.Beveled:
			bIArray = new YI[18];

			_X = center.X + size.Width / 2;
			_XL = _X - size.Width;
			_Y = center.Y + size.Height / 2;
			_YL = _Y - size.Height;

			// Corners are cut by a quarter of the width and a fifth of the height. With center
			// (0,0) and size 40x50 this gives X ±20, Y ±25, inner X ±10 and inner Y ±15. The right
			// strip then runs (20,-15),(20,15),(10,25),(10,-25).
			float _W = size.Width / 4;
			float _H = size.Height / 5;
			float _XM = _X - _W;
			float _XMM = _XL + _W;
			float _YM = _Y - _H;
			float _YMM = _YL + _H;

			bIArray[count++] = new YI(_X, _YMM, Color);
			bIArray[count++] = new YI(_X, _YM, Color);
			bIArray[count++] = new YI(_XM, _Y, Color);

			bIArray[count++] = new YI(_X, _YMM, Color);
			bIArray[count++] = new YI(_XM, _Y, Color);
			bIArray[count++] = new YI(_XM, _YL, Color);

			// The middle rectangle spans the inner X values over the full height as two triangles.
			bIArray[count++] = new YI(_XM, _Y, Color);
			bIArray[count++] = new YI(_XMM, _Y, Color);
			bIArray[count++] = new YI(_XM, _YL, Color);
			bIArray[count++] = new YI(_XMM, _YL, Color);
			bIArray[count++] = new YI(_XM, _YL, Color);
			bIArray[count++] = new YI(_XMM, _Y, Color);

			bIArray[count++] = new YI(_XMM, _Y, Color);
			bIArray[count++] = new YI(_XL, _YM, Color);
			bIArray[count++] = new YI(_XMM, _YL, Color);
			bIArray[count++] = new YI(_XL, _YM, Color);
			bIArray[count++] = new YI(_XL, _YMM, Color);
			bIArray[count++] = new YI(_XMM, _YL, Color);

			break;

		// Cone, Pyramid and their reversed forms are one triangle each. The apex sits at the
		// middle of one horizontal edge. The base spans half the width for cones and the full
		// width for pyramids.
		case Arction.WPF.LightningChartUltimate.BarShape3D.Cone:
			bIArray = new YI[3];
			// The apex is at center.Y minus half the height, with the base on the opposite side;
			// the reversed cases swap these sides.
			bIArray[count++] = new YI(center.X, center.Y - size.Height / 2, Color);
			bIArray[count++] = new YI(center.X + size.Width / 4, center.Y + size.Height / 2, Color);
			bIArray[count++] = new YI(center.X - size.Width / 4, center.Y + size.Height / 2, Color);
			break;

		// Sixty vertices make twenty triangles. The first ten draw the body in the given color and
		// the last ten draw a darker cap on the _YL side.
		case Arction.WPF.LightningChartUltimate.BarShape3D.Cylinder:
			bIArray = new YI[60];

			// Worked example: center (0,0), size 70x100 gives _Wb=10 and _Hb=5. The columns sit at
			// x ±35, ±25 and ±15. At those columns the body's _Y edge is at 40, 45 and 50 and its
			// _YL edge at -35, -30 and -25, so both ends bow the same way.
			float _Wb = size.Width / 7;
			float _Hb = size.Height / 20;

			_X = center.X + size.Width / 2;
			_XL = _X - size.Width;
			_Y = center.Y + size.Height / 2;
			_YL = _Y - size.Height;

			float _XMb = _X - _Wb;
			float _XMMb = _X - 2*_Wb;
			float _XLMb = _XL + _Wb;
			float _XLMMb = _XL + 2*_Wb;
			float _YMb = _Y - _Hb;
			float _YMMb = _Y - 2*_Hb;
			float _YLMb = _YL + _Hb;
			float _YLMMb = _YL + 2*_Hb;
			float _YLMMMb = _YL + 3*_Hb;
			float _YLMMMMb = _YL + 4*_Hb;
			float _YLMMMMMb = _YL + 5*_Hb;

			// Body triangles step from the right column to the left one. Each pair joins two
			// neighbouring columns between their _YL-side and _Y-side heights.
			bIArray[count++] = new YI(_X, _YLMMMb, Color);
			bIArray[count++] = new YI(_X, _YMMb, Color);
			bIArray[count++] = new YI(_XMb, _YLMMMMb, Color);

			bIArray[count++] = new YI(_XMb, _YLMMMMb, Color);
			bIArray[count++] = new YI(_X, _YMMb, Color);
			bIArray[count++] = new YI(_XMb, _YMb, Color);

			bIArray[count++] = new YI(_XMb, _YLMMMMb, Color);
			bIArray[count++] = new YI(_XMb, _YMb, Color);
			bIArray[count++] = new YI(_XMMb, _YLMMMMMb, Color);

			bIArray[count++] = new YI(_XMMb, _YLMMMMMb, Color);
			bIArray[count++] = new YI(_XMb, _YMb, Color);
			bIArray[count++] = new YI(_XMMb, _Y, Color);

			bIArray[count++] = new YI(_XMMb, _YLMMMMMb, Color);
			bIArray[count++] = new YI(_XMMb, _Y, Color);
			bIArray[count++] = new YI(_XLMMb, _YLMMMMMb, Color);

			bIArray[count++] = new YI(_XLMMb, _YLMMMMMb, Color);
			bIArray[count++] = new YI(_XMMb, _Y, Color);
			bIArray[count++] = new YI(_XLMMb, _Y, Color);

			bIArray[count++] = new YI(_XLMMb, _YLMMMMMb, Color);
			bIArray[count++] = new YI(_XLMMb, _Y, Color);
			bIArray[count++] = new YI(_XLMb, _YLMMMMb, Color);

			bIArray[count++] = new YI(_XLMb, _YLMMMMb, Color);
			bIArray[count++] = new YI(_XLMMb, _Y, Color);
			bIArray[count++] = new YI(_XLMb, _YMb, Color);

			bIArray[count++] = new YI(_XLMb, _YLMMMMb, Color);
			bIArray[count++] = new YI(_XLMb, _YMb, Color);
			bIArray[count++] = new YI(_XL, _YLMMMb, Color);

			bIArray[count++] = new YI(_XL, _YLMMMb, Color);
			bIArray[count++] = new YI(_XLMb, _YMb, Color);
			bIArray[count++] = new YI(_XL, _YMMb, Color);


			// Each RGB channel is scaled to three quarters with integer division, so 200 becomes
			// 150 and 255 becomes 191. The three-argument FromArgb gives full alpha, so the input
			// alpha is not kept for the cap.
			Color = System.Drawing.Color.FromArgb(3*color.R/4, 3*color.G/4, 3*color.B/4).ToArgb();

			// The cap is an octagon from _YL to _YL+5*_Hb. In the example it spans y -50 to -25.
			// Its half nearer _Y coincides with the body's curved _YL edge, so the darker fill is
			// drawn over that edge.
			bIArray[count++] = new YI(_XMb, _YLMMMMb, Color);
			bIArray[count++] = new YI(_XMMb, _YLMMMMMb, Color);
			bIArray[count++] = new YI(_XLMMb, _YLMMMMMb, Color);

			bIArray[count++] = new YI(_XMb, _YLMMMMb, Color);
			bIArray[count++] = new YI(_XLMMb, _YLMMMMMb, Color);
			bIArray[count++] = new YI(_XLMb, _YLMMMMb, Color);

			bIArray[count++] = new YI(_X, _YLMMMb, Color);
			bIArray[count++] = new YI(_XMb, _YLMMMMb, Color);
			bIArray[count++] = new YI(_XLMb, _YLMMMMb, Color);

			bIArray[count++] = new YI(_X, _YLMMMb, Color);
			bIArray[count++] = new YI(_XLMb, _YLMMMMb, Color);
			bIArray[count++] = new YI(_XL, _YLMMMb, Color);

			bIArray[count++] = new YI(_X, _YLMMb, Color);
			bIArray[count++] = new YI(_X, _YLMMMb, Color);
			bIArray[count++] = new YI(_XL, _YLMMMb, Color);

			bIArray[count++] = new YI(_X, _YLMMb, Color);
			bIArray[count++] = new YI(_XL, _YLMMMb, Color);
			bIArray[count++] = new YI(_XL, _YLMMb, Color);

			bIArray[count++] = new YI(_X, _YLMMb, Color);
			bIArray[count++] = new YI(_XL, _YLMMb, Color);
			bIArray[count++] = new YI(_XMb, _YLMb, Color);

			bIArray[count++] = new YI(_XMb, _YLMb, Color);
			bIArray[count++] = new YI(_XL, _YLMMb, Color);
			bIArray[count++] = new YI(_XLMb, _YLMb, Color);

			bIArray[count++] = new YI(_XMb, _YLMb, Color);
			bIArray[count++] = new YI(_XLMb, _YLMb, Color);
			bIArray[count++] = new YI(_XMMb, _YL, Color);

			bIArray[count++] = new YI(_XMMb, _YL, Color);
			bIArray[count++] = new YI(_XLMb, _YLMb, Color);
			bIArray[count++] = new YI(_XLMMb, _YL, Color);
			break;

		// Ellipsoid delegates to FH with a circle style sized to the bar's full width and height.
		case Arction.WPF.LightningChartUltimate.BarShape3D.Ellipsoid:
			style.m_enumShape = Arction.WPF.LightningChartUltimate.Shape.Circle;
			bIArray = FH(points, style);
			break;

		case Arction.WPF.LightningChartUltimate.BarShape3D.Pyramid:
			bIArray = new YI[3];
			bIArray[count++] = new YI(center.X, center.Y - size.Height / 2, Color);
			bIArray[count++] = new YI(center.X + size.Width / 2, center.Y + size.Height / 2, Color);
			bIArray[count++] = new YI(center.X - size.Width / 2, center.Y + size.Height / 2, Color);
			break;

		case Arction.WPF.LightningChartUltimate.BarShape3D.ReversedCone:
			bIArray = new YI[3];
			bIArray[count++] = new YI(center.X, center.Y + size.Height / 2, Color);
			bIArray[count++] = new YI(center.X - size.Width / 4, center.Y - size.Height / 2, Color);
			bIArray[count++] = new YI(center.X + size.Width / 4, center.Y - size.Height / 2, Color);
			break;

		case Arction.WPF.LightningChartUltimate.BarShape3D.ReversedPyramid:
			bIArray = new YI[3];
			bIArray[count++] = new YI(center.X, center.Y + size.Height / 2, Color);
			bIArray[count++] = new YI(center.X - size.Width / 2, center.Y - size.Height / 2, Color);
			bIArray[count++] = new YI(center.X + size.Width / 2, center.Y - size.Height / 2, Color);
			break;

		// Same twenty-triangle layout as Cylinder. Here the outer columns sit at ±width/3 from
		// center and the column step is width/15, so the shape is narrower.
		case Arction.WPF.LightningChartUltimate.BarShape3D.RoundedCylinder:
			bIArray = new YI[60];

			float _Wc = size.Width / 15f;
			float _Hc = size.Height / 20;

			_X = center.X + size.Width / 3;
			_XL = center.X - size.Width / 3;
			_Y = center.Y + size.Height / 2;
			_YL = _Y - size.Height;

			float _XMc = _X - _Wc;
			float _XMMc = _X - 2*_Wc;
			float _XLMc = _XL + _Wc;
			float _XLMMc = _XL + 2*_Wc;
			float _YMc = _Y - _Hc;
			// The extra -1 moves the outer columns' _Y-side body corner one unit toward _YL. With
			// center (0,0), size 90x100 and _Hc=5 it is 39 instead of 40.
			float _YMMc = _Y - 2*_Hc-1;
			float _YLMc = _YL + _Hc;
			float _YLMMc = _YL + 2*_Hc;
			float _YLMMMc = _YL + 3*_Hc;
			float _YLMMMMc = _YL + 4*_Hc;
			float _YLMMMMMc = _YL + 5*_Hc;

			bIArray[count++] = new YI(_X, _YLMMMc, Color);
			bIArray[count++] = new YI(_X, _YMMc, Color);
			bIArray[count++] = new YI(_XMc, _YLMMMMc, Color);

			bIArray[count++] = new YI(_XMc, _YLMMMMc, Color);
			bIArray[count++] = new YI(_X, _YMMc, Color);
			bIArray[count++] = new YI(_XMc, _YMc, Color);

			bIArray[count++] = new YI(_XMc, _YLMMMMc, Color);
			bIArray[count++] = new YI(_XMc, _YMc, Color);
			bIArray[count++] = new YI(_XMMc, _YLMMMMMc, Color);

			bIArray[count++] = new YI(_XMMc, _YLMMMMMc, Color);
			bIArray[count++] = new YI(_XMc, _YMc, Color);
			bIArray[count++] = new YI(_XMMc, _Y, Color);

			bIArray[count++] = new YI(_XMMc, _YLMMMMMc, Color);
			bIArray[count++] = new YI(_XMMc, _Y, Color);
			bIArray[count++] = new YI(_XLMMc, _YLMMMMMc, Color);

			bIArray[count++] = new YI(_XLMMc, _YLMMMMMc, Color);
			bIArray[count++] = new YI(_XMMc, _Y, Color);
			bIArray[count++] = new YI(_XLMMc, _Y, Color);

			bIArray[count++] = new YI(_XLMMc, _YLMMMMMc, Color);
			bIArray[count++] = new YI(_XLMMc, _Y, Color);
			bIArray[count++] = new YI(_XLMc, _YLMMMMc, Color);

			bIArray[count++] = new YI(_XLMc, _YLMMMMc, Color);
			bIArray[count++] = new YI(_XLMMc, _Y, Color);
			bIArray[count++] = new YI(_XLMc, _YMc, Color);

			bIArray[count++] = new YI(_XLMc, _YLMMMMc, Color);
			bIArray[count++] = new YI(_XLMc, _YMc, Color);
			bIArray[count++] = new YI(_XL, _YLMMMc, Color);

			bIArray[count++] = new YI(_XL, _YLMMMc, Color);
			bIArray[count++] = new YI(_XLMc, _YMc, Color);
			bIArray[count++] = new YI(_XL, _YMMc, Color);

			Color = System.Drawing.Color.FromArgb(3*color.R/4, 3*color.G/4, 3*color.B/4).ToArgb();
			// This narrows only the cap's outermost corners by one unit, because _XMc and the
			// other inner X values were already computed from the unmodified bounds. In the
			// example the cap's outer columns are at ±29 while the body stays at ±30.
			_X--;
			_XL++;

			bIArray[count++] = new YI(_XMc, _YLMMMMc, Color);
			bIArray[count++] = new YI(_XMMc, _YLMMMMMc, Color);
			bIArray[count++] = new YI(_XLMMc, _YLMMMMMc, Color);

			bIArray[count++] = new YI(_XMc, _YLMMMMc, Color);
			bIArray[count++] = new YI(_XLMMc, _YLMMMMMc, Color);
			bIArray[count++] = new YI(_XLMc, _YLMMMMc, Color);

			bIArray[count++] = new YI(_X, _YLMMMc, Color);
			bIArray[count++] = new YI(_XMc, _YLMMMMc, Color);
			bIArray[count++] = new YI(_XLMc, _YLMMMMc, Color);

			bIArray[count++] = new YI(_X, _YLMMMc, Color);
			bIArray[count++] = new YI(_XLMc, _YLMMMMc, Color);
			bIArray[count++] = new YI(_XL, _YLMMMc, Color);

			bIArray[count++] = new YI(_X, _YLMMc, Color);
			bIArray[count++] = new YI(_X, _YLMMMc, Color);
			bIArray[count++] = new YI(_XL, _YLMMMc, Color);

			bIArray[count++] = new YI(_X, _YLMMc, Color);
			bIArray[count++] = new YI(_XL, _YLMMMc, Color);
			bIArray[count++] = new YI(_XL, _YLMMc, Color);

			bIArray[count++] = new YI(_X, _YLMMc, Color);
			bIArray[count++] = new YI(_XL, _YLMMc, Color);
			bIArray[count++] = new YI(_XMc, _YLMc, Color);

			bIArray[count++] = new YI(_XMc, _YLMc, Color);
			bIArray[count++] = new YI(_XL, _YLMMc, Color);
			bIArray[count++] = new YI(_XLMc, _YLMc, Color);

			bIArray[count++] = new YI(_XMc, _YLMc, Color);
			bIArray[count++] = new YI(_XLMc, _YLMc, Color);
			bIArray[count++] = new YI(_XMMc, _YL, Color);

			bIArray[count++] = new YI(_XMMc, _YL, Color);
			bIArray[count++] = new YI(_XLMc, _YLMc, Color);
			bIArray[count++] = new YI(_XLMMc, _YL, Color);
			break;


		// Simple delegates to OI with a rectangle style covering the whole bar box.
		case Arction.WPF.LightningChartUltimate.BarShape3D.Simple:
			style.m_enumShape = Arction.WPF.LightningChartUltimate.Shape.Rectangle;
			bIArray = OI(points, style);
			break;
		}

		// The same tail ends every method in this file. M chooses between keeping the raw vertex
		// array in C and storing LF.H's result in B.
		if (M)
            result.C = bIArray;
        else
		    result.B = global::A.LF.H(bIArray);

		return result;
	}


	/// <summary>
	/// Builds a triangle fan: each consecutive pair of points forms one triangle with center, all
	/// in one color. Points p0,p1,p2 give (c,p0,p1) and (c,p1,p2), i.e. points.Length-1 triangles
	/// written from the start of the array.
	/// </summary>
	internal XI DI(Arction.WPF.LightningChartUltimate.PointFloat center, Arction.WPF.LightningChartUltimate.PointFloat []points, System.Drawing.Color color, bool forward)
	{
		XI result = new XI();

		int num = points.Length;
		YI[] bIArray = new YI[num * 3];

		result.A = global::A.DI.G;

		int Color = color.ToArgb();

		// forward keeps the point order inside each triangle. The else branch swaps the two outer
		// points, which reverses the winding of every triangle.
		if (forward)
		{
			for (int y = 0; y < num-1; y++)
			{
				bIArray[y * 3] = new YI(center.X, center.Y, Color);
				bIArray[y * 3 + 1] = new YI(points[y].X, points[y].Y, Color);
				bIArray[y * 3 + 2] = new YI(points[y+1].X, points[y+1].Y, Color);

			}
		}
		else
		{
			for (int y = 0; y < num-1; y++)
			{
				bIArray[y * 3] = new YI(center.X, center.Y, Color);
				bIArray[y * 3 + 1] = new YI(points[y+1].X, points[y+1].Y, Color);
				bIArray[y * 3 + 2] = new YI(points[y].X, points[y].Y, Color);
			}
		}
        if (M)
			result.C = bIArray;
		else
			result.B = global::A.LF.H(bIArray);

		return result;
	}


	/// <summary>
	/// Copies a ready-made triangle list with per-vertex colors, writing each element's B, C and F
	/// fields in place. Only points.Length/3 whole triangles are copied; for 7 points, entries 0-5
	/// are written. colors must have at least as many entries as the points copied.
	/// </summary>
	internal XI EI(Arction.WPF.LightningChartUltimate.PointFloat []points, System.Drawing.Color[]colors, bool keepOrder)
	{
		XI result = new XI();
		int num = points.Length;
		YI[] bIArray = new YI[num];

		result.A = global::A.DI.G;

		if (keepOrder)
		{
			for (int y = 0; y < num/3; y++)
			{
				bIArray[y * 3].B = points[y * 3].X;
				bIArray[y * 3].C = points[y * 3].Y;
				bIArray[y * 3].F = colors[y * 3].ToArgb();

				bIArray[y * 3 + 1].B = points[y * 3 + 1].X;
				bIArray[y * 3 + 1].C = points[y * 3 + 1].Y;
				bIArray[y * 3 + 1].F = colors[y * 3 + 1].ToArgb();

				bIArray[y * 3 + 2].B = points[y * 3 + 2].X;
				bIArray[y * 3 + 2].C = points[y * 3 + 2].Y;
				bIArray[y * 3 + 2].F = colors[y * 3 + 2].ToArgb();
			}
		}
		else
		{
			// Without keepOrder the second and third vertex of each triangle trade places,
			// together with their colors. This flips the winding while the first vertex stays put.
			for (int y = 0; y < num / 3; y++)
			{
				bIArray[y * 3].B = points[y * 3].X;
				bIArray[y * 3].C = points[y * 3].Y;
				bIArray[y * 3].F = colors[y * 3].ToArgb();

				bIArray[y * 3 + 1].B = points[y * 3+2].X;
				bIArray[y * 3 + 1].C = points[y * 3+2].Y;
				bIArray[y * 3 + 1].F = colors[y * 3 + 2].ToArgb();

				bIArray[y * 3 + 2].B = points[y * 3+1].X;
				bIArray[y * 3 + 2].C = points[y * 3+1].Y;
				bIArray[y * 3 + 2].F = colors[y * 3 + 1].ToArgb();
			}
		}

		if (M)
            result.C = bIArray;
		else
			result.B = global::A.LF.H(bIArray);

		return result;
	}


	/// <summary>
	/// Same copying and winding rule as the per-vertex-color overload, but every vertex gets the
	/// one packed color.
	/// </summary>
	internal XI EI(Arction.WPF.LightningChartUltimate.PointFloat[] points, System.Drawing.Color color, bool keepOrder)
	{
		XI result = new XI();
		int num = points.Length;
		YI[] bIArray = new YI[num];

		result.A = global::A.DI.G;

		int Color = color.ToArgb();

		if (keepOrder)
		{
			for (int y = 0; y < num / 3; y++)
			{
				bIArray[y * 3].B = points[y * 3].X;
				bIArray[y * 3].C = points[y * 3].Y;
				bIArray[y * 3].F = Color;

				bIArray[y * 3 + 1].B = points[y * 3 + 1].X;
				bIArray[y * 3 + 1].C = points[y * 3 + 1].Y;
				bIArray[y * 3 + 1].F = Color;

				bIArray[y * 3 + 2].B = points[y * 3 + 2].X;
				bIArray[y * 3 + 2].C = points[y * 3 + 2].Y;
				bIArray[y * 3 + 2].F = Color;
			}
		}
		else
		{
			for (int y = 0; y < num / 3; y++)
			{
				bIArray[y * 3].B = points[y * 3].X;
				bIArray[y * 3].C = points[y * 3].Y;
				bIArray[y * 3].F = Color;

				bIArray[y * 3 + 1].B = points[y * 3 + 2].X;
				bIArray[y * 3 + 1].C = points[y * 3 + 2].Y;
				bIArray[y * 3 + 1].F = Color;

				bIArray[y * 3 + 2].B = points[y * 3 + 1].X;
				bIArray[y * 3 + 2].C = points[y * 3 + 1].Y;
				bIArray[y * 3 + 2].F = Color;
			}
		}

		if (M)
			result.C = bIArray;
		else
			result.B = global::A.LF.H(bIArray);

		return result;
	}


	/// <summary>
	/// Builds a rotated rectangle as two triangles with a horizontal gradient: color1 on the left
	/// edge and color2 on the right. origin gives, as fractions of width and height, the rectangle
	/// point placed at position, and the rotation turns around that point.
	/// </summary>
	internal XI FI(Arction.WPF.LightningChartUltimate.PointFloat origin, Arction.WPF.LightningChartUltimate.PointFloat position, float width, float height, float angle, System.Drawing.Color color1, System.Drawing.Color color2)
	{
		XI result = new XI();
		// angle is in degrees and is converted to radians with a float pi before building the Z
		// rotation.
		SharpDX.Matrix matrix = SharpDX.Matrix.RotationZ(angle * 3.14159274f / 180f);
		YI[] bIArray = new YI[6];

		result.A = global::A.DI.G;

        // v0 and v1 shift the box so the origin point lands on (0,0). Example: origin (0,0), width
        // 10, height 4 gives v0=5, v1=-2, x from 0 to 10 and y from -4 to 0. Corner (v2,v5) is
        // then (0,0) and lands exactly on position.
        float v0 = (0.5f - origin.X) * width, v1 = (origin.Y - 0.5f) * height;
        float v2 = -width/2 + v0, v3 = -height/2 + v1;
        float v4 = width/2 + v0, v5 = height/2 + v1;

		// Triangles are [0..2] = left-bottom, right-bottom, left-top and [3..5] = left-top,
		// right-top, right-bottom. Array slots are filled out of order to get that winding.
		Vector2 Vector2 = new Vector2(v2, v3);
		Vector2 = Vector2.TransformCoordinate(Vector2, matrix);
		// The rotated X is added and the rotated Y subtracted, so local +Y maps to decreasing
		// output Y.
		bIArray[0] = new YI(position.X + Vector2.X, position.Y - Vector2.Y, color1.ToArgb());

		Vector2 = new Vector2(v4, v3);
		Vector2 = Vector2.TransformCoordinate(Vector2, matrix);
		bIArray[2] = new YI(position.X + Vector2.X, position.Y - Vector2.Y, color2.ToArgb());

		Vector2 = new Vector2(v2, v5);
		Vector2 = Vector2.TransformCoordinate(Vector2, matrix);
		bIArray[1] = new YI(position.X + Vector2.X, position.Y - Vector2.Y, color1.ToArgb());
		bIArray[3] = new YI(position.X + Vector2.X, position.Y - Vector2.Y, color1.ToArgb());

		Vector2 = new Vector2(v4, v3);
		Vector2 = Vector2.TransformCoordinate(Vector2, matrix);
		bIArray[5] = new YI(position.X + Vector2.X, position.Y - Vector2.Y, color2.ToArgb());

		Vector2 = new Vector2(v4, v5);
		Vector2 = Vector2.TransformCoordinate(Vector2, matrix);
		bIArray[4] = new YI(position.X + Vector2.X, position.Y - Vector2.Y, color2.ToArgb());

        if (M)
            result.C = bIArray;
        else
		    result.B = global::A.LF.H(bIArray);

		return result;
	}


	/// <summary>
	/// Builds an axis-aligned rectangle as two triangles with a two-color gradient. The gradient
	/// direction is picked from the angle by swapping the four corner colors. At 0 the start color
	/// is on the rect.X edge and the end color on the rect.X+Width edge.
	/// </summary>
	internal XI FI(System.Drawing.RectangleF rect, double angle, System.Drawing.Color startColor, System.Drawing.Color endColor)
	{
		XI result = new XI();
		YI[] vertices = new YI[6];

		result.A = global::A.DI.G;

		// The C# remainder keeps the sign, so 450 becomes 90 and -90 stays -90. Only 90, ±180, 270
		// and -90 are matched; every other remainder, including -270 and non-right angles, keeps
		// the 0 layout.
		angle = angle % 360;

		// color4, color3, color2 and color are the corners at (X,Y), (X+W,Y), (X,Y+H) and
		// (X+W,Y+H).
		System.Drawing.Color color4 = startColor;
		System.Drawing.Color color3 = endColor;
		System.Drawing.Color color2 = startColor;
		System.Drawing.Color color = endColor;


		if (angle != 0)
		{
			float left;
			float top;

			// At 90 the gradient runs along Y, with the end color on the rect.Y edge and the start
			// color on the far edge.
			if (angle == 90)
			{
				color4 = endColor;
				color3 = endColor;
				color2 = startColor;
				color = startColor;

				// Width and height are swapped around the same centre. For rect (0,0,40,10) the
				// centre is (20,5), and the new rect is left 15, top -15, size 10x40, which still
				// centres on (20,5).
				left = rect.Left + rect.Width / 2 - rect.Height / 2;
				top = rect.Top - rect.Width / 2 + rect.Height / 2;
				rect = new System.Drawing.RectangleF(new System.Drawing.PointF(left, top), new System.Drawing.SizeF(rect.Size.Height, rect.Size.Width));
			}
			else if (angle == 180 || angle == -180)
			{
				// At ±180 the 0 layout is mirrored: end color on the X edge, start color on the
				// X+Width edge, with no size change.
				color4 = endColor;
				color3 = startColor;
				color2 = endColor;
				color = startColor;
			}
			else if (angle == 270 || angle == -90)
			{
				// At 270 or -90 the start color is on the rect.Y edge and the end color on the far
				// edge. The width and height are swapped as for 90.
				color4 = startColor;
				color3 = startColor;
				color2 = endColor;
				color = endColor;

				left = rect.Left + rect.Width / 2 - rect.Height / 2;
				top = rect.Top - rect.Width / 2 + rect.Height / 2;
				rect = new System.Drawing.RectangleF(new System.Drawing.PointF(left, top), new System.Drawing.SizeF(rect.Size.Height, rect.Size.Width));
			}
		}

		// Triangles are (X,Y), (X+W,Y), (X,Y+H) and then (X,Y+H), (X+W,Y), (X+W,Y+H), so the
		// diagonal runs from the top-right to the bottom-left corner.
		int Color = color4.ToArgb();
		vertices[0] = new YI(rect.X, rect.Y, Color);

		Color = color3.ToArgb();
		vertices[1] = new YI(rect.X + rect.Width, rect.Y, Color);

		Color = color2.ToArgb();
		vertices[2] = new YI(rect.X, rect.Y + rect.Height, Color);
		vertices[3] = new YI(rect.X, rect.Y + rect.Height, Color);

		Color = color3.ToArgb();
		vertices[4] = new YI(rect.X + rect.Width, rect.Y, Color);

		Color = color.ToArgb();
		vertices[5] = new YI(rect.X + rect.Width, rect.Y + rect.Height, Color);

		if (M)
			result.C = vertices;
		else
			result.B = global::A.LF.H(vertices);

		return result;
	}

	/// <summary>
	/// Like the rotated two-color rectangle, but split at its vertical midline into two quads,
	/// giving a three-stop horizontal gradient. color1 is on the left edge, color2 on the middle
	/// line and color3 on the right edge.
	/// </summary>
	internal XI GI(Arction.WPF.LightningChartUltimate.PointFloat origin, Arction.WPF.LightningChartUltimate.PointFloat position, float width, float height, float angle, System.Drawing.Color color1, System.Drawing.Color color2, System.Drawing.Color color3)
	{
		XI result = new XI();
		SharpDX.Matrix matrix = SharpDX.Matrix.RotationZ(angle * 3.14159274f / 180f);
		YI[] bIArray = new YI[12];

		result.A = global::A.DI.G;

		// v4 equals v0, the x of the box's centre line after the origin shift. v2 and v5 are the
		// left and right edges, and v3 and v6 the bottom and top.
		float v0 = (0.5f - origin.X) * width, v1 = (origin.Y - 0.5f) * height;
        float v2 = -width/2 + v0, v3 = -height/2 + v1;
		float v4 = 	    v0;
        float v5 = width/2 + v0;
        float v6 = height/2 + v1;

		float left = position.X;
		float top =  position.Y;

		// The left quad is triangles [0..2] and [3..5], and the right quad is [6..8] and [9..11].
		// Vertices on the middle line are written in several slots so that each triangle uses
		// color2 there.
		Vector2 v = new Vector2(v2, v3);
		v = Vector2.TransformCoordinate(v, matrix);
		bIArray[0] = new YI(left + v.X, top - v.Y, color1.ToArgb());
		bIArray[5] = new YI(left + v.X, top - v.Y, color1.ToArgb());

		v = new Vector2(v2, v6);
		v = Vector2.TransformCoordinate(v, matrix);
		bIArray[1] = new YI(left + v.X, top - v.Y, color1.ToArgb());

		v = new Vector2(v4, v6);
		v = Vector2.TransformCoordinate(v, matrix);
		bIArray[2] = new YI(left + v.X, top - v.Y, color2.ToArgb());
		bIArray[3] = new YI(left + v.X, top - v.Y, color2.ToArgb());
		bIArray[7] = new YI(left + v.X, top - v.Y, color2.ToArgb());

		v = new Vector2(v4, v3);
		v = Vector2.TransformCoordinate(v, matrix);
		bIArray[4] = new YI(left + v.X, top - v.Y, color2.ToArgb());
		bIArray[6] = new YI(left + v.X, top - v.Y, color2.ToArgb());
		bIArray[11] = new YI(left + v.X, top - v.Y, color2.ToArgb());

		v = new Vector2(v5, v6);
		v = Vector2.TransformCoordinate(v, matrix);
		bIArray[8] = new YI(left + v.X, top - v.Y, color3.ToArgb());
		bIArray[9] = new YI(left + v.X, top - v.Y, color3.ToArgb());

		v = new Vector2(v5, v3);
		v = Vector2.TransformCoordinate(v, matrix);
		bIArray[10] = new YI(left + v.X, top - v.Y, color3.ToArgb());

        if (M)
            result.C = bIArray;
        else
		    result.B = global::A.LF.H(bIArray);

		return result;
	}
}
}
