/*
 * Manages the chart control's graphics lifecycle: it releases cached view resources, rebuilds the
 * render device, routes change notifications from child objects, draws scroll bars, reports errors
 * and prints. Child objects call ChildPropertyChanged with flag bits. The bits decide which
 * resources are released, whether scroll bars are invalidated, and whether RequestRefresh runs.
 * CreateRenderDevice steps through several state values while it disposes the old device and
 * builds a new one, and TryRecoverDevice re-runs it from a timer. A periodic object tree timer
 * re-attaches sub-object owners, detects changes in the scroll bar count and the visible series
 * count, delivers deferred errors and refreshes once if anything changed. The print methods reuse
 * page and printer settings that were cloned from earlier dialogs.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Drawing.Printing;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;


using Arction.LightningChartUltimate.Views.ViewXY;

using A;
using Arction.LightningChartUltimate.Axes;

namespace Arction.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
	{
		/// <summary>
		/// Calls the cleanup methods of each view that exists, plus the map of the XY view, so it
		/// also works before any view is created. It then runs the chart-level cleanup and the
		/// scroll bar invalidation, and calls EZB last.
		/// </summary>
		internal void ReleaseGraphicsResources()
		{
			if (m_view3D != null)
			{
				m_view3D.SAC();
				m_view3D.MDD();
				m_view3D.JRB();
				m_view3D.BDD();
				m_view3D.TAC();
			}
			if (m_viewXY != null)
			{
				m_viewXY.PID();
				m_viewXY.JRB();
                m_viewXY.SAC();
                m_viewXY.OED();
				m_viewXY.TAC();
				if (m_viewXY.m_map != null)
				{
					m_viewXY.m_map.CQB();
				}
				JP = true;
			}
            PP.Clear();
			if (m_viewPolar != null)
            {
                m_viewPolar.SAC();
                m_viewPolar.TAC();
                m_viewPolar.JRB();
                m_viewPolar.OED();
            }
			if (m_viewPie3D != null)
			{
				m_viewPie3D.UBC();
			}
            TAC();
			InvalidateScrollBars();

			EZB();
		}

		
		/// <summary>
		/// Repaints all the graphics.
		/// </summary>
		public void FullRepaint()
		{
            // Records the current client size before anything is released; RenderScrollBar uses
            // these two values as the chart width and height when placing scroll bars.
            QM = this.ClientSize.Width;
            PM = this.ClientSize.Height;
            if (m_viewXY != null)
            {
                m_viewXY.UID();
            }
            // UID runs on the XY view before the general release, so it acts on the view's state
            // as it was before cleanup.
            ReleaseGraphicsResources();
			EZB();
            IZB();
		}

		protected override void OnLoad(EventArgs eventArgs)
		{
			base.OnLoad(eventArgs);

			try
			{
                // Size in bytes of the RH structure when marshalled to unmanaged memory.
                touchInputSize = Marshal.SizeOf(default(RH));

				if (m_viewXY != null)
				{
					// Important to set changed.
					m_viewXY.YOB = m_viewXY.GetMarginsRect();
					m_viewXY.XOB = m_viewXY.GetGraphSegmentInfo();
				}

                // Reassigning the stored chart type through the ActiveView property makes its
                // setter run once the control has loaded.
                ActiveView = m_chartType;
            }
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Unlike the base Control.Refresh, this only calls IZB.
		/// </summary>
		public override void Refresh()
		{
            // Doing the minimal.
            IZB();
		}


        // Scroll bars.
		private void RenderScrollBar(ScrollBar scrollBar)
		{
			// An invisible scroll bar returns before any layout or object creation, so its cached
			// objects are left as they are.
			if (!scrollBar.m_bVisible)
			{
				return;
			}

			// Owners are attached the first time the bar is rendered, if either reference is still
			// missing.
			if (scrollBar.A == null || scrollBar.B == null)
			{
				scrollBar.SetSubNodeOwners(this);
			}

			// For views other than ViewXY, the bar keeps its own offset and size; the XY cases
			// below replace the position and width based on the view margins.
			int fLeft = scrollBar.m_offset.m_iX;
			int iWidth = scrollBar.m_size.Width;
			int iTop = scrollBar.m_offset.m_iY;
			int iHeight = scrollBar.m_size.Height;

			// Depending on where the scrollbar is situated, calculate left & width
			// for graphic control AND CalculatedSize for the scrollbar object.
			switch (m_chartType)
			{
                case ActiveView.ViewXY:
					switch (scrollBar.m_alignment)
					{
						case (ScrollBarAlignment.AboveGraph):
							// The bar spans the graph width between the margins. For example, with
							// QM 800, left margin 50 and right margin 30, the width is 720 and the
							// bar starts 50 pixels in, plus its offset.
							fLeft = scrollBar.m_offset.m_iX + m_viewXY.m_iMarginLeft;
							iWidth = QM - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;

							// The bar's bottom edge sits on the top margin line, so it ends where
							// the graph area begins.
							iTop = scrollBar.m_offset.m_iY + m_viewXY.m_iMarginTop - scrollBar.m_size.Height;
							break;
						case (ScrollBarAlignment.BelowGraph):
							fLeft = scrollBar.m_offset.m_iX + m_viewXY.m_iMarginLeft;
							iWidth = QM - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;

							// The bar's top edge is at the bottom margin line, which is PM minus
							// the bottom margin.
							iTop = scrollBar.m_offset.m_iY + PM - m_viewXY.m_iMarginBottom;
							break;
						case (ScrollBarAlignment.GraphCenter):
							fLeft = scrollBar.m_offset.m_iX + m_viewXY.m_iMarginLeft;
							iWidth = QM - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;

							// The bar is centred between the top and bottom margin lines. For
							// example, top 40, PM 600, bottom 60 and height 20 give (40 + 540) / 2
							// - 10 = 280, plus the offset.
							iTop = scrollBar.m_offset.m_iY + (m_viewXY.m_iMarginTop + PM - m_viewXY.m_iMarginBottom) / 2
								- scrollBar.m_size.Height / 2;
							break;
					}
					break;
				default:
					break;
			}
			bool bMarkerVisible = true;
			int fStart = 0;
			int iEnd = 0;
			int iBoxLeft = 0;
			int iBoxTop = 0;
			int iBoxDepth = 0;
			int iBoxWidth = 0;

			// Calculate button shapes.	
			int iButtonWidth = scrollBar.m_buttonOptions.m_iWidth;
			int iButtonHeight = scrollBar.m_buttonOptions.m_iHeight;
			// A fixed-size button is centred vertically in the bar. With AutoSize, the button
			// becomes a square as tall as the bar and is aligned to its top.
			int iButtonTop = iTop + (iHeight - iButtonHeight) / 2;
			if (scrollBar.m_buttonOptions.m_bAutoSize)
			{
				iButtonWidth = iHeight;
				iButtonHeight = iButtonWidth;
				iButtonTop = iTop;
			}
                
			// The shape size leaves out the border on both sides; for example, a 20 pixel button
			// with a border of 2 gets a 16 pixel shape.
			scrollBar.m_buttonOptions.m_buttonShape.m_fWidth = iButtonWidth - (int)(2.0f * scrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);
			scrollBar.m_buttonOptions.m_buttonShape.m_fHeight = iButtonHeight - (int)(2.0f * scrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);


			// X marker.
			int markerSpace = iWidth - iButtonWidth * 2;
			// When one page is larger than the whole range there is nothing to scroll, so the
			// thumb is hidden. This also guards the division below against a range smaller than
			// LargeChange, and against a range of zero.
			if(scrollBar.m_ulLargeChange > scrollBar.m_ulMaximum - scrollBar.m_ulMinimum || scrollBar.m_ulMaximum == scrollBar.m_ulMinimum)
			{
				bMarkerVisible = false;
			}
			else
			{
				// The thumb length is proportional to one page of the range. For example, a 400
				// wide bar with 20 pixel buttons leaves 360 for the track; with LargeChange 10 and
				// a range of 100, that gives 36.0, which rounds to 36.
				double fColwidth = (double)(ulong)(markerSpace * (long)scrollBar.m_ulLargeChange) / (scrollBar.m_ulMaximum - scrollBar.m_ulMinimum);

				iEnd = (int)(fColwidth + 0.5);
				if (iEnd < 1)
				{
					iEnd = 1;
				}

				int iMarkerWidth = iEnd;
				// The drawn thumb is at least 10 pixels wide, even when the proportional length is
				// smaller.
				if (iMarkerWidth < 10)
				{
					iMarkerWidth = 10;
				}

				int bordWidth = (int)scrollBar.m_scrollBoxOptions.m_buttonShape.m_fBorderWidth;

				// The offset maps the value across the track; value 50 in a range of 0 to 100 over
				// 360 pixels gives 180. The clamp keeps the thumb inside the track: with a 36
				// pixel thumb, the offset is capped at 324.
				int iBoxOffset = (int)((ulong)((long)(scrollBar.m_ulValue - scrollBar.m_ulMinimum) * markerSpace) / (scrollBar.m_ulMaximum - scrollBar.m_ulMinimum));
				if (iBoxOffset > markerSpace - iMarkerWidth)
				{
					iBoxOffset = markerSpace - iMarkerWidth;
				}

				// Positions are measured from the bar's left edge and past the first button.
				fStart = fLeft + iButtonWidth + iBoxOffset;

				iBoxWidth = iMarkerWidth;
				iBoxLeft = fStart;
				iBoxDepth = scrollBar.m_scrollBoxOptions.m_iHeight;
				// With AutoSize, the thumb is as tall as the bar; otherwise it uses its own height
				// and is centred vertically.
				if (scrollBar.m_scrollBoxOptions.m_bAutoSize)
				{
					iBoxDepth = iHeight;
				}

				scrollBar.m_scrollBoxOptions.m_buttonShape.m_fWidth = iBoxWidth - (2 * bordWidth);
				scrollBar.m_scrollBoxOptions.m_buttonShape.m_fHeight = iBoxDepth - (2 * bordWidth);

				iBoxTop = iTop + (iHeight - iBoxDepth) / 2;
			}
			// The value read here is handed back to m_rd at the end of the method, after every
			// scroll bar part has been drawn.
			RectangleF bounds2 = m_rd.VF();
            // Set rectangle as empty. We try to draw overflow objects.
            m_rd.UF(Rectangle.Empty);
            scrollBar.MZ = new Rectangle(fLeft, iTop, iWidth, iHeight);
			// The outline is built only once and reused. For an Outer border it grows by the
			// border on each side; for example, line width 2 and border 3 give an offset of 4 and
			// an extra width of 2*3 + 2 = 8.
			if (scrollBar.FZ && scrollBar.LZ == null)
			{
				float lineOffset = (float)(scrollBar.m_lineStyle.m_fWidth / 2.0);
				float borderWidth = 0;
				if (scrollBar.m_border.m_style == BorderType.Outer)				
				{
					// Take border into account when size is calculated.
					lineOffset += scrollBar.m_border.m_fWidth;
					borderWidth = scrollBar.m_border.m_fWidth;
				}
				scrollBar.LZ = m_rd.KG(new RectangleF(fLeft - lineOffset, iTop - lineOffset, iWidth + (2 * borderWidth) + scrollBar.m_lineStyle.m_fWidth, iHeight + (2 * borderWidth) + scrollBar.m_lineStyle.m_fWidth), scrollBar.m_lineStyle);
			}
			if (scrollBar.GZ == null || scrollBar.HZ == null)
			{
				Color color1 = scrollBar.m_buttonOptions.m_buttonShape.m_color1;
				Color color2 = scrollBar.m_buttonOptions.m_buttonShape.m_color2;
				// When MW and QH both equal B, the first button is built with its two colours
				// swapped. The original colours are restored right after, so the second button and
				// later renders start from the configured colours.
				if (scrollBar.MW == (ScrollBar.VG.B) &&
					scrollBar.QH == ScrollBar.UG.B)
				{
					scrollBar.m_buttonOptions.m_buttonShape.m_color1 = color2;
					scrollBar.m_buttonOptions.m_buttonShape.m_color2 = color1;
				}
				scrollBar.GZ = m_rd.CH(new PointFloat[] {
				new PointFloat(fLeft + iButtonWidth / 2.0f, iButtonTop + iButtonHeight / 2.0f)
			},    scrollBar.m_buttonOptions.m_buttonShape, false, false);
				scrollBar.m_buttonOptions.m_buttonShape.m_color1 = color1;
				scrollBar.m_buttonOptions.m_buttonShape.m_color2 = color2;
				// The same temporary swap applies to the second button when MW and QH both equal
				// C; the colours are restored after the button is built.
				if (scrollBar.MW == (ScrollBar.VG.C) &&
					scrollBar.QH == ScrollBar.UG.C)
				{
					scrollBar.m_buttonOptions.m_buttonShape.m_color1 = color2;
					scrollBar.m_buttonOptions.m_buttonShape.m_color2 = color1;
				}
                scrollBar.HZ = m_rd.CH(new PointFloat[] {
                new PointFloat((float)fLeft + iWidth - iButtonWidth / 2.0f, iButtonTop + iButtonHeight / 2.0f)
            },    scrollBar.m_buttonOptions.m_buttonShape, false, false);
				scrollBar.m_buttonOptions.m_buttonShape.m_color1 = color1;
				scrollBar.m_buttonOptions.m_buttonShape.m_color2 = color2;
			}
			if (scrollBar.IZ == null || scrollBar.JZ == null)
			{
				float angle = scrollBar.m_buttonOptions.m_symbol.m_fAngle;
				// The first symbol is built rotated 180 degrees from the second, and the stored
				// angle is restored once it has been built.
				scrollBar.m_buttonOptions.m_symbol.m_fAngle += 180;
				int symbolOffsetX = 0;
				int symbolOffsetY = 0;
				// The symbol of the button matching MW is shifted by one pixel right and down.
				if (scrollBar.MW == (ScrollBar.VG.B))
				{
					symbolOffsetX = 1;
					symbolOffsetY = 1;
				}
				if (scrollBar.m_buttonOptions.m_symbol.m_enumShape == Shape.Bitmap)
				{
					// A bitmap symbol is reloaded when it is missing or when m_rd.SG returns true
					// for the current image.
					if (scrollBar.m_buttonOptions.m_symbol.YJ == null || m_rd.SG(scrollBar.m_buttonOptions.m_symbol.YJ))
					{
						scrollBar.m_buttonOptions.m_symbol.YJ = m_rd.LG(scrollBar.m_buttonOptions.m_symbol.m_bitmapImage, scrollBar.m_buttonOptions.m_symbol.m_btBitmapAlphaLevel, false);
					}
				}
				scrollBar.IZ = m_rd.CH(new PointFloat[] {
				new PointFloat(fLeft + iButtonWidth / 2.0f + symbolOffsetX, iButtonTop + iButtonHeight / 2.0f + symbolOffsetY)
			},    scrollBar.m_buttonOptions.m_symbol, false, false);
				scrollBar.m_buttonOptions.m_symbol.m_fAngle = angle;
				symbolOffsetX = 0;
				symbolOffsetY = 0;
				if (scrollBar.MW == (ScrollBar.VG.C))
				{
					symbolOffsetX = 1;
					symbolOffsetY = 1;
				}
                scrollBar.JZ = m_rd.CH(new PointFloat[] {
                new PointFloat((float)fLeft + iWidth - iButtonWidth / 2.0f + symbolOffsetX, iButtonTop + iButtonHeight / 2.0f + symbolOffsetY)
            },    scrollBar.m_buttonOptions.m_symbol, false, false);
			}
			if (scrollBar.KZ == null)
			{
				Color color3 = scrollBar.m_scrollBoxOptions.m_buttonShape.m_color1;
				Color color4 = scrollBar.m_scrollBoxOptions.m_buttonShape.m_color2;
				// The thumb counts as pressed when MW is F, or when the bar is selecting and QH is
				// F. Its colours are swapped only while it is built, then restored.
				bool pressed = (scrollBar.MW == (ScrollBar.VG.F)) || (scrollBar.C == MouseItemBase.ObjectMouseState.Selecting && scrollBar.QH == ScrollBar.UG.F);
				if (pressed)
				{
					scrollBar.m_scrollBoxOptions.m_buttonShape.m_color1 = color4;
					scrollBar.m_scrollBoxOptions.m_buttonShape.m_color2 = color3;
				}
				scrollBar.KZ = m_rd.CH(new PointFloat[] {
				new PointFloat(iBoxLeft + iBoxWidth / 2, iBoxTop + iBoxDepth / 2)
			},    scrollBar.m_scrollBoxOptions.m_buttonShape, false, false);
				if (pressed)
				{
					scrollBar.m_scrollBoxOptions.m_buttonShape.m_color1 = color3;
					scrollBar.m_scrollBoxOptions.m_buttonShape.m_color2 = color4;
				}
			}

            // The outline is drawn under the same FZ flag that controls whether it is built.
            if (scrollBar.FZ)
			{
				m_rd.YH(scrollBar.LZ);
			}
			PointFloat center = new PointFloat(0.5f, 0.5f);

            RectangleF rect = new RectangleF(fLeft, iTop, iWidth, iHeight);

			// Background.
			JGC(rect, center, scrollBar.m_backgroundFill, false, RectangleF.Empty, 0, scrollBar.m_border.m_style, scrollBar.m_border.m_fWidth, scrollBar.m_border.m_color1, scrollBar.m_border.m_color2, false);
			
			bool oval = false;
			if (scrollBar.m_buttonOptions.m_style == ScrollButtonStyle.Oval)
			{
				oval = true;
			}
			// With oval buttons, FF(true) is set before the button shapes; otherwise it is set
			// only before the symbols. Either way the symbols are drawn with FF(true), and it is
			// reset to false afterwards.
			if (oval)
			{
				m_rd.FF(true);
			}
			m_rd.YH(scrollBar.GZ);
			m_rd.YH(scrollBar.HZ);
			if (!oval)
			{
				m_rd.FF(true);
			}
			m_rd.YH(scrollBar.IZ);
			m_rd.YH(scrollBar.JZ);
			m_rd.FF(false);
			// The thumb object is still built when the thumb is hidden, but it is drawn only when
			// there is something to scroll.
			if (bMarkerVisible)
			{
                if (scrollBar.m_scrollBoxOptions.m_style == ScrollButtonStyle.Oval)
				{
					m_rd.FF(true);
				}
				m_rd.YH(scrollBar.KZ);
                if (scrollBar.m_scrollBoxOptions.m_style == ScrollButtonStyle.Oval)
				{
					m_rd.FF(false);
				}
			}
			m_rd.UF(bounds2);
		
		}

		/// <summary>
		/// The sender is ignored; every request goes to the same IZB call.
		/// </summary>
		private void RequestRefresh(object sender)
		{
			IZB();
		}

		/// <summary>
		/// If a handler is attached to KO, it receives the error; otherwise the error details are
		/// stored in fields instead.
		/// </summary>
		internal void ReportError(ErrorType errorType, object source, string message, string details, bool alwaysThrow)
		{
			if (KO != null)
			{
				KO(errorType, ChartTools.ErrorTypeToString(errorType), message, this, source, DateTime.Now);
			}
			else
			{
				BO = errorType;
				CO = source;
				DO = message;
				EO = details;
				FO = DateTime.Now;
				GO = false;
			}
			// Because && binds tighter than ||, alwaysThrow forces the exception. Otherwise an
			// exception is thrown only with m_bThrowOnError set and a type other than Warning,
			// NoError or RenderDeviceIsLost.
			if (m_bThrowOnError && errorType != ErrorType.Warning && errorType != ErrorType.NoError && errorType != ErrorType.RenderDeviceIsLost || alwaysThrow)
			{
				// Details are appended to the message only when they are not null and differ from
				// the TI.B(1943) string.
				if (details != null && details != TI.B(1943))
				{
					throw new ChartException(errorType, message + TI.B(18933) + details, DateTime.Now);
				}
				else
				{
					throw new ChartException(errorType, message, DateTime.Now);
				}
			}
		}

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			// A list change is relayed with no flag bits, so only the refresh decision at the end
			// of ChildPropertyChanged applies.
			ChildPropertyChanged(this, sender, 0, TI.B(1943));
            
		}



		public void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// A refresh is allowed when OM is zero, or when the effect controller timer exists and
			// is running.
			bool bScheduleRefresh = OM == 0 || (OM != 0 && m_effectControllerTimer != null && m_effectControllerTimer.Enabled);

            // At most one of these relayer or source branches runs. The flag bits checked below
            // then apply independently. For example, flags 0x401 run TAC and then
            // ReleaseGraphicsResources.
            if (relayer is Titles.ChartTitle)
            {
                // Title has been changed. Update the view.
                EZB();
                if (m_chartType == ActiveView.ViewXY)
                {
                    SAC();
                }
            }
            else if (source == m_fillBackground)
            {
                RM = m_fillBackground.m_color.ToArgb();
                base.BackColor = m_fillBackground.m_color;
            }
            else if (source is Axes.AxisX)
            {
                // For an X axis source, bit 1 triggers EZB.
                if ((1 << 1 & flags) == 1 << 1)
                {
                    EZB();
                }
            }
            else if (relayer is ScrollBar)
            {
                // Bit 9 coming from a scroll bar invalidates that bar directly, and the bit is
                // also handled for all bars below.
                if ((1 << 9) == (flags & (1 << 9)))
                {
                    ((ScrollBar)relayer).CQB();
                }
            }



			if ((1 << 0 & flags) == 1 << 0)
			{
				TAC();
			}
			if ((1 << 10 & flags) == 1 << 10)
			{
				ReleaseGraphicsResources();
			}
			if ((1 << 9 &flags) == 1 << 9)
			{
				InvalidateScrollBars();
			}
			if (source is Views.ViewXY.AutoLabelLocator)
			{
				m_viewXY.m_autoLabelLocator.RED();
			}

			// Bit 15 suppresses the refresh after the other flag work has been done.
			if ((1 << 15 & flags) == 1 << 15)
			{
				return;
			}
			if (bScheduleRefresh)
			{
				RequestRefresh(relayer);
			}
		}

		/// <summary>
		/// The chart itself returns false, so it never reports an owner change.
		/// </summary>
		public bool SetSubNodeOwners(IChartNode ownerNode)
		{
			return false;
		}

		[OnSerializing()]
		private void BeforeSerializing(StreamingContext context)
		{

		}

		private void InvalidateScrollBars()
		{
			// A null scroll bar list is tolerated.
			if (m_listScrollBars != null)
			{
				foreach (ScrollBar scrollBar in m_listScrollBars)
				{
					scrollBar.CQB();
				}
			}
		}

		internal void CreateRenderDevice()
		{
			// After a failure sets XE.I, every later call returns here without trying again.
			if (WN == XE.I)
			{
				return;
			}
			if (LN != null)
			{
				LN.Stop();
			}
			try
			{
				WN = XE.F;
				ReleaseGraphicsResources();
				UAC();
				if (m_rd != null)
				{
					// The handler is detached before the old device's SF call, so no subscription
					// stays on a discarded instance.
					m_rd.LE -= TYB;
					m_rd.SF();
					m_rd = null;
				}
				uint uiAA = 0;
				WN = XE.A;
                if (m_renderOptions != null)
                {
                    // The anti-alias level is passed by reference, so the constructor can write a
                    // value back into the render options. Without options, a local zero is used
                    // and then discarded.
                    m_rd = new KB(this, ref m_renderOptions.m_uiAntiAliasLevel, m_renderOptions.m_bUseFXC, m_renderOptions.m_bVSync, m_renderOptions.m_bForceDeviceCreateOnResize);
                }
                else
                {
                    m_rd = new KB(this, ref uiAA, true, false, false);
                }
				// A failed creation is reported through V rather than an exception: the device is
				// disposed, VAC runs, and the state is left at XE.A.
				if (m_rd.V != ErrorType.NoError)
				{
					m_rd.SF();
					m_rd = null;
					VAC();
					return;
				}
				// The handler is attached only once the device was created without error.
				m_rd.LE += TYB;
				WN = XE.B;
				m_rd.XE();
				// Records the device type actually in use when render options exist.
				if (m_renderOptions != null)
				{
					m_renderOptions.ZJB = m_renderOptions.m_deviceType;
				}
			}
			catch (SharpDX.SharpDXException)
			{
				// Both catch clauses dispose any partly created device, set XE.I and call VAC, so
				// this method does nothing more until that state changes.
				if (m_rd != null)
				{
					m_rd.SF();
					m_rd = null;
				}
				WN = XE.I;
				VAC();
				return;
			}
			catch (Exception)
			{
				if (m_rd != null)
				{
					m_rd.SF();
					m_rd = null;
				}
				WN = XE.I;
				VAC();
				return;
			}
		}

		/// <summary>
		/// Gets the info of the graphics device that is used to draw to the chart.
		/// </summary>
		/// <returns>Returns info for the device that is used to draw the chart. For example DirectX type and version info.</returns>
		public RenderDeviceInfo GetRenderDeviceInfo()
		{			
			RenderDeviceInfo rdi;
			rdi = new RenderDeviceInfo();

			if (m_rd == null)
			{
				// Device not initialized yet.
			}
			else
			{
				// When m_rd is null, or the state is neither B nor C, a default-constructed info
				// is returned.
				if (WN == XE.B || WN == XE.C)
				{
					rdi = m_rd.XE();
				}
			}

			return rdi;
		}

		/// <summary>
		/// Starts/stops the chart control object parenting timer
		/// </summary>
		public void EnableObjectTreeTimer(bool enable)
		{
			// This does nothing when IR is null.
			if (IR != null)
			{
				if (enable)
				{
					IR.Start();
				}
				else
				{
					IR.Stop();
				}
			}
		}

		private void OnObjectTreeTimerTick(object sender, EventArgs e)
		{
			// Each check ORs its result into one flag, so IZB runs at most once per tick, however
			// many things changed.
			bool bInvalidate = false;
			if (m_fillBackground != null)
			{
				bInvalidate |= m_fillBackground.SetSubNodeOwners(this);
			}
			if (m_title != null)
			{
                bool child = m_title.SetSubNodeOwners(this);

				bInvalidate |= child;

                // A title that reports an owner change also triggers EZB, in addition to the
                // refresh.
                if (child)
                {
                    EZB();
                }
			}
			if (m_viewPie3D != null)
			{
				bInvalidate |= m_viewPie3D.SetSubNodeOwners(this);
			}
			if (m_view3D != null)
			{
				bInvalidate |= m_view3D.SetSubNodeOwners(this);
				bInvalidate |= m_view3D.SDD();
			}
			if (m_viewPolar != null)
			{
				bInvalidate |= m_viewPolar.SetSubNodeOwners(this);
				bInvalidate |= m_viewPolar.SDD();
			}
			if (m_viewXY != null)
			{
				bInvalidate |= m_viewXY.SetSubNodeOwners(this);
            }
			if (m_renderOptions != null)
			{
				bInvalidate |= m_renderOptions.SetSubNodeOwners(this);
			}
			if (m_listScrollBars != null)
			{
				// A change in the number of scroll bars is detected against the count stored on
				// the previous tick. For example, going from 2 to 3 bars sets the flag and stores
				// 3.
				bInvalidate |= m_listScrollBars.Count != VO;
				foreach (ScrollBar scrollBar in m_listScrollBars)
				{
					bInvalidate |= scrollBar.SetSubNodeOwners(this);
				}
				VO = m_listScrollBars.Count;
			}
		
			if (m_viewXY != null)
			{
                int count = m_viewXY.VID();
				// A change in the visible series count triggers RED on the auto label locator and
				// forces a refresh.
				if (m_viewXY.m_iCountVisibleSeries != count)
				{
					m_viewXY.m_autoLabelLocator.RED();
					bInvalidate = true;
				}
				m_viewXY.m_iCountVisibleSeries = count;
			}
			// A pending deferred error is reported on this tick, and its source, message and
			// pending flag are cleared.
			if (m_bTimeredErrorPending)
			{
				ReportError(m_enumTimeredErrorType, YM, JN, TI.B(1943), m_bThrowTimeredError);
				YM = null;
				JN = TI.B(1943);
				m_bTimeredErrorPending = false;
			}
			if (bInvalidate)
			{
				IZB();
			}
		}

		private void OnErrorTimerTick(object sender, EventArgs e)
		{
			// The error timer stops itself once no error source is pending.
			if (YM == null)
			{
				NN.Stop();
				return;
			}
            ReportError(m_enumTimeredErrorType, YM, JN, TI.B(1943), m_bThrowTimeredError);
			YM = null;
			JN = TI.B(1943);
		}

		private void OnDeviceRecoveryTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			TryRecoverDevice(null, null);
		}

		private void TryRecoverDevice(object sender, EventArgs e)
		{
			try
			{
				// Recovery runs only in state XE.G. A failure sets XE.I, and after that
				// CreateRenderDevice returns immediately.
				if (WN == XE.G)
				{
					LN.Stop();
					CreateRenderDevice();
					FullRepaint();
				}
			}
			catch
			{
				if (m_rd != null)
				{
					m_rd.SF();
					m_rd = null;
				}
				WN = XE.I;
			}
		}

		internal Keys GetModifierKeys()
		{
			return Control.ModifierKeys;
		}

		

        /// <summary>
		/// Shows up a print preview dialog of the chart.
		/// </summary>
		public void PrintPreview()
		{
			SG preview = new SG(this, null, null, false);
			// The handler stays attached only while the modal dialog is open, and it is removed
			// once ShowDialog returns.
			LO += preview.RB;
			preview.ShowDialog();
			LO -= preview.RB;
		}

        /// <summary>
        /// Shows up a print preview dialog of the chart.
        /// </summary>
        /// <param name="header">Header text printed at the top middle portion of each page.</param>
        /// <param name="footer">Footer text printed at the bottom middle portion of each page.</param>
        /// <param name="autoCloseAfterPrint">Set true to close the print preview after printing from the preview window has been done.</param>
		public void PrintPreview(string header, string footer, bool autoCloseAfterPrint)
		{
			SG preview = new SG(this, header, footer, autoCloseAfterPrint);
			LO += preview.RB;
			preview.ShowDialog();
			LO -= preview.RB;
		}

		/// <summary>
		/// Prints the chart to the printer currently set at the printer settings. 
		/// </summary>
		public void Print()
		{
			// Padding(-1) makes every margin negative, so the full Print overload keeps the
			// margins from the page settings.
			Print(ImageType.Raster, false, false, false, null, null, true, new Padding(-1) );
		}

		/// <summary>
		/// Shows up the page setup dialog and if the user selects OK on the dialog
		/// the print is executed if the print is set true.
		/// </summary>
		/// <param name="reset">True to reset the page settings first.</param>
		/// <param name="print">True to automatically print the chart after page setup dialog is closed by OK button.</param>
		public void PrintWithPageSetup(bool reset, bool print)
		{
			PageSetupDialog pageSetupDialog = new PageSetupDialog();
			if (reset)
			{
				pageSetupDialog.Reset();
			}
			PrintDocument printDocument = new PrintDocument();
			// The dialog edits clones, so the stored page settings change only when the user
			// confirms with OK.
			pageSetupDialog.PrinterSettings = EN != null ? EN : (PrinterSettings)printDocument.PrinterSettings.Clone();
			if (reset || AN == null)
			{
				pageSetupDialog.PageSettings = new PageSettings();
			}
			else
			{
				pageSetupDialog.PageSettings = (PageSettings)AN.Clone();
			}
			pageSetupDialog.AllowPrinter = true;
			pageSetupDialog.EnableMetric = true;
			pageSetupDialog.ShowNetwork = true;
			if (DialogResult.OK == pageSetupDialog.ShowDialog())
			{
				AN = (PageSettings)pageSetupDialog.PageSettings.Clone();
				if (print)
				{
					Print();
				}
			}
		}

		/// <summary>
		/// Shows up the printer selection dialog before printing the chart.
		/// </summary>
		public void PrintWithPrinterSelection()
		{
			PrintDialog printDialog = new PrintDialog();
			printDialog.Document = new PrintDocument();
			printDialog.PrinterSettings = EN != null ? EN : new PrinterSettings();
			printDialog.UseEXDialog = true;
			printDialog.AllowCurrentPage = true;
			printDialog.AllowPrintToFile = true;
			printDialog.AllowSelection = true;
			printDialog.AllowSomePages = true;
			printDialog.ShowHelp = true;
			printDialog.ShowNetwork = true;
			if (DialogResult.OK == printDialog.ShowDialog())
			{
				// The confirmed printer settings are cloned and kept, then used for printing.
				EN = (PrinterSettings)printDialog.PrinterSettings.Clone();
				Print();
			}
		}

		/// <summary>
		/// Resets the page settings.
		/// </summary>
		public void ResetPageSettings()
		{
			AN = null;
		}

		private void TriggerGdiRender(LC target, string outputName)
		{
			WE previousRenderState;
			int previousRenderCount = 0;
			// Under the lock, two fields are saved and overridden, the target and output name are
			// set, and a change with no flags is raised. The two saved fields are restored before
			// the lock is released.
			lock (XN)
			{
				previousRenderState = VN;
				previousRenderCount = WO;
				VN = WE.A;
				WO = 0;
				GM = target;
				IN = outputName;
				m_bTriggerGDIRender = true;
				ChildPropertyChanged(this, this, 0, TI.B(1943));
				VN = previousRenderState;
				WO = previousRenderCount;
			}
		}

		/// <summary>
		/// Measures the size of the text and returns the size in X and Y dimensions.
		/// </summary>
		/// <param name="text">The text to measure.</param>
		/// <param name="font">The font used when measuring the text size.</param>
		public PointInt MeasureText(string text, Font font)
		{
            // When no render device exists, the result is (0, 0) rather than a measured size.
            if (m_rd == null)
            {
                return new PointInt(0, 0);
            }

			Rectangle rectangle = m_rd.HI(text, font);

			return new PointInt(rectangle.Width, rectangle.Height);
		}

		internal bool IsInDesignMode()
		{
			return DesignMode;
		}

		/// <summary>
		/// Prints the chart optionally with or without background color or graph fill.
		/// </summary>
		public void Print(ImageType type, bool backgroundFill, bool graphFill, bool doubleRasterResolution, string header, string footer, bool keepAspectRatio, Padding margins)
		{
			PageSettings pageSettings = null;
			if (AN != null)
			{
				pageSettings = (PageSettings)AN.Clone();
			}
			else
			{
				pageSettings = new PageSettings();
			}
			TG printJob = new TG(null, null, this, pageSettings, new PrintDocument(), header, footer);
			// The print job's handler stays attached to LO only while RB runs.
			LO += printJob.TB;
			// Only margins that are zero or greater override the page settings; negative values
			// keep the existing margins.
			if (0 <= margins.Bottom)
			{
				pageSettings.Margins.Bottom = margins.Bottom;
			}
			if (0 <= margins.Left)
			{
				pageSettings.Margins.Left = margins.Left;
			}
			if (0 <= margins.Right)
			{
				pageSettings.Margins.Right = margins.Right;
			}
			if (0 <= margins.Top)
			{
				pageSettings.Margins.Top = margins.Top;
			}
			printJob.RB(type, backgroundFill, graphFill, doubleRasterResolution, header, footer, keepAspectRatio, pageSettings);
			LO -= printJob.TB;
		}
		public override string ToString()
		{
			// Returns the TI.B(18960) string, whatever the chart's state.
			return TI.B(18960);
		}
	}
}
