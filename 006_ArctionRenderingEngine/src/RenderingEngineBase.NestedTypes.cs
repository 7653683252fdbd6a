using System;
using System.Runtime.InteropServices;
using Arction.RenderingDefinitions;
using System.Drawing;
using Gdip = System.Drawing.Graphics;
using System.Reflection.Emit;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Drawing.Imaging;

namespace Arction.RenderingEngine
{
	/// <summary>
	/// Rendering engine base class not requiring any 3rd-party rendering libraries.</summary>
	public abstract partial class RenderingEngineBase : IRenderingEngine, IDisposable
	{
		#region Device caps

		/// <summary>
		/// Device capabilities constants.</summary>
		public enum DeviceCap
		{
			/// <summary>
			/// Specifies the device driver version.</summary>
			DRIVERVERSION = 0, /* 0 */

			/// <summary>
			/// Device classification. It can be one of the following values:
			/// <list type="table">
			/// <item><term>DT_PLOTTER (0x00)</term>
			/// <description>Vector plotter</description></item>
			/// <item><term>DT_RASDISPLAY (0x01)</term>
			/// <description>Raster display</description></item>
			/// <item><term>DT_RASPRINTER (0x02)</term>
			/// <description>Raster printer</description></item>
			/// <item><term>DT_RASCAMERA (0x03)</term>
			/// <description>Raster camera</description></item>
			/// <item><term>DT_CHARSTREAM (0x04)</term>
			/// <description>Character stream, PLP</description></item>
			/// <item><term>DT_METAFILE (0x05)</term>
			/// <description>Metafile, VDM</description></item>
			/// <item><term>DT_DISPFILE (0x06)</term>
			/// <description>Display file</description></item></list></summary>
			TECHNOLOGY = 2, /* 2 */
            /// <summary>
			/// Horizontal width in millimeters.</summary>
			HORZSIZE = 4, /* 4 */
            /// <summary>
			/// Vertical height in millimeters.</summary>
			VERTSIZE = 6, /* 6 */
            /// <summary>
			/// Horizontal width in pixels.</summary>
			HORZRES = 8, /* 8 */
            /// <summary>
			/// Vertical height in pixels.</summary>
			VERTRES = 10, /* 10 */
            /// <summary>
			/// Number of bits per pixel.</summary>
			BITSPIXEL = 12, /* 12 */
            /// <summary>
			/// Number of color planes.</summary>
			PLANES = 14, /* 14 */
            /// <summary>
			/// Number of brushes the device has.</summary>
			NUMBRUSHES = 16, /* 16 */
            /// <summary>
			/// Number of pens the device has.</summary>
			NUMPENS = 18, /* 18 */
            /// <summary>
			/// Number of markers the device has.</summary>
			NUMMARKERS = 20, /* 20 */
            /// <summary>
			/// Number of fonts the device has.</summary>
			NUMFONTS = 22, /* 22 */
            /// <summary>
			/// Number of colors the device supports.</summary>
			NUMCOLORS = 24, /* 24 */
            /// <summary>
			/// Size required for device descriptor.</summary>
			PDEVICESIZE = 26, /* 26 */
            /// <summary>  
			/// Curve capabilities. It can be the sum of the following values:
			/// <list type="table">
			/// <item><term>CC_NONE</term>
			/// <description>Device does not support curves.</description></item>
			/// <item><term>CC_CIRCLES</term>
			/// <description>Device can draw circles.</description></item>
			/// <item><term>CC_PIE</term>
			/// <description>Device can draw pie-shaped wedges.</description></item>
			/// <item><term>CC_CHORD</term>
			/// <description>Device can draw chord-shaped figures.</description></item>
			/// <item><term>CC_ELLIPSES</term>
			/// <description>Device can draw ellipses.</description></item>
			/// <item><term>CC_WIDE</term>
			/// <description>Device can draw wide borders.</description></item>
			/// <item><term>CC_STYLED</term>
			/// <description>Device can draw styled borders.</description></item>
			/// <item><term>CC_WIDESTYLED</term>
			/// <description>Device can draw borders that are wide and styled.</description></item>
			/// <item><term>CC_INTERIORS</term>
			/// <description>Device can draw interiors.</description></item>
			/// <item><term>CC_ROUNDRECT</term>
			/// <description>Device can draw rounded rectangles.</description></item></list></summary>
			CURVECAPS = 28, /* 28 */
            /// <summary>  
			/// Line capabilities. It can be the sum of the following values:
			/// <list type="table">
			/// <item><term>LC_NONE</term>
			/// <description>Device does not support lines.</description></item>
			/// <item><term>LC_POLYLINE</term>
			/// <description>Device can draw polylines.</description></item>
			/// <item><term>LC_MARKER</term>
			/// <description>Device can draw markers.</description></item>
			/// <item><term>LC_POLYMARKER</term>
			/// <description>Device can draw multiple markers.</description></item>
			/// <item><term>LC_WIDE</term>
			/// <description>Device can draw wide lines.</description></item>
			/// <item><term>LC_STYLED</term>
			/// <description>Device can draw styled lines.</description></item>
			/// <item><term>LC_WIDESTYLED</term>
			/// <description>Device can draw lines that are wide and styled.</description></item>
			/// <item><term>LC_INTERIORS</term>
			/// <description>Device can draw interiors.</description></item></list></summary>
			LINECAPS = 30, /* 30 */
            /// <summary>
			/// Polygon capabilities. It can be the sum of the following values:
			/// <list type="table">
			/// <item><term>PC_NONE</term>
			/// <description>Device does not support polygons.</description></item>
			/// <item><term>PC_POLYGON</term>
			/// <description>Device can draw alternate-fill polygons.</description></item>
			/// <item><term>PC_RECTANGLE</term>
			/// <description>Device can draw rectangles.</description></item>
			/// <item><term>PC_WINDPOLYGON</term>
			/// <description>Device can draw winding-fill polygons.</description></item>
			/// <item><term>PC_TRAPEZOID</term>
			/// <description>Device can draw trapezoids.</description></item>
			/// <item><term>PC_SCANLINE</term>
			/// <description>Device can draw a single scan line.</description></item>
			/// <item><term>PC_WIDE</term>
			/// <description>Device can draw wide borders.</description></item>
			/// <item><term>PC_STYLED</term>
			/// <description>Device can draw styled borders.</description></item>
			/// <item><term>PC_WIDESTYLED</term>
			/// <description>Device can draw borders that are wide and styled.</description></item>
			/// <item><term>PC_INTERIORS</term>
			/// <description>Device can draw interiors.</description></item>
			/// <item><term>PC_POLYPOLYGON</term>
			/// <description>Device can draw multiple, disjoint polygons.</description></item>
			/// <item><term>PC_PATHS</term>
			/// <description>Device can draw paths and clip paths.</description></item>
			/// </list></summary>
			POLYGONALCAPS = 32, /* 32 */
            /// <summary>  
			/// Text capabilities. It can be the sum of the following values:
			/// <list type="table">
			///  <item><term>TC_OP_CHARACTER</term>
			///  <description>Device is capable of character output precision.</description></item>
			///  <item><term>TC_OP_STROKE</term>
			///  <description>Device is capable of stroke output precision.</description></item>
			///  <item><term>TC_CP_STROKE</term>
			///  <description>Device is capable of stroke clip precision.</description></item>
			///  <item><term>TC_CR_ANY</term> 
			///  <description>Device is capable of 90-degree character rotation.</description></item>
			///  <item><term>TC_SA_DOUBLE</term>
			///  <description>Device is capable of doubled character for scaling.</description></item>
			///  <item><term>TC_SA_INTEGER</term>
			///  <description>Device uses integer multiples only for character scaling.</description></item>
			///  <item><term>TC_SA_CONTIN</term>
			///  <description>Device uses any multiples for exact character scaling.</description></item>
			///  <item><term>TC_EA_DOUBLE</term>
			///  <description>Device is capable of double-weight characters.</description></item>
			///  <item><term>TC_IA_ABLE</term>
			///  <description>Device is capable of italicizing.</description></item>
			///  <item><term>TC_UA_ABLE</term>
			///  <description>Device is capable of underlining.</description></item>
			///  <item><term>TC_SO_ABLE</term>
			///  <description>Device is capable of strikeouts.</description></item>
			///  <item><term>TC_RA_ABLE</term>
			///  <description>Device is capable of raster fonts.</description></item>
			///  <item><term>TC_VA_ABLE</term>
			///  <description>Device is capable of vector fonts.</description></item>
			///  <item><term>TC_RESERVED</term>
			///  <description>Reserved; must be zero.</description></item>
			///  <item><term>TC_SCROLLBLT</term>
			///  <description>Device cannot scroll using a bit-block transfer.</description></item>
			/// </list></summary>
			TEXTCAPS = 34, /* 34 */
            /// <summary>
			/// Clipping capabilities. Currently, all devices can clip at least to rectangles.
			/// </summary>
			CLIPCAPS = 36, /* 36 */
            /// <summary>
			/// Raster capabilities. It can be a combination of the following values:
			/// <list type="table">
			/// <item><term>RC_BANDING</term>
			/// <description>Requires banding support.</description></item>
			/// <item><term>RC_BITBLT</term>
			/// <description>Capable of transferring bitmaps.</description></item>
			/// <item><term>RC_BITMAP64</term>
			/// <description>Capable of supporting bitmaps larger than 64K.</description></item>
			/// <item><term>RC_DI_BITMAP</term>
			/// <description>Capable of supporting device-independent bitmaps.</description></item>
			/// <item><term>RC_DIBTODEV</term>
			/// <description>Capable of supporting SetDIBits and GetDIBits.</description></item>
			/// <item><term>RC_FLOODFILL</term>
			/// <description>Capable of performing flood fills.</description></item>
			/// <item><term>RC_GDI20_OUTPUT</term>
			/// <description>Capable of supporting Windows 2.0 features.</description></item>
			/// <item><term>RC_NEWBOLD</term>
			/// <description>Specifies the device supports the extra <b>Escape</b> functions needed by the GDI.</description></item>
			/// <item><term>RC_NONE</term>
			/// <description>Capability support is undefined.</description></item>
			/// <item><term>RC_OP_DX_OUTPUT</term>
			/// <description>Capable of supporting opaque rectangles with text.</description></item>
			/// <item><term>RC_PALETTE</term>
			/// <description>Specifies a palette-based device.</description></item>
			/// <item><term>RC_DEVBITS</term>
			/// <description>Capable of supporting bitmaps with the SetDIBitsToDevice function.</description></item>
			/// <item><term>RC_SAVEBITMAP</term>
			/// <description>Capable of saving the bitmap and restoring the bitmap later.</description></item></list></summary>
			RASTERCAPS = 38, /* 38 */
            /// <summary>
			/// Relative width of a device pixel used for line drawing.</summary> 
			ASPECTX = 40, /* 40 */
            /// <summary>
			/// Relative height of a device pixel used for line drawing.</summary> 
			ASPECTY = 42, /* 42 */
            /// <summary>
			/// Diagonal width of a device pixel used for line drawing.</summary> 
			ASPECTXY = 44, /* 44 */
            /// <summary>
			/// SHADEBLENDCAPS. It can be the sum of the follow values:
			/// <list type="table">
			/// <item><term>SB_NONE</term>
			/// <description>Device does not support any shading.</description></item>
			/// <item><term>SB_CONST_ALPHA</term>
			/// <description>Device supports constant alpha only.</description></item>
			/// <item><term>SB_PIXEL_ALPHA</term>
			/// <description>Device supports per pixel alpha.</description></item>
			/// <item><term>SB_PREMULT_ALPHA</term>
			/// <description>Device supports premultiplied, per pixel alpha.</description></item>
			/// <item><term>SB_GRAD_RECT</term>
			/// <description>Device supports simple shading directly from a rectangle.</description></item>
			/// <item><term>SB_GRAD_TRI</term>
			/// <description>Device supports simple shading directly from a triangle.</description></item></list></summary>
			SHADEBLENDCAPS = 45, /* 45 */
            /// <summary>
			/// Number of pixels per logical inch along the screen width. In a system with multiple display monitors,
			/// this value is the same for all monitors.</summary>
			LOGPIXELSX = 88, /* 88 */
			/// <summary>
			/// Number of pixels per logical inch along the screen height. In a system with multiple display monitors,
			/// this value is the same for all monitors.</summary>
			LOGPIXELSY = 90, /* 90 */
            /// <summary>
			/// Number of entries in the system palette. This index is valid only if the device driver sets the
			/// RC_PALETTE bit in the RASTERCAPS index and is available only if the driver is compatible with 3.0.</summary>
			SIZEPALETTE = 104, /* 104 */
            /// <summary>
			/// Number of reserved entries in the system palette. This index is valid only if the device driver sets
			/// the RC_PALETTE bit in the RASTERCAPS index and is available only if the driver is compatible with 3.0.</summary>
			NUMRESERVED = 106, /* 106 */
            /// <summary>
			/// Actual color resolution of the device, in bits per pixel. This index is valid only if the device driver
			/// sets the RC_PALETTE bit in the RASTERCAPS index and is available only if the driver is compatible with 3.0.</summary>
			COLORRES = 108, /* 108 */
			// Printing related DeviceCaps. These replace the appropriate Escapes
			/// <summary>
			/// For printing devices: the width of the physical page, in device units. For example, a printer set to
			/// print at 600 dpi on 8.5-x11-inch paper has a physical width value of 5100 device units.</summary>
			PHYSICALWIDTH = 110,
			/// <summary>
			/// For printing devices: the height of the physical page, in device units. For example, a printer set to
			/// print at 600 dpi on 8.5-x11-inch paper has a physical height value of 6600 device units.</summary>
			PHYSICALHEIGHT = 111,
			/// <summary>
			/// For printing devices: the x coordinate of the printable area.
			/// For example, for a typical 600 dpi laser printer, with a PHYSICALWIDTH value of 5100, the PHYSICALOFFSETX
			/// value is typically something like 150; that is, the printer cannot print on the leftmost 0.25 inch of paper.</summary>
			PHYSICALOFFSETX = 112,
			/// <summary>
			/// For printing devices: the y coordinate of the printable area. For example, for a typical 600 dpi laser printer,
			/// with a PHYSICALHEIGHT value of 6600, the PHYSICALOFFSETY value might be something like 200; that is, the printer
			/// cannot print on the top 0.33 inch of paper.</summary>
			PHYSICALOFFSETY = 113,
			/// <summary>
			/// Scaling factor for the x axis of a printer.</summary>
			SCALINGFACTORX = 114,
			/// <summary>
			/// Scaling factor for the y axis of a printer.</summary>
			SCALINGFACTORY = 115,
			/// <summary>
			/// Current vertical refresh rate of the display device (for displays only), in Hz.</summary>
			VREFRESH = 116,
			// for display cards
			/// <summary>
			/// Height, in raster lines, of the desktop on a large screen if the device is capable of showing a larger
			/// virtual desktop than the actual size of the screen.</summary>
			DESKTOPVERTRES = 117,
			/// <summary>
			/// Width, in pixels, of the desktop on a large screen if the device is capable of showing a larger virtual desktop
			/// than the actual size of the screen.</summary>
			DESKTOPHORZRES = 118,
			/// <summary>
			/// Preferred horizontal drawing alignment, expressed as a multiple of pixels. For best drawing performance, windows
			/// should be x-aligned on a boundary equal to the BLTALIGNMENT value. A value of zero indicates that the device is a
			/// memory device that has no preferred alignment, or is a display device, that requires responsiveness that is too
			/// time-critical to wait for byte alignment.</summary>
			BLTALIGNMENT = 119,
		}

