/*
 * Renders one chart frame for the control and then does the follow-up work for that frame.
 * RenderFrame first takes the UE lock and returns early on disposal, reentrancy or any state that
 * is not ready for drawing. It can route ViewXY or round views to GDI-based output. It then
 * applies frame-interval throttling against a drift-corrected tick target. Next it clears the
 * device, draws the active view and its overlays, ends the frame, and maps the end result to a new
 * ZE state. Finally it drains queued event invocations, raises after-render callbacks and releases
 * UE in its finally block, while the size helpers swap the pixel size and ViewXY margins in and
 * out around print output.
 */
namespace Arction.WinForms.Charting
{
	using System;
	using System.ComponentModel.Composition;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading;
	using System.Timers;
	using System.Windows.Forms;
	using Arction.RenderingDefinitions;
	using Arction.RenderingEngine;
	using Arction.WinForms.Charting.Maps;
	using Arction.WinForms.Charting.Series3D;
	using Arction.WinForms.Charting.SeriesXY;
	using Arction.WinForms.Charting.Views.View3D;
	using Arction.WinForms.Charting.Views.ViewPie3D;
	using Arction.WinForms.Charting.Views.ViewPolar;
	using Arction.WinForms.Charting.Views.ViewSmith;
	using Arction.WinForms.Charting.Views.ViewXY;
	using Arction.WinForms.Charting.Views.ViewRound;
	using Arction.RenderingEngineGDI;
	using A;
	/// <summary>
	/// The LightningChartUltimate control.
	/// </summary>
	public sealed partial class LightningChartUltimate : UserControl, IChartNode, A.JE
	{
		//===========================================================================
		#region Render

