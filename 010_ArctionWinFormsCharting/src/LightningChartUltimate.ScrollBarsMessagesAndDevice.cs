/*
 * Lays out and draws a chart's vertical scroll bars, routes chart messages to event handlers or
 * exceptions, and selects and starts a rendering engine. LPC turns a scroll bar's options and
 * value into pixel bounds. It builds or reuses cached draw data for the border, buttons, symbols
 * and thumb, then draws them with the clip rectangle saved and restored around the drawing.
 * Message handling runs OPC into GJC and then PPC, and the TF and SF flags carry across those
 * calls. JE.WEC reacts to property-change flags by refreshing layout, scroll bar state or
 * rendering. VPC builds an ordered list of engines with UPC, keeps the first one whose
 * initialization succeeds, and reports the outcome.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using A;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting
{
	public sealed partial class LightningChartUltimate : UserControl, IChartNode, JE, IDisposable
	{
		/// <summary>
		/// Computes scroll bar geometry, then builds each cached draw-data field (WP, RP, SP, TP,
		/// UP, VP) only while it is null. Positions computed in a call only affect the picture when
		/// a field is rebuilt, and a non-null field is drawn as it stands.
		/// </summary>
		void LPC(VerticalScrollBar verticalScrollBar)
		{
			if (!verticalScrollBar.m_bVisible)
				return;
			if (verticalScrollBar != null)
				verticalScrollBar.YEC(this);
			// Starts from the bar's own offset and size; in ViewXY the alignment below adds to the
			// offset and replaces the height.
			int x = verticalScrollBar.m_offset.m_iX;
			int y = verticalScrollBar.m_offset.m_iY;
			int wid = verticalScrollBar.m_size.Width;
			int high = verticalScrollBar.m_size.Height;
			//calculate scroll bar bounds.
			if (m_chartType == ActiveView.ViewXY)
			{
				// Each alignment spans the height between the view's top and bottom margins and
				// shifts x. For example, RightToGraph with offset x 0, au 800 and right margin 60
				// gives x 740.
				switch (verticalScrollBar.m_alignment)
				{
					case VerticalScrollBarAlignment.RightToGraph:
						high = at - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom;
						x += this.au - m_viewXY.m_iMarginRight;
						y += m_viewXY.m_iMarginTop;
						break;
					case VerticalScrollBarAlignment.LeftToGraph:
						high = at - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom;
						x += m_viewXY.m_iMarginLeft - wid;
						y += m_viewXY.m_iMarginTop;
						break;
					case VerticalScrollBarAlignment.GraphCenter:
						high = at - m_viewXY.m_iMarginTop - m_viewXY.m_iMarginBottom;
						x += this.au / 2 - wid / 2;
						y += m_viewXY.m_iMarginTop;
						break;
					default:
						break;
				}
			}
			//Check if scroll bar thumb can be drawn.
			bool bThumbVisible = true;
			int iThumbY = 0;
			int iThumbX = 0;
			int iThumbHigh = 0;
			int iThumbWid = 0;
			//Scroll button bounds
			int btnWid = verticalScrollBar.m_buttonOptions.m_iWidth;
			int btnHigh = verticalScrollBar.m_buttonOptions.m_iHeight;
			// The up button sits at the top of the bar and the down button ends at its bottom
			// edge.
			int btnDownY = y + high - btnHigh;
			int btnUpY = y;
			// Auto-sized buttons are square with the bar's width, so the down button's y has to be
			// worked out again.
			if (verticalScrollBar.m_buttonOptions.m_bAutoSize)
			{
				btnWid = wid;
				btnHigh = btnWid;
				btnDownY = y + high - btnHigh;
			}
			// The button shape is shrunk by twice the border width, so the border stays inside the
			// button bounds.
			verticalScrollBar.m_buttonOptions.m_buttonShape.m_fWidth = btnWid - (int)(2.0 * verticalScrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);
			verticalScrollBar.m_buttonOptions.m_buttonShape.m_fHeight = btnHigh - (int)(2.0 * verticalScrollBar.m_buttonOptions.m_buttonShape.m_fBorderWidth);
			// When the large change is bigger than the whole range, or the range is zero, the thumb is not drawn and its
			// position and size stay zero.
			if (verticalScrollBar.m_ulLargeChange > verticalScrollBar.m_ulMaximum - verticalScrollBar.m_ulMinimum || verticalScrollBar.m_ulMaximum == verticalScrollBar.m_ulMinimum)
			{
				bThumbVisible = false;
			}
			else
			{
				// The thumb track is the bar minus both buttons. For example, with high 200 and
				// buttons 16 the track is 168; a large change of 10 over a range of 100 gives
				// 16.8, rounded to 17, and WG is the smallest thumb height allowed.
				int iAreaHigh = high - btnHigh * 2;
				//convert value to pixels.
				int iLargeChange = (int)((ulong)(iAreaHigh * (long)verticalScrollBar.m_ulLargeChange) / (double)(verticalScrollBar.m_ulMaximum - verticalScrollBar.m_ulMinimum) + 0.5);
				if (iLargeChange < 1)
					iLargeChange = 1;
				if (iLargeChange < WG)
					iThumbHigh = WG;
				else
					iThumbHigh = iLargeChange;
				// The value maps linearly onto the track and is clamped so the thumb ends at the
				// track's end. For example, value 50 of 100 on a 168 track gives 84, and with a
				// thumb of 17 the cap is 151; iThumbY is then y + 84 + 16.
				int iThumbAreaPosY = (int)((ulong)((long)(verticalScrollBar.m_ulValue - verticalScrollBar.m_ulMinimum) * iAreaHigh) / (verticalScrollBar.m_ulMaximum - verticalScrollBar.m_ulMinimum));
				if (iThumbAreaPosY > iAreaHigh - iThumbHigh)
					iThumbAreaPosY = iAreaHigh - iThumbHigh;
				iThumbY = y + iThumbAreaPosY + btnHigh;
				if (verticalScrollBar.m_scrollThumbOptions.m_bAutoSize)
				{
					iThumbWid = wid;
				}
				else
				{
					iThumbWid = verticalScrollBar.m_scrollThumbOptions.m_iHeight;
				}
				int borderWidth = (int)verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_fBorderWidth;
				verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_fWidth = iThumbWid - (2 * borderWidth);
				verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_fHeight = iThumbHigh - (2 * borderWidth);
				iThumbX = x;
			}
			// The clip is widened to (0, 0, au, at) for the bar and restored at the end, so
			// clipping in later drawing is not changed.
			RectangleF clipRectBack = m_rd.GetClipRect();
			m_rd.SetClipRect(new Rectangle(0, 0, this.au, this.at));
			//Calculate rectangles for user event handling usage. Not used in rendering at the moment.
			verticalScrollBar.XP = new Rectangle(x, y, wid, high);
			//Make border shape.
			if (verticalScrollBar.OP && verticalScrollBar.WP == null)
			{
				float lineHalfWidth = verticalScrollBar.m_lineStyle.m_fWidth / 2.0f;
				float borderExtraWid = 0;
				if (verticalScrollBar.m_border.m_style == BorderType.Outer)
				{
					lineHalfWidth += verticalScrollBar.m_border.m_fWidth;
					borderExtraWid = verticalScrollBar.m_border.m_fWidth;
				}
				Arction.RenderingEngine.DrawData.Dispose(verticalScrollBar.WP);
				// The border rectangle grows by half the line width on each side, plus the border
				// width when the border style is Outer.
				verticalScrollBar.WP = m_rd.MakeBorderRectDrawData(new RectangleF(x - lineHalfWidth, y - lineHalfWidth, wid + 2 * borderExtraWid + verticalScrollBar.m_lineStyle.m_fWidth, high + 2 * borderExtraWid + verticalScrollBar.m_lineStyle.m_fWidth),
					true,
					verticalScrollBar.m_lineStyle.m_fWidth, verticalScrollBar.m_lineStyle.m_enumPattern, verticalScrollBar.m_lineStyle.m_iPatternScale, verticalScrollBar.m_lineStyle.m_enumAntiAliasing, verticalScrollBar.m_lineStyle.m_color.ToArgb(), (LineJointMitering)verticalScrollBar.m_lineStyle.KO);
			}
			//Create buttons.
			if (verticalScrollBar.RP == null || verticalScrollBar.SP == null)
			{
				// The button shape is shared by both buttons. Its colors are swapped only for the
				// button whose QP and PP states match, and restored straight after, so the other
				// button is built with the configured colors.
				Color colorTemp1 = verticalScrollBar.m_buttonOptions.m_buttonShape.m_color1;
				Color colorTemp2 = verticalScrollBar.m_buttonOptions.m_buttonShape.m_color2;
				if (verticalScrollBar.QP == ScrollBarBase.ED.C && verticalScrollBar.PP == ScrollBarBase.DD.C)
				{
					verticalScrollBar.m_buttonOptions.m_buttonShape.m_color1 = colorTemp2;
					verticalScrollBar.m_buttonOptions.m_buttonShape.m_color2 = colorTemp1;
				}
				m_rd.MakeShapeListDrawData(ref verticalScrollBar.RP,
					new Arction.RenderingDefinitions.PointFloat[1] { new Arction.RenderingDefinitions.PointFloat(x + wid / 2f, btnUpY + btnHigh / 2f) },
					verticalScrollBar.m_buttonOptions.m_buttonShape.XC(),
					false, false, null, PointColoringTarget.Point1);

				verticalScrollBar.m_buttonOptions.m_buttonShape.m_color1 = colorTemp1;
				verticalScrollBar.m_buttonOptions.m_buttonShape.m_color2 = colorTemp2;

				if (verticalScrollBar.QP == ScrollBarBase.ED.F && verticalScrollBar.PP == ScrollBarBase.DD.F)
				{
					verticalScrollBar.m_buttonOptions.m_buttonShape.m_color1 = colorTemp2;
					verticalScrollBar.m_buttonOptions.m_buttonShape.m_color2 = colorTemp1;
				}
				m_rd.MakeShapeListDrawData(ref verticalScrollBar.SP,
					new Arction.RenderingDefinitions.PointFloat[1] { new Arction.RenderingDefinitions.PointFloat(x + wid / 2f, btnDownY + btnHigh / 2f) },
					verticalScrollBar.m_buttonOptions.m_buttonShape.XC(),
					false, false, null, PointColoringTarget.Point1);

				verticalScrollBar.m_buttonOptions.m_buttonShape.m_color1 = colorTemp1;
				verticalScrollBar.m_buttonOptions.m_buttonShape.m_color2 = colorTemp2;
			}
			if (verticalScrollBar.TP == null || verticalScrollBar.UP == null)
			{
				// The up symbol is the down symbol turned by 180 degrees; the angle is put back
				// before the down symbol is built.
				float angleTemp = verticalScrollBar.m_buttonOptions.m_symbol.m_fAngle;
				verticalScrollBar.m_buttonOptions.m_symbol.m_fAngle += 180.0f;
				int positionDeltaX = 0;
				int positionDeltaY = 0;
				// A button whose QP state matches has its symbol moved one pixel right and down.
				if (verticalScrollBar.QP == ScrollBarBase.ED.C)
				{
					positionDeltaX = 1;
					positionDeltaY = 1;
				}
				if (verticalScrollBar.m_buttonOptions.m_symbol.m_enumShape == Shape.Bitmap)
				{
					// A bitmap symbol needs a texture, which is created again when the index J is
					// negative or the renderer reports it disposed.
					if (verticalScrollBar.m_buttonOptions.m_symbol.J < 0 || m_rd.IsTextureDisposed(verticalScrollBar.m_buttonOptions.m_symbol.J))
					{
						verticalScrollBar.m_buttonOptions.m_symbol.J = m_rd.CreateTexture(verticalScrollBar.m_buttonOptions.m_symbol.m_bitmapImage, verticalScrollBar.m_buttonOptions.m_symbol.m_btBitmapAlphaLevel, false);
					}
				}
				m_rd.MakeShapeListDrawData(ref verticalScrollBar.TP,
					new Arction.RenderingDefinitions.PointFloat[1] { new Arction.RenderingDefinitions.PointFloat(x + wid / 2f + positionDeltaX, btnUpY + btnHigh / 2f + positionDeltaY) },
					verticalScrollBar.m_buttonOptions.m_symbol.XC(),
					false, false, null, PointColoringTarget.Point1);
				verticalScrollBar.m_buttonOptions.m_symbol.m_fAngle = angleTemp;
				positionDeltaX = 0;
				positionDeltaY = 0;
				if (verticalScrollBar.QP == ScrollBarBase.ED.F)
				{
					positionDeltaX = 1;
					positionDeltaY = 1;
				}
				m_rd.MakeShapeListDrawData(ref verticalScrollBar.UP,
					new Arction.RenderingDefinitions.PointFloat[1] { new Arction.RenderingDefinitions.PointFloat(x + wid / 2f + positionDeltaX, btnDownY + btnHigh / 2f + positionDeltaY) },
					verticalScrollBar.m_buttonOptions.m_symbol.XC(),
					false, false, null, PointColoringTarget.Point1);
			}
			//Create thumb.
			if (verticalScrollBar.VP == null)
			{
				Color colorTemp1 = verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1;
				Color colorTemp2 = verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color2;
				// The thumb colors swap when QP is H, or while the bar is in the Selecting mouse
				// state with PP at H, and are restored after building.
				bool swapColors = verticalScrollBar.QP == ScrollBarBase.ED.H || (verticalScrollBar.LO == MouseItemBase.ObjectMouseState.Selecting && verticalScrollBar.PP == ScrollBarBase.DD.H);
				if (swapColors)
				{
					verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = colorTemp2;
					verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color2 = colorTemp1;
				}

				// VP is built even when the thumb is hidden, in which case its position is zero,
				// but it is only drawn when bThumbVisible is true.
				m_rd.MakeShapeListDrawData(ref verticalScrollBar.VP,
					new Arction.RenderingDefinitions.PointFloat[1] { new Arction.RenderingDefinitions.PointFloat(iThumbX + wid / 2f, iThumbY + iThumbHigh / 2) },
					verticalScrollBar.m_scrollThumbOptions.m_buttonShape.XC(),
					false, false, null, PointColoringTarget.Point1);
				if (swapColors)
				{
					verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color1 = colorTemp1;
					verticalScrollBar.m_scrollThumbOptions.m_buttonShape.m_color2 = colorTemp2;
				}
			}
			//Render
			if (verticalScrollBar.OP)
				m_rd.DrawWithDrawData(verticalScrollBar.WP);
			//scrollbar background rect.
			PointFloat coordUnitTypeToPixelConversion = new PointFloat(0.5f, 0.5f);
			// The background and its border are filled through FWC over the bar rectangle, after
			// the outline and before the buttons.
			var scrollbarRect = new RectangleF(x, y, wid, high);
			RectangleF rtClient = scrollbarRect;
			bool rtInfinite = false;
			FWC(rtClient, coordUnitTypeToPixelConversion, verticalScrollBar.m_backgroundFill, false, RectangleF.Empty, 0, verticalScrollBar.m_border.m_style, verticalScrollBar.m_border.m_fWidth, verticalScrollBar.m_border.m_color1, verticalScrollBar.m_border.m_color2, rtInfinite);

			//Enable AA for oval buttons.
			bool hasOval = false;
			// Antialiasing is enabled for the buttons only when they are oval. Otherwise it is
			// turned on after them, so symbols are always drawn antialiased and then antialiasing
			// is switched off.
			if (verticalScrollBar.m_buttonOptions.m_style == ScrollButtonStyle.Oval)
				hasOval = true;
			if (hasOval)
				m_rd.EnableAntiAlias(true);
			m_rd.DrawWithDrawData(verticalScrollBar.RP);
			m_rd.DrawWithDrawData(verticalScrollBar.SP);
			if (!hasOval)
				m_rd.EnableAntiAlias(true);
			//Button symbols are drawn with AA.
			m_rd.DrawWithDrawData(verticalScrollBar.TP);
			m_rd.DrawWithDrawData(verticalScrollBar.UP);
			m_rd.EnableAntiAlias(false);
			if (bThumbVisible)
			{
				// Oval thumbs get antialiasing for their own draw only.
				if (verticalScrollBar.m_scrollThumbOptions.m_style == ScrollButtonStyle.Oval)
					m_rd.EnableAntiAlias(true);
				m_rd.DrawWithDrawData(verticalScrollBar.VP);
				if (verticalScrollBar.m_scrollThumbOptions.m_style == ScrollButtonStyle.Oval)
					m_rd.EnableAntiAlias(false);
			}
			m_rd.SetClipRect(clipRectBack);
		}
		/// <summary>
		/// Calls ULC unless the chart is disposing or disposed; JE.WEC calls this after property
		/// changes.
		/// </summary>
		internal void MPC(object sender)
		{
			if (m_bDisposing || m_bDisposed)
				return;
			ULC();
		}
		/// <summary>
		/// Returns SF, which PPC sets true after FJ has been invoked and GJC sets false when it
		/// stores a message instead.
		/// </summary>
		internal bool NPC()
		{
			return SF;
		}
		/// <summary>
		/// Converts a legacy error into a message type and severity, raises EJ, and then passes the
		/// message on to GJC.
		/// </summary>
		[Obsolete("HandleError is obsolete. Use HandleChartMessage instead.")]
		internal void OPC(ErrorType eType, object objSource, string sMessage, string stackTrace, bool bForceThrow, Exception internalError = null)
		{
			// TF is cleared first and set once EJ has been raised here, so GJC does not raise EJ a
			// second time.
			TF = false;
			MessageType msgType = MessageType.Unknown;
			MessageSeverity msgSeverity = MessageSeverity.Information;
			// The message type is matched by enum name. On a failed parse, TryParse leaves the
			// default value of MessageType.
			Enum.TryParse(eType.ToString(), out msgType);
			if (eType == ErrorType.Warning)
			{
				msgSeverity = MessageSeverity.Warning;
			}
			// The types listed here fix the severity whatever the error type was; other types keep
			// Information, or Warning when eType is Warning.
			switch (msgType)
			{
				case MessageType.SeriesIsNotTrackable:
				case MessageType.SampleFormatMismatch:
				case MessageType.DataPointTypeMismatch:
				case MessageType.InvalidLogAxisOperation:
				case MessageType.CancelSVGRendering:
				case MessageType.VolumeModelNotFound:
				case MessageType.FrontBufferAvailable:
				case MessageType.FrontBufferNotAvailable:
					msgSeverity = MessageSeverity.Information;
					break;
				case MessageType.InvalidPropertySetting:
				case MessageType.InvalidSeriesResolverDataWithSeriesEventMarker:
				case MessageType.SaveToFileFailed:
				case MessageType.CopyToClipboardFailed:
				case MessageType.InvalidAxisIndexForSeries:
				case MessageType.DrawingOfImageFailed:
				case MessageType.ShaderLoadingFailed:
				case MessageType.PerformanceWarning:
					msgSeverity = MessageSeverity.Warning;
					break;
				case MessageType.MemoryAllocationError:
				case MessageType.ShaderModel3NotSupported:
				case MessageType.RenderDeviceCreateFailed:
				case MessageType.BeginUpdateEndUpdateCallCountMismatch:
				case MessageType.InvalidSaveFileFormat:
				case MessageType.AssemblyNotFound:
				case MessageType.DataBindingCollectionMisuse:
				case MessageType.InvalidOwnerViewForItem:
				case MessageType.VolumeModelError:
				case MessageType.LicensingError:
				case MessageType.EventSystemError:
				case MessageType.MissingImplementation:
				case MessageType.RenderDeviceIsLost:
				case MessageType.RenderInvalidCall:
				case MessageType.TextureCreateError:
				case MessageType.SharpDXBufferCreationError:
				case MessageType.RequirementsNotMet:
				case MessageType.ResourceHandlingError:
				case MessageType.ImagePresentationTimeout:
				case MessageType.RenderingDeviceBlacklisted:
					msgSeverity = MessageSeverity.RecoverableError;
					break;
				default:
					break;
			}
			if (EJ != null)
			{
				EJ(eType, ChartTools.ErrorTypeToString(eType), sMessage, this, objSource, DateTime.Now);
				TF = true;
			}
			this.GJC(msgSeverity, msgType, objSource, sMessage, stackTrace, bForceThrow, internalError);
		}
		/// <summary>
		/// Delivers a chart message either to the FJ handler through PPC or into stored fields,
		/// raises EJ unless OPC already did, and throws a ChartException when the severity or
		/// options require it.
		/// </summary>
		internal void GJC(MessageSeverity severity, MessageType type, object source, string details, string stackTrace = null, bool forceThrow = false, Exception internalError = null)
		{
			if (FJ != null)
				PPC(severity, type, SharedExtensions.ToString<MessageType>(type), details, stackTrace, this, source, DateTime.Now, internalError);
			else
			{
				// With no FJ handler, the message is kept in MF through RF and SF is cleared.
				// Severity Error or higher then always becomes a throw.
				MF = severity;
				NF = type;
				OF = source;
				PF = details;
				QF = stackTrace;
				RF = DateTime.Now;
				SF = false;
				//Promote to exception throw if error.
				if (severity >= MessageSeverity.Error)
					forceThrow = true;
			}
			// For EJ the MessageType is turned back into an ErrorType by name.
			if (EJ != null && !TF)
			{
				ErrorType eType;
				Enum.TryParse(type.ToString(), out eType);
				EJ(eType, SharedExtensions.ToString<ErrorType>(eType), details, this, source, DateTime.Now);
			}
			// A throw happens when ThrowOnError is set and severity is above Warning, when
			// forceThrow is set, or always for Critical, even after FJ has handled the message.
			if ((((m_chartOptions != null && m_chartOptions.m_bThrowOnError && severity > MessageSeverity.Warning)
				|| forceThrow) || severity == MessageSeverity.Critical))
			{
				ChartMessageInfo cmessage = new ChartMessageInfo();
				cmessage.MessageSeverity = severity;
				cmessage.MessageType = type;
				cmessage.Description = SharedExtensions.ToString<MessageType>(type);
				cmessage.Details = details;
				cmessage.Chart = this;
				cmessage.Source = source;
				cmessage.TimeStamp = DateTime.Now;
				cmessage.StackTrace = stackTrace;
				cmessage.InternalError = internalError;
				throw new ChartException(this, cmessage, true);
			}
		}
		/// <summary>
		/// Filters a message by severity and hands it to FJ as a ChartMessageInfo, then sets SF.
		/// </summary>
		private void PPC(MessageSeverity severity, MessageType type, string description, string details, string stackTrace, LightningChartUltimate chart, object source, DateTime timeStamp, Exception internalError = null)
		{
			if (FJ == null)
				return;
			// NotSpecified is raised to Warning and extra text is added to the details.
			if (severity == MessageSeverity.NotSpecified)
			{
				severity = MessageSeverity.Warning;
				details += global::A.HM.C(18558);
			}
			// Messages below the configured minimum level are dropped, but Critical always gets
			// through.
			if (severity < m_chartOptions.m_eChartMessageMinimumLevel && severity != MessageSeverity.Critical)
				return;
			var chartMessageInfo = new ChartMessageInfo
			{
				MessageSeverity = severity,
				MessageType = type,
				Description = description,
				Details = details,
				Chart = chart,
				Source = source,
				StackTrace = stackTrace,
				TimeStamp = timeStamp,
				InternalError = internalError,
			};
			FJ(chartMessageInfo);
			SF = true;
		}
		/// <summary>
		/// A list change is passed on as a change of the chart itself with no flags and empty text.
		/// </summary>
		void QPC(object sender, ListChangedEventArgs e)
		{
			//Properties have changed
			WEC(this, sender, 0u, "");
		}

		/// <summary>
		/// Forwards to the explicit JE implementation, so both paths share one handler.
		/// </summary>
		void WEC(object sender, object item, uint flags, string text)
		{
			((JE)this).WEC(sender, item, flags, text);
		}

		/// <summary>
		/// Dispatches on sender, item and flag bits. Bit 0 calls SFC, bit 9 (0x200) updates scroll
		/// bars, bit 10 calls JPC and bit 15 suppresses the redraw. For example, flags 0x201 from a
		/// scroll bar run its QEC, SFC and SPC, then MPC.
		/// </summary>
		void JE.WEC(object sender, object item, uint flags, string text)
		{
			// A redraw is allowed right away when ar is 0, or when the effect controller timer
			// exists and is running.
			bool renderNow = ar == 0
					|| ar != 0 && m_effectControllerTimer != null
							&& m_effectControllerTimer.Enabled;

			// A title change reruns PLC, and in ViewXY also RFC.
			if (sender is Arction.WinForms.Charting.Titles.ChartTitle)
			{
				PLC();
				if (m_chartType == ActiveView.ViewXY)
					RFC();
			}
			else if (item == m_fillBackground)
			{
				// A background fill change updates the device clear color and BackColor so they
				// stay the same as the fill color.
				m_iColorRenderDeviceClear = m_fillBackground.m_color
						.ToArgb();
				BackColor = m_fillBackground.m_color;
				HighqualityFontConflictCheck();
			}
			else if (item is AxisX)
			{
				//Axis layout has been changed.
				if ((flags & (1 << 1)) == (1 << 1))
				{
					PLC();
				}
			}
			else if (sender is HorizontalScrollBar)
			{
				HorizontalScrollBar hsb = (HorizontalScrollBar)sender;
				if ((flags & (1 << 9)) == (1 << 9))
				{
					hsb.QEC();
				}
			}
			else if (sender is VerticalScrollBar)
			{
				VerticalScrollBar vsb = (VerticalScrollBar)sender;
				if ((flags & 0x200) == 0x200)
				{
					vsb.QEC();
				}
			}

			//If properties relevant for rendering changed -> do rendering event.
			if ((flags & (1 << 0)) == (1 << 0))
			{
				SFC();
			}
			if ((flags & (1 << 10)) == (1 << 10))
			{
				JPC(false);
			}
			if ((flags & (1 << 9)) == (1 << 9))
			{
				SPC();
			}
			if (item is AutoLabelLocator)
			{
				m_viewXY.m_autoLabelLocator.DID();
			}
			// Unless bit 15 is set, MPC runs when renderNow or XE is true.
			if ((flags & (1 << 15)) != (1 << 15))
			{
				if (renderNow || XE)
				{
					MPC(sender);
				}
			}
		}

		/// <summary>
		/// The chart has no JE parent here, so this returns false and IFC and HFC both return the
		/// chart itself.
		/// </summary>
		bool JE.YEC(JE node) {
			return false;
		}

		LightningChartUltimate JE.IFC {
			get {
				return this;
			}
		}

		JE JE.HFC {
			get {
				return this;
			}
		}

		[OnSerializing()]
		void RPC(StreamingContext context)	{ }
		/// <summary>
		/// Calls QEC on every horizontal and vertical scroll bar; a null list is skipped.
		/// </summary>
		void SPC()
		{
			if (m_listHorizontalScrollBars != null)
			{
				foreach (HorizontalScrollBar hsb in m_listHorizontalScrollBars)
					//Update states.
					hsb.QEC();
			}
			if (m_listVerticalScrollBars != null)
			{
				foreach (VerticalScrollBar vsb in m_listVerticalScrollBars)
					//Update states.
					vsb.QEC();
			}
		}
		/// <summary>
		/// Only non-null items are reset.
		/// </summary>
		void TPC()
		{
			//Reset mouse state for items which store mouse states.
			if (m_fillBackground != null)
				m_fillBackground.QEC();
			if (an != null)
				an.QEC();
			if (ao != null)
				ao.QEC();
			if (ap != null)
				ap.QEC();
		}
		/// <summary>
		/// Returns the engines to try, in order. From KJC, FC.A is the Direct3D 11 engine and FC.C
		/// the Direct3D 9 engine, and C true means a hardware device. For example, AutoPreferD9
		/// gives D9 hardware, D11 hardware, D11 software, then D9 software.
		/// </summary>
		static List<IC> UPC(RendererDeviceType pref)
		{
			bool debugInitD11 = false;
			List<IC> res = new List<IC>();
			switch (pref)
			{
				case RendererDeviceType.AutoPreferD9:
					if (!debugInitD11)
					{
						res.Add(new IC { A = FC.C, C = true });
						res.Add(new IC { A = FC.A, C = true });
					}
					res.Add(new IC { A = FC.A, C = false });
					res.Add(new IC { A = FC.C, C = false });
					break;
				// Auto and AutoPreferD11 try D11 hardware first and then D9 hardware, followed by
				// both software devices.
				case RendererDeviceType.Auto:
				case RendererDeviceType.AutoPreferD11:
					if (!debugInitD11)
					{
						res.Add(new IC { A = FC.A, C = true });
						res.Add(new IC { A = FC.C, C = true });
					}
					res.Add(new IC { A = FC.A, C = false });
					res.Add(new IC { A = FC.C, C = false });
					break;
				// The HardwareOnly and SoftwareOnly options try exactly one engine and device
				// type.
				case RendererDeviceType.HardwareOnlyD11:
					if (!debugInitD11)
						res.Add(new IC { A = FC.A, C = true });
					break;
				case RendererDeviceType.HardwareOnlyD9:
					if (!debugInitD11)
						res.Add(new IC { A = FC.C, C = true });
					break;
				case RendererDeviceType.SoftwareOnlyD11:
					res.Add(new IC { A = FC.A, C = false });
					break;
				case RendererDeviceType.SoftwareOnlyD9:
					res.Add(new IC { A = FC.C, C = false });
					break;
				// Values not listed throw, while None returns an empty list, so VPC creates no
				// engine.
				default:
					throw new ArgumentException(global::A.HM.C(18844));
				case RendererDeviceType.None:
					break;
			}
			return res;
		}
		/// <summary>
		/// Select render device and initialize it.
		/// </summary>
		internal void VPC()
		{
			// Stops RD, clears state and frees old resources before trying engines; a reset in
			// progress (SE equal to GC.H under lock TE) ends early through PNC.
			if (m_renderOptions == null)
				return;
			if (RD != null)
				RD.Stop();
			IJ = 0;
			UB = true;
			try
			{
				//Free old resources.
				if (m_fillBackground != null && m_fillBackground.m_bitmapFill != null)
				{
					m_fillBackground.m_bitmapFill.AJC();
				}
				BPC(true);
				lock (TE)
					if (SE == LightningChartUltimate.GC.H)
					{
						//Called while reset is active.
						PNC();
						return;
					}
				// CJ gets one EngineInitResult per engine attempted, successful or not.
				CJ = new List<EngineInitResult>();
				//Go trough device options. Select first compatible rendering device.
				RendererDeviceType rendererDeviceType = m_renderOptions.m_deviceType;
				// The device type before the attempt is kept so a change can be reported through
				// GJ even when no engine starts.
				RendererDeviceType rendererDeviceTypeBeforeInit = WF;
				//Construct an array of devices to try.
				List<IC> rendDevList = UPC(rendererDeviceType);
				UF = false;
				FMC();
				UOC();
				//////////
				bool renderInitResult = false;
				//First initialize with auto select..
				foreach (IC item in rendDevList)
				{
					// Each attempt creates a fresh engine. The first one whose Initialize returns
					// true becomes m_rd and the loop stops; failed engines are disposed.
					Arction.RenderingEngine.IRenderingEngine tempRenderer = KJC(item.A);
					List<Exception> initExceptions = new List<Exception>();
					List<EngineWarning> initWarnings = new List<EngineWarning>();
					try
					{
						//Specify device for engine.
						EngineInitSettings s = WQC();
						// IC.C picks between a hardware and a software device for the same engine.
						s.deviceType = item.C ? Arction.RenderingDefinitions.DeviceType.Hardware : Arction.RenderingDefinitions.DeviceType.Software;
						renderInitResult = tempRenderer.Initialize(this, s);
						m_renderOptions.LGD(tempRenderer.AntiAliasFactor());
						//If rendering succeeds with D3D11, pass q-type line antialias flag to engine now.
						if (renderInitResult && tempRenderer is Arction.RenderingEngine11.RenderingEngine11)
							(tempRenderer as Arction.RenderingEngine11.RenderingEngine11).QLAA = (SB is View2D ? m_renderOptions.m_LineAAType2D : m_renderOptions.m_LineAAType3D) == LineAntiAliasingType.QLAA;
					}
					catch (Exception ex)
					{
						initExceptions.Add(ex);
						renderInitResult = false;
					}
					if (tempRenderer != null)
					{
						initExceptions.AddRange(tempRenderer.GetInitException());
						initWarnings.AddRange(tempRenderer.GetInitWarnings().PC());
					}
					CJ.Add(new EngineInitResult(item.H(), renderInitResult, initExceptions, initWarnings));
					if (renderInitResult)
					{
						WF = item.H();
						VF = item.F;
						ZE = LightningChartUltimate.HC.C;
						ZF = tempRenderer.MaxAntiAliasLevel();
						m_rd = tempRenderer;
						break;
					}
					else
					{
						//Current device failed.
						if (tempRenderer != null)
                            tempRenderer.Dispose();
						tempRenderer = null;
					}
				}
				//Cleanup
				rendDevList.Clear();
				rendDevList = null;
				bool handledError1 = false;
				if (m_rd == null && rendererDeviceType != RendererDeviceType.None)
				{
					//Report memory allocation error if out of memory caused the failure.
					bool bNoMemoryError = true;
					// When no engine started, the recorded exceptions and their inner exceptions
					// are checked for out-of-memory, either an EngineException of type MK or a
					// SharpDXException with the E_OUTOFMEMORY HRESULT 0x8007000E.
					foreach (var init in CJ)
					{
						foreach (var ex in init.Exceptions)
						{
							Exception ex1 = ex;
							bNoMemoryError = true;
							while (true)
							{
								if (ex1 is Arction.RenderingEngine.EngineException && (ex1 as Arction.RenderingEngine.EngineException).MessageType == (EngineMessageType)MK
									|| ex1 is SharpDX.SharpDXException && (ex1 as SharpDX.SharpDXException).ResultCode == new SharpDX.Result(unchecked((int)0x8007000E)))
								{
									bNoMemoryError = false;
									break;
								}
								if (ex1.InnerException == null)
									break;
								ex1 = ex1.InnerException;
							}
							if (bNoMemoryError)
								break;
						}
						if (bNoMemoryError)
							break;
					}
					// A failed device creation is always reported as recoverable, with a second
					// MemoryAllocationError message when the check found a memory error.
					GJC(MessageSeverity.RecoverableError, MessageType.RenderDeviceCreateFailed, null, global::A.HM.C(18921), "", false);
					if (!bNoMemoryError)
						GJC(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, null, global::A.HM.C(19217), "", false);

					// JB counts consecutive failed initializations and is set back to 0 after a
					// successful pass.
					VF = -1;
					JB++;
					handledError1 = true;
				}
				LLC(null);
				if (m_rd != null)
				{
					// Engine messages are routed to YKC and warnings from initialization are sent
					// out again now that the handler is attached.
					m_rd.EngineMessage += new Arction.RenderingEngine.RenderingEngineBase.EngineMessageHandler(YKC);
					m_rd.ReEmitInitTimeWarnings();
					ZE = LightningChartUltimate.HC.C;
				}
				else
				{
					VF = 0;
					WF = RendererDeviceType.None;
				}
				if (m_rd != null
					|| WF != rendererDeviceTypeBeforeInit)
				{
					// GJ is raised with GetRenderDeviceInfo only when an engine exists or the
					// device type changed.
					if (GJ != null)
					{
						RenderDeviceInfo info = GetRenderDeviceInfo();
						GJ(WF, info, this, DateTime.Now);
					}
					WNC();
				}
				//Clear GDI mode.
				if (SB is View2D)
					(SB as View2D).m_bLastRenderGDI = false;
				// After a handled failure PNC runs and the scaling step below is skipped.
				if (handledError1)
				{
					PNC();
					return;
				}
				// When FF is not 1, EPC runs while DG is raised under lock TE; the counter goes
				// back down afterwards.
				if (FF != 1f)
				{
					lock (TE)
						DG++;
					EPC();
					lock (TE)
						DG--;
				}
				JB = 0;
			}
			catch (Exception ex)
			{
				// Any unexpected error frees resources again, is reported with the exception
				// attached, and counts as a failure.
				BPC(true);
				GJC(MessageSeverity.RecoverableError, MessageType.RenderDeviceCreateFailed, this, global::A.HM.C(18921), "", false, ex);
				JB++;
				PNC();
			}
			// YE records whether the chart ended up without an engine.
			YE = this.m_rd == null;
		}
		/// <summary>
		/// Creates the engine for an engine type: FC.C gives Direct3D 9, FC.A runs the font check
		/// first and gives Direct3D 11, and any other type throws.
		/// </summary>
		private Arction.RenderingEngine.IRenderingEngine KJC(FC engineType)
		{
			if (engineType == FC.C)
				//Use D3D9 engine.
				return new Arction.RenderingEngine9.RenderingEngine9();
			else if (engineType == FC.A)
			{
				HighqualityFontConflictCheck();
				//Use D3D11 engine.
				return new Arction.RenderingEngine11.RenderingEngine11();
			}
			throw new System.NotImplementedException(global::A.HM.C(19823));
		}
		/// <summary>
		/// Get information of the rendering device.
		/// </summary>
		/// <returns></returns>
		public RenderDeviceInfo GetRenderDeviceInfo()
		{
			// Device details are copied from the engine only when m_rd exists and ZE is HC.C or
			// HC.F. The anti-alias level, device type, engine names and DPI values are always
			// filled in.
			RenderDeviceInfo rInfo = new RenderDeviceInfo();
			if (m_rd != null)
			{
				if (ZE == LightningChartUltimate.HC.C
						|| ZE == LightningChartUltimate.HC.F)
				{
					rInfo = WPC();
				}
			}
			rInfo.MaxAntiAliasLevel = ZF;
			rInfo.RendererDeviceType = WF;
			rInfo.EngineName = WF.ToLongString();
			rInfo.EngineNameShort = WF.ToShortString();
			rInfo.DpiAware = EF;
			rInfo.DpiXFactor = DpiHelper.DpiXFactor;
			rInfo.DpiYFactor = DpiHelper.DpiYFactor;
			rInfo.DpiX = (int)DpiHelper.M.X;
			rInfo.DpiY = (int)DpiHelper.M.Y;
			return rInfo;
		}
		private RenderDeviceInfo WPC()
		{
			// Copies the engine's device description field by field into the chart's own
			// RenderDeviceInfo type.
			Arction.RenderingDefinitions.RenderDeviceInfo renderDeviceInfo = m_rd.GetRenderDeviceInfo();

			RenderDeviceInfo rInfo = new RenderDeviceInfo()
			{
				AntiAliasingSupported = renderDeviceInfo.AntiAliasingSupported,
				Created = renderDeviceInfo.Created,
				Description = renderDeviceInfo.Description,
				FastVertexFormat = renderDeviceInfo.FastVertexFormat,
				HardwareVertexProcessing = renderDeviceInfo.HardwareVertexProcessing,
				IndexBufferMaxSize = renderDeviceInfo.IndexBufferMaxSize,
				IndexBuffers32Bit = renderDeviceInfo.IndexBuffers32Bit,
				PureDevice = renderDeviceInfo.PureDevice,
				ShaderModel3 = renderDeviceInfo.ShaderModel3,
				TextureMaxHeight = renderDeviceInfo.TextureMaxHeight,
				TextureMaxWidth = renderDeviceInfo.TextureMaxWidth,
				TexturesSizesNonPowerOf2 = renderDeviceInfo.TexturesSizesNonPowerOf2,
				VendorID = renderDeviceInfo.VendorID,
				RenderDeviceFeatureLevel = renderDeviceInfo.RenderDeviceFeatureLevel,
				D2Dv11Supported = renderDeviceInfo.D2Dv11Supported,
				D3DImageUsed = renderDeviceInfo.D3DImageUsed,
				Memory = renderDeviceInfo.Memory,
				AllGPUs = renderDeviceInfo.AllGPUs,
				ActiveObjects = renderDeviceInfo.ActiveObjects,
			};

			return rInfo;
		}
		/// <summary>
		/// After deserialization, YPC gives the chart's working fields their starting values.
		/// </summary>
		[OnDeserialized()]
		void XPC(StreamingContext context)
		{
			YPC();
		}
		void YPC()
		{
			// The values set here are starting values: sizes of 1, indexes of -1, new collections,
			// stopwatches, random source and lock, and a device type of None until VPC runs.
			UB = true;
			ac = true;
			//Colors for blink animation
			ad = DefaultColors.BlinkGradientStart;
			ae = Color.FromArgb(YI, Color.White);
			af = Color.FromArgb(YI, Color.White);
			ag = Color.FromArgb(YI, Color.White);
			ah = Color.FromArgb(YI, Color.White);
			ak = global::A.ZK.A;
			an = new Fill(null);
			ap = new Fill(null);
			at = 1;
			au = 1;
			WB = 1;
			XB = 1;
			bb = -1;
			bc = -1;
			bd = 1;
			DD = new Queue<global::A.ID>();
			ID = IntPtr.Zero;
			JD = new System.Drawing.Point(0, 0);
			LD = new Random();
			PD = "";
			QD = -1;
			BE = new Object();
			FE = "";
			HE = Color.FromArgb(200, 247, 194, 0);
			IE = global::A.HM.C(19906);
			ZE = LightningChartUltimate.HC.A;
			AF = Color.FromArgb(0);
			DF = new PointFloat(1.0f, 1.0f);
			FF = 1.0f;
			GF = 1.0f;
			IF = true;
			JF = 1.0f;
			SF = true;
			VF = -1;
			WF = RendererDeviceType.None;
			XF = float.NaN;
			EG = global::A.HB.C;
			NG = -1f;
			OG = -1f;
			PG = -1f;
			QG = -1f;
			CJ = new List<EngineInitResult>(0);
			KJ = -1;
			MJ = new PointFloat[2];
			NJ = new PointFloat[2];
			OJ = new PointFloat[2];
			RJ = Math.Sqrt(2.0);
			SJ = true;
			WJ = new Stopwatch();//Create.
			ZJ = true;//just set value
			DK = true;//just set value.
			EK = new Stopwatch();//Create.
			TK = TargetImageFormat.Bmp;
			UK = ClipboardImageFormat.Bmp;
			FM = new AnnotationXY();
			UE = new SpinLock();
		}

		/// <summary>
		/// Enables or disables the update timer that pulls the object tree updates.
		/// </summary>
		/// <param name="enable"></param>
		public void EnableObjectTreeTimer(bool enable)
		{
			// Starts or stops GB; when GB is null the call does nothing.
			if (GB != null)
			{
				if (enable)
				{
					GB.Start();
				}
				else
				{
					GB.Stop();
				}
			}
		}
	}
}
