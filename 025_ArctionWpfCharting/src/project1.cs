using A;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Public copy of an engine warning, filled from the rendering engine's own warning type by the
	/// explicit conversion below. As a struct it is copied on assignment, so changing a received
	/// warning never changes the engine's record.
	/// </summary>
	public struct EngineWarning
	{
		public MessageSeverity MessageSeverity;
		public Arction.RenderingDefinitions.EngineMessageType MessageType;
		public string Description;
		public string Details;
		public System.DateTime TimeStamp;

		///<exclude/>
		public static explicit operator EngineWarning(Arction.RenderingDefinitions.EngineWarning src)
		{
			// A struct starts with every field at its default, so any field not assigned below
			// keeps its default value in the converted warning.
			var ret = new EngineWarning();
			ret.MessageSeverity = src.MessageSeverity;
			ret.MessageType = src.MessageType;
			ret.Description = src.Description;
			ret.Details = src.Details;
			ret.TimeStamp = src.TimeStamp;
			return ret;
		}
	}
}
namespace Arction.Wpf.Charting.Internal
{
	///<exclude/>
	internal static class ParallelSettings
	{
		#region --- variable ---

		///<exclude/>
		internal static ParallelSettings.ParallelState State = new ParallelSettings.ParallelState();

		/// <summary>
		/// This starts as false, but the static constructor still writes it through the property so
		/// that State.MaxDegree is set to match. A plain field write would leave MaxDegree at its
		/// struct default of 0.
		/// </summary>
		private static bool engineHandlesParallelization = false;

		#endregion

		#region --- property: EngineHandlesParallelization [engine licensing] ---
		///<exclude/>
		internal static bool EngineHandlesParallelization
		{
			// Reads the stored flag only. The limit that actually applies lives in
			// State.MaxDegree.
			get { return ParallelSettings.engineHandlesParallelization; }
			set
			{
				// Store the flag before updating State, so a reader of the property and the
				// options built afterwards agree.
				ParallelSettings.engineHandlesParallelization = value;

				// The flag becomes a thread cap. When the engine handles parallelization, chart
				// parallel loops get 1, which makes them run one at a time. Otherwise they get -1,
				// which ParallelOptions treats as no limit. ChartParallelOptions only applies the
				// cap when it is greater than 0, so -1 and 0 both mean the caller's or framework
				// default is kept.
				ParallelSettings.State.MaxDegree = value ? 1 : -1;
			}
		}
		#endregion

		#region --- variable + property: DefaultOptions [Default Chart ParallelOptions] ---
		///<exclude/>
		static System.Threading.Tasks.ParallelOptions defaultOptions = null;
		///<exclude/>
		internal static System.Threading.Tasks.ParallelOptions DefaultOptions { get { return ParallelSettings.defaultOptions; } }

		
		/// <summary>
		/// Static field initializers run before this body, so State already exists with MaxDegree 0
		/// when DefaultOptions is built. The options are therefore created before any cap is set,
		/// and they keep MaxDegreeOfParallelism at its default of -1. DefaultOptions is built only
		/// here and never rebuilt, so a later change to EngineHandlesParallelization does not
		/// affect it. Use CreateOptions when the current cap must apply.
		/// </summary>
		static ParallelSettings()
		{
			// Built while MaxDegree is still 0, so the constructor's cap branch is skipped for
			// this instance.
			ParallelSettings.defaultOptions = new ChartParallelOptions();
			// Goes through the property so that State.MaxDegree becomes -1, with no cap, instead
			// of staying at the struct default.
			ParallelSettings.EngineHandlesParallelization = false;
		}
		#endregion

		#region --- function: CreateOptions [Create ParallOptions] ---
		///<exclude/>
		internal static System.Threading.Tasks.ParallelOptions CreateOptions()
		{
			// A new instance on every call, so it picks up the cap in effect at the moment of the
			// call. Callers may change it without affecting other users.
			return new ChartParallelOptions();
		}

		///<exclude/>
		internal static System.Threading.Tasks.ParallelOptions CreateOptions(System.Threading.Tasks.ParallelOptions options)
		{
			// Merges the caller's options with the current engine cap. The source options are only
			// read, never modified.
			return new ChartParallelOptions(options);
		}

		#endregion
		#region --- struct: ParallelState [Engine licensing state fields] ---
		///<exclude/>
		internal struct ParallelState
		{
			///<exclude/>
			public int MaxDegree;
		}
		#endregion

	}
}
namespace Arction.Wpf.Charting.Internal
{
	///<exclude/>
	internal partial class ChartParallelOptions : System.Threading.Tasks.ParallelOptions
	{
		///<exclude/>
		public ChartParallelOptions() : base()
		{
			// The cap is read once, at construction. Changing EngineHandlesParallelization later
			// does not alter instances that already exist. A MaxDegree of 0 or -1 leaves the
			// framework default in place.
			if (ParallelSettings.State.MaxDegree > 0)
			{
				//engine handling parallelization
				this.MaxDegreeOfParallelism = ParallelSettings.State.MaxDegree;
			}
		}

		///<exclude/>
		public ChartParallelOptions(System.Threading.Tasks.ParallelOptions options) : base()
		{
			// Cancellation and scheduler are always taken from the caller, whatever the cap. A
			// null options argument throws NullReferenceException here, before any cap logic runs.
			this.CancellationToken = options.CancellationToken;
			this.TaskScheduler = options.TaskScheduler;

			// With a positive engine cap, the stricter of the two limits wins. For example, a cap
			// of 1 with a caller asking for 4 gives 1, and a cap of 2 with a caller asking for 1
			// gives 1.
			if (ParallelSettings.State.MaxDegree > 0)
			{   //engine handling parallelization
				// A caller value of -1 means no limit, so the engine cap alone is used. For
				// example, a cap of 1 with a caller value of -1 gives 1. Without a positive cap,
				// the caller's value is copied through unchanged, including -1.
				if (options.MaxDegreeOfParallelism > 0)
					this.MaxDegreeOfParallelism = System.Math.Min(ParallelSettings.State.MaxDegree, options.MaxDegreeOfParallelism);
				else
					this.MaxDegreeOfParallelism = ParallelSettings.State.MaxDegree;
			}
			else
				this.MaxDegreeOfParallelism = options.MaxDegreeOfParallelism;
		}
	}

}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// XAML UI element property names.
	/// </summary>
	internal static class XamlPropertyNames
	{



		/// <summary>
		/// These names are resolved through DM.C once, when the type is first initialized. The
		/// fields are static and not readonly, so assigning one changes it for every reader.
		/// </summary>
		internal static string Name1 = DM.C(73298);
		internal static string Name2 = DM.C(73355);
		internal static string Name3 = DM.C(73416);
		internal static string Name4 = DM.C(73461);



	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// WPF framework property names (obtained by reflection with GetProperty).
	/// </summary>
	internal static class FrameworkPropertyNames
	{
		/// <summary>
		/// Resolved once at type initialization. The name is used for reflection lookups, so it has
		/// to match the framework property name exactly, or the lookup finds nothing.
		/// </summary>
		internal static string Name1 = DM.C(20057);
	}
}
namespace Arction.Wpf.Charting.Internal
{
	///<exclude/>
	internal interface IChartNode
	{
		///<exclude/>
		IChartNode Parent { get; }