		#endregion

		#region struct Material

		/// <summary>
		/// Mutable value type with public fields, so assigning or passing it copies the whole
		/// record. Changing a copied Material leaves the original untouched.
		/// </summary>
		public struct Material
		{
			public ColorRD m_ambientColor;

			public ColorRD m_diffuseColor;

			public ColorRD m_emissiveColor;

			public float m_fSpecularPower;

			public ColorRD m_specularColor;

			public ColorRD Ambient { get { return m_ambientColor; } set { m_ambientColor = value; } }
			public ColorRD Diffuse { get { return m_diffuseColor; } set { m_diffuseColor = value; } }
			public ColorRD Emissive { get { return m_emissiveColor; } set { m_emissiveColor = value; } }
			public ColorRD Specular { get { return m_specularColor; } set { m_specularColor = value; } }
			public float Power { get { return m_fSpecularPower; } set { m_fSpecularPower = value; } }
		}

		#endregion

		#region Engine capabilities info

		/// <summary>
		/// Numeric vendor codes keyed by name. Keep each value exactly as written, because
		/// comparisons depend on the number and not on the name.
		/// </summary>
		protected enum Vendor
		{
			IntelCorporation = 0x8086,
			Intel = 0x8087,
			intel_SmLink = 0x163C
		}


		#endregion

