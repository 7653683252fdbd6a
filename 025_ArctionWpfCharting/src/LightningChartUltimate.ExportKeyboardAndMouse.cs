using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views.View3D;
using BitmapAntialiasOptions = Arction.RenderingDefinitions.BitmapAntialiasOptions;
using Arction.RenderingDefinitions;
using PixelFormat = Arction.RenderingDefinitions.PixelFormat;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode, System.IDisposable
	{
		#region SaveToStream method group...

		/// <summary>
		/// Save chart image to given stream.
		/// </summary>
		/// <param name="stream">Target stream.</param>
		/// <param name="format">Target image format.</param>
		/// <param name="antialiasOptions">Anti-alias options to use (or null to disable).</param>
		/// <returns>Boolean value whether the image was successfully saved or not.</returns>
		public bool SaveToStream(Stream stream, TargetImageFormat format, BitmapAntialiasOptions antialiasOptions)
		{
			//** Check if can be drawn (exception and additional checks)
			if (!CanUpdateChart())
				return false;

			// Disallow updates while doing this operation...
			ChartUpdateTypes updateState;
			// The state saved here must go back to Return_ResetState before returning, or chart
			// updates stay disabled.
			Return_DisableUpdates(out updateState);

			if (null != m_rd && null != stream)
			{
				//** Check if device is okay. 
				//** ...fixes crash 3.12.2008 if user uses RestoreDefaultRenderingDevice to move MSAA3/HDR device from one monitor to another.
				if (!m_rd.IsValidDevice())
				{
					RestoreRenderDevice();
					UpdateViewsAndReset();
					MessageHandler(MessageSeverity.Debug, MessageType.EngineReinitialization, this, Strings.RenderingDeviceReinitialized, new System.Diagnostics.StackTrace().ToString(), false, null);
					// The device is restored and the views rebuilt, then checked once more. If it
					// is still invalid, the save is abandoned with a warning.
					if (!m_rd.IsValidDevice())
					{
						MessageHandler(MessageSeverity.Warning, MessageType.CantCompleteOperation, this, Strings.CantCompleteOperation, new System.Diagnostics.StackTrace().ToString(), false, null);
						Return_ResetState(updateState);
						return false;
					}
				}

				//** Native image file formats...					
				if (format == TargetImageFormat.Bmp || format == TargetImageFormat.Gif || format == TargetImageFormat.Jpg || format == TargetImageFormat.Png || format == TargetImageFormat.Tif)
				{
					// anti-alias options
					System.Drawing.Bitmap capture;
					if (null != antialiasOptions)
					{
						Arction.RenderingDefinitions.BitmapAntialiasOptions options = new Arction.RenderingDefinitions.BitmapAntialiasOptions();
						options.ActualPixelWeight = antialiasOptions.ActualPixelWeight;
						options.BlurRadius = antialiasOptions.BlurRadius;
						options.ResolutionDivider = antialiasOptions.ResolutionDivider;
						capture = Arction.RenderingEngine.BitmapDataWinForms.GetImage(m_rd.CaptureToBitmap(options));
					}
					else
						capture = Arction.RenderingEngine.BitmapDataWinForms.GetImage(m_rd.CaptureToBitmap(null));

					if (null != capture)
					{
						// Make a copy so we can Dispose capture and still have something to save from!
						System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(capture);
						
						// Don't leak HBitmaps from captures...
						capture.Dispose();

						// The finally block resets the update state on success and on failure
						// alike.
						try
						{
							// Get format information...
							System.Drawing.Imaging.ImageFormat imageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
							// Any format not matched below is saved as Bmp.
							if (format == TargetImageFormat.Gif)
								imageFormat = System.Drawing.Imaging.ImageFormat.Gif;
							else if (format == TargetImageFormat.Jpg)
								imageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
							else if (format == TargetImageFormat.Png)
								imageFormat = System.Drawing.Imaging.ImageFormat.Png;
							else if (format == TargetImageFormat.Tif)
								imageFormat = System.Drawing.Imaging.ImageFormat.Tiff;

							// assume that we're saving to an empty stream...
							stream.Position = 0L;
							// Truncating means a new image shorter than the previous stream
							// content leaves no trailing bytes. The stream must be seekable and
							// writable; otherwise the exception is caught and false is returned.
							stream.SetLength(0L);

							// save as desired...
							bitmap.Save(stream, imageFormat);
							bitmap.Dispose();
							return true;
						}
						catch (System.Exception)
						{
							// Dispose of the temp bitmap (because of exceptions)...
							if (null != bitmap)
								bitmap.Dispose();

							return false;
						}
						finally
						{
							//** Ensure charting is re-enabled...
							Return_ResetState(updateState);
						}
					}
					else
						return false;
				}
				//** Vector image file formats...
				else if (format == TargetImageFormat.Emf || format == TargetImageFormat.Svg || format == TargetImageFormat.Wmf)
				{
					// Vector export covers only ViewXY, ViewSmith and ViewPolar. Other views raise
					// OnVectorExportNotSupported.
					if (m_chartType == ActiveView.ViewXY || m_chartType == ActiveView.ViewSmith || m_chartType == ActiveView.ViewPolar)
					{
						// create tempory path/file name
						string tempFile = System.IO.Path.GetTempFileName();

						// save entire chart as desired...
						if (format == TargetImageFormat.Emf)
						{
							ExportVectorImage(VectorExportFormat.Emf, tempFile);
							ProcessEmfExportFile(tempFile);
						}
						else if (format == TargetImageFormat.Svg)
						{
							// SVG needs either the licensed flag or the user's answer in
							// SVGLicenseCheck. Cancel ends the save with false.
							if (!m_bSVGLicensed && !SVGLicenseCheck(format))
							{
								// restore charting...
								Return_ResetState(updateState);
								return false;
							}
							ExportVectorImage(VectorExportFormat.Svg, tempFile);
						}
						else if (format == TargetImageFormat.Wmf)
						{
							ExportVectorImage(VectorExportFormat.Wmf, tempFile);
						}

						// now open the permanent steam and move the data...
						System.IO.FileStream fs = System.IO.File.OpenRead(tempFile);
						if (null != fs)
						{
							try
							{
								// get length of file...
								long length = fs.Length;

								// The whole exported file is held in memory before it is copied to the
								// target stream.
								byte[] bytes = new byte[length];

								// move data to stream...
								fs.Read(bytes, 0, (int)length);
								stream.SetLength(length);
								stream.Write(bytes, 0, (int)length);
							}
							finally
							{
								fs.Close();

								// The temp file is removed once the copy is done or has failed.
								if (System.IO.File.Exists(tempFile))
									System.IO.File.Delete(tempFile);
								Return_ResetState(updateState);
							}
							// all done...
							return true;
						}
					}
					else
					{
						// Re-enable charting...
						Return_ResetState(updateState);
						OnVectorExportNotSupported();
					}

					// Re-enable charting...
					Return_ResetState(updateState);
					return false;
				}
			}
				
			// Re-enable charting...
			Return_ResetState(updateState);
			return false;
		}

		public bool SaveToStream(Stream stream, int width, int height)
		{
			return SaveToStream(stream, TargetImageFormat.Bmp, null, width, height);
		}
		
		public bool SaveToStream(Stream stream, TargetImageFormat format, int width, int height, bool AllowScreenCoordinateChanges = true)
		{
			return SaveToStream(stream, format, null, width, height, AllowScreenCoordinateChanges);
		}

		/// <summary>
		/// Perform screen coordinate changes for the chart in rendering width and height specified.
		/// This allows to display entire chart within the specified width and height basically squeezing
		/// the size to the specified values. Use this method if you need to save images in different resolutions.
		/// </summary>
		/// <param name="stream">Target stream.</param>
		/// <param name="format">Target chart image format.</param>
		/// <param name="antialiasOptions">Anti-alias options to use.</param>
		/// <param name="width">Width of the chart image.</param>
		/// <param name="height">Height of the chart image.</param>
		/// <param name="AllowScreenCoordinateChanges">Boolean value whether to allow operation to perform screen coordinate changes or not.</param>
		/// <returns>Boolean value whether the image was successfully saved or not.</returns>
		public bool SaveToStream(System.IO.Stream stream, TargetImageFormat format, BitmapAntialiasOptions antialiasOptions, int width, int height, bool AllowScreenCoordinateChanges = true)
		{
			if (stream == null)
				return false;
			if (width <= 0 || height <= 0)
				return false;

			// For SVG this can show a modal dialog before any rendering work is done.
			if (!SVGLicenseCheck(format))
				return false;

			//** Check if can be drawn (exception and additional checks)
			if (!CanUpdateChart())
				return false;

			// check if native width / height is the same...
			int nativeWidth = m_width;
			int nativeHeight = m_height;
			// When the requested size already equals the render size, the plain capture path is
			// used with no resize.
			if (nativeWidth == width && nativeHeight == height)
			{
				// call uncoordinate changed version instead...					
				return SaveToStream(stream, format, antialiasOptions);
			}

			//** SVG license check
			if (!SVGLicenseCheck(format))
				return false;

			bool triggerGDIRender = false;
			// Suspension is raised around the coordinate change so it does not start a draw of its
			// own.
			m_iUpdateSuspended++;
			ChartUpdateTypes updateState = ChartUpdateTypes.Sync;

			bool AspectRatioDifference = m_bConstantAspectRatio;
			// The returned translation, update state and aspect-ratio flag must be kept for
			// m_RenderToCoordinateChangesRestore below.
			System.Windows.Thickness translate = m_RenderToCoordinateChanged(width, height, nativeWidth, nativeHeight, AllowScreenCoordinateChanges, null, format, out triggerGDIRender, out updateState, out AspectRatioDifference);
			m_iUpdateSuspended--;
			// Cleared before drawing so a success left over from an earlier capture is not
			// returned.
			m_bCaptureSucceeded = false;

			// Set task parameters...
			m_tpSaveLoad.stream = stream;
			m_tpSaveLoad.format = format;
			m_tpSaveLoad.antialiasOptions = antialiasOptions;

			// don't allow ruining translation when SaveLoad task is overwritten!
			if (m_renderOptions != null)
				m_renderOptions.UpdateType = updateState;

			// de-antialias display (if necessary)...
			Arction.Wpf.Charting.Maps.Map.RenderingOptimization mapRenderOptimizazion = m_viewXY.m_map.m_drawOptimization;

			// Map drawing optimization is switched off for the capture and restored after the
			// wait.
			m_viewXY.m_map.m_drawOptimization = Arction.Wpf.Charting.Maps.Map.RenderingOptimization.None;

			// Setup draw notification...
			DrawFrame += new RenderTimercCallback(OnCaptureToStream);

			// Draw (with changed screen coordinates)...
			SetMarginWidthHeight(width, height);

			// wait for capture to complete...
			m_drawCompleteEvent.WaitOne(10000);

			// restore antialias state...
			m_viewXY.m_map.m_drawOptimization = mapRenderOptimizazion;

			// Restore chart back to normal...
			m_RenderToCoordinateChangesRestore(nativeWidth, nativeHeight, translate, updateState, AspectRatioDifference);
			return m_bCaptureSucceeded;
		}
		#endregion

		#region CaptureToByteArray method group...
		/// <summary>
		/// Capture chart image into a native byte array.
		/// </summary>
		/// <param name="format">
		/// Pixel format of returned byte array.
		/// 
		/// NB: Not all rendering devices support all pixel formats.
		/// If a value of None is returned then no pixel format was supported.
		/// </param>
		/// <returns>Image correlating to capture.</returns>
		public byte[] CaptureToByteArray(out int width, out int height, out PixelFormat format)
		{
			// On failure width and height are -1, the format is None and null is returned.
			if (CanUpdateChart() && null != m_rd)
			{
				Arction.RenderingDefinitions.PixelFormat pixelFormat;
				byte[] bytes = m_rd.CaptureToByteArray(out width, out height, out pixelFormat);
				// This cast relies on the two PixelFormat enums sharing numeric values.
				format = pixelFormat;
				return bytes;
			}
			else
			{
				format = PixelFormat.PIXELFORMAT_INVALID;
				width = -1;
				height = -1;
				return null;
			}
		}
		#endregion

		private bool SVGLicenseCheck(TargetImageFormat format)
		{
			// The prompt appears only for Svg when the notice is enabled and no license is set.
			// Every other format passes straight through.
			if (format == TargetImageFormat.Svg && m_bSVGLicenseNoticeEnabled && !m_bSVGLicensed)
			{
				//** Generate dialog...
				System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show(Strings.SVGExportLicenseQuestion, Strings.SVGExportLicenseCaption, System.Windows.Forms.MessageBoxButtons.YesNoCancel);
				// Yes clears m_nClipMode and No sets it. Cancel, or closing the dialog, clears it
				// and aborts.
				if (dr == System.Windows.Forms.DialogResult.Yes)
					m_nClipMode = false;
				else if (dr == System.Windows.Forms.DialogResult.No)
					m_nClipMode = true;
				else
				{
					m_nClipMode = false;
					return false;
				}
			}
			return true;
		}

		#region CopyToClipboard method group...

		/// <summary>
		///  Copies a EMF image file of the chart to the clipboard. The EMF image can then be pasted anywhere.
		/// </summary>
		public void CopyToClipboardAsEmf()
		{
			// Redirect (with same parameters)...
			CopyToClipboard(ClipboardImageFormat.Emf);
		}

		/// <summary>
		/// Copy chart image as bitmap to the Clipboard.
		/// </summary>
		public bool CopyToClipboard()
		{
			// Redirect (with same parameters)...
			return CopyToClipboard(ClipboardImageFormat.Bmp, null);
		}

		/// <summary>
		/// Copies the chart image as a bitmap to the clipboard screen coordinates relative to the specified width and height. 
		/// The image can then be pasted anywhere.
		/// </summary>
		/// <param name="width">Width of the chart image.</param>
		/// <param name="height">Height of the chart image.</param>
		public bool CopyToClipboard(int width, int height)
		{
			return CopyToClipboard(ClipboardImageFormat.Bmp, width, height);
		}

		/// <summary>
		/// Copies a chart image in the chosen format to the clipboard. The image can then be pasted anywhere.
		/// </summary>
		/// <param name="imageFormat">
		/// Image format to copy (e.g. EMF for Scaleable vector graphics; BMP for bitmap image, etc.).
		/// </param>
		public bool CopyToClipboard(ClipboardImageFormat imageFormat)
		{
			// Redirect (with same parameters)...
			return CopyToClipboard(imageFormat, null);
		}

		/// <summary>
		/// Copies a chart image in the chosen format to the clipboard. The image can then be pasted anywhere.
		/// With this overload it's possible to change the chart rendering coordinates to specified width and height.
		/// </summary>
		/// <param name="imageFormat">
		/// Image format to copy (e.g. EMF for Scaleable vector graphics; BMP for bitmap image, etc.).
		/// </param>
		/// <param name="width">
		/// Width of the chart image.
		/// </param>
		/// <param name="height">
		/// Height of the chart image.
		/// </param>
		public bool CopyToClipboard(ClipboardImageFormat imageFormat, int width, int height, bool AllowScreenCoordinateChanges = true)
		{
			return CopyToClipboard(imageFormat, null, width, height, AllowScreenCoordinateChanges);
		}

		/// <summary>
		/// Copies a chart image in the chosen format to the clipboard. The image can then be pasted anywhere.
		/// </summary>
		/// <param name="format">
		/// Image format to copy (e.g. EMF for Scaleable vector graphics; BMP for bitmap image, etc.).
		/// </param>
		/// <param name="antialiasOptions">
		/// Antialias options to use.
		/// If null then no multi-sampling (i.e. no antialiasing) is used.
		/// </param>
		public bool CopyToClipboard(ClipboardImageFormat format, BitmapAntialiasOptions antialiasOptions)
		{
			//** Check if can be drawn (exception and additional checks)
			if (!CanUpdateChart())
				return false;

			// About scaleable vector graphics...
			if (format == ClipboardImageFormat.Emf)
			{
				// Currently only ViewXY/ViewSmith/ViewPolar supported...
				if (m_chartType == ActiveView.ViewXY || m_chartType == ActiveView.ViewPolar || m_chartType == ActiveView.ViewSmith)
				{
					// Disallow updates while doing this operation...
					ChartUpdateTypes updateState;
					// Updates stay disabled while the EMF file is exported and copied.
					Return_DisableUpdates(out updateState);
					// create tempory path/file name
					string tempFile = System.IO.Path.GetTempFileName();
					ExportVectorImage(VectorExportFormat.Emf, tempFile);
					bool result = CopyToClipboardEMF(tempFile);

					// Allow updates again...
					Return_ResetState(updateState);
					return result;
				}
				else
					throw new ChartException(this, MessageType.CopyToClipboardFailed, Strings.OperationNotSupportedInCurrentState, true);
			}
			// Regular image types...
			else
			{
				// save stream...
				System.IO.Stream stream = new System.IO.MemoryStream();
				TargetImageFormat tif = TargetImageFormat.Bmp;
				// Emf was handled above, so any format outside this list returns false.
				if (format == ClipboardImageFormat.Bmp || format == ClipboardImageFormat.Gif || format == ClipboardImageFormat.Jpg || format == ClipboardImageFormat.Png || format == ClipboardImageFormat.Tif)
				{
					if (format == ClipboardImageFormat.Bmp)
						tif = TargetImageFormat.Bmp;
					else if (format == ClipboardImageFormat.Gif)
						tif = TargetImageFormat.Gif;
					else if (format == ClipboardImageFormat.Jpg)
						tif = TargetImageFormat.Jpg;
					else if (format == ClipboardImageFormat.Png)
						tif = TargetImageFormat.Png;
					else if (format == ClipboardImageFormat.Tif)
						tif = TargetImageFormat.Tif;

					// Save stream...
					if (SaveToStream(stream, tif, antialiasOptions))
					{
						// Load image...
						stream.Position = 0;
						System.Drawing.Image source = System.Drawing.Image.FromStream(stream);

						// copy to clipboard...
						System.Windows.Forms.Clipboard.SetImage(source);

						// close stream...
						stream.Close();

						// done...
						return true;
						
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Copies a chart image in the chosen format to the clipboard. The image can then be pasted anywhere.
		/// With this overload it's possible to change the chart rendering coordinates to specified width and height.
		/// </summary>
		/// <param name="format">
		/// Image format to copy (e.g. EMF for Scaleable vector graphics; BMP for bitmap image, etc.).
		/// </param>
		/// <param name="antialiasOptions">
		/// Antialias options to use.
		/// If null then no multi-sampling (i.e. no antialiasing) is used.
		/// </param>
		/// <param name="width">
		/// Width of the chart image.
		/// </param>
		/// <param name="height">
		/// Height of the chart image.
		/// </param>
		public bool CopyToClipboard(ClipboardImageFormat format, BitmapAntialiasOptions antialiasOptions, int width, int height, bool AllowScreenCoordinateChanges = true)
		{
			if (width <= 0 || height <= 0)
				return false;
			//** Check if can be drawn (exception and additional checks)
			if (!CanUpdateChart())
				return false;

			// check if native width / height is the same...
			int nativeWidth = m_width;
			int nativeHeight = m_height;

			if (nativeWidth == width && nativeHeight == height)
			{
				// call without resize version
				return CopyToClipboard(format, antialiasOptions);
			}

			// Unlike the non-resizing overload, Emf is accepted here and passed on as the target
			// format.
			TargetImageFormat tif = TargetImageFormat.Bmp;
			if (format == ClipboardImageFormat.Bmp)
				tif = TargetImageFormat.Bmp;
			else if (format == ClipboardImageFormat.Emf)
				tif = TargetImageFormat.Emf;
			else if (format == ClipboardImageFormat.Gif)
				tif = TargetImageFormat.Gif;
			else if (format == ClipboardImageFormat.Jpg)
				tif = TargetImageFormat.Jpg;
			else if (format == ClipboardImageFormat.Png)
				tif = TargetImageFormat.Png;
			else if (format == ClipboardImageFormat.Tif)
				tif = TargetImageFormat.Tif;

			bool triggerGDIRender = false;
			ChartUpdateTypes updateState = ChartUpdateTypes.Sync;
			bool AspectRatioDifference = m_bConstantAspectRatio;
			System.Windows.Thickness translate = m_RenderToCoordinateChanged(width, height, nativeWidth, nativeHeight, AllowScreenCoordinateChanges, null, tif, out triggerGDIRender, out updateState, out AspectRatioDifference);

			// get the emfTempFile
			string emfTempFile = m_emfTempFile;

			// setup instance variables...
			m_bTriggerGDIRender = triggerGDIRender;
			m_bCaptureSucceeded = false;

			m_tpSaveLoad.antialiasOptions = antialiasOptions;
			m_tpClipboard.imageFormat = format;

			// de-antialias display (if necessary)...
			Arction.Wpf.Charting.Maps.Map.RenderingOptimization mapRenderOptimizazion = m_viewXY.m_map.m_drawOptimization;

			m_viewXY.m_map.m_drawOptimization = Arction.Wpf.Charting.Maps.Map.RenderingOptimization.None;

			// Setup draw notification...
			DrawFrame += new RenderTimercCallback(OnCaptureToClipboard);

			// Draw (with changed screen coordinates)...
			SetMarginWidthHeight(width, height); // triggers draw, which in turn capture the chart...

			// The EMF copy runs right after the draw is started, before the wait.
			if (format == ClipboardImageFormat.Emf)
				CopyToClipboardEMF(emfTempFile);

			// wait for capture to complete...
			m_drawCompleteEvent.WaitOne();

			// restore antialias state...

			m_viewXY.m_map.m_drawOptimization = mapRenderOptimizazion;

			// Restore chart back to normal...
			m_RenderToCoordinateChangesRestore(nativeWidth, nativeHeight, translate, updateState, AspectRatioDifference);
			return m_bCaptureSucceeded;
		}
		
		/// <summary>
		/// This runs under m_syncRoot, and the suspension count is put back afterwards. Resizing
		/// and resetting views therefore cannot leave m_iUpdateSuspended changed.
		/// </summary>
		private void SetMarginWidthHeight(int width, int height)
		{
			int num;
			bool LockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(m_syncRoot, ref LockTaken);
				num = m_iUpdateSuspended;
				ResizeRenderTargetForSave(width, height, true);
				UpdateViewsAndReset();
				m_iUpdateSuspended = num;
			}
			finally
			{
				// Exit is called only when Enter actually took the lock.
				if (LockTaken)
                    System.Threading.Monitor.Exit(m_syncRoot);
			}
		}

		internal void RenderTargetResizeNoFlip(double width, double height, bool prepare)
		{
			ResizeRenderTargetForSave(width, height, prepare);
			// Pixels are converted to device-independent units before layout; the second argument
			// selects the axis.
			double dipWidth = DpiHelper.PxToDip(width, true); //Pixel to dpi scaling
			double dipHeight = DpiHelper.PxToDip(height, false); //Pixel to dpi scaling

			//Because the Width and Height are NaN values, to get the actual size of this control, the 
			//App window needs to be pre-rendered.
			this.Measure(new System.Windows.Size(dipWidth, dipHeight)); //This method is required to work with dpi scaling
			this.Arrange(new System.Windows.Rect(0, 0, dipWidth, dipHeight));

		}

		private void ResizeRenderTargetForSave(double width, double height, bool prepare)
		{
			// With prepare true, the surface is readied for saving; with false, save rendering is
			// ended at this size.
			if (prepare)
				m_rd.PrepareRenderTargetSurfaceForSave((int) width, (int) height);
			else
				m_rd.EndRenderingForSave((int) width, (int) height);

			// Fractional sizes are truncated, so 640.9 becomes 640. m_width and m_height must be
			// updated before the change notifications below.
			m_width = (int) width;
			m_height = (int) height;
			OnRenderTargetChanged();
			OffsetChartArea();
			UpdateChartFrame();
		}

		public void UpdatePixelAlignment()
		{
			// The flag is only set here. The alignment itself runs in HandlePixelAlignment.
			m_bUpdatePixelAlignment = true;
			OnChildNodeChanged(this, this, 0, null);
		}

		/// <summary>
		/// Pixel alignment is deferred by leaving m_bUpdatePixelAlignment set whenever it cannot
		/// run now: off the dispatcher thread, while the window surface is not the current Content,
		/// or while the measured offset is NaN.
		/// </summary>
		private void HandlePixelAlignment()
		{
			bool needsMoreUpdates = false;
			bool hadErrors = false;
			if (!this.Dispatcher.CheckAccess())
				m_bUpdatePixelAlignment = true;
			else
			{
				if (m_windowSurface == null || m_windowSurface != Content)
				{
					m_bUpdatePixelAlignment = true;
				}
				else	
				{
					const int iMaxLoops = 3;
					const float pixelAlignThreshold = 0.001f;
					PointFloat alignmentOffset = CalculatePixelAlignmentOffset(true);
					if (float.IsNaN(alignmentOffset.X) || float.IsNaN(alignmentOffset.Y))
						m_bUpdatePixelAlignment = true;
					else
					{
						TranslateTransform tf = m_windowSurface.RenderTransform as TranslateTransform;
						PointFloat lastTranslation = new PointFloat();
						// Each pass measures the offset again, and the loop ends once both axes
						// are within 0.001.
						for (int iLoops = 0; !alignmentOffset.IsZero(pixelAlignThreshold); alignmentOffset = CalculatePixelAlignmentOffset(false))
						{
							if (tf == null)
							{
								//  need to create a new one...
								m_windowSurface.RenderTransform = tf = new TranslateTransform(-alignmentOffset.X / m_dpiScaleY % 1, -alignmentOffset.Y / m_dpiScaleY % 1);
								// we have modified the transform
								needsMoreUpdates = true;
								break;
							}
							else
							{
								// modify existing...
								lastTranslation.X = (float)tf.X;
								lastTranslation.Y = (float)tf.Y;

								// the modular reminder keeps the translation below one pixel
								if (Math.Abs(alignmentOffset.X) >= pixelAlignThreshold)
									tf.X = (tf.X + (-alignmentOffset.X) / m_dpiScaleX) % 1;
								if (Math.Abs(alignmentOffset.Y) >= pixelAlignThreshold)
									tf.Y = (tf.Y + (-alignmentOffset.Y) / m_dpiScaleY) % 1;

								m_pfPixelAlignmentOffset = alignmentOffset;

								// maximum three checks/updates...
								if (++iLoops >= iMaxLoops)
								{
									// if we had to do three updates and we weren't able to converge, there is a problem...
									m_pfPixelAlignmentOffset.Y = m_pfPixelAlignmentOffset.X = float.NaN;
									tf.X = tf.Y = 0;
									needsMoreUpdates = true;
									MessageHandler(MessageSeverity.Warning, MessageType.Unknown, this, Strings.CouldntFullyPixelAlign, new System.Diagnostics.StackTrace().ToString(), false, null);
									m_bWasCorrectOnLastRun = false;
									hadErrors = true;
									break;
								}
							}
						}
						m_bUpdatePixelAlignment = needsMoreUpdates;
						// The information message fires only on the change from misaligned to
						// aligned, not on every aligned pass.
						if (!m_bUpdatePixelAlignment && !m_bWasCorrectOnLastRun)
						{
							m_bWasCorrectOnLastRun = true;
							MessageHandler(MessageSeverity.Information, MessageType.Unknown, this, Strings.PixelAlignFixed, new System.Diagnostics.StackTrace().ToString(), false, null);
						}
						else if (m_bUpdatePixelAlignment && !hadErrors)
						{
							m_bWasCorrectOnLastRun = false;
							MessageHandler(MessageSeverity.Warning, MessageType.Unknown, this, Strings.DebugWarningMessage_PixelAlign, new System.Diagnostics.StackTrace().ToString(), false, null);
						}
					}
				}
			}
		}
		#endregion



		/// <summary>
		/// Called whenever visual parent changes.
		/// </summary>
		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			// Call base class first...
			base.OnVisualParentChanged(oldParent);

			//** Do not continue when disposing.
			if (m_bDisposed)
				return;

			//** Reset tooltip (fixes problem where removing from LoadedChartPanels also removed tooltip function)
			ResetToolTip();
		}
		

		#region OnKeyDown method...

		/// <summary>
		/// Called when any key from the keyboard is pressed.
		/// </summary>
		/// <param name="eventArgs">Key Event arguments</param>
		private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs eventArgs)
		{
			//** Ignore if disposing.
			if (m_bDisposed)
				return;

			// Only ViewXY, View3D and ViewPie3D receive keys. ViewPolar and ViewSmith do not.
			if (m_chartType == ActiveView.ViewXY)
				m_viewXY.OnkeyDown(eventArgs.Key, Keyboard.Modifiers, ConditionModifier.InsertKeyValues);
			else if (m_chartType == ActiveView.View3D)
				m_view3D.OnkeyDown(eventArgs.Key, Keyboard.Modifiers, ConditionModifier.InsertKeyValues);
			else if (m_chartType == ActiveView.ViewPie3D)
				m_viewPie3D.OnkeyDown(eventArgs.Key, Keyboard.Modifiers, ConditionModifier.InsertKeyValues);

			foreach (HorizontalScrollBar scroll in m_listHorizontalScrollBars)
				scroll.OnkeyDown(eventArgs.Key, Keyboard.Modifiers, ConditionModifier.InsertKeyValues);

			foreach (VerticalScrollBar scroll in m_listVerticalScrollBars)
				scroll.OnkeyDown(eventArgs.Key, Keyboard.Modifiers, ConditionModifier.InsertKeyValues);
		}
		#endregion

		#region OnKeyUp method...

		/// <summary>
		/// Called when any key is released from the keyboard.
		/// </summary>
		/// <param name="eventArgs">Key Event arguments</param>
		private void OnKeyUp(object sender, System.Windows.Input.KeyEventArgs eventArgs)
		{
			//** Ignore if disposing.
			if (m_bDisposed)
				return;

			// Key release also goes through OnkeyDown; RemoveKeyValues marks it as a release.
			if (m_chartType == ActiveView.ViewXY)
				m_viewXY.OnkeyDown(eventArgs.Key, Keyboard.Modifiers, ConditionModifier.RemoveKeyValues);
			else if (m_chartType == ActiveView.View3D)
				m_view3D.OnkeyDown(eventArgs.Key, Keyboard.Modifiers, ConditionModifier.RemoveKeyValues);
			else if (m_chartType == ActiveView.ViewPie3D)
				m_viewPie3D.OnkeyDown(eventArgs.Key, Keyboard.Modifiers, ConditionModifier.RemoveKeyValues);

			if (m_listHorizontalScrollBars != null)
			{
				foreach (HorizontalScrollBar scroll in m_listHorizontalScrollBars)
					scroll.OnkeyDown(eventArgs.Key, Keyboard.Modifiers, ConditionModifier.RemoveKeyValues);
			}
			if (m_listVerticalScrollBars != null)
			{
				foreach (VerticalScrollBar scroll in m_listVerticalScrollBars)
					scroll.OnkeyDown(eventArgs.Key, Keyboard.Modifiers, ConditionModifier.RemoveKeyValues);
			}
		}
		#endregion

		#region OnMouseWheel method...

		/// <summary>
		/// This method is called when WPF's dispatcher detects that the mouse wheel has changed.
		/// </summary>
		private void LightningChartUltimate_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs eventArgs)
		{
			//** Fix for WPF's WindowsFormsHost control (which control can inadvertendly call our MouseWheel even if disabled).
			if (m_bDisposed)
				return;

			//** Disable
			if (!m_chartOptions.m_bMouseInteraction)
				return;

			// With m_bWheelRequiresFocus set, the wheel is ignored until the chart has focus;
			// OnMouseDown gives it focus.
			if (m_chartOptions.m_bWheelRequiresFocus)
				if (!this.IsFocused)
					return;

			// Marked handled before dispatch, so enclosing controls do not also scroll.
			eventArgs.Handled = true;

			//** ScrollBars
			foreach (HorizontalScrollBar scrollBar in m_listHorizontalScrollBars)
			{
				scrollBar.OnMouseWheel(eventArgs);
				if (scrollBar.m_scrollMode == ScrollBarBase.ScrollMode.Scaler)
					OnChildNodeChanged(this, scrollBar, 0x200, "");
			}
			foreach (VerticalScrollBar scrollBar in m_listVerticalScrollBars)
			{
				scrollBar.OnMouseWheel(eventArgs);
				if (scrollBar.m_scrollMode == ScrollBarBase.ScrollMode.Scaler)
					OnChildNodeChanged(this, scrollBar, 0x200, "");
			}

			{
				// The chart is redrawn only when the active view reports a change.
				bool updateState = false;
				//** Dispatch
				if (m_chartType == ActiveView.View3D)
					updateState = m_view3D.OnMouseWheel(eventArgs, this);
				else if (m_chartType == ActiveView.ViewPie3D)
					updateState = m_viewPie3D.OnMouseWheel(eventArgs, this);
				else if (m_chartType == ActiveView.ViewXY)
					updateState = m_viewXY.OnMouseWheel(eventArgs, this);
				else if (m_chartType == ActiveView.ViewPolar)
					updateState = m_viewPolar.OnMouseWheel(eventArgs, this);
				else if (m_chartType == ActiveView.ViewSmith)
					updateState = m_viewSmith.OnMouseWheel(eventArgs, this);
				//** Update
				if (updateState)
					InvalidateVisual();
			}
		}
		#endregion

		#region OnMouseLeave method...
		/// <summary>
		/// Resets all internal mouse tracking data.
		/// </summary>
		private void ResetInternalMouse()
		{
			// Reset internal mouse right-click tracking...
			m_bMouseUp = false;
			m_lastClickDidDoubleClick = false;

			m_lastMouseClick = null;

			// int.MinValue never equals a real position, so the next move always counts as new and
			// updates the tooltip.
			m_point = new System.Drawing.Point(int.MinValue, int.MinValue);

			if (m_tooltip != null)
				m_tooltip.ResetInternal();

			RequestRedraw();
		}

		/// <summary>
		/// Represents a method that will handle WPF's MouseLeave events.
		/// </summary>
		private void LightningChartUltimate_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// The state is captured now for the comparison in MouseEnter.
			m_mouseStateAtLeave = new MouseState(e);
			
			//** Disallow resetting internal mouse if disabled changing mouse capture.
			if (m_bMouseCaptureChanging)
			{
				// A leave raised by our own capture change is deferred until mouse up.
				m_bFireMouseLeaveEvent = true;							
				return;
			}
			else 
				MouseLeaveLogic();
		}

		private void MouseLeaveLogic()
		{
			m_mouseEventArgsAtLeave = true;
			// Tracking is kept while a button still holds capture.
			if (!m_mouseStateAtLeave.IsCaptured())
			{
				ResetInternalMouse();
				m_bHaveMousePosition = false;
			}
		}
		#endregion

		#region OnMouseEnter method...
		private void LightningChartUltimate_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			Point ptExactPositionInControl = e.GetPosition(this) ;
			MouseState currentMouseState = new MouseState(e);

			// Mouse enter only when we've also refreshed the MouseLeave event...
			if (m_mouseEventArgsAtLeave)
			{
				// Enter only acts after a leave; a matching state with a captured button keeps
				// tracking.
				m_mouseEventArgsAtLeave = false;
				// Validate that mouse state is still the same...
				if (MouseState.SameState(m_mouseStateAtLeave, currentMouseState))
				{
					// If mouse state is same, reset only if button isn't used...
					if (!currentMouseState.IsCaptured())
						ResetInternalMouse();
				}
				else
					ResetInternalMouse();
			}
		}
		#endregion

		#region OnMouseMove method...

		/// <summary>
		/// Represents a method that will handle WPF's MouseMove events.
		/// </summary>
		protected override void OnMouseMove(System.Windows.Input.MouseEventArgs eventArgs)
		{
			//** Ignore if disposing.
			if (m_bDisposed)
				return;

			// To determine when mouse leave event comes from the observed control (and not from child controls inside the observed control),
			// we need to disable the event in this known fact by setting this flag to true.
			if (m_bMouseCaptureChanging)
			{
				// The first move after a capture change clears the flag and is consumed.
				m_bMouseCaptureChanging = false;
				eventArgs.Handled = true;
			}

			//** Fix for weird LostMouseCapture+MouseUpEvent combination where we're not handling the event...
			if (m_bMouseCaptureLost || m_bMouseUpAfterCaptureLost)
			{
				// One move is skipped after a lost capture, then normal handling resumes.
				m_bMouseCaptureLost = false;
				m_bMouseUpAfterCaptureLost = false;
				
				return;
			}		

			//** Disable
			if (!m_chartOptions.m_bMouseInteraction)
			{
				base.OnMouseMove(eventArgs);
				return;
			}
			SetMouseMotionInternal(eventArgs, false);
			// A move within the same pixel does not update the tooltip.
			if (m_iMouseX == m_point.X && m_iMouseY == m_point.Y)
			{
				base.OnMouseMove(eventArgs);
				return;
			}
			m_point.X = m_iMouseX;
			m_point.Y = m_iMouseY;

			// A 3D or pie drag goes on only while a button is held: a move with none ends the action as the release does
			// (DUC), also one that a two-finger pan or a lost capture left with no release.
			if (Use3D && eventArgs.LeftButton == MouseButtonState.Released && eventArgs.MiddleButton == MouseButtonState.Released && eventArgs.RightButton == MouseButtonState.Released)
				DUC();
			if (m_tooltip != null)
				m_tooltip.OnMouse(eventArgs, MouseEventType.Moved, this);
			// A shown polar data cursor follows the mouse: the chart is drawn again.
			if (m_chartType == ActiveView.ViewPolar && m_viewPolar != null && m_viewPolar.m_dataCursor != null && m_viewPolar.m_dataCursor.m_bVisible)
				RequestRedraw();

			base.OnMouseMove(eventArgs);
		}

		#endregion

		#region OnMouseDown method group...

		protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs eventArgs)
		{
			//** Ignore if disposing.
			if (m_bDisposed)
				return;
			
			SetPixelAlignmentEntries(eventArgs);
			eventArgs.Handled = true;
			// Focus is needed for key input and for focus-gated wheel handling.
			Focus();

			//** Disable
			if (!m_chartOptions.m_bMouseInteraction)
			{
				base.OnMouseDown(eventArgs);
				_RaiseMouseDown(eventArgs);
				return;
			}

			//** Record mouse event...
			bool isCaptured = IsMouseCaptured;
			if (!isCaptured)
			{
				// The flag makes the leave caused by CaptureMouse wait for mouse up.
				m_bMouseCaptureChanging = true;
				CaptureMouse();
				m_bMouseCaptureChanging = false;
			}

			m_lastMouseClick = eventArgs;
			base.OnMouseDown(eventArgs);

			//** Call only click registration if this is the fist mouse click...
			m_bMouseUp = eventArgs.ClickCount == 1;

			// Run core events...
			SetMouseMotionInternal(eventArgs, true);
			// The active view takes the press; whether it used it, the press goes on to the base and the chart's own event.
			if (m_chartType == ActiveView.ViewXY)
				m_viewXY.OnMouse(eventArgs, MouseEventType.Down, this);
			else if (m_chartType == ActiveView.ViewPolar)
				m_viewPolar.OnMouse(eventArgs, MouseEventType.Down, this);
			else if (m_chartType == ActiveView.ViewSmith)
				m_viewSmith.OnMouse(eventArgs, MouseEventType.Down, this);
			else if (m_chartType == ActiveView.View3D)
				m_view3D.OnMouse(eventArgs, MouseEventType.Down, this);
			else if (m_chartType == ActiveView.ViewPie3D)
				m_viewPie3D.OnMouse(eventArgs, MouseEventType.Down, this);

			base.OnMouseDown(eventArgs);
			// The chart's own MouseDown (048's handlers) once per press, after the chart has handled it.
			_RaiseMouseDown(eventArgs);
		}


		protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs eventArgs)
		{
			//** Ignore if disposing.
			if (m_bDisposed)
				return;

			//** Reset scaling continuation...
			IList<Arction.Wpf.Charting.Axes.AxisX> xAxes = m_viewXY.m_listXAxes;
			if (xAxes == null)
				xAxes = new List<Arction.Wpf.Charting.Axes.AxisX>();
			// Every mouse-up ends any ongoing axis scaling; a null axis list is treated as empty.
			foreach (Arction.Wpf.Charting.Axes.AxisX axisX in xAxes)
			{
				if (axisX.m_scalingContinuation != Arction.Wpf.Charting.Axes.AxisXYBase.ScalingContinuation.None)
				{
					axisX.m_scalingContinuation = Arction.Wpf.Charting.Axes.AxisXYBase.ScalingContinuation.None;
					axisX.m_scalingDirection = Arction.Wpf.Charting.Axes.AxisXYBase.ScalingDirection.None;
				}
			}
			IList<Arction.Wpf.Charting.Axes.AxisY> yAxes = m_viewXY.m_listYAxes;
			if (yAxes == null)
				yAxes = new List<Arction.Wpf.Charting.Axes.AxisY>();
			foreach (Arction.Wpf.Charting.Axes.AxisY axisY in yAxes)
			{
				if (axisY.m_scalingContinuation != Arction.Wpf.Charting.Axes.AxisXYBase.ScalingContinuation.None)
				{
					axisY.m_scalingContinuation = Arction.Wpf.Charting.Axes.AxisXYBase.ScalingContinuation.None;
					axisY.m_scalingDirection = Arction.Wpf.Charting.Axes.AxisXYBase.ScalingDirection.None;
				}
			}
		
			//** Mouse capture
			if (IsMouseCaptured && (Mouse.LeftButton == MouseButtonState.Released && Mouse.RightButton == MouseButtonState.Released && Mouse.MiddleButton == MouseButtonState.Released))
			{
				m_bMouseCaptureChanging = true;
				ReleaseMouseCapture();
				m_bMouseCaptureChanging = false;
			}

			//** Disable
			if (!m_chartOptions.m_bMouseInteraction)
			{
				base.OnMouseUp(eventArgs);
				_RaiseMouseUp(eventArgs);
				return;
			}

			// Run core events
			SetMouseMotionInternal(eventArgs, false);
			m_point.X = m_iMouseX;
			m_point.Y = m_iMouseY;

			//** Store args
			m_lastMouseClick = eventArgs;
			base.OnMouseUp(eventArgs);

			//** Fire click if necessary...
			if (m_bMouseUp)
			{
				// OnMouseClick runs first, and Chart_MouseClick fires only if that left the event
				// unhandled.
				OnMouseClick(this, eventArgs);
				if (!eventArgs.Handled)
					FireEvent(Chart_MouseClick, new object[] { this, eventArgs });
				m_bMouseUp = false;
			}

			ClearPixelAlignmentEntries(eventArgs);

			eventArgs.Handled = true;
			// The shown view (m_tooltip) takes the release after the click: its MouseUp ends drags, zoom and pan, and
			// toggles the legend check boxes. The 3D views end their rotation, pan or zoom first (DUC: DHC keeps the
			// pending zoom for the 3D view's MouseUp).
			DUC();
			m_tooltip.OnMouse(eventArgs, MouseEventType.Up, this);

			// The right button opens the context menu on release.
			if (eventArgs.ChangedButton == System.Windows.Input.MouseButton.Right)
				ShowContextMenu();

			base.OnMouseUp(eventArgs);
			//** Potential MouseLeave fire marker...
			if (m_bFireMouseLeaveEvent)
			{
				// A leave deferred during a capture change is handled here.
				MouseLeaveLogic();
				m_bFireMouseLeaveEvent = false;
			}
			// The chart's own MouseUp (048's handlers) once per release, after the chart has handled it.
			_RaiseMouseUp(eventArgs);
		}

		/// <summary>
		/// Opens the context menu of this control, if any.
		/// </summary>
		private void ShowContextMenu()
		{
			if (null != this.ContextMenu)
			{
				this.ContextMenu.PlacementTarget = this;
				this.ContextMenu.IsOpen = true;
			}
		}

		/// <summary>
		/// Called when mouse is clicked on this control.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="routedEventArgs">Event arguments.</param>
		private void OnMouseClick(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			//** Ignore if disposing.
			if (m_bDisposed)
				return;

			//** Disable
			if (!m_chartOptions.m_bMouseInteraction)
				return;

			// Get mouse event and detect whether mouse motion was done...
			System.Windows.Input.MouseEventArgs eventArgs = m_lastMouseClick;
			// A click that follows a double click is swallowed once.
			if (m_lastClickDidDoubleClick)
			{
				m_lastClickDidDoubleClick = false;
				
				return;
			}
			SetMouseMotionInternal(eventArgs, false);
			if (m_chartType == ActiveView.ViewXY && m_viewXY.OnMouse(eventArgs, MouseEventType.Clicked, this))
				return;
			else if (m_chartType == ActiveView.ViewPolar && m_viewPolar.OnMouse(eventArgs, MouseEventType.Clicked, this))
				return;
			else if (m_chartType == ActiveView.ViewSmith && m_viewSmith.OnMouse(eventArgs, MouseEventType.Clicked, this))
				return;
			else if (m_chartType == ActiveView.View3D && m_view3D.OnMouse(eventArgs, MouseEventType.Clicked, this))
				return;
			else if (m_chartType == ActiveView.ViewPie3D)
				m_viewPie3D.OnMouse(eventArgs, MouseEventType.Clicked, this);
		}

		protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs eventArgs)
		{
			//** Ignore if disposing.
			if (m_bDisposed)
				return;

			//** Disable
			if (!m_chartOptions.m_bMouseInteraction)
			{
				base.OnMouseDoubleClick(eventArgs);
				return;
			}

			// This makes the click at the following mouse-up be skipped.
			m_lastClickDidDoubleClick = true;

			// Run core events
			SetMouseMotionInternal(eventArgs, false);
			
			if (m_chartType == ActiveView.ViewXY && m_viewXY.OnMouse(eventArgs, MouseEventType.DoubleClicked, this))
			{
				base.OnMouseDoubleClick(eventArgs);
				return;
			}
			else if (m_chartType == ActiveView.ViewPolar && m_viewPolar.OnMouse(eventArgs, MouseEventType.DoubleClicked, this))
			{
				base.OnMouseDoubleClick(eventArgs);
				return;
			}
			else if (m_chartType == ActiveView.ViewSmith && m_viewSmith.OnMouse(eventArgs, MouseEventType.DoubleClicked, this))
			{
				base.OnMouseDoubleClick(eventArgs);
				return;
			}
			else if (m_chartType == ActiveView.View3D && m_view3D.OnMouse(eventArgs, MouseEventType.DoubleClicked, this))
			{
				base.OnMouseDoubleClick(eventArgs);
				return;
			}
			else if (m_chartType == ActiveView.ViewPie3D && m_viewPie3D.OnMouse(eventArgs, MouseEventType.DoubleClicked, this))
			{
				base.OnMouseDoubleClick(eventArgs);
				return;
			}
			base.OnMouseDoubleClick(eventArgs);
		}

		/// <summary>
		/// Internal functions for mouse motion monitoring and data transform calculation.
		/// </summary>
		/// <param name="eventArgs">Mouse event arguments.</param>
		/// <param name="mouseDown">Whether to store the position as the mouse down position.</param>
		internal Arction.RenderingDefinitions.Double2 SetMouseMotionInternal(System.Windows.Input.MouseEventArgs eventArgs, bool mouseDown = false)
		{
			Arction.RenderingDefinitions.Double2 ptExplicit = SetMouseMotionInternalNoSave(eventArgs);

			// A mouse-down stores only the down position and leaves the current position
			// untouched.
			if (mouseDown)
			{
				m_ptMouseDown = ptExplicit;
				m_iMouseDownX = (int) ptExplicit.X;
				m_iMouseDownY = (int) ptExplicit.Y;
			}
			else
			{
				// Integer coordinates are truncated, e.g. 12.9 becomes 12.
				m_iMouseX = (int) ptExplicit.X;
				m_iMouseY = (int) ptExplicit.Y;
				m_ptMouse = ptExplicit;
				m_bHaveMousePosition = true;
			}

			return ptExplicit;
		}

		internal Arction.RenderingDefinitions.Double2 SetMouseMotionInternalNoSave(System.Windows.Input.MouseEventArgs eventArgs)
		{
			Arction.RenderingDefinitions.Double2 ptExplicit = Arction.RenderingDefinitions.Double2.Zero;
			Point ptExactPositionInControl = eventArgs.GetPosition(this);
			// Positions are converted from device-independent units to pixels. In right-to-left
			// layout X is mirrored, so width 800 with X 100 at scale 1.25 gives 800 - 125 = 675.
			if (FlowDirection == FlowDirection.RightToLeft)
				ptExplicit.X = m_width - ptExactPositionInControl.X * m_dpiScaleX;
			else
				ptExplicit.X = ptExactPositionInControl.X * m_dpiScaleX;
			ptExplicit.Y = ptExactPositionInControl.Y * m_dpiScaleY;
			return ptExplicit;
		}

		#endregion
	}
}
