/*
 * Part of the LightningChartUltimate control that checks the license, reacts to license state
 * changes and schedules redraws. CheckAlfLibraryCompatibility reads the embedded license resource
 * and passes it to LicenseChecker.Validate, giving OnAlfDeployment as the deployment callback. It
 * then stores the resulting code in ZD under a lock on BE. OnAlfDeployment and OnAlfCustomData
 * record error codes and use BeginInvoke to move the follow-up work to the UI thread, where it
 * ends in OnAlfErrorMessage or ShowLicenseError. OnAlfErrorMessage picks a queued asynchronous
 * draw, a blocking Invoke or a direct draw, and HandleFatalLicenseError turns an AlfErrorLevel
 * into message text.
 */
namespace Arction.WinForms.Charting
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Arction.Licensing;
    using Arction.RenderingDefinitions;

    /// <summary>
    /// LightningChartUltimate component, used to create and edit 2D and 3D charts.
    /// </summary>
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        /// <summary>
        /// Draws a fixed set of test primitives through m_rd at hard-coded coordinates. The line
        /// draw data is built once into ai and then reused on every call, so later changes to the
        /// points or styling here take effect only while ai is still null.
        /// </summary>
        private void m_oLineDrawDefault()
        {
            // The four corners make the outline of a 5 by 5 square whose corner is at (100, 100),
            // traced down, right and back up.
            PointFloat[] oPoints = new PointFloat[4];
            oPoints[0] = new PointFloat(100, 100);
            oPoints[1] = new PointFloat(100, 105);
            oPoints[2] = new PointFloat(105, 105);
            oPoints[3] = new PointFloat(105, 100);

            /// This will make line drawdata.
            /// using relative units, make smooth line,
            /// absolute width 1.0f, pattern all solid,
            /// default antialias, color purple,
            /// miter
            if ( ai == null ) {
                // MakeLineDrawData runs only on the first call. Its result is cached in ai, and
                // DrawWithDrawData below replays it without rebuilding.
                ai = m_rd.MakeLineDrawData( oPoints,
                    false,
                    1.0f,
                    LinePattern.Solid,
                    1,
                    LineAntialias.TransparentGradient,
                    Color.Purple.ToArgb(),
                    LineJointMitering.Miter,
					true,
					false);
			}
            /// Now draw static style line.
            m_rd.DrawWithDrawData( ai );

            /// Draw rects test.
            float fRectXStart = 0 + 110.0f;
            // The orange rect starts at (110, 100), just to the right of the 5 by 5 outline drawn
            // above, so the two can be compared next to each other.
            float fRectYStart = 0 + 100.0f;

            /// Check half transparent rects
            m_rd.DrawRect( new RectangleF( fRectXStart, fRectYStart, 5, 5 ),
                Color.FromArgb( 120, Color.Orange ) );

            // The red rects all use alpha 120 out of 255. They are stacked mostly 10 units apart
            // in y and differ only in a fractional x offset or width, so you can compare how each
            // fractional edge is rendered.
            m_rd.DrawRect( new RectangleF( 0 + 99.5f, 0 + 109.5f, 5, 5 ),
                Color.FromArgb( 120, Color.Red ) );

            // This rect sits at the whole-number x of 100. It is the baseline for the 99.6, 99.5,
            // 99.4 and 99.1 offsets below it.
            m_rd.DrawRect( new RectangleF( 0 + 100f, 0 + 130f, 5, 5 ),
                Color.FromArgb( 120, Color.Red ) );

            m_rd.DrawRect( new RectangleF( 0 + 99.6f, 0 + 140f, 5, 5 ),
                Color.FromArgb( 120, Color.Red ) );

            m_rd.DrawRect( new RectangleF( 0 + 99.5f, 0 + 150f, 5, 5 ),
                Color.FromArgb( 120, Color.Red ) );

            m_rd.DrawRect( new RectangleF( 0 + 99.4f, 0 + 160f, 5, 5 ),
                Color.FromArgb( 120, Color.Red ) );

            m_rd.DrawRect( new RectangleF( 0 + 99.1f, 0 + 170f, 5, 5 ),
                Color.FromArgb( 120, Color.Red ) );

            // The next rects move to x = 0 to test the same fractional edges at the left border.
            // They include a 0.1 offset and, further down, widths of 5.2 and 5.6.
            m_rd.DrawRect( new RectangleF( 0 + 0f, 0 + 180f, 5, 5 ),
                Color.FromArgb( 120, Color.Red ) );

            m_rd.DrawRect( new RectangleF( 0 + 0.1f, 0 + 190f, 5, 5 ),
                Color.FromArgb( 120, Color.Red ) );

            m_rd.DrawRect( new RectangleF( 0 + 0f, 0 + 200f, 5, 5 ),
                Color.FromArgb( 120, Color.Red ) );

            m_rd.DrawRect( new RectangleF( 0 + 0f, 0 + 210f, 5.2f, 5f ),
                Color.FromArgb( 120, Color.Red ) );

            m_rd.DrawRect( new RectangleF( 0 + 0f, 0 + 220f, 5.6f, 5f ),
                Color.FromArgb( 120, Color.Red ) );

            // A negative x of -0.3 puts part of this rect left of the origin.
            m_rd.DrawRect( new RectangleF( 0 - 0.3f, 0 + 240f, 5, 5 ),
                Color.FromArgb( 120, Color.Red ) );


            // An offset of 0.6 rounds the other way from 0.1, for comparison with the rects above.
            m_rd.DrawRect( new RectangleF( 0 + 0.6f, 0 + 250f, 5, 5 ),
                Color.FromArgb( 120, Color.Red ) );

        }


        /// <summary>
        /// GPU update type (0 = Unknown (default), 1 = Device (hardware), 2 = Reference (software)).
        /// </summary>
        public static int GpuUpdateType
        {
            // The value is read straight from the static member on RenderingEngine11, so every
            // chart instance in the process shares it.
            get
            {
                                                    return RenderingEngine11.RenderingEngine11.GpuUpdateType;
          
            }
            // Setting it writes the shared static engine value, so the change affects every chart,
            // not just one instance.
            set
            {
                                                    RenderingEngine11.RenderingEngine11.GpuUpdateType = value;
            }
        }

        /// <summary>
        /// Validates the license.
        /// </summary>
        private void CheckAlfLibraryCompatibility( out int iErrorCode )
        {
            /// Initial state.
            iErrorCode = ZD;

            // bTryToGetSaved and sExceptionMsg start empty. They are filled only if the locked
            // block below finds CL set.
            bool bTryToGetSaved = false;
            string sExceptionMsg = string.Empty;

            /// Seek the pending exception message.
            object oDummyLock = DL;

            /// Lock.
            lock (oDummyLock)
            {
                // Reading CL and BL and clearing CL happen inside one lock on DL, so a saved
                // message is taken exactly once, even when several callers race here.
                if (CL == true)
                {
                    bTryToGetSaved = true;
                    sExceptionMsg = BL;
                    CL = false;
                }
            }
            /// Validate the license. The license object is saved for later access, because deployment
            /// features need it.
            if ((DJ == null) || ((bTryToGetSaved == true)))
            {
                byte[] oLicBytes;
                DateTime oAssemblyBuildDate;
                /// fetch the .license
                try
                {
                    // The resource name is the DB prefix followed by
                    // "LightningChartUltimate.license". If the resource is missing,
                    // GetManifestResourceStream returns null, the BinaryReader constructor throws,
                    // and the catch below leaves oLicBytes null.
                    using (Stream oStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                        DB + "LightningChartUltimate.license"))
                    {
                        using (BinaryReader oReader = new BinaryReader(oStream))
                        {
                            // The whole stream is read in one call. The cast to int assumes the
                            // resource is smaller than 2 GB.
                            oLicBytes = oReader.ReadBytes((int)oReader.BaseStream.Length);
                        }
                    }
                }
                catch
                {
                    // Any failure to read the resource is swallowed here, and Validate still runs
                    // with null bytes.
                    oLicBytes = null;
                }

                var oException = sExceptionMsg;
                // Without a saved message, sExceptionMsg is still string.Empty, so this branch
                // reads BL directly outside the lock. With a saved message, the value taken under
                // the lock is used as is.
                if ((!bTryToGetSaved) && sExceptionMsg == "")
                {
                    oException = BL;
                }

                // Validate reports its code through iErrorCode and the assembly build date through
                // oAssemblyBuildDate, and updates _featureNumbers by reference. The
                // DeploymentHandler wraps OnAlfDeployment, so deployment events from the checker
                // come back into this class. The returned object is kept in DJ, so later calls
                // skip validation unless a saved message forces a new one.
                DJ = LicenseChecker.Validate(GetType(),
                                                 new LicenseInstance(this,
                                                                     oException,
                                                                     IsDesignTime()),
                                                 oLicBytes,
                                                 out iErrorCode,
                                                 out oAssemblyBuildDate, ref _featureNumbers, new DeploymentHandler(OnAlfDeployment), false);

                // YF is reset on each validation. It becomes true only in design time when the
                // build date reported by Validate is earlier than the current time.
                YF = false;
                if ((IsDesignTime()) && (oAssemblyBuildDate < DateTime.Now))
                {
                    YF = true;
                }

                var oDummyLock4 = BE;

                /// Lock.
                lock (oDummyLock4)
                {
                    // ZD is written under the lock on BE, the same lock that OnAlfDeployment and
                    // OnAlfCustomData use when they overwrite it. If the validation block is
                    // skipped, ZD is left unchanged and iErrorCode keeps the value copied from it
                    // at entry.
                    ZD = iErrorCode;
                }
            }
        }

        /// <summary>
        /// [thread safe] Called from License Assembly. Handles the custom alf deployment events.
        /// </summary>
        /// <param name="oInfo">Incapsulates the deployment options.</param>
        /// <exception cref="ArgumentException"></exception>
        private void OnAlfDeployment( DeploymentInfo oInfo )
        {
            // Only the two deployment event types are accepted, and anything else throws. On
            // start, CE is set, DE records the tick count and AE is set to 21.
            if ( oInfo.Type == DeploymentEventType.DeploymentStarted ) {

                /// Start the grace period.
                CE = true;

                /// Set the time count.
                DE = Environment.TickCount;

                // The value 21 put into AE here is the same one the end branch tests ZD against.
                AE = 21;
            } else if ( oInfo.Type == DeploymentEventType.DeploymentEnded ) {
                /// Stop the grace period.
                CE = false;

                /// Store the error code.
                AE = oInfo.ErrorCode;

                // ZD is replaced by the event's code only while it still holds 21. Any other code
                // already stored there is kept.
                if ( ZD == 21 ) {
                    lock ( BE ) {
                        /// Store the error code.
                        ZD = oInfo.ErrorCode;
                    }
                }

                /// Delegate.
                EndOfDeploymentPhase();
            } else {
                // Because this method runs inside the license checker's callback, this exception
                // goes back to that caller.
                throw new ArgumentException( "LightningChartUltimate: OnAlfDeployment: Invalid Deployment status received. Contact support." );
            }
        }

        private void EndOfDeploymentPhase()
        {
            // BeginInvoke needs a live window handle, so the call is skipped for a disposed
            // control or one without a handle, and the redraw is then lost.
            if ( ( this != null ) && ( !this.IsDisposed ) && ( this.IsHandleCreated ) ) {
                // BeginInvoke returns at once and runs OnAlfErrorMessage later on the thread that
                // owns the handle, so the deployment callback does not block on drawing.
                this.BeginInvoke(new Action(OnAlfErrorMessage));
            }
        }

        /// <summary>
        /// [mainthread] Redraws the chart after a license state change.
        /// </summary>
        internal void OnAlfErrorMessage()
        {
            // Nothing is drawn unless DG is zero or greater.
            if ( DG >= 0 ) {             

                // In async update mode the draw is queued and this method returns without drawing.
                if ( GetChartUpdateType() == ChartUpdateTypes.Async ) {
                    m_oQueueDrawAsync();
                    return;
                }

                // With thread-safe updates on, Invoke runs aj on the control's thread and blocks
                // until it finishes. Otherwise OnStaDraw is called directly on the current thread.
                // Both branches require the control to be created.
                if ( m_renderOptions.m_bThreadSafeUpdates == true && this.Created ) {
                    this.Invoke( aj );
                } else if ( this.Created ) {
                    OnStaDraw();
                }


            }
        }

        /// <summary>
        /// Entry point for a direct draw that simply forwards to DoDraw.
        /// </summary>
        internal void OnStaDraw()
        {
            DoDraw();
        }

        /// <summary>
        /// Gets the message text for a fatal license error.
        /// </summary>
        /// <param name="oAlfErrorLevel">Error level.</param>
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
        private static string HandleFatalLicenseError( AlfErrorLevel oAlfErrorLevel )
        {
            // Each known level maps to a fixed message. Any level not matched by either chain
            // below falls through to the final else and returns the enum member's name.
            if ( oAlfErrorLevel == AlfErrorLevel.AssemblyTooNew ) {
                return "License system error: The LightningChartUltimate is not licensed for this build of the Compact Rendering Engine." + Environment.NewLine + Environment.NewLine + "For help and troubleshooting go to:" + Environment.NewLine + "*" + Environment.NewLine + "then click the link named \"Installation and License management\" and then follow the instructions.";
            } else if ( oAlfErrorLevel == AlfErrorLevel.Debugger ) {
                return "License system error: Using invalid methods. try restarting the development tool, unless you are running LightningChartUltimate on the same machine and OS as the ActiveX version, in which case we have intentionally invalidated this instance. Normally a developer tool debugger will not get this message, but if the level 1 license is configured with the method wit demanding the machineid and you configured the machine environment variable to different value, this might result as wrong method being invoked. check the controlid!";
            } else if ( oAlfErrorLevel == AlfErrorLevel.Deactivated ) {
                return "License system error: LicenseInstance has been deactivated for an unknown reason.";
            } else if ( oAlfErrorLevel == AlfErrorLevel.Designer ) {
                return "License system error: Using invalid methods. If not in developer tool, or Visual studio debugger, please contact technical support to investigate wrongly invoked method.";
            } else if ( oAlfErrorLevel == AlfErrorLevel.FloatingFailed ) {
                return "License system error: Failed to reclaim the necessary software feature credits from the floating keyserver for an unknown reason.";
            } else if ( oAlfErrorLevel == AlfErrorLevel.LicenseDataInvalid ) {
                return "License system error: Invalid license data, please contact the support for assistance.";
            } else if ( oAlfErrorLevel == AlfErrorLevel.MonkeyBusiness ) {
                return "License system error: Using invalid license instance or the provided license instance is corrupted, please contact the support for assistance.";
            } else if ( oAlfErrorLevel == AlfErrorLevel.NotActivated ) {
                return "License system error: This instance of LightningChartUltimate is not activated, hardware has potentially changed. contact license@rallatro.com";
            } else if ( oAlfErrorLevel == AlfErrorLevel.NotActivatedToThisMachine ) {
                return "License system error: This instance of LightningChartUltimate is not activated to this machine, please contact the support for assistance.";
            } else if ( oAlfErrorLevel == AlfErrorLevel.NoLicenseAvailable ) {
                return "License system error: There are no available software feature credits available from the floating keyserver used. This can happen because developer machine went to sleep after 40 min and was not properly released. if you want to minimize the use of credits, instanciate charts as late as possible. If issue persists, you can contact support to have wathever is wrong manually resolved.";
            } else if ( oAlfErrorLevel == AlfErrorLevel.DateExpired ) {
                return "License system error: License has expired.";
            } else if ( oAlfErrorLevel == AlfErrorLevel.EvaluationExpired ) {
                return "License system error: Evaluation period has expired.";
            } else if ( oAlfErrorLevel == AlfErrorLevel.ArctionServerPingFailed ) {
                return "License system error: This instance of LightningChartUltimate must access the Arction LightningChart server in order to verify it's generators are properly licensed. This requires unblocked access to https:\\\\alfdeploy.arction.com.";
            };

            // CustomerServerPingFailed and InternetServerPingFailed start with the same text. The
            // internet case also adds a second paragraph after two blank lines.
            if ( oAlfErrorLevel == AlfErrorLevel.CustomerServerPingFailed ) {
                return "License system error: This instance of LightningChartUltimate must access the customer's LightningChart-key prime configuration server in order to recognize software the encodings present in the provided license which are meant to be unlocked from a hardwarekey. This requires unblocked access to the http alfservice of the server. Check that it is running or ask the IT personnel of the customers company for assistance.";
            } else if ( oAlfErrorLevel == AlfErrorLevel.InternetServerPingFailed ) {
                return "License system error: This instance of LightningChartUltimate must access the customer's LightningChart-key prime configuration server in order to recognize software the encodings present in the provided license which are meant to be unlocked from a hardwarekey. This requires unblocked access to the http alfservice of the server. Check that it is running or ask the IT personnel of the customers company for assistance." + Environment.NewLine + Environment.NewLine + "License system error: This instance of LightningChartUltimate has been in use too long without activating. This build is not licensed to be compiled without a server activation between deployments. Each LightningChartUltimate-instance requires alf service working in the customer network! Ask IT personnel for help to make the service work, or order LightningChart-ALF Platinum from sales.";
            } else {
                return oAlfErrorLevel.ToString();

            }
        }

        /// <summary>
        /// Handles custom license data: stores the error code and shows the license error on the UI thread.
        /// </summary>
        private void OnAlfCustomData( object obj, CustomDataEventArgs args )
        {
            // Data1 is written to ZD under the same lock on BE used by
            // CheckAlfLibraryCompatibility and OnAlfDeployment.
            lock ( BE ) {
                ZD = args.Data1;
            }
            // ShowLicenseError is queued to the UI thread. Like any BeginInvoke call, this throws
            // if the control has no window handle yet.
            this.BeginInvoke( new Action( ShowLicenseError ) );
        }

        /// <summary>
        /// Stops the draw timer and redraws the chart.
        /// </summary>
        [SuppressMessage( "Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode" )]
        private void OnAlfErrorTimerTick( object obj, EventArgs args )
        {
             // Stopping the timer first makes each tick a one-shot redraw. VE is cleared before
             // DoDraw runs.
             m_tDrawTimer.Stop();
             VE = false;

             DoDraw();
        }





        /// <summary>
        /// Queues at most one DoDraw at a time onto the UI message loop. It returns early when a
        /// queue is already in progress or a frame is already awaited.
        /// </summary>
        private void m_oQueueDrawAsync()
        {
            if ( m_bInDelayedDraw ) {

                /// Leave this method at once, if already in scope of delayed update.
                return;
            }

            // This method only ever sets m_bWaitingForFrame to true. Later calls keep returning
            // here until something resets it.
            if ( m_bWaitingForFrame ) {

                /// Already waiting for a frame, so don't queue another draw.
                return;
            }

            /// Set the state.
            m_bWaitingForFrame = true;

            // MG is bound to DoDraw once and reused for every later BeginInvoke.
            if ( MG == null ) {
                /// Set the delegate to callback.
                MG = DoDraw;
            }

            /// Make sure the current instance of control is created and available.
            if ( IntPtr.Zero != this.Handle ) {
                /// Update the member states before queued event arrives.
                m_bInDelayedDraw = true;

                /// Process pending window messages.
                Application.DoEvents();

                /// This will put the draw on the queue triggered by windows message handling.
                BeginInvoke( MG );

                // m_bInDelayedDraw is true only while DoEvents and BeginInvoke run. This keeps any
                // re-entrant call made while DoEvents pumps messages from queuing a second draw.
                m_bInDelayedDraw = false;
            }
        }


    }


}
