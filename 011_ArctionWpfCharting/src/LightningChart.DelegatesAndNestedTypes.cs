using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Threading;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngine11;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Windows;
using Arction.Licensing;
using System.Text.RegularExpressions;
using System.ComponentModel;
using Arction.RenderingEngine9;
using System.Windows.Interop;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region Delegates

        /// <summary>
        /// Delegate for DPI changed event.
        /// </summary>
        /// <param name="chart"></param>
        /// <param name="dpix"></param>
        /// <param name="dpiy"></param>
        /// <param name="allowWindowResize">Allow window resize when DPI may change a lot.</param>
        [Description("Delegate for DPI changed event.")]
        public delegate void DPIChangedHandler(LightningChart chart, float dpix, float dpiy, ref bool allowWindowResize);

        /// <summary>
        /// Delegate for ChartError event.
        /// </summary>
        [Description("Delegate for ChartError event.")]
        public delegate void RenderingEngineChangedHandler(RendererDeviceType rendererDevice, RenderDeviceInfo info, LightningChart chart, DateTime timeStamp);

        #region AfterRenderingEventHandler

        /// <summary>
        /// The delegate to use for handlers that receive the AfterRendering event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the AfterRendering event.")]
        public delegate void AfterRenderingEventHandler(object sender, AfterRenderingEventArgs e);

        #endregion

        #region BeforeRenderingEventHandler

        /// <summary>
        /// The delegate to use for handlers that receive the BeforeRendering event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the BeforeRendering event.")]
        public delegate void BeforeRenderingEventHandler(object sender, BeforeRenderingEventArgs e);

        #endregion

        #region CaptureEventHandler

        /// <summary>
        /// The delegate to use for handlers that receive the Capture event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the Capture event.")]
        public delegate void CaptureEventHandler(object sender, CaptureEventArgs e);

        #endregion

        public delegate void TotalChartCountChangedEventHandler(object sender, TotalChartCountChangedEventArgs e);

        public delegate void ChartMessageHandler(ChartMessageInfo info);

        #endregion

        /// <summary>
        /// Sequential layout of four 32-bit ints gives the 16-byte Win32 RECT shape, so it can be
        /// passed to native calls. Pack = 1 changes nothing here because every field is 4 bytes and
        /// needs no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RECT
        {
            /// <summary>
            /// Field order is the native layout order; reordering or adding fields breaks the
            /// native RECT match.
            /// </summary>
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        internal delegate void InternalAxisScrollRangeChangedHandler();
        private delegate void InternalRenderFrameHandler();
        internal delegate RectangleRD GetSharedTextMetricsHandler(string text, SharedFont sharedFont);
        /// <summary>
        /// Callers may omit endIndex, which then arrives as -1; startIndex has no default.
        /// </summary>
        internal delegate LineSeriesCoordinateSolveResult GetSolvedSampledCoordinatesHandlerY(float x, int startIndex, int endIndex = -1);
        private enum InternalScrollTimerService
        {
            Idle = 0,
            Start = 1,
            WindowsTimer = 2,
            RenderingHook = 0
        }

        /// <summary>
        /// Idle is 0, so a field of this type that is never assigned starts as Idle.
        /// </summary>
        private enum InternalRenderState
        {
            Idle = 0,
            Requested = 1,
            Rendering = 2
        }

        /// <summary>
        /// Each value equals the DirectX major version, so a cast to int yields 9 or 11 directly.
        /// </summary>
        private enum DirectXVersion
        {
            DirectX11 = 11,
            DirectX9 = 9
        }

        /// <summary>
        /// None is 0, so default(InternalUpdateStage) is None; the stages follow as 1 to 6 with no
        /// gaps.
        /// </summary>
        internal enum InternalUpdateStage
        {
            None = 0,
            Stage1 = 1,
            Stage2 = 2,
            Stage3 = 3,
            Stage4 = 4,
            Stage5 = 5,
            Stage6 = 6
        }

        /// <summary>
        /// Values run from 0 to 23 with no gaps, 24 members in all; inserting a member renumbers
        /// every later one.
        /// </summary>
        internal enum InternalLayoutItem
        {
            Item0 = 0,
            Item1 = 1,
            Item2 = 2,
            Item3 = 3,
            Item4 = 4,
            Item5 = 5,
            Item6 = 6,
            Item7 = 7,
            Item8 = 8,
            Item9 = 9,
            Item10 = 10,
            Item11 = 11,
            Item12 = 12,
            Item13 = 13,
            Item14 = 14,
            Item15 = 15,
            Item16 = 16,
            Item17 = 17,
            Item18 = 18,
            Item19 = 19,
            Item20 = 20,
            Item21 = 21,
            Item22 = 22,
            Item23 = 23
        }

        /// <summary>
        /// Values run from 0 to 7 with no gaps, 8 members in all.
        /// </summary>
        internal enum InternalInteractionState
        {
            State0 = 0,
            State1 = 1,
            State2 = 2,
            State3 = 3,
            State4 = 4,
            State5 = 5,
            State6 = 6,
            State7 = 7
        }

        /// <summary>
        /// Values run from 0 to 20 with no gaps, 21 members in all.
        /// </summary>
        internal enum InternalRenderStep
        {
            Step0 = 0,
            Step1 = 1,
            Step2 = 2,
            Step3 = 3,
            Step4 = 4,
            Step5 = 5,
            Step6 = 6,
            Step7 = 7,
            Step8 = 8,
            Step9 = 9,
            Step10 = 10,
            Step11 = 11,
            Step12 = 12,
            Step13 = 13,
            Step14 = 14,
            Step15 = 15,
            Step16 = 16,
            Step17 = 17,
            Step18 = 18,
            Step19 = 19,
            Step20 = 20
        }

        internal enum InternalOrientation
        {
            Horizontal = 0,
            Vertical = 1
        }

        /// <summary>
        /// Mode4Alias and Mode5Alias carry the same values as Mode4 and Mode5, so they compare
        /// equal and ToString may return either name for 4 or 5.
        /// </summary>
        internal enum InternalSizeMode
        {
            Mode0 = 0,
            Mode1 = 1,
            Mode2 = 2,
            Mode3 = 3,
            Mode4 = 4,
            Mode5 = 5,
            Mode4Alias = 4,
            Mode5Alias = 5
        }

        /// <summary>
        /// Ok is 0, so an AlfErrorLevel that is never assigned reads as Ok. Codes 0 to 21 are
        /// consecutive; NotImplemented sits at int.MaxValue, apart from that range.
        /// </summary>
        public enum AlfErrorLevel
        {
            /// <summary>
            /// OK.
            /// </summary>
            Ok = 0,

            /// <summary>
            /// No floating or node-locked licenses available.
            /// </summary>
            NoLicenseAvailable = 1,

            /// <summary>
            /// Debugger attached.
            /// </summary>
            Debugger = 2,

            /// <summary>
            /// Designer application.
            /// </summary>
            Designer = 3,

            /// <summary>
            /// License data couldn't be interpreted with the current version of LightningChart.
            /// It is possible your license is valid but requires an updated LightningChart to properly interpret the license data!
            /// </summary>
            LicenseDataInvalid = 4,

            /// <summary>
            /// No update validity timeout set in license (UpdateableTill).
            /// </summary>
            UpdateableTillMissing = 5,

            /// <summary>
            /// Update validity timeout already expired in license (UpdateableTill).
            /// </summary>
            UpdateableTillInvalid = 6,

            /// <summary>
            /// Version too new.
            /// </summary>
            AssemblyTooNew = 7,

            /// <summary>
            /// Invalid license code.
            /// </summary>
            InvalidLicenseCode = 8,

            /// <summary>
            /// Floating license activation failed.
            /// </summary>
            FloatingFailed = 9,

            /// <summary>
            /// Date expired.
            /// </summary>
            DateExpired = 10,

            /// <summary>
            /// Evaluation license expired
            /// </summary>
            EvaluationExpired = 11,

            /// <summary>
            /// License not activated.
            /// </summary>
            NotActivated = 12,

            /// <summary>
            /// License not activated to this machine.
            /// </summary>
            NotActivatedToThisMachine = 13,

            /// <summary>
            /// License has been deactivated.
            /// </summary>
            Deactivated = 14,

            /// <summary>
            /// Don't do it please.
            /// </summary>
            MonkeyBusiness = 15,

            /// <summary>
            /// Status is invalid.
            /// </summary>
            InvalidStatus = 16,

            /// <summary>
            /// Revalidate.
            /// </summary>
            Revalidate = 17,

            /// <summary>
            /// Ping to licensing servers failed (possibly no internet connection).
            /// </summary>
            ArctionServerPingFailed = 18,

            CustomerServerPingFailed = 19,

            InternetServerPingFailed = 20,

            /// <summary>
            /// Not yet validated, but validation process has been started.
            /// </summary>
            AsyncOperStarted = 21,

            /// <summary>
            /// Not implemented.
            /// </summary>
            NotImplemented = 2147483647,

        };

        /// <summary>
        /// Only Start is set explicitly; the rest follow as 1, 2 and 3, so inserting a member
        /// shifts every value after it.
        /// </summary>
        internal enum CrossingType
        {
            Start = 0,
            CrossingOneSide,
            CrossingBothSides,
            End
        };

        /// <summary>
        /// Auto layout lets the runtime reorder fields, so this struct cannot be marshalled to
        /// native code.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct OnAndOffState
        {
            public bool highPassAllowed;
        };

        /// <summary>
        /// Copying this struct copies the texts list reference, not the list, so every copy reads
        /// and changes the same List.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct BatchChartRenderItem
        {
            public string groupText;
            public string item;
            public int groupId;
            public ColorRD color;
            public List<BatchTextDrawItem> texts;
        }

        [StructLayout(LayoutKind.Auto)]
        private struct CachedBatchChartRenderItem
        {
            public bool draw;
        }

        /// <summary>
        /// Same fields as BatchChartRenderItem but a distinct type; copies likewise share one texts
        /// list.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct BatchChartAxisTickTextReplacementItem
        {
            public string groupText;
            public string item;
            public int groupId;
            public ColorRD color;
            public List<BatchTextDrawItem> texts;
        }
    }
}
