using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Reflection;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Provides access to LightningChart specific mouse cursors.
    /// </summary>
    [Description("LightningChart specific mouse cursors.")]
    public class MouseCursors
    {
        #region objects

        /// <summary>
        /// Each cursor is loaded once in the static constructor and shared by every chart; a field
        /// stays null when its resource is missing or cannot be parsed.
        /// </summary>
        private static readonly Cursor w_DragDrop;
        private static readonly Cursor w_DragDropAdd;
        private static readonly Cursor w_ZoomX;
        private static readonly Cursor w_ZoomY;
        private static readonly Cursor w_ZoomXY;
        private static readonly Cursor w_Pan;
        private static readonly Cursor w_PanX;
        private static readonly Cursor w_PanY;
        private static readonly Cursor w_Rotate;
        private static readonly Cursor w_VSplit;
        private static readonly Cursor w_HSplit;
        private static readonly Cursor w_Scroll3D;

        #endregion

        #region constructor

        /// <summary>
        /// Resource names are built from the namespace of LightningChartUltimate, so moving that
        /// type to another namespace breaks every lookup and leaves all custom cursors null.
        /// </summary>
        static MouseCursors()
        {
            // to load resources
            String sNameSpace = typeof(LightningChart).Namespace;
            w_DragDrop = LoadCusor(sNameSpace + ".Resources.DragDrop.cur");
            w_DragDropAdd = LoadCusor(sNameSpace + ".Resources.DragDropA.cur");
            w_ZoomX = LoadCusor(sNameSpace + ".Resources.ZoomX.cur");
            w_ZoomY = LoadCusor(sNameSpace + ".Resources.ZoomY.cur");
            w_ZoomXY = LoadCusor(sNameSpace + ".Resources.ZoomXY.cur");
            w_Pan = LoadCusor(sNameSpace + ".Resources.Pan.cur");
            w_PanX = LoadCusor(sNameSpace + ".Resources.PanX.cur");
            w_PanY = LoadCusor(sNameSpace + ".Resources.PanY.cur");
            w_Rotate = LoadCusor(sNameSpace + ".Resources.Rotate.cur");
            w_VSplit = LoadCusor(sNameSpace + ".Resources.VSplit.cur");
            w_HSplit = LoadCusor(sNameSpace + ".Resources.HSplit.cur");
            w_Scroll3D = LoadCusor(sNameSpace + ".Resources.Scroll3d.cur");
        }
        /// <summary>
        /// Instances carry no state; every member is static.
        /// </summary>
        public MouseCursors()
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// Provides access to Drag'n'drop cursor.
        /// </summary>
        [Description("Drag'n'drop cursor.")]
        public static Cursor DragDrop
        {
            get
            {
                return w_DragDrop;
            }
        }
        /// <summary>
        /// Provides access to Drag'n'drop cursor with plus sign.
        /// </summary>
        [Description("Drag'n'drop cursor with plus sign.")]
        public static Cursor DragDropAdd
        {
            get
            {
                return w_DragDropAdd;
            }
        }
        /// <summary>
        /// Provides access to standard Cross cursor.
        /// </summary>
        [Description("Cross.")]
        public static Cursor Cross
        {
            get
            {
                // The standard cursors are not loaded from resources and are never null.
                return Cursors.Cross;
            }
        }

        /// <summary>
        /// Provides access to standard WE cursor.
        /// </summary>
        [Description("SizeWE.")]
        public static Cursor SizeWE
        {
            get
            {
                return Cursors.SizeWE;
            }
        }

        /// <summary>
        /// Provides access to standard NS cursor.
        /// </summary>
        [Description("SizeNS.")]
        public static Cursor SizeNS
        {
            get
            {
                return Cursors.SizeNS;
            }
        }
        
        /// <summary>
        /// Provides access to standard horizontal scroll cursor.
        /// </summary>
        [Description("NoMoveHoriz.")]
        public static Cursor NoMoveHoriz
        {
            get
            {
                return Cursors.ScrollWE;
            }
        }

        /// <summary>
        /// Provides access to standard No-drop cursor -cicrle with diagonal
        /// </summary>
        [Description("No.")]
        public static Cursor No
        {
            get
            {
                return Cursors.No;
            }
        }
        /// <summary>
        /// Provides access to VSplit cursor.
        /// </summary>
        [Description("VSplit cursor.")]
        public static Cursor VSplit
        {
            get
            {
                return w_VSplit;
            }
        }
        /// <summary>
        /// Provides access to HSplit cursor.
        /// </summary>
        [Description("HSplit cursor.")]
        public static Cursor HSplit
        {
            get
            {
                return w_HSplit;
            }
        }
        /// <summary>
        /// Reserved. Provides access to Default cursor.
        /// </summary>
        [Description("Default cursor.")]
        public static Cursor Default
        {
            get
            {
                // Always null, so callers that assign this get whatever cursor WPF falls back to
                // for a null Cursor.
                return null;
            }
        }
        /// <summary>
        /// Provides access to standard Hand cursor.
        /// </summary>
        [Description("Hand.")]
        public static Cursor Hand
        {
            get
            {
                return Cursors.Hand;
            }
        }
        /// <summary>
        /// Provides access to Zoom in X cursor.
        /// </summary>
        [Description("Zoom in X dimension.")]
        public static Cursor ZoomX
        {
            get
            {
                return w_ZoomX;
            }
        }
        /// <summary>
        /// Provides access to Zoom in Y cursor.
        /// </summary>
        [Description("Zoom in Y dimension.")]
        public static Cursor ZoomY
        {
            get
            {
                return w_ZoomY;
            }
        }
        /// <summary>
        /// Provides access to Zoom in X and Y cursor.
        /// </summary>
        [Description("Zoom in bot X and Y dimension.")]
        public static Cursor ZoomXY
        {
            get
            {
                return w_ZoomXY;
            }
        }
        /// <summary>
        /// Provides access to Pan cursor.
        /// </summary>
        [Description("Pan cursor.")]
        public static Cursor Pan
        {
            get
            {
                return w_Pan;
            }
        }
        /// <summary>
        /// Provides access to Pan X cursor.
        /// </summary>
        [Description("Pan Y cursor.")]
        public static Cursor PanX
        {
            get
            {
                return w_PanX;
            }
        }
        /// <summary>
        /// Provides access to Pan Y cursor.
        /// </summary>
        [Description("Pan Y cursor.")]
        public static Cursor PanY
        {
            get
            {
                return w_PanY;
            }
        }
        /// <summary>
        /// Provides access to Rotation cursor.
        /// </summary>
        [Description("Rotation cursor.")]
        public static Cursor Rotate
        {
            get
            {
                return w_Rotate;
            }
        }
        /// <summary>
        /// Provides access to 3D scrolling cursor.
        /// </summary>
        [Description("3D scrolling cursor.")]
        public static Cursor Scroll3D
        {
            get
            {
                return w_Scroll3D;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Returns null instead of throwing when the stream is missing or the cursor data is
        /// invalid, because any exception is swallowed. Callers must accept a null cursor.
        /// </summary>
        private static Cursor LoadCusor(string sName)
        {
            Cursor cur = null;

            // this resource is internal -> used GetExecutingAssembly
            Assembly myAssembly = Assembly.GetExecutingAssembly();

            try
            {
                string[] test = myAssembly.GetManifestResourceNames();
                // GetManifestResourceStream returns null for an unknown name and does not throw,
                // which is why the null check follows.
                System.IO.Stream myStream = myAssembly.GetManifestResourceStream(sName);
                if (myStream != null)
                {
                    cur = new Cursor(myStream);
                    // The stream is closed only after the Cursor constructor has read it. If that
                    // constructor throws, the catch runs and the stream is not closed here.
                    myStream.Close();
                }
            }
            catch
            {
            }
            return cur;
        }

        #endregion
    }
}
