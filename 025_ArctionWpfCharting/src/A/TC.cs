/*
 * Turns chart drawing requests into GDI+ or SVG output for one chart. FreeGraphics picks the
 * drawing target from the owner's cache mode. The target is an export bitmap, a metafile written
 * to the export path or to a temp file, an SVG recorder in directDrawing, the View2D form bitmap,
 * or a preview Graphics lent by the chart. FreeGraphicsAfterDrawing then writes any export file
 * and drops the target. Builder methods such as Lines, Triangles, PointShapes,
 * Draw1RectangleGradient and Arrow pack geometry, pens, brushes and per-vertex colors into
 * PrimitivePaintObject packets, and Draw replays a packet onto whichever target is live. Clipping
 * shapes build up in two paths and a bounds rectangle, and reach the target only when
 * UpdateClippingRegion or SetClippingBounds is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Views;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using PointF = System.Drawing.PointF;
using BorderType = Arction.RenderingDefinitions.BorderType;
using Direction = Arction.RenderingDefinitions.Direction;
using LinePattern = Arction.RenderingDefinitions.LinePattern;
using GradientFillPoint = Arction.RenderingDefinitions.GradientFillPoint;
using MessageSeverity = Arction.RenderingDefinitions.MessageSeverity;
using BitmapFillLayout = Arction.RenderingDefinitions.BitmapFillLayout;

namespace A
{
	// Encapsulates GDI Graphics with a control for drawing chart indicators without a direct 
	// reference to the GDI Graphics.
	internal partial class TC : IDisposable
	{
		/// <summary>
		/// Source of the cache mode, the export path and the LightningChart whose pixel size sets
		/// every bitmap made here. FreeGraphics reads these again on each call, so a change to them
		/// takes effect only at the next FreeGraphics.
		/// </summary>
		private OC owner;

		/// <summary>
		/// GDI+ target for every mode except SVG, where it stays unused and directDrawing receives
		/// the drawing. Whether this class may dispose it is decided by ownGraphics.
		/// </summary>
		internal Graphics myGraphics;
		/// <summary>
		/// Target created only when FreeGraphics runs in SVG mode. FreeGraphicsAfterDrawing turns
		/// its content into SVG text and sets it back to null, so each SVG export starts from a new
		/// one.
		/// </summary>
		internal HJ directDrawing;
		/// <summary>
		/// Graphics on m_bitmap whose device context handle is held while a metafile records
		/// against it. Every path that drops it calls ReleaseHdc before Dispose, to pair the GetHdc
		/// made when the metafile was created.
		/// </summary>
		private Graphics hdc;
		private Metafile metafile;
		/// <summary>
		/// In Bitmap mode, the image that is saved to exportPath. In the two metafile modes, the
		/// surface that supplies the reference device context for hdc.
		/// </summary>
		private Bitmap m_bitmap;
		private string exportPath;
		/// <summary>
		/// Last bounds passed to SetClippingBounds. UpdateClipping applies it again and
		/// ClippingBoundsF returns it.
		/// </summary>
		RectangleF rect;
		/// <summary>
		/// Cache mode captured by the last FreeGraphics. FreeGraphicsAfterDrawing, Draw and the
		/// text, border and image methods branch on this copy, not on the owner's current mode.
		/// </summary>
		NC drawingMode;
		internal bool m_bPending;
		private LightningChart m_chart;
		/// <summary>
		/// Temp path that EnhancedMetaFile mode records into. FreeGraphicsAfterDrawing copies it to
		/// exportPath and then deletes it.
		/// </summary>
		private string tempFile;
		internal bool m_bDisposed;

		// When false, the graphics is not owned here and must not be disposed.
		bool ownGraphics = true;
		internal bool m_bEnabled = true;
		internal bool m_bAllowed = true;

		[NonSerialized]
		private GraphicsPath ClippingGraphicsPath = new GraphicsPath( FillMode.Winding );
		[NonSerialized]
		private GraphicsPath ExcludingGraphicsPath = new GraphicsPath( FillMode.Winding );

		/// <summary>
		/// The constructor calls FreeGraphics at once, so the owner's cache mode and, for the
		/// export modes, its export path must already be set. A null export path in Bitmap,
		/// metafile or SVG mode throws from here.
		/// </summary>
		public TC( OC owner, LightningChart chart )
		{
			this.owner = owner;
			this.m_chart = chart;
			this.Prepare();
		}

		public void Dispose()
		{
			this.Clean( true );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Marks the instance disposed. When managed is true it also disposes the GDI+ objects it
		/// owns. The preview Graphics, and any Graphics flagged as not owned, are left to their
		/// source. The four target fields are nulled in both cases.
		/// </summary>
		void Clean( bool managed )
		{
			m_bDisposed = true;
			if ( managed )
			{
				// Preview mode and ownGraphics == false both mean the Graphics came from the chart
				// and must survive this object.
				if ( myGraphics != null && drawingMode != NC.Preview && ownGraphics )
					myGraphics.Dispose();

				if ( hdc != null )
				{
					// The device context taken by GetHdc is handed back before the Graphics that
					// lent it is disposed.
					hdc.ReleaseHdc();
					hdc.Dispose();
				}
				if ( metafile != null )
					metafile.Dispose();
				if ( m_bitmap != null )
					m_bitmap.Dispose();
				if ( ClippingGraphicsPath != null )
					ClippingGraphicsPath.Dispose();
				if ( ExcludingGraphicsPath != null )
					ExcludingGraphicsPath.Dispose();
			}
			myGraphics = null;
			hdc = null;
			metafile = null;
			m_bitmap = null;
		}

		private void Prepare()
		{
			FreeGraphics();
		}

		/// <summary>
		/// Drops the previous owned target and builds a new one for the owner's current cache mode.
		/// Call it before each frame or export, because each export mode needs a fresh surface and
		/// the bitmap of the last export has been disposed. FreeGraphicsAfterDrawing is the closing
		/// half of the pair.
		/// </summary>
		public void FreeGraphics()
		{
			if ( myGraphics != null && ownGraphics )
			{
				myGraphics.Dispose();
				myGraphics = null;
			}
			//Dispose old m_bitmap
			if ( m_bitmap != null )
			{
				m_bitmap.Dispose();
				m_bitmap = null;
			}

			// The mode and path are captured here, and later methods use these copies until the
			// next FreeGraphics.
			drawingMode = this.owner.CacheMode;
			exportPath = this.owner.ExportPath;
			// The old flag is kept so the default case can restore it for a target it does not
			// replace. Every named mode sets the flag again: Preview sets it to false and the rest
			// to true.
			bool previousOwnGraphics = ownGraphics;
			ownGraphics = true;
			switch ( drawingMode )
			{
				//Export to bitmap:
				case NC.Bitmap:
					{
						//Create bitmap
						if ( exportPath != null )
						{
							if ( m_bitmap != null )
								m_bitmap.Dispose();
							// The bitmap matches the chart's pixel size, so the export has the
							// same pixels as the control.
							m_bitmap = new Bitmap( this.owner.LightningChart.PixelWidth, this.owner.LightningChart.PixelHeight );

							myGraphics = Graphics.FromImage( this.m_bitmap );
							break;
						}
						else
							throw new Exception( "Bitmap drawing is not successful. Export path is null." );
					}
				// Silverlight mode is rejected both here and in FreeGraphicsAfterDrawing.
				case NC.Silverlight:
					throw new NotImplementedException( "Silverlight not supported anymore" );

				//Export to Windows metafile:
				case NC.WindowsMetaFile:
					{
						if ( exportPath != null )
						{
							//Create bitmap
							if ( this.m_bitmap != null )
								this.m_bitmap.Dispose();
							// The bitmap is only a reference surface here. The drawing goes into
							// the metafile, not into these pixels.
							this.m_bitmap = new Bitmap( this.owner.LightningChart.PixelWidth, this.owner.LightningChart.PixelHeight );
							if ( this.hdc != null )
							{
								this.hdc.ReleaseHdc();
								this.hdc.Dispose();
							}
							this.hdc = Graphics.FromImage( this.m_bitmap );
							if ( this.metafile != null )
								this.metafile.Dispose();
							// The metafile is bound to the bitmap's device context for its
							// reference resolution and writes directly to exportPath. EmfPlusDual
							// stores both GDI+ records and plain EMF records.
							this.metafile = new Metafile( exportPath, this.hdc.GetHdc(), EmfType.EmfPlusDual );
							this.myGraphics = Graphics.FromImage( this.metafile );
							break;
						}
						else
							throw new Exception( "Metafile drawing is not successful. Export path is null." );
					}
				//Export to Enhanced metafile:
				case NC.EnhancedMetaFile:
					{
						if ( exportPath != null )
						{
							//Create bitmap
							if ( m_bitmap != null )
								m_bitmap.Dispose();
							m_bitmap = new Bitmap( this.owner.LightningChart.PixelWidth, this.owner.LightningChart.PixelHeight );
							if ( hdc != null )
							{
								hdc.ReleaseHdc();
								hdc.Dispose();
							}
							// Same layout as WindowsMetaFile, except that the recording goes into
							// a temp file with EMF records only. FreeGraphicsAfterDrawing moves it
							// to exportPath through WindowsHelper.CopyTempToWBFEMF.
							hdc = Graphics.FromImage( m_bitmap );
							if ( metafile != null )
								metafile.Dispose();
							tempFile = Path.GetTempFileName();
							this.metafile = new Metafile( tempFile, hdc.GetHdc(), EmfType.EmfOnly );
							this.myGraphics = Graphics.FromImage( this.metafile );
							break;
						}
						else
							throw new Exception( "Metafile drawing is not successful. Export path is null." );
					}
				//Export to SVG file:
				case NC.SVG:
					{
						// No Graphics is made in SVG mode. Drawing calls check drawingMode and go
						// to directDrawing, which is sized to the chart's pixels.
						if ( exportPath != null )
							this.directDrawing = new HJ( m_chart.PixelWidth, m_chart.PixelHeight );
						else
							throw new Exception( "SVG drawing is not successful. Export path is null." );
						break;
					}
				case NC.View2D:
					{
						// Draws into the View2D form bitmap and reuses it while its size still
						// matches. For example, a resize from 800x600 to 1024x768 disposes the old
						// bitmap and creates a new one. When SurfaceSpace is not a View2D, no new
						// Graphics is created.
						if ( this.owner.LightningChart.SurfaceSpace != null && this.owner.LightningChart.SurfaceSpace is View2D )
						{
							View2D viewSpace = this.owner.LightningChart.SurfaceSpace as View2D;
							// The view's m_bResizing flag is read before the bitmap work and
							// written back after it, so the flag keeps the value it had when this
							// method started.
							bool bResizing = viewSpace.m_bResizing;
							if ( viewSpace.m_bitmapForm == null || viewSpace.m_bitmapForm.Width != this.owner.LightningChart.PixelWidth || viewSpace.m_bitmapForm.Height != this.owner.LightningChart.PixelHeight )
							{
								if ( viewSpace.m_bitmapForm != null )
								{
									viewSpace.m_bitmapForm.Dispose();
									viewSpace.m_bitmapForm = null;
								}
								viewSpace.m_bitmapForm = new Bitmap( this.owner.LightningChart.PixelWidth, this.owner.LightningChart.PixelHeight );
							}

							this.myGraphics = Graphics.FromImage( viewSpace.m_bitmapForm );
							viewSpace.m_bResizing = bResizing;
						}

						break;
					}
				case NC.Preview:
					{
						// The preview Graphics is lent by the chart. Setting ownGraphics to false
						// keeps FreeGraphics, FreeGraphicsAfterDrawing and Clean from disposing
						// it.
						this.myGraphics = this.owner.LightningChart.PreviewGraphics;
						ownGraphics = false;
						break;
					}
				default:
					{
						// Modes not listed keep whatever myGraphics is left and the ownership flag
						// they had before.
						ownGraphics = previousOwnGraphics;
						break;
					}
			}
		}

		/// <summary>
		/// Finishes a frame. It first disposes the owned Graphics, except in Preview and View2D
		/// mode where the Graphics is kept, and then completes the export for the captured mode.
		/// For the metafile modes, disposing the recording Graphics first ends the recording before
		/// the metafile object itself is disposed.
		/// </summary>
		public void FreeGraphicsAfterDrawing()
		{
			if ( myGraphics != null && drawingMode != NC.Preview && drawingMode != NC.View2D && ownGraphics )
			{
				myGraphics.Dispose();
				myGraphics = null;
			}
			StreamWriter write;
			switch ( drawingMode )
			{
				//Export to bitmap:
				case NC.Bitmap:
					// The format is chosen by a case-sensitive substring test, not by the final
					// extension. "a.jpg.png" is saved as JPEG because the .jpg test comes first,
					// and "A.JPG" or any path without a listed substring is saved as PNG.
					if ( exportPath.Contains( ".jpg" ) || exportPath.Contains( ".jpeg" ) )
						this.m_bitmap.Save( exportPath, System.Drawing.Imaging.ImageFormat.Jpeg );
					else if ( exportPath.Contains( ".gif" ) )
						this.m_bitmap.Save( exportPath, System.Drawing.Imaging.ImageFormat.Gif );
					else if ( exportPath.Contains( ".bmp" ) )
						this.m_bitmap.Save( exportPath, System.Drawing.Imaging.ImageFormat.Bmp );
					else
						this.m_bitmap.Save( exportPath, System.Drawing.Imaging.ImageFormat.Png );

					// The export bitmap is released here, and the next FreeGraphics creates a new
					// one.
					this.m_bitmap.Dispose();
					this.m_bitmap = null;
					break;
				case NC.Silverlight:
					throw new NotImplementedException( "Silverlight not supported anymore" );
				case NC.WindowsMetaFile:
					// The metafile is disposed first so its file at exportPath is closed. Then the
					// reference device context is released and the Graphics that lent it is
					// disposed.
					if ( this.metafile != null )
					{
						this.metafile.Dispose();
						this.metafile = null;
					}
					if ( this.hdc != null )
					{
						this.hdc.ReleaseHdc();
						this.hdc.Dispose();
						this.hdc = null;
					}
					break;
				case NC.EnhancedMetaFile:
					{
						// Both objects are released before the copy, so the temp file is complete
						// and closed when CopyTempToWBFEMF reads it and File.Delete removes it.
						if ( this.hdc != null )
						{
							this.hdc.ReleaseHdc();
							this.hdc.Dispose();
							this.hdc = null;
						}
						if ( this.metafile != null )
						{
							this.metafile.Dispose();
							this.metafile = null;
						}
						WindowsHelper.CopyTempToWBFEMF( this.owner.LightningChart.Handle, this.tempFile, exportPath );
						File.Delete( this.tempFile );

						break;
					}
				//Export to SVG
				case NC.SVG:
					// The whole SVG document is built as one string and written with
					// File.CreateText, which replaces any existing file at exportPath.
					string sFile = directDrawing.ToSvgString();

					write = File.CreateText( exportPath );
					write.Write( sFile );
					write.Close();
					this.directDrawing = null;
					break;
			}
		}

		//*********************************************************
		//Graphics functions:
		//*********************************************************

		internal void Draw( List<PrimitivePaintObject> packets )
		{
			// Each packet is drawn in list order with dispose set to true, so its pen and brush
			// are disposed and the packets cannot be drawn again.
			foreach ( var packet in packets )
			{
				Draw( packet, true );
			}
		}

		internal void UpdateClippingRegion( Rectangle rect )
		{
			// The rectangle is only added to the collected path. Nothing reaches the target until
			// UpdateClippingRegion() is called.
			ClippingAddRect( this.ClippingGraphicsPath, rect );
		}

		internal void UpdateClippingRegion( List<PrimitivePaintObject> packets )
		{
			foreach ( var packet in packets )
			{
				ClippingAddPrimitive( ClippingGraphicsPath, packet );
			}
		}

		internal void AddClippingRegion( PrimitivePaintObject packet )
		{
			this.UpdateClippingRegion( packet );
		}

		internal void AddClippingRegion( RectangleF rect )
		{
			// The values are cut to integers, not rounded. For example, (10.7, 5.2, 20.9, 3.9)
			// becomes (10, 5, 20, 3), so a clip can lose up to a pixel on each side.
			Rectangle rectInt = new Rectangle( (int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height );
			this.UpdateClippingRegion( rectInt );
		}

		internal void UpdateClippingRegion( PrimitivePaintObject packet )
		{
			if ( packet == null )
				return;
			ClippingAddPrimitive( this.ClippingGraphicsPath, packet );
		}

		/// <summary>
		/// Replaces both collected paths with empty ones. A clip already set on the target stays
		/// until SetClippingBounds or the next applied region changes it.
		/// </summary>
		internal void ResetClipping()
		{
			if ( ClippingGraphicsPath != null )
				ClippingGraphicsPath.Dispose();
			if ( ExcludingGraphicsPath != null )
				ExcludingGraphicsPath.Dispose();
			ClippingGraphicsPath = new GraphicsPath( FillMode.Winding );
			ExcludingGraphicsPath = new GraphicsPath( FillMode.Winding );
		}

		/// <summary>
		/// Applies the collected paths. It first intersects the current clip with the inclusion
		/// path and then removes the exclusion path. An empty path is skipped, so with nothing
		/// collected the clip is left as it is. SetClippingBounds replaces the clip outright, so it
		/// must run before this call or the path clipping is lost. The SVG target receives only the
		/// intersect step.
		/// </summary>
		internal void UpdateClippingRegion()
		{
			if ( myGraphics != null )
			{
				if ( ClippingGraphicsPath != null && 0 < ClippingGraphicsPath.PointCount )
					myGraphics.SetClip( ClippingGraphicsPath, CombineMode.Intersect );

				if ( ExcludingGraphicsPath != null && 0 < ExcludingGraphicsPath.PointCount )
				{
					myGraphics.SetClip( ExcludingGraphicsPath, CombineMode.Exclude );
				}
			}
			else if ( directDrawing != null && ClippingGraphicsPath != null && 0 < ClippingGraphicsPath.PointCount )
			{
				this.directDrawing.SetClip( ClippingGraphicsPath, CombineMode.Intersect );
			}
		}

		/// <summary>
		/// Excludes a shape from the clipping region.
		/// </summary>
		internal void ExcludeFromClipping( PrimitivePaintObject packet )
		{
			if ( packet == null )
				return;
			ClippingAddPrimitive( this.ExcludingGraphicsPath, packet );
		}

		internal void UpdateClipping()
		{
			// Sets the stored bounds rectangle on the target again, for example after a new
			// Graphics has been created by FreeGraphics.
			this.SetClippingBounds( rect );
		}

		private static void ClippingAddRect( GraphicsPath g, System.Drawing.Rectangle rect )
		{
			// An empty Rectangle adds nothing to the path.
			if ( rect.IsEmpty )
				return;
			g.AddRectangle( rect );
		}

		/// <summary>
		/// Adds a packet's shape to a clip path, reading its vertices the same way Draw does. A
		/// polygon needs at least three vertices. Rectangles come as corner pairs, and triangles
		/// come as groups of three. Packet types without an area, such as lines, circles and
		/// images, add nothing.
		/// </summary>
		private static void ClippingAddPrimitive( GraphicsPath g, PrimitivePaintObject p )
		{
			if ( p == null )
				return;
			int c = p.Vertices.Count;
			// Add points into the clip path:
			switch ( p.PaintType )
			{
				case PrimitivePaintObject.PrimitiveType.Polygon:
					{
						if ( 3 <= c )
							g.AddPolygon( p.Vertices.ToArray() );
						break;
					}
				case PrimitivePaintObject.PrimitiveType.Rectangles:
					{
						// Rectangle, rectangle list:
						PointF t, d;
						float w, h;
						RectangleF rectClip;
						// Width and height are absolute differences, but the rectangle is anchored
						// at the first vertex of each pair. The pair (10,10),(4,20) adds a 6x10
						// rectangle at (10,10), which spans X 10 to 16, not 4 to 10.
						for ( int i = 0; i < c; i += 2 )
						{
							d = p.Vertices[i + 1];
							w = (float)System.Math.Abs( d.X - p.Vertices[i].X );
							d = p.Vertices[i + 1];
							h = (float)System.Math.Abs( d.Y - p.Vertices[i].Y );
							t = p.Vertices[i];
							rectClip = new RectangleF( t.X, p.Vertices[i].Y, w, h );
							g.AddRectangle( rectClip );
						}
						break;
					}
				case PrimitivePaintObject.PrimitiveType.Triangles:
					// Triangle list:
					PointF[] vertices = new PointF[3];
					// The loop reads three vertices per step, so the vertex count is expected to
					// be a multiple of three.
					for ( int i = 0; i < c; )
					{
						vertices[0] = p.Vertices[i++];
						vertices[1] = p.Vertices[i++];
						vertices[2] = p.Vertices[i++];
						g.AddPolygon( vertices );
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Sends one packet to the live target, choosing how to read the vertices from PaintType. A
		/// null packet or one with no vertices draws nothing. Exceptions thrown while drawing are
		/// caught inside this method. When dispose is true, the packet's pen and brush are disposed
		/// afterwards.
		/// </summary>
		internal void Draw( PrimitivePaintObject packet, bool dispose = true )
		{
			try
			{
				if ( packet != null && 0 < packet.Vertices.Count )
				{
					// The GDI+ Graphics is used only outside SVG mode, and directDrawing only in
					// SVG mode. If the target for the current mode is missing, every branch draws
					// nothing.
					bool useGraphics = myGraphics != null && drawingMode != NC.SVG;
					bool useDirectDrawing = directDrawing != null && drawingMode == NC.SVG;

					int vertexCount = packet.Vertices.Count;
					switch ( packet.PaintType )
					{
						case PrimitivePaintObject.PrimitiveType.Images:
							for ( int i = 0; i < vertexCount; i++ )
							{
								if ( useGraphics )
								{
									// Only the translation of the current transform is kept. Any
									// scale or rotation on it is dropped while the image is drawn.
									// The image is rotated by -ImageRotation about its own center,
									// moved to the vertex plus the old offset, and the saved
									// transform is then put back.
									System.Drawing.Drawing2D.Matrix g = myGraphics.Transform;
									float x = g.OffsetX;
									float y = g.OffsetY;
									myGraphics.Transform = new System.Drawing.Drawing2D.Matrix();
									myGraphics.RotateTransform( -packet.ImageRotation );
									myGraphics.TranslateTransform( packet.Vertices[i].X + x, packet.Vertices[i].Y + y, MatrixOrder.Append );
									myGraphics.DrawImage( packet.Image, -packet.ImageW / 2, -packet.ImageH / 2, packet.ImageW, packet.ImageH );
									myGraphics.Transform = g;
								}
								else if ( useDirectDrawing )
								{
									System.Drawing.Drawing2D.Matrix g = directDrawing.myTransformation;
									float x = g.OffsetX;
									float y = g.OffsetY;
									directDrawing.myTransformation = new System.Drawing.Drawing2D.Matrix();
									directDrawing.RotateTransform( -packet.ImageRotation );
									// In SVG the image is centered and drawn using the bitmap's
									// own pixel size. ImageW and ImageH are used only on the GDI+
									// path.
									directDrawing.TranslateTransform( packet.Vertices[i].X + x - ((Bitmap)packet.Image).Width / 2, packet.Vertices[i].Y + y - ((Bitmap)packet.Image).Height / 2, MatrixOrder.Append );
									directDrawing.DrawImage( (Bitmap)packet.Image );
									directDrawing.myTransformation = g;
								}
							}
							break;
						case PrimitivePaintObject.PrimitiveType.Circles:
							// When BrushCollection holds exactly one color per vertex, a single
							// SolidBrush is recolored for each circle. Otherwise every circle uses
							// packet.Brush. Each circle is centered on its vertex with size ImageW
							// x ImageH.
							bool gradient = packet.BrushCollection.Count == packet.Vertices.Count;
							Brush brushUse = packet.Brush;
							SolidBrush brush = new SolidBrush( Color.Red );
							if ( gradient )
								brushUse = brush;
							for ( int i = 0; i < vertexCount; i++ )
							{
								if ( gradient )
								{
									brush.Color = packet.BrushCollection[i];
								}
								if ( useGraphics )
								{
									myGraphics.FillEllipse( brushUse, packet.Vertices[i].X - (packet.ImageW / 2), packet.Vertices[i].Y - (packet.ImageH / 2), packet.ImageW, packet.ImageH );
								}
								else if ( useDirectDrawing )
								{
									directDrawing.FillEllipse( brushUse, packet.Vertices[i].X - (packet.ImageW / 2), packet.Vertices[i].Y - (packet.ImageH / 2), packet.ImageW, packet.ImageH );
								}
							}
							break;
						case PrimitivePaintObject.PrimitiveType.CirclesGradient:
							// Each vertex uses its own color from BrushCollection, so the
							// collection must have at least as many entries as there are vertices.
							SolidBrush brush2 = new SolidBrush( packet.BrushCollection[0] );
							for ( int i = 0; i < vertexCount; i++ )
							{
								brush2.Color = packet.BrushCollection[i];
								if ( useGraphics )
								{
									myGraphics.FillEllipse( brush2, packet.Vertices[i].X - (packet.ImageW / 2), packet.Vertices[i].Y - (packet.ImageH / 2), packet.ImageW, packet.ImageH );
								}
								else if ( useDirectDrawing )
								{
									directDrawing.FillEllipse( brush2, packet.Vertices[i].X - (packet.ImageW / 2), packet.Vertices[i].Y - (packet.ImageH / 2), packet.ImageW, packet.ImageH );
								}
							}
							break;
						case PrimitivePaintObject.PrimitiveType.LinesGradient:
							// Vertices form segment pairs, and the segment starting at i2 takes
							// the color at i2 * iDepth. For example, 4 vertices with 8 colors give
							// iDepth 2, so the two segments are colored with entries 0 and 4. The
							// pen's color is changed in place.
							int iDepth = packet.TwoPointPrimitive.Count / vertexCount;
							var artA = packet.Vertices.ToArray();
							int i2 = 0;
							vertexCount = artA.Length;
							for ( ; i2 < vertexCount; i2 += 2 )
							{
								packet.Pen.Color = packet.TwoPointPrimitive[i2 * iDepth];
								if ( useGraphics )
								{
									myGraphics.DrawLine( packet.Pen, artA[i2], artA[i2 + 1] );
								}
								else if ( useDirectDrawing )
								{
									directDrawing.DrawLine( packet.Pen, artA[i2], artA[i2 + 1] );
								}
							}
							break;
						case PrimitivePaintObject.PrimitiveType.LinesGradient2Point:
							// Vertices are drawn as separate segments (0-1, 2-3, and so on). When
							// colors are present, each segment takes the color of its first
							// vertex.
							var artB = packet.Vertices.ToArray();
							int i3 = 0;
							vertexCount = artB.Length;
							bool hasColor = packet.BrushCollection.Count > 0;
							for ( ; i3 < vertexCount; i3 += 2 )
							{
								if ( hasColor )
								{
									packet.Pen.Color = packet.BrushCollection[i3];
								}
								if ( useGraphics )
								{
									myGraphics.DrawLine( packet.Pen, artB[i3], artB[i3 + 1] );
								}
								else if ( useDirectDrawing )
								{
									directDrawing.DrawLine( packet.Pen, packet.Vertices[i3], packet.Vertices[i3 + 1] );
								}
							}
							break;
						case PrimitivePaintObject.PrimitiveType.Line:
							// Long polylines are drawn in chunks of at most 8000 points. The start
							// index moves by 7999, so neighbouring chunks share one vertex and the
							// line stays connected. For example, 20000 vertices give chunks
							// starting at 0, 7999 and 15998, with 8000, 8000 and 4002 points. A
							// polyline with fewer than 2 vertices draws nothing.
							if ( 8000 < vertexCount )
							{
								int index = 0;
								var pointFsx = packet.Vertices.ToArray();
								vertexCount = pointFsx.Length;

								// Don't allow array length over 8K.
								// Repeat until the polygon ends:
								for ( ; index < vertexCount; index += (8000 - 1) )
								{
									int n = 8000;
									if ( packet.Vertices.Count - index < 8000 )
										n = packet.Vertices.Count - index;

									PointF[] pointFs = new PointF[n];
									System.Array.Copy( pointFsx, index, pointFs, 0, n );
									if ( useGraphics )
									{
										myGraphics.DrawLines( packet.Pen, pointFs );
									}
									else if ( useDirectDrawing )
									{
										directDrawing.DrawLines( packet.Pen, pointFs );
									}
								}
								break;
							}
							else if ( vertexCount < 2 )
								break;
							if ( useGraphics )
							{
								myGraphics.DrawLines( packet.Pen, packet.Vertices.ToArray() );
								break;
							}
							if ( !useDirectDrawing )
								break;
							directDrawing.DrawLines( packet.Pen, packet.Vertices.ToArray() );
							break;
						case PrimitivePaintObject.PrimitiveType.Rectangles:
							// Vertices come as corner pairs and each rectangle is anchored at its
							// first corner. The <= float.MaxValue test is false for infinite or
							// NaN sizes, so those rectangles are skipped. When BrushCollection is
							// not empty, each rectangle takes the color at the index of its first
							// corner.
							for ( int i = 0; i < vertexCount; i += 2 )
							{
								float width = (float)System.Math.Abs( packet.Vertices[i + 1].X - packet.Vertices[i].X );
								float height = (float)System.Math.Abs( packet.Vertices[i + 1].Y - packet.Vertices[i].Y );

								if ( width <= float.MaxValue && height <= float.MaxValue )
								{
									var rectangle = new RectangleF( packet.Vertices[i].X, packet.Vertices[i].Y, width, height );
									if ( 0 < packet.BrushCollection.Count )
									{
										Brush rectBrush = new SolidBrush( packet.BrushCollection[i] );
										if ( useGraphics )
										{
											myGraphics.FillRectangle( rectBrush, rectangle );
										}
										else if ( useDirectDrawing )
										{
											directDrawing.FillRectangle( rectBrush, rectangle );
										}
									}
									else if ( useGraphics )
									{
										myGraphics.FillRectangle( packet.Brush, rectangle );
									}
									else if ( useDirectDrawing )
									{
										directDrawing.FillRectangle( packet.Brush, rectangle );
									}
								}
							}
							break;
						case PrimitivePaintObject.PrimitiveType.Triangles:
							// Vertices are read in groups of three. With a color list, each
							// triangle uses the color of its third vertex (triangleIndex - 1 after
							// the three reads). Without one, every triangle uses packet.Brush.
							PointF[] triangle = new PointF[3];
							int triangleIndex = 0;
							SolidBrush triangleBrush = null;
							while ( triangleIndex < vertexCount )
							{
								triangle[0] = packet.Vertices[triangleIndex++];
								triangle[1] = packet.Vertices[triangleIndex++];
								triangle[2] = packet.Vertices[triangleIndex++];
								if ( 0 < packet.BrushCollection.Count )
								{
									triangleBrush = new SolidBrush( packet.BrushCollection[triangleIndex - 1] );
									if ( useGraphics )
									{
										myGraphics.FillPolygon( triangleBrush, triangle );
									}
									else if ( useDirectDrawing )
									{
										directDrawing.FillPolygon( triangleBrush, triangle );
									}
								}
								else if ( useGraphics )
								{
									myGraphics.FillPolygon( packet.Brush, triangle );
								}
								else if ( useDirectDrawing )
								{
									directDrawing.FillPolygon( packet.Brush, triangle );
								}
							}
							break;
						case PrimitivePaintObject.PrimitiveType.Polygon:
							// The whole vertex list is filled as one polygon with packet.Brush.
							if ( useGraphics )
							{
								myGraphics.FillPolygon( packet.Brush, packet.Vertices.ToArray() );
								break;
							}
							if ( !useDirectDrawing )
								break;
							directDrawing.FillPolygon( packet.Brush, packet.Vertices.ToArray() );
							break;
						case PrimitivePaintObject.PrimitiveType.NeighbourPolygons:
							// Vertices are split into polygons of NeighbourColorAmount points
							// each. For example, 12 vertices with an amount of 4 give 3 polygons.
							// Integer division drops any trailing vertices that do not make a
							// whole polygon. A polygon's color is the one stored at its first
							// vertex.
							int polygonCount = packet.Vertices.Count / packet.NeighbourColorAmount;
							int offset = 0;
							PointF[] polygon = new PointF[packet.NeighbourColorAmount];
							PointF[] allVertexes = packet.Vertices.ToArray();

							SolidBrush brushX = null;

							Color currentColor = Color.Black;

							for ( int i = 0; i < polygonCount; i++ )
							{
								Array.Copy( allVertexes, offset, polygon, 0, packet.NeighbourColorAmount );
								if ( 0 < packet.BrushCollection.Count )
								{
									// Avoid creating a new brush for each polygon of the same color:
									if ( brushX == null || currentColor != packet.BrushCollection[offset] )
									{
										currentColor = packet.BrushCollection[offset];
										brushX = new SolidBrush( currentColor );
									}

									if ( useGraphics )
									{
										myGraphics.FillPolygon( brushX, polygon );
									}
									else if ( useDirectDrawing )
									{
										directDrawing.FillPolygon( brushX, polygon );
									}
								}
								else if ( useGraphics )
								{
									myGraphics.FillPolygon( packet.Brush, polygon );
								}
								else if ( useDirectDrawing )
								{
									directDrawing.FillPolygon( packet.Brush, polygon );
								}
								offset += packet.NeighbourColorAmount;
							}
							break;
					}
				}
			}
			catch ( Exception ex )
			{
				// The exception's HRESULT is compared with these two values. Only a match is
				// reported, as an Information message through m_chart.CIC. Any other exception is
				// caught without a message, so one failing packet does not stop the rest of the
				// frame.
				int i = -2146233066;
				int j = -2147467259;
				//Bitmap image too small to draw packet can be ignored
				if ( Marshal.GetHRForException( ex ).Equals( i ) || Marshal.GetHRForException( ex ).Equals( j ) )
				{
					this.m_chart.CIC( MessageSeverity.Information, MessageType.DrawingOfImageFailed, this,
						"Drawing of a bitmap failed. If this happens after a series has been added when cache mode is set to \"Bitmap\", please set the cache mode to \"None (render directly onto control)\".", ex.StackTrace, false, ex );
				}
			}
			// Placed after the try/catch, so the pen and brush are also released when drawing
			// threw.
			if ( dispose == true )
			{
				DeletePackaet( packet );
				packet = null;
			}
		}

		/// <summary>
		/// Disposes and nulls the packet's brush and pen but leaves its vertices and colors. It is
		/// static so that code holding no TC can release a packet it will not draw. DeletePackage
		/// calls it.
		/// </summary>
		public static void DeletePackaet( PrimitivePaintObject p )
		{
			if ( p != null )
			{
				if ( p.Brush != null )
				{
					p.Brush.Dispose();
					p.Brush = null;
				}
				if ( p.Pen != null )
				{
					p.Pen.Dispose();
					p.Pen = null;
				}
			}
		}

		public void DeletePackage( PrimitivePaintObject p )
		{
			DeletePackaet( p );
		}

		/// <summary>
		/// Copies the points into the PointFloat type that the next overload takes, then builds the
		/// same line packet.
		/// </summary>
		internal PrimitivePaintObject Lines( Arction.RenderingDefinitions.PointFloat[] p, bool precise, LineStyle lineStyle, bool FillEnds )
		{
			if ( p == null )
				return null;

			int length = p.Length;
			var p2 = new PointFloat[length];
			for ( int i = 0; i < length; i++ )
			{
				p2[i].X = p[i].X;
				p2[i].Y = p[i].Y;
			}
			return Lines( p2, precise, lineStyle, FillEnds );
		}

		/// <summary>
		/// Builds a polyline packet from a LineStyle. precise selects LinesGradient2Point, which
		/// Draw reads as separate segments, and otherwise the packet is a connected Line. FillEnds
		/// selects round caps and joins instead of flat caps with clipped miters. Fewer than 2
		/// points returns null.
		/// </summary>
		internal PrimitivePaintObject Lines( PointFloat[] p, bool precise, LineStyle lineStyle, bool FillEnds )
		{
			if ( p == null || p.Length < 2 )
				return null;

			PrimitivePaintObject packet = new PrimitivePaintObject( precise ? PrimitivePaintObject.PrimitiveType.LinesGradient2Point : PrimitivePaintObject.PrimitiveType.Line );

			packet.Pen = new Pen( lineStyle.m_color );
			packet.Pen.Width = lineStyle.m_fWidth;
			// The style starts as Custom and the pattern switch below sets it. Solid sets the
			// style back to Solid, and the other patterns assign DashPattern, whose entries GDI+
			// measures in pen widths. With m_iPatternScale 3 and width 2, Dash is {6,6}, DashDot
			// {6,3,3,3}, SmallDot {3,3} and Dot {2,6}.
			packet.Pen.DashStyle = DashStyle.Custom;
			if ( FillEnds )
			{
				packet.Pen.EndCap = LineCap.Round;
				packet.Pen.StartCap = LineCap.Round;
				packet.Pen.LineJoin = LineJoin.Round;
			}
			else
			{
				packet.Pen.EndCap = LineCap.Flat;
				packet.Pen.StartCap = LineCap.Flat;
				packet.Pen.LineJoin = LineJoin.MiterClipped;
			}

			switch ( lineStyle.m_enumPattern )
			{
				case LinePattern.Solid: packet.Pen.DashStyle = DashStyle.Solid; break;
				case LinePattern.Dash:
					packet.Pen.DashPattern = new float[] { lineStyle.m_iPatternScale * 2, lineStyle.m_iPatternScale * 2 };
					break;
				case LinePattern.Dot:
					packet.Pen.DashPattern = new float[] { lineStyle.m_fWidth, lineStyle.m_fWidth * lineStyle.m_iPatternScale };
					break;
				case LinePattern.DashDot:
					packet.Pen.DashPattern = new float[] { lineStyle.m_iPatternScale * 2, lineStyle.m_iPatternScale, lineStyle.m_iPatternScale, lineStyle.m_iPatternScale };
					break;
				case LinePattern.SmallDot:
					packet.Pen.DashPattern = new float[] { lineStyle.m_iPatternScale, lineStyle.m_iPatternScale };
					break;
			}

			int len = p.Length;
			List<PointF> vertexs = new List<PointF>( len );

			for ( int i = 0; i < len; i++ )
			{
				vertexs.Add( new PointF( p[i].X, p[i].Y ) );
			}
			if ( vertexs != null )
			{
				packet.AddVertices( vertexs );
				return packet;
			}
			return null;
		}

		/// <summary>
		/// Same construction as the LineStyle overload, with the color given as a packed ARGB int
		/// and the width and pattern scale passed as separate values.
		/// </summary>
		internal PrimitivePaintObject Lines( Arction.RenderingDefinitions.PointFloat[] p, bool precise, float lineWidth, Arction.RenderingDefinitions.LinePattern lineStylePattern, int scale, Arction.RenderingDefinitions.LineAntialias antiAlias, int argbColor, Arction.RenderingDefinitions.LineJointMitering jointMitering, bool isDashed, bool FillEnds )
		{
			if ( p == null || p.Length < 2 )
				return null;

			PrimitivePaintObject packet = new PrimitivePaintObject( precise ? PrimitivePaintObject.PrimitiveType.LinesGradient2Point : PrimitivePaintObject.PrimitiveType.Line );

			packet.Pen = new Pen( Color.FromArgb( argbColor ) );
			packet.Pen.Width = lineWidth;
			packet.Pen.DashStyle = DashStyle.Custom;
			if ( FillEnds )
			{
				packet.Pen.EndCap = LineCap.Round;
				packet.Pen.StartCap = LineCap.Round;
				packet.Pen.LineJoin = LineJoin.Round;
			}
			else
			{
				packet.Pen.EndCap = LineCap.Flat;
				packet.Pen.StartCap = LineCap.Flat;
				packet.Pen.LineJoin = LineJoin.MiterClipped;
			}

			switch ( lineStylePattern )
			{
				case Arction.RenderingDefinitions.LinePattern.Solid: packet.Pen.DashStyle = DashStyle.Solid; break;
				case Arction.RenderingDefinitions.LinePattern.Dash:
					packet.Pen.DashPattern = new float[] { scale * 2, scale * 2 };
					break;
				case Arction.RenderingDefinitions.LinePattern.Dot:
					packet.Pen.DashPattern = new float[] { lineWidth, lineWidth * scale };
					break;
				case Arction.RenderingDefinitions.LinePattern.DashDot:
					packet.Pen.DashPattern = new float[] { scale * 2, scale, scale, scale };
					break;
				case Arction.RenderingDefinitions.LinePattern.SmallDot:
					packet.Pen.DashPattern = new float[] { scale, scale };
					break;
			}

			int length = p.Length;
			List<PointF> vertexs = new List<PointF>( length );

			for ( int i = 0; i < length; i++ )
			{
				vertexs.Add( new PointF( p[i].X, p[i].Y ) );
			}
			if ( vertexs != null )
			{
				packet.AddVertices( vertexs );
				return packet;
			}
			return null;
		}

		/// <summary>
		/// Replaces the caller's packet with a new line packet and always ends with type
		/// LinesGradient, whatever precise says. argbPointArray must not be null, because its
		/// length is read without a check. Nothing is assigned when p has fewer than 2 points.
		/// </summary>
		internal void Lines( Arction.RenderingDefinitions.PointFloat[] p, bool precise, float lineWidth, Arction.RenderingDefinitions.LinePattern lineStylePattern, int scale, Arction.RenderingDefinitions.LineAntialias antiAlias, int argbColor, Arction.RenderingDefinitions.LineJointMitering jointMitering, bool isDashed, bool FillEnds, int[] argbPointArray, ref PrimitivePaintObject packet )
		{
			if ( p == null || p.Length < 2 )
				return;

			packet = new PrimitivePaintObject( precise ? PrimitivePaintObject.PrimitiveType.LinesGradient2Point : PrimitivePaintObject.PrimitiveType.Line );

			packet.Pen = new Pen( Color.FromArgb( argbColor ) );
			packet.Pen.Width = lineWidth;
			packet.Pen.DashStyle = DashStyle.Custom;
			// In this overload round caps and joins are chosen by isDashed.
			if ( isDashed )
			{
				packet.Pen.EndCap = LineCap.Round;
				packet.Pen.StartCap = LineCap.Round;
				packet.Pen.LineJoin = LineJoin.Round;
			}
			else
			{
				packet.Pen.EndCap = LineCap.Flat;
				packet.Pen.StartCap = LineCap.Flat;
				packet.Pen.LineJoin = LineJoin.MiterClipped;
			}

			switch ( lineStylePattern )
			{
				case Arction.RenderingDefinitions.LinePattern.Solid: packet.Pen.DashStyle = DashStyle.Solid; break;
				case Arction.RenderingDefinitions.LinePattern.Dash:
					packet.Pen.DashPattern = new float[] { scale * 2, scale * 2 };
					break;
				case Arction.RenderingDefinitions.LinePattern.Dot:
					packet.Pen.DashPattern = new float[] { lineWidth, lineWidth * scale };
					break;
				case Arction.RenderingDefinitions.LinePattern.DashDot:
					packet.Pen.DashPattern = new float[] { scale * 2, scale, scale, scale };
					break;
				case Arction.RenderingDefinitions.LinePattern.SmallDot:
					packet.Pen.DashPattern = new float[] { scale, scale };
					break;
			}

			int xyLength = p.Length;

			//Record colors:
			int length = argbPointArray.Length;
			packet.PaintType = PrimitivePaintObject.PrimitiveType.LinesGradient;

			// One color per entry of argbPointArray. Draw's LinesGradient branch picks every
			// iDepth-th entry, where iDepth is the color count divided by the vertex count.
			packet.TwoPointPrimitive = new List<Color>( length );

			for ( int i = 0; i < length; i++ )
			{
				var helpColor = Color.FromArgb( argbPointArray[i] );
				packet.TwoPointPrimitive.Add( helpColor );
			}

			List<PointF> vertexs = new List<PointF>( xyLength );

			for ( int i = 0; i < xyLength; i++ )
			{
				vertexs.Add( new PointF( p[i].X, p[i].Y ) );
			}

			if ( vertexs != null )
			{
				packet.AddVertices( vertexs, packet.TwoPointPrimitive );
			}
		}

		internal PrimitivePaintObject Lines( Arction.RenderingDefinitions.PointFloat[] p, bool precise, LineStyle lineStyle, bool fillEnds, int[] argbPointArray )
		{
			if ( p == null || p.Length < 2 )
				return null;

			int length = p.Length;
			var p2 = new PointFloat[length];
			for ( int i = 0; i < length; i++ )
			{
				p2[i].X = p[i].X;
				p2[i].Y = p[i].Y;
			}
			return Lines( p2, precise, lineStyle, fillEnds, argbPointArray );
		}

		/// <summary>
		/// Like the plain LineStyle overload, but a non-empty argbPointArray turns the packet into
		/// LinesGradient with those colors. A null or empty array leaves the type chosen by
		/// precise.
		/// </summary>
		internal PrimitivePaintObject Lines( PointFloat[] p, bool precise, LineStyle lineStyle, bool fillEnds, int[] argbPointArray )
		{
			if ( p == null || p.Length < 2 )
				return null;

			PrimitivePaintObject packet = new PrimitivePaintObject( precise ? PrimitivePaintObject.PrimitiveType.LinesGradient2Point : PrimitivePaintObject.PrimitiveType.Line );

			packet.Pen = new Pen( lineStyle.m_color );
			packet.Pen.Width = lineStyle.m_fWidth;
			packet.Pen.DashStyle = DashStyle.Custom;
			if ( fillEnds )
			{
				packet.Pen.EndCap = LineCap.Round;
				packet.Pen.StartCap = LineCap.Round;
				packet.Pen.LineJoin = LineJoin.Round;
			}
			else
			{
				packet.Pen.EndCap = LineCap.Flat;
				packet.Pen.StartCap = LineCap.Flat;
				packet.Pen.LineJoin = LineJoin.MiterClipped;
			}

			switch ( lineStyle.m_enumPattern )
			{
				case LinePattern.Solid: packet.Pen.DashStyle = DashStyle.Solid; break;
				case LinePattern.Dash:
					packet.Pen.DashPattern = new float[] { lineStyle.m_iPatternScale * 2, lineStyle.m_iPatternScale * 2 };
					break;
				case LinePattern.Dot:
					packet.Pen.DashPattern = new float[] { lineStyle.m_fWidth, lineStyle.m_fWidth * lineStyle.m_iPatternScale };
					break;
				case LinePattern.DashDot:
					packet.Pen.DashPattern = new float[] { lineStyle.m_iPatternScale * 2, lineStyle.m_iPatternScale, lineStyle.m_iPatternScale, lineStyle.m_iPatternScale };
					break;
				case LinePattern.SmallDot:
					packet.Pen.DashPattern = new float[] { lineStyle.m_iPatternScale, lineStyle.m_iPatternScale };
					break;
			}

			int length = p.Length;
			// Per-point colors switch the packet to LinesGradient. Without them the pen keeps the
			// style color it was made with.
			if ( argbPointArray != null && 0 < argbPointArray.Length )
			{
				int length2 = argbPointArray.Length;

				packet.PaintType = PrimitivePaintObject.PrimitiveType.LinesGradient;
				packet.TwoPointPrimitive = new List<Color>( length2 );

				for ( int i = 0; i < length2; i++ )
				{
					var helpColor = Color.FromArgb( argbPointArray[i] );
					packet.TwoPointPrimitive.Add( helpColor );
				}
			}

			var vertexs = new List<PointF>( length );

			for ( int i = 0; i < length; i++ )
			{
				vertexs.Add( new PointF( p[i].X, p[i].Y ) );
			}
			// Without ARGB colors TwoPointPrimitive stays null and the line is drawn with the pen.
			if ( vertexs != null )
			{
				packet.AddVertices( vertexs, packet.TwoPointPrimitive );
				return packet;
			}
			return null;
		}

		/// <summary>
		/// Fills every target that exists with the packed ARGB color. For example, -1 gives opaque
		/// white. The current clip still limits the fill.
		/// </summary>
		internal void ClearPixels( int FillColor )
		{
			if ( myGraphics != null )
			{
				myGraphics.Clear( Color.FromArgb( FillColor ) );
			}
			if ( directDrawing != null )
			{
				directDrawing.FillWhole( Color.FromArgb( FillColor ) );
			}
		}

		/// <summary>
		/// Fills rectangle with gradient colors
		/// </summary>
		/// <param name="size"></param>
		/// <param name="angle">Angle in degrees</param>
		/// <param name="colorA">Start color</param>
		/// <param name="colorB">End color</param>
		/// <returns></returns>
		internal PrimitivePaintObject Draw1RectangleGradient( RectangleF size, double angle, Color colorA, Color colorB, double distanceFromEachOthers )
		{
			// A non-positive width or height returns null, and Draw then does nothing with it.
			if ( size.Width <= 0 || size.Height <= 0 )
			{
				return null;
			}

			PrimitivePaintObject packet = new PrimitivePaintObject( PrimitivePaintObject.PrimitiveType.Polygon );

			packet.Pen = null;

			// The remainder keeps its sign: 390 becomes 30 and -30 stays -30. Any multiple of 360
			// takes the unrotated branch below.
			angle = angle % 360;

			//Simple gradient without rotation:
			if ( angle % 360 == 0 )
			{
				PointFloat[] verts = new PointFloat[2];
				packet.PaintType = PrimitivePaintObject.PrimitiveType.Rectangles;

				verts[0] = new PointFloat( size.Location.X, size.Location.Y );
				verts[1] = new PointFloat( size.Right, size.Bottom );

				if ( colorA != colorB )
				{
					// The unrotated case is a two-corner Rectangles packet. The gradient direction
					// comes from -distanceFromEachOthers, not from angle, and the two-stop blend
					// runs from colorA at 0 to colorB at 1. When the colors are equal a plain
					// solid brush is used.
					var theBrush = new LinearGradientBrush( size, colorA, colorB, -(float)distanceFromEachOthers );
					theBrush.InterpolationColors = new ColorBlend( 2 )
					{
						Colors = new Color[] { colorA, colorB },
						Positions = new float[] { 0, 1 }
					};
					packet.Brush = theBrush;
				}
				else
				{
					packet.Brush = new SolidBrush( colorA );
				}

				packet.AddVertices( verts );
			}
			//Rotated square:
			else
			{
				// The rotated case turns the four corners about the rectangle's center, then moves
				// them back to the center, and stores a four-vertex Polygon.
				float haloOffsetX = -size.Width / 2;
				float haloOffsetY = -size.Height / 2;
				float haloOffsetW = size.Width / 2;
				float haloOffsetH = size.Height / 2;

				PointFloat[] rotatedCorners = new PointFloat[4];

				// The angle is negated before turning into radians, so positive angles rotate the
				// other way from MathRoutines' own sense.
				double angleRadian = -MathRoutines.DegreesAsRadians( angle );
				rotatedCorners[0] = MathRoutines.Rotate( new PointFloat( haloOffsetX, haloOffsetY ), angleRadian );
				rotatedCorners[1] = MathRoutines.Rotate( new PointFloat( haloOffsetW, haloOffsetY ), angleRadian );
				rotatedCorners[2] = MathRoutines.Rotate( new PointFloat( haloOffsetW, haloOffsetH ), angleRadian );
				rotatedCorners[3] = MathRoutines.Rotate( new PointFloat( haloOffsetX, haloOffsetH ), angleRadian );

				//Offset the points to left and top positions:
				float centerx = size.Left + size.Width / 2;
				float centery = size.Top + size.Height / 2;

				rotatedCorners[0].X += centerx;
				rotatedCorners[0].Y += centery;
				rotatedCorners[1].X += centerx;
				rotatedCorners[1].Y += centery;
				rotatedCorners[2].X += centerx;
				rotatedCorners[2].Y += centery;
				rotatedCorners[3].X += centerx;
				rotatedCorners[3].Y += centery;

				if ( colorA != colorB )
				{
					//Bounds for entire rotated square
					float xMin = Math.Min( rotatedCorners[0].X, rotatedCorners[1].X );
					xMin = Math.Min( xMin, rotatedCorners[2].X );
					xMin = Math.Min( xMin, rotatedCorners[3].X );

					float xMax = Math.Max( rotatedCorners[0].X, rotatedCorners[1].X );
					xMax = Math.Max( xMax, rotatedCorners[2].X );
					xMax = Math.Max( xMax, rotatedCorners[3].X );

					float newWidth = xMax - xMin;

					float yMin = Math.Min( rotatedCorners[0].Y, rotatedCorners[1].Y );
					yMin = Math.Min( yMin, rotatedCorners[2].Y );
					yMin = Math.Min( yMin, rotatedCorners[3].Y );

					float yMax = Math.Max( rotatedCorners[0].Y, rotatedCorners[1].Y );
					yMax = Math.Max( yMax, rotatedCorners[2].Y );
					yMax = Math.Max( yMax, rotatedCorners[3].Y );

					float newHeight = yMax - yMin;

					RectangleF bounds = new RectangleF( xMin, yMin, newWidth, newHeight );

					//Brush for rotated square.
					float rotDegree = (float)MathRoutines.RadiansAsDegrees( angleRadian );
					LinearGradientBrush theBrush = new LinearGradientBrush( bounds, colorA, colorB, rotDegree );
					theBrush.InterpolationColors = new ColorBlend( 2 )
					{
						Colors = new Color[] { colorA, colorB },
						Positions = new float[] { 0, 1 }
					};

					packet.Brush = theBrush;
				}
				else
				{
					packet.Brush = new SolidBrush( colorA );
				}
				packet.AddVertices( rotatedCorners );
			}

			return packet;
		}

		/// <summary>
		/// Fills rectangle with gradient colors, placed by an alignment relative to a location.
		/// </summary>
		/// <param name="alignment">Relative alignment of the rectangle</param>
		/// <param name="location">Location of the rectangle</param>
		/// <param name="angle">Angle in degrees</param>
		/// <param name="colorStart">Start color</param>
		/// <param name="colorEnd">End color</param>
		/// <returns></returns>
		internal PrimitivePaintObject Draw1RectangleGradient( PointFloat alignment, PointFloat location, float width, float height, float angle, Color colorStart, Color colorEnd )
		{
			// Places the rectangle so that the alignment fraction of it sits on location. For a
			// 10x4 rectangle, alignment (0,0) gives xPos 5 and yPos -2, so the left edge lands on
			// location.X and the bottom edge on location.Y. Alignment (1,1) puts the right edge
			// and the top edge there. The angle is also passed on as the gradient spacing
			// argument.
			float xPos = (0.5f - alignment.X) * width;
			float yPos = (alignment.Y - 0.5f) * height;

			float rotatedOffsetX = -width / 2 + xPos;
			float rotatedOffsetY = -height / 2 + yPos;
			return this.Draw1RectangleGradient( new RectangleF( rotatedOffsetX + location.X, rotatedOffsetY + location.Y, width, height ), angle, colorStart, colorEnd, angle );
		}

		/// <summary>
		/// Draws each text item rotated by its angle about its own center and shifted by its
		/// alignment. Measurement goes through MeasureString, so a target must exist. A brush is
		/// created for every item.
		/// </summary>
		internal void Draw2DText( IEnumerable<Arction.RenderingDefinitions.BatchTextDrawItem> batchDrawItems )
		{
			if ( batchDrawItems == null )
				return;

			foreach ( var drawItem in batchDrawItems )
			{
				Brush textBrush = new SolidBrush( drawItem.m_color );
				SizeF sizeF = MeasureString( drawItem.m_strText, drawItem.m_font.qiqwy() );
				float width = sizeF.Width;
				float height = sizeF.Height;

				double ddd = MathRoutines.DegreesAsRadians( drawItem.m_dAngle );
				PointFloat[] articleRoatedCorners = new PointFloat[]{
					MathRoutines.Rotate( new PointFloat( -width / 2, -height / 2 ), ddd ),
					MathRoutines.Rotate( new PointFloat( width / 2, -height / 2 ), ddd ),
					MathRoutines.Rotate( new PointFloat( width / 2, height / 2 ), ddd ),
					MathRoutines.Rotate( new PointFloat( -width / 2, height / 2 ), ddd )
				};

				//X bounds of the rotated text:
				float min = float.MinValue;
				float max = float.MaxValue;
				//Y bounds of the rotated text:
				float minY = float.MinValue;
				float maxY = float.MaxValue;
				for ( int i = articleRoatedCorners.Length, zz = 0; zz < i; zz++ )
				{
					if ( articleRoatedCorners[zz].X > min )
					{
						min = articleRoatedCorners[zz].X;
					}
					if ( articleRoatedCorners[zz].X < max )
					{
						max = articleRoatedCorners[zz].X;
					}

					if ( articleRoatedCorners[zz].Y > minY )
					{
						minY = articleRoatedCorners[zz].Y;
					}
					if ( articleRoatedCorners[zz].Y < maxY )
					{
						maxY = articleRoatedCorners[zz].Y;
					}
				}

				float textDrawingOffsetX = 0;
				float textDrawingOffsetY = 0;

				//Left adjustment:
				if ( drawItem.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Near )
				{
					textDrawingOffsetX = -min;
				}
				//Right adjustment
				else if ( drawItem.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Far )
				{
					textDrawingOffsetX = -max;
				}

				//Top adjustment
				if ( drawItem.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Near )
				{
					textDrawingOffsetY = -minY;
				}
				//Bottom adjustment
				else if ( drawItem.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Far )
				{
					textDrawingOffsetY = -maxY;
				}

				Font font = drawItem.m_font.qiqwy();
				// Both branches rotate first and then append the translation, so the text turns
				// about its own center before it moves to the location plus the alignment offset.
				// The old transform is put back afterwards.
				if ( drawingMode == NC.SVG )
				{
					var perfOld = directDrawing.myTransformation;
					directDrawing.PushMatrix();
					directDrawing.RotateTransform( (float)-drawItem.m_dAngle );
					directDrawing.TranslateTransform( drawItem.m_pnLocation.X + textDrawingOffsetX, drawItem.m_pnLocation.Y + textDrawingOffsetY, MatrixOrder.Append );

					FontStyle fs = font.Style;
					FontFamily f = font.FontFamily;
					Font ff = font;
					bool dispose = false;
					// When deviceDpi.Y is not 1, a scaled copy of the font is made for SVG and
					// disposed after use. For example, a 10 pt font at 1.5 becomes 15 pt.
					if ( DpiHelper.deviceDpi.Y != 1 )
					{
						ff = new Font( font.FontFamily, (font.Size * DpiHelper.deviceDpi.Y), fs );
						dispose = true;
					}

					// Vertical shift for SVG text: the cell ascent's share of the line spacing
					// times the font height at physical DPI, divided by deviceDpi.Y. It is added
					// to the y origin only in this branch.
					float offy = ((ff.FontFamily.GetCellAscent(fs) * ff.GetHeight( DpiHelper.physicalDpi.Y )) / f.GetLineSpacing(fs)) / DpiHelper.deviceDpi.Y;
					var typo = StringFormat.GenericTypographic;
					typo.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
					directDrawing.DrawString( drawItem.m_strText, ff, textBrush, new PointF( -width / 2, -height / 2 + offy ), typo );

					directDrawing.myTransformation = perfOld;

					if ( dispose )
					{
						ff.Dispose();
					}
				}
				else
				{
					var tempMatrix = myGraphics.Transform;
					myGraphics.RotateTransform( (float)-drawItem.m_dAngle );
					myGraphics.TranslateTransform( drawItem.m_pnLocation.X + textDrawingOffsetX, drawItem.m_pnLocation.Y + textDrawingOffsetY, MatrixOrder.Append );
					var typo = StringFormat.GenericTypographic;
					typo.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
					myGraphics.DrawString( drawItem.m_strText, font, textBrush, new PointF( -width / 2, -height / 2 ), typo );
					myGraphics.Transform = tempMatrix;
				}
			}
		}

		/// <summary>
		/// Returns the stored bounds, not the target's actual clip, which UpdateClippingRegion may
		/// have narrowed.
		/// </summary>
		internal RectangleF ClippingBoundsF()
		{
			return rect;
		}

		/// <summary>
		/// Stores the bounds and applies them to the live target. A RectangleF with zero or
		/// negative width or height counts as empty and removes all clipping. Otherwise SetClip
		/// replaces any earlier clip, including one applied by UpdateClippingRegion.
		/// </summary>
		internal void SetClippingBounds( RectangleF B )
		{
			rect = B;
			if ( myGraphics != null )
			{
				if ( rect.IsEmpty )
					myGraphics.ResetClip();
				else
					myGraphics.SetClip( rect );
			}
			else if ( directDrawing != null )
			{
				if ( rect.IsEmpty == true )
					directDrawing.ResetClip();
				else
					directDrawing.SetClip( rect );
			}
		}

		internal void FillRectangle( RectangleF rectF, Color color )
		{
			// Angle 0 with equal colors gives a solid two-corner Rectangles packet, which is drawn
			// and released at once.
			this.Draw( Draw1RectangleGradient( rectF, 0, color, color, 0 ), true );
		}

		/// <summary>
		/// Draws only the border ring of the rectangle, as triangles in borderColorPhase0, and
		/// never draws the inside. It always returns Rectangle.Empty. Nothing is drawn when the
		/// border type is neither Inner nor Outer, when the thickness is 0 or less, or when no
		/// target exists.
		/// </summary>
		internal Rectangle RoundedRectangle( RectangleF rectangle, PointFloat drawingPointLeftTopCornerAdjustment, double drawingRotation, BorderType borderType, float borderThickness, Color borderColorPhase0, Color borderColorPhase1 )
		{
			Rectangle retRect = Rectangle.Empty;

			if ( myGraphics == null && directDrawing == null )
				return retRect;

			float width = rectangle.Width;
			float height = rectangle.Height;
			PointF newCenter = new PointF( rectangle.X + (width / 2), rectangle.Y + (height / 2) );
			PointF angleRotateCenterPointF = new PointF( newCenter.X, newCenter.Y );

			int vertexCount = 4;
			PointF[] vertices = new PointF[vertexCount];
			// For a centered anchor with a rotation that is a multiple of 90, the corners are
			// symmetric about the center. Otherwise the anchor fraction decides where the center
			// point falls inside the rectangle. For example, (0,0) puts corner 0 at (0,0) and
			// corner 2 at (width,height), so the rectangle extends right and down from the center
			// point.
			bool useOriginalOriginLocation = ( drawingPointLeftTopCornerAdjustment.X != 0.5F || drawingPointLeftTopCornerAdjustment.Y != 0.5F || ( drawingRotation % 90 != 0 ) );
			if ( useOriginalOriginLocation )
			{
				vertices[0].X = -drawingPointLeftTopCornerAdjustment.X * width;
				vertices[0].Y = -drawingPointLeftTopCornerAdjustment.Y * height;

				vertices[1].X = (1 - drawingPointLeftTopCornerAdjustment.X) * width;
				vertices[1].Y = -drawingPointLeftTopCornerAdjustment.Y * height;

				vertices[2].X = (1 - drawingPointLeftTopCornerAdjustment.X) * width;
				vertices[2].Y = (1 - drawingPointLeftTopCornerAdjustment.Y) * height;

				vertices[3].X = -drawingPointLeftTopCornerAdjustment.X * width;
				vertices[3].Y = (1 - drawingPointLeftTopCornerAdjustment.Y) * height;
			}
			else
			{
				vertices[0].X = -width / 2;
				vertices[0].Y = -height / 2;

				vertices[1].X = width / 2;
				vertices[1].Y = -height / 2;

				vertices[2].X = width / 2;
				vertices[2].Y = height / 2;

				vertices[3].X = -width / 2;
				vertices[3].Y = height / 2;
			}

			//Inner border part:
			PointF[] innerBorderVertices = null;
			//Outer border part:
			PointF[] outerBorderVertices = null;

			// An Inner border moves each corner inward by the thickness, and an Outer border moves
			// it outward. For a centered 100x40 rectangle with an Outer thickness of 2, corner 0
			// goes from (-50,-20) to (-52,-22).
			if ( borderType == BorderType.Inner && borderThickness > 0 )
			{
				innerBorderVertices = new PointF[vertexCount];

				innerBorderVertices[0].X = vertices[0].X + borderThickness;
				innerBorderVertices[0].Y = vertices[0].Y + borderThickness;

				innerBorderVertices[1].X = vertices[1].X - borderThickness;
				innerBorderVertices[1].Y = vertices[1].Y + borderThickness;

				innerBorderVertices[2].X = vertices[2].X - borderThickness;
				innerBorderVertices[2].Y = vertices[2].Y - borderThickness;

				innerBorderVertices[3].X = vertices[3].X + borderThickness;
				innerBorderVertices[3].Y = vertices[3].Y - borderThickness;
			}
			else if ( borderType == BorderType.Outer && borderThickness > 0 )
			{
				outerBorderVertices = new PointF[vertexCount];
				outerBorderVertices[0].X = vertices[0].X - borderThickness;
				outerBorderVertices[0].Y = vertices[0].Y - borderThickness;

				outerBorderVertices[1].X = vertices[1].X + borderThickness;
				outerBorderVertices[1].Y = vertices[1].Y - borderThickness;

				outerBorderVertices[2].X = vertices[2].X + borderThickness;
				outerBorderVertices[2].Y = vertices[2].Y + borderThickness;

				outerBorderVertices[3].X = vertices[3].X - borderThickness;
				outerBorderVertices[3].Y = vertices[3].Y + borderThickness;
			}

			//Calculate total vertex amount:
			int vertexAmount = 0;

			if ( outerBorderVertices != null )
			{
				vertexAmount += 8;
			}
			if ( innerBorderVertices != null )
			{
				vertexAmount += 8;
			}
			// One border ring is four quads of two triangles, which is 24 vertices. An empty array
			// means no border, and the method returns before drawing.
			int volumeMulti = vertexAmount * 3;

			//Create collection for new vertex positions.
			PointF[] allVertexes = new PointF[volumeMulti];

			//Collect suitable vertexes:
			int helpInt = 0;

			PointF[] old = null;
			PointF[] helpArr = null;
			// old is always the inner ring of the border and helpArr the outer ring, so the same
			// triangle code serves both border types.
			switch ( borderType )
			{
				case BorderType.Inner:
					if ( borderThickness > 0 )
					{
						old = innerBorderVertices;
						helpArr = vertices;
					}
					break;
				case BorderType.Outer:
					old = vertices;
					helpArr = outerBorderVertices;
					break;
				default:
					old = vertices;
					break;
			}

			// Each side becomes two triangles joining the outer edge to the inner edge between two
			// neighbouring corners. The sides are built in order: top (0-1), right (1-2), bottom
			// (2-3) and left (3-0).
			if ( helpArr != null )
			{
				//Mesh 1, outerborder 1-2
				allVertexes[helpInt].X = helpArr[0].X;
				allVertexes[helpInt++].Y = helpArr[0].Y;

				allVertexes[helpInt].X = old[1].X;
				allVertexes[helpInt++].Y = old[1].Y;

				allVertexes[helpInt].X = old[0].X;
				allVertexes[helpInt++].Y = old[0].Y;

				allVertexes[helpInt].X = helpArr[0].X;
				allVertexes[helpInt++].Y = helpArr[0].Y;

				allVertexes[helpInt].X = helpArr[1].X;
				allVertexes[helpInt++].Y = helpArr[1].Y;

				allVertexes[helpInt].X = old[1].X;
				allVertexes[helpInt++].Y = old[1].Y;

				//Mesh 2, outerborder 2-3
				allVertexes[helpInt].X = old[1].X;
				allVertexes[helpInt++].Y = old[1].Y;

				allVertexes[helpInt].X = helpArr[1].X;
				allVertexes[helpInt++].Y = helpArr[1].Y;

				allVertexes[helpInt].X = old[2].X;
				allVertexes[helpInt++].Y = old[2].Y;

				allVertexes[helpInt].X = helpArr[1].X;
				allVertexes[helpInt++].Y = helpArr[1].Y;

				allVertexes[helpInt].X = helpArr[2].X;
				allVertexes[helpInt++].Y = helpArr[2].Y;

				allVertexes[helpInt].X = old[2].X;
				allVertexes[helpInt++].Y = old[2].Y;

				//Mesh 3, outerborder 3-4
				allVertexes[helpInt].X = helpArr[2].X;
				allVertexes[helpInt++].Y = helpArr[2].Y;

				allVertexes[helpInt].X = old[3].X;
				allVertexes[helpInt++].Y = old[3].Y;

				allVertexes[helpInt].X = old[2].X;
				allVertexes[helpInt++].Y = old[2].Y;

				allVertexes[helpInt].X = helpArr[2].X;
				allVertexes[helpInt++].Y = helpArr[2].Y;

				allVertexes[helpInt].X = helpArr[3].X;
				allVertexes[helpInt++].Y = helpArr[3].Y;

				allVertexes[helpInt].X = old[3].X;
				allVertexes[helpInt++].Y = old[3].Y;

				//Mesh 4, outerborder 4-1
				allVertexes[helpInt].X = helpArr[0].X;
				allVertexes[helpInt++].Y = helpArr[0].Y;

				allVertexes[helpInt].X = old[0].X;
				allVertexes[helpInt++].Y = old[0].Y;

				allVertexes[helpInt].X = helpArr[3].X;
				allVertexes[helpInt++].Y = helpArr[3].Y;

				allVertexes[helpInt].X = old[0].X;
				allVertexes[helpInt++].Y = old[0].Y;

				allVertexes[helpInt].X = old[3].X;
				allVertexes[helpInt++].Y = old[3].Y;

				allVertexes[helpInt].X = helpArr[3].X;
				allVertexes[helpInt++].Y = helpArr[3].Y;
			}

			if ( allVertexes.Length == 0 )
				return retRect;

			// The ring is built around the origin, then rotated by -drawingRotation and moved to
			// the rectangle's center. The old transform is restored after the triangles are drawn.
			if ( drawingMode == NC.SVG )
			{
				System.Drawing.Drawing2D.Matrix oldMat = this.directDrawing.myTransformation;
				this.directDrawing.RotateTransform( (float)-drawingRotation );
				this.directDrawing.TranslateTransform( angleRotateCenterPointF.X, angleRotateCenterPointF.Y, MatrixOrder.Append );

				this.Draw( Triangles( allVertexes, borderColorPhase0, true ), true );

				this.directDrawing.myTransformation = oldMat;
			}
			else
			{
				System.Drawing.Drawing2D.Matrix oldMat = this.myGraphics.Transform;
				this.myGraphics.RotateTransform( (float)-drawingRotation );
				this.myGraphics.TranslateTransform( angleRotateCenterPointF.X, angleRotateCenterPointF.Y, MatrixOrder.Append );

				this.Draw( Triangles( allVertexes, borderColorPhase0, true ), true );

				this.myGraphics.Transform = oldMat;
			}

			return retRect;
		}

		/// <summary>
		/// Builds one packet holding every point of a point style. The shape (P), size (A, C),
		/// angle (J), border size (M) and colors come from the style. Each shape chooses its own
		/// packet type: Circles, Triangles, Rectangles, NeighbourPolygons, Images, or segment pairs
		/// for the hollow cursor shapes. A color array with a non-default target replaces the fill
		/// color or the tail fill color for each point.
		/// </summary>
		internal PrimitivePaintObject PointShapes( Arction.RenderingDefinitions.PointFloat[] arrPntTraingles, YH ColorStyle, Arction.RenderingDefinitions.PointColoringTarget _TriTarget = default( Arction.RenderingDefinitions.PointColoringTarget ), int[] _artPeakHigh_General = null )
		{
			PrimitivePaintObject packet = new PrimitivePaintObject( PrimitivePaintObject.PrimitiveType.Circles );
			// packet.Brush is the style's single fill color, used by Draw when no per-vertex
			// colors are stored.
			packet.Brush = new SolidBrush( ColorStyle.F );

			var colorF = (Arction.RenderingDefinitions.SingleItemArrayConverter<System.Drawing.Color>)ColorStyle.F;
			var colorO = (Arction.RenderingDefinitions.SingleItemArrayConverter<System.Drawing.Color>)ColorStyle.O;

			bool hasColorRecoded = false;

			//Record colors:
			bool colorArrayProvided = _TriTarget != default( Arction.RenderingDefinitions.PointColoringTarget ) && _artPeakHigh_General != null && _artPeakHigh_General.Length != 0;
			// Per-point colors count only when the target is not the default value and the array
			// is non-empty. Otherwise both color sources stay as given by the style.
			if ( colorArrayProvided )
			{
				System.Drawing.Color[] peakColor = new System.Drawing.Color[_artPeakHigh_General.Length];

				System.Threading.Tasks.Parallel.For( 0, _artPeakHigh_General.Length, RL.I, i => peakColor[i] = Color.FromArgb( _artPeakHigh_General[i] ) );

				switch ( _TriTarget )
				{
					case Arction.RenderingDefinitions.PointColoringTarget.FillColor:
						colorF = (Arction.RenderingDefinitions.SingleItemArrayConverter<System.Drawing.Color>)peakColor;
						break;
					case Arction.RenderingDefinitions.PointColoringTarget.TailFillColor:
						colorO = (Arction.RenderingDefinitions.SingleItemArrayConverter<System.Drawing.Color>)peakColor;
						break;
				}
			}

			if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.Circle )
			{
				float Size = ColorStyle.M;
				// Without a border the circles are drawn as ellipses, ImageW x ImageH, colored per
				// point from colorF.
				if ( Size <= 0 )
				{
					packet.ImageW = ColorStyle.A;
					packet.ImageH = ColorStyle.C;
					packet.AddVertices( arrPntTraingles, (System.Drawing.Color[])colorF );
				}
				else
				{
					// With a border each circle is triangulated. The sector triangles from
					// TriangulateSector are colored from colorO and the inner triangles from
					// TriangulateCircleList from colorF, and both lists go into one Triangles
					// packet.
					packet.PaintType = PrimitivePaintObject.PrimitiveType.Triangles;

					int length = arrPntTraingles.Length;
					Arction.RenderingDefinitions.PointFloat[] helpArr = new Arction.RenderingDefinitions.PointFloat[length];
					for ( int i = 0; i < length; i++ )
					{
						helpArr[i].X = arrPntTraingles[i].X;
						helpArr[i].Y = arrPntTraingles[i].Y;
					}

					SharpDX.Vector2[] myVectors;
					System.Drawing.Color defaultColor = colorF[0];
					Arction.RenderingDefinitions.PointFloat[] myVertByte = Arction.RenderingEngine.Tools.TriangulateSector( helpArr, ColorStyle.A, ColorStyle.C, ColorStyle.J, defaultColor.ToArgb(), Size, out myVectors );

					var arrLen = myVertByte.Length;
					PointFloat[] sectorTriangleVertexes = new PointFloat[3];

					// Triangles per point. For example, 2 points and 96 sector vertices give 32
					// triangles, 16 per point, so the color switches to colorO[1] at triangle 16.
					int amountOfVertexesPerColor = arrLen / length / 3;

					var sectorTriangleColors = new System.Drawing.Color[3];
					for ( int i = 0; i < (arrLen / 3); i++ )
					{
						if ( i % (amountOfVertexesPerColor) == 0 )
						{
							defaultColor = colorO[i / (amountOfVertexesPerColor)];
							sectorTriangleColors[0] = defaultColor;
							sectorTriangleColors[1] = defaultColor;
							sectorTriangleColors[2] = defaultColor;
						}

						sectorTriangleVertexes[0].X = myVertByte[i * 3].X;
						sectorTriangleVertexes[0].Y = myVertByte[i * 3].Y;
						sectorTriangleVertexes[1].X = myVertByte[i * 3 + 1].X;
						sectorTriangleVertexes[1].Y = myVertByte[i * 3 + 1].Y;
						sectorTriangleVertexes[2].X = myVertByte[i * 3 + 2].X;
						sectorTriangleVertexes[2].Y = myVertByte[i * 3 + 2].Y;
						packet.AddVertices( sectorTriangleVertexes, sectorTriangleColors );
					}

					//Circle points
					Arction.RenderingDefinitions.PointFloatColored[] preVertByte = Arction.RenderingEngine.Tools.TriangulateCircleList(
						helpArr,
						ColorStyle.A,
						ColorStyle.C,
						ColorStyle.J,
						ColorStyle.F.ToArgb(),
						ColorStyle.H.ToArgb(),
						Size,
						ColorStyle.L,
						myVectors );

					var preArrLen = preVertByte.Length;
					// Recomputed for the circle list, which can have a different triangle count
					// per point than the sector list.
					amountOfVertexesPerColor = preArrLen / length / 3;
					for ( int i = 0; i < (preArrLen / 3); i++ )
					{
						if ( i % (amountOfVertexesPerColor) == 0 )
						{
							defaultColor = colorF[i / (amountOfVertexesPerColor)];
							sectorTriangleColors[0] = defaultColor;
							sectorTriangleColors[1] = defaultColor;
							sectorTriangleColors[2] = defaultColor;
						}

						sectorTriangleVertexes[0].X = preVertByte[i * 3].X;
						sectorTriangleVertexes[0].Y = preVertByte[i * 3].Y;
						sectorTriangleVertexes[1].X = preVertByte[i * 3 + 1].X;
						sectorTriangleVertexes[1].Y = preVertByte[i * 3 + 1].Y;
						sectorTriangleVertexes[2].X = preVertByte[i * 3 + 2].X;
						sectorTriangleVertexes[2].Y = preVertByte[i * 3 + 2].Y;
						packet.AddVertices( sectorTriangleVertexes, sectorTriangleColors );
					}
				}
			}
			else if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.Rectangle )
			{
				// Axis-aligned rectangles with integer-truncated edges. For a point at (50,50)
				// with A 10, C 6 and M 2, the fill is (45,47,10,6). The border strips are top
				// (43,45,14,2), right (55,47,2,6), bottom (43,53,14,2) and left (43,47,2,6), all
				// in colorO.
				if ( ColorStyle.J % 360 == 0 )
				{
					packet.PaintType = PrimitivePaintObject.PrimitiveType.Rectangles;
					int PntCount = arrPntTraingles.Length;
					var width = ColorStyle.A / 2.0f;
					var height = ColorStyle.C / 2.0f;
					var asize = (int)ColorStyle.M;
					int sizeG = asize;
					for ( int i = 0; i < PntCount; i++ )
					{
						int X = (int)(arrPntTraingles[i].X - width - asize);
						int Y = (int)(arrPntTraingles[i].Y - height - asize);
						int Right = (int)(X + width * 2 + sizeG * 2);
						int Bottom = (int)(Y + height * 2 + sizeG * 2);
						int widthN = Right - X;
						int heightN = Bottom - Y;

						RectangleF Shape = new RectangleF( X + sizeG, Y + sizeG, Right - X - (sizeG * 2), Bottom - Y - (sizeG * 2) );

						PointFloat[] vertex = new PointFloat[2];
						vertex[0] = new PointFloat( Shape.Left, Shape.Top );
						vertex[1] = new PointFloat( Shape.Right, Shape.Bottom );

						Color[] artColor = new Color[2];
						artColor[0] = colorF[i];
						artColor[1] = colorF[i];

						packet.AddVertices( vertex, artColor );

						if ( 0 < sizeG )
						{
							artColor[0] = colorO[i];
							artColor[1] = colorO[i];

							//Top border
							Shape.X = X;
							Shape.Y = Y;
							Shape.Width = widthN;
							Shape.Height = sizeG;

							vertex[0] = new PointFloat( Shape.Left, Shape.Top );
							vertex[1] = new PointFloat( Shape.Right, Shape.Bottom );
							packet.AddVertices( vertex, artColor );

							//Right border
							Shape.X = Right - sizeG;
							Shape.Y = Y + sizeG;
							Shape.Width = sizeG;
							Shape.Height = heightN - sizeG * 2;

							vertex[0] = new PointFloat( Shape.Left, Shape.Top );
							vertex[1] = new PointFloat( Shape.Right, Shape.Bottom );
							packet.AddVertices( vertex, artColor );

							//Bottom border
							Shape.X = X;
							Shape.Y = Bottom - sizeG;
							Shape.Width = widthN;
							Shape.Height = sizeG;

							vertex[0] = new PointFloat( Shape.Left, Shape.Top );
							vertex[1] = new PointFloat( Shape.Right, Shape.Bottom );
							packet.AddVertices( vertex, artColor );

							//Left border
							Shape.X = X;
							Shape.Y = Y + sizeG;
							Shape.Width = sizeG;
							Shape.Height = heightN - sizeG * 2f;

							vertex[0] = new PointFloat( Shape.Left, Shape.Top );
							vertex[1] = new PointFloat( Shape.Right, Shape.Bottom );
							packet.AddVertices( vertex, artColor );
						}
					}
				}
				else
				{
					// A rotated rectangle becomes polygons of 4 vertices each: the inner fill,
					// then four border quads when M is positive.
					packet.PaintType = PrimitivePaintObject.PrimitiveType.NeighbourPolygons;

					int PntCount = arrPntTraingles.Length;
					float width = ColorStyle.A / 2.0f;
					float height = ColorStyle.C / 2.0f;
					float asize = ColorStyle.M;
					double ang = MathRoutines.DegreesAsRadians( -ColorStyle.J );

					// Offsets 0-3 are the inner corners and 4-7 the outer corners. Offsets 8-11
					// sit at the outer X and the inner Y, so the top and bottom strips span the
					// full width and the side strips fit between them.
					PointFloat[] helpers = new PointFloat[12];

					helpers[0] = MathRoutines.Rotate( new PointFloat( -width, -height ), ang );
					helpers[1] = MathRoutines.Rotate( new PointFloat( width, -height ), ang );
					helpers[2] = MathRoutines.Rotate( new PointFloat( width, height ), ang );
					helpers[3] = MathRoutines.Rotate( new PointFloat( -width, height ), ang );
					helpers[4] = MathRoutines.Rotate( new PointFloat( -width - asize, -height - asize ), ang );
					helpers[5] = MathRoutines.Rotate( new PointFloat( width + asize, -height - asize ), ang );
					helpers[6] = MathRoutines.Rotate( new PointFloat( width + asize, height + asize ), ang );
					helpers[7] = MathRoutines.Rotate( new PointFloat( -width - asize, height + asize ), ang );
					helpers[8] = MathRoutines.Rotate( new PointFloat( -width - asize, -height ), ang );
					helpers[9] = MathRoutines.Rotate( new PointFloat( width + asize, -height ), ang );
					helpers[10] = MathRoutines.Rotate( new PointFloat( width + asize, height ), ang );
					helpers[11] = MathRoutines.Rotate( new PointFloat( -width - asize, height ), ang );

					PointFloat[] artV = helpers;

					PointFloat[] vertive = new PointFloat[16];
					Color[] artColors = new Color[16];
					Color[] gradientC = new Color[4];
					packet.NeighbourColorAmount = 4;

					PointFloat[] vertices = new PointFloat[4];
					for ( int n = 0; n < PntCount; n++ )
					{
						// Colors are refilled only for the first point or when per-point colors
						// exist. Without them every point reuses point 0's fill and border colors.
						if ( colorArrayProvided || n == 0 )
						{
							gradientC = new Color[4];
							gradientC[0] = colorF[n];
							gradientC[1] = colorF[n];
							gradientC[2] = colorF[n];
							gradientC[3] = colorF[n];

							for ( int col = 0; col < 16; col++ )
								artColors[col] = colorO[n];
						}
						for ( int m = 0; m < 4; m++ )
						{
							vertices[m].X = arrPntTraingles[n].X + artV[m].X;
							vertices[m].Y = arrPntTraingles[n].Y + artV[m].Y;
						}

						if ( asize <= 0 )
						{
							// Without a border no colors are stored, so Draw fills these polygons
							// with packet.Brush.
							packet.AddVertices( vertices );
						}
						else
						{
							packet.AddVertices( vertices, gradientC );

							//Top border
							vertive[0].X = arrPntTraingles[n].X + artV[4].X;
							vertive[0].Y = arrPntTraingles[n].Y + artV[4].Y;
							vertive[1].X = arrPntTraingles[n].X + artV[5].X;
							vertive[1].Y = arrPntTraingles[n].Y + artV[5].Y;
							vertive[2].X = arrPntTraingles[n].X + artV[9].X;
							vertive[2].Y = arrPntTraingles[n].Y + artV[9].Y;
							vertive[3].X = arrPntTraingles[n].X + artV[8].X;
							vertive[3].Y = arrPntTraingles[n].Y + artV[8].Y;

							//Right border
							vertive[4].X = arrPntTraingles[n].X + artV[1].X;
							vertive[4].Y = arrPntTraingles[n].Y + artV[1].Y;
							vertive[5].X = arrPntTraingles[n].X + artV[9].X;
							vertive[5].Y = arrPntTraingles[n].Y + artV[9].Y;
							vertive[6].X = arrPntTraingles[n].X + artV[10].X;
							vertive[6].Y = arrPntTraingles[n].Y + artV[10].Y;
							vertive[7].X = arrPntTraingles[n].X + artV[2].X;
							vertive[7].Y = arrPntTraingles[n].Y + artV[2].Y;

							//Bottom border
							vertive[8].X = arrPntTraingles[n].X + artV[11].X;
							vertive[8].Y = arrPntTraingles[n].Y + artV[11].Y;
							vertive[9].X = arrPntTraingles[n].X + artV[10].X;
							vertive[9].Y = arrPntTraingles[n].Y + artV[10].Y;
							vertive[10].X = arrPntTraingles[n].X + artV[6].X;
							vertive[10].Y = arrPntTraingles[n].Y + artV[6].Y;
							vertive[11].X = arrPntTraingles[n].X + artV[7].X;
							vertive[11].Y = arrPntTraingles[n].Y + artV[7].Y;

							//Left border
							vertive[12].X = arrPntTraingles[n].X + artV[8].X;
							vertive[12].Y = arrPntTraingles[n].Y + artV[8].Y;
							vertive[13].X = arrPntTraingles[n].X + artV[0].X;
							vertive[13].Y = arrPntTraingles[n].Y + artV[0].Y;
							vertive[14].X = arrPntTraingles[n].X + artV[3].X;
							vertive[14].Y = arrPntTraingles[n].Y + artV[3].Y;
							vertive[15].X = arrPntTraingles[n].X + artV[11].X;
							vertive[15].Y = arrPntTraingles[n].Y + artV[11].Y;

							packet.AddVertices( vertive, artColors );
						}
					}
				}
			}
			else if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.Triangle )
			{
				packet.PaintType = PrimitivePaintObject.PrimitiveType.Triangles;
				int PntCount = arrPntTraingles.Length;
				// Without a border each triangle is three offsets turned by -J: the two base
				// corners at +height and the apex at -height, colored with the point's fill color.
				if ( ColorStyle.M <= 0 )
				{
					//Size = 0
					float width = ColorStyle.A / 2.0f;
					float height = ColorStyle.C / 2.0f;
					double ang = MathRoutines.DegreesAsRadians( -ColorStyle.J );
					var tt = MathRoutines.Rotate( new PointFloat( -width, height ), ang );
					var ll = MathRoutines.Rotate( new PointFloat( 0, -height ), ang );
					var rr = MathRoutines.Rotate( new PointFloat( width, height ), ang );

					for ( int n = 0; n < PntCount; n++ )
					{
						PointFloat[] helpers = new PointFloat[3];
						helpers[0] = new PointFloat( arrPntTraingles[n].X + tt.X, arrPntTraingles[n].Y + tt.Y );
						helpers[1] = new PointFloat( arrPntTraingles[n].X + ll.X, arrPntTraingles[n].Y + ll.Y );
						helpers[2] = new PointFloat( arrPntTraingles[n].X + rr.X, arrPntTraingles[n].Y + rr.Y );

						Color[] vertexcolors = new Color[3];
						vertexcolors[0] = colorF[n];
						vertexcolors[1] = colorF[n];
						vertexcolors[2] = colorF[n];
						packet.AddVertices( helpers, vertexcolors );
					}
				}
				else
				{
					//Size > 0
					int preCount = 3;

					// With a border, the outer and inner triangle corners both start from the unit
					// vector (0,-1). It is turned by 120, 240 and 360 degrees and scaled by (A +
					// 2M) or A times the factor prof. Both sets are then turned by -J.
					SharpDX.Vector2 vi = new SharpDX.Vector2( 0, -1 );
					float ssize = ColorStyle.M;
					float prof = 0.63661975f;

					SharpDX.Matrix GL_OS = SharpDX.Matrix.Scaling( (ColorStyle.A + ssize * 2) * prof, (ColorStyle.C + ssize * 2) * prof, 0 );
					SharpDX.Matrix GL_IS = SharpDX.Matrix.Scaling( ColorStyle.A * prof, ColorStyle.C * prof, 0 );

					SharpDX.Matrix rotateMatrix = SharpDX.Matrix.RotationZ( -ColorStyle.J * (float)Math.PI / 180.0f );

					SharpDX.Vector2[] vOs = new SharpDX.Vector2[preCount];
					SharpDX.Vector2[] vIs = new SharpDX.Vector2[preCount];
					for ( int j = 0; j < preCount; j++ )
					{
						SharpDX.Matrix rotateZ = SharpDX.Matrix.RotationZ( (j + 1) * 2 * (float)Math.PI / preCount );

						vOs[j] = SharpDX.Vector2.TransformCoordinate( vi, rotateZ );
						vOs[j] = SharpDX.Vector2.TransformCoordinate( vOs[j], GL_OS * rotateMatrix );
						vIs[j] = SharpDX.Vector2.TransformCoordinate( vi, rotateZ );
						vIs[j] = SharpDX.Vector2.TransformCoordinate( vIs[j], GL_IS * rotateMatrix );
					}

					Color[] vertexcolors = new Color[3];
					Color[] vertexcolors2 = new Color[18];
					PointF[] vertex = new PointF[preCount];
					PointF[] vertex2 = new PointF[18];
					for ( int n = 0; n < PntCount; n++ )
					{
						// As with rotated rectangles, colors are refreshed only for point 0 or
						// when per-point colors were given.
						if ( colorArrayProvided || n == 0 )
						{
							vertexcolors[0] = colorF[n];
							vertexcolors[1] = colorF[n];
							vertexcolors[2] = colorF[n];

							for ( int col = 0; col < 18; col++ )
								vertexcolors2[col] = colorO[n];
						}
						for ( int m = 0; m < preCount; m++ )
						{
							vertex[m].X = arrPntTraingles[n].X + vIs[m].X;
							vertex[m].Y = arrPntTraingles[n].Y + vIs[m].Y;
						}

						if ( ssize <= 0 )
						{
							packet.AddVertices( vertex );
						}
						else
						{
							//Inner
							packet.AddVertices( vertex, vertexcolors );

							//1. border quad
							vertex2[0].X = arrPntTraingles[n].X + vOs[0].X;
							// The border is three quads of two triangles each, which is 18
							// vertices. Each quad joins one side of the outer triangle to the
							// matching side of the inner one, and all 18 vertices use the border
							// color colorO.
							vertex2[0].Y = arrPntTraingles[n].Y + vOs[0].Y;

							vertex2[1].X = arrPntTraingles[n].X + vIs[1].X;
							vertex2[1].Y = arrPntTraingles[n].Y + vIs[1].Y;

							vertex2[2].X = arrPntTraingles[n].X + vIs[0].X;
							vertex2[2].Y = arrPntTraingles[n].Y + vIs[0].Y;

							vertex2[3].X = arrPntTraingles[n].X + vOs[0].X;
							vertex2[3].Y = arrPntTraingles[n].Y + vOs[0].Y;

							vertex2[4].X = arrPntTraingles[n].X + vOs[1].X;
							vertex2[4].Y = arrPntTraingles[n].Y + vOs[1].Y;

							vertex2[5].X = arrPntTraingles[n].X + vIs[1].X;
							vertex2[5].Y = arrPntTraingles[n].Y + vIs[1].Y;

							//2. border quad
							vertex2[6].X = arrPntTraingles[n].X + vOs[0].X;
							vertex2[6].Y = arrPntTraingles[n].Y + vOs[0].Y;

							vertex2[7].X = arrPntTraingles[n].X + vIs[0].X;
							vertex2[7].Y = arrPntTraingles[n].Y + vIs[0].Y;

							vertex2[8].X = arrPntTraingles[n].X + vIs[2].X;
							vertex2[8].Y = arrPntTraingles[n].Y + vIs[2].Y;

							vertex2[9].X = arrPntTraingles[n].X + vOs[0].X;
							vertex2[9].Y = arrPntTraingles[n].Y + vOs[0].Y;

							vertex2[10].X = arrPntTraingles[n].X + vIs[2].X;
							vertex2[10].Y = arrPntTraingles[n].Y + vIs[2].Y;

							vertex2[11].X = arrPntTraingles[n].X + vOs[2].X;
							vertex2[11].Y = arrPntTraingles[n].Y + vOs[2].Y;

							//3. border quad
							vertex2[12].X = arrPntTraingles[n].X + vIs[2].X;
							vertex2[12].Y = arrPntTraingles[n].Y + vIs[2].Y;

							vertex2[13].X = arrPntTraingles[n].X + vIs[1].X;
							vertex2[13].Y = arrPntTraingles[n].Y + vIs[1].Y;

							vertex2[14].X = arrPntTraingles[n].X + vOs[1].X;
							vertex2[14].Y = arrPntTraingles[n].Y + vOs[1].Y;

							vertex2[15].X = arrPntTraingles[n].X + vIs[2].X;
							vertex2[15].Y = arrPntTraingles[n].Y + vIs[2].Y;

							vertex2[16].X = arrPntTraingles[n].X + vOs[1].X;
							vertex2[16].Y = arrPntTraingles[n].Y + vOs[1].Y;

							vertex2[17].X = arrPntTraingles[n].X + vOs[2].X;
							vertex2[17].Y = arrPntTraingles[n].Y + vOs[2].Y;

							packet.AddVertices( vertex2, vertexcolors2 );
						}
					}
				}
			}
			else
			{
				// The remaining shapes are triangulated by the rendering engine, or expanded into
				// cursor segment pairs, images or plain circles.
				if ( colorF.IsArray == false )
					packet.Brush = new SolidBrush( (System.Drawing.Color)colorF );

				Arction.RenderingDefinitions.PointFloatColored[] shape_Triangles = null;

				int count = arrPntTraingles.Length;
				Arction.RenderingDefinitions.PointFloat[] pfArr = new Arction.RenderingDefinitions.PointFloat[count];
				for ( int m = 0; m < count; m++ )
				{
					pfArr[m].X = arrPntTraingles[m].X;
					pfArr[m].Y = arrPntTraingles[m].Y;
				}

				// The style colors become ARGB arrays. A per-point array, when given, replaces the
				// one array named by the coloring target.
				Arction.RenderingDefinitions.ArgbColorArray fillColors = (Arction.RenderingDefinitions.ArgbColorArray)ColorStyle.F.ToArgb();
				Arction.RenderingDefinitions.ArgbColorArray borderColors = (Arction.RenderingDefinitions.ArgbColorArray)ColorStyle.H.ToArgb();
				Arction.RenderingDefinitions.ArgbColorArray tailColors = (Arction.RenderingDefinitions.ArgbColorArray)ColorStyle.I.ToArgb();
				Arction.RenderingDefinitions.ArgbColorArray tailFillColors = (Arction.RenderingDefinitions.ArgbColorArray)ColorStyle.O.ToArgb();

				//Record colors:
				if ( colorArrayProvided )
				{
					switch ( _TriTarget )
					{
						case Arction.RenderingDefinitions.PointColoringTarget.FillColor:
							fillColors = (Arction.RenderingDefinitions.ArgbColorArray)_artPeakHigh_General;
							break;
						case Arction.RenderingDefinitions.PointColoringTarget.BorderColor:
							borderColors = (Arction.RenderingDefinitions.ArgbColorArray)_artPeakHigh_General;
							break;
						case Arction.RenderingDefinitions.PointColoringTarget.TailColor:
							tailColors = (Arction.RenderingDefinitions.ArgbColorArray)_artPeakHigh_General;
							break;
						case Arction.RenderingDefinitions.PointColoringTarget.TailFillColor:
							tailFillColors = (Arction.RenderingDefinitions.ArgbColorArray)_artPeakHigh_General;
							break;
					}
				}

				// The triangulation helpers return colored triangle vertices, which are turned
				// into one Triangles packet at the end of this branch.
				if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.Cross )
				{
					shape_Triangles = Arction.RenderingEngine.Tools.TriangulateCrossList(
						pfArr,
						ColorStyle.A,
						ColorStyle.C,
						ColorStyle.J,
						fillColors,
						borderColors,
						tailFillColors,
						ColorStyle.M,
						ColorStyle.L );
				}
				else if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.CrossAim )
				{
					shape_Triangles = Arction.RenderingEngine.Tools.TriangulateCrossAimList(
						pfArr,
						ColorStyle.A,
						ColorStyle.C,
						ColorStyle.J,
						fillColors,
						borderColors,
						tailFillColors,
						ColorStyle.M,
						ColorStyle.L );
				}
				else if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.Flag || ColorStyle.P == Arction.RenderingDefinitions.Shape.FlagLightning )
				{
					shape_Triangles = Arction.RenderingEngine.Tools.TriangulateFlagList(
						pfArr,
						ColorStyle.A,
						ColorStyle.C,
						ColorStyle.J,
						fillColors,
						borderColors,
						tailColors,
						tailFillColors,
						ColorStyle.M,
						ColorStyle.BB,
						ColorStyle.P,
						ColorStyle.L );
				}
				else if (ColorStyle.P == 0 )
				{
					// The cursor helpers below fill the packet with segment pairs in the style's
					// fill color. hasColorRecoded lets per-point fill colors be added afterwards.
					BasicActiveCursor( arrPntTraingles, ColorStyle, packet );
					hasColorRecoded = true;
				}
				else if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.HollowBasic )
				{
					BasicCursor( arrPntTraingles, ColorStyle, packet );
					hasColorRecoded = true;
				}
				else if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.HollowHarmonic )
				{
					HarmonicCursor( arrPntTraingles, ColorStyle, packet );
					hasColorRecoded = true;
				}
				else if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.HollowActiveSideband )
				{
					ActiveSidebandCursor( arrPntTraingles, ColorStyle, packet );
					hasColorRecoded = true;
				}
				else if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.HollowSideband )
				{
					SidebandCursor( arrPntTraingles, ColorStyle, packet );
					hasColorRecoded = true;
				}
				else if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.HollowTailedActive )
				{
					TailedActiveCursor( arrPntTraingles, ColorStyle, packet );
					hasColorRecoded = true;
				}
				else if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.HollowTailed )
				{
					TailedCursor( arrPntTraingles, ColorStyle, packet );
					hasColorRecoded = true;
				}
				else if ( ColorStyle.P == Arction.RenderingDefinitions.Shape.Bitmap )
				{
					//Draw image
					if ( ColorStyle.Q == null )
					{
						//warning
						if ( this.m_chart != null )
							this.m_chart.CIC( MessageSeverity.Warning, MessageType.InvalidPropertySetting, this, "The point style has shape type set to image, but the image is not defined. You can set the point style image by using the \"Shape\" property of the chart's \"PointStyles\" -property.", new StackTrace().ToString(), false, null );
						// A Bitmap style with no image returns the empty Circles packet after the
						// warning, and Draw then draws nothing.
						return packet;
					}
					// The image is converted to 32 bpp ARGB. Draw centers it on each point,
					// rotated by J and sized A x C.
					packet.PaintType = PrimitivePaintObject.PrimitiveType.Images;
					packet.Image = ChartTools.ConvertImageToFormat32bppArgb( ColorStyle.Q );
					packet.ImageRotation = ColorStyle.J;
					packet.ImageW = ColorStyle.A;
					packet.ImageH = ColorStyle.C;
					packet.AddVertices( arrPntTraingles );
					return packet;
				}
				else
				{
					// Any other shape falls back to plain ellipses. They are colored per point
					// only when the fill color holds an array.
					packet.PaintType = PrimitivePaintObject.PrimitiveType.Circles;
					packet.ImageW = ColorStyle.A;
					packet.ImageH = ColorStyle.C;

					if ( colorF.IsArray )
						packet.AddVertices( arrPntTraingles, (System.Drawing.Color[])colorF );
					else
						packet.AddVertices( arrPntTraingles );
					return packet;
				}

				if ( packet != null )
				{
					// Only the cursor shapes reach this check with a fill-color array, and their
					// vertices are then given per-point colors.
					if ( hasColorRecoded && _TriTarget == Arction.RenderingDefinitions.PointColoringTarget.FillColor &&
						_artPeakHigh_General != null && _artPeakHigh_General.Length > 0 )
					{
						StylePointsXYCenterFillColorCalculated( ref packet, count, fillColors );
					}
				}

				if ( shape_Triangles != null )
				{
					packet.PaintType = PrimitivePaintObject.PrimitiveType.Triangles;

					// Create packet from shape_Triangles:
					int length2 = shape_Triangles.Length;

					PointFloat[] vertices = new PointFloat[length2];
					Color[] theColors = new Color[length2];

					for ( int i = 0; i < length2; i++ )
					{
						vertices[i].X = shape_Triangles[i].X;
						vertices[i].Y = shape_Triangles[i].Y;
						theColors[i] = Color.FromArgb( shape_Triangles[i].Color );
					}
					packet.AddVertices( vertices, theColors );
				}
			}

			return packet;
		}

		/// <summary>
		/// Gives every vertex the fill color of the point it belongs to, assuming each point
		/// produced the same number of vertices. For example, 3 points and 24 vertices give 8
		/// vertices per point, so vertex 10 takes color 1.
		/// </summary>
		private void StylePointsXYCenterFillColorCalculated( ref PrimitivePaintObject packet, int pointCountWithoutNeighbour, Arction.RenderingDefinitions.ArgbColorArray fillColors )
		{
			int graphicsPointCount = packet.Vertices.Count;
			int shapeNeighbourColorAmount = pointCountWithoutNeighbour;
			int neighbourColorDepth = graphicsPointCount / shapeNeighbourColorAmount;
			List<Color> aList = new List<Color>( graphicsPointCount );

			for ( int i = 0; i < graphicsPointCount; i++ )
			{
				aList.Add( Color.FromArgb( fillColors[i / neighbourColorDepth] ) );
			}

			packet.BrushCollection = aList;
		}

		/// <summary>
		/// Each rectangle becomes a corner pair in one Rectangles packet, and all of them are
		/// filled with colorUp's solid brush.
		/// </summary>
		internal PrimitivePaintObject TriangleRectangleGradient( RectangleF[] rectangles, Color colorUp, Color colorDown, Direction gradientDirection, float rotateDegree, Color borderColor )
		{
			PrimitivePaintObject packet = new PrimitivePaintObject( PrimitivePaintObject.PrimitiveType.Rectangles );
			packet.Brush = new SolidBrush( colorUp );

			for ( int i = rectangles.Length, j = 0; j < i; j++ )
			{
				RectangleF rect = rectangles[j];
				PointFloat[] artRect;

				PointFloat[] p = new PointFloat[2];
				p[0] = new PointFloat( rect.Left, rect.Top );
				p[1] = new PointFloat( rect.Right, rect.Bottom );
				artRect = p;

				packet.AddVertices( artRect );
			}

			return packet;
		}

		/// <summary>
		/// Draws one string rotated by -angle about its origin, which sits at the location. The
		/// origin is set back by the alignment fraction of the measured size. For example,
		/// alignment (0.5,1) with a size of 40x12 gives origin (-20,-12), so the text is centered
		/// above the point.
		/// </summary>
		internal void DrawText( string text, Arction.RenderingDefinitions.PointFloat location, Arction.RenderingDefinitions.PointFloat alignment, Font font, Color color, double angle, ref RectangleF bounds )
		{
			SizeF size = MeasureString( text, font );
			float x = location.X;
			float y = location.Y;
			float width = size.Width;
			float height = size.Height;
			PointF origin = new PointF( MathRoutines.RoundToInt( -alignment.X * width ), MathRoutines.RoundToInt( -alignment.Y * height ) );
			Brush textBrush = new SolidBrush( color );
			if ( drawingMode == NC.SVG )
			{
				System.Drawing.Drawing2D.Matrix oldMatrix = this.directDrawing.myTransformation;
				this.directDrawing.RotateTransform( (float)-angle );
				this.directDrawing.TranslateTransform( x, y, MatrixOrder.Append );

				FontStyle fs = font.Style;
				FontFamily f = font.FontFamily;
				Font ff = font;
				bool dispose = false;
				if ( DpiHelper.deviceDpi.Y != 1 )
				{
					ff = new Font( font.FontFamily, (font.Size * DpiHelper.deviceDpi.Y), fs );
					dispose = true;
				}

				float offy = ((ff.FontFamily.GetCellAscent(fs) * ff.GetHeight( DpiHelper.physicalDpi.Y )) / f.GetLineSpacing(fs)) / DpiHelper.deviceDpi.Y;
				origin.Y += offy;
				var typo = StringFormat.GenericTypographic;
				typo.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				this.directDrawing.DrawString( text, ff, textBrush, origin, typo );
				this.directDrawing.myTransformation = oldMatrix;

				if ( dispose )
				{
					ff.Dispose();
				}
			}
			else
			{
				System.Drawing.Drawing2D.Matrix oldMatrix = this.myGraphics.Transform;
				this.myGraphics.RotateTransform( (float)-angle );
				this.myGraphics.TranslateTransform( x, y, MatrixOrder.Append );
				var typo = StringFormat.GenericTypographic;
				typo.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				this.myGraphics.DrawString( text, font, textBrush, origin, typo );
				this.myGraphics.Transform = oldMatrix;
			}
		}

		/// <summary>
		/// Splits the band between the low line and the high line into triangles, one column pair
		/// at a time. Parts where the high values lie at or below the low values go to the returned
		/// "above" list in colorAbove. The opposite parts go to packetsBelow in colorBelow. A
		/// crossing is split at the intersection of the diagonals. Fewer than 1 column returns
		/// null, and exactly 1 column returns an empty list.
		/// </summary>
		internal List<PrimitivePaintObject> ColumnAreaTriangles( Arction.RenderingDefinitions.DrawColumnForArea[] columns, float xMin, float xMax, bool reversed, bool useWhite, Color colorAbove, Color colorBelow, out List<PrimitivePaintObject> packetsBelow )
		{
			packetsBelow = new List<PrimitivePaintObject>();
			if ( columns.Length < 1 )
				return null;

			List<PrimitivePaintObject> above = new List<PrimitivePaintObject>( (columns.Length - 1) * 2 );
			List<PrimitivePaintObject> below = new List<PrimitivePaintObject>( (columns.Length - 1) * 2 );
			Arction.RenderingDefinitions.PointFloat[] quad = new Arction.RenderingDefinitions.PointFloat[6];
			Arction.RenderingDefinitions.PointFloat[] triangle = new Arction.RenderingDefinitions.PointFloat[3];
			Arction.RenderingDefinitions.PointFloat leftLow, leftHigh, rightLow, rightHigh, crossing;
			int count = columns.Length - 1;
			if ( useWhite )
				colorAbove = colorBelow = Color.White;

			for ( int s = 0; s < count; s++ )
			{
				float highMin = columns[s].fHighMinY;
				float highMax = columns[s].fHighMaxY;
				float lowMin = columns[s].fLowMinY;
				float lowMax = columns[s].fLowMaxY;
				float nextHighMin = columns[s + 1].fHighMinY;
				float nextHighMax = columns[s + 1].fHighMaxY;
				float nextLowMin = columns[s + 1].fLowMinY;
				float nextLowMax = columns[s + 1].fLowMaxY;
				float swap;
				// When reversed, each pair is read from the right-hand column to the left-hand
				// one, and the X values below swap and widen by half a pixel each way.
				if ( reversed )
				{
					swap = highMin;
					highMin = nextHighMin;
					nextHighMin = swap;
					swap = highMax;
					highMax = nextHighMax;
					nextHighMax = swap;
					swap = lowMin;
					lowMin = nextLowMin;
					nextLowMin = swap;
					swap = lowMax;
					lowMax = nextLowMax;
					nextLowMax = swap;
				}

				// leftMin and leftMax cover all four Y values of the left column, and rightMin and
				// rightMax cover all four of the right column, so each quad spans the full
				// vertical range at both ends.
				float leftMin = lowMin;
				float leftMax = lowMax;
				float rightMin = nextHighMin;
				float rightMax = nextHighMax;
				if ( lowMax < leftMin )
					leftMin = lowMax;
				if ( highMin < leftMin )
					leftMin = highMin;
				if ( highMax < leftMin )
					leftMin = highMax;
				if ( leftMax < lowMin )
					leftMax = lowMin;
				if ( leftMax < highMin )
					leftMax = highMin;
				if ( leftMax < highMax )
					leftMax = highMax;
				if ( nextLowMax < rightMin )
					rightMin = nextLowMax;
				if ( nextLowMin < rightMin )
					rightMin = nextLowMin;
				if ( nextHighMax < rightMin )
					rightMin = nextHighMax;
				if ( rightMax < nextLowMax )
					rightMax = nextLowMax;
				if ( rightMax < nextLowMin )
					rightMax = nextLowMin;
				if ( rightMax < nextHighMin )
					rightMax = nextHighMin;

				float left = columns[s].iX;
				float right = columns[s + 1].iX;
				if ( reversed )
				{
					float oldLeft = left;
					left = right - 0.5f;
					right = oldLeft + 0.5f;
				}
				// Equal X values get half a pixel of width so the triangles do not collapse to a
				// line.
				if ( right == left )
					right += 0.5f;

				// Only the values used to pick a case are truncated. The vertices keep the extents
				// computed above, which are not truncated.
				highMin = (int)highMin;
				lowMin = (int)lowMin;
				nextLowMin = (int)nextLowMin;
				nextHighMin = (int)nextHighMin;

				// The cases are: both ends on the "above" side, both ends on the "below" side, a
				// crossing from above to below, a meeting at the left end, a meeting at the right
				// end, and finally a crossing from below to above.
				if ( highMin <= lowMin && nextHighMin <= nextLowMin )
				{
					quad[0] = new Arction.RenderingDefinitions.PointFloat( left, leftMin );
					quad[1] = new Arction.RenderingDefinitions.PointFloat( left, leftMax );
					quad[2] = new Arction.RenderingDefinitions.PointFloat( right, rightMax );
					quad[3] = new Arction.RenderingDefinitions.PointFloat( left, leftMin );
					quad[4] = new Arction.RenderingDefinitions.PointFloat( right, rightMax );
					quad[5] = new Arction.RenderingDefinitions.PointFloat( right, rightMin );
					above.Add( Triangles( quad, colorAbove, false ) );
				}
				else if ( lowMin < highMin && nextLowMin < nextHighMin )
				{
					quad[0] = new Arction.RenderingDefinitions.PointFloat( left, leftMin );
					quad[1] = new Arction.RenderingDefinitions.PointFloat( left, leftMax );
					quad[2] = new Arction.RenderingDefinitions.PointFloat( right, rightMax );
					quad[3] = new Arction.RenderingDefinitions.PointFloat( left, leftMin );
					quad[4] = new Arction.RenderingDefinitions.PointFloat( right, rightMax );
					quad[5] = new Arction.RenderingDefinitions.PointFloat( right, rightMin );
					below.Add( Triangles( quad, colorBelow, false ) );
				}
				else if ( highMin < lowMin && nextLowMin < nextHighMin )
				{
					leftLow = new Arction.RenderingDefinitions.PointFloat( left, leftMin );
					leftHigh = new Arction.RenderingDefinitions.PointFloat( left, leftMax );
					rightLow = new Arction.RenderingDefinitions.PointFloat( right, rightMin );
					rightHigh = new Arction.RenderingDefinitions.PointFloat( right, rightMax );
					// When the diagonals do not meet, the split point falls back to the left X at
					// the mean of the four extents.
					bool intersects = MathRoutines.LineSegmentsIntersection( leftLow, rightHigh, leftHigh, rightLow, out crossing );
					if ( !intersects )
					{
						float average = (leftMin + leftMax + rightMin + rightMax) / 4f;
						crossing = new Arction.RenderingDefinitions.PointFloat( left, average );
					}
					triangle[0] = leftLow;
					triangle[1] = leftHigh;
					triangle[2] = crossing;
					above.Add( Triangles( triangle, colorAbove, false ) );
					triangle[0] = crossing;
					triangle[1] = rightHigh;
					triangle[2] = rightLow;
					below.Add( Triangles( triangle, colorBelow, false ) );
				}
				else if ( highMin == lowMin )
				{
					leftLow = new Arction.RenderingDefinitions.PointFloat( left, leftMin );
					rightLow = new Arction.RenderingDefinitions.PointFloat( right, rightMin );
					rightHigh = new Arction.RenderingDefinitions.PointFloat( right, rightMax );
					triangle[0] = leftLow;
					triangle[1] = rightHigh;
					triangle[2] = rightLow;
					if ( nextLowMin < nextHighMin )
						below.Add( Triangles( triangle, colorBelow, false ) );
					else
						above.Add( Triangles( triangle, colorAbove, false ) );
				}
				else if ( nextLowMin == nextHighMin )
				{
					leftLow = new Arction.RenderingDefinitions.PointFloat( left, leftMin );
					leftHigh = new Arction.RenderingDefinitions.PointFloat( left, leftMax );
					rightLow = new Arction.RenderingDefinitions.PointFloat( right, rightMin );
					triangle[0] = leftLow;
					triangle[1] = leftHigh;
					triangle[2] = rightLow;
					if ( highMin < lowMin )
						above.Add( Triangles( triangle, colorAbove, false ) );
					else
						below.Add( Triangles( triangle, colorBelow, false ) );
				}
				else
				{
					leftLow = new Arction.RenderingDefinitions.PointFloat( left, leftMin );
					leftHigh = new Arction.RenderingDefinitions.PointFloat( left, leftMax );
					rightLow = new Arction.RenderingDefinitions.PointFloat( right, rightMin );
					rightHigh = new Arction.RenderingDefinitions.PointFloat( right, rightMax );
					bool intersects = MathRoutines.LineSegmentsIntersection( leftLow, rightHigh, leftHigh, rightLow, out crossing );
					if ( intersects )
					{
						triangle[0] = leftLow;
						triangle[1] = leftHigh;
						triangle[2] = crossing;
						below.Add( Triangles( triangle, colorBelow, false ) );
						triangle[0] = crossing;
						triangle[1] = rightHigh;
						triangle[2] = rightLow;
						above.Add( Triangles( triangle, colorAbove, false ) );
					}
					else
					{
						triangle[0] = leftLow;
						triangle[1] = leftHigh;
						triangle[2] = rightLow;
						below.Add( Triangles( triangle, colorBelow, false ) );
					}
				}
			}
			// The out list is always non-null: it is either the collected list or an empty one.
			if ( 0 < below.Count )
				packetsBelow = below;
			else
				packetsBelow.Clear();
			return above;
		}

		/// <summary>
		/// Pen is null and the brush is solid, so Draw fills each group of three vertices with this
		/// one color. precise does not change the packet.
		/// </summary>
		internal PrimitivePaintObject Triangles( PointF[] vertices, Color color, bool precise )
		{
			PrimitivePaintObject packet = new PrimitivePaintObject( PrimitivePaintObject.PrimitiveType.Triangles );
			packet.Brush = new SolidBrush( color );
			packet.Pen = null;
			packet.AddVertices( vertices );
			return packet;
		}

		internal PrimitivePaintObject Triangles( Arction.RenderingDefinitions.PointFloat[] vertices, Color color, bool precise )
		{
			PrimitivePaintObject packet = new PrimitivePaintObject( PrimitivePaintObject.PrimitiveType.Triangles );
			packet.Brush = new SolidBrush( color );
			packet.Pen = null;
			packet.AddVertices( vertices );
			return packet;
		}

		/// <summary>
		/// Builds up to two polylines, one for the low values and one for the high values. The
		/// result always holds two entries in the order low, high, with null for a side that is
		/// switched off or has zero width. When neither side is drawable, null is returned instead
		/// of a list.
		/// </summary>
		internal List<PrimitivePaintObject> ColumnAreaLines( Arction.RenderingDefinitions.DrawColumnForArea[] columns, bool drawLow, bool drawHigh, LineStyle lowLineStyle, LineStyle highLineStyle )
		{
			if ( !drawLow && !drawHigh )
				return null;

			int capacity = columns.Length * 2;
			List<PointFloat> lowPoints = null;
			List<PointFloat> highPoints = null;
			if ( drawLow && lowLineStyle != null && 0 < lowLineStyle.m_fWidth )
				lowPoints = new List<PointFloat>( capacity * 2 );
			if ( drawHigh && highLineStyle != null && 0 < highLineStyle.m_fWidth )
				highPoints = new List<PointFloat>( capacity * 2 );
			if ( lowPoints == null && highPoints == null )
				return null;

			for ( int e = 0; e < columns.Length; e++ )
			{
				int x = columns[e].iX;
				if ( lowPoints != null )
				{
					lowPoints.Add( new PointFloat( x, columns[e].fFirstLowY ) );
					// Each column adds its first Y, then its min and max when they differ by 2 or
					// more, then its last Y when that differs from the first. For example, x 10
					// with first 5, min 3, max 9 and last 7 adds (10,5), (10,3), (10,9) and
					// (10,7).
					if ( 2 <= columns[e].fLowMaxY - columns[e].fLowMinY )
					{
						lowPoints.Add( new PointFloat( x, columns[e].fLowMinY ) );
						lowPoints.Add( new PointFloat( x, columns[e].fLowMaxY ) );
					}
					if ( columns[e].fLastLowY != columns[e].fFirstLowY )
						lowPoints.Add( new PointFloat( x, columns[e].fLastLowY ) );
				}
				if ( highPoints != null )
				{
					highPoints.Add( new PointFloat( x, columns[e].fFirstHighY ) );
					if ( 2 <= columns[e].fHighMaxY - columns[e].fHighMinY )
					{
						highPoints.Add( new PointFloat( x, columns[e].fHighMinY ) );
						// Only the high line's maximum is extended by one pixel.
						highPoints.Add( new PointFloat( x, columns[e].fHighMaxY + 1 ) );
					}
					if ( columns[e].fLastHighY != columns[e].fFirstHighY )
						highPoints.Add( new PointFloat( x, columns[e].fLastHighY ) );
				}
			}

			List<PrimitivePaintObject> result = new List<PrimitivePaintObject>();
			if ( lowPoints != null )
				result.Add( this.Lines( lowPoints.ToArray(), false, lowLineStyle, true ) );
			else
				result.Add( null );
			if ( highPoints != null )
				result.Add( this.Lines( highPoints.ToArray(), false, highLineStyle, true ) );
			else
				result.Add( null );
			return result;
		}

		/// <summary>
		/// Draws a square frame of side width whose strips are height thick, as 8 triangles in
		/// sideA. With x and y at 0, width 20 and height 3, the strips cover (0,0)-(20,3),
		/// (0,17)-(20,20), (0,3)-(3,17) and (17,3)-(20,17).
		/// </summary>
		internal void Hollow3DRectangle( int x, int y, int width, int height, bool PlatformLowEndCase, Color sideA, Color sideB )
		{
			int vertexLen = 24;
			int vertexLenCross = 12;
			float x0 = x;
			float y0 = y;
			float width0 = width;
			float height0 = height;
			Arction.RenderingDefinitions.PointFloat[] artRect = new Arction.RenderingDefinitions.PointFloat[vertexLen];

			int i = 0;

			//Left side:
			artRect[i].X = x0;
			artRect[i++].Y = y0;

			artRect[i].X = x0 + width0;
			artRect[i++].Y = y0 + height0;

			artRect[i].X = x0;
			artRect[i++].Y = y0 + height0;

			artRect[i].X = x0 + width0;
			artRect[i++].Y = y0;

			artRect[i].X = x0 + width0;
			artRect[i++].Y = y0 + height0;

			artRect[i].X = x0;
			artRect[i++].Y = y0;

			//Bottom side:
			artRect[i].X = x0;
			artRect[i++].Y = y0 + width0 - height0;

			artRect[i].X = x0 + width0;
			artRect[i++].Y = y0 + width0;

			artRect[i].X = x0;
			artRect[i++].Y = y0 + width0;

			artRect[i].X = x0 + width0;
			artRect[i++].Y = y0 + width0 - height0;

			artRect[i].X = x0 + width0;
			artRect[i++].Y = y0 + width0;

			artRect[i].X = x0;
			artRect[i++].Y = y0 + width0 - height0;

			//Top side:
			artRect[i].X = x0;
			artRect[i++].Y = y0 + height0;

			artRect[i].X = x0 + height0;
			artRect[i++].Y = y0 + height0;

			artRect[i].X = x0;
			artRect[i++].Y = y0 + width0 - height0;

			artRect[i].X = x0 + height0;
			artRect[i++].Y = y0 + height0;

			artRect[i].X = x0 + height0;
			artRect[i++].Y = y0 + width0 - height0;

			artRect[i].X = x0;
			artRect[i++].Y = y0 + width0 - height0;

			//Right side:
			artRect[i].X = x0 + width0 - height0;
			artRect[i++].Y = y0 + height0;

			artRect[i].X = x0 + width0;
			artRect[i++].Y = y0 + height0;

			artRect[i].X = x0 + width0 - height0;
			artRect[i++].Y = y0 + width0 - height0;

			artRect[i].X = x0 + width0;
			artRect[i++].Y = y0 + height0;

			artRect[i].X = x0 + width0;
			artRect[i++].Y = y0 + width0 - height0;

			artRect[i].X = x0 + width0 - height0;
			artRect[i++].Y = y0 + width0 - height0;

			this.Draw( Triangles( artRect, sideA, true ), true );

			// The low-end case adds four more triangles in sideB, placed at fixed fractions of
			// width inside the frame.
			if ( PlatformLowEndCase )
			{
				artRect = new Arction.RenderingDefinitions.PointFloat[vertexLenCross];

				i = 0;

				artRect[i].X = x0 + width0 * 0.15f;
				artRect[i++].Y = y0 + width0 * 0.25f;

				artRect[i].X = x0 + width0 * 0.45f;
				artRect[i++].Y = y0 + width0 * 0.55f;

				artRect[i].X = x0 + width0 * 0.45f;
				artRect[i++].Y = y0 + width0 * 0.85f;

				artRect[i].X = x0 + width0 * 0.15f;
				artRect[i++].Y = y0 + width0 * 0.25f;

				artRect[i].X = x0 + width0 * 0.45f;
				artRect[i++].Y = y0 + width0 * 0.85f;

				artRect[i].X = x0 + width0 * 0.15f;
				artRect[i++].Y = y0 + width0 * 0.55f;

				artRect[i].X = x0 + width0 * 0.45f;
				artRect[i++].Y = y0 + width0 * 0.55f;

				artRect[i].X = x0 + width0 * 0.85f;
				artRect[i++].Y = y0 + width0 * 0.1f;

				artRect[i].X = x0 + width0 * 0.45f;
				artRect[i++].Y = y0 + width0 * 0.85f;

				artRect[i].X = x0 + width0 * 0.45f;
				artRect[i++].Y = y0 + width0 * 0.85f;

				artRect[i].X = x0 + width0 * 0.85f;
				artRect[i++].Y = y0 + width0 * 0.1f;

				artRect[i].X = x0 + width0 * 0.85f;
				artRect[i++].Y = y0 + width0 * 0.4f;

				this.Draw( Triangles( artRect, sideB, true ), true );
			}
		}

		internal Rectangle MeasureStringExtent( string s, Font f )
		{
			SizeF sizeF = MeasureString( s, f );
			// The size is truncated to whole pixels and placed at (0,0).
			return new Rectangle( new Point( 0, 0 ), new Size( (int)sizeF.Width, (int)sizeF.Height ) );
		}

		/// <summary>
		/// Measures with the typographic format plus trailing spaces, the same format the draw
		/// calls use, so the measured size matches the drawn text. A null or empty string gives
		/// 0x0. With neither target present the method throws.
		/// </summary>
		internal SizeF MeasureString( string s, Font f )
		{
			SizeF re = new SizeF( 0, 0 );

			if ( s == null || s.Length <= 0 )
			{
				return re;
			}

			Font tempFont = f;

			StringFormat typo = StringFormat.GenericTypographic;
			typo.FormatFlags = typo.FormatFlags | StringFormatFlags.MeasureTrailingSpaces;

			if ( myGraphics != null )
			{
				re = myGraphics.MeasureString( s, tempFont, new PointF( 0f, 0f ), typo );
			}
			else if ( directDrawing != null )
			{
				re = directDrawing.MeasureString( s, tempFont, new PointF( 0f, 0f ), typo );
			}
			else
			{
				throw new Exception( "Both rendering engine and myDD are null. This is not possible." );
			}

			return re;
		}

		/// <summary>
		/// A Bitmap style is drawn directly on the GDI+ target at size CB x DB, with its top-left
		/// corner at the point and rotated by -J about it. Only the offsets of the current
		/// transform are kept. Any other shape is built as a one-point PointShapes packet and drawn
		/// and released at once.
		/// </summary>
		internal void DrawPoint( YH pointStyle, int x, int y )
		{
			if ( pointStyle.P == Arction.RenderingDefinitions.Shape.Bitmap )
			{
				System.Drawing.Drawing2D.Matrix oldTransform = this.myGraphics.Transform;
				float offsetX = this.myGraphics.Transform.OffsetX;
				float offsetY = this.myGraphics.Transform.OffsetY;
				this.myGraphics.Transform = new System.Drawing.Drawing2D.Matrix();
				this.myGraphics.RotateTransform( -pointStyle.J );
				this.myGraphics.TranslateTransform( x + offsetX, y + offsetY, MatrixOrder.Append );
				this.myGraphics.DrawImage( pointStyle.Q, 0, 0, pointStyle.CB, pointStyle.DB );
				this.myGraphics.Transform = oldTransform;
				return;
			}
			Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[1];
			points[0] = new Arction.RenderingDefinitions.PointFloat( x, y );
			PrimitivePaintObject packet = this.PointShapes( points, pointStyle, default( Arction.RenderingDefinitions.PointColoringTarget ), null );
			this.Draw( packet, true );
		}

		/// <summary>
		/// Builds the packets for the line, the head at points[0] and the tail at the last point.
		/// Every out list is null when there are fewer than 2 points or no style, and a list stays
		/// null when its end has no decoration. An Arrow or Caliper end also pulls the line back by
		/// the arrow's length, and the caller's points array is changed in place.
		/// </summary>
		internal void Arrow( Arction.RenderingDefinitions.PointFloat[] points, LineStyle lineStyle, ArrowStyle headStyle, ArrowStyle tailStyle,
			out List<PrimitivePaintObject> primitive_Line, out List<PrimitivePaintObject> primitive_Head,
			out List<PrimitivePaintObject> primitive_Tail )
		{
			primitive_Line = null;
			primitive_Head = null;
			primitive_Tail = null;

			if ( points == null || points.Length < 2 || lineStyle == null )
				return;

			int count = points.Length;
			Arction.RenderingDefinitions.PointFloat startPoint = new Arction.RenderingDefinitions.PointFloat( points[0].X, points[0].Y );
			Arction.RenderingDefinitions.PointFloat endPoint = new Arction.RenderingDefinitions.PointFloat( points[count - 1].X, points[count - 1].Y );

			Color arIn = lineStyle.m_color;

			if ( headStyle == ArrowStyle.Arrow || headStyle == ArrowStyle.Caliper )
			{
				// The arrow is a triangle with a base of 3 times the line width and the height of
				// an equilateral triangle. A width of 2 gives a base of 6 and a length of sqrt(36
				// - 9), about 5.2.
				float inBefore = lineStyle.m_fWidth * 3;
				float outAfter = (float)System.Math.Sqrt( inBefore * inBefore - inBefore / 2 * inBefore / 2 );

				Arction.RenderingDefinitions.PointFloat source = new Arction.RenderingDefinitions.PointFloat( points[0].X, points[0].Y );
				Arction.RenderingDefinitions.PointFloat target = new Arction.RenderingDefinitions.PointFloat( points[1].X, points[1].Y );

				Arction.RenderingDefinitions.PointFloat destination;
				// When the first segment is long enough to hold that length, the line start moves
				// to the point found along it. Otherwise this end gets neither an arrow nor a
				// caliper.
				if ( ChartTools.CalculateIntermediatePointAlongLineSegment( source, target, outAfter, out destination ) )
				{
					startPoint = destination;

					Arction.RenderingDefinitions.PointFloat[] artTriangle = new Arction.RenderingDefinitions.PointFloat[3];
					artTriangle[0].X = 0;
					artTriangle[0].Y = 0;
					float lineAngle = MathRoutines.GetLineAngle( source, target );
					// The triangle is built with its apex at the origin and its base along +Y. It
					// is then rotated so +Y points along the line (line angle minus 90 degrees)
					// and moved to the end point.
					System.Drawing.Drawing2D.Matrix G = new System.Drawing.Drawing2D.Matrix();
					G.Rotate( (float)MathRoutines.RadiansAsDegrees( lineAngle ) - 90 );
					G.Translate( points[0].X, points[0].Y, MatrixOrder.Append );

					artTriangle[1].X = inBefore / 2;
					artTriangle[1].Y = outAfter;

					artTriangle[2].X = -inBefore / 2;
					artTriangle[2].Y = outAfter;

					PointF[] art = new PointF[3];
					art[0].X = artTriangle[0].X;
					art[0].Y = artTriangle[0].X;
					art[1].X = artTriangle[1].X;
					art[1].Y = artTriangle[1].Y;
					art[2].X = artTriangle[2].X;
					art[2].Y = artTriangle[2].Y;

					G.TransformPoints( art );
					primitive_Head = new List<PrimitivePaintObject>();
					primitive_Head.Add( Triangles( art, arIn, false ) );

					// A caliper adds a bar 1 wide and as long as the arrow base, turned to the
					// line angle.
					if ( headStyle == ArrowStyle.Caliper )
					{
						YH tempStyle = new YH();

						tempStyle.AB = false;
						tempStyle.Q = null;
						tempStyle.T = 255;
						tempStyle.V = false;

						tempStyle.F = lineStyle.m_color;
						tempStyle.H = lineStyle.m_color;
						tempStyle.I = lineStyle.m_color;
						tempStyle.O = lineStyle.m_color;

						tempStyle.L = GradientFillPoint.Solid;
						tempStyle.K = Direction.None;
						tempStyle.P = Arction.RenderingDefinitions.Shape.Rectangle;
						tempStyle.J = (float)MathRoutines.RadiansAsDegrees( -lineAngle );

						tempStyle.BB = 1;
						tempStyle.M = 0;
						tempStyle.C = inBefore;
						tempStyle.A = 1;
						primitive_Head.Add( this.PointShapes( new Arction.RenderingDefinitions.PointFloat[] { points[0] }, tempStyle, default( Arction.RenderingDefinitions.PointColoringTarget ), null ) );
					}
				}
			}
			else if ( headStyle == ArrowStyle.Circle )
			{
				// Circle and Square ends are single points of the given shape, 3 times the line
				// width, centered on the end point in the line color. The line is not shortened
				// for them.
				YH tempStyle = new YH();

				tempStyle.AB = false;
				tempStyle.Q = null;
				tempStyle.T = 255;
				tempStyle.V = false;

				tempStyle.F = lineStyle.m_color;
				tempStyle.H = lineStyle.m_color;
				tempStyle.I = lineStyle.m_color;
				tempStyle.O = lineStyle.m_color;

				tempStyle.L = GradientFillPoint.Solid;
				tempStyle.K = Direction.None;
				tempStyle.P = Arction.RenderingDefinitions.Shape.Circle;
				tempStyle.J = 0;

				tempStyle.BB = 1;
				tempStyle.M = 0;
				tempStyle.C = lineStyle.m_fWidth * 3;
				tempStyle.A = lineStyle.m_fWidth * 3;
				primitive_Head = new List<PrimitivePaintObject>();
				primitive_Head.Add( this.PointShapes( new Arction.RenderingDefinitions.PointFloat[] { points[0] }, tempStyle, default( Arction.RenderingDefinitions.PointColoringTarget ), null ) );
			}
			else if ( headStyle == ArrowStyle.Square )
			{
				YH tempStyle = new YH();

				tempStyle.AB = false;
				tempStyle.Q = null;
				tempStyle.T = 255;
				tempStyle.V = false;

				tempStyle.F = lineStyle.m_color;
				tempStyle.H = lineStyle.m_color;
				tempStyle.I = lineStyle.m_color;
				tempStyle.O = lineStyle.m_color;

				tempStyle.L = GradientFillPoint.Solid;
				tempStyle.K = Direction.None;
				tempStyle.P = Arction.RenderingDefinitions.Shape.Rectangle;
				tempStyle.J = 0;

				tempStyle.BB = 1;
				tempStyle.M = 0;
				tempStyle.C = lineStyle.m_fWidth * 3;
				tempStyle.A = lineStyle.m_fWidth * 3;
				primitive_Head = new List<PrimitivePaintObject>();
				primitive_Head.Add( this.PointShapes( new Arction.RenderingDefinitions.PointFloat[] { points[0] }, tempStyle, default( Arction.RenderingDefinitions.PointColoringTarget ), null ) );
			}

			// The same construction as the head, measured from the last point back toward the
			// second-to-last one.
			if ( tailStyle == ArrowStyle.Arrow || tailStyle == ArrowStyle.Caliper )
			{
				float inBefore = lineStyle.m_fWidth * 3;
				float outAfter = (float)System.Math.Sqrt( inBefore * inBefore - inBefore / 2 * inBefore / 2 );

				Arction.RenderingDefinitions.PointFloat source = new Arction.RenderingDefinitions.PointFloat( points[count - 1].X, points[count - 1].Y );
				Arction.RenderingDefinitions.PointFloat target = new Arction.RenderingDefinitions.PointFloat( points[count - 2].X, points[count - 2].Y );

				Arction.RenderingDefinitions.PointFloat destination;
				if ( ChartTools.CalculateIntermediatePointAlongLineSegment( source, target, outAfter, out destination ) )
				{
					endPoint = new Arction.RenderingDefinitions.PointFloat( destination.X, destination.Y );

					PointFloat[] artTriangle = new PointFloat[3];
					artTriangle[0].X = 0;
					artTriangle[0].Y = 0;
					float lineAngle = MathRoutines.GetLineAngle( source, target );
					System.Drawing.Drawing2D.Matrix G = new System.Drawing.Drawing2D.Matrix();
					G.Rotate( (float)MathRoutines.RadiansAsDegrees( lineAngle ) - 90 );
					G.Translate( points[count - 1].X, points[count - 1].Y, MatrixOrder.Append );

					artTriangle[1].X = inBefore / 2;
					artTriangle[1].Y = outAfter;

					artTriangle[2].X = -inBefore / 2;
					artTriangle[2].Y = outAfter;

					PointF[] art = new PointF[3];
					art[0].X = artTriangle[0].X;
					art[0].Y = artTriangle[0].X;
					art[1].X = artTriangle[1].X;
					art[1].Y = artTriangle[1].Y;
					art[2].X = artTriangle[2].X;
					art[2].Y = artTriangle[2].Y;

					G.TransformPoints( art );
					primitive_Tail = new List<PrimitivePaintObject>();
					primitive_Tail.Add( Triangles( art, arIn, false ) );
					if ( tailStyle == ArrowStyle.Caliper )
					{
						YH tempStyle = new YH();

						tempStyle.AB = false;
						tempStyle.Q = null;
						tempStyle.T = 255;
						tempStyle.V = false;

						tempStyle.F = lineStyle.m_color;
						tempStyle.H = lineStyle.m_color;
						tempStyle.I = lineStyle.m_color;
						tempStyle.O = lineStyle.m_color;

						tempStyle.L = GradientFillPoint.Solid;
						tempStyle.K = Direction.None;
						tempStyle.P = Arction.RenderingDefinitions.Shape.Rectangle;
						tempStyle.J = (float)MathRoutines.RadiansAsDegrees( -lineAngle ) + 180;

						tempStyle.BB = 1;
						tempStyle.M = 0;
						tempStyle.C = inBefore;
						tempStyle.A = 1;
						primitive_Tail.Add( this.PointShapes( new Arction.RenderingDefinitions.PointFloat[] { points[1] }, tempStyle, default( Arction.RenderingDefinitions.PointColoringTarget ), null ) );
					}
				}
			}
			else if ( tailStyle == ArrowStyle.Circle )
			{
				YH tempStyle = new YH( lineStyle.m_color, GradientFillPoint.Solid, Arction.RenderingDefinitions.Shape.Circle, lineStyle.m_fWidth * 3, lineStyle.m_fWidth * 3 );
				primitive_Tail = new List<PrimitivePaintObject>();
				primitive_Tail.Add( this.PointShapes( new Arction.RenderingDefinitions.PointFloat[] { points[count - 1] }, tempStyle, default( Arction.RenderingDefinitions.PointColoringTarget ), null ) );
			}
			else if ( tailStyle == ArrowStyle.Square )
			{
				YH tempStyle = new YH( lineStyle.m_color, GradientFillPoint.Solid, Arction.RenderingDefinitions.Shape.Rectangle, lineStyle.m_fWidth * 3, lineStyle.m_fWidth * 3 );
				primitive_Tail = new List<PrimitivePaintObject>();
				primitive_Tail.Add( this.PointShapes( new Arction.RenderingDefinitions.PointFloat[] { points[count - 1] }, tempStyle, default( Arction.RenderingDefinitions.PointColoringTarget ), null ) );
			}

			//line
			points[0].X = startPoint.X;
			// The shortened ends are written back into the caller's array before the line packet
			// is built from it.
			points[0].Y = startPoint.Y;
			points[count - 1].X = endPoint.X;
			points[count - 1].Y = endPoint.Y;
			primitive_Line = new List<PrimitivePaintObject>();
			primitive_Line.Add( this.Lines( points, false, lineStyle, true ) );
		}

		/// <summary>
		/// Draws a bitmap fill into an area of finalSize. left is the anchor fraction of the area
		/// and right is the drawing position. Nothing happens without an image or an owner, or in
		/// SVG mode when the chart is not in 3D. Each layout keeps only the translation of the
		/// current transform, rotates by -imageAngle and then moves to right.
		/// </summary>
		internal void imageDrawing( PointFloat left, PointFloat right, SizeFloat finalSize, BitmapFill objectFill, double imageAngle, float borderThickness )
		{
			if ( objectFill.m_image == null || this.owner == null )
				return;
			if ( this.owner.CacheMode == NC.SVG && !this.m_chart.Use3D )
				return;

			float xArea, yArea, imgW, imgH, d, e;
			xArea = finalSize.Width;
			yArea = finalSize.Height;

			imgW = objectFill.m_image.Width;
			imgH = objectFill.m_image.Height;

			int n = 0;
			if ( borderThickness < 0 )
				borderThickness = 0;

			BitmapFillLayout layout = objectFill.m_enumLayout;
			// Layout value 0 draws the image once, cut to the smaller of the image and the area in
			// each dimension and offset by the anchor and the border.
			if (layout == 0 )
			{
				float drawingWidth = (float)System.Math.Min( imgW, (float)xArea );
				float drawingHeight = (float)System.Math.Min( imgH, (float)yArea );
				d = -left.X * drawingWidth + borderThickness;
				e = -left.Y * drawingHeight + borderThickness;
				if ( drawingMode == NC.SVG )
				{
					System.Drawing.Drawing2D.Matrix g = directDrawing.myTransformation;
					float x = directDrawing.myTransformation.OffsetX;
					float y = directDrawing.myTransformation.OffsetY;
					directDrawing.myTransformation = new System.Drawing.Drawing2D.Matrix();
					directDrawing.RotateTransform( -(float)imageAngle );

					directDrawing.TranslateTransform( right.X + x, right.Y + y, MatrixOrder.Append );

					directDrawing.DrawImage( objectFill.m_image, d, e, drawingWidth, drawingHeight );

					directDrawing.myTransformation = g;
				}
				else
				{
					System.Drawing.Drawing2D.Matrix g = myGraphics.Transform;
					float x = myGraphics.Transform.OffsetX;
					float y = myGraphics.Transform.OffsetY;
					myGraphics.Transform = new System.Drawing.Drawing2D.Matrix();
					myGraphics.RotateTransform( -(float)imageAngle );

					myGraphics.TranslateTransform( right.X + x, right.Y + y, MatrixOrder.Append );

					myGraphics.DrawImage( objectFill.m_image, d, e, drawingWidth, drawingHeight );

					myGraphics.Transform = g;
				}
			}
			else if ( layout == BitmapFillLayout.Stretch )
			{
				// Stretch fills the area. When the image is smaller than the area in either
				// dimension, a scale of area over image stretches it. Otherwise it is drawn
				// directly at the area size.
				float fW = (float)System.Math.Min( imgW, (float)xArea );
				float fH = (float)System.Math.Min( imgH, (float)yArea );

				float cX = -left.X * fW + borderThickness;
				float cY = -left.Y * fH + borderThickness;

				if ( drawingMode == NC.SVG )
				{
					System.Drawing.Drawing2D.Matrix g = this.directDrawing.myTransformation;
					float x = this.directDrawing.myTransformation.OffsetX;
					float y = this.directDrawing.myTransformation.OffsetY;
					this.directDrawing.myTransformation = new System.Drawing.Drawing2D.Matrix();
					this.directDrawing.RotateTransform( -(float)imageAngle );
					this.directDrawing.TranslateTransform( right.X + x, right.Y + y, MatrixOrder.Append );

					if ( imgH < yArea || imgW < xArea )
					{
						directDrawing.ScaleTransform( (float)xArea / imgW, (float)yArea / imgH );
						directDrawing.DrawImage( objectFill.m_image, cX, cY, imgW, imgH );
					}
					else
					{
						directDrawing.DrawImage( objectFill.m_image, cX, cY, xArea, yArea );
					}

					this.directDrawing.myTransformation = g;
				}
				else
				{
					System.Drawing.Drawing2D.Matrix g = this.myGraphics.Transform;
					float x = this.myGraphics.Transform.OffsetX;
					float y = this.myGraphics.Transform.OffsetY;
					this.myGraphics.Transform = new System.Drawing.Drawing2D.Matrix();
					this.myGraphics.RotateTransform( -(float)imageAngle );
					this.myGraphics.TranslateTransform( right.X + x, right.Y + y, MatrixOrder.Append );

					if ( imgH < yArea || imgW < xArea )
					{
						this.myGraphics.ScaleTransform( (float)xArea / imgW, (float)yArea / imgH );
						this.myGraphics.DrawImage( objectFill.m_image, cX, cY, imgW, imgH );
					}
					else
					{
						this.myGraphics.DrawImage( objectFill.m_image, cX, cY, xArea, yArea );
					}

					this.myGraphics.Transform = g;
				}
			}
			//Tile fills full area with image.
			else if ( layout == BitmapFillLayout.Tile )
			{
				// Tile repeats the image to cover the area, rounding the counts up. For example, a
				// 100x50 area with a 30x20 image gives 4 x 3 = 12 tiles.
				int XClick = 1;
				if ( imageAngle != 0 )
				{
					// When rotated, tiles are placed half a pixel closer and drawn one pixel
					// larger, so they overlap and leave no seams: step 29.5 and draw 30.5 for a 30
					// pixel image.
					imgW = (float)(imgW - 0.5);
					imgH = (float)(imgH - 0.5);
				}

				if ( 0 < imgW )
					XClick = (int)Math.Ceiling( (double)xArea / (double)imgW );

				int YClick = 1;
				if ( 0 < imgH )
					YClick = (int)Math.Ceiling( (double)yArea / (double)imgH );

				n = YClick * XClick * 2;
				int allClicks = YClick * XClick;

				var xys = new System.Drawing.PointF[allClicks];
				int X = 0;

				float moveX = -left.X * xArea;
				float moveY = -left.Y * yArea;

				if ( n > 0 )
				{
					for ( int k = 0; k < XClick; k++ )
					{
						for ( int j = 0; j < YClick; j++ )
						{
							d = moveX + imgW * k;
							e = moveY + imgH * j;
							xys[X].X = d;
							xys[X++].Y = e;
						}
					}

					if ( imageAngle != 0 )
					{
						imgW += 1;
						imgH += 1;
					}

					if ( drawingMode == NC.SVG )
					{
						var oldPositioning = directDrawing.myTransformation;

						float x = directDrawing.myTransformation.OffsetX;
						float y = directDrawing.myTransformation.OffsetY;

						directDrawing.myTransformation = new System.Drawing.Drawing2D.Matrix();
						directDrawing.RotateTransform( -(float)imageAngle );
						directDrawing.TranslateTransform( right.X + x, right.Y + y, MatrixOrder.Append );

						for ( int p = 0; p < allClicks; p++ )
						{
							float xx = xys[p].X;
							float yy = xys[p].Y;
							directDrawing.DrawImage( objectFill.m_image, xx, yy, imgW, imgH );
						}

						directDrawing.myTransformation = oldPositioning;
					}
					else
					{
						var oldPositioning = myGraphics.Transform;

						float x = myGraphics.Transform.OffsetX;
						float y = myGraphics.Transform.OffsetY;

						myGraphics.Transform = new System.Drawing.Drawing2D.Matrix();
						myGraphics.RotateTransform( -(float)imageAngle );
						myGraphics.TranslateTransform( right.X + x, right.Y + y, MatrixOrder.Append );

						for ( int p = 0; p < allClicks; p++ )
						{
							float xx = xys[p].X;
							float yy = xys[p].Y;
							myGraphics.DrawImage( objectFill.m_image, xx, yy, imgW, imgH );
						}

						myGraphics.Transform = oldPositioning;
					}
				}
			}
		}

		/// <summary>
		/// Builds a Triangles packet of rectangles of width x height, one rectangle per destination
		/// point, rotated by -m_fAngle. Linear gradient, value 0 or equal colors give two triangles
		/// per point (6 vertices). Any other gradient gives a fan of four triangles from the center
		/// (12 vertices), so the center can take its own color.
		/// </summary>
		internal PrimitivePaintObject PreparePointDrawing( PointFloat[] destination, PointShapeStyle PointStyle, int[] artColors )
		{
			System.Drawing.PointF[] artPreVertex = null;
			int PntCount = destination.Length;
			int helpAmount3 = 4;
			PrimitivePaintObject packet = new PrimitivePaintObject( PrimitivePaintObject.PrimitiveType.Triangles );

			PointFloat[] myNorPoints = new PointFloat[helpAmount3];
			float helpSize = PointStyle.m_fWidth / 2f;
			float helpSize2 = PointStyle.m_fHeight / 2f;
			myNorPoints[0].X = helpSize;
			myNorPoints[0].Y = -helpSize2;

			myNorPoints[1].X = helpSize;
			myNorPoints[1].Y = helpSize2;

			myNorPoints[2].X = -helpSize;
			myNorPoints[2].Y = helpSize2;

			myNorPoints[3].X = -helpSize;
			myNorPoints[3].Y = -helpSize2;

			for ( int i = 0; i < helpAmount3; i++ )
			{
				myNorPoints[i] = MathRoutines.Rotate( myNorPoints[i], -PointStyle.m_fAngle );
			}

			if ( PointStyle.m_enumGradientFill == GradientFillPoint.Linear || PointStyle.m_enumGradientFill == 0 || PointStyle.m_color1 == PointStyle.m_color2 )
			{
				// Two triangles per point: corners 3-0-2 and 0-1-2
				float n0x, n0y, n1x, n1y, n2x, n2y, n3x, n3y;
				n3x = myNorPoints[3].X;
				n3y = myNorPoints[3].Y;
				n0x = myNorPoints[0].X;
				n0y = myNorPoints[0].Y;
				n1x = myNorPoints[1].X;
				n1y = myNorPoints[1].Y;
				n2x = myNorPoints[2].X;
				n2y = myNorPoints[2].Y;

				int artMul = 2;
				int artMulThree = 3;
				artPreVertex = new PointF[destination.Length * artMul * artMulThree];
				int k = 0;

				for ( int i = 0; i < PntCount; i++ )
				{
					artPreVertex[k].X = destination[i].X + n3x;
					artPreVertex[k].Y = destination[i].Y + n3y;
					k++;
					artPreVertex[k].X = destination[i].X + n0x;
					artPreVertex[k].Y = destination[i].Y + n0y;
					k++;
					artPreVertex[k].X = destination[i].X + n2x;
					artPreVertex[k].Y = destination[i].Y + n2y;
					k++;
					artPreVertex[k].X = destination[i].X + n0x;
					artPreVertex[k].Y = destination[i].Y + n0y;
					k++;
					artPreVertex[k].X = destination[i].X + n1x;
					artPreVertex[k].Y = destination[i].Y + n1y;
					k++;
					artPreVertex[k].X = destination[i].X + n2x;
					artPreVertex[k].Y = destination[i].Y + n2y;
					k++;
				}
			}
			else
			{
				artPreVertex = new System.Drawing.PointF[PntCount * helpAmount3 * 3];
				int k = 0;

				for ( int i = 0; i < PntCount; i++ )
				{
					for ( int m = 0; m < helpAmount3; m++ )
					{
						artPreVertex[k].X = destination[i].X;
						artPreVertex[k].Y = destination[i].Y;
						k++;
						artPreVertex[k].X = destination[i].X + myNorPoints[m].X;
						artPreVertex[k].Y = destination[i].Y + myNorPoints[m].Y;
						k++;

						int t = m + 1;
						if ( m == helpAmount3 - 1 )
							t = 0;
						artPreVertex[k].X = destination[i].X + myNorPoints[t].X;
						artPreVertex[k].Y = destination[i].Y + myNorPoints[t].Y;
						k++;
					}
				}
			}

			packet.AddVertices( artPreVertex );

			return packet;
		}

		/// <summary>
		/// One circle per destination point with its own fill color. artFillColors needs at least
		/// one entry for each point, because Draw's CirclesGradient branch reads a color for every
		/// vertex.
		/// </summary>
		internal PrimitivePaintObject DrawPointOfShape( PointFloat[] destination, System.Drawing.Color[] artFillColors )
		{
			PrimitivePaintObject packet = new PrimitivePaintObject( PrimitivePaintObject.PrimitiveType.CirclesGradient );

			if ( destination != null )
			{
				int length = destination.Length;
				PointF[] pointFs = new PointF[length];
				for ( int i = 0; i < length; i++ )
				{
					pointFs[i].X = destination[i].X;
					pointFs[i].Y = destination[i].Y;
				}

				packet.AddVertices( pointFs, artFillColors );
			}
			return packet;
		}

		/// <summary>
		/// The pen is always 2 wide. Dash lengths come from pointCount instead of the style's
		/// scale. With pointCount 120, Dash gives {20,20}, Dot {12,12}, DashDot {25,25,1,25} and
		/// SmallDot rounds 8.57 to {9,9}.
		/// </summary>
		internal PrimitivePaintObject DrawLines( int pointCount, PointFloat[] XYValues, LineStyle lineStyle )
		{
			if ( XYValues == null || XYValues.Length < 2 )
				return null;

			PrimitivePaintObject packet = new PrimitivePaintObject( PrimitivePaintObject.PrimitiveType.Line );

			packet.Pen = new Pen( lineStyle.m_color );
			packet.Pen.Width = 2;
			packet.Pen.DashStyle = DashStyle.Custom;
			packet.Pen.EndCap = LineCap.Flat;
			packet.Pen.StartCap = LineCap.Flat;
			packet.Pen.LineJoin = LineJoin.MiterClipped;

			int dash = 0;
			switch ( lineStyle.m_enumPattern )
			{
				case LinePattern.Solid: packet.Pen.DashStyle = DashStyle.Solid; break;
				case LinePattern.Dash:
					dash = (int)Math.Round( pointCount / 3d / packet.Pen.Width );
					packet.Pen.DashPattern = new float[] { dash, dash };
					break;
				case LinePattern.Dot:
					dash = (int)Math.Round( pointCount / 5d / packet.Pen.Width );
					packet.Pen.DashPattern = new float[] { dash, dash };
					break;
				case LinePattern.DashDot:
					dash = (int)Math.Round( pointCount / 2.4 / packet.Pen.Width );
					packet.Pen.DashPattern = new float[] { dash, dash, 2.0F / (float)packet.Pen.Width, dash };
					break;
				case LinePattern.SmallDot:
					dash = (int)Math.Round( pointCount / 7d / packet.Pen.Width );
					packet.Pen.DashPattern = new float[] { dash, dash };
					break;
			}

			int iLength = XYValues.Length;
			List<PointF> vertexs = new List<PointF>( iLength );
			for ( int i = 0; i < iLength; i++ )
			{
				vertexs.Add( new PointF( XYValues[i].X, XYValues[i].Y ) );
			}
			if ( vertexs != null )
			{
				packet.AddVertices( vertexs );
				return packet;
			}
			return null;
		}

		/// <summary>
		/// Each cursor method follows the same path. It sets the brush and pen to the fill color
		/// and marks the packet as segment pairs. It then takes offsets and usage flags for the
		/// shape from the rendering engine and places them at every point with
		/// OffsetCursorVertices.
		/// </summary>
		private static void SidebandCursor( Arction.RenderingDefinitions.PointFloat[] points, YH style, PrimitivePaintObject packet )
		{
			packet.Brush = new SolidBrush( style.F );
			packet.Pen = new Pen( style.F );
			packet.PaintType = PrimitivePaintObject.PrimitiveType.LinesGradient2Point;
			SharpDX.Vector2[] offsets;
			bool[] used;
			Arction.RenderingEngine.RenderingEngineBase.CreateSidebandCursorCommon( style.A, style.C, style.J, out offsets, out used );
			PointFloat[] vertices = OffsetCursorVertices( points, offsets, used );
			packet.AddVertices( vertices );
		}

		private static void ActiveSidebandCursor( Arction.RenderingDefinitions.PointFloat[] points, YH style, PrimitivePaintObject packet )
		{
			packet.Brush = new SolidBrush( style.F );
			packet.Pen = new Pen( style.F );
			packet.PaintType = PrimitivePaintObject.PrimitiveType.LinesGradient2Point;
			SharpDX.Vector2[] offsets;
			bool[] used;
			Arction.RenderingEngine.RenderingEngineBase.CreateActiveSidebandCursorCommon( style.A, style.C, style.J, out offsets, out used );
			PointFloat[] vertices = OffsetCursorVertices( points, offsets, used );
			packet.AddVertices( vertices );
		}

		private void HarmonicCursor( Arction.RenderingDefinitions.PointFloat[] points, YH style, PrimitivePaintObject packet )
		{
			packet.Brush = new SolidBrush( style.F );
			packet.Pen = new Pen( style.F );
			packet.PaintType = PrimitivePaintObject.PrimitiveType.LinesGradient2Point;
			SharpDX.Vector2[] offsets;
			bool[] used;
			Arction.RenderingEngine.RenderingEngineBase.CreateHarmonicCursorCommon( style.A, style.C, style.J, out offsets, out used );
			PointFloat[] vertices = OffsetCursorVertices( points, offsets, used );
			packet.AddVertices( vertices.ToArray() );
		}

		private static void BasicCursor( Arction.RenderingDefinitions.PointFloat[] points, YH style, PrimitivePaintObject packet )
		{
			packet.Brush = new SolidBrush( style.F );
			packet.Pen = new Pen( style.F );
			packet.PaintType = PrimitivePaintObject.PrimitiveType.LinesGradient2Point;
			SharpDX.Vector2[] offsets;
			bool[] used;
			Arction.RenderingEngine.RenderingEngineBase.CreateBasicCursorCommon( style.A, style.C, style.J, out offsets, out used );
			PointFloat[] vertices = OffsetCursorVertices( points, offsets, used );
			packet.AddVertices( vertices );
		}

		private static void TailedCursor( Arction.RenderingDefinitions.PointFloat[] points, YH style, PrimitivePaintObject packet )
		{
			packet.Brush = new SolidBrush( style.F );
			packet.Pen = new Pen( style.F );
			packet.PaintType = PrimitivePaintObject.PrimitiveType.LinesGradient2Point;
			SharpDX.Vector2[] offsets;
			bool[] used;
			Arction.RenderingEngine.RenderingEngineBase.CreateTailedCursorCommon( style.A, style.C, style.J, out offsets, out used );
			PointFloat[] vertices = OffsetCursorVertices( points, offsets, used );
			packet.AddVertices( vertices );
		}

		private static void TailedActiveCursor( Arction.RenderingDefinitions.PointFloat[] points, YH style, PrimitivePaintObject packet )
		{
			packet.Brush = new SolidBrush( style.F );
			packet.Pen = new Pen( style.F );
			packet.PaintType = PrimitivePaintObject.PrimitiveType.LinesGradient2Point;
			SharpDX.Vector2[] offsets;
			bool[] used;
			Arction.RenderingEngine.RenderingEngineBase.CreateTailedActiveCursorCommon( style.A, style.C, style.J, out offsets, out used );
			PointFloat[] vertices = OffsetCursorVertices( points, offsets, used );
			packet.AddVertices( vertices );
		}

		private static void BasicActiveCursor( Arction.RenderingDefinitions.PointFloat[] points, YH style, PrimitivePaintObject packet )
		{
			packet.Brush = new SolidBrush( style.F );
			packet.Pen = new Pen( style.F );
			packet.PaintType = PrimitivePaintObject.PrimitiveType.LinesGradient2Point;
			SharpDX.Vector2[] offsets;
			bool[] used;
			Arction.RenderingEngine.RenderingEngineBase.CreateBasicActiveCursorCommon( style.A, style.C, style.J, out offsets, out used );
			PointFloat[] vertices = OffsetCursorVertices( points, offsets, used );
			packet.AddVertices( vertices );
		}

		/// <summary>
		/// Adds each used offset to each point, one point after another, and trims the array to
		/// what was written. For example, 2 points and 5 offsets with 3 used give 6 vertices. Draw
		/// reads these as segment pairs, so the used offsets are expected to come in pairs.
		/// </summary>
		private static PointFloat[] OffsetCursorVertices( Arction.RenderingDefinitions.PointFloat[] points, SharpDX.Vector2[] offsets, bool[] used )
		{
			int pointCount = points.Length;
			int offsetCount = offsets.Length;
			PointFloat[] result = new PointFloat[pointCount * offsetCount];
			int index = 0;
			for ( int g = 0; g < pointCount; g++ )
			{
				for ( int h = 0; h < offsetCount; h++ )
				{
					if ( used[h] )
					{
						float x = points[g].X + offsets[h].X;
						float y = points[g].Y + offsets[h].Y;
						result[index].X = x;
						result[index].Y = y;
						index++;
					}
				}
			}
			Array.Resize( ref result, index );
			return result;
		}
	}
}
