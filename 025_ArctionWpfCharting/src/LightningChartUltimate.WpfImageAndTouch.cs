/*
 * Connects a WPF chart control to its Direct3D rendering device and turns WPF touch manipulation
 * into chart zoom and pan. When the control loads, it creates the rendering engines.
 * Initialization failures are sorted by whether every reported exception is an access violation.
 * The method then marks the GUI ready and triggers a first render. CreateWPFImage places the
 * device output in a D3DImageCopy inside an Image inside a Canvas, which becomes the control's
 * Content. During a gesture, the started, delta, inertia and completed handlers share a set of
 * fields: accumulated scale and translation, the touch point arrays, the "new" flags and the
 * m_iEvents counter. InvokeRender holds off repaint requests while m_iEvents is nonzero, and
 * OnRender clears the pending flag.
 */
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Threading;
using System.Diagnostics;
using Arction.RenderingEngine11;
using System.Collections;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using SysMedia = System.Windows.Media;
using Arction.RenderingEngine9;
using System.Resources;
using System.Runtime.ExceptionServices;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IDisposable
	{
        #region Private classes and structs
        /// <summary>
        /// Pairs the active engine with a hardware acceleration flag and maps that pair to a
        /// Direct3D version number and a renderer device type. Only Direct3D9 and Direct3D11 are
        /// mapped; any other engine value makes both members throw NotImplementedException.
        /// </summary>
        struct ENGINE_VERSION_INFO
        {
            public ActiveRenderingEngine Engine;
            public bool HardwareAcceleration;
            /// <summary>
            /// Gives 9 for Direct3D9 and Globals.DIRECT3D_MAJOR_VERSION_D11 for Direct3D11.
            /// </summary>
            public int VersionType
            {
                get
                {
                    if (Engine == ActiveRenderingEngine.Direct3D9)
                    {
                        return 9;
                    }
                    else if (Engine == ActiveRenderingEngine.Direct3D11)
                    {
                        return Globals.DIRECT3D_MAJOR_VERSION_D11;
                    }
                    // Reached only for engines other than the two handled above.
                    throw new NotImplementedException(ExceptionMessages.ENGINEVERSIONINFO_GETVERSIONTYPE_NOTSUPPORTED_ACTIVE_ENGINE);
                }
            }
            /// <summary>
            /// Chooses one of four device types from the engine and the HardwareAcceleration flag.
            /// For example, Direct3D11 with HardwareAcceleration false gives SoftwareOnlyD11, and
            /// Direct3D9 with true gives HardwareOnlyD9.
            /// </summary>
            public RendererDeviceType GetRenderingHardwareType()
            {
                switch (Engine)
                {
                    case ActiveRenderingEngine.Direct3D9:
                        return (!HardwareAcceleration) ?
                            RendererDeviceType.SoftwareOnlyD9 :
                            RendererDeviceType.HardwareOnlyD9;
                    case ActiveRenderingEngine.Direct3D11:
                        return (!HardwareAcceleration) ?
                            RendererDeviceType.SoftwareOnlyD11 :
                            RendererDeviceType.HardwareOnlyD11;
                    default:
                        // Any engine value besides Direct3D9 and Direct3D11 lands here.
                        throw new NotImplementedException(ExceptionMessages.ENGINEVERSIONINFO_GETRENDERINGHARDWARETYPE_NOTSUPPORTED_ACTIVE_ENGINE);
                }
            }
        };
        #endregion
               
        #region Event handler for Chart size changes.
        /// <summary>
        /// Handles the Loaded event. The attribute lets the catch block below receive
        /// corrupted-state exceptions such as access violations raised during engine
        /// initialization. Without it, the runtime does not deliver these to managed catch clauses.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void ControlLoadedWPF(object sender, RoutedEventArgs e)
        {
            // OnRender reads this flag to decide whether to call OnForceRepaint when the device is
            // missing or not ready.
            m_bControlLoaded = true;
            // The hook needs a nonzero window Handle. It is added at most once, so calling it on
            // every load does no harm.
            AddWPFNotificationHook();
            {
                //WPF settings >>
                if (m_rd == null || m_guiCreationMode == GuiCreationMode.Initializing)
                {
                    //Start the engines.
                    try
                    {
                        // StartWatchDog starts this watchdog. It is stopped here once loading
                        // proceeds while the control is still initializing.
                        if (m_guiCreationMode == GuiCreationMode.Initializing)
                        {
                            m_watchDogConfigureControl.Stop();
                        }
                        // This return leaves the whole handler. Anti-alias setup, the switch to
                        // Ready, the view size setup and the first render below are all skipped
                        // for a zero-sized control.
                        if (ActualWidth <= 0 || ActualHeight <= 0)
                        {
                            return; //Do not create engine for zero sized control!
                        }
                        // Any exception from engine creation goes to the catch block. There, the
                        // device's own list of init exceptions decides how the failure is
                        // reported.
                        CreateEngines();
                    }
                    catch (Exception exp)
                    {
                        //<< Rendering engine inits may throw new AccessViolationException() as Inner Exception (not as normal exception).
                        //   using HandleProcessCorruptedStateExceptionsAttribute
                        //   Background >>
                        //    http://msdn.microsoft.com/en-us/library/dd491288.aspx
                        //    Using the HandleProcessCorruptedStateExceptionsAttribute Attribute
                        //    Corruption of the process space and the stack may result from an unmanaged exception or bad memory access. 
                        //    As of the .NET Framework 4, the runtime no longer recognizes exceptions that result from
                        //    corrupted process or stack state. For example, the runtime does not let you handle a stack overflow exception or an access violation. 
                        //    The runtime prevents you from handling these types of exceptions, because corrupted process and stack 
                        //    state can compromise their ability to update runtime code properly.
                        //    You may have legitimate reasons for attempting to handle an access violation or stack overflow exception.
                        //    For example, if you are hosting the runtime from unmanaged code, you have to be sure that your code can 
                        //    detect maximum stack consumption and either ensure that your thread has sufficient stack space to complete execution or 
                        //    handle stack overflow exceptions so that you can exit the corrupted state.
                        //    In the .NET Framework 4, you can apply the HandleProcessCorruptedStateExceptionsAttribute attribute to a method to enable 
                        //    it to handle an exception that results from a corrupted process or stack state. 
                        //    If you apply this attribute to a method that is not decorated with the SecurityCriticalAttribute attribute,
                        //    the common language runtime (CLR) automatically adds the SecurityCriticalAttribute attribute to the method.

                        if (m_rd != null)
                        {
                            // If this list is empty, the loop body never runs,
                            // bAccessViolationsOnly stays true, and the failure is reported as a
                            // recoverable GPU memory error.
                            List<Exception> lExceptions = m_rd.GetInitException();
                            bool bAccessViolationsOnly = true;
                            foreach (Exception exCheck in lExceptions)
                            {
                                // An entry counts as an access violation only when it is an
                                // EngineException whose MessageType equals AccessViolationError
                                // after the cast. A non-engine exception ends the scan at once.
                                EngineException eeCheck = exCheck as EngineException;
                                if (eeCheck == null || eeCheck.MessageType != (EngineMessageType)MessageType.AccessViolationError)
                                {
                                    bAccessViolationsOnly = false;
                                    break;
                                }
                            }
                            // When any listed initialization exception is not an access violation, the failure is wrapped
                            // and rethrown for WPF to handle. Otherwise it is reported as a
                            // recoverable GPU memory error and the control enters the error state.
                            if (!bAccessViolationsOnly)
                            {
                                // The caught exception becomes the inner exception, so its
                                // original stack trace is kept for whoever handles the rethrow.
                                WorkAroundWarpException waw = new WorkAroundWarpException("LCU WPF crash workaround exception", exp);
                                //The exception is not handled as such in LCU code. It is only handled in WPF context!
                                throw waw;
                            }
                            else
                            {
                                //Handle exception here!
                                HandleError(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, m_rd, "Out of GPU memory!", exp.StackTrace, false, exp);
                                // Puts the control into its error state once the recoverable error
                                // has been reported.
                                InitErrorState(true);
                            }
                        }
                        else
                        {
                            // With no device object at all, the exception message is reported as a
                            // RenderDeviceCreateFailed error against this control.
                            HandleError(MessageSeverity.RecoverableError, MessageType.RenderDeviceCreateFailed, this, exp.Message, exp.StackTrace, false, exp);
                        }
                    }
                }

                //
                if (m_rd != null)
                {
                    //Turn off anti-alias on control as there can be artifacts.
                    m_rd.EnableAntiAlias(false);
                }

                //Close watch-dog.
                m_guiCreationMode = GuiCreationMode.Ready;

                //Init view sizes.
                if (m_viewXY != null)
                {
                    // Records the current graph segment layout as the previous one. The stored
                    // value becomes the baseline for later layout comparisons.
                    m_viewXY.m_arrPrevSegments = m_viewXY.GetGraphSegmentInfo();
                    // The previous empty segment data is rebuilt from the current Y axes, so it
                    // starts out matching the axes present at load.
                    m_viewXY.m_arrPrevEmptySegments = ExtensionsClass.CreateJaggedArray(m_viewXY.GetYAxes());
                }

                //Render if not already.
                if (!m_bPermitRendering)
                {
                    // A first render is requested only while m_bPermitRendering is still false.
                    RenderImage();
                }
            }
        }
        #endregion

        #region PreviewLostKeyboardFocus
        /// <summary>
        /// This handler works with the PreviewKeyDown and PreviewKeyUp handlers below. Setting
        /// Handled on a preview lost-focus event stops WPF from moving focus. Focus therefore stays
        /// on the chart while a non-Tab, non-System key is held, but a Tab or Alt key press lets
        /// focus leave.
        /// </summary>
        void LightningChartUltimate_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = m_bHandleForTab;
            // The flag is cleared after one use, so only the first focus-loss attempt during a key
            // press is blocked.
            m_bHandleForTab = false;
        }
        #endregion

        #region PreviewKeyUp
        void LightningChartUltimate_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Releasing any key ends the blocking window started in PreviewKeyDown.
            m_bHandleForTab = false;
        }
        #endregion

        #region PreviewKeyDown
        void LightningChartUltimate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // WPF reports Key.System for Alt key combinations. Tab and Alt presses leave the flag
            // false so keyboard navigation can move focus.
            if (e.Key == System.Windows.Input.Key.Tab || e.Key == Key.System)
            {
                m_bHandleForTab = false;
            }
            else
            {
                // Any other key pressed sets the flag, so the next focus loss is marked handled.
                m_bHandleForTab = true;
            }
        }
        #endregion
                      
        #region CreateWPFImage
        /// <summary>
        /// Create D3DImage to be used in WPF context!
        /// </summary>
        private void CreateWPFImage()
        {
            // Without a rendering device there is nothing to link an image to. The method returns
            // before creating or touching any controls.
            if (m_rd == null)
            {
                return;
            }

            //
            if (m_imageControl == null)
            {
                //Create image control.
                m_imageControl = new Image();
                //Synchronize size changes to this control.
                m_imageControl.MinWidth = this.MinWidth;
                m_imageControl.MinHeight = this.MinHeight;
                // Top-left alignment together with Stretch None shows the back buffer at its pixel
                // size from the top-left corner, without WPF scaling.
                m_imageControl.HorizontalAlignment = HorizontalAlignment.Left;
                m_imageControl.VerticalAlignment = VerticalAlignment.Top;
                //Initial image size at 'ControlLoaded' event is not correct.
                //Setting image size breaks D3D rendering from scene event.
                m_imageControl.Stretch = SysMedia.Stretch.None;
            }

            // Takes down the previous image. The device is unlinked first. The back buffer is
            // cleared and Source detached while the image is locked. The field is cleared before
            // Unlock, and the local d3dImageOld holds the instance for that final Unlock.
            if (m_d3dImage != null)
            {
                //Mark no longer in use.
                m_rd.SetWPFImage(null);
                //Unlock old one.
                m_d3dImage.Lock();
                m_imageControl.Source = null;
                m_d3dImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);

                D3DImageCopy d3dImageOld = m_d3dImage;
                m_d3dImage = null;
                d3dImageOld.Unlock();
            }

            //Create new D3DImage.
            m_d3dImage = new D3DImageCopy(m_fXDeviceIndependentScale * 96, m_fYDeviceIndependentScale * 96);
            // The image control shows the new D3DImageCopy, and the call below makes the device
            // render into that same instance.
            m_imageControl.Source = m_d3dImage;

            //Link image control to D3DImage.
            m_rd.SetWPFImage(m_d3dImage);

            // An existing canvas is reused. It is cleaned of this control's Image and of one
            // internally tagged Image before the new image is added.
            if (m_canvasControl != null)
            {
                if (m_canvasControl.Children.Contains(m_imageControl))
                {
                    m_canvasControl.Children.Remove(m_imageControl);
                }
                //Remove also previous image that is used by LCU for CaptureToBitmap.
                //Use the 'Tag' so that possible user controls are not accidentally removed.
                if (m_canvasControl.Children != null)
                {
                    Image imgRemove = null;
                    // The loop stops at the first Image whose Tag equals TAG_LCU_INTERNAL_USE. An
                    // untagged Image resets the candidate to null, and non-Image children leave it
                    // unchanged. So imgRemove ends up either that tagged image or null.
                    foreach (object obj in m_canvasControl.Children)
                    {
                        if (obj is Image)
                        {
                            imgRemove = (Image)obj;
                            if ((string)(imgRemove.Tag) == Globals.TAG_LCU_INTERNAL_USE)
                            {
                                break; //OK removed!
                            }
                            else
                            {
                                imgRemove = null; //Do not remove!
                            }
                        }
                    }
                    // Removal is done after the enumeration, not inside the foreach. At most one
                    // tagged image is removed per call.
                    if (imgRemove != null)
                    {
                        m_canvasControl.Children.Remove(imgRemove);
                    }
                }
            }
            else
            {
                // A fresh canvas gets the CanvasLoadedWPF handler. Only this branch subscribes, so
                // a reused canvas never gets a second subscription.
                m_canvasControl = new Canvas();
                m_canvasControl.Loaded += CanvasLoadedWPF;
            }

            //Synchronize background with LCU control
            if (m_canvasControl.Background != this.Background)
            {
                m_canvasControl.Background = this.Background;
            }

            // Added last, the image is drawn above the remaining canvas children that share its Z
            // index.
            m_canvasControl.Children.Add(m_imageControl);
            //Note: do not add 'm_canvasControl' if on contents in constructor. For example does not work with ActivityAware CTPs.
            base.Content = m_canvasControl;
        }
        #endregion
               
        /// <summary>
        /// Marks the GUI as ready once WPF has initialized the control. ControlLoadedWPF sets the
        /// same state after loading.
        /// </summary>
        private void LightningChartUltimate_Initialized(object sender, EventArgs e)
        {
            //All gui routines are initialized.
            m_guiCreationMode = GuiCreationMode.Ready;
        }

        #region GetManipulatorPoints
        /// <summary>
        /// Collects the current manipulators from the started event and converts each touch point,
        /// taken relative to this control, with ConvertTouchPointToFixedWPFSize into float points.
        /// The foreach casts every manipulator to TouchDevice, so the manipulators are expected to
        /// be touch devices.
        /// </summary>
        PointFloat[] GetManipulatorPoints(ManipulationStartedEventArgs eParameters)
        {
            IEnumerator<IManipulator> myEnumerator = eParameters.Manipulators.GetEnumerator();
            List<IManipulator> listManipulators = new List<IManipulator>(2);
            myEnumerator.Reset();
            while (myEnumerator.MoveNext())
            {
                listManipulators.Add(myEnumerator.Current);
            }

            //
            List<PointFloat> pointsManipulators = new List<PointFloat>(2);
            // With no manipulators, the result is an empty array. One finger gives a one-element
            // array.
            if (0 < listManipulators.Count) //got changed to 0, since may be case if zooming with only one finger...
            {
                foreach (TouchDevice td in listManipulators)
                {
                    TouchPoint tp = td.GetTouchPoint(this);
                    PointDouble pd = ConvertTouchPointToFixedWPFSize(tp);
                    pointsManipulators.Add(new PointFloat((float)pd.X, (float)pd.Y));
                }
            }
            return pointsManipulators.ToArray();
        }
        #endregion

        #region GetManipulatorPoints
        /// <summary>
        /// Delta-event counterpart of the overload above, with the same conversion and the same
        /// empty-array result when there are no manipulators.
        /// </summary>
        PointFloat[] GetManipulatorPoints(ManipulationDeltaEventArgs eParameters)
        {
            IEnumerator<IManipulator> myEnumerator = eParameters.Manipulators.GetEnumerator();
            List<IManipulator> listManipulators = new List<IManipulator>(2);
            myEnumerator.Reset();
            while (myEnumerator.MoveNext())
            {
                listManipulators.Add(myEnumerator.Current);
            }

            //
            List<PointFloat> pointsManipulators = new List<PointFloat>(2);
            if (0 < listManipulators.Count) //got changed to 0, since may be case if zooming with only one finger...
            {
                foreach (TouchDevice td in listManipulators)
                {
                    TouchPoint tp = td.GetTouchPoint(this);
                    PointDouble pd = ConvertTouchPointToFixedWPFSize(tp);
                    pointsManipulators.Add(new PointFloat((float)pd.X, (float)pd.Y));
                }
            }
            return pointsManipulators.ToArray();
        }
        #endregion

        /// <summary>
        /// Returns the angle in degrees of the line from the first to the second finger, or NaN for
        /// fewer than two fingers. It also writes the converted positions of up to two fingers into
        /// TOUCH_POINTS_DOUBLE, which OnManipulationDelta reads right after this call. With one
        /// finger, only element 0 is refreshed and element 1 keeps its earlier value.
        /// </summary>
        private double GetRotationAngle(ManipulationDeltaEventArgs eParameters)
        {
            IEnumerator<IManipulator> myEnumerator = eParameters.Manipulators.GetEnumerator();
            List<IManipulator> listManipulators = new List<IManipulator>(2);
            myEnumerator.Reset();
            while (myEnumerator.MoveNext())
            {
                listManipulators.Add(myEnumerator.Current);
            }

            //
            double dRotation = Double.NaN;
            int iManipulators = listManipulators.Count;
            if (0 < iManipulators)
            {
                if (2 <= iManipulators)
                {
                    // Three or more fingers are cut to the first two, so only indices 0 and 1 of
                    // TOUCH_POINTS_DOUBLE are written.
                    iManipulators = 2; //To avoid out of array index errors, if 3 or more fingers are used. Do not count third finger at all, there is no point rotation for three fingers.
                }
                for (int i = 0; i < iManipulators; i++)
                {
                    TouchDevice td = (TouchDevice)(listManipulators[i]);
                    TouchPoint tp = td.GetTouchPoint(this);
                    PointDouble pd = ConvertTouchPointToFixedWPFSize(tp);
                    //
                    TOUCH_POINTS_DOUBLE[i].X = (float)pd.X;
                    TOUCH_POINTS_DOUBLE[i].Y = (float)pd.Y;
                }
                if (2 == iManipulators)
                {
                    // The angle is computed only with exactly two points written in this call, so
                    // stale data in element 1 never produces an angle.
                    dRotation = MathRoutines.RadiansAsDegrees(MathRoutines.CalcAngleOfLineVectorDouble(TOUCH_POINTS_DOUBLE[0], TOUCH_POINTS_DOUBLE[1]));
                }
            }

            //
            return dRotation;
        }
        
		//OnManipulationStart
		protected override void OnManipulationStarting(ManipulationStartingEventArgs e)
		{	
			// Using the chart as the container makes manipulation deltas and ManipulationOrigin
			// relative to the chart itself.
			e.ManipulationContainer = this;
			base.OnManipulationStarting(e);			
		}

        //OnManipulationStart
        protected override void OnManipulationStarted(ManipulationStartedEventArgs e)
        {
            base.OnManipulationStarted(e);

            // Per-gesture flags are reset here. m_bMouseInteractionIsNew makes the first 3D, polar
            // or Smith pan issue a start call. m_bMultiTouchManipulationBeginning makes the first
            // polar or Smith pinch record a baseline distance. With m_bManipulationDeltaUsed
            // false, completion and inertia are cancelled unless a delta actually interacts.
            m_bMouseInteractionIsNew = true;
            m_bMultiTouchManipulationBeginning = true;
            m_fMultiTouchInitialDistance = 0;
            m_fInitialGestureZoomScale = 1;
            m_bManipulationDeltaUsed = false;
            m_bInertiaUsed = false;
            //
            m_stopwatchZoom.Restart();
            // Scale starts at 1, the identity for the multiplying in OnManipulationDelta, and
            // translation starts at 0.
            m_vecZoomScale.X = 1;
            m_vecZoomScale.Y = 1;
            m_vecTranslation.X = 0;
            m_vecTranslation.Y = 0;
            //
            PointFloat[] pointsManipulators = GetManipulatorPoints(e);
            // Makes the first two-finger delta capture fresh baselines in TOUCH_POINTS and
            // TOUCH_POINTS_DOUBLE_TRACK.
            m_bTouchTrackingStarted = false;

            //
            if (m_chartType == ActiveView.ViewXY)
            {
                //null m_annotationMouseMove if not null.
                m_viewXY.NullAnnotationMouseMove();
                // The two-finger zoom finds its axes and start touches afresh.
                m_viewXY.EndMultiTouchZooming();
            }
        }

        /// <summary>
        /// Sets the manipulation origin to the average of all points passed, with each coordinate
        /// truncated to int. For example, (10,20) and (30,41) give an origin of (20,30), because
        /// 30.5 truncates to 30.
        /// </summary>
        private void ConditionManipulationPoints(PointFloat[] arrPoints)
        {
            float fAverageX = 0;
            float fAverageY = 0;
            for (int i = 0; i < arrPoints.Length; i++)
            {
                fAverageX += arrPoints[i].X;
                fAverageY += arrPoints[i].Y;
            }

            //
            m_iMultiTouchManipulationOriginX = (int)(fAverageX / arrPoints.Length);
            m_iMultiTouchManipulationOriginY = (int)(fAverageY / arrPoints.Length);
        }
        
        // OnManipulationCompleted
        protected override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            //Reset wheel as no interaction state.
            ResetMouseWheelState();

            //
            if (!m_bManipulationDeltaUsed)
            {
                // A gesture whose deltas never reached the interaction code is cancelled instead
                // of being passed to the base class.
                e.Cancel();
            }
            else
            {
                base.OnManipulationCompleted(e);
            }

            //
            InvokeMouseInteractionEvent(this, this, 0, "");
        }
        
        #region OnManipulationInertiaStarting
        /// <summary>
        /// Sets up inertia only for gestures that actually zoomed or panned. Translation and
        /// rotation keep their lift-off velocities and share one deceleration constant. Expansion
        /// gets zero velocity, so a pinch stops growing once the fingers lift.
        /// </summary>
        void OnManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            if (!m_bManipulationDeltaUsed)
            {
                // Cancels inertia for a gesture that never interacted, so no inertial deltas
                // follow it.
                e.Cancel();
                return;
            }

            // Translation inertia carries the linear velocity at lift-off and slows at the shared
            // deceleration constant.
            e.TranslationBehavior = new InertiaTranslationBehavior()
            {
                InitialVelocity = e.InitialVelocities.LinearVelocity,
                DesiredDeceleration = Globals.LCU_LCU_MULTITOUCH_INERTIA_DESIRED_DECELERATION
            };

            // Rotation inertia carries the angular velocity at lift-off and uses the same
            // deceleration.
            e.RotationBehavior = new InertiaRotationBehavior()
            {
                InitialVelocity = e.InitialVelocities.AngularVelocity,
                DesiredDeceleration = Globals.LCU_LCU_MULTITOUCH_INERTIA_DESIRED_DECELERATION
            };

            //
            e.ExpansionBehavior = new InertiaExpansionBehavior()
            {
                InitialRadius = 1,
                InitialVelocity = new Vector(0, 0), //Do not use scaling inertia.
                DesiredDeceleration = 0,
                DesiredExpansion = new Vector(0, 0)
            };

            //
            m_bInertiaUsed = true;
        }
        #endregion

        // OnManipulationDelta
        protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            //Arbitrary control in case DLL is being compiled in unsupported environments or with future WPF changes.
            if (e == null || e.DeltaManipulation == null || e.Device == null || e.Manipulators == null)
            {
                // A delta with missing parts is only reported as information and then passed to
                // the base class, with no chart change.
                HandleError(MessageSeverity.Information, MessageType.InvalidPropertySetting, Globals.LCU_NAME, Globals.LCU_WPF_DLL_CONFIGURATION_INVALID, null, false, null);
                base.OnManipulationDelta(e);
                return;
            }

            //
            int iManipulators = 0;
            // Counts the manipulators by enumeration, since the count drives both the clamp below
            // and the one-finger early exit.
            foreach (IManipulator cManipulator in e.Manipulators)
            {
                iManipulators++;
            }
            // Three or more fingers are reported as information and then treated as two, matching
            // GetRotationAngle, which also reads only two.
            if (2 < iManipulators)
            {
                HandleError(MessageSeverity.Information, MessageType.InvalidPropertySetting, Globals.LCU_NAME, Globals.LCU_WPF_DLL_MULTITOUCH_FINGERS_NOT_CONTROLLABLE, null, false, null);
                iManipulators = 2;
            }

            //
            if (iManipulators < 2 && !m_bInertiaUsed && !m_bManipulationDeltaUsed)
            {
                //One finger panning is done using MouseDown and MouseMove commands - just skip this as some
                //control actions may get hogged in here (WPF issue - 'Manipulating' mouse action state.).
                if (m_bManipulationDeltaUsed)
                {
                    ResetMouseWheelState();
                }
                else if (!e.IsInertial)
                {
                    // A non-inertial one-finger delta before any multi-touch interaction is
                    // cancelled, so single-finger panning stays with the mouse event handlers.
                    e.Cancel();
                }
                base.OnManipulationDelta(e);
                return;
            }

            //Interaction operations applied only on completion.
            m_vecZoomScale.X *= e.DeltaManipulation.Scale.X;
            m_vecZoomScale.Y *= e.DeltaManipulation.Scale.Y;
            if (this.FlowDirection == System.Windows.FlowDirection.LeftToRight)
            {
                m_vecTranslation.X += e.DeltaManipulation.Translation.X * m_fXDeviceIndependentScale;
            }
            else
            {
                m_vecTranslation.X -= e.DeltaManipulation.Translation.X * m_fXDeviceIndependentScale;
            }
            m_vecTranslation.Y += e.DeltaManipulation.Translation.Y * m_fYDeviceIndependentScale;
            // Deltas arriving within 20 ms of the last stopwatch restart only add to the
            // accumulators. That restart happens at gesture start and after each interaction.
            if (m_stopwatchZoom.ElapsedMilliseconds < 20)
            {
                base.OnManipulationDelta(e);
                return;
            }

            #region Make interaction
            // Only supports finger ids.
            m_bManipulationDeltaUsed = true;

            //Save
            int iPersistentUpdateCount = m_iEvents;

            //
            bool bInteracted = false; //If zoom or pan actions made.
            // This call also refreshes TOUCH_POINTS_DOUBLE with the current finger positions that
            // every step below uses.
            double dRotation = GetRotationAngle(e);
            if (Double.IsNaN(dRotation))
            {
                //Single touch rotation (not supported by WPF). Use previous touch points.
                TOUCH_POINTS[0] = TOUCH_POINTS_DOUBLE[0];
                TOUCH_POINTS[1] = TOUCH_POINTS_DOUBLE[1];
                //
                base.OnManipulationDelta(e);
                return;
            }
            else
            {
                if (!m_bTouchTrackingStarted)
                {
                    // On the first two-finger delta, all point arrays share one baseline, panning
                    // is marked new, and the origin is set to the fingers' average.
                    m_bTouchTrackingStarted = true;
                    m_bMultiTouchPanIsNew = true;
                    TOUCH_POINTS[0] = TOUCH_POINTS_DOUBLE[0];
                    TOUCH_POINTS[1] = TOUCH_POINTS_DOUBLE[1];
                    TOUCH_POINTS_DOUBLE_TRACK[0] = TOUCH_POINTS_DOUBLE[0];
                    TOUCH_POINTS_DOUBLE_TRACK[1] = TOUCH_POINTS_DOUBLE[1];
                    ConditionManipulationPoints(TOUCH_POINTS_DOUBLE);
                }
            }

            // The default sensitivity of 2 is kept for views not listed here, such as the polar
            // and Smith views.
            double dMultiTouchSensitivity = 2;
            if (m_chartType == ActiveView.ViewXY)
            {
                dMultiTouchSensitivity = m_viewXY.m_zoomPanOptions.m_dMultiTouchSensitivity;
            }
            else if (m_chartType == ActiveView.View3D)
            {
                dMultiTouchSensitivity = m_view3D.m_zoomPanOptions.m_dMultiTouchSensitivity;
            }
            else if (m_chartType == ActiveView.ViewPie3D)
            {
                dMultiTouchSensitivity = m_viewPie3D.m_zoomPanOptions.m_dMultiTouchSensitivity;
            }
            // Sums how far each finger has moved since the TOUCH_POINTS baseline. If finger 0
            // moved 3 and finger 1 moved 4, the sum is 7. With a base distance of 5 and a
            // sensitivity of 2, the threshold is 10, so the delta is skipped. Because the baseline
            // is not updated on that path, small moves add up until the threshold is passed.
            float fDistance = MathRoutines.DistanceOfPoints(TOUCH_POINTS_DOUBLE[0], TOUCH_POINTS[0]) + MathRoutines.DistanceOfPoints(TOUCH_POINTS_DOUBLE[1], TOUCH_POINTS[1]);
            if (fDistance < m_fMultiTouchGestureBaseDistance * dMultiTouchSensitivity)
            {
                //Do not make connection without action.
                base.OnManipulationDelta(e);
                return;
            }

            // Gives the average finger displacement, with X taken as old minus new and Y as new
            // minus old. If both fingers move 10 right and 6 down, fTranslateX is -10 and
            // fTranslateY is 6.
            float fTranslateX = ((TOUCH_POINTS[0].X - TOUCH_POINTS_DOUBLE[0].X) + (TOUCH_POINTS[1].X - TOUCH_POINTS_DOUBLE[1].X))/2.0f;
            float fTranslateY = ((TOUCH_POINTS_DOUBLE[0].Y - TOUCH_POINTS[0].Y) + (TOUCH_POINTS_DOUBLE[1].Y - TOUCH_POINTS[1].Y))/2.0f;
            // The baseline moves to the current points only after the threshold has been passed.
            TOUCH_POINTS[0] = TOUCH_POINTS_DOUBLE[0];
            TOUCH_POINTS[1] = TOUCH_POINTS_DOUBLE[1];
            
            // The midpoint between the two fingers is the pointer position passed to the XY
            // Translate call.
            m_nMultiTouchPointer_X = (TOUCH_POINTS[0].X + TOUCH_POINTS[1].X) / 2.0f;
            m_nMultiTouchPointer_Y = (TOUCH_POINTS[0].Y + TOUCH_POINTS[1].Y) / 2.0f;
            // Both permissions start false, so a view type not listed below gets neither zoom nor
            // pan.
            bool bZoomingAllowed = false;
            bool bPanningAllowed = false;
            //
            if (m_chartType == ActiveView.ViewXY)
            {
                // With no XY view or options, the delta is passed to the base class unused.
                if (m_viewXY == null || m_viewXY.m_zoomPanOptions == null)
                {
                    base.OnManipulationDelta(e);
                    return;
                }
                Views.ViewXY.ZoomPanOptions zpo = m_viewXY.ZoomPanOptions;
                bZoomingAllowed = zpo.m_bMultiTouchZoomEnabled;
                bPanningAllowed = zpo.m_bMultiTouchPanEnabled;
            }
            else if (m_chartType == ActiveView.View3D)
            {
                if (m_view3D == null || m_view3D.m_zoomPanOptions == null)
                {
                    base.OnManipulationDelta(e);
                    return;
                }
                Views.View3D.ZoomPanOptions3D zpo = m_view3D.m_zoomPanOptions;
                bZoomingAllowed = zpo.m_bMultiTouchZoomEnabled;
                bPanningAllowed = zpo.m_bMultiTouchPanEnabled;
            }
            else if (m_chartType == ActiveView.ViewPie3D)
            {
                if (m_viewPie3D == null || m_viewPie3D.m_zoomPanOptions == null)
                {
                    base.OnManipulationDelta(e);
                    return;
                }
                Views.ViewPie3D.ZoomPanOptionsPie3D zpo = m_viewPie3D.m_zoomPanOptions;
                bZoomingAllowed = zpo.m_bMultiTouchZoomEnabled;
                bPanningAllowed = zpo.m_bMultiTouchPanEnabled;
            }
            else if(m_chartType == ActiveView.ViewPolar || m_chartType == ActiveView.ViewSmith)
            {
                bZoomingAllowed = true;
                bPanningAllowed = true;
            }

            //
            uint iAnnotationButtonState = 0;
            if (bZoomingAllowed)
            {
                // The counter is changed under the same lock used when it is restored at the end
                // of the interaction.
                lock (m_syncObjectMouseActions)
                {
                    m_iEvents++;
                }

                //
                double dAbsoluteZoomMagnitude = m_vecZoomScale.X * m_vecZoomScale.Y;
                if (m_chartType == ActiveView.ViewXY)
                {
                    // XY zoom needs two fingers, and it passes both current points and the finger
                    // angle to the view.
                    if (1 < iManipulators)
                    {
                        // With panning disabled, zoom happens only when the fingers move in
                        // opposite directions on both X and Y compared with their tracked
                        // positions, as in a pinch. Moving finger 0 left and up while finger 1
                        // moves right and down zooms; dragging both the same way does not.
                        if (!bPanningAllowed)
                        {
                            int iSignX1 = Math.Sign(TOUCH_POINTS_DOUBLE[0].X - TOUCH_POINTS_DOUBLE_TRACK[0].X); //Current to tracking
                            int iSignX2 = Math.Sign(TOUCH_POINTS_DOUBLE[1].X - TOUCH_POINTS_DOUBLE_TRACK[1].X);
                            int iSignY1 = Math.Sign(TOUCH_POINTS_DOUBLE[0].Y - TOUCH_POINTS_DOUBLE_TRACK[0].Y);
                            int iSignY2 = Math.Sign(TOUCH_POINTS_DOUBLE[1].Y - TOUCH_POINTS_DOUBLE_TRACK[1].Y);
                            if (iSignX1 != iSignX2 && iSignY1 != iSignY2) //Do not allow zooming in X if scrolling up and down in Y and in X
                            {
                                m_viewXY.ZoomViewMultiTouch(TOUCH_POINTS_DOUBLE[0], TOUCH_POINTS_DOUBLE[1], dRotation);
                                // Whether the view actually changed is taken from the view's own
                                // flag.
                                bInteracted = m_viewXY.m_bInteractionDone;
                            }
                        }
                        else
                        {
                            m_viewXY.ZoomViewMultiTouch(TOUCH_POINTS_DOUBLE[0], TOUCH_POINTS_DOUBLE[1], dRotation);
                            bInteracted = m_viewXY.m_bInteractionDone;
                        }

                        //Save.
                        TOUCH_POINTS_DOUBLE_TRACK[0] = TOUCH_POINTS_DOUBLE[0];
                        TOUCH_POINTS_DOUBLE_TRACK[1] = TOUCH_POINTS_DOUBLE[1];
                        //
                        bPanningAllowed = bPanningAllowed && m_viewXY.m_annotationTemp == null && m_viewXY.m_titleTemp == null;
                        //
                        m_viewXY.RestoreLinkagesBetweenAxisDefaults();
                    }
                }
                else if (m_chartType == ActiveView.View3D)
                {
                    // The 3D view zooms in or out by the damped factor in the direction chosen
                    // from the accumulated scale.
                    m_view3D.ZoomViewMultiTouch(Math.Pow(m_view3D.m_zoomPanOptions.m_dZoomFactor, 0.7), dAbsoluteZoomMagnitude < 1 ? -1 : 1);
                }
                else if (m_chartType == ActiveView.ViewPie3D)
                {
                    // The pie view uses the same damped factor and direction rule as the 3D view.
                    m_viewPie3D.ZoomViewMultiTouch(Math.Pow(m_viewPie3D.m_zoomPanOptions.m_dZoomFactor, 0.7), dAbsoluteZoomMagnitude < 1 ? -1 : 1);
                }
                else if (m_chartType == ActiveView.ViewPolar || m_chartType == ActiveView.ViewSmith)
                {
                    // The polar and Smith views share this pinch logic through their common base
                    // type.
                    Views.ViewRound.ViewRoundBase vrb = (m_chartType == ActiveView.ViewPolar) ? m_viewPolar : m_viewSmith;
                    //Multitouch zooming
                    float fZoomFactor = float.NaN;
                    PointInt ziPoint = new PointInt();
                    if (1 < iManipulators)
                    {
                        TOUCH_POINTS_DOUBLE_TRACK[0] = TOUCH_POINTS_DOUBLE[0];
                        TOUCH_POINTS_DOUBLE_TRACK[1] = TOUCH_POINTS_DOUBLE[1];
                        // The first polar or Smith pinch records the finger distance and the
                        // view's zoom scale as a baseline. Later deltas scale relative to it: a
                        // baseline of 100 px at scale 1.0 with fingers now 150 px apart gives 1.5.
                        // Changes of 2 px or less are ignored, and the zoom centres on the finger
                        // midpoint.
                        if (m_bMultiTouchManipulationBeginning)
                        {
                            m_bMultiTouchManipulationBeginning = false;
                            m_fMultiTouchInitialDistance = (float)Math.Sqrt(TOUCH_POINTS_DOUBLE_TRACK[0].DistanceSquareTo(TOUCH_POINTS_DOUBLE_TRACK[1]));
                            m_fInitialGestureZoomScale = vrb.m_fZoomScale;
                        }
                        else
                        {                           
                            float fDistance2 = (float)Math.Sqrt(TOUCH_POINTS_DOUBLE_TRACK[0].DistanceSquareTo(TOUCH_POINTS_DOUBLE_TRACK[1]));
                            if (Math.Abs(fDistance2 - m_fMultiTouchInitialDistance) > 2)
                            {
                                ziPoint = new PointInt(((int)((TOUCH_POINTS_DOUBLE[0].X + TOUCH_POINTS_DOUBLE[1].X) / 2)), ((int)((TOUCH_POINTS_DOUBLE[0].Y + TOUCH_POINTS_DOUBLE[1].Y) / 2)));
                                fZoomFactor = (fDistance2 / m_fMultiTouchInitialDistance * m_fInitialGestureZoomScale);
                            } 
                        }
                    }
                    // Zoom is applied only when a factor was computed, and the view is marked as
                    // being in gesture zoom-pan state.
                    if (!Single.IsNaN(fZoomFactor) && vrb != null)
                    {
                        vrb.MultiTouchZoom(ziPoint,fZoomFactor);
                        vrb.ZoomPanState = Views.View2D.ZoomPanType.Gesture;
                    }
                }
                // Zoom counts as an interaction even if nothing moved, so the accumulators are
                // reset and the view redrawn below.
                bInteracted = true; //Zoom is always interaction, even if still.
            }

            //
            if (bPanningAllowed)
            {
                // Panning runs only for a nonzero averaged translation from this delta.
                if (fTranslateX != 0.0f || fTranslateY != 0.0f)
                {
                    if (m_chartType == ActiveView.ViewXY)
                    {
                        //Zoom emulation to pan are.
                        if (!bInteracted)
                        {
                            lock (m_syncObjectMouseActions)
                            {
                                m_iEvents++;
                            }
                            bInteracted = true;
                        }
                        if (m_viewXY.m_zoomPanOptions.m_bMultiTouchPanEnabled)
                        {
                            List<Axes.AxisX> lAxesXModified = new List<Axes.AxisX>(1);
                            List<Axes.AxisY> lAxesYModified = new List<Axes.AxisY>(1);
                            // The first pan of a gesture starts panning at the average finger
                            // position and clears the accumulated translation. Later deltas
                            // continue that pan.
                            if (m_bMultiTouchPanIsNew)
                            {
                                m_bMultiTouchPanIsNew = false;
                                float fAverageX = 0;
                                float fAverageY = 0;
                                for (int i = 0; i < iManipulators; i++)
                                {
                                    fAverageX += TOUCH_POINTS_DOUBLE[i].X;
                                    fAverageY += TOUCH_POINTS_DOUBLE[i].Y;
                                }
                                m_iMultiTouchManipulationOriginX = (int)(fAverageX / iManipulators);
                                m_iMultiTouchManipulationOriginY = (int)(fAverageY / iManipulators);
                                m_viewXY.PanningInProgress(lAxesXModified, lAxesYModified, true, m_iMultiTouchManipulationOriginX, m_iMultiTouchManipulationOriginY);
                                m_vecTranslation.X = 0;
                                m_vecTranslation.Y = 0;
                            }
                            else
                            {
                                m_viewXY.PanningInProgress(lAxesXModified, lAxesYModified, false, 0, 0);
                            }
                            //
                            if (fTranslateX != 0.0f || fTranslateY != 0.0f)
                            {
                                // Passes the midpoint and this delta's translation, both truncated
                                // to int; for example, -10.7 becomes -10.
                                m_viewXY.Translate((int)m_nMultiTouchPointer_X, (int)m_nMultiTouchPointer_Y, (int)fTranslateX, (int)fTranslateY, false, lAxesXModified, lAxesYModified);
                            }
                        }
                    }
                    else if (m_chartType == ActiveView.View3D || m_chartType == ActiveView.ViewPie3D)
                    {
                        //Get mouse position for Mouse down handling (MouseAction._MouseDown()) >>
                        bool bTouchPointsFound = true;
                        // The 3D and pie views reuse the mouse pan handlers. The pointer position
                        // is the average of all touch points, and with no manipulators it falls
                        // back to ManipulationOrigin.
                        IEnumerator<IManipulator> myEnumerator = e.Manipulators.GetEnumerator();
                        List<IManipulator> listManipulators = new List<IManipulator>(2);
                        myEnumerator.Reset();
                        while (myEnumerator.MoveNext())
                        {
                            listManipulators.Add(myEnumerator.Current);
                        }
                        PointInt pointMouseLocation;
                        if (0 < listManipulators.Count)
                        {
                            double dAverageX = 0;
                            double dAverageY = 0;
                            double dPoints = 0;
                            foreach (TouchDevice td in listManipulators)
                            {
                                TouchPoint tp = td.GetTouchPoint(this);
                                PointDouble pd = ConvertTouchPointToFixedWPFSize(tp);
                                dAverageX += pd.X;
                                dAverageY += pd.Y;
                                dPoints++;
                            }
                            pointMouseLocation = new PointInt((int)(dAverageX / dPoints), (int)(dAverageY / dPoints));
                            // With fewer than two touch points, the first mouse down is still sent
                            // but later mouse moves are not.
                            if (dPoints < 2)
                            {
                                bTouchPointsFound = false;
                            }
                        }
                        else
                        {
                            pointMouseLocation = new PointInt((int)e.ManipulationOrigin.X, (int)e.ManipulationOrigin.Y);
                        }
                        //Got currect mouse position <<

                        //
                        if (!bInteracted)
                        {
                            lock (m_syncObjectMouseActions)
                            {
                                m_iEvents++;
                            }
                            bInteracted = true;
                        }

                        //
                        if (m_bMouseInteractionIsNew)
                        {
                            // The first pan of the gesture emulates a mouse down with the Pan
                            // action, and later deltas emulate mouse moves.
                            m_MouseActions.HandleMouseDown3D(pointMouseLocation.X, pointMouseLocation.Y, MouseButtonAction3D.Pan);
                            m_bMouseInteractionIsNew = false;
                        }
                        else if (bTouchPointsFound)
                        {
                            m_MouseActions.HandleMouseMove3D(pointMouseLocation.X, pointMouseLocation.Y);
                        }
                    }
                    else if (m_chartType == ActiveView.ViewPolar)
                    {
                        if (!bInteracted)
                        {
                            lock (m_syncObjectMouseActions)
                            {
                                m_iEvents++;
                            }
                            bInteracted = true;
                        }
                        // Polar pan starts once at the midpoint of the tracked fingers. Its
                        // translation is the accumulated m_vecTranslation, which is not reset for
                        // polar or Smith views, so it keeps growing from the gesture start.
                        if (m_bMouseInteractionIsNew)
                        {
                            //Emulate mouse down with two finger coordinates. Using average point.
                            m_viewPolar.MultiTouchStart((((TOUCH_POINTS_DOUBLE_TRACK[0].X + TOUCH_POINTS_DOUBLE_TRACK[1].X)/2f)), (((TOUCH_POINTS_DOUBLE_TRACK[0].Y + TOUCH_POINTS_DOUBLE_TRACK[1].Y)/2f)));
                            //
                            m_bMouseInteractionIsNew = false;
                        }
                        //
                        m_viewPolar.MultiTouchTranslate((float)m_vecTranslation.X, (float)m_vecTranslation.Y);
                    }
                    else if (m_chartType == ActiveView.ViewSmith)
                    {
                        if (!bInteracted)
                        {
                            lock (m_syncObjectMouseActions)
                            {
                                m_iEvents++;
                            }
                            bInteracted = true;
                        }
                        // The Smith view follows the same start-then-translate pattern as the
                        // polar view, with the same accumulated translation.
                        if (m_bMouseInteractionIsNew)
                        {
                            //Emulate mouse down with two finger coordinates. Using average point.
                            m_viewSmith.MultiTouchStart((((TOUCH_POINTS_DOUBLE_TRACK[0].X + TOUCH_POINTS_DOUBLE_TRACK[1].X) / 2f)), (((TOUCH_POINTS_DOUBLE_TRACK[0].Y + TOUCH_POINTS_DOUBLE_TRACK[1].Y) / 2f)));
                            //
                            m_bMouseInteractionIsNew = false;
                        }
                        //
                        m_viewSmith.MultiTouchTranslate((float)m_vecTranslation.X, (float)m_vecTranslation.Y);
                    }
                }
            }
            // After an interaction, the interaction event is raised, the event counter restored,
            // the zoom accumulators reset, the control invalidated, and the 20 ms throttle
            // restarted.
            if (bInteracted)
            {
                InvokeMouseInteractionEvent(this, this, iAnnotationButtonState, "");
                lock (m_syncObjectMouseActions)
                {
                    // Restoring the saved count lets InvokeRender issue requests again. The
                    // explicit invalidate below covers the render requests ignored during the
                    // interaction.
                    m_iEvents = iPersistentUpdateCount;
                }

                //
                m_vecZoomScale.X = 1;
                m_vecZoomScale.Y = 1;
                // Polar and Smith views keep their translation, because their MultiTouchTranslate
                // receives the total since the gesture start.
                if (m_chartType != ActiveView.ViewPolar && m_chartType != ActiveView.ViewSmith)
                {
                    m_vecTranslation.X = 0;
                    m_vecTranslation.Y = 0;
                }
                //
                this.InvalidateVisual();
                // Restarting here makes the next interaction wait at least 20 ms, while deltas
                // keep adding to the accumulators.
                m_stopwatchZoom.Restart();
            }
            #endregion

            //
            base.OnManipulationDelta(e);
        }

        #region AddWPFNotificationHook
        /// <summary>
        /// Attaches WPFSourceHook to the window source of Handle. When Handle is zero, it returns
        /// without a hook, and the next call retries. Once a hook exists, later calls do nothing.
        /// </summary>
        private void AddWPFNotificationHook()
        {
            //WPF notifications >>
            if (m_hwndSourceDispose == null)
            {
                if (Handle != System.IntPtr.Zero)
                {
                    m_hwndSourceDispose = HwndSource.FromHwnd(Handle);
                }
                else
                {
                    m_hwndSourceDispose = null;
                    return;
                }
            }

            // Prevents a second hook from being added when the control loads again.
            if (m_hwndSourceHook != null)
            {
                return;
            }
            m_hwndSourceHook = new HwndSourceHook(WPFSourceHook);
            m_hwndSourceDispose.AddHook(m_hwndSourceHook);
        }
        #endregion

        #region WPFSourceHook
        /// <summary>
        /// Watches for end-session messages. On a query-end-session, it passes the arguments and
        /// handled on to OnWPFSystemQueryShutDown. On end-session, it recreates the engines and
        /// repaints. It always returns zero and never sets handled itself.
        /// </summary>
        IntPtr WPFSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == Globals.WM_WPF_WINDOWS_QUERY_END_SESSION)
            {
                OnWPFSystemQueryShutDown(hwnd, wParam, lParam, ref handled);
            }
            else if (msg == Globals.WM_WPF_WINDOWS_END_SESSION)
            {
                CreateEngines();
                FullRepaint();
            }
            return IntPtr.Zero;
        }
        #endregion

        #region CaptureToBitmap
        /// <summary>
        /// Capture the chart into a bitmap frame.
        /// </summary>
        /// <param name="aaOptions">Anti-alias options, or null.</param>
        /// <returns>Captured bitmap, or null if there is no rendering device.</returns>
        public System.Windows.Media.Imaging.BitmapFrame CaptureToBitmap(BitmapAntialiasOptions aaOptions = null)
        {
            // Capture needs a device, and without one the method returns null.
            if (m_rd != null)
            {
                // The three fields are copied into the rendering definitions' options type. With
                // null options, null is passed straight to the device capture.
                if (aaOptions != null)
                {
                    Arction.RenderingDefinitions.BitmapAntialiasOptions options = new Arction.RenderingDefinitions.BitmapAntialiasOptions();
                    options.ActualPixelWeight = aaOptions.ActualPixelWeight;
                    options.BlurRadius = aaOptions.BlurRadius;
                    options.ResolutionDivider = aaOptions.ResolutionDivider;
                    // The device's capture goes through BitmapDataWinForms.GetImage and is then
                    // converted to a WPF bitmap frame.
                    return ConversionRoutines.ToWPFImage(Arction.RenderingEngine.BitmapDataWinForms.GetImage(m_rd.CaptureToBitmap(options)));
                }
                return ConversionRoutines.ToWPFImage(Arction.RenderingEngine.BitmapDataWinForms.GetImage(m_rd.CaptureToBitmap(null)));
            }
            return null;
        }
        #endregion
                     
        #region OnRender
        /// <summary>
        /// OnRender is the place, used for overall content management
        /// </summary>
        /// <param name="drawingContext">drawingContext</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The base class render runs first, before any checks below.
            base.OnRender(drawingContext);

            //Mode check.
            CheckOverrideExpiration();

            //valid rendering device or no errors?
            if (m_rd == null || m_rd.IsValidDevice() == false)
            {
                // With a missing or invalid device, a repaint is requested, but only after
                // loading. The pending flag is cleared either way so InvokeRender can ask again.
                if (m_bControlLoaded)
                {
                    //Report event that indicates repaint request now!
                    OnForceRepaint();
                }
                m_bRenderingRequestIsPending = false;
                return;
            }

            //Render image.
            if (m_rd.IsReadyForDrawing())
            {
                // The device renders only when it has no rendered image yet. An existing image is
                // not re-rendered here.
                if (m_rd.HasRenderedImage == false)
                {
                    RenderImage();
                }
            }
            else
            {
                // A device that is not ready for drawing triggers a repaint request, but only once
                // the control has loaded.
                if (m_bControlLoaded)
                {
                    //Report event that indicates repaint request now!
                    OnForceRepaint();
                }
            }

            //Eliminate resetting.
            m_bRenderingRequestIsPending = false;
        }
        #endregion

        //Should invoke render in this context!
        internal void InvokeRender()
        {
            // Requests a WPF render only when no interaction is raising m_iEvents and no request
            // is pending. OnRender clears the pending flag, so many calls between two renders
            // cause just one InvalidateVisual.
            if (m_iEvents == 0 && !m_bRenderingRequestIsPending)
            {
                m_bRenderingRequestIsPending = true;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// Requests a full repaint through InvokeFullrepaint, which is not bound by the m_iEvents
        /// and pending-flag checks in InvokeRender.
        /// </summary>
        void ForceFullRepaint()
        {
            //Force re-rendering to occur in any case
            InvokeFullrepaint();
        }

        /// <summary>
        /// Starts the configuration watchdog if one exists. ControlLoadedWPF stops it once loading
        /// proceeds during initialization.
        /// </summary>
        private void StartWatchDog()
        {
            if (m_watchDogConfigureControl != null)
            {
                m_watchDogConfigureControl.Start();
            }
        }
    }
}