		/// <summary>
		/// Starts new frame rendering.
		/// </summary>
		private void RenderFrame()
		{
			// Avoids requesting another render from within the renderer
			this.XE = true;

			// If UE is already held, this call draws nothing. Unless ZE is HC.C, the lock is
			// released here, and when ZE is HC.A, PNC also runs.
			if (this.UE.IsHeld)
			{
				if (ZE != HC.C)
				{
					// Free lock!
					this.UE.Exit();

					if (ZE == HC.A)
					{
						this.PNC();
					}
				}

				return;
			}

			// Try to get lock if possible only. Assures that other rendering operations are completed before.
			// * Otherwise surface or device might be released during rendering.
			try
			{
				// TryEnter sets lockTaken only when the lock is acquired. Failing to acquire it,
				// or any exception, drops this frame request instead of waiting for the lock.
				bool lockTaken = false;
				this.UE.TryEnter(ref lockTaken);
				if (!lockTaken)
				{ return; }
			}
			catch(Exception ex)
			{ return; }

			// From here on, the finally block clears m_bWaitingForFrame, moves SE from GC.H back
			// to GC.A and releases UE, so each return below leaves the lock free.
			try
			{
				// Handle disposing situations - external objects might have been disposed...
				if (this.m_bDisposed || this.m_bDisposing)
				{
					// This thread still tried to render - terminate!
					GJC(MessageSeverity.Warning, MessageType.DisposedObjectAction, this, A.HM.C(9686), new StackTrace().ToString(), false);
					return;
				}

				this.OLC();

				if (this.CF)
				{
					return;
				}

				if (this.DG != 0)
				{ return; }

				if (this.VE && !this.WE)
				{
					return;
				}

				if (this.SE == GC.H)
				{
					return;
				}

				if (this.YE || ZE == HC.A)
				{
					this.VPC();
				}

				if (this.IF)
				{
					this.UOC();
				}

				// GDI output is requested through the ViewXY render options; if either options
				// object is null, the flag stays false.
				bool triggerGDIRender = false;
				if (this.m_renderOptions != null &&
					this.m_renderOptions.m_renderOptionsViewXY != null)
				{
					triggerGDIRender = this.m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering;
				}

				// RLC yields the license level lic. dadStat is DJ's Status, or 0 when DJ is null.
				this.RLC(out int lic);
				int dadStat = this.DJ?.Status ?? 0;

				// With CE off, a zero lic and a nonzero AE, lic is replaced by YG under the BE
				// lock and a licensing error is reported.
				if (!this.CE && lic == 0 && this.AE != 0)
				{
					lock (this.BE)
					{
						lic = YG;
						GJC(MessageSeverity.RecoverableError, MessageType.LicensingError, A.HM.C(10158), string.Format(A.HM.C(10185), this.AE), "", false);
					}
				}

				// The elapsed time since DE is computed with int subtraction, so it stays correct
				// across a TickCount wrap. Past 4000 ms, lic becomes YG; below 4000 ms, a lic of
				// 21 is treated as 0. Example: DE taken 1500 ms ago with lic 21 gives lic 0. At
				// exactly 4000 ms, neither branch applies.
				if (this.CE)
				{
					int miilisecondsElapsed = System.Environment.TickCount - this.DE;
					if (miilisecondsElapsed > 4000)
					{
						lock(this.BE)
						{
							lic = YG;
							GJC(MessageSeverity.RecoverableError, MessageType.LicensingError, A.HM.C(10158), string.Format(A.HM.C(10264), this.AE), "", false);
						}
					}

					if (lic == 21 && miilisecondsElapsed < 4000)
					{
						lic = 0;
					}
				}

				// The output target defaults to ak, but GDI rendering requested through the
				// options always uses A.ZK.A.
				A.ZK destination = ak;
				if (triggerGDIRender)
				{
					destination = A.ZK.A;
				}

				// The clear color is kept as an ARGB int: black by default, or the background fill
				// color. The GDI engine uses it below as its ClearingColor.
				this.m_iColorRenderDeviceClear = Color.Black.ToArgb();
				if (this.m_fillBackground != null)
				{
					this.m_iColorRenderDeviceClear = this.m_fillBackground.m_color.ToArgb();
				}

				// KF is reset every frame and becomes true only after the round-view GDI engine
				// has been prepared.
				this.KF = false;

				// Export needs a licence status above 0 (none without a licence object), lic <= 2 and a
				// non-null SB. Otherwise the normal frame path below runs.
				if (triggerGDIRender || m_bTriggerGDIRender)
				{
					// Draw to file...
					if (dadStat > 0 &&
						lic <= 2 &&
						this.SB != null)
					{
						// SB is initialised through YEC before export when its O member is still
						// null.
						if (this.SB.O == null)
						{
							this.SB.YEC(this);
						}

						// When VB is set, GPC must accept the previous size WB/XB, or the export
						// is abandoned; after that, the current au/at becomes the new WB/XB.
						if (this.VB && !this.GPC(this.WB, this.XB))
						{
							return;
						}
						this.WB = this.au;
						this.XB = this.at;

						if (this.m_chartType == ActiveView.ViewXY && this.m_viewXY != null)
						{
							// A ViewXY with no X or Y axis cannot be exported. The trigger is
							// cleared, SE and ar are reset, HJ is called when TB is set, and
							// nothing is written.
							if (this.m_viewXY.m_listXAxes == null || this.m_viewXY.m_listXAxes.Count < 1 ||
								this.m_viewXY.m_listYAxes == null || this.m_viewXY.m_listYAxes.Count < 1)
							{
								m_bTriggerGDIRender = false;
								lock (this.TE) { this.SE = GC.A; }
								ar = 0;

								if (this.TB && this.HJ != null)
								{this.HJ();}

								return;
							}


							// For destination A.ZK.C, the pixel size and ViewXY margins are saved
							// and replaced by MD's size. The finally block below restores them
							// even if SZC throws.
							if (destination == A.ZK.C)
							{
								SaveDeviceSize();
								ApplyPrintSize();
							}

							// FN is reused only while both its destination and its file name still
							// match OD; otherwise a new A.AL is built.
							if (this.FN == null || this.FN.A != destination || this.FN.F != this.OD)
							{
								this.FN = new A.AL(this, destination, this.OD);
							}

							try
							{
								this.SZC(this.FN);
							}
							catch(Exception iax)
							{
								// Only a ChartException of type CancelSVGRendering is handled
								// here. WEC is called with 0 and empty text, the partial file at
								// OD is deleted, SE and ar are reset, and the method returns. Any
								// other exception is rethrown after the finally block runs.
								if (iax is ChartException)
								{
									if ((iax as ChartException).ExceptionInfo.ChartMessageInfo.MessageType == MessageType.CancelSVGRendering)
									{
										this.WEC(this, this, 0, "");
										if (File.Exists(this.OD))
										{ File.Delete(this.OD); }
										lock (this.TE) { this.SE = GC.A; }
										ar = 0;
										return;
									}
								}
								throw;
							}
							finally
							{
								if (destination == A.ZK.C)
								{RestoreDeviceSize();}
								// The trigger is cleared whether export succeeded, was cancelled
								// or failed, so the next frame uses the device path unless it is
								// triggered again.
								m_bTriggerGDIRender = false;
								if (TB && HJ != null)
								{
									this.HJ();
								}
							}
							// A finished ViewXY export returns here and never draws a device
							// frame.
							ar = 0;
							return;
						}
						else if (this.SB is ViewRoundBase)
						{
							if (destination == A.ZK.C)
							{
								SaveDeviceSize();
								ApplyPrintSize();
							}

							// The GDI engine is created and initialised once. Later exports only
							// retarget its file name and destination.
							if (this.m_reGDI == null)
							{
								this.m_reGDI = new Arction.RenderingEngineGDI.RenderingEngineGDI(this, GdiDestinationOf(destination), this.OD);

								EngineInitSettings _engineInitSettings = WQC();

								this.m_reGDI.Initialize(this, _engineInitSettings);
								this.m_reGDI.AllowClipOptimization = !(this.SB is ViewRoundBase);
							}
							else
							{
								this.m_reGDI.fileName = this.OD;
								this.m_reGDI.destination = GdiDestinationOf(destination);
							}
							this.m_reGDI.ClearingColor = m_iColorRenderDeviceClear;
							this.m_reGDI.PrintOffset = new PointFloat(MD.X, MD.Y);

							// I() is called only for an explicit m_bTriggerGDIRender request, not
							// when GDI output comes from the ViewXY option.
							if (m_bTriggerGDIRender)
							{
								this.m_reGDI.I();
							}

							if (!this.m_reGDI.Usable)
							{throw new ChartException(this, MessageType.RenderDeviceCreateFailed, A.HM.C(10295), true);}
							// Unlike the ViewXY branch, round views do not return here: they
							// continue into the normal frame path with KF set.
							this.KF = true;
						}
					}
				} //if (triggerGDIRender)

				this.KLC();

				bool shallThrottle = false;
				int startTime = System.Environment.TickCount;

				// TE guards the SE and ZE transitions and the throttling state that follows.
				lock (this.TE)
				{
					// In state HC.F the thread sleeps WG ms and then polls the device state. A
					// nonzero code returns and leaves HC.F in place for the next attempt; a zero
					// code moves ZE to HC.C.
					if (this.ZE == HC.F)
					{
						Thread.Sleep(WG);
						if (this.m_rd != null)
						{
							if (this.m_rd.GetDeviceState().Code != 0)
							{ return; }

							this.ZE = HC.C;
						}
					}
					// In state HC.I no frame is drawn. A one-shot 500 ms timer, created once and
					// raised on the control's thread through SynchronizingObject, calls BQC; it is
					// started only if it is not already running.
					if (this.ZE == HC.I)
					{
						if (this.RD == null)
						{
							this.RD = new System.Timers.Timer();
							this.RD.Interval = 500;
							this.RD.Elapsed += BQC;
							this.RD.SynchronizingObject = this;
							this.RD.AutoReset = false;
						}
						if (!this.RD.Enabled)
						{this.RD.Start();}
						this.ar = 0;
						this.ShowLicenseInfoLabel();
						return;
					}

					// The wait interval starts from FrameInterval. A standalone educational
					// license without the deployment flag switches to mode GG with interval FG and
					// marks the frame as throttled.
					int throttling = 0;
					A.HB throttlingMode = EG;

					if (this.m_renderOptions != null)
					{
						throttling = this.m_renderOptions.FrameInterval;
					}
					if (dadStat == 1 &&                         // Standalone
						lic == 2 &&                             // Educational
						!this.DJ.NoDebugOrDesignerRestrictionWhenDeploymentKeyAndNoDeveloperLicense)
					{
						throttlingMode = GG;
						throttling = FG;
						shallThrottle = true;
					}

					// m_iLastError accumulates how late (positive) or early each frame started
					// against its target, clamped to ±500 ms; a zero target, as on the first
					// frame, adds nothing. Example: with an error of 0, a previous target of 9990,
					// a start at 10010, HG at 10000 and throttling of 40, the error becomes 20,
					// the new target is 10040, and the wait is 10040 − 10010 − 20 = 10 ms.
					m_iLastError += m_iIndendedNextTick == 0 ? 0 : startTime - m_iIndendedNextTick;
					m_iLastError = Math.Min(m_iLastError, 500);
					m_iLastError = Math.Max(m_iLastError, -500);

					m_iIndendedNextTick = HG + throttling;
					int tickDifference = m_iIndendedNextTick - startTime - m_iLastError;
					m_iLastFrameTime = 0;
					// There is no wait when throttling is off (≤ 0) or the target has already
					// passed.
					bool shallNotThrottle = throttling <= 0 || tickDifference <= 0;

					if (!shallNotThrottle && !this.WE)
					{
						switch (throttlingMode)
						{
							case A.HB.C:
								this.VE = true;
								if (this.m_tDrawTimer == null)
								{
									this.m_tDrawTimer = new System.Windows.Forms.Timer();
									this.m_tDrawTimer.Tick += this.YLC;
								}
								this.m_tDrawTimer.Enabled = false;
								this.m_tDrawTimer.Interval = tickDifference;
								this.m_tDrawTimer.Start();
								this.ShowLicenseInfoLabel();
								return;

							case A.HB.F:
								if (!shallNotThrottle)
								{
									Thread.Sleep(tickDifference);
								}
								break;

							default:
								throw new NotImplementedException(A.HM.C(10439));
						} // switch (throttlingMode)
					} // if (!shallNotThrottle)
					// HG records the start time after any wait and is the base for the next
					// target.
					this.HG = System.Environment.TickCount;

					#region statuses not ready for rendering

					if (this.SE == GC.C ||
						this.SE == GC.H ||
						this.SE == GC.F ||
						this.ZE == HC.K ||
						this.ZE == HC.H ||
						this.m_renderOptions == null ||
						this.m_renderOptions.m_deviceType == RendererDeviceType.None ||
						(this.m_rd != null && this.m_rd.IsDisposing) ||
						DG > 0)
					{
						this.ar = 0;
						this.ShowLicenseInfoLabel();
						return;
					}

					#endregion

					HideLicenseInfoLabel();

					this.SE = GC.H;
				} // lock (this.TE)

				// This flag is false only between StartDrawingFrame and the EndDrawingFrame call.
				// The catch block uses it to close a frame left open.
				bool endDrawingFrameResultGot = true;

				try
				{
					// Without a valid device, PNC runs, the state is reset and HJ is called when
					// TB is set.
					if (this.m_rd == null ||
						!this.m_rd.IsValidDevice())
					{
						this.PNC();
						lock (this.TE)
						{
							this.SE = GC.A;
							this.ar = 0;
						}
						if (this.TB && this.HJ != null)
						{this.HJ();}
						return;
					}

					if (this.RD != null &&
						this.RD.Enabled)
					{ this.RD.Stop(); }

					if (this.VB && !this.GPC(this.WB, this.XB))
					{
						lock (this.TE)
						{ this.SE = GC.A; }
						return;
					}

					// A size of 1 pixel or less is recomputed from ClientSize and the DPI factors.
					// If it is still that small, for example on a 0×0 client area, the frame is
					// skipped.
					if (this.au <= 1 || this.at <= 1)
					{
						UpdateDeviceSize(this.ClientSize.Width, this.ClientSize.Height);
					}
					if (this.au <= 1 || this.at <= 1)
					{
						this.ar = 0;
						lock (this.TE)
						{ this.SE = GC.A; }
						return;
					}
					this.WB = this.au;
					this.XB = this.at;

					// WL is built only when it is null, using the size at that moment; later size
					// changes do not rebuild it here.
					if (this.WL == null)
					{
						this.m_rd.MakeRectangle(new Rectangle(0, 0, this.au, this.at), 0, Color.White, Color.White, ref this.WL);
					}

					this.IPC(this.au, this.at);

					// The BeforeRendering handler runs with DG raised, and its exceptions are
					// swallowed. It receives the control's Width and Height, not the pixel size
					// au/at.
					if (this.AL != null)
					{
						BeforeRenderingEventArgs bre = new BeforeRenderingEventArgs();
						bre.Chart = this;
						this.DG++;
						try
						{
							bre.Height = this.Height;
							bre.Width = this.Width;
							this.AL(this, bre);
						}
						catch { }
						this.DG--;
					}

					if (!this.m_rd.IsFpuPrecisionPreserved())
					{
						A.WB.C(A.WB.VB.C);
					}

					this.AD = this.au;
					this.ZC = this.at;

					// The device is checked again because the handler's code ran in between.
					if (!this.m_rd.IsValidDevice())
					{
						this.PNC();
						return;
					}

					this.PE = false;
					this.m_rd.DisableStencil();
					this.m_rd.SetRenderState(RenderState.ZEnable, false);

					this.ZJ = true;
					this.m_rd.StartDrawingFrame(true);
					endDrawingFrameResultGot = false;
					if (this.m_fillBackground != null)
					{
						this.m_rd.Clear(this.m_fillBackground.m_color, 1f, 0);
					}
					else
					{ this.m_rd.Clear(Color.White, 1f, 0); }
					this.ar = 0;

					#region DRAW CHART
					string functionalityWarning = null;
					// The chart itself is drawn only when dadStat is above 0 and lic is 0, the
					// frame is throttled, or the deployment flag is set. Inside, _featureNumbers
					// gates each view: indexes 3 and 16 for 3D, 1 and 2 for XY, 6 for polar, 5 for
					// Smith and 4 for pie. When a gate is missing, a warning text is chosen from
					// the content the view actually holds.
					if (dadStat > 0)
					{
						if ((lic == 0) ||
							shallThrottle ||
							this.DJ.NoDebugOrDesignerRestrictionWhenDeploymentKeyAndNoDeveloperLicense)
						{
							byte[] types = this._featureNumbers;
							bool has3DSeries = m_view3D.GetAll3DSeries().Count > 0 || m_view3D.CUD().Count > 0; // has slice view series
							bool hasVolumeSeries = m_view3D.m_listVolumeModels.Count > 0;

							if (this.m_chartType == ActiveView.View3D)
							{
								if (types[3] > 0 | types[16] > 0)
								{
									this.RB = this.m_view3D;
									this.ERC();
									this.m_rd.SetRenderState(RenderState.ShadeMode, ShadeMode.Gouraud);

									if (types[3] < 1)
									{
										if (has3DSeries)
										{functionalityWarning = A.HM.C(10536);}
									}
									else
									{
										if (types[16] < 1)
										{
											if (hasVolumeSeries)
											{ functionalityWarning = A.HM.C(10627); }
										}
									}
								}
								else
								{
									if (has3DSeries && hasVolumeSeries)
									{ functionalityWarning = A.HM.C(10720); }
									else if (has3DSeries || hasVolumeSeries)
									{
										if (has3DSeries)
										{
											functionalityWarning = A.HM.C(10843);
										}
										else if (hasVolumeSeries)
										{
											functionalityWarning = A.HM.C(10627);
										}
									}
								}
							}
							else if (this.m_chartType == ActiveView.ViewXY)
							{
								bool has2DSeries = m_viewXY.GetAll2DSeries().Count > 0;
								bool hasMaps = m_viewXY.m_map.m_mapType != Maps.Map.MapType.Off || m_viewXY.m_map.m_listTileLayers.Count > 0;

								// Required as after opening file, the chart might not be resized and chart is drawn before timerscan press, 
								// but we cannot resize chart inside render call.
								if (this.m_viewXY.m_map.m_bChartHasFaultySize)
								{
									this.m_viewXY.ZoomToFit();
								}

								if (types[1] > 0 | types[2] > 0)
								{
									this.PUC();
									this.m_viewXY.DS = A.QB.A;

									if (types[1] < 1)
									{
										if (has2DSeries)
										{functionalityWarning = A.HM.C(10918);}
									}
									else
									{
										if (types[2] < 1)
										{
											if (hasMaps)
											{functionalityWarning = A.HM.C(11009);}
										}
									}
								}
								else
								{
									if (has2DSeries && hasMaps)
									{ functionalityWarning = A.HM.C(11080); }
									else if (has2DSeries || hasMaps)
									{
										if (has2DSeries)
										{
											functionalityWarning = A.HM.C(10918);
										}
										else if (hasMaps)
										{functionalityWarning = A.HM.C(11009);}
									}
								}
							}
							else if (this.m_chartType == ActiveView.ViewPolar)
							{
								if (types[6] > 0)
								{this.MTC();}
								else
								{ functionalityWarning = A.HM.C(11195); }
							}
							else if (this.m_chartType == ActiveView.ViewSmith)
							{
								if (types[5] > 0)
								{this.DUC();}
								else
								{ functionalityWarning = A.HM.C(11276); }
							}
							else if (this.m_chartType == ActiveView.ViewPie3D)
							{
								if (types[4] > 0)
								{
									this.RB = this.m_viewPie3D;
									this.HTC();
								}
								else
								{ functionalityWarning = A.HM.C(11357); }
							}

							// Anti-aliasing is turned off before the scroll bars are drawn through
							// KPC and LPC and before SB is passed to IWC.
							this.m_rd.EnableAntiAlias(false);

							if (this.m_listHorizontalScrollBars != null)
							{
								foreach (HorizontalScrollBar hsb in this.m_listHorizontalScrollBars)
								{
									this.KPC(hsb);
								}
							}

							if (this.m_listVerticalScrollBars != null)
							{
								foreach (VerticalScrollBar vsb in this.m_listVerticalScrollBars)
								{
									this.LPC(vsb);
								}
							}

							this.IWC(this.SB);
						}
					}
					#endregion DRAW CHART
					bool savedZoomRectEnabled = this.m_rd.ZoomRectEnabled;
					this.m_rd.ZoomRectEnabled = false;

					if (this.m_chartOptions.m_bShowDebugData)
					{
						this.ZNC();
					}

					// The overlay depends on dadStat. At 1, the license text (unless educational
					// with the flag set), the functionality warning and LB when throttled are
					// joined line by line. Example: lic 3 with a warning gives two lines. If there
					// is no text, VNC or UNC may run instead.
					if (dadStat == 0)
					{
						this.SNC(this.WLC(LightningChartUltimate.AlfErrorLevel.NoLicenseAvailable));
					}
					else if (dadStat == 1)
					{
						StringBuilder licenseButFunctionalityWarning = null;
						if (lic > 0)                                    // Has license?
						{
							if (lic != 2 ||                             // Educational?
								!this.DJ.NoDebugOrDesignerRestrictionWhenDeploymentKeyAndNoDeveloperLicense)
							{
								licenseButFunctionalityWarning = new StringBuilder();
								licenseButFunctionalityWarning.Append(this.WLC((LightningChartUltimate.AlfErrorLevel)lic));
							}
						} // Has license?

						if (functionalityWarning != null)
						{
							if (licenseButFunctionalityWarning == null)
							{
								licenseButFunctionalityWarning = new StringBuilder();
								licenseButFunctionalityWarning.Append(functionalityWarning);
							}
							else                                        // Already have license warning
							{
								licenseButFunctionalityWarning.AppendLine();
								licenseButFunctionalityWarning.Append(functionalityWarning);
							}
						}

						if (shallThrottle)
						{
							Debug.Fail("###0WS");
							if (licenseButFunctionalityWarning == null)
							{licenseButFunctionalityWarning = new StringBuilder();}
							else
							{licenseButFunctionalityWarning.AppendLine();}

							licenseButFunctionalityWarning.Append(this.LB);
						}

						if (licenseButFunctionalityWarning != null)
						{
							this.SNC(licenseButFunctionalityWarning.ToString());
						}
						else if (this.YF)
						{
							this.VNC();
						}
						else if (this.DJ.IsAcademic)
						{
							this.UNC();
						}
					}
					else if (dadStat == 2)
					{
						if (lic > 0)
						{
							this.SNC(this.WLC((LightningChartUltimate.AlfErrorLevel)lic));
						}
						else
						{
							this.TNC();
						}
					}

					this.YNC();
					this.m_rd.ZoomRectEnabled = savedZoomRectEnabled;

					if (this.ar == 0)
					{this.m_effectControllerTimer.Stop();}
					else
					{this.m_effectControllerTimer.Start();}

					// The flag is set before EndDrawingFrame so that, if that call throws, the
					// catch block does not end the frame a second time.
					endDrawingFrameResultGot = true;

					EnumEndDrawingFrameResult endResult = this.m_rd.EndDrawingFrame(this.m_bTweakPresentsDisabled, false);
					if (endResult == EnumEndDrawingFrameResult.B)
					{
						ZE = HC.H;
						this.PNC();
					}
					else if (endResult == EnumEndDrawingFrameResult.D)
					{
						this.PNC();
					}
					else if (endResult == EnumEndDrawingFrameResult.G)
					{
						this.PNC();
					}
					else if (endResult == EnumEndDrawingFrameResult.C)
					{
						ZE = HC.A;
						this.PNC();
					}
					else if (endResult == EnumEndDrawingFrameResult.E)
					{
						ZE = HC.F;
					}
					else if (endResult == EnumEndDrawingFrameResult.H)
					{
						if (this.m_rd == null)
						{ZE = HC.A;}
						else
						{ZE = HC.H;}
						this.PNC();
					}
					else if (endResult != EnumEndDrawingFrameResult.A)
					{
						throw new Exception(A.HM.C(11438));
					}
				}
				catch (Exception ex)
				{
					// Exceptions are reported, not rethrown, so the queue, timer and callback
					// steps after this block still run. A null reference with an invalid device
					// only calls PNC. HRESULT 0x8007000E is reported as a memory allocation error,
					// while other SharpDX and render engine failures are reported as
					// reinitialisation and call PNC.
					if (this.m_rd != null && !endDrawingFrameResultGot)
					{
						this.m_rd.EndDrawingFrame(true, true);
					}

					if (ex is NullReferenceException)
					{
						if (this.m_rd != null && !this.m_rd.IsValidDevice())
						{this.PNC();}
						else
						{GJC(MessageSeverity.RecoverableError, MessageType.NullReference, ex.Source, ex.Message, ex.StackTrace, false, ex);}
					}
					else if (ex is SharpDX.SharpDXException)
					{
						SharpDX.SharpDXException sdxEx = ex as SharpDX.SharpDXException;
						SharpDX.CompilationException compEx = ex as SharpDX.CompilationException;

						if (compEx != null)
						{
							GJC(MessageSeverity.RecoverableError, MessageType.ShaderLoadingFailed, compEx.Source, compEx.Message, ex.StackTrace, false, ex);
						}
						else if ((sdxEx != null) && (sdxEx.ResultCode == (SharpDX.Result)0x8007000E))
						{
							GJC(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, sdxEx.Source, sdxEx.Message, ex.StackTrace, false, sdxEx);
						}
						else
						{
							GJC(MessageSeverity.RecoverableError, MessageType.EngineReinitialization, ex.Source, A.HM.C(11545) + ex.Message, ex.StackTrace, false, ex);
						}
						this.PNC();
					}
					else if (ex is Arction.RenderingEngine.RenderEngineException)
					{
						GJC(MessageSeverity.RecoverableError, MessageType.EngineReinitialization, ex.Source, A.HM.C(11545) + ex.Message, ex.StackTrace, false, ex);

						this.PNC();
					}
					else
					{
						GJC(MessageSeverity.RecoverableError, MessageType.Unknown, ex.Source, ex.Message, ex.StackTrace, false, ex);
					}
				}

				if (this.DD != null)
				{
					bool invoke = this.DD.Count != 0;

					if (invoke)
					{
						// Each queued item is dequeued under a lock on DD and run through
						// Control.Invoke with its arguments C. For a LineSeriesCursor, AKD then
						// applies NewValue if the cursor's X value differs from it.
						while (this.DD.Count != 0)
						{
							A.ID del;
							lock (this.DD)
							{
								del = this.DD.Dequeue();
							}
							if (del.A != null)
							{
								this.Invoke(del.A, del.C);
								if (del.C[0] is LineSeriesCursor)
								{
									PositionChangedEventArgs pce = del.C[1] as PositionChangedEventArgs;
									if (pce.Cursor.m_dXValue != pce.NewValue)
									{
										pce.Cursor.AKD(pce.NewValue);
									}
								}
							}
							else
							{
								GJC(MessageSeverity.Warning, MessageType.EventSystemError, this, A.HM.C(11679), "", false);
							}
						}
					}
				}

				// The pending error is handed to AQC after 1000 ms. Removing the handler before
				// adding it keeps AQC subscribed only once.
				if (this.m_bTimeredErrorPending)
				{
					this.m_bTimeredErrorPending = false;
					if (this.TD == null)
					{this.TD = new System.Windows.Forms.Timer();}
					this.TD.Tick -= this.AQC;
					this.TD.Tick += this.AQC;
					this.TD.Interval = 1000;
					this.TD.Start();
				}

				lock (this.TE)
				{
					if (this.SE == GC.H)
					{ this.SE = GC.A; }
				}

				if (this.m_streamOutput != null)
				{
					this.TQC();
				}

				// UE is released before the AfterRendering callback is raised through QNC.
				if (this.UE.IsHeld)
				{this.UE.Exit();}

				this.QNC(this.ZK, new object[] { this, new AfterRenderingEventArgs() { Chart = this } });

				this.m_bTriggerGDIRender = false;
				// HJ is called once and TB is then cleared; if HJ is null, TB stays set.
				if (this.TB)
				{
					if (this.HJ != null)
					{
						this.HJ();
						this.TB = false;
					}
				}

				this.KLC();

				if (!this.SF)
				{
					if (this.FJ != null)
					{
						this.PPC(this.MF, this.NF, NF.ToString(), this.PF, this.QF, this, this.OF, this.RF, null);
					}
				}

				this.ZJ = false;

				if (this.UB)
				{
					this.UB = false;

					if (!this.UF && this.WF == RendererDeviceType.SoftwareOnlyD11 && this.IJ == 0)
					{this.Invalidate(); }
				}

				this.HighqualityFontConflictCheck();

				this.m_iLastFrameTime = System.Environment.TickCount - startTime;
				this.IJ++;

				this.XE = false;
			}
			finally
			{
				this.m_bWaitingForFrame = false;
				if (this.SE == GC.H)
				{
					this.SE = GC.A;
				}

				if (this.UE.IsHeld)
				{
					this.UE.Exit();
				}
			}
		}

