// Written from its callers: the frame's change notices under the names the two halves use, the vector export and
// capture steps at the end of a frame (011's RenderLockedFrame, 025's _LcuRender and internalRenderAsync), and the
// file overloads of SaveToFile.
using System;
using System.IO;
using System.Windows;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// A capture requested for the next frame (011's m_frameCapture): where the image goes, how it is taken, and what is
    /// restored when the frame has been captured.
    /// </summary>
    internal sealed class FrameCapture
    {
        /// <summary>Save through SaveToFile (or a vector render) instead of taking the frame as it is.</summary>
        internal bool m_bCaptureHighQuality;
        /// <summary>The high quality capture renders the file once more (vector export) instead of saving the frame.</summary>
        internal bool m_bImmediateRenderForHighQuality;
        /// <summary>The file the capture is written to.</summary>
        internal string m_strPathNameTemp;
        /// <summary>The image format of the file.</summary>
        internal TargetImageFormat m_imageFormat;
        /// <summary>The map drawing optimisation in use before the capture (restored after it).</summary>
        internal Maps.Map.RenderingOptimization m_mapDrawOptimization;
        internal PixelFormat m_pixelFormat;
        internal bool m_excludeMaps;
        internal double m_dpiX = 96;
        internal double m_dpiY = 96;
        internal int m_transactionId;
    }

    public sealed partial class LightningChart
    {
        /// <summary>Raised when a frame capture has finished (or could not be taken in this frame).</summary>
        internal EventHandler<CaptureEventArgs> m_captureCompleted;

        #region Change notices (the chart is the root node; SDC redraws it)

        /// <summary>A change notice to the chart itself (the A.A.SDC of the chart).</summary>
        internal void SDC(object sender, object item, uint flags, string details)
        {
            NotifyUpdate(sender, item, flags, details);
        }

        /// <summary>011's name of the chart's own change notice (progress of a vector export).</summary>
        void UpdateProgress(object sender, object item, uint flags, string details)
        {
            NotifyUpdate(sender, item, flags, details);
        }

        /// <summary>025's name of the same notice.</summary>
        void _LcuProcessErrorHandler(object sender, object item, uint flags, string details)
        {
            NotifyUpdate(sender, item, flags, details);
        }

        void OnChildNodeChanged(object sender, object item, uint flags, string details)
        {
            NotifyUpdate(sender, item, flags, details);
        }

        /// <summary>
        /// Draws one frame now, on the chart's thread (025's internalRenderAsync sets the GDI trigger and the export file
        /// name in BS/IT before it calls this).
        /// </summary>
        void AppInvokeOnRenderingThread(object sender, object item, uint flags, string details)
        {
            if (!string.IsNullOrEmpty(IT))
            {
                m_strGDISavePath = IT;
            }
            if (Dispatcher.CheckAccess())
            {
                RenderFrame();
            }
            else
            {
                Dispatcher.Invoke(new Action(RenderFrame));
            }
        }

        #endregion

        #region Vector export and capture

        /// <summary>A vector (SVG/EMF/WMF) render of the next frame into the file.</summary>
        void ForceGDITriggerInRendering(string fileName)
        {
            m_strGDISavePath = fileName;
            m_bTriggerGDIRender = true;
            m_bImmediateRender = true;
            try
            {
                RenderFrame();
            }
            finally
            {
                m_bImmediateRender = false;
            }
        }

        /// <summary>011's vector export of the XY view: dmwzp paints the view into the GDI file cache.</summary>
        void WriteVectorGraphicsToDisk(GDIFileCache cache)
        {
            dmwzp(cache);
        }

        /// <summary>025's vector export of the XY view: PaintEventCore paints the view into the renderer.</summary>
        void _PaintViewXYToGDI(_ViewXY_GDIRenderer renderer)
        {
            PaintEventCore(renderer);
        }

        /// <summary>The capture of this frame is done: its request is cleared.</summary>
        void InvalidateLocalCaptureInformation(PixelFormat pixelFormat, bool excludeMaps, double dpiX, double dpiY, int transactionId)
        {
            // The request is delivered; the next frame captures nothing unless asked again.
            m_frameCapture = null;
        }

        /// <summary>A capture requested by the user for this frame: delivered and cleared.</summary>
        void ProcessUserCapture(object executor, int captureId, string captureName, object format, object args, LightningChart chart, object options, object state, Exception error)
        {
            Delegate method = m_userCaptureMethod as Delegate;
            m_userCaptureMethod = null;
            m_bCancelledUserCaptureEvent = false;
            if (method != null)
            {
                try
                {
                    method.DynamicInvoke(chart, state);
                }
                catch (Exception ex)
                {
                    HandleChartMessage(MessageSeverity.RecoverableError, MessageType.EventSystemError, this, ex.Message, ex.StackTrace, false, ex);
                }
            }
        }

        /// <summary>025's streaming of the frame to the output stream.</summary>
        void _LcuGetStreamingRenderedOutput()
        {
            UpdateLastOutputSnapshot();
        }

        /// <summary>025's AfterRendering raise (queued after drawing when the options ask so).</summary>
        void Instance_OnAfterRendering(AfterRenderingEventHandler handler, object[] args)
        {
            dmwlc(handler, args);
        }

        /// <summary>The licence status report of a frame, to the status handler when one is set.</summary>
        void _LcuChartStatus(bool licenseValid, int licenseType, string licenseTypeName, bool activationOK, bool academic, LightningChart chart, int duration, DateTime expireDate, Exception error)
        {
            Delegate handler = m_chartStatus as Delegate;
            if (handler != null)
            {
                dmwlc(handler, new object[] { licenseValid, licenseType, licenseTypeName, activationOK, academic, chart, duration, expireDate, error });
            }
        }

        /// <summary>A resize from the frame (025's name).</summary>
        void _LcuResizeRenderDevice(double width, double height, bool immediate)
        {
            RequestResize(width, height, immediate);
        }

        #endregion

        #region SaveToFile overloads

        /// <summary>The image format of a file name's extension (bitmap formats by default).</summary>
        static TargetImageFormat ImageFormatOfFile(string fileName)
        {
            string ext = (Path.GetExtension(fileName) ?? "").ToLowerInvariant();
            switch (ext)
            {
                case ".gif": return TargetImageFormat.Gif;
                case ".jpg":
                case ".jpeg": return TargetImageFormat.Jpg;
                case ".png": return TargetImageFormat.Png;
                case ".tif":
                case ".tiff": return TargetImageFormat.Tif;
                case ".emf": return TargetImageFormat.Emf;
                case ".svg": return TargetImageFormat.Svg;
                case ".wmf": return TargetImageFormat.Wmf;
                default: return TargetImageFormat.Bmp;
            }
        }

        /// <summary>
        /// Saves the chart output to a file; the image format follows the file's extension.
        /// </summary>
        public bool SaveToFile(string fileName, BitmapAntialiasOptions antialiasOptions)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
            {
                return SaveToStream(stream, ImageFormatOfFile(fileName), antialiasOptions);
            }
        }

        /// <summary>
        /// Saves the chart output to a file at the given size; the image format follows the file's extension.
        /// </summary>
        public bool SaveToFile(string fileName, BitmapAntialiasOptions antialiasOptions, int width, int height, bool AllowScreenCoordinateChanges = true)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
            {
                return SaveToStream(stream, ImageFormatOfFile(fileName), antialiasOptions, width, height, AllowScreenCoordinateChanges);
            }
        }

        /// <summary>Saves the chart output to a file in the given format.</summary>
        internal bool SaveToFile(string fileName, TargetImageFormat format)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
            {
                return SaveToStream(stream, format, null);
            }
        }

        #endregion
    }
}