		///<exclude/>
		Arction.Wpf.Charting.LightningChart Chart { get; }

		///<exclude/>
		void OnChanged(object sender, object value, uint flags, string name);

		///<exclude/>
		bool SetParent(IChartNode parent);
	}

}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Event type for keyboard events.
	/// </summary>
	[System.ComponentModel.Description("Keyboard event types.")]
	internal enum KeyboardEventType
	{
		///<exclude/>
		[System.ComponentModel.Description("Key has been pressed down.")]
		KeyDown = 0,
		///<exclude/>
		[System.ComponentModel.Description("Key has been released.")]
		KeyUp = 1,
		///<exclude/>
		[System.ComponentModel.Description("Key has been pressed.")]
		KeyPress = 2,
	}
}
namespace Arction.Wpf.Charting.Internal
{
	///<exclude/>
	internal struct BoxCorners
	{
		///<exclude/>
		internal SharpDX.Vector3 Corner1;
		///<exclude/>
		internal SharpDX.Vector3 Corner2;
		///<exclude/>
		internal SharpDX.Vector3 Corner3;
		///<exclude/>
		internal SharpDX.Vector3 Corner4;
		///<exclude/>
		internal SharpDX.Vector3 Corner5;
		///<exclude/>
		internal SharpDX.Vector3 Corner6;
		///<exclude/>
		internal SharpDX.Vector3 Corner7;
		///<exclude/>
		internal SharpDX.Vector3 Corner8;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Configurator framework element.
	/// </summary>
	internal interface IConfiguratorElement
	{
		///<exclude/>
		BK ConfigItem { get; set; }
		///<exclude/>
		string PropertyName { get; set; }
	}

}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Point/Line series drawing order.
	/// </summary>
	[System.ComponentModel.Description("Series drawing filter/order options.")]
	internal enum SeriesDrawOrder
	{
		///<exclude/>
		[System.ComponentModel.Description("Draw series that are behind the data series.")]
		BehindSeries = 0,
		///<exclude/>
		[System.ComponentModel.Description("Draw series that are on front of the data series.")]
		InFrontOfSeries = 1,
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Structure for rendering line info to the GPU.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
	internal struct GpuLineInfo
	{
		///<exclude/>
		internal float Width;
		///<exclude/>
		internal int Color;
		///<exclude/>
		internal float X1;
		///<exclude/>
		internal float Y1;
		///<exclude/>
		internal float X2;
		///<exclude/>
		internal float Y2;
		///<exclude/>
		internal int Flags;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// XY coordinate axis draw info, defines the look.
	/// </summary>
	internal class AxisDrawInfo
	{
		///<exclude/>
		internal static System.Collections.Generic.Dictionary<string, int> IndexMap1;
		///<exclude/>
		internal static System.Collections.Generic.Dictionary<string, int> IndexMap2;
		// The look the Y axis line drawing reads (written from that caller).
		internal System.Drawing.Color Color;
		internal float Width = 1;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Surface mesh type.
	/// </summary>
	internal enum SurfaceMeshType
	{
		///<exclude/>
		Type0 = 0,
		///<exclude/>
		Type1 = 1,
		///<exclude/>
		Type2 = 2,
	}
}
namespace Arction.Wpf.Charting.Internal
{
	///<exclude/>
	internal enum TwoStateOption
	{
		///<exclude/>
		Option0 = 0,
		///<exclude/>
		Option1 = 1,
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// 3D data point visibility/visibility test options.
	/// </summary>
	[System.Flags]
	internal enum PointVisibilityTest
	{
		///<exclude/>
		None = 0,
		///<exclude/>
		Option1 = 1,
		///<exclude/>
		Option2 = 2,
		///<exclude/>
		Option3 = 4,
		///<exclude/>
		Option4 = 8,
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// structure for rendering point info to the GPU.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
	internal struct GpuPointInfo
	{
		///<exclude/>
		internal int Shape;
		///<exclude/>
		internal int Color;
		///<exclude/>
		internal float X;
		///<exclude/>
		internal float Y;
		///<exclude/>
		internal float Z;
		///<exclude/>
		internal float Width;
		///<exclude/>
		internal float Height;
		///<exclude/>
		internal float Depth;
		///<exclude/>
		internal float Angle;
		///<exclude/>
		internal float BorderWidth;
		///<exclude/>
		internal int BorderColor;
		///<exclude/>
		internal int Flags;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Generic graphics renderer interface.
	/// </summary>
	internal interface IGraphicsRenderer
	{
		///<exclude/>
		void Flush();

		///<exclude/>
		void Flush(System.Drawing.Drawing2D.FlushIntention intention);

		///<exclude/>
		void ResetTransform();

		///<exclude/>
		void MultiplyTransform(System.Drawing.Drawing2D.Matrix matrix);

		///<exclude/>
		void MultiplyTransform(System.Drawing.Drawing2D.Matrix matrix, System.Drawing.Drawing2D.MatrixOrder order);

		///<exclude/>
		void TranslateTransform(float dx, float dy);

		///<exclude/>
		void TranslateTransform(float dx, float dy, System.Drawing.Drawing2D.MatrixOrder order);

		///<exclude/>
		void ScaleTransform(float sx, float sy);

		///<exclude/>
		void ScaleTransform(float sx, float sy, System.Drawing.Drawing2D.MatrixOrder order);

		///<exclude/>
		void RotateTransform(float angle);

		///<exclude/>
		void RotateTransform(float angle, System.Drawing.Drawing2D.MatrixOrder order);

		///<exclude/>
		void TransformPoints(System.Drawing.Drawing2D.CoordinateSpace destSpace, System.Drawing.Drawing2D.CoordinateSpace srcSpace, System.Drawing.PointF[] points);

		///<exclude/>
		void TransformPoints(System.Drawing.Drawing2D.CoordinateSpace destSpace, System.Drawing.Drawing2D.CoordinateSpace srcSpace, System.Drawing.Point[] points);

		///<exclude/>
		System.Drawing.Color GetNearestColor(System.Drawing.Color color);

		///<exclude/>
		void DrawLine(System.Drawing.Pen pen, float x1, float y1, float x2, float y2);

		///<exclude/>
		void DrawLine(System.Drawing.Pen pen, System.Drawing.PointF pt1, System.Drawing.PointF pt2);