		private void ApplyThrottling(int licenseLevel, int deploymentStatus, ref bool throttle, ref int frameInterval, ref A.HB throttlingMode)
		{
			if (this.m_renderOptions != null)
			{frameInterval = this.m_renderOptions.FrameInterval;}

			if (deploymentStatus == 1 && licenseLevel == 2)				// Standalone and Educational trial
			{
				throttlingMode = GG;
				if (frameInterval < FG)
				{frameInterval = FG;}
				throttle = true;
			}
		}
		#endregion Render

		/// <summary>
		/// Show the license info text.
		/// </summary>
		private void ShowLicenseInfoLabel()
		{
			// The label is shown only while JB exceeds IB; otherwise it is removed. It is created
			// once with text KB, fills the control and is parented to it.
			if (!(this.JB > this.IB))
			{
				this.HideLicenseInfoLabel();
				return;
			}

			if (this.MB == null)
			{
				this.MB = new Label();
				this.MB.Text = this.KB;
				this.MB.Dock = DockStyle.Fill;
			}
			if (MB.Parent != this)
			{
				this.MB.Parent = this;
				this.MB.Visible = true;
			}
		}
		/// <summary>
		/// Hide the license info text.
		/// </summary>
		private void HideLicenseInfoLabel()
		{
			// Hiding disposes the label, so the next Show builds a new one.
			if (this.MB != null)
			{
				this.MB.Visible = false;
				this.MB.Parent = null;
				this.MB.Dispose();
				this.MB = null;
			}
		}
		//------------------------------------------------


