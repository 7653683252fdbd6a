/*
 * Declares the chart control's delegates, nested enums and small helper types, along with three
 * serializable line-style node classes. The MultiTouchUp event keeps its handlers in the delegate
 * field IO and updates it with a compare-and-swap loop, so subscribers added from different
 * threads at once are not lost. Several nested helper classes capture one set of arguments and
 * expose a method that takes a single index. Each call applies those shared arguments to one
 * element: it projects one 3D point, hands one series to a chart method, or rewrites one int array
 * entry. The line-style classes keep each visual setting in an internal field. Their setters clamp
 * width and pattern scale and keep a cached ARGB int in step with the color. They also rebuild
 * non-serialized fields after deserialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Threading;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Series3D;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode, global::A.JE
	{
		#region ChartMessage event handling

		/// <summary>
		/// Delegate for ChartError event.
		/// </summary>
		[Description("Delegate for ChartError event.")]
		public delegate void RenderingEngineChangedHandler(RendererDeviceType rendererDevice, RenderDeviceInfo info, LightningChartUltimate chart, DateTime timeStamp);

		/// <summary>
		/// Delegate for DPI changed event.
		/// </summary>
		[Description("Delegate for DPI changed event.")]
		public delegate void DPIChangedHandler(LightningChartUltimate chart, float dpix, float dpiy, ref bool allowWindowResize);

		/// <summary>
		/// Delegate for ChartError event.
		/// </summary>
		[Obsolete("ChartError is obsolete. Use ChartMessage instead.")]
		[Description("Delegate for ChartError event.")]
		public delegate void ChartErrorHandler(ErrorType errorType, string errorDescription, string details, LightningChartUltimate chart, object source, DateTime timeStamp);

		/// <summary>
		/// Handler type for messages delivered as one ChartMessageInfo object, unlike the obsolete
		/// ChartError delegate, which takes each detail as a separate parameter.
		/// </summary>
		public delegate void ChartMessageHandler(ChartMessageInfo info);

		#endregion

		#region public  Multi-touch event handling
		#region public  MultiTouchDown
		/// <summary>
		/// The delegate to use for handlers that receive the MultiTouchDown event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the MultiTouchDown event.")]
		public delegate void MultiTouchDownEventHandler(object sender, MultiTouchEventArgs e);

		#endregion
		#region public  MultiTouchMove
		/// <summary>
		/// The delegate to use for handlers that receive the MultiTouchMove event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the MultiTouchMove event.")]
		public delegate void MultiTouchMoveEventHandler(object sender, MultiTouchEventArgs e);

		#endregion
		#region public  MultiTouchUp
		/// <summary>
		/// The delegate to use for handlers that receive the MultiTouchUp event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the MultiTouchUp event.")]
		public delegate void MultiTouchUpEventHandler(object sender, MultiTouchEventArgs e);
		#endregion
		#endregion

		#region public  BeforeRendering
		/// <summary>
		/// The delegate to use for handlers that receive the BeforeRendering event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the BeforeRendering event.")]
		public delegate void BeforeRenderingEventHandler(object sender, BeforeRenderingEventArgs e);

		#endregion

		#region public  AfterRendering
		/// <summary>
		/// The delegate to use for handlers that receive the AfterRendering event.
		/// </summary>
		[Description("The delegate to use for handlers that receive the AfterRendering event.")]
		public delegate void AfterRenderingEventHandler(object sender, AfterRenderingEventArgs e);

		#endregion



		#region internal cs

        #region public enum AlfErrorLevel

		/// <summary>
		/// ALF error level.
		/// </summary>
		public enum AlfErrorLevel
		{
			Ok = 0,
			NoLicenseAvailable = 1,
			Debugger = 2,
			Designer = 3,
			LicenseDataInvalid = 4,
			UpdateableTillMissing = 5,
			UpdateableTillInvalid = 6,
			AssemblyTooNew = 7,
			InvalidLicenseCode = 8,
			FloatingFailed = 9,
			DateExpired = 10,
			EvaluationExpired = 11,
			NotActivated = 12,
			NotActivatedToThisMachine = 13,
			Deactivated = 14,
			MonkeyBusiness = 15,
			InvalidStatus = 16,
			Revalidate = 17,

			ArctionServerPingFailed = 18,
			CustomerServerPingFailed = 19,
			InternetServerPingFailed = 20,
			AsyncOperStarted = 21,

			/// <summary>
			/// NotImplemented is pinned at int.MaxValue, well apart from the consecutive values 0
			/// to 21, so members added after AsyncOperStarted can continue the sequence without
			/// colliding with it.
			/// </summary>
			NotImplemented = int.MaxValue
		}

		#endregion

        #region internal delegates

        internal delegate void AC();

        private delegate void BC();

        internal delegate System.Drawing.Rectangle CC(string str, System.Drawing.Font font);

        /// <summary>
        /// resolvePage defaults to -1, so callers may pass only x and pageIndex.
        /// </summary>
        internal delegate LineSeriesCoordinateSolveResult OC(float x, int pageIndex, int resolvePage = -1);

        #endregion

        #region internal enums
        internal enum GC
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3
        }

        internal enum HC
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
            J = 5,
            K = 6
        }

        internal enum JC
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
            J = 5,
            K = 6,
            L = 7,
            M = 8,
            O = 9,
            P = 10,
            Q = 11,
            T = 12,
            U = 13,
            V = 14,
            AB = 15,
            BB = 16,
            CB = 17,
            DB = 18,
            EB = 19,
            FB = 20,
            GB = 21,
            HB = 22
        }

        internal enum KC
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
            J = 5,
            K = 6,
            L = 7
        }

        internal enum LC
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
            J = 5,
            K = 6,
            L = 7,
            M = 8,
            O = 9,
            P = 10,
            Q = 11,
            T = 12,
            U = 13,
            V = 14,
            AB = 15,
            BB = 16,
            CB = 17,
            DB = 18,
            EB = 19,
            FB = 20
        }

        internal enum MC
        {
            A = 0,
            C = 1
        }

        internal enum NC
        {
            A = 0,
            C = 1,
            F = 2,
            H = 3,
            I = 4,
            J = 5,
            K = 4,
            L = 5
        }
        #endregion
        #region RECT structure

        /// <summary>
        /// Sequential layout with Pack = 1 keeps the four ints in declaration order with no
        /// padding, 16 bytes in all, so native code that expects four 32-bit values in this order
        /// can read it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RECT
        {
            public int left, top, right, bottom;
        }
        #endregion

        #region TotalChartCountChanged

        public delegate void TotalChartCountChangedEventHandler(object sender, TotalChartCountChangedEventArgs e);
        #endregion




        #endregion

        /// <summary>
        /// Occurs when multi-touch ends.
        /// </summary>
        [Category("Chart")]
        [Description("Occurs when multi-touch ends.")]
        public event MultiTouchUpEventHandler MultiTouchUp
        {
            // Reads the current handler list, combines the new handler into a fresh delegate, and
            // publishes it only if IO still holds what was read. If another thread changed IO in
            // between, CompareExchange returns that newer value and the loop retries with it, so
            // no subscription is overwritten.
            add
            {
                MultiTouchUpEventHandler multiTouchUpEventHandler = IO;
                MultiTouchUpEventHandler multiTouchUpEventHandler2;
                do
                {
                    multiTouchUpEventHandler2 = multiTouchUpEventHandler;
                    MultiTouchUpEventHandler value2 = (MultiTouchUpEventHandler)(object)Delegate.Combine(multiTouchUpEventHandler2, value);
                    multiTouchUpEventHandler = Interlocked.CompareExchange(ref IO, value2, multiTouchUpEventHandler2);
                }
                while (multiTouchUpEventHandler != (object)multiTouchUpEventHandler2);
            }
            // Same retry loop as add, using Delegate.Remove. Removing a handler that is not
            // subscribed leaves the list as it was, and removing the last one sets IO to null.
            remove
            {
                MultiTouchUpEventHandler multiTouchUpEventHandler = IO;
                MultiTouchUpEventHandler multiTouchUpEventHandler2;
                do
                {
                    multiTouchUpEventHandler2 = multiTouchUpEventHandler;
                    MultiTouchUpEventHandler value2 = (MultiTouchUpEventHandler)(object)Delegate.Remove(multiTouchUpEventHandler2, value);
                    multiTouchUpEventHandler = Interlocked.CompareExchange(ref IO, value2, multiTouchUpEventHandler2);
                }
                while (multiTouchUpEventHandler != (object)multiTouchUpEventHandler2);
            }
        }

        /// <summary>
        /// Does no work of its own and forwards to ULC.
        /// </summary>
        private void QDD()
        {
            ULC();
        }

        /// <summary>
        /// Starts RD and does nothing else.
        /// </summary>
        private void RDD()
        {
            RD.Start();
        }

        /// <summary>
        /// Pairs an FC value A with the flag C, and turns the pair into a renderer device type or
        /// the number F.
        /// </summary>
        private struct IC
        {
            public FC A;

            public bool C;

            /// <summary>
            /// Returns 9 for FC.C and 11 for FC.A, the same numbers those members hold, so for both
            /// defined values F equals (int)A. Any other A throws NotImplementedException; this
            /// includes a default IC, whose A is 0.
            /// </summary>
            public int F
            {
                get
                {
                    if (A == FC.C)
                    {
                        return 9;
                    }
                    if (A == FC.A)
                    {
                        return 11;
                    }
                    throw new NotImplementedException(global::A.HM.C(19823));
                }
            }

            /// <summary>
            /// Chooses the D9 renderers for FC.C and the D11 renderers for FC.A, taking the
            /// hardware variant when C is true and the software-only one otherwise. For example, A
            /// = FC.A with C = false gives SoftwareOnlyD11. An undefined A throws.
            /// </summary>
            public RendererDeviceType H()
            {
                switch (A)
                {
                    case FC.C:
                        if (!C)
                        {
                            return RendererDeviceType.SoftwareOnlyD9;
                        }
                        return RendererDeviceType.HardwareOnlyD9;
                    case FC.A:
                        if (!C)
                        {
                            return RendererDeviceType.SoftwareOnlyD11;
                        }
                        return RendererDeviceType.HardwareOnlyD11;
                    default:
                        throw new NotImplementedException(global::A.HM.C(72439));
                }
            }
        }

        /// <summary>
        /// H shares the value 0 with A, so a DC of 0 compares equal to both members.
        /// </summary>
        private enum DC
        {
            A = 0,
            C = 1,
            F = 2,
            H = 0
        }

        private enum EC
        {
            A = 0,
            C = 1,
            F = 2
        }

        /// <summary>
        /// The members hold 11 and 9 rather than 0 and 1, so default(FC), which is 0, names no
        /// member.
        /// </summary>
        private enum FC
        {
            A = 11,
            C = 9
        }

		/// <summary>
		/// Holds the 3D point series and the chart that QC.F reads while it updates projected
		/// points.
		/// </summary>
		private sealed class PC
		{
			public Arction.WinForms.Charting.Series3D.PointLineSeries3D A;

			public LightningChartUltimate C;
		}

		/// <summary>
		/// Pairs the screen positions A with a PC. A must be indexed like the series' sorted point
		/// list, because F reads both at the same index.
		/// </summary>
		private sealed class QC
		{
			public PointInt[] A;

			public PC C;

			/// <summary>
			/// Copies the screen position at index A into the matching sorted point. When the 3D
			/// view clips to axis ranges, a point with any coordinate outside its primary axis
			/// minimum to maximum keeps its old projected point. The bounds are inclusive: with an
			/// X axis from 0 to 10, x = 10 is updated but x = 12 sets flag to false and nothing is
			/// written.
			/// </summary>
			internal void F(int A)
			{
				Arction.WinForms.Charting.Series3D.PointLineSeries3D.Point3DWithIndex point3DWithIndex = this.C.A.m_listPointsSorted[A];
				double x = point3DWithIndex.Point.X;
				double y = point3DWithIndex.Point.Y;
				double z = point3DWithIndex.Point.Z;
				// flag starts true, so when clipping is off every point is updated.
				bool flag = true;
				if (this.C.C.m_view3D.m_bClipDrawingOnAxesRange)
				{
					if (x < this.C.C.m_view3D.m_XAxisPrimary3D.m_dMinimum || this.C.C.m_view3D.m_XAxisPrimary3D.m_dMaximum < x || y < this.C.C.m_view3D.m_YAxisPrimary3D.m_dMinimum || this.C.C.m_view3D.m_YAxisPrimary3D.m_dMaximum < y || z < this.C.C.m_view3D.m_ZAxisPrimary3D.m_dMinimum || this.C.C.m_view3D.m_ZAxisPrimary3D.m_dMaximum < z)
					{
						flag = false;
					}
				}
				if (flag)
				{
					// Only X and Y come from A; the point's 3D coordinates are left as they were.
					point3DWithIndex.ProjectedPoint.X = this.A[A].X;
					point3DWithIndex.ProjectedPoint.Y = this.A[A].Y;
					// The changed entry is stored back at the same index, so the list holds the
					// new projected point.
					this.C.A.m_listPointsSorted[A] = point3DWithIndex;
				}
			}
		}

		/// <summary>
		/// Captures the arguments for SXC once so that M can be called for each series index. F, H,
		/// I, J, K and L are passed unchanged on every call.
		/// </summary>
		private sealed class RC
		{
			public LightningChartUltimate A;

			public List<Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase> C;

			public int F;

			public double H;

			public double I;

			public double J;

			public int K;

			public bool L;

			/// <summary>
			/// Passes the series at index A together with the shared arguments. A must lie between
			/// 0 and C.Count - 1, or the list indexer throws.
			/// </summary>
			internal void M(int A)
			{
				this.A.SXC(this.C[A], this.F, this.H, this.I, this.J, this.K, this.L);
			}
		}

		/// <summary>
		/// Same pattern as RC, but it holds an IList of high-low series and has no bool argument;
		/// the values go to VXC.
		/// </summary>
		private sealed class SC
		{
			public LightningChartUltimate A;

			public IList<Arction.WinForms.Charting.SeriesXY.HighLowSeriesBase> C;

			public int F;

			public double H;

			public double I;

			public double J;

			public int K;

			/// <summary>
			/// Hands series A and the five shared values to VXC, so each index is processed
			/// independently of the others.
			/// </summary>
			internal void L(int A)
			{
				this.A.VXC(this.C[A], this.F, this.H, this.I, this.J, this.K);
			}
		}

		/// <summary>
		/// Same pattern as RC for stock series; it also carries the AxisX H, which is passed to TXC
		/// on every call.
		/// </summary>
		private sealed class TC
		{
			public LightningChartUltimate A;

			public IList<Arction.WinForms.Charting.SeriesXY.StockSeries> C;

			public int F;

			public Arction.WinForms.Charting.Axes.AxisX H;

			public double I;

			public double J;

			public double K;

			public int L;

			/// <summary>
			/// Forwards stock series A with the shared axis and values; an index outside C throws.
			/// </summary>
			internal void M(int A)
			{
				this.A.TXC(this.C[A], this.F, this.H, this.I, this.J, this.K, this.L);
			}
		}

		/// <summary>
		/// Holds one int array that every VC call writes into in place.
		/// </summary>
		private sealed class UC
		{
			public int[] A;
		}

		private sealed class VC
		{
			public int A;

			public UC C;

			/// <summary>
			/// Replaces element A of the shared array with the result of ExtensionsClass.A on the
			/// old value, this.A and 50.0. Each call reads and writes only its own index.
			/// </summary>
			internal void F(int A)
			{
				this.C.A[A] = ExtensionsClass.A(this.C.A[A], this.A, 50.0);
			}
		}

		/// <summary>
		/// Holds two int arrays: XC rewrites entries of A and YC rewrites entries of C, using the
		/// same call shape.
		/// </summary>
		private sealed class WC
		{
			public int[] A;

			public int[] C;
		}

		private sealed class XC
		{
			public int A;

			public WC C;

			/// <summary>
			/// Rewrites entry A of WC.A from its old value, the shared int this.A and 50.0.
			/// </summary>
			internal void F(int A)
			{
				this.C.A[A] = ExtensionsClass.A(this.C.A[A], this.A, 50.0);
			}
		}

		private sealed class YC
		{
			public int A;

			public WC C;

			/// <summary>
			/// Same as XC.F, but it targets WC.C; the index must be valid for that array.
			/// </summary>
			internal void F(int A)
			{
				this.C.C[A] = ExtensionsClass.A(this.C.C[A], this.A, 50.0);
			}
		}
	}

	/// <summary>
	/// Line drawing parameters.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	[Description("Line drawing parameters.")]
	public partial class LineStyle : ChartNode
	{
		internal LineAntialias m_enumAntiAliasing;

		/// <summary>
		/// Not serialized, so OnDeserialized sets it to A.JB.A after loading.
		/// </summary>
		[NonSerialized]
		internal A.JB KO;

		/// <summary>
		/// Starts at 1, the smallest width the Width setter accepts.
		/// </summary>
		internal float m_fWidth = 1f;

		internal LinePattern m_enumPattern = LinePattern.Solid;

		internal int m_iPatternScale = 1;

		/// <summary>
		/// Defaults to the first entry of DefaultColors.SeriesForBlackBackground; JO starts from
		/// that same color, so the two agree from construction.
		/// </summary>
		internal Color m_color = DefaultColors.SeriesForBlackBackground[0];

		/// <summary>
		/// ARGB int of m_color, kept in step by the Color setter and OnDeserialized. Because it is
		/// not serialized, it must be recomputed after loading, or it would stay 0.
		/// </summary>
		[NonSerialized]
		internal int JO = DefaultColors.SeriesForBlackBackground[0].ToArgb();

		/// <summary>
		/// How the line's ends are built (ChartTools.GetLineTessellation reads it; written from that caller).
		/// </summary>
		internal LineCapMode CapMode;

		/// <summary>
		/// Constructor.
		/// </summary>
		public LineStyle()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Parent (owner) element.</param>
		public LineStyle(IChartNode owner)
			: base(owner)
		{
		}

		#region Properties

		/// <summary>
		/// Gets or sets width of line.
		/// </summary>
		[Description("Width of line.")]
		[DefaultValue(typeof(Single), "1")]
		public float Width
		{
			get
			{
				return this.m_fWidth;
			}
			// Raises anything below 1 to 1: 0.25 stores 1, while 2.5 stores 2.5. WEC is called
			// with 48 only after the final value is stored.
			set
			{
				if (value < 1.0f)
				{
					this.m_fWidth = 1.0f;
				}
				else
				{
					this.m_fWidth = value;
				}
				base.WEC(this, this, 48U, "");
			}
		}

		/// <summary>
		/// Gets or sets pattern of line.
		/// </summary>
		[Description("Pattern of line.")]
		[DefaultValue(Arction.RenderingDefinitions.LinePattern.Solid)]
		public LinePattern Pattern
		{
			get
			{
				return this.m_enumPattern;
			}
			set
			{
				this.m_enumPattern = value;
				base.WEC(this, this, 48U, "");
			}
		}

		/// <summary>
		/// Gets or sets pattern scale.
		/// </summary>
		[Description("Pattern scale.")]
		[DefaultValue(1)]
		public int PatternScale
		{
			get
			{
				return this.m_iPatternScale;
			}
			// Stores first and clamps afterwards, so 0 or -5 both end as 1. WEC runs only after
			// the clamp.
			set
			{
				this.m_iPatternScale = value;

				if (this.m_iPatternScale < 1)
				{
					this.m_iPatternScale = 1;
				}
				base.WEC(this, this, 48U, "");
			}
		}

		/// <summary>
		/// Gets and sets anti-aliased line.
		/// </summary>
		[Description("Gets and sets anti-aliased line.")]
		[DefaultValue(Arction.RenderingDefinitions.LineAntialias.None)]
		public LineAntialias AntiAliasing
		{
			get
			{
				return this.m_enumAntiAliasing;
			}
			set
			{
				this.m_enumAntiAliasing = value;
				base.WEC(this, this, 48U, "");
			}
		}


		/// <summary>
		/// Gets or sets line color.
		/// </summary>
		[Description("Line color.")]
		[DefaultValue(typeof(Color), "Yellow")]
		public Color Color
		{
			get
			{
				return this.m_color;
			}
			// Updates the cached JO together with the color, so code reading JO sees the same
			// color as m_color.
			set
			{
				this.m_color = value;
				this.JO = this.m_color.ToArgb();
				base.WEC(this, this, 48U, "");
			}
		}
		#endregion

		#region Methods

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion
		#region OnDeserialized
		/// <summary>
		/// Method for serialization.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Rebuilds both non-serialized fields: JO from the loaded color, and KO reset to
			// A.JB.A.
			this.JO = this.m_color.ToArgb();
			this.KO = A.JB.A;
		}
		#endregion

		/// <summary>
		/// Makes a detached copy through the parameterless constructor, so the copy has no owner.
		/// Fields are assigned directly rather than through the setters, so no clamping runs and
		/// WEC is not called.
		/// </summary>
		internal LineStyle FJC()
		{
			return new LineStyle
			{
				m_color = this.m_color,
				JO = this.JO,
				m_enumAntiAliasing = this.m_enumAntiAliasing,
				KO = this.KO,
				m_enumPattern = this.m_enumPattern,
				m_fWidth = this.m_fWidth,
				m_iPatternScale = this.m_iPatternScale
			};
		}

		#region ToString
		/// <summary>
		/// Get basic string information.
		/// </summary>
		/// <returns>String presenting basic information</returns>
        public override string ToString()
        {
            // Returns an empty string whatever the settings are.
            return "";
        }
        #endregion
        #endregion

	}

	/// <summary>
	/// Line drawing parameters.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	[Description("Line drawing parameters.")]
	public partial class LineStyle3D : ChartNode
	{
		internal LineAntialias m_enumAntiAliasing;

		[NonSerialized]
		internal A.JB KO;

		internal float m_fWidth = 1f;

		internal LinePattern m_enumPattern = LinePattern.Solid;

		internal int m_iPatternScale = 1;

		internal Color m_color = DefaultColors.SeriesForBlackBackground[0];

		/// <summary>
		/// Starts at Normal. LineStyle has no such field, so this value is dropped by the implicit
		/// conversion to LineStyle.
		/// </summary>
		internal LineOptimization m_enumLineOptimization = LineOptimization.Normal;

		[NonSerialized]
		internal int JO = DefaultColors.SeriesForBlackBackground[0].ToArgb();

		/// <summary>
		/// Constructor.
		/// </summary>
		public LineStyle3D()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Parent (owner) element.</param>
		public LineStyle3D(IChartNode owner)
			: base(owner)
		{
		}


		/// <summary>
		/// Conversion from LineStyle3D to LineStyle.
		/// </summary>
		/// <param name="s">LineStyle3D to convert.</param>
		public static implicit operator LineStyle(Arction.WinForms.Charting.LineStyle3D s)
		{
			// Builds a new LineStyle with no owner from the fields of s, recomputing JO from the
			// color instead of copying it. Width is copied raw: a 3D width of 0.5, which the 3D
			// setter allows, stays 0.5 in the result, although LineStyle.Width would store 1. A
			// null s throws NullReferenceException on the first field read.
			LineStyle lineStyle = new LineStyle();
			lineStyle.m_color = s.m_color;
			lineStyle.JO = lineStyle.m_color.ToArgb();
			lineStyle.m_enumAntiAliasing = s.m_enumAntiAliasing;
			lineStyle.KO = s.KO;
			lineStyle.m_enumPattern = s.m_enumPattern;
			lineStyle.m_fWidth = s.m_fWidth;
			lineStyle.m_iPatternScale = s.m_iPatternScale;
			return lineStyle;
		}
		#region Methods
		#region Dispose
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion

		#region OnDeserialized
		/// <summary>
		/// Method for serialization.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Restores JO from the loaded color and resets KO to A.JB.A, the same two steps as in
			// LineStyle.
			this.JO = this.m_color.ToArgb();
			this.KO = A.JB.A;
		}
		#endregion


		#region ToString
		/// <summary>
		/// Get basic string information.
		/// </summary>
		/// <returns>String presenting basic information</returns>
        public override string ToString()
        {
            return "";
        }
        #endregion

        #endregion


		#region Properties
		#region Width

		/// <summary>
		/// Gets or sets width of line.
		/// </summary>
		[Description("Line width.")]
		[DefaultValue(typeof(Single), "1.0f")]
		public float Width
		{
			get
			{
				return this.m_fWidth;
			}
			// Accepts widths down to 0, not 1 as LineStyle does. Negative values become 0, so -2
			// stores 0 and 0.5 stores 0.5.
			set
			{
				if (value < 0.0f)
				{
					this.m_fWidth = 0.0f;
				}
				else
				{
					this.m_fWidth = value;
				}
				base.WEC(this, this, 48U, "");
			}
		}

		#endregion
		#region Pattern

		/// <summary>
		/// Gets or sets pattern of line.
		/// </summary>
		/// <returns>Current pattern</returns>
		[Description("Pattern of line.")]
		[DefaultValue(Arction.RenderingDefinitions.LinePattern.Solid)]
		public LinePattern Pattern
		{
			get
			{
				return this.m_enumPattern;
			}
			set
			{
				this.m_enumPattern = value;
				base.WEC(this, this, 48U, "");
			}
		}

		#endregion
		#region PatternScale

		/// <summary>
		/// Gets or sets pattern scale.
		/// </summary>
		[Description("Pattern scale.")]
		[DefaultValue(1)]
		public int PatternScale
		{
			get
			{
				return this.m_iPatternScale;
			}
			set
			{
				// Stores the value and then clamps it, so anything below 1 becomes 1 before WEC is
				// called.
				this.m_iPatternScale = value;

				if (this.m_iPatternScale < 1)
				{
					this.m_iPatternScale = 1;
				}
				base.WEC(this, this, 48U, "");
			}
		}

		#endregion
		#region AntiAliasing

		/// <summary>
		/// Gets and sets anti-aliased line.
		/// </summary>
		[Description("Gets and sets anti-aliased line.")]
		[DefaultValue(Arction.RenderingDefinitions.LineAntialias.None)]
		public LineAntialias AntiAliasing
		{
			get
			{
				return this.m_enumAntiAliasing;
			}
			set
			{
				this.m_enumAntiAliasing = value;
				base.WEC(this, this, 48U, "");
			}
		}

		#endregion

		#region Color

		/// <summary>
		/// Gets or sets line color.
		/// </summary>
		[Description("Line color.")]
		[DefaultValue(typeof(Color), "Yellow")]
		public Color Color
		{
			get
			{
				return this.m_color;
			}
			set
			{
				this.m_color = value;
				// Keeps JO matched to the new color before WEC runs.
				this.JO = this.m_color.ToArgb();
				base.WEC(this, this, 48U, "");
			}
		}

		#endregion

		#region LineOptimization

		/// <summary>
		/// Gets and sets the optimization of lines
		/// </summary>
		[Description("Enable line rendering optimization.")]
		[DefaultValue(typeof(LineOptimization), "Normal")]
		public LineOptimization LineOptimization
		{
			get
			{
				return this.m_enumLineOptimization;
			}
			set
			{
				this.m_enumLineOptimization = value;
				// Passes 32 to WEC, whereas every other setter in these classes passes 48.
				base.WEC(this, this, 32U, "");
			}
		}

		#endregion
		#endregion
	}

	/// <summary>
	/// Line drawing parameters.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
	[Description("Line drawing parameters.")]
	public class LineStyle3DZoomBox : ChartNode
	{
		internal LineAntialias m_enumAntiAliasing;

		internal LinePattern m_enumPattern = LinePattern.Solid;

		internal int m_iPatternScale = 1;

		internal Color m_color = DefaultColors.ZoomRectangle;

		/// <summary>
		/// Cached ARGB of the zoom-box color; OnDeserialized recomputes it because it is not
		/// serialized.
		/// </summary>
		[NonSerialized]
		internal int JO = DefaultColors.ZoomRectangle.ToArgb();

		/// <summary>
		/// Constructor.
		/// </summary>
		public LineStyle3DZoomBox()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Parent (owner) element.</param>
		public LineStyle3DZoomBox(IChartNode owner)
			: base(owner)
		{
		}

		#region Methods
		#region Dispose
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion
		#region OnDeserialized
		/// <summary>
		/// Method for serialization.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			// Only JO is restored; this class has no KO or width field.
			this.JO = this.m_color.ToArgb();
		}
		#endregion


		#region ToString
		/// <summary>
		/// Get basic string information.
		/// </summary>
		/// <returns>String presenting basic information</returns>
        public override string ToString()
        {
            return "";
        }
        #endregion
        #endregion

		#region Properties
		#region Pattern

		/// <summary>
		/// Gets or sets pattern of line.
		/// </summary>
		/// <returns>Current pattern</returns>
		[Description("Pattern of line.")]
		[DefaultValue(Arction.RenderingDefinitions.LinePattern.Solid)]
		public LinePattern Pattern
		{
			get
			{
				return this.m_enumPattern;
			}
			// Unlike the LineStyle and LineStyle3D setters, this setter and the others in this
			// class store the value without calling WEC.
			set
			{
				this.m_enumPattern = value;
			}
		}

		#endregion
		#region PatternScale

		/// <summary>
		/// Gets or sets pattern scale.
		/// </summary>
		[Description("Pattern scale.")]
		[DefaultValue(1)]
		public int PatternScale
		{
			get
			{
				return this.m_iPatternScale;
			}
			set
			{
				// Stored first and then raised to 1 if it is below 1, so -3 ends as 1.
				this.m_iPatternScale = value;

				if (this.m_iPatternScale < 1)
				{
					this.m_iPatternScale = 1;
				}
			}
		}

		#endregion
		#region AntiAliasing

		/// <summary>
		/// Gets and sets anti-aliased line.
		/// </summary>
		[Description("Gets and sets anti-aliased line.")]
		[DefaultValue(Arction.RenderingDefinitions.LineAntialias.None)]
		public LineAntialias AntiAliasing
		{
			get
			{
				return this.m_enumAntiAliasing;
			}
			set
			{
				this.m_enumAntiAliasing = value;
			}
		}

		#endregion

		#region Color

		/// <summary>
		/// Gets or sets line color.
		/// </summary>
		[Description("Line color.")]
		[DefaultValue(typeof(Color), "Yellow")]
		public Color Color
		{
			get
			{
				return this.m_color;
			}
			set
			{
				// The color and JO are updated together, so the cached ARGB always matches the
				// color set here.
				this.m_color = value;
				this.JO = this.m_color.ToArgb();
			}
		}
		#endregion
		#endregion
	}
}