		///<exclude/>
		void DrawLines(System.Drawing.Pen pen, System.Drawing.PointF[] points);

		///<exclude/>
		void DrawLine(System.Drawing.Pen pen, int x1, int y1, int x2, int y2);

		///<exclude/>
		void DrawLine(System.Drawing.Pen pen, System.Drawing.Point pt1, System.Drawing.Point pt2);

		///<exclude/>
		void DrawLines(System.Drawing.Pen pen, System.Drawing.Point[] points);

		///<exclude/>
		void DrawArc(System.Drawing.Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle);

		///<exclude/>
		void DrawArc(System.Drawing.Pen pen, System.Drawing.RectangleF rect, float startAngle, float sweepAngle);

		///<exclude/>
		void DrawArc(System.Drawing.Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle);

		///<exclude/>
		void DrawArc(System.Drawing.Pen pen, System.Drawing.Rectangle rect, float startAngle, float sweepAngle);

		///<exclude/>
		void DrawBezier(System.Drawing.Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4);

		///<exclude/>
		void DrawBezier(System.Drawing.Pen pen, System.Drawing.PointF pt1, System.Drawing.PointF pt2, System.Drawing.PointF pt3, System.Drawing.PointF pt4);

		///<exclude/>
		void DrawBeziers(System.Drawing.Pen pen, System.Drawing.PointF[] points);

		///<exclude/>
		void DrawBezier(System.Drawing.Pen pen, System.Drawing.Point pt1, System.Drawing.Point pt2, System.Drawing.Point pt3, System.Drawing.Point pt4);

		///<exclude/>
		void DrawBeziers(System.Drawing.Pen pen, System.Drawing.Point[] points);

		///<exclude/>
		void DrawRectangle(System.Drawing.Pen pen, System.Drawing.Rectangle rect);

		///<exclude/>
		void DrawRectangle(System.Drawing.Pen pen, float x, float y, float width, float height);

		///<exclude/>
		void DrawRectangles(System.Drawing.Pen pen, System.Drawing.RectangleF[] rects);

		///<exclude/>
		void DrawRectangle(System.Drawing.Pen pen, int x, int y, int width, int height);

		///<exclude/>
		void DrawRectangles(System.Drawing.Pen pen, System.Drawing.Rectangle[] rects);

		///<exclude/>
		void DrawEllipse(System.Drawing.Pen pen, System.Drawing.RectangleF rect);

		///<exclude/>
		void DrawEllipse(System.Drawing.Pen pen, float x, float y, float width, float height);

		///<exclude/>
		void DrawEllipse(System.Drawing.Pen pen, System.Drawing.Rectangle rect);

		///<exclude/>
		void DrawEllipse(System.Drawing.Pen pen, int x, int y, int width, int height);

		///<exclude/>
		void DrawPie(System.Drawing.Pen pen, System.Drawing.RectangleF rect, float startAngle, float sweepAngle);

		///<exclude/>
		void DrawPie(System.Drawing.Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle);

		///<exclude/>
		void DrawPie(System.Drawing.Pen pen, System.Drawing.Rectangle rect, float startAngle, float sweepAngle);

		///<exclude/>
		void DrawPie(System.Drawing.Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle);

		///<exclude/>
		void DrawPolygon(System.Drawing.Pen pen, System.Drawing.PointF[] points);

		///<exclude/>
		void DrawPolygon(System.Drawing.Pen pen, System.Drawing.Point[] points);

		///<exclude/>
		void DrawPath(System.Drawing.Pen pen, System.Drawing.Drawing2D.GraphicsPath path);

		///<exclude/>
		void DrawCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points);

		///<exclude/>
		void DrawCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points, float tension);

		///<exclude/>
		void DrawCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points, int offset, int numberOfSegments);

		///<exclude/>
		void DrawCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points, int offset, int numberOfSegments, float tension);

		///<exclude/>
		void DrawCurve(System.Drawing.Pen pen, System.Drawing.Point[] points);

		///<exclude/>
		void DrawCurve(System.Drawing.Pen pen, System.Drawing.Point[] points, float tension);

		///<exclude/>
		void DrawCurve(System.Drawing.Pen pen, System.Drawing.Point[] points, int offset, int numberOfSegments, float tension);

		///<exclude/>
		void DrawClosedCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points);

		///<exclude/>
		void DrawClosedCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points, float tension, System.Drawing.Drawing2D.FillMode fillMode);

		///<exclude/>
		void DrawClosedCurve(System.Drawing.Pen pen, System.Drawing.Point[] points);

		///<exclude/>
		void DrawClosedCurve(System.Drawing.Pen pen, System.Drawing.Point[] points, float tension, System.Drawing.Drawing2D.FillMode fillMode);

		///<exclude/>
		void Clear(System.Drawing.Color color);

		///<exclude/>
		void FillRectangle(System.Drawing.Brush brush, System.Drawing.RectangleF rect);

		///<exclude/>
		void FillRectangle(System.Drawing.Brush brush, float x, float y, float width, float height);

		///<exclude/>
		void FillRectangles(System.Drawing.Brush brush, System.Drawing.RectangleF[] rects);

		///<exclude/>
		void FillRectangle(System.Drawing.Brush brush, System.Drawing.Rectangle rect);

		///<exclude/>
		void FillRectangle(System.Drawing.Brush brush, int x, int y, int width, int height);

		///<exclude/>
		void FillRectangles(System.Drawing.Brush brush, System.Drawing.Rectangle[] rects);

		///<exclude/>
		void FillPolygon(System.Drawing.Brush brush, System.Drawing.PointF[] points);

		///<exclude/>
		void FillPolygon(System.Drawing.Brush brush, System.Drawing.PointF[] points, System.Drawing.Drawing2D.FillMode fillMode);

		///<exclude/>
		void FillPolygon(System.Drawing.Brush brush, System.Drawing.Point[] points);

		///<exclude/>
		void FillPolygon(System.Drawing.Brush brush, System.Drawing.Point[] points, System.Drawing.Drawing2D.FillMode fillMode);

		///<exclude/>
		void FillEllipse(System.Drawing.Brush brush, System.Drawing.RectangleF rect);

		///<exclude/>
		void FillEllipse(System.Drawing.Brush brush, float x, float y, float width, float height);

		///<exclude/>
		void FillEllipse(System.Drawing.Brush brush, System.Drawing.Rectangle rect);

		///<exclude/>
		void FillEllipse(System.Drawing.Brush brush, int x, int y, int width, int height);

		///<exclude/>
		void FillPie(System.Drawing.Brush brush, System.Drawing.Rectangle rect, float startAngle, float sweepAngle);

		///<exclude/>
		void FillPie(System.Drawing.Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle);


		///<exclude/>
		void FillPie(System.Drawing.Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle);