		#region Sizes	

		/// <summary>
		/// Detect font rendering issue.
		/// </summary>
		public void HighqualityFontConflictCheck()
		{
			// The warning is issued once while high font quality, a fully transparent background
			// and a VF of 11 all hold. JJ suppresses repeats and is re-armed as soon as any of
			// these conditions stops holding.
			if (this.m_renderOptions != null &&
				this.m_renderOptions.m_fontsQuality == FontsRenderingQuality.High &&
				this.m_fillBackground != null &&
				this.m_fillBackground.m_color.A == 0 &&
				this.VF == 11)
			{
				if (!this.JJ)
				{
					this.GJC(MessageSeverity.Warning, MessageType.InvalidPropertySetting, this, A.HM.C(12075), "", false);
					this.JJ = true;
				}
			}
			else
			{
				this.JJ = false;
			}
		}


		/// <summary>
		/// The pixel size is the logical size times the DPI factor, truncated. Example: 333 × 1.25
		/// = 416.25 gives 416.
		/// </summary>
		internal void UpdateDeviceSize(double w, double h)
		{
			UpdateDpiFactors();
			this.au = (int)((w) * this.FF);
			this.at = (int)((h) * this.GF);
		}
		/// <summary>
		/// EF sets DPI awareness before the factors are read, and the factors are passed to the
		/// device when one exists.
		/// </summary>
		internal void UpdateDpiFactors()
		{
			DpiHelper.DpiAware = this.EF;
			this.FF = DpiHelper.DpiXFactor;
			this.GF = DpiHelper.DpiYFactor;
			if (this.m_rd != null)
				m_rd.SetDpiFactor(this.FF, this.GF, this.EF);
		}
		/// <summary>
		/// Sets the control's device resolution size to the output area size.
		/// </summary>
		private void ApplyPrintSize()
		{
			// This overwrites au/at, so SaveDeviceSize must run first for RestoreDeviceSize to
			// bring back the screen size.
			this.au = this.MD.Width;
			this.at = this.MD.Height;
			this.WB = this.au;
			this.XB = this.at;
			this.WFC();
		}
		/// <summary>
		/// Stores the control's device resolution size and margins.
		/// </summary>
		private void SaveDeviceSize()
		{
			// The pixel size goes to CD/BD, and the four ViewXY margins go into aq.
			this.CD = this.au;
			this.BD = this.at;
			this.aq = new Padding(this.m_viewXY.m_iMarginLeft, this.m_viewXY.m_iMarginTop, this.m_viewXY.m_iMarginRight, this.m_viewXY.m_iMarginBottom);
		}
		/// <summary>
		/// Restores the control's device resolution size and margins.
		/// </summary>
		private void RestoreDeviceSize()
		{
			// This reverses ApplyPrintSize and any margin changes made during print layout. It
			// then resets GN's transform and calls YB with an empty rectangle before WFC runs.
			this.au = this.CD;
			this.at = this.BD;
			this.WB = this.au;
			this.XB = this.at;
			this.m_viewXY.m_iMarginLeft = this.aq.Left;
			this.m_viewXY.m_iMarginTop = this.aq.Top;
			this.m_viewXY.m_iMarginRight = this.aq.Right;
			this.m_viewXY.m_iMarginBottom = this.aq.Bottom;
			if (this.GN != null)
			{
				if (this.GN.C != null)
				{
					this.GN.C.ResetTransform();
				}
				this.GN.YB(RectangleF.Empty);
			}
			this.WFC();
		}
		#endregion Sizes
	}
}