		#region IXYColor interface

		/// <summary>
		/// This interface must be implemented by all types which are of 
		/// IXYColored vertexes.
		/// </summary>
		/// <remarks>These vertexes are sharing the same concept of having
		/// every single vertex has its own color.</remarks>
		public interface IXYColorContainer
		{
			/// <summary>
			/// Each vertex carries its own position and colour, so implementers expose all three as
			/// read/write properties.
			/// </summary>
			float X { get; set; }
			float Y { get; set; }
			/// <summary>
			/// The colour is a packed 32-bit integer, not a Color struct.
			/// </summary>
			Int32 Color { get; set; }
		}

		#endregion

		#region Engine message handling

		/// <summary>
		/// Callback signature for engine messages; handlers receive one EngineMessageInfo per
		/// message.
		/// </summary>
		public delegate void EngineMessageHandler( EngineMessageInfo engineMessage );

		#endregion

		#region Enums

		/// <summary>
		/// Members take implicit values 0 to 5 in declaration order. Inserting or reordering
		/// members changes the stored numbers of the later ones.
		/// </summary>
		[Description( "Surface series fill style" )]
		public enum SurfaceFillStyle
		{
			/// <summary>
			/// No fill.
			/// </summary>
			[Description( "No fill." )]
			None,

			/// <summary>
			/// Coloring is made from surface data point array colors.
			/// </summary>
			[Description( "Coloring is made from surface data point array colors." )]
			FromSurfacePoints,

			/// <summary>
			/// Single color tone applied over base color.
			/// </summary>
			[Description( "Single color tone applied over base color." )]
			Toned,

			/// <summary>
			/// Paletted by Y (height), various colors set by the palette, applied over base color.
			/// </summary>
			[Description( "Paletted by Y (height), various colors set by the palette, applied over base color." )]
			PalettedByY,

			/// <summary>
			/// Paletted by Value field, various colors set by the palette.
			/// </summary>
			[Description( "Paletted by Value field, various colors set by the palette." )]
			PalettedByValue,

			/// <summary>
			/// Fill with bitmap
			/// </summary>
			[Description( "Fill with bitmap." )]
			Bitmap,
			Assigned,
			Texture_Coords,
			Photo,
			Solid,
			TopValue,
			Uniform
		}

		#endregion
	}
}