		///<exclude/>
		void FillPath(System.Drawing.Brush brush, System.Drawing.Drawing2D.GraphicsPath path);

		///<exclude/>
		void FillClosedCurve(System.Drawing.Brush brush, System.Drawing.PointF[] points);

		///<exclude/>
		void FillClosedCurve(System.Drawing.Brush brush, System.Drawing.PointF[] points, System.Drawing.Drawing2D.FillMode fillMode);

		///<exclude/>
		void FillClosedCurve(System.Drawing.Brush brush, System.Drawing.PointF[] points, System.Drawing.Drawing2D.FillMode fillMode, float tension);

		///<exclude/>
		void FillClosedCurve(System.Drawing.Brush brush, System.Drawing.Point[] points);

		///<exclude/>
		void FillClosedCurve(System.Drawing.Brush brush, System.Drawing.Point[] points, System.Drawing.Drawing2D.FillMode fillMode);

		///<exclude/>
		void FillClosedCurve(System.Drawing.Brush brush, System.Drawing.Point[] points, System.Drawing.Drawing2D.FillMode fillMode, float tension);

		///<exclude/>
		void FillRegion(System.Drawing.Brush brush, System.Drawing.Region region);

		///<exclude/>
		void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y);

		///<exclude/>
		void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.PointF point);

		///<exclude/>
		void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y, System.Drawing.StringFormat format);


		///<exclude/>
		void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.PointF point, System.Drawing.StringFormat format);

		///<exclude/>
		void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.RectangleF layoutRectangle);

		///<exclude/>
		void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.RectangleF layoutRectangle, System.Drawing.StringFormat format);

		///<exclude/>
		System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea, System.Drawing.StringFormat format, out int charactersFitted, out int linesFilled);

		///<exclude/>
		System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.PointF origin, System.Drawing.StringFormat format);

		///<exclude/>
		System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea);

		///<exclude/>
		System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea, System.Drawing.StringFormat format);

		///<exclude/>
		System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font);

		///<exclude/>
		System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, int width);

		///<exclude/>
		System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, int width, System.Drawing.StringFormat format);

		///<exclude/>
		System.Drawing.Region[] MeasureCharacterRanges(string text, System.Drawing.Font font, System.Drawing.RectangleF layoutRect, System.Drawing.StringFormat format);

		///<exclude/>
		void DrawIcon(System.Drawing.Icon icon, int x, int y);

		///<exclude/>
		void DrawIcon(System.Drawing.Icon icon, System.Drawing.Rectangle targetRect);

		///<exclude/>
		void DrawIconUnstretched(System.Drawing.Icon icon, System.Drawing.Rectangle targetRect);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.PointF point);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, float x, float y);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.RectangleF rect);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, float x, float y, float width, float height);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.Point point);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, int x, int y);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle rect);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, int x, int y, int width, int height);

		///<exclude/>
		void DrawImageUnscaled(System.Drawing.Image image, System.Drawing.Point point);

		///<exclude/>
		void DrawImageUnscaled(System.Drawing.Image image, int x, int y);


		///<exclude/>
		void DrawImageUnscaled(System.Drawing.Image image, System.Drawing.Rectangle rect);

		///<exclude/>
		void DrawImageUnscaled(System.Drawing.Image image, int x, int y, int width, int height);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.PointF[] destPoints);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.Point[] destPoints);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, float x, float y, System.Drawing.RectangleF srcRect, System.Drawing.GraphicsUnit srcUnit);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, int x, int y, System.Drawing.Rectangle srcRect, System.Drawing.GraphicsUnit srcUnit);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.RectangleF destRect, System.Drawing.RectangleF srcRect, System.Drawing.GraphicsUnit srcUnit);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destRect, System.Drawing.Rectangle srcRect, System.Drawing.GraphicsUnit srcUnit);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.PointF[] destPoints, System.Drawing.RectangleF srcRect, System.Drawing.GraphicsUnit srcUnit);


		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.PointF[] destPoints, System.Drawing.RectangleF srcRect, System.Drawing.GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttributes);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.PointF[] destPoints, System.Drawing.RectangleF srcRect, System.Drawing.GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttributes, System.Drawing.Graphics.DrawImageAbort callback);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.Point[] destPoints, System.Drawing.Rectangle srcRect, System.Drawing.GraphicsUnit srcUnit);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.Point[] destPoints, System.Drawing.Rectangle srcRect, System.Drawing.GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttributes);


		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, System.Drawing.GraphicsUnit srcUnit);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, System.Drawing.GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttributes);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, System.Drawing.GraphicsUnit srcUnit);

		///<exclude/>
		void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, System.Drawing.GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttributes);

		///<exclude/>
		void SetClip(System.Drawing.Graphics graphics);

		///<exclude/>
		void SetClip(System.Drawing.Graphics graphics, System.Drawing.Drawing2D.CombineMode combineMode);

		///<exclude/>
		void SetClip(System.Drawing.Rectangle rect);

		///<exclude/>
		void SetClip(System.Drawing.Rectangle rect, System.Drawing.Drawing2D.CombineMode combineMode);

		///<exclude/>
		void SetClip(System.Drawing.RectangleF rect);

		///<exclude/>
		void SetClip(System.Drawing.RectangleF rect, System.Drawing.Drawing2D.CombineMode combineMode);

		///<exclude/>
		void SetClip(System.Drawing.Drawing2D.GraphicsPath path);

		///<exclude/>
		void SetClip(System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Drawing2D.CombineMode combineMode);

		///<exclude/>
		void SetClip(System.Drawing.Region region, System.Drawing.Drawing2D.CombineMode combineMode);

		///<exclude/>
		void IntersectClip(System.Drawing.Rectangle rect);

		///<exclude/>
		void IntersectClip(System.Drawing.RectangleF rect);

		///<exclude/>
		void IntersectClip(System.Drawing.Region region);

		///<exclude/>
		void ExcludeClip(System.Drawing.Rectangle rect);

		///<exclude/>
		void ExcludeClip(System.Drawing.Region region);

		///<exclude/>
		void ResetClip();

		///<exclude/>
		void TranslateClip(float dx, float dy);

		///<exclude/>
		void TranslateClip(int dx, int dy);

		///<exclude/>
		bool IsVisible(int x, int y);

		///<exclude/>
		bool IsVisible(System.Drawing.Point point);

		///<exclude/>
		bool IsVisible(float x, float y);

		///<exclude/>
		bool IsVisible(System.Drawing.PointF point);

		///<exclude/>
		bool IsVisible(int x, int y, int width, int height);

		///<exclude/>
		bool IsVisible(System.Drawing.Rectangle rect);

		///<exclude/>
		bool IsVisible(float x, float y, float width, float height);

		///<exclude/>
		bool IsVisible(System.Drawing.RectangleF rect);

		///<exclude/>
		System.Drawing.Drawing2D.GraphicsState Save();

		///<exclude/>
		void Restore(System.Drawing.Drawing2D.GraphicsState state);

		///<exclude/>
		System.Drawing.Drawing2D.GraphicsContainer BeginContainer(System.Drawing.RectangleF destRect, System.Drawing.RectangleF srcRect, System.Drawing.GraphicsUnit unit);

		///<exclude/>
		System.Drawing.Drawing2D.GraphicsContainer BeginContainer();

		///<exclude/>
		void EndContainer(System.Drawing.Drawing2D.GraphicsContainer container);

		///<exclude/>
		System.Drawing.Drawing2D.GraphicsContainer BeginContainer(System.Drawing.Rectangle destRect, System.Drawing.Rectangle srcRect, System.Drawing.GraphicsUnit unit);

		///<exclude/>
		void AddMetafileComment(byte[] data);

		///<exclude/>
		System.Drawing.Drawing2D.CompositingMode CompositingMode { get; set; }

		///<exclude/>
		System.Drawing.Point RenderingOrigin { get; set; }

		///<exclude/>
		System.Drawing.Drawing2D.CompositingQuality CompositingQuality { get; set; }

		///<exclude/>
		System.Drawing.Text.TextRenderingHint TextRenderingHint { get; set; }

		///<exclude/>
		int TextContrast { get; set; }

		///<exclude/>
		System.Drawing.Drawing2D.SmoothingMode SmoothingMode { get; set; }

		///<exclude/>
		System.Drawing.Drawing2D.PixelOffsetMode PixelOffsetMode { get; set; }

		///<exclude/>
		System.Drawing.Drawing2D.InterpolationMode InterpolationMode { get; set; }

		///<exclude/>
		System.Drawing.Drawing2D.Matrix Transform { get; set; }

		///<exclude/>
		System.Drawing.GraphicsUnit PageUnit { get; set; }

		///<exclude/>
		float PageScale { get; set; }

		///<exclude/>
		float DpiX { get; }
		///<exclude/>
		float DpiY { get; }

		///<exclude/>
		System.Drawing.Region Clip { get; set; }

		///<exclude/>
		System.Drawing.RectangleF ClipBounds { get; }

		///<exclude/>
		bool IsClipEmpty { get; }

		///<exclude/>
		System.Drawing.RectangleF VisibleClipBounds { get; }

		///<exclude/>
		bool IsVisibleClipEmpty { get; }
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Small 2D/3D data point struct.
	/// </summary>
	internal struct SmallDataPoint
	{
		///<exclude/>
		public double X;
		///<exclude/>
		public double Y;
		///<exclude/>
		public double Z;
		///<exclude/>
		public double Value;
		///<exclude/>
		public double Size;
		///<exclude/>
		public Arction.RenderingDefinitions.PointFloat ScreenPoint;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// 3D line direction filter options (which point sides are drawn).
	/// </summary>
	internal enum LineDirectionFilter
	{
		///<exclude/>
		Direction0 = 0,
		///<exclude/>
		Direction1 = 1,
		///<exclude/>
		Direction2 = 2,
		///<exclude/>
		Direction3 = 3,
		///<exclude/>
		Direction4 = 4,
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Chart surface IPoint access.
	/// </summary>
	///  
	///<exclude/>
	internal interface IHighlightablePoint
	{
		///<exclude/>
		bool InvokeHighlightedStateChangedEvent(Arction.Wpf.Charting.HighlightStateSource source);

		///<exclude/>
		void SetHighlighted(bool value);

		///<exclude/>
		void SetSelected(bool value);
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Scanline axes type.
	/// </summary>
	internal enum ScanlineAxes
	{
		///<exclude/>
		Axes0 = 0,
		///<exclude/>
		Axes1 = 1,
		///<exclude/>
		Axes2 = 2,
		///<exclude/>
		Axes3 = 3,
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Mouse hit object access for LegendBox.
	/// </summary>
	internal interface ILegendBoxMouseHit
	{
		///<exclude/>
		Arction.Wpf.Charting.Views.LegendBoxMouseObject GetLegendBoxMouseObject();
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Combined DrawData handling.
	/// </summary>
	[System.ComponentModel.Description("Interface for combined DrawData handling operations.")]
	internal interface ICombinedDrawData
	{
		///<exclude/>
		void CombineDrawData();
	}
}
namespace Arction.Wpf.Charting.Internal
{
	///<exclude/>
	internal struct AxisTitleLayout
	{
		///<exclude/>
		public Arction.Wpf.Charting.YAxisTitleAlignmentHorizontal LeftTitleAlignment;
		///<exclude/>
		public Arction.Wpf.Charting.YAxisTitleAlignmentHorizontal RightTitleAlignment;
		///<exclude/>
		public Arction.Wpf.Charting.AlignmentHorizontal HorizontalAlignment;
		///<exclude/>
		public Arction.RenderingDefinitions.Alignment NearAlignment;
		///<exclude/>
		public Arction.RenderingDefinitions.Alignment FarAlignment;
		///<exclude/>
		public double Margin;
	}

}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Generic line/stripe drawdata info.
	/// </summary>
	[System.ComponentModel.Description("Line style draw data info.")]
	internal struct LineDrawDataInfo
	{
		/// <summary>
		/// Line primitive count.
		/// </summary>
		[System.ComponentModel.Description("Primitive count for line.")]
		public int LinePrimitiveCount;
		/// <summary>
		/// Joint primitive count (for polygon joints if enabled, for fill &amp; band, line down drop primitives).
		/// </summary>
		[System.ComponentModel.Description("Primitive count for joint.")]
		public int JointPrimitiveCount;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// The receiver half of a two-way dispatch with IShapeDataPackage. A package's Accept hands
	/// itself to a receiver's Receive, and CanAccept lets the caller test compatibility before
	/// dispatching.
	/// </summary>
	internal interface IShapeDataReceiver
	{
		///<exclude/>
		void Receive(IShapeDataPackage package);
	}

}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// 4 strings.
	/// </summary>
	internal struct StringQuad
	{
		///<exclude/>
		public string First;
		///<exclude/>
		public string Second;
		///<exclude/>
		public string Third;
		///<exclude/>
		public string Fourth;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Mouse hit info for 3D.
	/// </summary>
	[System.ComponentModel.Description("Mouse hit info for 3D.")]
	internal struct MouseHit3D
	{
		/// <summary>
		/// Mouse hit object.
		/// </summary>
		[System.ComponentModel.Description("Object attached to mouse operation.")]
		public object HitObject;

		/// <summary>
		/// Hit distance.
		/// </summary>
		[System.ComponentModel.Description("Hit distance.")]
		public float Distance;

		/// <summary>
		/// Mouse button press.
		/// </summary>
		[System.ComponentModel.Description("The mouse button which was pressed.")]
		public System.Windows.Input.MouseButton Button;

		/// <summary>
		/// State changed false/true.
		/// </summary>
		[System.ComponentModel.Description("Button state was changed.")]
		public bool StateChanged;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// String and multiple rectangle.
	/// </summary>
	internal struct StringRectangles
	{
		///<exclude/>
		public string Text;
		///<exclude/>
		public System.Collections.Generic.List<System.Drawing.RectangleF> Rectangles;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Custom shortint struct 4 bytes.
	/// </summary>
	/// <remarks>4-bytes</remarks>
	internal struct ShortPair
	{
		///<exclude/>
		public short First;

		///<exclude/>
		public short Second;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	///<exclude/>
	internal interface IRenderingEngineUser
	{
		///<exclude/>
		void SetRenderingEngine(Arction.RenderingEngine.IRenderingEngine engine);
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// 2 strings, 2 floats.
	/// </summary>
	internal struct StringFloatPair
	{
		///<exclude/>
		public string FirstText;
		///<exclude/>
		public string SecondText;
		///<exclude/>
		public float FirstValue;
		///<exclude/>
		public float SecondValue;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Real-time scaling (LinearRight).
	/// </summary>
	internal interface IRealTimeScaling
	{
		///<exclude/>
		double GetMinimum(int index);

		///<exclude/>
		double GetMaximum(int index);

		///<exclude/>
		int GetCount();
	}
}
namespace Arction.Wpf.Charting.Internal
{
	///<exclude/>
	internal struct NativeInfo
	{
		///<exclude/>
		public uint Size;
		///<exclude/>
		public uint Type;
		///<exclude/>
		public uint Flags;
		///<exclude/>
		public nint Handle;
		///<exclude/>
		public ShortPair Version;
		///<exclude/>
		public uint Width;
		///<exclude/>
		public uint Height;
		///<exclude/>
		public ulong Data;
		///<exclude/>
		public uint Reserved;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Coloring target described ColoredPoint interface. Or hit value for ray hitting.
	/// </summary>
	internal interface IColoringTargetProvider
	{
		///<exclude/>
		Arction.RenderingDefinitions.PointColoringTarget ColoringTarget { get; }
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// VertexBufferObject description (shared internal structure).
	/// </summary>
	internal struct VertexBufferDescription
	{
		///<exclude/>
		public int Offset;
		///<exclude/>
		public int Count;
		///<exclude/>
		public int Stride;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Single shape data package.
	/// </summary>
	internal interface IShapeDataPackage
	{
		///<exclude/>
		void Accept(IShapeDataReceiver receiver);

		///<exclude/>
		bool CanAccept(IShapeDataReceiver receiver);
	}
}
namespace Arction.Wpf.Charting.Internal
{
	///<exclude/>
	internal struct NativeBufferInfo
	{
		///<exclude/>
		public int Size;
		///<exclude/>
		public int Type;
		///<exclude/>
		public nint Pointer;
		///<exclude/>
		public int Width;
		///<exclude/>
		public int Height;
		///<exclude/>
		public int Stride;
		///<exclude/>
		public int Format;
		///<exclude/>
		public nint Data;
		///<exclude/>
		public int Flags;
		///<exclude/>
		public int Reserved;
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Ray hit type.
	/// </summary>
	internal enum RayHitType
	{
		///<exclude/>
		Type0 = 0,
		///<exclude/>
		Type1 = 1,
		///<exclude/>
		Type2 = 2,
		///<exclude/>
		Type3 = 3,
		///<exclude/>
		Type4 = 4,
		///<exclude/>
		Type5 = 5,
		///<exclude/>
		Type6 = 6,
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// In-device 3D program shaders.
	/// </summary>
	 
	internal enum Shader3D
	{
		///<exclude/>
		Shader0 = 0,
		///<exclude/>
		Shader1 = 1,
		///<exclude/>
		Shader2 = 2,
		///<exclude/>
		Shader3 = 3,
		///<exclude/>
		Shader4 = 4,
		///<exclude/>
		Shader5 = 5,
		///<exclude/>
		Shader6 = 6,
		///<exclude/>
		Shader7 = 7,
		///<exclude/>
		Shader8 = 8,
		///<exclude/>
		Shader9 = 9,
		///<exclude/>
		Shader10 = 10
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Algorithm used in partial resampling.
	/// </summary>
	internal enum ResamplingAlgorithm
	{
		///<exclude/>
		Algorithm0 = 0,
		///<exclude/>
		Algorithm1 = 1,
		///<exclude/>
		Algorithm2 = 2,
		///<exclude/>
		Algorithm3 = 3,
		///<exclude/>
		Algorithm4 = 4
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Svg path segment type.
	/// </summary>
	internal enum SvgSegmentType
	{
		///<exclude/>
		SVG_SEGTYPE_UNKNOWN = 0,
		///<exclude/>
		SVG_SEGTYPE_MOVETO = 1,
		///<exclude/>
		SVG_SEGTYPE_CLOSEPATH = 2,
		///<exclude/>
		SVG_SEGTYPE_LINETO = 3,
		///<exclude/>
		SVG_SEGTYPE_HLINETO = 4,
		///<exclude/>
		SVG_SEGTYPE_VLINETO = 5,
		///<exclude/>
		SVG_SEGTYPE_CURVETO = 6,
		///<exclude/>
		SVG_SEGTYPE_SMOOTHCURVETO = 7,
		///<exclude/>
		SVG_SEGTYPE_BEZIERTO = 8,
		///<exclude/>
		SVG_SEGTYPE_SMOOTHBEZIERTO = 9,
		///<exclude/>
		SVG_SEGTYPE_ARCTO = 10
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Generic drawobject id for consuming procedural drawing from Pen action.
	/// </summary>
	internal enum DrawObjectId
	{
		///<exclude/>
		Id0 = 0,
		///<exclude/>
		Id1 = 1,
		///<exclude/>
		Id2 = 2,
		///<exclude/>
		Id3 = 3,
		///<exclude/>
		Id4 = 4,
		///<exclude/>
		Id5 = 5,
		///<exclude/>
		Id6 = 6,
		///<exclude/>
		Id7 = 7,
		///<exclude/>
		Id8 = 8,
		///<exclude/>
		Id9 = 9,
		///<exclude/>
		Id10 = 10,
		///<exclude/>
		Id11 = 11,
		///<exclude/>
		Id12 = 12,
		///<exclude/>
		Id13 = 13,
		///<exclude/>
		Id14 = 14,
		///<exclude/>
		Id15 = 15,
		///<exclude/>
		Id16 = 16,
		///<exclude/>
		Id17 = 17,
		///<exclude/>
		Id18 = 18,
		///<exclude/>
		Id19 = 19,
		///<exclude/>
		Id20 = 20,
		///<exclude/>
		Id21 = 21,
		///<exclude/>
		Id22 = 22,
		///<exclude/>
		Id23 = 23,
		///<exclude/>
		Id24 = 24,
		///<exclude/>
		Id25 = 25,
		///<exclude/>
		Id26 = 26,
		///<exclude/>
		Id27 = 27,
		///<exclude/>
		Id28 = 28,
		///<exclude/>
		Id29 = 29,
		///<exclude/>
		Id30 = 30,
		///<exclude/>
		Id31 = 31,
		///<exclude/>
		Id32 = 32,
		///<exclude/>
		Id33 = 33,
		///<exclude/>
		Id34 = 34,
		///<exclude/>
		Id35 = 35,
		///<exclude/>
		Id36 = 36,
		///<exclude/>
		Id37 = 37,
		///<exclude/>
		Id38 = 38,
		///<exclude/>
		Id39 = 39,
		///<exclude/>
		Id40 = 40,
		///<exclude/>
		Id41 = 41,
		///<exclude/>
		Id42 = 42,
		///<exclude/>
		Id43 = 43,
		///<exclude/>
		Id44 = 44,
		///<exclude/>
		Id45 = 45,
		///<exclude/>
		Id46 = 46,
		///<exclude/>
		Id47 = 47,
		///<exclude/>
		Id48 = 48,
		///<exclude/>
		Id49 = 49,
		///<exclude/>
		Id50 = 50,
		///<exclude/>
		Id51 = 51,
		///<exclude/>
		Id52 = 52,
		///<exclude/>
		Id53 = 53,
		///<exclude/>
		Id54 = 54,
		///<exclude/>
		Id55 = 55,
		///<exclude/>
		Id56 = 56,
		///<exclude/>
		Id57 = 57,
		///<exclude/>
		Id58 = 58,
		///<exclude/>
		Id59 = 59
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Colored point interface for surface point.
	/// </summary>
	internal interface ISurfaceColoredPoint : Arction.Wpf.Charting.IColoredPoint
	{
		///<exclude/>
		int PointIndex { get; }
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Render state identifier.
	/// </summary>
	internal enum RenderState
	{
		///<exclude/>
		State1 = 1,
		///<exclude/>
		State2 = 2,
		///<exclude/>
		State3 = 3,
		///<exclude/>
		State4 = 4,
		///<exclude/>
		State5 = 5
	}
}
namespace Arction.Wpf.Charting.Internal
{
	///<exclude/>
	internal enum ThreeStateOption
	{
		///<exclude/>
		Option0 = 0,
		///<exclude/>
		Option1 = 1,
		///<exclude/>
		Option2 = 2
	}
}
namespace Arction.Wpf.Charting.Internal
{
	///<exclude/>
	internal enum FourStateOption
	{
		///<exclude/>
		Option0 = 0,
		///<exclude/>
		Option1 = 1,
		///<exclude/>
		Option2 = 2,
		///<exclude/>
		Option3 = 3
	}
}
namespace Arction.Wpf.Charting.Internal
{
	///<exclude/>
	internal delegate void SimpleCallback();
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Joint drawstyle for lines.
	/// </summary>
	[System.ComponentModel.Description("Polyline joints drawing style.")]
	internal enum LineJointStyle
	{
		/// <summary>
		/// Joint mesh styled by circles looks more smooth but has lower performance.
		/// </summary>
		[System.ComponentModel.Description("Polyline joints are connected with circles.")]
		Circles = 0,

		/// <summary>
		/// Joint mesh styled by triangles.
		/// </summary>
		[System.ComponentModel.Description("Polyline joints are connected with simple triangles.")]
		Triangles = 1
	}
}
namespace Arction.Wpf.Charting.Internal
{
	/// <summary>
	/// Configurator item which has name string store ability.
	/// </summary>
	internal interface IConfiguratorNamedItem
	{
		///<exclude/>
		string Name { get; set; }
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Active view: XY, 3D, Polar etc.
	/// </summary>
	[System.ComponentModel.Description("Active view.")]
	public enum ActiveView
	{
		/// <summary>
		/// XY chart view.
		/// </summary>
		[System.ComponentModel.Description("XY chart view.")]
		ViewXY = 0,

		/// <summary>
		/// 3D chart view.
		/// </summary>
		[System.ComponentModel.Description("3D chart view.")]
		View3D = 1,

		/// <summary>
		/// Polar chart view.
		/// </summary>
		[System.ComponentModel.Description("Polar chart view.")]
		ViewPolar = 2,

		/// <summary>
		/// Smith chart view.
		/// </summary>
		[System.ComponentModel.Description("Smith chart view.")]
		ViewSmith = 3,

		/// <summary>
		/// 3D Pie chart view.
		/// </summary>
		[System.ComponentModel.Description("3D pie chart view.")]
		ViewPie3D = 4
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Horizontal alignment.
	/// </summary>
	[System.ComponentModel.Description("Horizontal alignment.")]
	public enum AlignmentHorizontal
	{
		/// <summary>
		/// Alignment left.
		/// </summary>
		[System.ComponentModel.Description("Align left.")]
		Left = 1,

		/// <summary>
		/// Alignment center.
		/// </summary>
		[System.ComponentModel.Description("Align center.")]
		Center = 2,

		/// <summary>
		/// Alignment right.
		/// </summary>
		[System.ComponentModel.Description("Align right.")]
		Right = 3
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// LegendBox alignment in a gap between segments.
	/// </summary>
	[System.ComponentModel.Description("XY LegendBox alignment between segments.")]
	public enum AlignmentInSegmentGap
	{
		///<exclude/>
		Near = 0,
		///<exclude/>
		Center = 1,
		// The legend box layout's spelling (a box centred in the gap between segments).
		Gap = Center
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Vertical alignment.
	/// </summary>
	[System.ComponentModel.Description("LegendBox alignment when rendered vertically on top of each other.")]
	public enum AlignmentInVerticalMargin
	{
		/// <summary>
		/// Align by left edge.
		/// </summary>
		[System.ComponentModel.Description("LegendBox align by left edge.")]
		Left = 0,

		/// <summary>
		/// Align by center.
		/// </summary>
		[System.ComponentModel.Description("LegendBox aligned at center.")]
		Center = 1,

		/// <summary>
		/// Align by right edge.
		/// </summary>
		[System.ComponentModel.Description("LegendBox align by right edge.")]
		Right = 2
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// 3D Pie title alignment on the surface.
	/// </summary>
	[System.ComponentModel.Description("3D Pie title alignment.")]
	public enum AlignmentPie3DTitle
	{
		/// <summary>
		/// Alignment center.
		/// </summary>
		[System.ComponentModel.Description("Center.")]
		Center = 0,

		/// <summary>
		/// Alignment outside.
		/// </summary>
		[System.ComponentModel.Description("Outside.")]
		Outside = 1
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Vertical alignment.
	/// </summary>
	[System.ComponentModel.Description("Vertical alignment.")]
	public enum AlignmentVertical
	{
		/// <summary>
		/// Align top.
		/// </summary>
		[System.ComponentModel.Description("Align top.")]
		Top = 3,
		/// <summary>
		/// Align center.
		/// </summary>
		[System.ComponentModel.Description("Align center.")]
		Center = 2,
		/// <summary>
		/// Align bottom.
		/// </summary>
		[System.ComponentModel.Description("Align bottom.")]
		Bottom = 1
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Angular units.
	/// </summary>
	[System.ComponentModel.Description("Angular units.")]
	public enum AngularUnits
	{
		/// <summary>
		/// Degrees.
		/// </summary>
		[System.ComponentModel.Description("In degrees, circle is divided int 360 units")]
		Degrees = 0,

		/// <summary>
		/// Radians.
		/// </summary>
		[System.ComponentModel.Description("In radian, circle is divided into 2xPI units")]
		Radians = 1,

		/// <summary>
		/// Gradians.
		/// </summary>
		[System.ComponentModel.Description("In gradian, circle is divided into 400 units")]
		Gradians = 2
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Sizing type.
	/// </summary>
	[System.ComponentModel.Description("Annotation3D sizing type.")]
	public enum Annotation3DSizing
	{
		/// <summary>
		/// Automatic sizing.
		/// </summary>
		[System.ComponentModel.Description("Automatic size by text content.")]
		Automatic = 0,
		/// <summary>
		/// Screen coordinates.
		/// </summary>
		[System.ComponentModel.Description("Manual size in screen coordinates.")]
		ScreenCoordinates = 1
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Sizing type.
	/// </summary>
	[System.ComponentModel.Description("AnnotationPolar sizing type.")]
	public enum AnnotationRoundSizing
	{
		/// <summary>
		/// Automatic sizing.
		/// </summary>
		[System.ComponentModel.Description("Automatic size by text content.")]
		Automatic = 0,
		/// <summary>
		/// Screen coordinates.
		/// </summary>
		[System.ComponentModel.Description("Manual size in screen coordinates.")]
		ScreenCoordinates = 1
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Annotation drawing style.
	/// </summary>
	[System.ComponentModel.Description("Annotation style.")]
	public enum AnnotationStyle
	{
		/// <summary>
		/// Rectangle.
		/// </summary>
		[System.ComponentModel.Description("Rectangle.")]
		Rectangle = 0,

		/// <summary>
		/// Rectangle with arrow.
		/// </summary>
		[System.ComponentModel.Description("Rectangle with arrow.")]
		RectangleArrow = 1,

		/// <summary>
		/// Rounded rectangle shape.
		/// </summary>
		[System.ComponentModel.Description("Rounded rectangle.")]
		RoundedRectangle = 2,

		/// <summary>
		/// Rounded rectangle shape with arrow.
		/// </summary>
		[System.ComponentModel.Description("Rounded rectangle with arrow.")]
		RoundedRectangleArrow = 3,

		/// <summary>
		/// Arrow.
		/// </summary>
		[System.ComponentModel.Description("Arrow.")]
		Arrow = 4,
		/// <summary>
		/// Call-out.
		/// </summary>
		[System.ComponentModel.Description("Call-out, rectangle.")]
		Callout = 5,

		/// <summary>
		/// Rounded call-out.
		/// </summary>
		[System.ComponentModel.Description("Call-out, rounded rectangle.")]
		RoundedCallout = 6,

		/// <summary>
		/// Ellipse.
		/// </summary>
		[System.ComponentModel.Description("Ellipse.")]
		Ellipse = 7,

		/// <summary>
		/// Ellipse with arrow.
		/// </summary>
		[System.ComponentModel.Description("Ellipse with arrow.")]
		EllipseArrow = 8,

		/// <summary>
		/// Triangle.
		/// </summary>
		[System.ComponentModel.Description("Triangle.")]
		Triangle = 9,
		/// <summary>
		/// Triangle with arrow.
		/// </summary>
		[System.ComponentModel.Description("Triangle with arrow.")]
		TriangleArrow = 10
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Sizing type.
	/// </summary>
	public enum AnnotationTargetCoordinates
	{
		/// <summary>
		/// Screen coordinates.
		/// </summary>
		[System.ComponentModel.Description("Use screen coordinates.")]
		ScreenCoordinates = 0,
		/// <summary>
		/// Axis values.
		/// </summary>
		[System.ComponentModel.Description("Use axis values.")]
		AxisValues = 1
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Sizing type.
	/// </summary>
	[System.ComponentModel.Description("AnnotationXY sizing type.")]
	public enum AnnotationXYSizing
	{
		/// <summary>
		/// Automatic sizing.
		/// </summary>
		[System.ComponentModel.Description("Automatic size by text content.")]
		Automatic = 0,
		/// <summary>
		/// Screen coordinates.
		/// </summary>
		[System.ComponentModel.Description("Manual size in screen coordinates.")]
		ScreenCoordinates = 1,
		/// <summary>
		/// Screen coordinates.
		/// </summary>
		[System.ComponentModel.Description("Manual size from axis boundaries values.")]
		AxisValuesBoundaries = 2
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Array processing information for one array process thread.
	/// </summary>
	[System.ComponentModel.Description("Array process info for a thread.")]
	public struct ArrayProcessThreadInfo
	{
		/// <summary>
		/// Start index in array.
		/// </summary>
		[System.ComponentModel.Description("Start array index")]
		public int StartIndex;
		/// <summary>
		/// Amount of items in array thread.
		/// </summary>
		[System.ComponentModel.Description("Count to process within the array")]
		public int Count;
	}
}
namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Graphical arrow for annotations.
	/// </summary>
	[System.ComponentModel.Description("Arrow style.")]
	public enum ArrowStyle
	{
		/// <summary>
		/// No arrow.
		/// </summary>
		[System.ComponentModel.Description("No arrow.")]
		None = 0,
		/// <summary>
		/// Square.
		/// </summary>
		[System.ComponentModel.Description("Square.")]
		Square = 1,
		/// <summary>
		/// Arrow.
		/// </summary>
		[System.ComponentModel.Description("Arrow.")]
		Arrow = 2,
		/// <summary>
		/// Circle.
		/// </summary>
		[System.ComponentModel.Description("Circle.")]
		Circle = 3,
		/// <summary>
		/// Public enum values may be stored or compared as numbers, so existing members must keep
		/// their numeric values. New members go after Caliper rather than between existing ones.
		/// </summary>
		[System.ComponentModel.Description("Caliper.")]
		Caliper = 4
	}
}
