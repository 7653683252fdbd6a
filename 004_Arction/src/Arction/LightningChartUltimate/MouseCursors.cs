/*
 * Exposes a fixed set of mouse cursors as static properties; some come from cursor files embedded
 * in this assembly and the rest pass through standard Windows Forms cursors. The embedded cursors
 * are loaded once, when the type's static fields initialize. Each resource name is
 * LightningChartUltimate.ResourceNamePrefix plus a TI.B string, and LoadCursorFromAssembly reads
 * it. A cursor whose resource is missing or fails to load is stored as null, so its property
 * returns null with no further attempt to load it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using A;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// LightningChart specific mouse cursors.
    /// </summary>
	[Description("LightningChart specific mouse cursors.")]
	public class MouseCursors
	{
		/// <summary>
		/// The instance constructor does nothing; every member is static, so an instance holds no
		/// state.
		/// </summary>
		public MouseCursors()
		{
		}

        /// <summary>
        /// Static initializers run once, before the type is first used, and each reads one
        /// resource. A failure here does not throw; it leaves the field null, so callers assigning
        /// these cursors to a control may receive null.
        /// </summary>
        private static Cursor m_curDragDrop = LoadCursorFromAssembly(LightningChartUltimate.ResourceNamePrefix + TI.B(37072));
        private static Cursor m_curDragDropAdd = LoadCursorFromAssembly(LightningChartUltimate.ResourceNamePrefix + TI.B(37119));
        private static Cursor m_curZoomX = LoadCursorFromAssembly(LightningChartUltimate.ResourceNamePrefix + TI.B(37172));
        private static Cursor m_curZoomY = LoadCursorFromAssembly(LightningChartUltimate.ResourceNamePrefix + TI.B(37213));
        private static Cursor m_curZoomXY = LoadCursorFromAssembly(LightningChartUltimate.ResourceNamePrefix + TI.B(37254));
        private static Cursor m_curPan = LoadCursorFromAssembly(LightningChartUltimate.ResourceNamePrefix + TI.B(37297));
        private static Cursor m_curPanX = LoadCursorFromAssembly(LightningChartUltimate.ResourceNamePrefix + TI.B(37334));
        private static Cursor m_curPanY = LoadCursorFromAssembly(LightningChartUltimate.ResourceNamePrefix + TI.B(37373));
        private static Cursor m_curRotate = LoadCursorFromAssembly(LightningChartUltimate.ResourceNamePrefix + TI.B(37412));
        private static Cursor m_curVSplit = LoadCursorFromAssembly(LightningChartUltimate.ResourceNamePrefix + TI.B(37459));
        private static Cursor m_curHSplit = LoadCursorFromAssembly(LightningChartUltimate.ResourceNamePrefix + TI.B(37502));
        private static Cursor m_curScroll3D = LoadCursorFromAssembly(LightningChartUltimate.ResourceNamePrefix + TI.B(37545));

        /// <summary>
        /// Drag'n'drop cursor.
        /// </summary>
        [Description("Drag'n'drop cursor.")]
        public static Cursor DragDrop { get { return m_curDragDrop; } }

        /// <summary>
        /// Drag'n'drop cursor with plus sign.
        /// </summary>
        [Description("Drag'n'drop cursor with plus sign.")]
        public static Cursor DragDropAdd { get { return m_curDragDropAdd; } }

        /// <summary>
        /// Cross.
        /// </summary>
        [Description("Cross.")]
        public static Cursor Cross { get { return Cursors.Cross; } }

        /// <summary>
        /// SizeWE.
        /// </summary>
        [Description("SizeWE.")]
        public static Cursor SizeWE { get { return Cursors.SizeWE; } }

        /// <summary>
        /// SizeNS.
        /// </summary>
        [Description("SizeNS.")]
        public static Cursor SizeNS { get { return Cursors.SizeNS; } }

        /// <summary>
        /// NoMoveHoriz.
        /// </summary>
        [Description("NoMoveHoriz.")]
        public static Cursor NoMoveHoriz { get { return Cursors.NoMoveHoriz; } }

        /// <summary>
        /// No.
        /// </summary>
        [Description("No.")]
        public static Cursor No { get { return Cursors.No; } }

        /// <summary>
        /// VSplit cursor.
        /// </summary>
        [Description("VSplit cursor.")]
        public static Cursor VSplit { get { return m_curVSplit; } }

        /// <summary>
        /// HSplit cursor.
        /// </summary>
        [Description("HSplit cursor.")]
        public static Cursor HSplit { get { return m_curHSplit; } }

        /// <summary>
        /// Default cursor.
        /// </summary>
        [Description("Default cursor.")]
        public static Cursor Default { get { return Cursors.Default; } }

        /// <summary>
        /// Hand.
        /// </summary>
        [Description("Hand.")]
        public static Cursor Hand { get { return Cursors.Hand; } }

        /// <summary>
        /// Zoom in X dimension.
        /// </summary>
        [Description("Zoom in X dimension.")]
        public static Cursor ZoomX { get { return m_curZoomX; } }

        /// <summary>
        /// Zoom in Y dimension.
        /// </summary>
        [Description("Zoom in Y dimension.")]
        public static Cursor ZoomY { get { return m_curZoomY; } }

        /// <summary>
        /// Zoom in bot X and Y dimension.
        /// </summary>
        [Description("Zoom in bot X and Y dimension.")]
        public static Cursor ZoomXY { get { return m_curZoomXY; } }

        /// <summary>
        /// Pan cursor.
        /// </summary>
        [Description("Pan cursor.")]
        public static Cursor Pan { get { return m_curPan; } }

        /// <summary>
        /// Pan X cursor.
        /// </summary>
        [Description("Pan Y cursor.")]
        public static Cursor PanX { get { return m_curPanX; } }

        /// <summary>
        /// Pan Y cursor.
        /// </summary>
        [Description("Pan Y cursor.")]
        public static Cursor PanY { get { return m_curPanY; } }

        /// <summary>
        /// Rotation cursor.
        /// </summary>
        [Description("Rotation cursor.")]
        public static Cursor Rotate { get { return m_curRotate; } }

        /// <summary>
        /// 3D scrolling cursor.
        /// </summary>
        [Description("3D scrolling cursor.")]
        public static Cursor Scroll3D { get { return m_curScroll3D; } }

        /// <summary>
        /// Loads a cursor from a file in assembly.
        /// </summary>
        /// <param name="sResource">Resource name of file.</param>
        /// <returns>Loaded cursor.</returns>
        private static Cursor LoadCursorFromAssembly(String sResource)
        {
            // Stays null unless a stream is found and turned into a Cursor.
            Cursor cursorLoaded = null;

            // Any exception while locating or parsing the resource is swallowed, so this method
            // never throws and a bad resource yields null.
            try
            {
                // Resources are looked up in the assembly that contains this code, not in the
                // calling application.
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                // GetManifestResourceStream returns null when no resource has this exact name, and
                // the check below turns that into a null cursor.
                Stream myStream = myAssembly.GetManifestResourceStream(sResource);
                
                if (myStream != null)
                {
                    cursorLoaded = new Cursor(myStream);
                    myStream.Close();
                }
            }
            catch
            {
            }

            return cursorLoaded;
        }
    }
}
