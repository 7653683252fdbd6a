using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Media;
/*
 * Structures to hold 3D plot coordinates 
 */
// The bindable flavour keeps SeriesPoint3D in Series3D, beside its point classes.
namespace Arction.Wpf.BindableCharting.Series3D
{
	/// <summary>
	/// Class contains (X,Y,Z) data point plus size factor to enlarge 3D-marker point size
	/// </summary>
	[Serializable]
	public struct SeriesPoint3D
	{
		/// <summary>
		/// X value
		/// </summary>
		[Description("X value.")]
		public double X;

		/// <summary>
		/// Y value
		/// </summary>
		[Description("Y value.")]
		public double Y;

		/// <summary>
		/// Z value
		/// </summary>
		[Description("Z value.")]
		public double Z;

		/// <summary>
		/// Color
		/// </summary>
		[Description("Color.")]
		public System.Windows.Media.Color Color;
		
		/// <summary>
		/// Size factor
		/// </summary>
		[Description("Size factor.")]
		public float SizeFactor;
		
		/// <summary>
		/// Tag. Freely assignable object.
		/// </summary>
		[Description("Tag. Freely assignable object.")]
		public object Tag;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="x">X-coordinate</param>
		/// <param name="y">Y-coordinate</param>
		/// <param name="z">Z-coordinate</param>
		public SeriesPoint3D(double x, double y, double z) 
		{
			// A struct constructor must assign every field before returning, so fields the caller
			// does not pass get explicit defaults here. A default-constructed value skips this and
			// has size factor 0 and a fully transparent black color.
			X = x;
			Y = y;
			Z = z;
			// A size factor of 1 is the neutral value that every constructor without a sizeFactor
			// argument uses.
			SizeFactor = 1.0f;
			// Alpha 255 with only the blue channel at 255 gives opaque pure blue, the default when
			// no color is passed.
			Color = System.Windows.Media.Color.FromArgb(255, 0, 0, 255);
			Tag = null;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="x">X-coordinate</param>
		/// <param name="y">Y-coordinate</param>
		/// <param name="z">Z-coordinate</param>
		/// <param name="color">Color</param>
		public SeriesPoint3D(double x, double y, double z, System.Windows.Media.Color color)
		{
			X = x;
			Y = y;
			Z = z;
			// Only the color comes from the caller. The size factor falls back to 1, as in the
			// three-coordinate constructor, so markers from both come out the same size.
			Color = color;
			SizeFactor = 1.0f;
			Tag = null;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="x">X-coordinate</param>
		/// <param name="y">Y-coordinate</param>
		/// <param name="z">Z-coordinate</param>
		/// <param name="color">Color</param>
		/// <param name="sizeFactor">Size factor</param>
		public SeriesPoint3D(double x, double y, double z, System.Windows.Media.Color color, float sizeFactor)
		{
			X = x;
			Y = y;
			Z = z;
			Color = color;
			SizeFactor = sizeFactor;
			// The tag is still cleared to null because every struct field must be assigned.
			Tag = null;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="x">X-coordinate</param>
		/// <param name="y">Y-coordinate</param>
		/// <param name="z">Z-coordinate</param>
		/// <param name="color">Color</param>
		/// <param name="sizeFactor">Size factor</param>
		/// <param name="tag">Tag object</param>
		public SeriesPoint3D(double x, double y, double z, System.Windows.Media.Color color, float sizeFactor, object tag)
		{
			X = x;
			Y = y;
			Z = z;
			Color = color;
			SizeFactor = sizeFactor;
			Tag = tag;
		}
	}

}

namespace Arction.Wpf.BindableCharting
{
	/// <summary>
	/// Class contains (X,Y,Z) data point
	/// </summary>
	[Serializable]
	public struct SeriesPointCompact3D
	{
		/// <summary>
		/// X value
		/// </summary>
		[Description("X value.")]
		public float X;

		/// <summary>
		/// Y value
		/// </summary>
		[Description("Y value.")]
		public float Y;

		/// <summary>
		/// Z value
		/// </summary>
		[Description("Z value.")]
		public float Z;
		

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="x">X-coordinate</param>
		/// <param name="y">Y-coordinate</param>
		/// <param name="z">Z-coordinate</param>
		public SeriesPointCompact3D(float x, float y, float z) 
		{
			// The coordinates are floats, about seven significant digits, so callers converting
			// from double lose precision beyond that.
			X = x;
			Y = y;
			Z = z;
		}
	}
	/// <summary>
	/// Class contains (X,Y,Z) data point plus color as integer
	/// </summary>
	[Serializable]
	public struct SeriesPointCompactColored3D
	{
		/// <summary>
		/// X value
		/// </summary>
		[Description("X value.")]
		public float X;

		/// <summary>
		/// Y value
		/// </summary>
		[Description("Y value.")]
		public float Y;

		/// <summary>
		/// Z value
		/// </summary>
		[Description("Z value.")]
		public float Z;
		
		/// <summary>
		/// Color int
		/// </summary>
		[Description("Color as integer.")]
		public int Color;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="x">X-coordinate</param>
		/// <param name="y">Y-coordinate</param>
		/// <param name="z">Z-coordinate</param>
		/// <param name="color">Color</param>
		public SeriesPointCompactColored3D(float x, float y, float z, int color) 
		{
			X = x;
			Y = y;
			Z = z;
			// The packed color is stored exactly as given. It is neither validated nor split into
			// channels here.
			Color = color;
		}
	}
	
	/// <summary>
	/// XYZ coordinate structure.
	/// </summary>
	[Serializable]
	public struct CoordXYZ
	{
		/// <summary>
		/// X-coordinate.
		/// </summary>
		[Description("X value.")]
		public float X;

		/// <summary>
		/// Y-coordinate.
		/// </summary>
		[Description("Y value.")]
		public float Y;

		/// <summary>
		/// Z-coordinate.
		/// </summary>
		[Description("Z value.")]
		public float Z;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="x">X-coordinate</param>
		/// <param name="y">Y-coordinate</param>
		/// <param name="z">Z-coordinate</param>
		public CoordXYZ(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}
	
	/// <summary>
	/// GraphSegmentInfo holds graph segment info, needed showing multiple Y-axes stacked
	/// </summary>
	[Serializable]
	[Description("Graph segment info. Needed when showing multiple Y-axes stacked.")]
	public class GraphSegmentInfo
	{
		/// <summary>
		/// Graph height
		/// </summary>
		[Description("Graph height.")]
		public float GraphHeight;
	  
		/// <summary>
		/// Segment count
		/// </summary>
		[Description("Segment count.")]
		public int SegmentCount;
		
		/// <summary>
		/// First segment top
		/// </summary>
		[Description("First segment top.")]
		public float FirstSegmentTop;
		
		/// <summary>
		/// Segment tops calculated
		/// </summary>
		[Description("Segment top coordinates.")]
		public float[] SegmentTops;

		/// <summary>
		/// Segment bottoms calculated
		/// </summary>
		[Description("Segment bottom coordinates.")]
		public float[] SegmentBottoms;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public GraphSegmentInfo() {}

		/// <summary>
		/// ToString
		/// </summary>
		/// <returns>Returns empty string always.</returns>
		public override string ToString() {
			// This always returns an empty string, never the type name, so any list or debugger
			// view that shows ToString displays nothing for this object.
			return string.Empty;
		}
	}
}
