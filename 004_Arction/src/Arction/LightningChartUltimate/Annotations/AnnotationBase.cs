/*
 * Builds, hit-tests and mouse-edits the geometry of an annotation: a box placed by anchor,
 * rotation and location, drawn in one of several shapes, with an optional arrow to a target, a
 * shadow, text and selection nibs. CRB turns the subclass's target, location and size into A.U
 * objects kept in paired page-0 and page-1 fields, and ZSB builds an alternative A.OC set through
 * B.ER. IsMouseOver tests those cached objects and records in OC what the cursor is over. BQB then
 * applies anchor, resize, rotate, target or move gestures, working from snapshots taken at
 * selection, and reports each change through ChildPropertyChanged. CQB clears the cached geometry
 * and flags both pages in JC.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.LightningChartUltimate.Views;
using SFC = System.ComponentModel;
using SR = System.Runtime;
namespace Arction.LightningChartUltimate.Annotations
{
    /// <summary>
    /// Serializable, so every field not marked NonSerialized is persisted: text, style,
    /// coordinates, style objects, permission flags and the text measurement arrays. Cached
    /// geometry, gesture state, snapshots and event delegates are NonSerialized. OnDeserialized,
    /// CRB and ZSB rebuild them rather than storing them.
    /// </summary>
    [SFC.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Serializable]
    [SFC.Description("Annotation base class")]
    public abstract class AnnotationBase : MouseMoveItem
    {
        /// <summary>
        /// Each handler type below takes cancelRendering by reference. When BQB raises one of these
        /// events and a handler sets the flag to true, BQB ORs 32768 into the flags it passes to
        /// ChildPropertyChanged for that change. The flag starts false on every call.
        /// </summary>
        [SFC.Description("Delegate for event SelectedStateChanged.")]
        public delegate void SelectedStateChangedHandler(AnnotationBase sender, bool selected, ref bool cancelRendering);
        /// <summary>
        /// Signature of LocationScreenCoordinatesChangedByMouse: x and y are the
        /// LocationScreenCoords values just written by a drag in ScreenCoordinates mode, which are
        /// the mouse-down location plus M and O.
        /// </summary>
        [SFC.Description("Delegate for event PositionChanged.")]
        public delegate void LocationScreenCoordinatesChangedByMouseHandler(AnnotationBase sender, float x, float y, ref bool cancelRendering);
        /// <summary>
        /// Signature of LocationRelativeOffsetChangedByMouse: x and y are the new
        /// LocationRelativeOffset after a drag in RelativeCoordinatesToTarget mode, which is the
        /// offset saved at mouse down plus M and O.
        /// </summary>
        [SFC.Description("Delegate for event PositionChanged.")]
        public delegate void LocationRelativeOffsetChangedByMouseHandler(AnnotationBase sender, float x, float y, ref bool cancelRendering);
        /// <summary>
        /// Signature of RotatedByMouse: newAngle is m_dAngle in degrees, after the remainder by 360
        /// and any Shift snapping to a multiple of 15 have been applied.
        /// </summary>
        [SFC.Description("Delegate for event RotatedByMouse.")]
        public delegate void RotatedByMouseHandler(AnnotationBase sender, double newAngle, ref bool cancelRendering);
        /// <summary>
        /// Signature of AnchorAdjustedByMouse: oldAnchor is the anchor saved in WC when selection
        /// started, not the value from the previous mouse move. newAnchor is the anchor just
        /// computed from the cursor, and both are fractions of the box size.
        /// </summary>
        [SFC.Description("Delegate for event RotatedByMouse")]
        public delegate void AnchorAdjustedByMouseHandler(AnnotationBase sender, PointFloat oldAnchor, PointFloat newAnchor, ref bool cancelRendering);
        /// <summary>
        /// Owner given to the public constructor; the internal parameterless constructor leaves it
        /// null.
        /// </summary>
        [NonSerialized]
        internal Views.ViewBase FB;
        /// <summary>
        /// The A.U fields come in pairs, the first member for page index 0 and the second for any
        /// other index: GB/HB arrow line, IB/JB arrow begin, KB/LB arrow end, MB/NB border, OB/PB
        /// outline, QB/RB fill, SB/TB shadow, UB/VB resize nibs, WB/XB rotate nib, YB/ZB anchor
        /// nib, AC/BC target nib. CRB writes one member of each pair and SSB nulls one member of
        /// each pair. IsMouseOver and DetectNibUnderMouse test both members.
        /// </summary>
        [NonSerialized]
        internal A.U GB;
        [NonSerialized]
        internal A.U HB;
        [NonSerialized]
        internal A.U IB;
        [NonSerialized]
        internal A.U JB;
        [NonSerialized]
        internal A.U KB;
        [NonSerialized]
        internal A.U LB;
        [NonSerialized]
        internal A.U MB;
        [NonSerialized]
        internal A.U NB;
        [NonSerialized]
        internal A.U OB;
        [NonSerialized]
        internal A.U PB;
        [NonSerialized]
        internal A.U QB;
        [NonSerialized]
        internal A.U RB;
        [NonSerialized]
        internal A.U SB;
        [NonSerialized]
        internal A.U TB;
        /// <summary>
        /// Eight resize nibs built by ETB, indexed as the resize switch in BQB expects. Indexes 0
        /// to 3 are the corners in corner-array order (top-left, top-right, bottom-left,
        /// bottom-right of the unrotated box). Indexes 4 to 7 are the top, right, bottom and left
        /// side midpoints.
        /// </summary>
        [NonSerialized]
        internal A.U[] UB;
        [NonSerialized]
        internal A.U[] VB;
        [NonSerialized]
        internal A.U WB;
        [NonSerialized]
        internal A.U XB;
        [NonSerialized]
        internal A.U YB;
        [NonSerialized]
        internal A.U ZB;
        [NonSerialized]
        internal A.U AC;
        [NonSerialized]
        internal A.U BC;
        /// <summary>
        /// Arrow results of the ZSB path, filled from B.ER.ZB in the order of its out arguments;
        /// DQB nulls all three.
        /// </summary>
        [NonSerialized]
        internal List<A.OC> CC;
        [NonSerialized]
        internal List<A.OC> DC;
        [NonSerialized]
        internal List<A.OC> EC;
        /// <summary>
        /// A single set from the ZSB path, not one per page. GC is the fill and FC the border from
        /// the Build*Polygons methods, and HC is the shadow made from GC's points shifted by the
        /// shadow offset. DQB nulls them at the start of every ZSB call.
        /// </summary>
        [NonSerialized]
        internal A.OC FC;
        [NonSerialized]
        internal A.OC GC;
        [NonSerialized]
        internal A.OC HC;
        /// <summary>
        /// White one-pixel line style used only by XSB, for the outline drawn along the rounded
        /// border. It is NonSerialized and created without an owner, so XSB re-creates it when it
        /// is null, and SetSubNodeOwners does not re-own it.
        /// </summary>
        [NonSerialized]
        private LineStyle m_lineStyleOutline;
        [NonSerialized]
        internal bool[] JC = new bool[2];
        /// <summary>
        /// Gesture in progress, held in KC and matched in BQB and SetProperCursor: A none, B
        /// whole-annotation drag, C anchor adjust, F resize, G rotate, H target move. BQB resets it
        /// to A on mouse up.
        /// </summary>
        internal enum a : int
        {
            A,
            B,
            C,
            F,
            G,
            H
        }
        [NonSerialized]
        internal a KC;
        /// <summary>
        /// Angle copied from m_dAngle when a rotate gesture starts; FE receives the same value and
        /// is the one the rotate math reads.
        /// </summary>
        [NonSerialized]
        internal double LC;
        /// <summary>
        /// Index of the resize nib last hit by DetectNibUnderMouse, set on any event, or -1. Mouse
        /// up resets it, and SetProperCursor reads it to keep the resize cursor.
        /// </summary>
        [NonSerialized]
        internal int MC = -1;
        /// <summary>
        /// Resize nib chosen at mouse down; DetectNibUnderMouse writes it only for a Down event.
        /// The resize branch of BQB runs only while it is 0 or more, so hovering over a nib never
        /// resizes. Mouse up returns it to -1.
        /// </summary>
        [NonSerialized]
        private int m_iResizeNibIndex = -1;
        /// <summary>
        /// Hit result of the last IsMouseOver, held in OC: A nothing, B the body (fill, border,
        /// text or arrow), C anchor nib, F a resize nib, G rotate nib, H target nib. Nibs are
        /// tested before the body, so a nib lying over the body wins.
        /// </summary>
        internal enum b : int
        {
            A,
            B,
            C,
            F,
            G,
            H
        }
        [NonSerialized]
        internal b OC;
        /// <summary>
        /// Snapshots taken in BQB when the mouse state is Selecting, one per page: PC/QC box size,
        /// RC/SC location, TC/UC box center, XC/YC target and RD/SD corners. The resize, anchor and
        /// target math measures from these fixed values, not from the cache that CRB keeps
        /// rebuilding during the drag.
        /// </summary>
        [NonSerialized]
        internal SizeFloat PC;
        [NonSerialized]
        internal SizeFloat QC;
        [NonSerialized]
        internal PointFloat RC;
        [NonSerialized]
        internal PointFloat SC;
        [NonSerialized]
        internal PointFloat TC;
        [NonSerialized]
        internal PointFloat UC;
        /// <summary>
        /// Mouse position when selection started. Anchor and target drags subtract the snapshot
        /// location or target from it to get the grip offset, and screen and relative drags add the
        /// mouse position minus VC. CalcEdgeResize and CalcCornerResize subtract a grip offset
        /// computed from it.
        /// </summary>
        [NonSerialized]
        internal PointFloat VC;
        /// <summary>
        /// Anchor at selection start, sent as oldAnchor with every AnchorAdjustedByMouse event of
        /// the gesture.
        /// </summary>
        [NonSerialized]
        internal PointFloat WC;
        [NonSerialized]
        internal PointFloat XC;
        [NonSerialized]
        internal PointFloat YC;
        /// <summary>
        /// Text placement from TH.C: ZC and BD for page 0, AD and CD for page 1; ZSB writes only ZC
        /// and BD. Construct sets AD to float.MinValue, so IsMouseOver can skip page-1 text until
        /// CRB has placed it.
        /// </summary>
        [NonSerialized]
        internal PointFloat ZC;
        [NonSerialized]
        internal PointFloat AD;
        [NonSerialized]
        internal PointFloat BD;
        [NonSerialized]
        internal PointFloat CD;
        /// <summary>
        /// Box size per page before any callout growth. CRB stores GQB's result in DD for page 0
        /// and in ED otherwise; ZSB stores HQB's result in DD.
        /// </summary>
        [NonSerialized]
        internal SizeFloat DD;
        [NonSerialized]
        internal SizeFloat ED;
        /// <summary>
        /// Copies of HD taken per page at the end of CRB. Only UpdateBoundingRect writes HD, and it
        /// runs only when a border is built, so with the border hidden these keep whatever HD held
        /// before.
        /// </summary>
        [NonSerialized]
        internal RectangleF FD;
        [NonSerialized]
        internal RectangleF GD;
        [NonSerialized]
        internal RectangleF HD;
        /// <summary>
        /// Target (ID, JD) and location (KD, LD) per page, from EQB and FQB. ZSB writes only ID and
        /// KD, and its shape builders read ID as the target.
        /// </summary>
        [NonSerialized]
        internal PointFloat ID;
        [NonSerialized]
        internal PointFloat JD;
        [NonSerialized]
        internal PointFloat KD;
        [NonSerialized]
        internal PointFloat LD;
        /// <summary>
        /// Size grown for callout styles so that it reaches a target beyond the box, per page. For
        /// every other style, or when the target needs no growth, it equals DD or ED.
        /// </summary>
        [NonSerialized]
        internal SizeFloat MD;
        [NonSerialized]
        internal SizeFloat ND;
        /// <summary>
        /// Anchor as a fraction of the grown size MD or ND. It starts equal to m_pnAnchor, and the
        /// callout branches of CRB and ZSB rescale it so the anchor keeps its pixel position within
        /// the larger size.
        /// </summary>
        [NonSerialized]
        internal PointFloat OD;
        /// <summary>
        /// Transformed corners per page (PD for page 0, QD for page 1), in the order top-left,
        /// top-right, bottom-left, bottom-right of the unrotated box. RD and SD are copies made at
        /// selection start, and the resize and anchor math reads them.
        /// </summary>
        [NonSerialized]
        internal PointFloat[] PD;
        [NonSerialized]
        internal PointFloat[] QD;
        [NonSerialized]
        internal PointFloat[] RD;
        [NonSerialized]
        internal PointFloat[] SD;
        /// <summary>
        /// TD is a rectangle of the box size centred on the transformed center of page 0, without
        /// rotation. UD takes corner 0 of page 1 as its origin, its width from corner 1's X and its
        /// height from corner 2's Y, so it equals the box rectangle when the angle is 0.
        /// </summary>
        [NonSerialized]
        internal RectangleF TD;
        [NonSerialized]
        internal RectangleF UD;
        /// <summary>
        /// Text measurement cache written by TSB: one width per row, the height of a single row,
        /// the row count and the rows split from m_strText. SetText clears the rows and the count,
        /// and TSB refills all four on its next call.
        /// </summary>
        internal float[] m_fRowWidths;
        internal float m_fRowHeight;
        internal int m_iRowCount;
        internal string[] m_sRowStrings;
        /// <summary>
        /// Transformed box center per page, copied into TC or UC at selection start and used as the
        /// center of the resize calculations.
        /// </summary>
        [NonSerialized]
        protected PointFloat m_pnRenderBoxCenter0;
        [NonSerialized]
        protected PointFloat m_pnRenderBoxCenter1;
        /// <summary>
        /// List recreated empty by Construct and OnDeserialized.
        /// </summary>
        [NonSerialized]
        internal List<A.GH> VD = new List<A.GH>();
        /// <summary>
        /// ARGB value of green at alpha 100. It is written into every A.V fill vertex and passed as
        /// the color to B.ER.UB for the fill and shadow polygons.
        /// </summary>
        private int m_ciStencilColor = Color.FromArgb(100, Color.Green).ToArgb();
        /// <summary>
        /// Measured text block: the width of the widest row, and a height of row height times row
        /// count. Empty means TSB must measure again; SetText, CQB and any change relayed from the
        /// text style reset it to Empty.
        /// </summary>
        internal RectangleF m_rectTextMeasured = RectangleF.Empty;
        internal bool m_bVisible = true;
        /// <summary>
        /// Selects what CRB and ZSB build. Arrow gives only the arrow. Default, Callout,
        /// RoundedCallout, RoundedRectangle, Ellipse and Triangle give only a shape.
        /// RectangleArrow, RoundedRectangleArrow, EllipseArrow and TriangleArrow give both.
        /// </summary>
        internal AnnotationStyle m_style = AnnotationStyle.RectangleArrow;
        internal AnnotationNibStyle m_nibStyle;
        /// <summary>
        /// Anchor point as a fraction of the box: (0,0) is top-left, (1,1) bottom-right, and the
        /// default (0.5,0.5) is the center. CRB places the box so this point lands on the location
        /// and rotates the box about it. Anchor drags in BQB rewrite it.
        /// </summary>
        internal PointFloatXY m_pnAnchor;
        internal PointFloatXY m_pnLocationScreenCoords;
        /// <summary>
        /// Chooses which stored value a move or anchor drag rewrites. AxisValues goes through the
        /// subclass hooks, ScreenCoordinates writes LocationScreenCoords, and
        /// RelativeCoordinatesToTarget writes LocationRelativeOffset.
        /// </summary>
        internal CoordinateSystem m_locationCoordSystem;
        internal AnnotationTargetCoordinates m_targetCoordSystem = AnnotationTargetCoordinates.AxisValues;
        internal PointFloatXY m_targetScreenCoord;
        internal PointFloatXY m_pnLocationRelativeOffset;
        internal AnnotationTextStyle m_textStyle;
        internal SizeFloatXY m_sizeScreenCoords;
        internal ArrowStyle m_arrowStyleBegin;
        internal ArrowStyle m_arrowStyleEnd = ArrowStyle.Arrow;
        /// <summary>
        /// Width over height of the arrow end; its setter clamps it to at least 0.000001, and BE
        /// holds its square root.
        /// </summary>
        internal float m_fArrowEndAspectRatio = 1f;
        /// <summary>
        /// Square root of m_fArrowEndAspectRatio, passed to B.m_rd.DK with the arrow. The setter
        /// keeps it in step, and CRB recomputes it whenever it reads 0. Ratio 4 gives 2 and ratio
        /// 0.25 gives 0.5.
        /// </summary>
        [NonSerialized]
        internal float BE = 1f;
        /// <summary>
        /// Mouse permissions. When resize, rotate and anchor adjust are all false, a click does not
        /// select the annotation. ETB builds only the nibs whose permission is true.
        /// </summary>
        internal bool m_bAllowRotateByMouse = true;
        internal bool m_bAllowAnchorAdjustByMouse = true;
        internal bool m_bAllowResizeByMouse = true;
        internal bool m_bAllowTargetMoveByMouse = true;
        /// <summary>
        /// Solid white fill created in Construct; it is NonSerialized and disposed together with
        /// the annotation.
        /// </summary>
        [NonSerialized]
        internal Fill WD;
        /// <summary>
        /// Fill of the box. SetFill disposes a fill that is replaced, and Dispose disposes and
        /// nulls it.
        /// </summary>
        internal Fill m_fill;
        internal Shadow m_shadow;
        internal LineStyle m_lineStyleBorder;
        internal bool m_bBorderVisible = true;
        internal LineStyle m_lineStyleArrow;
        internal string m_strText = global::A.TI.B(175);
        internal int m_iAutoSizePadding = 12;
        /// <summary>
        /// Rotation in degrees. CRB and ZSB build the rotation from its negated radians. Rotate
        /// drags rewrite it within ±360, and RotateAngle refuses nonzero values for an AnnotationXY
        /// sized by axis-value boundaries.
        /// </summary>
        internal double m_dAngle;
        /// <summary>
        /// Values saved at mouse down for move drags. CE is LocationScreenCoords, saved only in
        /// ScreenCoordinates mode. DE is LocationRelativeOffset, which is saved again at selection
        /// start.
        /// </summary>
        [NonSerialized]
        internal PointFloat CE;
        [NonSerialized]
        internal PointFloat DE;
        /// <summary>
        /// Rotate gesture start: EE is the angle in radians from the location to the mouse, with y
        /// pointing up, and FE is the annotation angle in degrees. Each move sets the angle to FE
        /// plus the change of the mouse angle since then.
        /// </summary>
        [NonSerialized]
        internal double EE;
        [NonSerialized]
        internal double FE;
        /// <summary>
        /// Backing delegates for the four public events. They are written only through the
        /// compare-exchange add and remove accessors, and BQB invokes them after a null check.
        /// </summary>
        [NonSerialized]
        private LocationScreenCoordinatesChangedByMouseHandler m_locationScreenCoordsChangedHandler;
        [NonSerialized]
        private LocationRelativeOffsetChangedByMouseHandler m_locationRelativeOffsetChangedHandler;
        [NonSerialized]
        private RotatedByMouseHandler m_rotatedHandler;
        [NonSerialized]
        private AnchorAdjustedByMouseHandler m_anchorAdjustedHandler;
        /// <summary>
        /// Corner radius in pixels before clamping. XSB and BuildRoundedRectanglePolygons shrink it
        /// to half the width, and then to half the height, when the box is too small. The setter
        /// keeps it at least 1.
        /// </summary>
        internal int m_iCornerRoundRadius = 10;
        internal bool m_bLayerGrouping;
        /// <summary>
        /// Subclass hooks used by CRB and ZSB. EQB returns the target point and FQB the location
        /// point for the pair of values passed in. GQB returns the box size for CRB, and HQB the
        /// box size for ZSB.
        /// </summary>
        internal abstract PointFloat EQB(double valueA, double valueB);
        internal abstract PointFloat FQB(double valueA, double valueB);
        internal abstract SizeFloat GQB(double valueA, double valueB);
        internal abstract SizeFloat HQB();
        /// <summary>
        /// Called by BQB after a location drag in AxisValues mode (IQB) and after a target drag
        /// (JQB). Either can set cancelRendering, which adds 32768 to the change flags.
        /// </summary>
        internal abstract void IQB(ref bool cancelRendering);
        internal abstract void JQB(ref bool cancelRendering);
        /// <summary>
        /// Receives a resize request from BQB. For a nib resize, BQB passes the snapshot location
        /// (as location and again as origin), the snapshot corners, size and center, then the
        /// change of the top, right, bottom and left sides in pixels. For a boundary-sized
        /// AnnotationXY drag it passes -O, M, O and -M as those four changes.
        /// </summary>
        internal abstract void KQB(PointFloat location, PointFloat[] corners, SizeFloat size, PointFloat center, PointFloat origin, float top, float right, float bottom, float left);
        /// <summary>
        /// Builds the same defaults as the public constructor but with no owner, so FB stays null.
        /// </summary>
        internal AnnotationBase()
        {
            Construct();
        }
        /// <summary>
        /// Passes the owner to the base and keeps it in FB, then builds the default sub-objects.
        /// </summary>
        public AnnotationBase(ViewBase owner) : base(owner)
        {
            FB = owner;
            Construct();
        }
        /// <summary>
        /// Raised by BQB after a drag has written new LocationScreenCoords in ScreenCoordinates
        /// mode.
        /// </summary>
        [SFC.Description("Location screen coordinates have changed.")]
        public event LocationScreenCoordinatesChangedByMouseHandler LocationScreenCoordinatesChangedByMouse
        {
            add
            {
                // Lock-free subscribe: read the current delegate, combine the new handler with it,
                // and publish the result only if the field still holds the value read. If another
                // thread changed it in between, CompareExchange returns the newer value and the
                // loop retries with it, so no concurrent add or remove is lost.
                LocationScreenCoordinatesChangedByMouseHandler current = m_locationScreenCoordsChangedHandler;
                LocationScreenCoordinatesChangedByMouseHandler previous;
                do
                {
                    previous = current;
                    LocationScreenCoordinatesChangedByMouseHandler combined;
                    combined = (LocationScreenCoordinatesChangedByMouseHandler)Delegate.Combine(previous, value);
                    // CompareExchange writes combined only when the field still equals previous,
                    // and always returns what the field held before the call. A result equal to
                    // previous means the swap happened.
                    current = System.Threading.Interlocked.CompareExchange(ref m_locationScreenCoordsChangedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            // Unsubscribe uses the same retry loop with Delegate.Remove. Removing a handler that
            // is not subscribed leaves the field as it was.
            remove
            {
                LocationScreenCoordinatesChangedByMouseHandler current = m_locationScreenCoordsChangedHandler;
                LocationScreenCoordinatesChangedByMouseHandler previous;
                do
                {
                    previous = current;
                    LocationScreenCoordinatesChangedByMouseHandler combined;
                    combined = (LocationScreenCoordinatesChangedByMouseHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_locationScreenCoordsChangedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
        }
        /// <summary>
        /// Raised after a drag writes a new LocationRelativeOffset in RelativeCoordinatesToTarget
        /// mode; the accessors use the same compare-exchange loop.
        /// </summary>
        [SFC.Description("Location relative screen coordinates offset have changed.")]
        public event LocationRelativeOffsetChangedByMouseHandler LocationRelativeOffsetChangedByMouse
        {
            add
            {
                LocationRelativeOffsetChangedByMouseHandler current = m_locationRelativeOffsetChangedHandler;
                LocationRelativeOffsetChangedByMouseHandler previous;
                do
                {
                    previous = current;
                    LocationRelativeOffsetChangedByMouseHandler combined;
                    combined = (LocationRelativeOffsetChangedByMouseHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_locationRelativeOffsetChangedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove
            {
                LocationRelativeOffsetChangedByMouseHandler current = m_locationRelativeOffsetChangedHandler;
                LocationRelativeOffsetChangedByMouseHandler previous;
                do
                {
                    previous = current;
                    LocationRelativeOffsetChangedByMouseHandler combined;
                    combined = (LocationRelativeOffsetChangedByMouseHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_locationRelativeOffsetChangedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
        }
        /// <summary>
        /// Raised on each mouse move of a rotate gesture with the new angle; the accessors use the
        /// same compare-exchange loop.
        /// </summary>
        [SFC.Description("Annotation has been rotated by mouse")]
        public event RotatedByMouseHandler RotatedByMouse
        {
            add
            {
                RotatedByMouseHandler current = m_rotatedHandler;
                RotatedByMouseHandler previous;
                do
                {
                    previous = current;
                    RotatedByMouseHandler combined;
                    combined = (RotatedByMouseHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_rotatedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove
            {
                RotatedByMouseHandler current = m_rotatedHandler;
                RotatedByMouseHandler previous;
                do
                {
                    previous = current;
                    RotatedByMouseHandler combined;
                    combined = (RotatedByMouseHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_rotatedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
        }
        /// <summary>
        /// Raised on each mouse move of an anchor gesture; the accessors use the same
        /// compare-exchange loop.
        /// </summary>
        [SFC.Description("Anchor has been adjusted by mouse")]
        public event AnchorAdjustedByMouseHandler AnchorAdjustedByMouse
        {
            add
            {
                AnchorAdjustedByMouseHandler current = m_anchorAdjustedHandler;
                AnchorAdjustedByMouseHandler previous;
                do
                {
                    previous = current;
                    AnchorAdjustedByMouseHandler combined;
                    combined = (AnchorAdjustedByMouseHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_anchorAdjustedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove
            {
                AnchorAdjustedByMouseHandler current = m_anchorAdjustedHandler;
                AnchorAdjustedByMouseHandler previous;
                do
                {
                    previous = current;
                    AnchorAdjustedByMouseHandler combined;
                    combined = (AnchorAdjustedByMouseHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_anchorAdjustedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
        }
        /// <summary>
        /// Builds every serializable sub-object with its defaults and allocates the NonSerialized
        /// caches. The Set* helpers fall back on the same Init* helpers when given null, so a
        /// property set to null returns to these defaults.
        /// </summary>
        protected virtual void Construct()
        {
            InitSizeScreenCoords();
            InitLocationScreenCoords();
            InitAnchor();
            InitFill(255);
            InitBorderLineStyle();
            InitTextStyle();
            InitNibStyle();
            InitArrowLineStyle();
            // Arrow caps default to a circle at the location end and an arrow at the target end.
            // CRB and ZSB pass them in that order because the arrow runs from the location to the
            // target.
            m_arrowStyleBegin = ArrowStyle.Circle;
            m_arrowStyleEnd = ArrowStyle.Arrow;
            InitShadow();
            ZC = new PointFloat();
            // float.MinValue marks the page-1 text location as not yet placed, and IsMouseOver
            // skips page-1 text until CRB writes a real value.
            AD = new PointFloat(float.MinValue, float.MinValue);
            BD = new PointFloat();
            CD = new PointFloat();
            WD = new Fill(null);
            WD.m_color = Color.White;
            WD.m_enumStyle = RectFillStyle.ColorOnly;
            WD.m_enumGradientFillType = Arction.LightningChartUltimate.GradientFill.Solid;
            InitLocationRelativeOffset();
            InitTargetScreenCoords();
            // Four-slot corner arrays in the order top-left, top-right, bottom-left, bottom-right.
            // RD and SD must exist before BQB copies a snapshot into them.
            PD = new PointFloat[4];
            QD = new PointFloat[4];
            RD = new PointFloat[4];
            SD = new PointFloat[4];
            VD = new List<A.GH>();
        }
        private void InitSizeScreenCoords()
        {
            m_sizeScreenCoords = new SizeFloatXY(this, 100, 50);
        }
        private void InitLocationScreenCoords()
        {
            m_pnLocationScreenCoords = new PointFloatXY(this, 150, 50);
        }
        private void InitAnchor()
        {
            m_pnAnchor = new PointFloatXY(this, 0.5f, 0.5f);
        }
        /// <summary>
        /// The alpha applies to both the main color and the gradient color; Construct and SetFill
        /// pass 255 for an opaque fill.
        /// </summary>
        private void InitFill(int alpha)
        {
            m_fill = new Fill(this);
            m_fill.m_color = Color.FromArgb(alpha, 255, 255, 192);
            m_fill.m_colorGradient = Color.FromArgb(alpha, 255, 128, 0);
            m_fill.m_enumGradientFillType = Arction.LightningChartUltimate.GradientFill.Linear;
        }
        private void InitBorderLineStyle()
        {
            m_lineStyleBorder = new LineStyle(this);
            m_lineStyleBorder.m_color = DefaultColors.AnnotationBorder;
            m_lineStyleBorder.m_fWidth = 2;
            m_lineStyleBorder.m_enumAntiAliasing = LineAntialias.Normal;
            // The border helper also creates the outline style, so the outline style is rebuilt
            // whenever the border style is reset to its default.
            InitOutlineLineStyle();
        }
        private void InitTextStyle()
        {
            m_textStyle = new AnnotationTextStyle(this);
            // The default font is 9-point regular generic sans serif, with the text shadow turned
            // off.
            m_textStyle.m_font = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Regular);
            m_textStyle.m_shadow.m_style = Arction.LightningChartUltimate.TextShadowStyle.Off;
        }
        private void InitNibStyle()
        {
            m_nibStyle = new AnnotationNibStyle(this);
        }
        private void InitArrowLineStyle()
        {
            m_lineStyleArrow = new LineStyle(this);
            m_lineStyleArrow.m_color = DefaultColors.AnnotationArrow;
            m_lineStyleArrow.m_fWidth = 3;
            m_lineStyleArrow.m_enumAntiAliasing = LineAntialias.Normal;
        }
        private void InitShadow()
        {
            // Shadow offset of 3 by 3 pixels; CRB and ZSB add it to every fill vertex when they
            // build the shadow copy.
            m_shadow = new Shadow(this);
            m_shadow.m_offset.m_iX = 3;
            m_shadow.m_offset.m_iY = 3;
        }
        private void InitLocationRelativeOffset()
        {
            // The default (0,-60) places the box 60 pixels up, since screen y grows downward.
            m_pnLocationRelativeOffset = new PointFloatXY(this, 0, -60);
        }
        private void InitTargetScreenCoords()
        {
            m_targetScreenCoord = new PointFloatXY(this, 0, 0);
        }
        private void InitOutlineLineStyle()
        {
            // Created without an owner, unlike the other styles, and left out of SetSubNodeOwners.
            m_lineStyleOutline = new LineStyle();
            m_lineStyleOutline.m_color = Color.White;
            m_lineStyleOutline.m_fWidth = 1;
        }
        /// <summary>
        /// Every Set* helper follows this pattern: store the value and make this annotation its
        /// owner, or rebuild the default through the matching Init* helper when given null. The
        /// field therefore never stays null after a property setter runs.
        /// </summary>
        private void SetNibStyle(AnnotationNibStyle value)
        {
            m_nibStyle = value;
            if (m_nibStyle != null)
            {
                m_nibStyle.SetSubNodeOwners(this);
            }
            else
            {
                InitNibStyle();
            }
        }
        private void SetAnchor(PointFloatXY value)
        {
            m_pnAnchor = value;
            if (m_pnAnchor != null)
            {
                m_pnAnchor.SetSubNodeOwners(this);
            }
            else
            {
                InitAnchor();
            }
        }
        private void SetLocationScreenCoords(PointFloatXY value)
        {
            m_pnLocationScreenCoords = value;
            if (m_pnLocationScreenCoords != null)
            {
                m_pnLocationScreenCoords.SetSubNodeOwners(this);
            }
            else
            {
                InitLocationScreenCoords();
            }
        }
        private void SetTargetScreenCoords(PointFloatXY value)
        {
            m_targetScreenCoord = value;
            if (m_targetScreenCoord != null)
            {
                m_targetScreenCoord.SetSubNodeOwners(this);
            }
            else
            {
                InitTargetScreenCoords();
            }
        }
        private void SetLocationRelativeOffset(PointFloatXY value)
        {
            m_pnLocationRelativeOffset = value;
            if (m_pnLocationRelativeOffset != null)
            {
                m_pnLocationRelativeOffset.SetSubNodeOwners(this);
            }
            else
            {
                InitLocationRelativeOffset();
            }
        }
        private void SetTextStyle(AnnotationTextStyle value)
        {
            m_textStyle = value;
            if (m_textStyle != null)
            {
                m_textStyle.SetSubNodeOwners(this);
            }
            else
            {
                InitTextStyle();
            }
        }
        private void SetSizeScreenCoords(SizeFloatXY value)
        {
            m_sizeScreenCoords = value;
            if (m_sizeScreenCoords != null)
            {
                m_sizeScreenCoords.SetSubNodeOwners(this);
            }
            else
            {
                InitSizeScreenCoords();
            }
        }
        /// <summary>
        /// Unlike the other helpers, this one disposes the old fill when a different object
        /// replaces it; assigning the same instance again keeps it alive. A null value disposes the
        /// old fill and builds a new opaque default.
        /// </summary>
        private void SetFill(Fill value)
        {
            if (m_fill != null && m_fill != value)
            {
                m_fill.Dispose();
            }
            m_fill = value;
            if (m_fill != null)
            {
                m_fill.SetSubNodeOwners(this);
            }
            else
            {
                InitFill(255);
            }
        }
        private void SetShadow(Shadow value)
        {
            m_shadow = value;
            if (m_shadow != null)
            {
                m_shadow.SetSubNodeOwners(this);
            }
            else
            {
                InitShadow();
            }
        }
        private void SetBorderLineStyle(LineStyle value)
        {
            m_lineStyleBorder = value;
            if (m_lineStyleBorder != null)
            {
                m_lineStyleBorder.SetSubNodeOwners(this);
            }
            else
            {
                InitBorderLineStyle();
            }
        }
        private void SetArrowLineStyle(LineStyle value)
        {
            m_lineStyleArrow = value;
            if (m_lineStyleArrow != null)
            {
                m_lineStyleArrow.SetSubNodeOwners(this);
            }
            else
            {
                InitArrowLineStyle();
            }
        }
        /// <summary>
        /// Drops the split rows and the measured rectangle, so the next TSB call splits and
        /// measures the new text from scratch.
        /// </summary>
        private void SetText(string value)
        {
            m_strText = value;
            m_sRowStrings = null;
            m_iRowCount = 0;
            m_rectTextMeasured = RectangleF.Empty;
        }
        /// <summary>
        /// Passes the action's name up the owner chain with flag 8192; this class does not reorder
        /// anything itself.
        /// </summary>
        public void ChangeOrder(Arction.LightningChartUltimate.OrderChangeAction action)
        {
            ChildPropertyChanged(this, this, 8192u, action.ToString());
        }
        /// <summary>
        /// The finalizer runs Dispose, which releases both fills if they were not already released.
        /// </summary>
        ~AnnotationBase()
        {
            Dispose();
        }
        /// <summary>
        /// Each fill is nulled after disposal, so a second call skips it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (m_fill != null)
            {
                m_fill.Dispose();
                m_fill = null;
            }
            if (WD != null)
            {
                WD.Dispose();
                WD = null;
            }
        }
        /// <summary>
        /// Drops the cached A.U objects of one page and flags that page dirty in JC. Index 0 clears
        /// the page-0 member of each pair, and any other index clears the page-1 member. Snapshots,
        /// points and sizes are kept. When JC is null, a new all-false array replaces it and no
        /// flag is set.
        /// </summary>
        internal void SSB(int pageIndex)
        {
            if (pageIndex == 0)
            {
                QB = null;
                SB = null;
                GB = null;
                IB = null;
                KB = null;
                MB = null;
                OB = null;
                UB = null;
                WB = null;
                YB = null;
                AC = null;
                if (JC != null)
                {
                    JC[0] = true;
                }
                else
                {
                    JC = new bool[2];
                }
            }
            else
            {
                RB = null;
                TB = null;
                HB = null;
                JB = null;
                LB = null;
                NB = null;
                PB = null;
                VB = null;
                XB = null;
                ZB = null;
                BC = null;
                if (JC != null)
                {
                    JC[1] = true;
                }
                else
                {
                    JC = new bool[2];
                }
            }
        }
        /// <summary>
        /// Drops the cached objects of both pages and the text measurement, then sets G. It is
        /// called when a click changes selection, on text-style changes, when owners change and
        /// after loading.
        /// </summary>
        internal virtual void CQB()
        {
            SSB(0);
            SSB(1);
            G = true;
            m_rectTextMeasured = RectangleF.Empty;
        }
        /// <summary>
        /// Clears the ZSB-path objects and flags both pages dirty. ZSB calls it first, so an early
        /// return there leaves nothing from the previous build. JC must not be null here.
        /// </summary>
        internal virtual void DQB()
        {
            GC = null;
            HC = null;
            CC = null;
            DC = null;
            EC = null;
            FC = null;
            JC[0] = true;
            JC[1] = true;
            G = true;
        }
        /// <summary>
        /// Builds page pageIndex from scratch. The subclass gives the target, location and size for
        /// the two values. The arrow runs from location to target, and the box corners go through
        /// anchor, rotation and location. The style's shape builder runs and callouts grow the
        /// size. The fill is copied with the shadow offset, TH.C places the text, and ETB adds nibs
        /// while the annotation is selected. Everything is then stored in the page's fields and the
        /// page's JC flag is cleared.
        /// </summary>
        internal void CRB(double valueA, double valueB, int pageIndex)
        {
            // Clear the page first, so that if B or B.m_rd is missing the page is left empty
            // rather than stale.
            SSB(pageIndex);
            if (B == null || B.m_rd == null)
            {
                return;
            }
            // The arrow is built for Arrow and the four *Arrow styles and the shape for every
            // style listed below; Arrow is the only style with an arrow and no shape.
            bool hasArrow = m_style == AnnotationStyle.RectangleArrow ||
                      m_style == AnnotationStyle.Arrow ||
                      m_style == AnnotationStyle.RoundedRectangleArrow ||
                      m_style == AnnotationStyle.EllipseArrow ||
                      m_style == AnnotationStyle.TriangleArrow;
            bool hasShape = m_style == AnnotationStyle.Default ||
                      m_style == AnnotationStyle.RectangleArrow ||
                      m_style == AnnotationStyle.Callout ||
                      m_style == AnnotationStyle.RoundedCallout ||
                      m_style == AnnotationStyle.RoundedRectangle ||
                      m_style == AnnotationStyle.RoundedRectangleArrow ||
                      m_style == AnnotationStyle.Ellipse ||
                      m_style == AnnotationStyle.EllipseArrow ||
                      m_style == AnnotationStyle.Triangle ||
                      m_style == AnnotationStyle.TriangleArrow;
            // The three hooks are called in this order on every build; their values stay in locals
            // until the page fields are written at the end.
            PointFloat target = EQB(valueA, valueB);
            PointFloat location = FQB(valueA, valueB);
            SizeFloat size = GQB(valueA, valueB);
            SizeFloat extendedSize = size;
            // OD starts as the plain anchor and changes only in the callout branch below.
            OD.X = m_pnAnchor.m_fX;
            OD.Y = m_pnAnchor.m_fY;
            A.U arrowLine = null;
            A.U arrowBegin = null;
            A.U arrowEnd = null;
            if (hasArrow)
            {
                // BE is 0 only if it was never set on this instance. Recompute it from the stored
                // ratio; for example, ratio 4 gives BE 2.
                if (BE == 0)
                {
                    BE = (float)Math.Sqrt(m_fArrowEndAspectRatio);
                }
                // The arrow points go location first and target second, matching the begin and end
                // cap styles. The three outputs become the page's arrow line, begin and end.
                B.m_rd.DK(new PointFloat[] 
                {
                    location, target
                }, m_lineStyleArrow, m_arrowStyleBegin, m_arrowStyleEnd, BE, out arrowLine, out arrowBegin, out arrowEnd);
            }
            // Corners in local box space, with top-left at the origin and y pointing down, before
            // anchor, rotation and placement.
            SharpDX.Vector2 topLeft = new SharpDX.Vector2();
            topLeft.X = 0;
            topLeft.Y = 0;
            SharpDX.Vector2 topRight = new SharpDX.Vector2();
            topRight.X = size.Width;
            topRight.Y = 0;
            SharpDX.Vector2 bottomLeft = new SharpDX.Vector2();
            bottomLeft.X = 0;
            bottomLeft.Y = size.Height;
            SharpDX.Vector2 bottomRight = new SharpDX.Vector2();
            bottomRight.X = size.Width;
            bottomRight.Y = size.Height;
            SharpDX.Vector2 center = new SharpDX.Vector2();
            center.X = (topLeft.X + topRight.X) / 2;
            center.Y = (topLeft.Y + bottomLeft.Y) / 2;
            // Composed left to right, as SharpDX applies matrices to row vectors: shift the anchor
            // point to the origin, rotate about it, then move it onto the location. With size
            // 100x50, anchor (0.5,0.5), angle 0 and location (150,50), top-left lands at (100,25),
            // bottom-right at (200,75) and the center at (150,50).
            SharpDX.Matrix anchorTranslation = SharpDX.Matrix.Translation(-m_pnAnchor.m_fX * size.Width, -m_pnAnchor.m_fY * size.Height, 0);
            SharpDX.Matrix rotation = SharpDX.Matrix.Identity;
            if (m_dAngle != 0)
            {
                // The angle is negated, so a positive RotateAngle turns the box counter-clockwise
                // on screen, where y points down.
                rotation = SharpDX.Matrix.RotationZ((float)(-MathRoutines.DegreesAsRadians(m_dAngle)));
            }
            SharpDX.Matrix locationTranslation = SharpDX.Matrix.Translation(location.X, location.Y, 0);
            SharpDX.Matrix transform = anchorTranslation * rotation * locationTranslation;
            SharpDX.Vector2[] corners = new SharpDX.Vector2[] { topLeft, topRight, bottomLeft, bottomRight 
            };
            // Transformed corners keep the order top-left, top-right, bottom-left, bottom-right of
            // the unrotated box. The shape builders, ETB and the resize code index them by that
            // order, so it must not change.
            corners = SharpDX.Vector2.TransformCoordinate(corners, ref transform);
            PointFloat[] cornerPoints = new PointFloat[4];
            for (int index = 0; index < 4; index++)
            {
                cornerPoints[index].X = corners[index].X;
                cornerPoints[index].Y = corners[index].Y;
            }
            center = SharpDX.Vector2.TransformCoordinate(center, transform);
            PointFloat renderCenter = new PointFloat();
            renderCenter.X = center.X;
            renderCenter.Y = center.Y;
            A.U fillShape = null;
            A.U borderShape = null;
            A.U outlineShape = null;
            if (hasShape)
            {
                // Each shape builder fills fillShape and borderShape. Only the rounded builder
                // fills outlineShape, which stays null for every other style.
                if (m_style == AnnotationStyle.Default ||
                    m_style == AnnotationStyle.RectangleArrow ||
                    m_style == AnnotationStyle.Callout)
                {
                    USB(renderCenter, corners, target, out fillShape, out borderShape);
                }
                else if (m_style == AnnotationStyle.RoundedRectangle ||
                         m_style == AnnotationStyle.RoundedRectangleArrow ||
                         m_style == AnnotationStyle.RoundedCallout)
                {
                    XSB(transform, renderCenter, target, size, out fillShape, out borderShape, out outlineShape);
                }
                else if (m_style == AnnotationStyle.Ellipse ||
                         m_style == AnnotationStyle.EllipseArrow)
                {
                    VSB(transform, renderCenter, corners, target, size, out fillShape, out borderShape);
                }
                else if (m_style == AnnotationStyle.Triangle ||
                         m_style == AnnotationStyle.TriangleArrow)
                {
                    WSB(transform, renderCenter, corners, target, size, out fillShape, out borderShape);
                }
                // Callouts grow the size toward a target that lies beyond the box. ratioX comes
                // from TH.F with the center-to-target vector and the center-to-right-midpoint
                // vector, and ratioY likewise with the top midpoint. Values above 1 or below -1
                // select the growth branches, and OD is rescaled so the anchor keeps its pixel
                // position.
                if (m_style == AnnotationStyle.RoundedCallout ||
                    m_style == AnnotationStyle.Callout)
                {
                    SharpDX.Vector2 toTarget = new SharpDX.Vector2();
                    toTarget.X = target.X - center.X;
                    toTarget.Y = target.Y - center.Y;
                    SharpDX.Vector2 rightMid = new SharpDX.Vector2();
                    rightMid.X = (corners[3].X + corners[1].X) / 2;
                    rightMid.Y = (corners[3].Y + corners[1].Y) / 2;
                    SharpDX.Vector2 toRight = new SharpDX.Vector2();
                    toRight.X = rightMid.X - center.X;
                    toRight.Y = rightMid.Y - center.Y;
                    float ratioX = global::A.TH.F(toTarget, toRight);
                    SharpDX.Vector2 topMid = new SharpDX.Vector2();
                    topMid.X = (corners[0].X + corners[1].X) / 2;
                    topMid.Y = (corners[0].Y + corners[1].Y) / 2;
                    SharpDX.Vector2 toTop = new SharpDX.Vector2();
                    toTop.X = topMid.X - center.X;
                    toTop.Y = topMid.Y - center.Y;
                    float ratioY = global::A.TH.F(toTarget, toTop);
                    float halfWidth = size.Width / 2;
                    // Growth to the right: the width gains (ratioX - 1) half widths and the anchor
                    // fraction shrinks. Width 100, anchor 0.5 and ratioX 3 give a width of 200 and
                    // OD.X of 0.5 * 100 / 200 = 0.25.
                    if (ratioX > 1)
                    {
                        extendedSize.Width += ((ratioX - 1) * halfWidth);
                        // Guards against division by zero, which only a zero-width box reaches.
                        if (extendedSize.Width != 0)
                        {
                            OD.X = m_pnAnchor.m_fX * size.Width / extendedSize.Width;
                        }
                    }
                    else if (ratioX < -1)
                    {
                        // Growth to the left uses the magnitude of the ratio in the same way and
                        // keeps the anchor's distance from the right side. Width 100, anchor 0.5
                        // and ratioX -3 give a width of 200 and OD.X of 1 - 50/200 = 0.75.
                        float absRatioX = ratioX * -1;
                        extendedSize.Width += ((absRatioX - 1) * halfWidth);
                        if (extendedSize.Width != 0)
                        {
                            OD.X = 1 - ((1 - m_pnAnchor.m_fX) * size.Width) / extendedSize.Width;
                        }
                    }
                    float halfHeight = size.Height / 2;
                    // ratioY above 1 is measured toward the top midpoint, so the added height sits
                    // above the box and the anchor keeps its distance from the bottom. Height 50,
                    // anchor 0.5 and ratioY 3 give a height of 100 and OD.Y of 1 - 25/100 = 0.75.
                    if (ratioY > 1)
                    {
                        extendedSize.Height += ((ratioY - 1) * halfHeight);
                        if (extendedSize.Height != 0)
                        {
                            OD.Y = 1 - ((1 - m_pnAnchor.m_fY) * size.Height) / extendedSize.Height;
                        }
                    }
                    else if (ratioY < -1)
                    {
                        // Growth downward keeps the anchor's distance from the top. Height 50,
                        // anchor 0.5 and ratioY -3 give a height of 100 and OD.Y of 0.5 * 50 / 100
                        // = 0.25.
                        float absRatioY = ratioY * -1;
                        extendedSize.Height += ((absRatioY - 1) * halfHeight);
                        if (extendedSize.Height != 0)
                        {
                            OD.Y = m_pnAnchor.m_fY * size.Height / extendedSize.Height;
                        }
                    }
                }
            }
            // The shadow is a copy of the fill with the same A value and every vertex moved by the
            // shadow offset; it exists only when a fill was built.
            A.U shadowShape = null;
            if (fillShape != null)
            {
                shadowShape = new A.U();
                shadowShape.A = fillShape.A;
                float offsetX = m_shadow.m_offset.m_iX;
                float offsetY = m_shadow.m_offset.m_iY;
                // The builders set only one of the fill's arrays, chosen by B.m_rd.L: C holds A.V
                // elements and B holds A.BB elements. B and C of an A.V are the X and Y the
                // builders wrote. The same two members of each A.BB are shifted by the offset, and
                // the remaining members are copied unchanged.
                if (fillShape.C != null)
                {
                    int count = fillShape.C.Length;
                    A.V[] source = fillShape.C;
                    A.V[] shifted = new A.V[count];
                    for (int index = 0; index < count; index++)
                    {
                        shifted[index].B = source[index].B + offsetX;
                        shifted[index].C = source[index].C + offsetY;
                        shifted[index].F = source[index].F;
                    }
                    shadowShape.C = shifted;
                }
                else if (fillShape.B != null)
                {
                    int count = fillShape.B.Length;
                    A.BB[] source = fillShape.B;
                    A.BB[] shifted = new A.BB[count];
                    for (int index = 0; index < count; index++)
                    {
                        shifted[index].B = source[index].B + offsetX;
                        shifted[index].C = source[index].C + offsetY;
                        shifted[index].H = source[index].H;
                        shifted[index].F = source[index].F;
                        shifted[index].G = source[index].G;
                    }
                    shadowShape.B = shifted;
                }
            }
            PointFloat textLocation, textCenter;
            // Text is placed from the ungrown size, the location, anchor, alignments, angle and
            // padding, so callout growth does not move the text.
            global::A.TH.C(size, location, new PointFloat(m_pnAnchor.m_fX, m_pnAnchor.m_fY), m_textStyle.m_enumHorizAlign, m_textStyle.m_enumVertAlign, m_dAngle, m_iAutoSizePadding, out textLocation, out textCenter);
            A.U[] resizeNibs = null;
            A.U rotateNib = null;
            A.U anchorNib = null;
            A.U targetNib = null;
            // Nibs are built only while H, the flag behind the Selected property, is set;
            // otherwise the page's nib fields become null.
            if (H)
            {
                ETB(corners, location, target, out resizeNibs, out rotateNib, out anchorNib, out targetNib);
            }
            // Page 0 fills the first member of each field pair and any other index the second,
            // matching what SSB cleared.
            if (pageIndex == 0)
            {
                GB = arrowLine;
                IB = arrowBegin;
                KB = arrowEnd;
                ID = target;
                KD = location;
                DD = size;
                MD = extendedSize;
                PD = cornerPoints;
                m_pnRenderBoxCenter0 = renderCenter;
                QB = fillShape;
                MB = borderShape;
                OB = outlineShape;
                // FD and GD take HD as the last border build left it. That value may come from
                // another page, or from an earlier build when this one drew no border.
                FD = HD;
                SB = shadowShape;
                ZC = textLocation;
                BD = textCenter;
                UB = resizeNibs;
                WB = rotateNib;
                YB = anchorNib;
                AC = targetNib;
                // TD ends up as a rectangle of the box size centred on the transformed center,
                // ignoring rotation. In the example above the center is (150,50), so TD becomes
                // (100,25,100,50).
                TD = new RectangleF(topLeft.X, topLeft.Y, topRight.X - topLeft.X, bottomLeft.Y - topLeft.Y);
                TD.X += center.X;
                TD.Y += center.Y;
                TD.X -= TD.Width / 2;
                TD.Y -= TD.Height / 2;
            }
            else
            {
                HB = arrowLine;
                JB = arrowBegin;
                LB = arrowEnd;
                JD = target;
                LD = location;
                ED = size;
                ND = extendedSize;
                QD = cornerPoints;
                m_pnRenderBoxCenter1 = renderCenter;
                RB = fillShape;
                NB = borderShape;
                PB = outlineShape;
                GD = HD;
                TB = shadowShape;
                AD = textLocation;
                CD = textCenter;
                VB = resizeNibs;
                XB = rotateNib;
                ZB = anchorNib;
                BC = targetNib;
                // UD takes corner 0 as its origin, its width from corner 1's X and its height from
                // corner 2's Y, so it matches the box only while the angle is 0.
                UD = new RectangleF(corners[0].X, corners[0].Y, corners[1].X - corners[0].X, corners[2].Y - corners[0].Y);
            }
            // This page's cache is now current.
            JC[pageIndex] = false;
        }
        /// <summary>
        /// Measures through B.m_rd.
        /// </summary>
        internal void TSB()
        {
            TSB(false);
        }
        /// <summary>
        /// Splits the text into rows and measures one row height using a fixed string. It then
        /// fills m_fRowWidths and sets m_rectTextMeasured to the widest row by row height times row
        /// count. useER selects B.ER for measuring, otherwise B.m_rd. If B or the selected object
        /// is null, nothing changes.
        /// </summary>
        internal void TSB(bool useER)
        {
            Font font = m_textStyle.m_font;
            if (B == null || (useER == true && B.ER == null) || (useER == false && B.m_rd == null))
            {
                return;
            }
            // For null or empty text the earlier row count is kept and the rows are not split
            // again. After SetText that count is 0, so the height becomes 0.
            int rowCount = this.m_iRowCount;
            if (this.m_strText != null &&
                0 < m_strText.Length)
            {
                // Rows are split on the platform newline and three further separators from TI.
                // Empty pieces are kept, so consecutive separators give empty rows that still
                // count toward the height.
                this.m_sRowStrings = this.m_strText.Split(new string[] 
                {
                    Environment.NewLine, global::A.TI.B(1), global::A.TI.B(6), global::A.TI.B(9)
                }, StringSplitOptions.None);
                rowCount = this.m_iRowCount = this.m_sRowStrings.Length;
            }
            if (useER == true)
            {
                m_fRowHeight = B.ER.WB(global::A.TI.B(12), font).Height;
            }
            else
            {
                m_fRowHeight = B.m_rd.HI(global::A.TI.B(12), font).Height;  
            }
            // A single row reuses the width already measured. Once measured, the rectangle has a
            // size, so the block below is skipped for single rows until SetText, CQB or a
            // text-style change empties it. Multi-row text is always re-measured.
            if (rowCount == 1)
            {
                this.m_fRowWidths = new float[] 
                {
                    m_rectTextMeasured.Width
                };
            }
            if (rowCount > 1 ||
                m_rectTextMeasured.Height <= 0 ||
                m_rectTextMeasured.Width <= 0)
            {
                if (this.m_strText != null &&
                    0 < m_strText.Length)
                {
                    RectangleF measured;
                    // The width is rebuilt as the maximum over the rows, starting from Empty so
                    // that a shorter new text shrinks it.
                    m_rectTextMeasured = RectangleF.Empty;
                    m_fRowWidths = new float[rowCount];
                    for (int row = 0; row < rowCount; row++)
                    {
                        string rowText = m_sRowStrings[row];
                        // Empty rows get width 0 and are not measured.
                        if (string.IsNullOrEmpty(rowText))
                        {
                            m_fRowWidths[row] = 0;
                        }
                        else
                        {
                            if (useER == true)
                            {
                                measured = B.ER.WB(m_sRowStrings[row], font);
                            }
                            else
                            {
                                measured = B.m_rd.HI(m_sRowStrings[row], font);
                            }
                            m_fRowWidths[row] = measured.Width;
                            m_rectTextMeasured.Width = Math.Max(m_rectTextMeasured.Width, measured.Width);
                        }
                    }
                }
            }
            // The height counts every row, empty ones included: 3 rows at a row height of 14 give
            // 42.
            m_rectTextMeasured.Height = m_fRowHeight * rowCount;
        }
        /// <summary>
        /// Builds the rectangle fill and border for Default, RectangleArrow and Callout as A.U
        /// objects. For Callout it takes the first side, in the order top, bottom, left, right, for
        /// which ChartTools.J(center, target, side) is true. It then adds a pointer triangle from
        /// half of that side to the target. The fill is two box triangles plus the pointer, and the
        /// border is a closed polyline.
        /// </summary>
        internal void USB(PointFloat center, SharpDX.Vector2[] corners, PointFloat target, out A.U fillShape, out A.U borderShape)
        {
            fillShape = null;
            borderShape = null;
            PointFloat edgeStart = new PointFloat();
            PointFloat edgeEnd = new PointFloat();
            bool onTop = false;
            bool onBottom = false;
            bool onRight = false;
            bool onLeft = false;
            bool found = false;
            if (m_style == AnnotationStyle.Callout)
            {
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(corners[0].X, corners[0].Y);
                    edge[1] = new PointFloat(corners[1].X, corners[1].Y);
                    if (ChartTools.J(center, target, edge))
                    {
                        edgeStart = edge[0];
                        edgeEnd = edge[1];
                        found = true;
                        onTop = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(corners[2].X, corners[2].Y);
                    edge[1] = new PointFloat(corners[3].X, corners[3].Y);
                    if (ChartTools.J(center, target, edge))
                    {
                        edgeStart = edge[0];
                        edgeEnd = edge[1];
                        found = true;
                        onBottom = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(corners[0].X, corners[0].Y);
                    edge[1] = new PointFloat(corners[2].X, corners[2].Y);
                    if (ChartTools.J(center, target, edge))
                    {
                        edgeStart = edge[0];
                        edgeEnd = edge[1];
                        found = true;
                        onLeft = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(corners[1].X, corners[1].Y);
                    edge[1] = new PointFloat(corners[3].X, corners[3].Y);
                    if (ChartTools.J(center, target, edge))
                    {
                        edgeStart = edge[0];
                        edgeEnd = edge[1];
                        found = true;
                        onRight = true;
                    }
                }
                // The pointer base is the middle half of the side, split at its midpoint: the
                // first middle quarter or the second, whichever quarter point is nearer the target
                // by squared distance. For side (0,0)-(100,0) and target (90,-40), (75,0) is
                // nearer than (25,0), so the base runs from (50,0) to (75,0).
                if (onBottom || onLeft || onTop || onRight)
                {
                    PointFloat quarter = ChartTools.SolvePointBetweenPoints(edgeStart, edgeEnd, 0.25f);
                    PointFloat mid = ChartTools.SolvePointBetweenPoints(edgeStart, edgeEnd, 0.5f);
                    PointFloat threeQuarter = ChartTools.SolvePointBetweenPoints(edgeStart, edgeEnd, 0.75f);
                    float distQuarter = (target.X - quarter.X) * (target.X - quarter.X) + (target.Y - quarter.Y) * (target.Y - quarter.Y);
                    float distThreeQuarter = (target.X - threeQuarter.X) * (target.X - threeQuarter.X) + (target.Y - threeQuarter.Y) * (target.Y - threeQuarter.Y);
                    if (distQuarter < distThreeQuarter)
                    {
                        edgeStart = quarter;
                        edgeEnd = mid;
                    }
                    else
                    {
                        edgeStart = mid;
                        edgeEnd = threeQuarter;
                    }
                }
            }
            A.U shape;
            shape = new A.U();
            shape.A = global::A.BC.G;
            int vertexCount;
            // Six vertices for the two box triangles, plus three only when a callout side was
            // found.
            vertexCount = 6;
            if (m_style == AnnotationStyle.Callout)
            {
                if (found == true)
                {
                    vertexCount += 3;
                }
            }
            A.V[] vertices = new A.V[vertexCount];
            int vertexIndex = 0;
            for (int index = 0; index < vertexCount; index++)
            {
                // Every vertex carries the stencil color.
                vertices[index].F = m_ciStencilColor;
            }
            // The box triangles, corners 0-3-2 and 0-1-3, split the box along its top-left to
            // bottom-right diagonal.
            vertices[vertexIndex].B = corners[0].X;
            vertices[vertexIndex++].C = corners[0].Y;
            vertices[vertexIndex].B = corners[3].X;
            vertices[vertexIndex++].C = corners[3].Y;
            vertices[vertexIndex].B = corners[2].X;
            vertices[vertexIndex++].C = corners[2].Y;
            vertices[vertexIndex].B = corners[0].X;
            vertices[vertexIndex++].C = corners[0].Y;
            vertices[vertexIndex].B = corners[1].X;
            vertices[vertexIndex++].C = corners[1].Y;
            vertices[vertexIndex].B = corners[3].X;
            vertices[vertexIndex++].C = corners[3].Y;
            // The pointer vertex order differs by side so that the pointer triangle has the same
            // winding as the box triangles: bottom and left list start, end, target, while top and
            // right list start, target, end.
            if (onBottom || onLeft)
            {
                vertices[vertexIndex].B = edgeStart.X;
                vertices[vertexIndex++].C = edgeStart.Y;
                vertices[vertexIndex].B = edgeEnd.X;
                vertices[vertexIndex++].C = edgeEnd.Y;
                vertices[vertexIndex].B = target.X;
                vertices[vertexIndex++].C = target.Y;
            }
            else if (onTop || onRight)
            {
                vertices[vertexIndex].B = edgeStart.X;
                vertices[vertexIndex++].C = edgeStart.Y;
                vertices[vertexIndex].B = target.X;
                vertices[vertexIndex++].C = target.Y;
                vertices[vertexIndex].B = edgeEnd.X;
                vertices[vertexIndex++].C = edgeEnd.Y;
            }
            shape.C = null;
            shape.B = null;
            // B.m_rd.L selects the form. With L set, the A.V array goes to C unchanged; otherwise
            // TH.H converts it and the result goes to B. The other array stays null, which the
            // shadow copy in CRB relies on.
            if (B.m_rd.L == true)
            {
                shape.C = vertices;
            }
            else
            {
                shape.B = global::A.TH.H(vertices);
            }
            fillShape = shape;
            // The border walks top-left, top-right, bottom-right, bottom-left and back to
            // top-left, which is 5 points; the pointer's three points on its side make 8. The walk
            // runs the bottom and left sides against the direction of their start and end points,
            // so those sides insert end, target, start.
            if (m_bBorderVisible == true)
            {
                int pointCount = 5;
                if (m_style == AnnotationStyle.Callout)
                {
                    if (found == true)
                    {
                        pointCount += 3;
                    }
                }
                PointFloat[] points = new PointFloat[pointCount];
                int pointIndex = 0;
                points[pointIndex].X = corners[0].X;
                points[pointIndex++].Y = corners[0].Y;
                if (onTop == true)
                {
                    points[pointIndex++] = edgeStart;
                    points[pointIndex++] = target;
                    points[pointIndex++] = edgeEnd;
                }
                points[pointIndex].X = corners[1].X;
                points[pointIndex++].Y = corners[1].Y;
                if (onRight == true)
                {
                    points[pointIndex++] = edgeStart;
                    points[pointIndex++] = target;
                    points[pointIndex++] = edgeEnd;
                }
                points[pointIndex].X = corners[3].X;
                points[pointIndex++].Y = corners[3].Y;
                if (onBottom == true)
                {
                    points[pointIndex++] = edgeEnd;
                    points[pointIndex++] = target;
                    points[pointIndex++] = edgeStart;
                }
                points[pointIndex].X = corners[2].X;
                points[pointIndex++].Y = corners[2].Y;
                if (onLeft == true)
                {
                    points[pointIndex++] = edgeEnd;
                    points[pointIndex++] = target;
                    points[pointIndex++] = edgeStart;
                }
                points[pointIndex].X = corners[0].X;
                points[pointIndex++].Y = corners[0].Y;
                borderShape = B.m_rd.BG(points, false, m_lineStyleBorder, true, false);
                // Updates HD, which CRB copies into the page's bounding rectangle.
                UpdateBoundingRect(points);
            }
        }
        /// <summary>
        /// Builds the ellipse fill as a fan of triangles from the transformed center to points on
        /// the outline, and the border as a closed polyline through the same points.
        /// </summary>
        internal void VSB(SharpDX.Matrix transform, PointFloat center, SharpDX.Vector2[] corners, PointFloat target, SizeFloat size, out A.U fillShape, out A.U borderShape)
        {
            fillShape = null;
            borderShape = null;
            double maxDimension = size.Width;
            if (size.Height > maxDimension)
            {
                maxDimension = size.Height;
            }
            // The outline resolution grows with the square root of the larger side: 4 + 2 *
            // floor(sqrt(2 * max)). For 100x50, sqrt(200) is 14.1, which gives 32 points.
            int segmentCount = 4 + 2 * (int)Math.Sqrt(2 * maxDimension);
            // Points start on a circle of radius 0.5 around the origin. Scaling by width and
            // height and shifting by half of each then fits the outline to the box before the box
            // transform.
            SharpDX.Vector2 radiusVector = new SharpDX.Vector2(0.5f, 0);
            SharpDX.Matrix rotation = SharpDX.Matrix.Identity;
            SharpDX.Vector2[] outline = new SharpDX.Vector2[segmentCount];
            for (int segment = 0; segment < segmentCount; segment++)
            {
                outline[segment] = SharpDX.Vector2.TransformCoordinate(radiusVector, rotation);
                rotation = SharpDX.Matrix.RotationZ((segment + 1) * 2.0f * 3.1415927f / segmentCount);
            }
            SharpDX.Matrix scaling = SharpDX.Matrix.Scaling(size.Width, size.Height, 1);
            SharpDX.Matrix translation = SharpDX.Matrix.Translation(size.Width / 2, size.Height / 2, 0);
            // Scale to the box, move the circle's center to the box center, then apply the
            // anchor-rotation-location transform.
            SharpDX.Matrix ellipseTransform = scaling * translation * transform;
            outline = SharpDX.Vector2.TransformCoordinate(outline, ref ellipseTransform);
            int vertexCapacity = segmentCount * 3;
            A.V[] vertices = new A.V[vertexCapacity];
            for (int index = 0; index < vertexCapacity; index++)
            {
                vertices[index].F = m_ciStencilColor;
            }
            int vertexIndex = 0;
            for (int segment = 0; segment < segmentCount; segment++)
            {
                // The last triangle wraps back to point 0 to close the fan.
                if (segment >= segmentCount - 1)
                {
                    vertices[vertexIndex].B = outline[segment].X;
                    vertices[vertexIndex++].C = outline[segment].Y;
                    vertices[vertexIndex].B = outline[0].X;
                    vertices[vertexIndex++].C = outline[0].Y;
                    vertices[vertexIndex].B = center.X;
                    vertices[vertexIndex++].C = center.Y;
                }
                else
                {
                    vertices[vertexIndex].B = outline[segment].X;
                    vertices[vertexIndex++].C = outline[segment].Y;
                    vertices[vertexIndex].B = outline[segment + 1].X;
                    vertices[vertexIndex++].C = outline[segment + 1].Y;
                    vertices[vertexIndex].B = center.X;
                    vertices[vertexIndex++].C = center.Y;
                }
            }
            A.U shape;
            shape = new A.U();
            shape.A = global::A.BC.G;
            if (vertexIndex != vertexCapacity)
            {
                Array.Resize<A.V>(ref vertices, vertexIndex);
            }
            shape.C = null;
            shape.B = null;
            if (B.m_rd.L == true)
            {
                shape.C = vertices;
            }
            else
            {
                shape.B = global::A.TH.H(vertices);
            }
            fillShape = shape;
            if (m_bBorderVisible == true)
            {
                // The border repeats point 0 at the end to close the loop.
                int pointCount = segmentCount + 1;
                PointFloat[] points = new PointFloat[pointCount];
                int pointIndex = 0;
                for (int segment = 0; segment < segmentCount; segment++)
                {
                    points[pointIndex].X = outline[segment].X;
                    points[pointIndex++].Y = outline[segment].Y;
                }
                points[pointIndex].X = outline[0].X;
                points[pointIndex++].Y = outline[0].Y;
                borderShape = B.m_rd.BG(points, false, m_lineStyleBorder, true, false);
                UpdateBoundingRect(points);
            }
        }
        /// <summary>
        /// Triangle with its base on the top side (corners 0 and 1) and its apex at the middle of
        /// the bottom side. It is one fill triangle with a four-point closed border.
        /// </summary>
        internal void WSB(SharpDX.Matrix transform, PointFloat center, SharpDX.Vector2[] corners, PointFloat target, SizeFloat size, out A.U fillShape, out A.U borderShape)
        {
            fillShape = null;
            borderShape = null;
            PointFloat[] triangle = new PointFloat[3];
            triangle[0].X = corners[0].X;
            triangle[0].Y = corners[0].Y;
            triangle[1].X = corners[1].X;
            triangle[1].Y = corners[1].Y;
            // The apex is the midpoint of corners 2 and 3, so after rotation it stays the midpoint
            // of the transformed bottom side.
            triangle[2].X = (corners[2].X + corners[3].X) / 2;
            triangle[2].Y = (corners[2].Y + corners[3].Y) / 2;
            int vertexCount = 3;
            A.V[] vertices = new A.V[vertexCount];
            for (int index = 0; index < vertexCount; index++)
            {
                vertices[index].F = m_ciStencilColor;
            }
            vertices[0].B = triangle[0].X;
            vertices[0].C = triangle[0].Y;
            vertices[1].B = triangle[1].X;
            vertices[1].C = triangle[1].Y;
            vertices[2].B = triangle[2].X;
            vertices[2].C = triangle[2].Y;
            A.U shape;
            shape = new A.U();
            shape.A = global::A.BC.G;
            shape.C = null;
            shape.B = null;
            if (B.m_rd.L == true)
            {
                shape.C = vertices;
            }
            else
            {
                shape.B = global::A.TH.H(vertices);
            }
            fillShape = shape;
            if (m_bBorderVisible == true)
            {
                int pointCount = 4;
                PointFloat[] points = new PointFloat[pointCount];
                int pointIndex = 0;
                for (int index = 0; index < 3; index++)
                {
                    points[pointIndex].X = triangle[index].X;
                    points[pointIndex++].Y = triangle[index].Y;
                }
                points[pointIndex].X = triangle[0].X;
                points[pointIndex++].Y = triangle[0].Y;
                borderShape = B.m_rd.BG(points, false, m_lineStyleBorder, true, false);
                UpdateBoundingRect(points);
            }
        }
        /// <summary>
        /// Builds the rounded rectangle for the three rounded styles: quarter arcs at the corners,
        /// a fan of triangles per arc, six triangles for the body, an optional pointer for
        /// RoundedCallout, a closed border, and an outline in m_lineStyleOutline along the same
        /// points. A pointer over a corner arc replaces that arc; a pointer over a straight side is
        /// added on the side's middle half.
        /// </summary>
        internal void XSB(SharpDX.Matrix transform, PointFloat center, PointFloat target, SizeFloat size, out A.U fillShape, out A.U borderShape, out A.U outlineShape)
        {
            fillShape = null;
            borderShape = null;
            outlineShape = null;
            // The radius is cut to half the width, then to half the height: a 100x12 box with
            // radius 10 ends at 6.
            float radius = m_iCornerRoundRadius;
            if (size.Width < 2 * radius)
            {
                radius = size.Width / 2;
            }
            if (size.Height < 2 * radius)
            {
                radius = size.Height / 2;
            }
            // The resolution comes from the radius and is then raised to the next multiple of 4 so
            // each corner gets an equal share; a count already divisible by 4 still gains 4.
            // Radius 10 gives 4 + 2*4 = 12, then 16, so 4 steps per corner.
            int segmentCount = 4 + 2 * (int)Math.Sqrt(2 * radius);
            segmentCount = segmentCount + 4 - (segmentCount % 4);
            // Radii of 4 or less always use 8 segments, two steps per corner.
            if (radius <= 4)
            {
                segmentCount = 8;
            }
            int quarterCount = segmentCount / 4;
            SharpDX.Vector2 radiusVector = new SharpDX.Vector2(radius, 0);
            SharpDX.Matrix rotation = SharpDX.Matrix.Identity;
            // Room for the full circle plus spare slots; the mirror loop below writes up to index
            // segmentCount, which must stay inside the array.
            SharpDX.Vector2[] circle = new SharpDX.Vector2[segmentCount + 4];
            int circleIndex = 0;
            circle[0].X = radius;
            circle[0].Y = 0;
            // The first quadrant runs from angle 0 up to the step before 90 degrees; index
            // quarterCount is then set exactly to (0, radius).
            for (int step = 1; step < quarterCount; step++)
            {
                rotation = SharpDX.Matrix.RotationZ((step) * 2.0f * 3.1415927f / segmentCount);
                circleIndex++;
                circle[circleIndex] = SharpDX.Vector2.TransformCoordinate(radiusVector, rotation);
            }
            circleIndex++;
            circle[circleIndex].X = 0;
            circle[circleIndex].Y = radius;
            circleIndex++;
            int cornerPointCount = quarterCount + 1;
            // The other quadrants mirror the first. The second negates X of the first read
            // backwards, the third negates both coordinates, and the fourth negates Y read
            // backwards. Indexes 0 to 4 * quarterCount then run once around the circle, ending at
            // (radius, 0).
            for (int step = 1; step <= quarterCount; step++)
            {
                circle[circleIndex].X = -circle[quarterCount - step].X;
                circle[circleIndex].Y = circle[quarterCount - step].Y;
                circle[circleIndex + quarterCount].X = -circle[step].X;
                circle[circleIndex + quarterCount].Y = -circle[step].Y;
                circle[circleIndex + quarterCount * 2].X = circle[quarterCount - step].X;
                circle[circleIndex + quarterCount * 2].Y = -circle[quarterCount - step].Y;
                circleIndex++;
            }
            // Each arc takes quarterCount + 1 consecutive points. With y pointing down, angles 0
            // to 90 curve toward the bottom-right, so that arc goes to the bottom-right corner,
            // and the others follow around the circle. The top-right arc ends on point 0, which is
            // written separately.
            SharpDX.Vector2[] arcBottomRight = new SharpDX.Vector2[cornerPointCount];
            Array.Copy(circle, 0, arcBottomRight, 0, cornerPointCount);
            SharpDX.Vector2[] arcBottomLeft = new SharpDX.Vector2[cornerPointCount];
            Array.Copy(circle, quarterCount, arcBottomLeft, 0, cornerPointCount);
            SharpDX.Vector2[] arcTopLeft = new SharpDX.Vector2[cornerPointCount];
            Array.Copy(circle, 2 * quarterCount, arcTopLeft, 0, cornerPointCount);
            SharpDX.Vector2[] arcTopRight = new SharpDX.Vector2[cornerPointCount];
            Array.Copy(circle, 3 * quarterCount, arcTopRight, 0, cornerPointCount - 1);
            arcTopRight[quarterCount] = circle[0];
            // The translation of this local copy of the transform is truncated to whole pixels
            // before the arcs are placed.
            transform.TranslationVector = new SharpDX.Vector3((int)transform.TranslationVector.X, (int)transform.TranslationVector.Y, transform.TranslationVector.Z);
            SharpDX.Matrix cornerTransform = SharpDX.Matrix.Translation(radius, radius, 0) * transform;
            arcTopLeft = SharpDX.Vector2.TransformCoordinate(arcTopLeft, ref cornerTransform);
            cornerTransform = SharpDX.Matrix.Translation(radius, size.Height - radius, 0) * transform;
            arcBottomLeft = SharpDX.Vector2.TransformCoordinate(arcBottomLeft, ref cornerTransform);
            cornerTransform = SharpDX.Matrix.Translation(size.Width - radius, size.Height - radius, 0) * transform;
            arcBottomRight = SharpDX.Vector2.TransformCoordinate(arcBottomRight, ref cornerTransform);
            cornerTransform = SharpDX.Matrix.Translation(size.Width - radius, radius, 0) * transform;
            arcTopRight = SharpDX.Vector2.TransformCoordinate(arcTopRight, ref cornerTransform);
            // The straight-side ends are taken from the arc ends, which are already transformed.
            // The left side runs from the top-left arc's first point to the bottom-left arc's
            // last, the right side from the top-right arc's last point to the bottom-right arc's
            // first, and the top and bottom sides likewise.
            SharpDX.Vector2 leftEdgeTop = new SharpDX.Vector2(arcTopLeft[0].X, arcTopLeft[0].Y);
            SharpDX.Vector2 leftEdgeBottom = new SharpDX.Vector2(arcBottomLeft[quarterCount].X, arcBottomLeft[quarterCount].Y);
            SharpDX.Vector2 rightEdgeTop = new SharpDX.Vector2(arcTopRight[quarterCount].X, arcTopRight[quarterCount].Y);
            SharpDX.Vector2 rightEdgeBottom = new SharpDX.Vector2(arcBottomRight[0].X, arcBottomRight[0].Y);
            // M41 and M42 are the translation of the transform; rounding them here affects only
            // the four arc centers computed next.
            transform.M41 = MathRoutines.RoundToInt(transform.M41);
            transform.M42 = MathRoutines.RoundToInt(transform.M42);
            SharpDX.Vector2 topEdgeLeft = new SharpDX.Vector2(arcTopLeft[quarterCount].X, arcTopLeft[quarterCount].Y);
            SharpDX.Vector2 topLeftCenter = new SharpDX.Vector2(radius, radius);
            topLeftCenter = SharpDX.Vector2.TransformCoordinate(topLeftCenter, transform);       
            SharpDX.Vector2 topEdgeRight = new SharpDX.Vector2(arcTopRight[0].X, arcTopRight[0].Y);
            SharpDX.Vector2 topRightCenter = new SharpDX.Vector2(size.Width - radius, radius);
            topRightCenter = SharpDX.Vector2.TransformCoordinate(topRightCenter, transform);      
            SharpDX.Vector2 bottomLeftCenter = new SharpDX.Vector2(radius, size.Height - radius);
            bottomLeftCenter = SharpDX.Vector2.TransformCoordinate(bottomLeftCenter, transform);        
            SharpDX.Vector2 bottomEdgeLeft = new SharpDX.Vector2(arcBottomLeft[0].X, arcBottomLeft[0].Y);
            SharpDX.Vector2 bottomRightCenter = new SharpDX.Vector2(size.Width - radius, size.Height - radius);
            bottomRightCenter = SharpDX.Vector2.TransformCoordinate(bottomRightCenter, transform);
            SharpDX.Vector2 bottomEdgeRight = new SharpDX.Vector2(arcBottomRight[quarterCount].X, arcBottomRight[quarterCount].Y);
            PointFloat tipStart = new PointFloat();
            PointFloat tipEnd = new PointFloat();
            bool onTopEdge = false;
            bool onBottomEdge = false;
            bool onLeftEdge = false;
            bool onRightEdge = false;
            bool onTopLeft = false;
            bool onTopRight = false;
            bool onBottomLeft = false;
            bool onBottomRight = false;
            // RoundedCallout looks for the pointer position with ChartTools.J, testing the
            // straight sides top, bottom, left and right, then the arcs top-left, bottom-left,
            // top-right and bottom-right. The first true result wins. For an arc, the pointer base
            // spans the arc's two ends.
            if (m_style == AnnotationStyle.RoundedCallout)
            {
                bool found = false;
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(topEdgeLeft.X, topEdgeLeft.Y);
                    edge[1] = new PointFloat(topEdgeRight.X, topEdgeRight.Y);
                    if (ChartTools.J(center, target, edge))
                    {
                        tipStart = edge[0];
                        tipEnd = edge[1];
                        found = true;
                        onTopEdge = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(bottomEdgeLeft.X, bottomEdgeLeft.Y);
                    edge[1] = new PointFloat(bottomEdgeRight.X, bottomEdgeRight.Y);
                    if (ChartTools.J(center, target, edge))
                    {
                        tipStart = edge[0];
                        tipEnd = edge[1];
                        found = true;
                        onBottomEdge = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(leftEdgeTop.X, leftEdgeTop.Y);
                    edge[1] = new PointFloat(leftEdgeBottom.X, leftEdgeBottom.Y);
                    if (ChartTools.J(center, target, edge))
                    {
                        tipStart = edge[0];
                        tipEnd = edge[1];
                        found = true;
                        onLeftEdge = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(rightEdgeTop.X, rightEdgeTop.Y);
                    edge[1] = new PointFloat(rightEdgeBottom.X, rightEdgeBottom.Y);
                    if (ChartTools.J(center, target, edge))
                    {
                        tipStart = edge[0];
                        tipEnd = edge[1];
                        found = true;
                        onRightEdge = true;
                    }
                }
                // Arcs are passed as PointFloat arrays that TH.G makes from the transformed arc
                // points.
                if (found == false)
                {
                    PointFloat[] arc = global::A.TH.G(arcTopLeft);
                    if (ChartTools.J(center, target, arc))
                    {
                        tipStart = arc[0];
                        tipEnd = arc[cornerPointCount - 1];
                        found = true;
                        onTopLeft = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] arc = global::A.TH.G(arcBottomLeft);
                    if (ChartTools.J(center, target, arc))
                    {
                        tipStart = arc[0];
                        tipEnd = arc[cornerPointCount - 1];
                        found = true;
                        onBottomLeft = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] arc = global::A.TH.G(arcTopRight);
                    if (ChartTools.J(center, target, arc))
                    {
                        tipStart = arc[0];
                        tipEnd = arc[cornerPointCount - 1];
                        found = true;
                        onTopRight = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] arc = global::A.TH.G(arcBottomRight);
                    if (ChartTools.J(center, target, arc))
                    {
                        tipStart = arc[0];
                        tipEnd = arc[cornerPointCount - 1];
                        found = true;
                        onBottomRight = true;
                    }
                }
            }
            // Only a straight side narrows the base to a middle quarter, as in USB; a corner arc
            // keeps its full chord.
            if (onBottomEdge || onLeftEdge || onTopEdge || onRightEdge)
            {
                PointFloat quarter = ChartTools.SolvePointBetweenPoints(tipStart, tipEnd, 0.25f);
                PointFloat mid = ChartTools.SolvePointBetweenPoints(tipStart, tipEnd, 0.5f);
                PointFloat threeQuarter = ChartTools.SolvePointBetweenPoints(tipStart, tipEnd, 0.75f);
                float distQuarter = (target.X - quarter.X) * (target.X - quarter.X) + (target.Y - quarter.Y) * (target.Y - quarter.Y);
                float distThreeQuarter = (target.X - threeQuarter.X) * (target.X - threeQuarter.X) + (target.Y - threeQuarter.Y) * (target.Y - threeQuarter.Y);
                if (distQuarter < distThreeQuarter)
                {
                    tipStart = quarter;
                    tipEnd = mid;
                }
                else
                {
                    tipStart = mid;
                    tipEnd = threeQuarter;
                }
            }
            // Capacity in triangles: four arc fans of quarterCount each (segmentCount in total)
            // plus six body triangles. A corner pointer replaces one fan with two triangles, and a
            // side pointer adds one. segmentCount is a multiple of 4, so three quarters of it is
            // exact: 16 segments with a corner pointer give 12 + 2 + 6 = 20.
            int triangleCount = segmentCount + 6;
            if (onBottomLeft || onBottomRight || onTopLeft || onTopRight)
            {
                triangleCount = segmentCount * 3 / 4 + 2 + 6;
            }
            else if (
                onBottomEdge || onLeftEdge || onTopEdge || onRightEdge)
            {
                triangleCount = segmentCount + 6 + 1;
            }
            A.V[] vertices = null;
            int vertexCapacity = triangleCount * 3;
            vertices = new A.V[vertexCapacity];
            for (int index = 0; index < vertexCapacity; index++)
            {
                vertices[index].F = m_ciStencilColor;
            }
            int vertexIndex = 0;
            // Corner with the pointer: the chord with the arc center closes the gap the missing
            // fan leaves, and the chord with the target forms the pointer.
            if (onTopLeft == true)
            {
                vertices[vertexIndex].B = tipStart.X;
                vertices[vertexIndex++].C = tipStart.Y;
                vertices[vertexIndex].B = tipEnd.X;
                vertices[vertexIndex++].C = tipEnd.Y;
                vertices[vertexIndex].B = topLeftCenter.X;
                vertices[vertexIndex++].C = topLeftCenter.Y;
                vertices[vertexIndex].B = tipStart.X;
                vertices[vertexIndex++].C = tipStart.Y;
                vertices[vertexIndex].B = target.X;
                vertices[vertexIndex++].C = target.Y;
                vertices[vertexIndex].B = tipEnd.X;
                vertices[vertexIndex++].C = tipEnd.Y;
            }
            else
            {
                // Fan for this arc: one triangle per step, between consecutive arc points and the
                // arc center.
                for (int step = 0; step < quarterCount; step++)
                {
                    vertices[vertexIndex].B = arcTopLeft[step].X;
                    vertices[vertexIndex++].C = arcTopLeft[step].Y;
                    vertices[vertexIndex].B = arcTopLeft[step + 1].X;
                    vertices[vertexIndex++].C = arcTopLeft[step + 1].Y;
                    vertices[vertexIndex].B = topLeftCenter.X;
                    vertices[vertexIndex++].C = topLeftCenter.Y;
                }
            }
            if (onBottomLeft == true)
            {
                vertices[vertexIndex].B = tipStart.X;
                vertices[vertexIndex++].C = tipStart.Y;
                vertices[vertexIndex].B = tipEnd.X;
                vertices[vertexIndex++].C = tipEnd.Y;
                vertices[vertexIndex].B = bottomLeftCenter.X;
                vertices[vertexIndex++].C = bottomLeftCenter.Y;
                vertices[vertexIndex].B = tipStart.X;
                vertices[vertexIndex++].C = tipStart.Y;
                vertices[vertexIndex].B = target.X;
                vertices[vertexIndex++].C = target.Y;
                vertices[vertexIndex].B = tipEnd.X;
                vertices[vertexIndex++].C = tipEnd.Y;
            }
            else
            {
                for (int step = 0; step < quarterCount; step++)
                {
                    vertices[vertexIndex].B = arcBottomLeft[step].X;
                    vertices[vertexIndex++].C = arcBottomLeft[step].Y;
                    vertices[vertexIndex].B = arcBottomLeft[step + 1].X;
                    vertices[vertexIndex++].C = arcBottomLeft[step + 1].Y;
                    vertices[vertexIndex].B = bottomLeftCenter.X;
                    vertices[vertexIndex++].C = bottomLeftCenter.Y;
                }
            }
            if (onBottomRight == true)
            {
                vertices[vertexIndex].B = tipStart.X;
                vertices[vertexIndex++].C = tipStart.Y;
                vertices[vertexIndex].B = tipEnd.X;
                vertices[vertexIndex++].C = tipEnd.Y;
                vertices[vertexIndex].B = bottomRightCenter.X;
                vertices[vertexIndex++].C = bottomRightCenter.Y;
                vertices[vertexIndex].B = tipStart.X;
                vertices[vertexIndex++].C = tipStart.Y;
                vertices[vertexIndex].B = target.X;
                vertices[vertexIndex++].C = target.Y;
                vertices[vertexIndex].B = tipEnd.X;
                vertices[vertexIndex++].C = tipEnd.Y;
            }
            else
            {
                for (int step = 0; step < quarterCount; step++)
                {
                    vertices[vertexIndex].B = arcBottomRight[step].X;
                    vertices[vertexIndex++].C = arcBottomRight[step].Y;
                    vertices[vertexIndex].B = arcBottomRight[step + 1].X;
                    vertices[vertexIndex++].C = arcBottomRight[step + 1].Y;
                    vertices[vertexIndex].B = bottomRightCenter.X;
                    vertices[vertexIndex++].C = bottomRightCenter.Y;
                }
            }
            if (onTopRight == true)
            {
                vertices[vertexIndex].B = tipStart.X;
                vertices[vertexIndex++].C = tipStart.Y;
                vertices[vertexIndex].B = tipEnd.X;
                vertices[vertexIndex++].C = tipEnd.Y;
                vertices[vertexIndex].B = topRightCenter.X;
                vertices[vertexIndex++].C = topRightCenter.Y;
                vertices[vertexIndex].B = tipStart.X;
                vertices[vertexIndex++].C = tipStart.Y;
                vertices[vertexIndex].B = target.X;
                vertices[vertexIndex++].C = target.Y;
                vertices[vertexIndex].B = tipEnd.X;
                vertices[vertexIndex++].C = tipEnd.Y;
            }
            else
            {
                for (int step = 0; step < quarterCount; step++)
                {
                    vertices[vertexIndex].B = arcTopRight[step].X;
                    vertices[vertexIndex++].C = arcTopRight[step].Y;
                    vertices[vertexIndex].B = arcTopRight[step + 1].X;
                    vertices[vertexIndex++].C = arcTopRight[step + 1].Y;
                    vertices[vertexIndex].B = topRightCenter.X;
                    vertices[vertexIndex++].C = topRightCenter.Y;
                }
            }
            // Six body triangles span the area between the arcs using the straight-side end
            // points: a band along the top side, a band along the bottom side, and the rectangle
            // between the left and right sides.
            vertices[vertexIndex].B = topEdgeLeft.X;
            vertices[vertexIndex++].C = topEdgeLeft.Y;
            vertices[vertexIndex].B = rightEdgeTop.X;
            vertices[vertexIndex++].C = rightEdgeTop.Y;
            vertices[vertexIndex].B = leftEdgeTop.X;
            vertices[vertexIndex++].C = leftEdgeTop.Y;
            vertices[vertexIndex].B = topEdgeLeft.X;
            vertices[vertexIndex++].C = topEdgeLeft.Y;
            vertices[vertexIndex].B = topEdgeRight.X;
            vertices[vertexIndex++].C = topEdgeRight.Y;
            vertices[vertexIndex].B = rightEdgeTop.X;
            vertices[vertexIndex++].C = rightEdgeTop.Y;
            vertices[vertexIndex].B = leftEdgeBottom.X;
            vertices[vertexIndex++].C = leftEdgeBottom.Y;
            vertices[vertexIndex].B = bottomEdgeRight.X;
            vertices[vertexIndex++].C = bottomEdgeRight.Y;
            vertices[vertexIndex].B = bottomEdgeLeft.X;
            vertices[vertexIndex++].C = bottomEdgeLeft.Y;
            vertices[vertexIndex].B = leftEdgeBottom.X;
            vertices[vertexIndex++].C = leftEdgeBottom.Y;
            vertices[vertexIndex].B = rightEdgeBottom.X;
            vertices[vertexIndex++].C = rightEdgeBottom.Y;
            vertices[vertexIndex].B = bottomEdgeRight.X;
            vertices[vertexIndex++].C = bottomEdgeRight.Y;
            vertices[vertexIndex].B = leftEdgeTop.X;
            vertices[vertexIndex++].C = leftEdgeTop.Y;
            vertices[vertexIndex].B = rightEdgeBottom.X;
            vertices[vertexIndex++].C = rightEdgeBottom.Y;
            vertices[vertexIndex].B = leftEdgeBottom.X;
            vertices[vertexIndex++].C = leftEdgeBottom.Y;
            vertices[vertexIndex].B = leftEdgeTop.X;
            vertices[vertexIndex++].C = leftEdgeTop.Y;
            vertices[vertexIndex].B = rightEdgeTop.X;
            vertices[vertexIndex++].C = rightEdgeTop.Y;
            vertices[vertexIndex].B = rightEdgeBottom.X;
            vertices[vertexIndex++].C = rightEdgeBottom.Y;
            // Pointer on a straight side, using the same vertex orders as the square callout in
            // USB.
            if (onTopEdge == true)
            {
                vertices[vertexIndex].B = tipStart.X;
                vertices[vertexIndex++].C = tipStart.Y;
                vertices[vertexIndex].B = target.X;
                vertices[vertexIndex++].C = target.Y;
                vertices[vertexIndex].B = tipEnd.X;
                vertices[vertexIndex++].C = tipEnd.Y;
            }
            else if (onLeftEdge == true)
            {
                vertices[vertexIndex].B = tipStart.X;
                vertices[vertexIndex++].C = tipStart.Y;
                vertices[vertexIndex].B = tipEnd.X;
                vertices[vertexIndex++].C = tipEnd.Y;
                vertices[vertexIndex].B = target.X;
                vertices[vertexIndex++].C = target.Y;
            }
            else if (onBottomEdge == true)
            {
                vertices[vertexIndex].B = tipStart.X;
                vertices[vertexIndex++].C = tipStart.Y;
                vertices[vertexIndex].B = tipEnd.X;
                vertices[vertexIndex++].C = tipEnd.Y;
                vertices[vertexIndex].B = target.X;
                vertices[vertexIndex++].C = target.Y;
            }
            else if (onRightEdge == true)
            {
                vertices[vertexIndex].B = tipStart.X;
                vertices[vertexIndex++].C = tipStart.Y;
                vertices[vertexIndex].B = target.X;
                vertices[vertexIndex++].C = target.Y;
                vertices[vertexIndex].B = tipEnd.X;
                vertices[vertexIndex++].C = tipEnd.Y;
            }
            A.U shape;
            shape = new A.U();
            shape.A = global::A.BC.G;
            if (vertexIndex != vertexCapacity)
            {
                Array.Resize<A.V>(ref vertices, vertexIndex);
            }
            shape.C = null;
            shape.B = null;
            if (B.m_rd.L == true)
            {
                shape.C = vertices;
            }
            else
            {
                shape.B = global::A.TH.H(vertices);
            }
            fillShape = shape;
            // Border length: four arcs of quarterCount + 1 points plus the closing repeat, which
            // is 4q + 5. A corner pointer swaps one arc for three points, and a side pointer adds
            // three. With quarterCount 4 that gives 21, 19 or 24.
            int pointCount = 8 + 4 * (quarterCount - 1) + 1;
            if (onBottomLeft || onBottomRight || onTopLeft || onTopRight)
            {
                pointCount = 3 * (quarterCount + 1) + 3 + 1;
            }
            else if (onBottomEdge || onLeftEdge || onTopEdge || onRightEdge)
            {
                pointCount = 4 * (quarterCount + 1) + 3 + 1;
            }
            PointFloat[] points = new PointFloat[pointCount];
            int pointIndex = 0;
            // The border walks clockwise on screen: top-left arc, top side, top-right arc, right
            // side, bottom-right arc, bottom side, bottom-left arc, left side. Bottom and left are
            // walked against the direction of their start and end points, so they insert end,
            // target, start.
            if (onTopLeft == true)
            {
                points[pointIndex++] = tipStart;
                points[pointIndex++] = target;
                points[pointIndex++] = tipEnd;
            }
            else
            {
                for (int index = 0; index < cornerPointCount; index++)
                {
                    points[pointIndex].X = arcTopLeft[index].X;
                    points[pointIndex++].Y = arcTopLeft[index].Y;
                }
            }
            if (onTopEdge)
            {
                points[pointIndex++] = tipStart;
                points[pointIndex++] = target;
                points[pointIndex++] = tipEnd;
            }
            if (onTopRight)
            {
                points[pointIndex++] = tipStart;
                points[pointIndex++] = target;
                points[pointIndex++] = tipEnd;
            }
            else
            {
                for (int index = 0; index < cornerPointCount; index++)
                {
                    points[pointIndex].X = arcTopRight[index].X;
                    points[pointIndex++].Y = arcTopRight[index].Y;
                }
            }
            if (onRightEdge == true)
            {
                points[pointIndex++] = tipStart;
                points[pointIndex++] = target;
                points[pointIndex++] = tipEnd;
            }
            if (onBottomRight == true)
            {
                points[pointIndex++] = tipStart;
                points[pointIndex++] = target;
                points[pointIndex++] = tipEnd;
            }
            else
            {
                for (int index = 0; index < cornerPointCount; index++)
                {
                    points[pointIndex].X = arcBottomRight[index].X;
                    points[pointIndex++].Y = arcBottomRight[index].Y;
                }
            }
            if (onBottomEdge == true)
            {
                points[pointIndex++] = tipEnd;
                points[pointIndex++] = target;
                points[pointIndex++] = tipStart;
            }
            if (onBottomLeft == true)
            {
                points[pointIndex++] = tipStart;
                points[pointIndex++] = target;
                points[pointIndex++] = tipEnd;
            }
            else
            {
                for (int index = 0; index < cornerPointCount; index++)
                {
                    points[pointIndex].X = arcBottomLeft[index].X;
                    points[pointIndex++].Y = arcBottomLeft[index].Y;
                }
            }
            if (onLeftEdge == true)
            {
                points[pointIndex++] = tipEnd;
                points[pointIndex++] = target;
                points[pointIndex++] = tipStart;
            }
            // Close the loop by repeating the first point.
            points[pointIndex].X = points[0].X;
            points[pointIndex++].Y = points[0].Y;
            // The border depends on BorderVisible, but the outline below is built from the same
            // points every time.
            if (m_bBorderVisible == true)
            {
                borderShape = B.m_rd.BG(points, false, m_lineStyleBorder, true, false);
                UpdateBoundingRect(points);
            }
            // The outline style is NonSerialized and is recreated here when it is missing.
            if (m_lineStyleOutline == null)
            {
                InitOutlineLineStyle();
            }
            outlineShape = B.m_rd.BG(points, false, m_lineStyleOutline, true, false);
        }
        /// <summary>
        /// Axis-aligned bounds of the border points, grown by one border width on each side, stored
        /// in HD. Points spanning (10,20) to (110,70) with width 2 give (8,18,104,54).
        /// </summary>
        private void UpdateBoundingRect(PointFloat[] points)
        {
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            int count = points.Length;
            for (int index = 0; index < count; index++)
            {
                if (points[index].X < minX)
                {
                    minX = points[index].X;
                }
                if (maxX < points[index].X)
                {
                    maxX = points[index].X;
                }
                if (points[index].Y < minY)
                {
                    minY = points[index].Y;
                }
                if (maxY < points[index].Y)
                {
                    maxY = points[index].Y;
                }
            }
            float lineWidth = m_lineStyleBorder.m_fWidth;
            HD = new RectangleF(minX - lineWidth, minY - lineWidth, maxX - minX + lineWidth * 2, maxY - minY + lineWidth * 2);
        }
        /// <summary>
        /// Builds the annotation through B.ER instead of the A.U path: arrow lists, the fill and
        /// border polygon set GC/FC, the shadow HC and the text placement. It writes the page-0
        /// fields ID, KD, DD, MD, OD, ZC and BD whatever pageIndex is, takes its size from HQB, and
        /// builds no nibs.
        /// </summary>
        internal void ZSB(double valueA, double valueB, int pageIndex)
        {
            // Clears the previous ZSB set and flags both pages before the B.ER check, so a missing
            // B.ER leaves nothing stale.
            DQB();
            if (B == null || B.ER == null)
            {
                return;
            }
            bool hasArrow = m_style == AnnotationStyle.RectangleArrow ||
                      m_style == AnnotationStyle.Arrow ||
                      m_style == AnnotationStyle.RoundedRectangleArrow ||
                      m_style == AnnotationStyle.EllipseArrow ||
                      m_style == AnnotationStyle.TriangleArrow;
            bool hasShape = m_style == AnnotationStyle.Default ||
                      m_style == AnnotationStyle.RectangleArrow ||
                      m_style == AnnotationStyle.Callout ||
                      m_style == AnnotationStyle.RoundedCallout ||
                      m_style == AnnotationStyle.RoundedRectangle ||
                      m_style == AnnotationStyle.RoundedRectangleArrow ||
                      m_style == AnnotationStyle.Ellipse ||
                      m_style == AnnotationStyle.EllipseArrow ||
                      m_style == AnnotationStyle.Triangle ||
                      m_style == AnnotationStyle.TriangleArrow;
            ID = EQB(valueA, valueB);
            KD = FQB(valueA, valueB);
            // HQB takes no values, unlike GQB in CRB; MD starts equal to it and grows only for
            // callouts.
            DD = HQB();
            MD = DD;
            OD.X = m_pnAnchor.m_fX;
            OD.Y = m_pnAnchor.m_fY;
            // The arrow runs from the location KD to the target ID, as in CRB; B.ER.ZB takes no BE
            // scale.
            if (hasArrow)
            {
                B.ER.ZB(new PointFloat[] 
                {
                    KD, ID
                }, m_lineStyleArrow, m_arrowStyleBegin, m_arrowStyleEnd, out CC, out DC, out EC);
            }
            SharpDX.Vector2 topLeft = new SharpDX.Vector2();
            topLeft.X = 0;
            topLeft.Y = 0;
            SharpDX.Vector2 topRight = new SharpDX.Vector2();
            topRight.X = DD.Width;
            topRight.Y = 0;
            SharpDX.Vector2 bottomLeft = new SharpDX.Vector2();
            bottomLeft.X = 0;
            bottomLeft.Y = DD.Height;
            SharpDX.Vector2 bottomRight = new SharpDX.Vector2();
            bottomRight.X = DD.Width;
            bottomRight.Y = DD.Height;
            SharpDX.Vector2 center = new SharpDX.Vector2();
            center.X = (topLeft.X + topRight.X) / 2;
            center.Y = (topLeft.Y + bottomLeft.Y) / 2;
            SharpDX.Matrix anchorTranslation = SharpDX.Matrix.Translation(-m_pnAnchor.m_fX * DD.Width, -m_pnAnchor.m_fY * DD.Height, 0);
            SharpDX.Matrix rotation = SharpDX.Matrix.Identity;
            if (m_dAngle != 0)
            {
                rotation = SharpDX.Matrix.RotationZ((float)(-MathRoutines.DegreesAsRadians(m_dAngle)));
            }
            SharpDX.Matrix locationTranslation = SharpDX.Matrix.Translation(KD.X, KD.Y, 0);
            SharpDX.Matrix transform = anchorTranslation * rotation * locationTranslation;
            SharpDX.Vector2[] corners = new SharpDX.Vector2[] 
            {
                topLeft, topRight, bottomLeft, bottomRight
            };
            corners = SharpDX.Vector2.TransformCoordinate(corners, ref transform);
            center = SharpDX.Vector2.TransformCoordinate(center, transform);
            PointFloat renderCenter = new PointFloat(center.X, center.Y);
            // The dispatch matches CRB's, with the Build*Polygons methods returning A.OC objects
            // in place of A.U ones; GC receives the fill and FC the border.
            if (hasShape)
            {
                if (m_style == AnnotationStyle.Default ||
                    m_style == AnnotationStyle.RectangleArrow ||
                    m_style == AnnotationStyle.Callout)
                {
                    BuildRectanglePolygons(transform, renderCenter, corners, out GC, out FC);
                }
                else if (m_style == AnnotationStyle.RoundedRectangle ||
                         m_style == AnnotationStyle.RoundedRectangleArrow ||
                         m_style == AnnotationStyle.RoundedCallout)
                {
                    BuildRoundedRectanglePolygons(transform, renderCenter, corners, out GC, out FC);
                }
                else if (m_style == AnnotationStyle.Ellipse ||
                         m_style == AnnotationStyle.EllipseArrow)
                {
                    BuildEllipsePolygons(transform, renderCenter, corners, out GC, out FC);
                }
                else if (m_style == AnnotationStyle.Triangle ||
                         m_style == AnnotationStyle.TriangleArrow)
                {
                    BuildTrianglePolygons(transform, renderCenter, corners, out GC, out FC);
                }
                // Same callout growth as in CRB, written into MD and OD.
                if (m_style == AnnotationStyle.RoundedCallout ||
                    m_style == AnnotationStyle.Callout)
                {
                    SharpDX.Vector2 toTarget = new SharpDX.Vector2();
                    toTarget.X = ID.X - center.X;
                    toTarget.Y = ID.Y - center.Y;
                    SharpDX.Vector2 rightMid = new SharpDX.Vector2();
                    rightMid.X = (corners[3].X + corners[1].X) / 2;
                    rightMid.Y = (corners[3].Y + corners[1].Y) / 2;
                    SharpDX.Vector2 toRight = new SharpDX.Vector2();
                    toRight.X = rightMid.X - center.X;
                    toRight.Y = rightMid.Y - center.Y;
                    float ratioX = global::A.TH.F(toTarget, toRight);
                    SharpDX.Vector2 topMid = new SharpDX.Vector2();
                    topMid.X = (corners[0].X + corners[1].X) / 2;
                    topMid.Y = (corners[0].Y + corners[1].Y) / 2;
                    SharpDX.Vector2 toTop = new SharpDX.Vector2();
                    toTop.X = topMid.X - center.X;
                    toTop.Y = topMid.Y - center.Y;
                    float ratioY = global::A.TH.F(toTarget, toTop);
                    float halfWidth = DD.Width / 2;
                    if (ratioX > 1)
                    {
                        MD.Width += ((ratioX - 1) * halfWidth);
                        if (MD.Width != 0)
                        {
                            OD.X = m_pnAnchor.m_fX * DD.Width / MD.Width;
                        }
                    }
                    else if (ratioX < -1)
                    {
                        float absRatioX = ratioX * -1;
                        MD.Width += ((absRatioX - 1) * halfWidth);
                        if (MD.Width != 0)
                        {
                            OD.X = 1 - ((1 - m_pnAnchor.m_fX) * DD.Width) / MD.Width;
                        }
                    }
                    float halfHeight = DD.Height / 2;
                    if (ratioY > 1)
                    {
                        MD.Height += ((ratioY - 1) * halfHeight);
                        if (MD.Height != 0)
                        {
                            OD.Y = 1 - ((1 - m_pnAnchor.m_fY) * DD.Height) / MD.Height;
                        }
                    }
                    else if (ratioY < -1)
                    {
                        float absRatioY = ratioY * -1;
                        MD.Height += ((absRatioY - 1) * halfHeight);
                        if (MD.Height != 0)
                        {
                            OD.Y = m_pnAnchor.m_fY * DD.Height / MD.Height;
                        }
                    }
                }
            }
            // Shadow polygon: GC.A's points shifted by the shadow offset and passed to B.ER.UB
            // with the stencil color. It is skipped when there is no fill or the fill has no
            // points.
            if (GC != null &&
                GC.A != null &&
                0 < GC.A.Count)
            {
                float offsetX = m_shadow.m_offset.m_iX;
                float offsetY = m_shadow.m_offset.m_iY;
                int count = GC.A.Count;
                PointFloat[] shadowPoints = new PointFloat[count];
                if (0 < count)
                {
                    PointF[] source = GC.A.ToArray();
                    for (int index = 0; index < count; index++)
                    {
                        shadowPoints[index].X = source[index].X + offsetX;
                        shadowPoints[index].Y = source[index].Y + offsetY;
                    }
                }
                HC = B.ER.UB(shadowPoints, Color.FromArgb(m_ciStencilColor), false);
            }
            // Text is placed from the ungrown size, as in CRB.
            global::A.TH.C(DD, KD, new PointFloat(m_pnAnchor.m_fX, m_pnAnchor.m_fY), m_textStyle.m_enumHorizAlign, m_textStyle.m_enumVertAlign, m_dAngle, m_iAutoSizePadding, out ZC, out BD);
            JC[pageIndex] = true;
        }
        /// <summary>
        /// Same rectangle and callout geometry as USB, producing A.OC objects instead: the fill
        /// triangles go to B.ER.UB with the stencil color and the border points to B.ER.IB. The
        /// target is read from ID, and HD is not updated here.
        /// </summary>
        private void BuildRectanglePolygons(SharpDX.Matrix transform, PointFloat center, SharpDX.Vector2[] corners, out A.OC fillShape, out A.OC borderShape)
        {
            fillShape = null;
            borderShape = null;
            PointFloat edgeStart = new PointFloat();
            PointFloat edgeEnd = new PointFloat();
            bool onTop = false;
            bool onBottom = false;
            bool onRight = false;
            bool onLeft = false;
            bool found = false;
            if (m_style == AnnotationStyle.Callout)
            {
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(corners[0].X, corners[0].Y);
                    edge[1] = new PointFloat(corners[1].X, corners[1].Y);
                    if (ChartTools.J(center, ID, edge))
                    {
                        edgeStart = edge[0];
                        edgeEnd = edge[1];
                        found = true;
                        onTop = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(corners[2].X, corners[2].Y);
                    edge[1] = new PointFloat(corners[3].X, corners[3].Y);
                    if (ChartTools.J(center, ID, edge))
                    {
                        edgeStart = edge[0];
                        edgeEnd = edge[1];
                        found = true;
                        onBottom = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(corners[0].X, corners[0].Y);
                    edge[1] = new PointFloat(corners[2].X, corners[2].Y);
                    if (ChartTools.J(center, ID, edge))
                    {
                        edgeStart = edge[0];
                        edgeEnd = edge[1];
                        found = true;
                        onLeft = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(corners[1].X, corners[1].Y);
                    edge[1] = new PointFloat(corners[3].X, corners[3].Y);
                    if (ChartTools.J(center, ID, edge))
                    {
                        edgeStart = edge[0];
                        edgeEnd = edge[1];
                        found = true;
                        onRight = true;
                    }
                }
                if (onBottom || onLeft || onTop || onRight)
                {
                    PointFloat quarter = ChartTools.SolvePointBetweenPoints(edgeStart, edgeEnd, 0.25f);
                    PointFloat mid = ChartTools.SolvePointBetweenPoints(edgeStart, edgeEnd, 0.5f);
                    PointFloat threeQuarter = ChartTools.SolvePointBetweenPoints(edgeStart, edgeEnd, 0.75f);
                    float distQuarter = (ID.X - quarter.X) * (ID.X - quarter.X) + (ID.Y - quarter.Y) * (ID.Y - quarter.Y);
                    float distThreeQuarter = (ID.X - threeQuarter.X) * (ID.X - threeQuarter.X) + (ID.Y - threeQuarter.Y) * (ID.Y - threeQuarter.Y);
                    if (distQuarter < distThreeQuarter)
                    {
                        edgeStart = quarter;
                        edgeEnd = mid;
                    }
                    else
                    {
                        edgeStart = mid;
                        edgeEnd = threeQuarter;
                    }
                }
            }
            int vertexCount;
            vertexCount = 6;
            if (m_style == AnnotationStyle.Callout)
            {
                if (found == true)
                {
                    vertexCount += 3;
                }
            }
            // Vertex order matches USB: two box triangles, then the pointer with the same per-side
            // winding.
            PointFloat[] vertices = new PointFloat[vertexCount];
            int vertexIndex = 0;
            vertices[vertexIndex].X = corners[0].X;
            vertices[vertexIndex++].Y = corners[0].Y;
            vertices[vertexIndex].X = corners[3].X;
            vertices[vertexIndex++].Y = corners[3].Y;
            vertices[vertexIndex].X = corners[2].X;
            vertices[vertexIndex++].Y = corners[2].Y;
            vertices[vertexIndex].X = corners[0].X;
            vertices[vertexIndex++].Y = corners[0].Y;
            vertices[vertexIndex].X = corners[1].X;
            vertices[vertexIndex++].Y = corners[1].Y;
            vertices[vertexIndex].X = corners[3].X;
            vertices[vertexIndex++].Y = corners[3].Y;
            if (onBottom || onLeft)
            {
                vertices[vertexIndex].X = edgeStart.X;
                vertices[vertexIndex++].Y = edgeStart.Y;
                vertices[vertexIndex].X = edgeEnd.X;
                vertices[vertexIndex++].Y = edgeEnd.Y;
                vertices[vertexIndex].X = ID.X;
                vertices[vertexIndex++].Y = ID.Y;
            }
            else if (onTop || onRight)
            {
                vertices[vertexIndex].X = edgeStart.X;
                vertices[vertexIndex++].Y = edgeStart.Y;
                vertices[vertexIndex].X = ID.X;
                vertices[vertexIndex++].Y = ID.Y;
                vertices[vertexIndex].X = edgeEnd.X;
                vertices[vertexIndex++].Y = edgeEnd.Y;
            }
            fillShape = B.ER.UB(vertices, Color.FromArgb(m_ciStencilColor), false);
            if (m_bBorderVisible == true)
            {
                int pointCount = 5;
                if (m_style == AnnotationStyle.Callout)
                {
                    if (found == true)
                    {
                        pointCount += 3;
                    }
                }
                PointFloat[] points = new PointFloat[pointCount];
                int pointIndex = 0;
                points[pointIndex].X = corners[0].X;
                points[pointIndex++].Y = corners[0].Y;
                if (onTop == true)
                {
                    points[pointIndex++] = edgeStart;
                    points[pointIndex++] = ID;
                    points[pointIndex++] = edgeEnd;
                }
                points[pointIndex].X = corners[1].X;
                points[pointIndex++].Y = corners[1].Y;
                if (onRight == true)
                {
                    points[pointIndex++] = edgeStart;
                    points[pointIndex++] = ID;
                    points[pointIndex++] = edgeEnd;
                }
                points[pointIndex].X = corners[3].X;
                points[pointIndex++].Y = corners[3].Y;
                if (onBottom == true)
                {
                    points[pointIndex++] = edgeEnd;
                    points[pointIndex++] = ID;
                    points[pointIndex++] = edgeStart;
                }
                points[pointIndex].X = corners[2].X;
                points[pointIndex++].Y = corners[2].Y;
                if (onLeft == true)
                {
                    points[pointIndex++] = edgeEnd;
                    points[pointIndex++] = ID;
                    points[pointIndex++] = edgeStart;
                }
                points[pointIndex].X = corners[0].X;
                points[pointIndex++].Y = corners[0].Y;
                borderShape = B.ER.IB(points, false, m_lineStyleBorder, true);
            }
        }
        /// <summary>
        /// Rounded rectangle for the B.ER path, with the same arc, pointer and border layout as
        /// XSB. It differs in how the points are made: the circle is sampled by rotation without
        /// mirroring, and every key point is defined in box space and put through the unchanged
        /// transform with no pixel snapping. Radii of 4 or less get no 8-segment minimum, the body
        /// triangles use the arc centers, and no outline is built.
        /// </summary>
        private void BuildRoundedRectanglePolygons(SharpDX.Matrix transform, PointFloat center, SharpDX.Vector2[] corners, out A.OC fillShape, out A.OC borderShape)
        {
            fillShape = null;
            borderShape = null;
            float radius = m_iCornerRoundRadius;
            if (DD.Width < 2 * radius)
            {
                radius = DD.Width / 2;
            }
            if (DD.Height < 2 * radius)
            {
                radius = DD.Height / 2;
            }
            // The resolution is raised to the next multiple of 4 as in XSB; radius 10 gives 16, or
            // 4 steps per corner.
            int segmentCount = 4 + 2 * (int)Math.Sqrt(2 * radius);
            segmentCount = segmentCount + 4 - (segmentCount % 4);
            int quarterCount = segmentCount / 4;
            SharpDX.Vector2 radiusVector = new SharpDX.Vector2(radius, 0);
            SharpDX.Matrix rotation = SharpDX.Matrix.Identity;
            // Point k sits at angle k * 2π / segmentCount; index quarterCount lands at 90 degrees
            // up to float rounding.
            SharpDX.Vector2[] circle = new SharpDX.Vector2[segmentCount];
            for (int segment = 0; segment < segmentCount; segment++)
            {
                circle[segment] = SharpDX.Vector2.TransformCoordinate(radiusVector, rotation);
                rotation = SharpDX.Matrix.RotationZ((segment + 1) * 2.0f * 3.1415927f / segmentCount);
            }
            // Arcs are cut from the circle as in XSB: bottom-right from index 0, bottom-left from
            // quarterCount, top-left from 2q, and top-right from 3q, closed with point 0.
            int cornerPointCount = quarterCount + 1;
            SharpDX.Vector2[] arcBottomRight = new SharpDX.Vector2[cornerPointCount];
            Array.Copy(circle, 0, arcBottomRight, 0, cornerPointCount);
            SharpDX.Vector2[] arcBottomLeft = new SharpDX.Vector2[cornerPointCount];
            Array.Copy(circle, quarterCount, arcBottomLeft, 0, cornerPointCount);
            SharpDX.Vector2[] arcTopLeft = new SharpDX.Vector2[cornerPointCount];
            Array.Copy(circle, 2 * quarterCount, arcTopLeft, 0, cornerPointCount);
            SharpDX.Vector2[] arcTopRight = new SharpDX.Vector2[cornerPointCount];
            Array.Copy(circle, 3 * quarterCount, arcTopRight, 0, cornerPointCount - 1);
            arcTopRight[quarterCount] = circle[0];
            // Key points in untransformed box space: the side ends sit one radius in from each
            // corner, and the arc centers one radius in on both axes. All of them are transformed
            // below.
            SharpDX.Vector2 leftEdgeTop = new SharpDX.Vector2();
            leftEdgeTop.X = 0;
            leftEdgeTop.Y = radius;
            SharpDX.Vector2 leftEdgeBottom = new SharpDX.Vector2();
            leftEdgeBottom.X = 0;
            leftEdgeBottom.Y = DD.Height - radius;
            SharpDX.Vector2 rightEdgeTop = new SharpDX.Vector2();
            rightEdgeTop.X = DD.Width;
            rightEdgeTop.Y = radius;
            SharpDX.Vector2 rightEdgeBottom = new SharpDX.Vector2();
            rightEdgeBottom.X = DD.Width;
            rightEdgeBottom.Y = DD.Height - radius;
            SharpDX.Vector2 topEdgeLeft = new SharpDX.Vector2();
            topEdgeLeft.X = radius;
            topEdgeLeft.Y = 0;
            SharpDX.Vector2 topLeftCenter = new SharpDX.Vector2();
            topLeftCenter.X = radius;
            topLeftCenter.Y = radius;
            SharpDX.Vector2 topEdgeRight = new SharpDX.Vector2();
            topEdgeRight.X = DD.Width - radius;
            topEdgeRight.Y = 0;
            SharpDX.Vector2 topRightCenter = new SharpDX.Vector2();
            topRightCenter.X = DD.Width - radius;
            topRightCenter.Y = radius;
            SharpDX.Vector2 bottomLeftCenter = new SharpDX.Vector2();
            bottomLeftCenter.X = radius;
            bottomLeftCenter.Y = DD.Height - radius;
            SharpDX.Vector2 bottomEdgeLeft = new SharpDX.Vector2();
            bottomEdgeLeft.X = radius;
            bottomEdgeLeft.Y = DD.Height;
            SharpDX.Vector2 bottomRightCenter = new SharpDX.Vector2();
            bottomRightCenter.X = DD.Width - radius;
            bottomRightCenter.Y = DD.Height - radius;
            SharpDX.Vector2 bottomEdgeRight = new SharpDX.Vector2();
            bottomEdgeRight.X = DD.Width - radius;
            bottomEdgeRight.Y = DD.Height;
            SharpDX.Matrix cornerTransform = SharpDX.Matrix.Translation(radius, radius, 0) * transform;
            arcTopLeft = SharpDX.Vector2.TransformCoordinate(arcTopLeft, ref cornerTransform);
            cornerTransform = SharpDX.Matrix.Translation(radius, DD.Height - radius, 0) * transform;
            arcBottomLeft = SharpDX.Vector2.TransformCoordinate(arcBottomLeft, ref cornerTransform);
            cornerTransform = SharpDX.Matrix.Translation(DD.Width - radius, DD.Height - radius, 0) * transform;
            arcBottomRight = SharpDX.Vector2.TransformCoordinate(arcBottomRight, ref cornerTransform);
            cornerTransform = SharpDX.Matrix.Translation(DD.Width - radius, radius, 0) * transform;
            arcTopRight = SharpDX.Vector2.TransformCoordinate(arcTopRight, ref cornerTransform);
            leftEdgeTop = SharpDX.Vector2.TransformCoordinate(leftEdgeTop, transform);
            leftEdgeBottom = SharpDX.Vector2.TransformCoordinate(leftEdgeBottom, transform);
            rightEdgeTop = SharpDX.Vector2.TransformCoordinate(rightEdgeTop, transform);
            rightEdgeBottom = SharpDX.Vector2.TransformCoordinate(rightEdgeBottom, transform);
            topEdgeLeft = SharpDX.Vector2.TransformCoordinate(topEdgeLeft, transform);
            topLeftCenter = SharpDX.Vector2.TransformCoordinate(topLeftCenter, transform);
            topEdgeRight = SharpDX.Vector2.TransformCoordinate(topEdgeRight, transform);
            topRightCenter = SharpDX.Vector2.TransformCoordinate(topRightCenter, transform);
            bottomLeftCenter = SharpDX.Vector2.TransformCoordinate(bottomLeftCenter, transform);
            bottomEdgeLeft = SharpDX.Vector2.TransformCoordinate(bottomEdgeLeft, transform);
            bottomRightCenter = SharpDX.Vector2.TransformCoordinate(bottomRightCenter, transform);
            bottomEdgeRight = SharpDX.Vector2.TransformCoordinate(bottomEdgeRight, transform);
            PointFloat tipStart = new PointFloat();
            PointFloat tipEnd = new PointFloat();
            bool onTopEdge = false;
            bool onBottomEdge = false;
            bool onLeftEdge = false;
            bool onRightEdge = false;
            bool onTopLeft = false;
            bool onTopRight = false;
            bool onBottomLeft = false;
            bool onBottomRight = false;
            // The pointer search order and rules match XSB.
            if (m_style == AnnotationStyle.RoundedCallout)
            {
                bool found = false;
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(topEdgeLeft.X, topEdgeLeft.Y);
                    edge[1] = new PointFloat(topEdgeRight.X, topEdgeRight.Y);
                    if (ChartTools.J(center, ID, edge))
                    {
                        tipStart = edge[0];
                        tipEnd = edge[1];
                        found = true;
                        onTopEdge = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(bottomEdgeLeft.X, bottomEdgeLeft.Y);
                    edge[1] = new PointFloat(bottomEdgeRight.X, bottomEdgeRight.Y);
                    if (ChartTools.J(center, ID, edge))
                    {
                        tipStart = edge[0];
                        tipEnd = edge[1];
                        found = true;
                        onBottomEdge = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(leftEdgeTop.X, leftEdgeTop.Y);
                    edge[1] = new PointFloat(leftEdgeBottom.X, leftEdgeBottom.Y);
                    if (ChartTools.J(center, ID, edge))
                    {
                        tipStart = edge[0];
                        tipEnd = edge[1];
                        found = true;
                        onLeftEdge = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] edge = new PointFloat[2];
                    edge[0] = new PointFloat(rightEdgeTop.X, rightEdgeTop.Y);
                    edge[1] = new PointFloat(rightEdgeBottom.X, rightEdgeBottom.Y);
                    if (ChartTools.J(center, ID, edge))
                    {
                        tipStart = edge[0];
                        tipEnd = edge[1];
                        found = true;
                        onRightEdge = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] arc = global::A.TH.G(arcTopLeft);
                    if (ChartTools.J(center, ID, arc))
                    {
                        tipStart = arc[0];
                        tipEnd = arc[cornerPointCount - 1];
                        found = true;
                        onTopLeft = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] arc = global::A.TH.G(arcBottomLeft);
                    if (ChartTools.J(center, ID, arc))
                    {
                        tipStart = arc[0];
                        tipEnd = arc[cornerPointCount - 1];
                        found = true;
                        onBottomLeft = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] arc = global::A.TH.G(arcTopRight);
                    if (ChartTools.J(center, ID, arc))
                    {
                        tipStart = arc[0];
                        tipEnd = arc[cornerPointCount - 1];
                        found = true;
                        onTopRight = true;
                    }
                }
                if (found == false)
                {
                    PointFloat[] arc = global::A.TH.G(arcBottomRight);
                    if (ChartTools.J(center, ID, arc))
                    {
                        tipStart = arc[0];
                        tipEnd = arc[cornerPointCount - 1];
                        found = true;
                        onBottomRight = true;
                    }
                }
            }
            if (onBottomEdge || onLeftEdge || onTopEdge || onRightEdge)
            {
                PointFloat quarter = ChartTools.SolvePointBetweenPoints(tipStart, tipEnd, 0.25f);
                PointFloat mid = ChartTools.SolvePointBetweenPoints(tipStart, tipEnd, 0.5f);
                PointFloat threeQuarter = ChartTools.SolvePointBetweenPoints(tipStart, tipEnd, 0.75f);
                float distQuarter = (ID.X - quarter.X) * (ID.X - quarter.X) + (ID.Y - quarter.Y) * (ID.Y - quarter.Y);
                float distThreeQuarter = (ID.X - threeQuarter.X) * (ID.X - threeQuarter.X) + (ID.Y - threeQuarter.Y) * (ID.Y - threeQuarter.Y);
                if (distQuarter < distThreeQuarter)
                {
                    tipStart = quarter;
                    tipEnd = mid;
                }
                else
                {
                    tipStart = mid;
                    tipEnd = threeQuarter;
                }
            }
            // Triangle capacity is counted as in XSB.
            int triangleCount = segmentCount + 6;
            if (onBottomLeft || onBottomRight || onTopLeft || onTopRight)
            {
                triangleCount = segmentCount * 3 / 4 + 2 + 6;
            }
            else if (onBottomEdge || onLeftEdge || onTopEdge || onRightEdge)
            {
                triangleCount = segmentCount + 6 + 1;
            }
            PointFloat[] vertices = null;
            int vertexCapacity = triangleCount * 3;
            vertices = new PointFloat[vertexCapacity];
            int vertexIndex = 0;
            if (onTopLeft == true)
            {
                vertices[vertexIndex].X = tipStart.X;
                vertices[vertexIndex++].Y = tipStart.Y;
                vertices[vertexIndex].X = tipEnd.X;
                vertices[vertexIndex++].Y = tipEnd.Y;
                vertices[vertexIndex].X = topLeftCenter.X;
                vertices[vertexIndex++].Y = topLeftCenter.Y;
                vertices[vertexIndex].X = tipStart.X;
                vertices[vertexIndex++].Y = tipStart.Y;
                vertices[vertexIndex].X = ID.X;
                vertices[vertexIndex++].Y = ID.Y;
                vertices[vertexIndex].X = tipEnd.X;
                vertices[vertexIndex++].Y = tipEnd.Y;
            }
            else
            {
                for (int step = 0; step < quarterCount; step++)
                {
                    vertices[vertexIndex].X = arcTopLeft[step].X;
                    vertices[vertexIndex++].Y = arcTopLeft[step].Y;
                    vertices[vertexIndex].X = arcTopLeft[step + 1].X;
                    vertices[vertexIndex++].Y = arcTopLeft[step + 1].Y;
                    vertices[vertexIndex].X = topLeftCenter.X;
                    vertices[vertexIndex++].Y = topLeftCenter.Y;
                }
            }
            if (onBottomLeft == true)
            {
                vertices[vertexIndex].X = tipStart.X;
                vertices[vertexIndex++].Y = tipStart.Y;
                vertices[vertexIndex].X = tipEnd.X;
                vertices[vertexIndex++].Y = tipEnd.Y;
                vertices[vertexIndex].X = bottomLeftCenter.X;
                vertices[vertexIndex++].Y = bottomLeftCenter.Y;
                vertices[vertexIndex].X = tipStart.X;
                vertices[vertexIndex++].Y = tipStart.Y;
                vertices[vertexIndex].X = ID.X;
                vertices[vertexIndex++].Y = ID.Y;
                vertices[vertexIndex].X = tipEnd.X;
                vertices[vertexIndex++].Y = tipEnd.Y;
            }
            else
            {
                for (int step = 0; step < quarterCount; step++)
                {
                    vertices[vertexIndex].X = arcBottomLeft[step].X;
                    vertices[vertexIndex++].Y = arcBottomLeft[step].Y;
                    vertices[vertexIndex].X = arcBottomLeft[step + 1].X;
                    vertices[vertexIndex++].Y = arcBottomLeft[step + 1].Y;
                    vertices[vertexIndex].X = bottomLeftCenter.X;
                    vertices[vertexIndex++].Y = bottomLeftCenter.Y;
                }
            }
            if (onBottomRight == true)
            {
                vertices[vertexIndex].X = tipStart.X;
                vertices[vertexIndex++].Y = tipStart.Y;
                vertices[vertexIndex].X = tipEnd.X;
                vertices[vertexIndex++].Y = tipEnd.Y;
                vertices[vertexIndex].X = bottomRightCenter.X;
                vertices[vertexIndex++].Y = bottomRightCenter.Y;
                vertices[vertexIndex].X = tipStart.X;
                vertices[vertexIndex++].Y = tipStart.Y;
                vertices[vertexIndex].X = ID.X;
                vertices[vertexIndex++].Y = ID.Y;
                vertices[vertexIndex].X = tipEnd.X;
                vertices[vertexIndex++].Y = tipEnd.Y;
            }
            else
            {
                for (int step = 0; step < quarterCount; step++)
                {
                    vertices[vertexIndex].X = arcBottomRight[step].X;
                    vertices[vertexIndex++].Y = arcBottomRight[step].Y;
                    vertices[vertexIndex].X = arcBottomRight[step + 1].X;
                    vertices[vertexIndex++].Y = arcBottomRight[step + 1].Y;
                    vertices[vertexIndex].X = bottomRightCenter.X;
                    vertices[vertexIndex++].Y = bottomRightCenter.Y;
                }
            }
            if (onTopRight == true)
            {
                vertices[vertexIndex].X = tipStart.X;
                vertices[vertexIndex++].Y = tipStart.Y;
                vertices[vertexIndex].X = tipEnd.X;
                vertices[vertexIndex++].Y = tipEnd.Y;
                vertices[vertexIndex].X = topRightCenter.X;
                vertices[vertexIndex++].Y = topRightCenter.Y;
                vertices[vertexIndex].X = tipStart.X;
                vertices[vertexIndex++].Y = tipStart.Y;
                vertices[vertexIndex].X = ID.X;
                vertices[vertexIndex++].Y = ID.Y;
                vertices[vertexIndex].X = tipEnd.X;
                vertices[vertexIndex++].Y = tipEnd.Y;
            }
            else
            {
                for (int step = 0; step < quarterCount; step++)
                {
                    vertices[vertexIndex].X = arcTopRight[step].X;
                    vertices[vertexIndex++].Y = arcTopRight[step].Y;
                    vertices[vertexIndex].X = arcTopRight[step + 1].X;
                    vertices[vertexIndex++].Y = arcTopRight[step + 1].Y;
                    vertices[vertexIndex].X = topRightCenter.X;
                    vertices[vertexIndex++].Y = topRightCenter.Y;
                }
            }
            // Six body triangles built from the arc centers and side ends: a top rectangle from
            // the top side down to the upper arc centers, a matching bottom rectangle, and the
            // middle rectangle between the left and right sides.
            vertices[vertexIndex].X = topEdgeLeft.X;
            vertices[vertexIndex++].Y = topEdgeLeft.Y;
            vertices[vertexIndex].X = topRightCenter.X;
            vertices[vertexIndex++].Y = topRightCenter.Y;
            vertices[vertexIndex].X = topLeftCenter.X;
            vertices[vertexIndex++].Y = topLeftCenter.Y;
            vertices[vertexIndex].X = topEdgeLeft.X;
            vertices[vertexIndex++].Y = topEdgeLeft.Y;
            vertices[vertexIndex].X = topEdgeRight.X;
            vertices[vertexIndex++].Y = topEdgeRight.Y;
            vertices[vertexIndex].X = topRightCenter.X;
            vertices[vertexIndex++].Y = topRightCenter.Y;
            vertices[vertexIndex].X = bottomLeftCenter.X;
            vertices[vertexIndex++].Y = bottomLeftCenter.Y;
            vertices[vertexIndex].X = bottomEdgeRight.X;
            vertices[vertexIndex++].Y = bottomEdgeRight.Y;
            vertices[vertexIndex].X = bottomEdgeLeft.X;
            vertices[vertexIndex++].Y = bottomEdgeLeft.Y;
            vertices[vertexIndex].X = bottomLeftCenter.X;
            vertices[vertexIndex++].Y = bottomLeftCenter.Y;
            vertices[vertexIndex].X = bottomRightCenter.X;
            vertices[vertexIndex++].Y = bottomRightCenter.Y;
            vertices[vertexIndex].X = bottomEdgeRight.X;
            vertices[vertexIndex++].Y = bottomEdgeRight.Y;
            vertices[vertexIndex].X = leftEdgeTop.X;
            vertices[vertexIndex++].Y = leftEdgeTop.Y;
            vertices[vertexIndex].X = rightEdgeBottom.X;
            vertices[vertexIndex++].Y = rightEdgeBottom.Y;
            vertices[vertexIndex].X = leftEdgeBottom.X;
            vertices[vertexIndex++].Y = leftEdgeBottom.Y;
            vertices[vertexIndex].X = leftEdgeTop.X;
            vertices[vertexIndex++].Y = leftEdgeTop.Y;
            vertices[vertexIndex].X = rightEdgeTop.X;
            vertices[vertexIndex++].Y = rightEdgeTop.Y;
            vertices[vertexIndex].X = rightEdgeBottom.X;
            vertices[vertexIndex++].Y = rightEdgeBottom.Y;
            if (onTopEdge == true)
            {
                vertices[vertexIndex].X = tipStart.X;
                vertices[vertexIndex++].Y = tipStart.Y;
                vertices[vertexIndex].X = ID.X;
                vertices[vertexIndex++].Y = ID.Y;
                vertices[vertexIndex].X = tipEnd.X;
                vertices[vertexIndex++].Y = tipEnd.Y;
            }
            else if (onLeftEdge == true)
            {
                vertices[vertexIndex].X = tipStart.X;
                vertices[vertexIndex++].Y = tipStart.Y;
                vertices[vertexIndex].X = tipEnd.X;
                vertices[vertexIndex++].Y = tipEnd.Y;
                vertices[vertexIndex].X = ID.X;
                vertices[vertexIndex++].Y = ID.Y;
            }
            else if (onBottomEdge == true)
            {
                vertices[vertexIndex].X = tipStart.X;
                vertices[vertexIndex++].Y = tipStart.Y;
                vertices[vertexIndex].X = tipEnd.X;
                vertices[vertexIndex++].Y = tipEnd.Y;
                vertices[vertexIndex].X = ID.X;
                vertices[vertexIndex++].Y = ID.Y;
            }
            else if (onRightEdge == true)
            {
                vertices[vertexIndex].X = tipStart.X;
                vertices[vertexIndex++].Y = tipStart.Y;
                vertices[vertexIndex].X = ID.X;
                vertices[vertexIndex++].Y = ID.Y;
                vertices[vertexIndex].X = tipEnd.X;
                vertices[vertexIndex++].Y = tipEnd.Y;
            }
            // Trims any unused capacity before passing the vertices on.
            if (vertexIndex != vertexCapacity)
            {
                Array.Resize<PointFloat>(ref vertices, vertexIndex);
            }
            fillShape = B.ER.UB(vertices, Color.FromArgb(m_ciStencilColor), false);
            // The border walk and point counts match XSB.
            if (m_bBorderVisible == true)
            {
                int pointCount = 8 + 4 * (quarterCount - 1) + 1;
                if (onBottomLeft || onBottomRight || onTopLeft || onTopRight)
                {
                    pointCount = 3 * (quarterCount + 1) + 3 + 1;
                }
                else if (onBottomEdge || onLeftEdge || onTopEdge || onRightEdge)
                {
                    pointCount = 4 * (quarterCount + 1) + 3 + 1;
                }
                PointFloat[] points = new PointFloat[pointCount];
                int pointIndex = 0;
                if (onTopLeft == true)
                {
                    points[pointIndex++] = tipStart;
                    points[pointIndex++] = ID;
                    points[pointIndex++] = tipEnd;
                }
                else
                {
                    for (int index = 0; index < cornerPointCount; index++)
                    {
                        points[pointIndex].X = arcTopLeft[index].X;
                        points[pointIndex++].Y = arcTopLeft[index].Y;
                    }
                }
                if (onTopEdge == true)
                {
                    points[pointIndex++] = tipStart;
                    points[pointIndex++] = ID;
                    points[pointIndex++] = tipEnd;
                }
                if (onTopRight == true)
                {
                    points[pointIndex++] = tipStart;
                    points[pointIndex++] = ID;
                    points[pointIndex++] = tipEnd;
                }
                else
                {
                    for (int index = 0; index < cornerPointCount; index++)
                    {
                        points[pointIndex].X = arcTopRight[index].X;
                        points[pointIndex++].Y = arcTopRight[index].Y;
                    }
                }
                if (onRightEdge == true)
                {
                    points[pointIndex++] = tipStart;
                    points[pointIndex++] = ID;
                    points[pointIndex++] = tipEnd;
                }
                if (onBottomRight == true)
                {
                    points[pointIndex++] = tipStart;
                    points[pointIndex++] = ID;
                    points[pointIndex++] = tipEnd;
                }
                else
                {
                    for (int index = 0; index < cornerPointCount; index++)
                    {
                        points[pointIndex].X = arcBottomRight[index].X;
                        points[pointIndex++].Y = arcBottomRight[index].Y;
                    }
                }
                if (onBottomEdge == true)
                {
                    points[pointIndex++] = tipEnd;
                    points[pointIndex++] = ID;
                    points[pointIndex++] = tipStart;
                }
                if (onBottomLeft == true)
                {
                    points[pointIndex++] = tipStart;
                    points[pointIndex++] = ID;
                    points[pointIndex++] = tipEnd;
                }
                else
                {
                    for (int index = 0; index < cornerPointCount; index++)
                    {
                        points[pointIndex].X = arcBottomLeft[index].X;
                        points[pointIndex++].Y = arcBottomLeft[index].Y;
                    }
                }
                if (onLeftEdge == true)
                {
                    points[pointIndex++] = tipEnd;
                    points[pointIndex++] = ID;
                    points[pointIndex++] = tipStart;
                }
                points[pointIndex].X = points[0].X;
                points[pointIndex++].Y = points[0].Y;
                borderShape = B.ER.IB(points, false, m_lineStyleBorder, true);
            }
        }
        /// <summary>
        /// Ellipse for the B.ER path, built like VSB with the same outline resolution and fan. The
        /// fill goes to B.ER.UB and the border to B.ER.IB, and HD is left unchanged.
        /// </summary>
        private void BuildEllipsePolygons(SharpDX.Matrix transform, PointFloat center, SharpDX.Vector2[] corners, out A.OC fillShape, out A.OC borderShape)
        {
            fillShape = null;
            borderShape = null;
            double maxDimension = DD.Width;
            if (DD.Height > maxDimension)
            {
                maxDimension = DD.Height;
            }
            int segmentCount = 4 + 2 * (int)Math.Sqrt(2 * maxDimension);
            SharpDX.Vector2 radiusVector = new SharpDX.Vector2(0.5f, 0);
            SharpDX.Matrix rotation = SharpDX.Matrix.Identity;
            SharpDX.Vector2[] outline = new SharpDX.Vector2[segmentCount];
            for (int segment = 0; segment < segmentCount; segment++)
            {
                outline[segment] = SharpDX.Vector2.TransformCoordinate(radiusVector, rotation);
                rotation = SharpDX.Matrix.RotationZ((segment + 1) * 2.0f * 3.1415927f / segmentCount);
            }
            SharpDX.Matrix scaling = SharpDX.Matrix.Scaling(DD.Width, DD.Height, 1);
            SharpDX.Matrix translation = SharpDX.Matrix.Translation(DD.Width / 2, DD.Height / 2, 0);
            SharpDX.Matrix ellipseTransform = scaling * translation * transform;
            outline = SharpDX.Vector2.TransformCoordinate(outline, ref ellipseTransform);
            int vertexCapacity = segmentCount * 3;
            PointFloat[] vertices = new PointFloat[vertexCapacity];
            int vertexIndex = 0;
            for (int segment = 0; segment < segmentCount; segment++)
            {
                if (segment >= segmentCount - 1)
                {
                    vertices[vertexIndex].X = outline[segment].X;
                    vertices[vertexIndex++].Y = outline[segment].Y;
                    vertices[vertexIndex].X = outline[0].X;
                    vertices[vertexIndex++].Y = outline[0].Y;
                    vertices[vertexIndex].X = center.X;
                    vertices[vertexIndex++].Y = center.Y;
                }
                else
                {
                    vertices[vertexIndex].X = outline[segment].X;
                    vertices[vertexIndex++].Y = outline[segment].Y;
                    vertices[vertexIndex].X = outline[segment + 1].X;
                    vertices[vertexIndex++].Y = outline[segment + 1].Y;
                    vertices[vertexIndex].X = center.X;
                    vertices[vertexIndex++].Y = center.Y;
                }
            }
            if (vertexIndex != vertexCapacity)
            {
                Array.Resize<PointFloat>(ref vertices, vertexIndex);
            }
            fillShape = B.ER.UB(vertices, Color.FromArgb(m_ciStencilColor), false);
            if (m_bBorderVisible == true)
            {
                int pointCount = segmentCount + 1;
                PointFloat[] points = new PointFloat[pointCount];
                int pointIndex = 0;
                for (int segment = 0; segment < segmentCount; segment++)
                {
                    points[pointIndex].X = outline[segment].X;
                    points[pointIndex++].Y = outline[segment].Y;
                }
                points[pointIndex].X = outline[0].X;
                points[pointIndex++].Y = outline[0].Y;
                borderShape = B.ER.IB(points, false, m_lineStyleBorder, true);
            }
        }
        /// <summary>
        /// Triangle for the B.ER path, the same shape as in WSB.
        /// </summary>
        private void BuildTrianglePolygons(SharpDX.Matrix transform, PointFloat center, SharpDX.Vector2[] corners, out A.OC fillShape, out A.OC borderShape)
        {
            fillShape = null;
            borderShape = null;
            PointFloat[] triangle = new PointFloat[3];
            triangle[0].X = corners[0].X;
            triangle[0].Y = corners[0].Y;
            triangle[1].X = corners[1].X;
            triangle[1].Y = corners[1].Y;
            triangle[2].X = (corners[2].X + corners[3].X) / 2;
            triangle[2].Y = (corners[2].Y + corners[3].Y) / 2;
            int vertexCount = 3;
            PointFloat[] vertices = new PointFloat[vertexCount];
            vertices[0].X = triangle[0].X;
            vertices[0].Y = triangle[0].Y;
            vertices[1].X = triangle[1].X;
            vertices[1].Y = triangle[1].Y;
            vertices[2].X = triangle[2].X;
            vertices[2].Y = triangle[2].Y;
            fillShape = B.ER.UB(vertices, Color.FromArgb(m_ciStencilColor), false);
            if (m_bBorderVisible == true)
            {
                int pointCount = 4;
                PointFloat[] points = new PointFloat[pointCount];
                int pointIndex = 0;
                for (int index = 0; index < 3; index++)
                {
                    points[pointIndex].X = triangle[index].X;
                    points[pointIndex++].Y = triangle[index].Y;
                }
                points[pointIndex].X = triangle[0].X;
                points[pointIndex++].Y = triangle[0].Y;
                borderShape = B.ER.IB(points, false, m_lineStyleBorder, true);
            }
        }
        /// <summary>
        /// Builds the selection nibs through B.m_rd.CH, each only when its mouse permission is set:
        /// eight resize squares, a flag at the top-side midpoint for rotation, a circle at the
        /// location for anchor adjust, and a cross at the target. A nib without permission stays
        /// null.
        /// </summary>
        internal void ETB(SharpDX.Vector2[] corners, PointFloat location, PointFloat target, out A.U[] resizeNibs, out A.U rotateNib, out A.U anchorNib, out A.U targetNib)
        {
            resizeNibs = null;
            rotateNib = null;
            anchorNib = null;
            targetNib = null;
            // Side midpoints are taken from the transformed corners, so they follow the rotation.
            PointFloat topMid = new PointFloat();
            topMid.X = (corners[0].X + corners[1].X) / 2;
            topMid.Y = (corners[0].Y + corners[1].Y) / 2;
            PointFloat leftMid = new PointFloat();
            leftMid.X = (corners[0].X + corners[2].X) / 2;
            leftMid.Y = (corners[0].Y + corners[2].Y) / 2;
            PointFloat rightMid = new PointFloat();
            rightMid.X = (corners[1].X + corners[3].X) / 2;
            rightMid.Y = (corners[1].Y + corners[3].Y) / 2;
            PointFloat bottomMid = new PointFloat();
            bottomMid.X = (corners[2].X + corners[3].X) / 2;
            bottomMid.Y = (corners[2].Y + corners[3].Y) / 2;
            Color nibColor = m_nibStyle.m_color;
            // The shade colors keep the nib alpha and divide RGB by 2 and by 10 using integer
            // division: (200,100,50) gives (100,50,25) and (20,10,5).
            Color darkColor = Color.FromArgb(m_nibStyle.m_iAlpha, m_nibStyle.m_color.R / 2, m_nibStyle.m_color.G / 2, m_nibStyle.m_color.B / 2);
            Color darkestColor = Color.FromArgb(m_nibStyle.m_iAlpha, m_nibStyle.m_color.R / 10, m_nibStyle.m_color.G / 10, m_nibStyle.m_color.B / 10);
            if (m_bAllowResizeByMouse)
            {
                resizeNibs = new A.U[8];
                PointFloat[] cornerPoints = new PointFloat[4];
                for (int index = 0; index < 4; index++)
                {
                    cornerPoints[index].X = corners[index].X;
                    cornerPoints[index].Y = corners[index].Y;
                }
                // Nib sizes scale with m_dSizeFactor; at 1.0 the resize squares are 7 pixels, the
                // flag 12x14, the circle 13 and the cross 11.
                float nibWidth = (float)(7 * m_nibStyle.m_dSizeFactor);
                float nibHeight = (float)(7 * m_nibStyle.m_dSizeFactor);
                // Corner squares are turned 45 degrees beyond the annotation angle; the side
                // squares use the plain angle.
                PointShapeStyle cornerNibStyle = new PointShapeStyle(null, Shape.Rectangle, nibColor, darkestColor, Color.Transparent, darkColor, nibWidth, nibHeight, 1, (float)m_dAngle + 45, GradientFillPoint.Edge, Direction.Down, null);
                for (int index = 0; index < 4; index++)
                {
                    resizeNibs[index] = B.m_rd.CH(new PointFloat[] { cornerPoints[index] }, cornerNibStyle, false, false);
                }
                PointShapeStyle edgeNibStyle = new PointShapeStyle(null, Shape.Rectangle, nibColor, darkestColor, Color.Transparent, darkColor, nibWidth, nibHeight, 1, (float)m_dAngle, GradientFillPoint.Edge, Direction.Down, null);
                resizeNibs[4] = B.m_rd.CH(new PointFloat[] { topMid }, edgeNibStyle, false, false);
                resizeNibs[5] = B.m_rd.CH(new PointFloat[] { rightMid }, edgeNibStyle, false, false);
                resizeNibs[6] = B.m_rd.CH(new PointFloat[] { bottomMid }, edgeNibStyle, false, false);
                resizeNibs[7] = B.m_rd.CH(new PointFloat[] { leftMid }, edgeNibStyle, false, false);
            }
            if (m_bAllowRotateByMouse)
            {
                float flagWidth = (float)(12 * m_nibStyle.m_dSizeFactor);
                float flagHeight = (float)(14 * m_nibStyle.m_dSizeFactor);
                PointShapeStyle flagStyle = new PointShapeStyle(null, Shape.Flag, nibColor, darkestColor, darkestColor, darkestColor, flagWidth, flagHeight, 1, (float)m_dAngle, GradientFillPoint.Edge, Direction.Down, null);
                rotateNib = B.m_rd.CH(new PointFloat[] { topMid }, flagStyle, false, false);
            }
            if (m_bAllowAnchorAdjustByMouse)
            {
                float circleWidth = (float)(13 * m_nibStyle.m_dSizeFactor);
                float circleHeight = (float)(13 * m_nibStyle.m_dSizeFactor);
                PointShapeStyle circleStyle = new PointShapeStyle(null, Shape.Circle, nibColor, darkestColor, Color.Transparent, darkColor, circleWidth, circleHeight, 1, (float)m_dAngle, GradientFillPoint.Edge, Direction.Down, null);
                anchorNib = B.m_rd.CH(new PointFloat[] { location }, circleStyle, false, false);
            }
            if (m_bAllowTargetMoveByMouse)
            {
                float crossWidth = (float)(11 * m_nibStyle.m_dSizeFactor);
                float crossHeight = (float)(11 * m_nibStyle.m_dSizeFactor);
                // The target cross uses angle 0, so it does not rotate with the annotation.
                PointShapeStyle crossStyle = new PointShapeStyle(null, Shape.Cross, nibColor, darkestColor, Color.Transparent, darkColor, crossWidth, crossHeight, 1, 0, GradientFillPoint.Edge, Direction.Down, null);
                targetNib = B.m_rd.CH(new PointFloat[] { target }, crossStyle, false, false);
            }
        }
        /// <summary>
        /// Mouse handler. Using the hit result in OC, it saves locations on mouse down and selects
        /// or deselects on a click. In Selecting state it snapshots the page's geometry and starts
        /// the gesture of the nib under the cursor. It applies that gesture on left-button moves,
        /// ends it on mouse up, and in Drag state moves the whole annotation. It returns whether
        /// the event was handled, and returns false at once for hidden or non-interactive
        /// annotations.
        /// </summary>
        internal override bool BQB(MouseEventArgs mouseArgs, MouseEventType eventType, A.FC state, bool skipCursorUpdate, bool outsideGraph)
        {
            // The previous hit result is kept for the hover-change check further down, before OC
            // is reset.
            b previousNibState = OC;
            OC = b.A;
            if (m_bVisible == false || m_bMouseInteraction == false)
            {
                return false;
            }
            if (B == null)
            {
                return false;
            }
            // The X and Y used below come from B.QN and B.RN, not from mouseArgs.
            float mouseX = B.QN;
            float mouseY = B.RN;
            // Page for this mouse position. This class always answers 0, and gestures that test
            // for -1 do not run when a subclass returns it.
            int pageIndex = DetectMouseOverSweepPageIndex((int)mouseX);
            // The base handler runs first, and its result is the default return value.
            bool handled = base.BQB(mouseArgs, eventType, global::A.FC.C, skipCursorUpdate, outsideGraph);
            Keys modifierKeys = B.GCC();
            bool shiftDown = ((modifierKeys & Keys.Shift) != 0);
            bool leftButton = mouseArgs.Button == MouseButtons.Left;
            bool anyButton = mouseArgs.Button != MouseButtons.None;
            // While another mouse button owns the annotation, the event counts as handled and
            // nothing else happens.
            if (C == ObjectMouseState.OtherMouseButtonOpen ||
                C == ObjectMouseState.OtherMouseButtonRelease ||
                C == ObjectMouseState.OtherMouseButtonSelected ||
                C == ObjectMouseState.OtherMouseButtonSelecting)
            {
                return true;
            }
            // An AnnotationXY limited to the graph margins ignores the mouse outside the graph in
            // every step that checks ignoreMouse.
            bool ignoreMouse = false;
            if (this is AnnotationXY && ((AnnotationXY)this).m_bLimitInsideGraphMargins == true)
            {
                if (outsideGraph)
                {
                    ignoreMouse = true;
                }
            }
            // Mouse down saves the location (in screen mode only) and the relative offset; move
            // drags add their deltas to these.
            if (eventType == MouseEventType.Down && ignoreMouse == false)
            {
                if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
                {
                    CE.X = m_pnLocationScreenCoords.m_fX;
                    CE.Y = m_pnLocationScreenCoords.m_fY;
                }
                DE.X = m_pnLocationRelativeOffset.m_fX;
                DE.Y = m_pnLocationRelativeOffset.m_fY;
            }
            // A click on a selected or hovered annotation selects it if resize, rotate or anchor
            // adjust is allowed, and a click in ContextMenuSelecting state deselects it. CQB then
            // drops the cached geometry so that the next build adds or removes the nibs. A click
            // always returns here.
            if (eventType == MouseEventType.Clicked && ignoreMouse == false)
            {
                if (C == ObjectMouseState.Selected ||
                    C == ObjectMouseState.IdleMouseOver)
                {
                    if (m_bAllowResizeByMouse || m_bAllowRotateByMouse || m_bAllowAnchorAdjustByMouse == true)
                    {
                        H = true;
                        handled = true;
                        G = true;
                        CQB();
                    }
                }
                if (C == ObjectMouseState.ContextMenuSelecting)
                {
                    H = false;
                    handled = true;
                    G = true;
                    CQB();
                }
                return handled;
            }
            // Selection start: save the mouse position, offset and anchor, and copy the page's
            // corners, size, location, box center and target into its snapshot fields. The corners
            // are copied element by element, and CRB later assigns new arrays to PD and QD, so the
            // snapshot keeps its values.
            if (C == ObjectMouseState.Selecting && ignoreMouse == false)
            {
                VC.X = mouseX;
                VC.Y = mouseY;
                DE.X = m_pnLocationRelativeOffset.m_fX;
                DE.Y = m_pnLocationRelativeOffset.m_fY;
                WC.X = m_pnAnchor.m_fX;
                WC.Y = m_pnAnchor.m_fY;
                // Subclass hook; empty in this class.
                ResetWheelState();
                if (pageIndex == 0)
                {
                    for (int index = 0; index < 4; index++)
                    {
                        RD[index] = PD[index];
                    }
                    PC = DD;
                    RC = KD;
                    TC = m_pnRenderBoxCenter0;
                    XC.X = ID.X;
                    XC.Y = ID.Y;
                }
                else if (pageIndex == 1)
                {
                    for (int index = 0; index < 4; index++)
                    {
                        SD[index] = QD[index];
                    }
                    QC = ED;
                    SC = LD;
                    UC = m_pnRenderBoxCenter1;
                    YC.X = JD.X;
                    YC.Y = JD.Y;
                }
            }
            // While selected, every event from here on counts as handled. corners is the snapshot
            // of the event's page: RD, or SD when the page is 1.
            if (H)
            {
                handled = true;
                PointFloat[] corners = RD;
                if (pageIndex == 0)
                {
                    corners = RD;
                }
                else if (pageIndex == 1)
                {
                    corners = SD;
                }
                if (C == ObjectMouseState.Selecting && ignoreMouse == false)
                {
                    // Anchor nib: start an anchor gesture and return right away.
                    if (b.C == OC)
                    {
                        KC = a.C;
                        if (skipCursorUpdate == false)
                        {
                            SetChartCursor(Cursors.Hand);
                        }
                        return true;
                    }
                    else if (b.F == OC)
                    {
                        // Resize nib: unless a subclass overrides it, the hook sets KC to F and
                        // the state to Resize.
                        if (skipCursorUpdate == false)
                        {
                            SetChartCursor(Cursors.SizeAll);
                        }
                        HandleMouseOverResizeNib();
                    }
                    else if (b.G == OC)
                    {
                        // Rotate nib: record the current angle and the mouse angle around the
                        // location, with y flipped so angles grow counter-clockwise on screen. A
                        // mouse to the right of the location gives 0, one above it π/2. The state
                        // becomes Rotate.
                        KC = a.G;
                        LC = m_dAngle;
                        double dx = 0, dy = 0;
                        if (pageIndex == 0)
                        {
                            dx = mouseX - KD.X;
                            dy = KD.Y - mouseY;
                        }
                        else if (pageIndex == 1)
                        {
                            dx = mouseX - LD.X;
                            dy = LD.Y - mouseY;
                        }
                        double length = Math.Sqrt(dx * dx + dy * dy);
                        dx /= length;
                        dy /= length;
                        EE = Math.Atan2(dy, dx);
                        FE = m_dAngle;
                        if (skipCursorUpdate == false)
                        {
                            SetChartCursor(MouseCursors.Rotate);
                        }
                        C = ObjectMouseState.Rotate;
                    }
                    else if (b.H == OC)
                    {
                        // Target nib: the hook sets KC to H and keeps the state at Selecting.
                        HandleMouseOverTargetNib();
                    }
                }
                // A mouse move with no button down whose hit result differs from the previous one
                // sets G and returns without running a gesture.
                if (eventType == MouseEventType.Moved && !anyButton && ignoreMouse == false && previousNibState != OC)
                {
                    G = true;
                    return true;
                }
                if (eventType == MouseEventType.Moved)
                {
                    // Gestures run only with the left button down, a valid page and the mouse not
                    // ignored. The snapshot for the page supplies the location, target and center.
                    if (leftButton == true && pageIndex != -1 && ignoreMouse == false)
                    {
                        PointFloat locationOnDown = new PointFloat();
                        PointFloat targetOnDown = new PointFloat();
                        PointFloat centerOnDown = new PointFloat();
                        if (pageIndex == 0)
                        {
                            locationOnDown = RC;
                            targetOnDown = XC;
                            centerOnDown = TC;
                        }
                        else if (pageIndex == 1)
                        {
                            locationOnDown = SC;
                            targetOnDown = YC;
                            centerOnDown = UC;
                        }
                        // Rotate: the angle at the start plus the change of the mouse angle, in
                        // degrees, then a remainder by 360 that keeps it within ±360. Starting at
                        // 0, a mouse moving from right of the location to above it changes the
                        // angle by π/2, giving 90 degrees.
                        if (KC == a.G)
                        {
                            double dx = 0, dy = 0;
                            if (pageIndex == 0)
                            {
                                dx = mouseX - KD.X;
                                dy = KD.Y - mouseY;
                            }
                            else if (pageIndex == 1)
                            {
                                dx = mouseX - LD.X;
                                dy = LD.Y - mouseY;
                            }
                            double length = Math.Sqrt(dx * dx + dy * dy);
                            dx /= length;
                            dy /= length;
                            double angleChange = Math.Atan2(dy, dx) - EE;
                            m_dAngle = FE + MathRoutines.RadiansAsDegrees(angleChange);
                            m_dAngle %= 360;
                            // Shift snaps to the nearer multiple of 15, with a tie going to the
                            // lower one: 22 becomes 15, 23 becomes 30 and 22.5 becomes 15.
                            if (shiftDown == true)
                            {
                                double upperStep = m_dAngle - (m_dAngle % 15) + 15;
                                double lowerStep = m_dAngle - (m_dAngle % 15);
                                if (Math.Abs((m_dAngle - upperStep)) < Math.Abs((m_dAngle - lowerStep)))
                                {
                                    m_dAngle = upperStep;
                                }
                                else
                                {
                                    m_dAngle = lowerStep;
                                }
                            }
                            // The rotation is reported even when no handler is attached, with
                            // flags 0 unless a handler cancels rendering.
                            bool cancelRendering = false;
                            uint flags = 0;
                            if (m_rotatedHandler != null)
                            {
                                m_rotatedHandler(this, m_dAngle, ref cancelRendering);
                            }
                            if (cancelRendering == true)
                            {
                                flags = flags | 32768u;
                            }
                            ChildPropertyChanged(this, this, flags, "");
                        }
                        else if (KC == a.F && m_iResizeNibIndex >= 0 && pageIndex != -1)
                        {
                            // Resize: the nib chosen at mouse down decides which sides change.
                            // Each side's change comes from CalcEdgeResize with the half extent
                            // across that side. With Shift, a corner uses CalcCornerResize and
                            // splits its change over its two sides by the half-size proportions,
                            // and a side nib copies its change to the opposite side. KQB then
                            // receives the snapshot and the four changes.
                            float left = 0, right = 0, top = 0, bottom = 0, halfWidth = 0, halfHeight = 0;
                            if (pageIndex == 0)
                            {
                                halfWidth = PC.Width / 2;
                                halfHeight = PC.Height / 2;
                            }
                            else if (pageIndex == 1)
                            {
                                halfWidth = QC.Width / 2;
                                halfHeight = QC.Height / 2;
                            }
                            // Nib indexes 0 to 3 are the corners in corner order and 4 to 7 the
                            // top, right, bottom and left midpoints, as ETB built them; any other
                            // index leaves every change at 0.
                            switch (m_iResizeNibIndex)
                            {
                                default:
                                    {
                                        break;
                                    }

                                case 0:
                                    {
                                        if (shiftDown == true)
                                        {
                                            // The corner change is split by the half sizes over
                                            // the half diagonal. Half sizes 40 and 30 give a half
                                            // diagonal of 50, so a change of 10 becomes 6
                                            // vertically and 8 horizontally.
                                            float halfDiagonal = (float)Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
                                            float change = CalcCornerResize(corners[0], mouseX, mouseY, halfDiagonal, centerOnDown);
                                            top = change * halfHeight / halfDiagonal;
                                            left = halfWidth * change / halfDiagonal;
                                        }
                                        else
                                        {
                                            top = CalcEdgeResize(corners[0], corners[1], mouseX, mouseY, halfHeight, centerOnDown);
                                            left = CalcEdgeResize(corners[0], corners[2], mouseX, mouseY, halfWidth, centerOnDown);
                                        }
                                        break;
                                    }

                                case 1:
                                    {
                                        if (shiftDown == true)
                                        {
                                            float halfDiagonal = (float)Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
                                            float change = CalcCornerResize(corners[1], mouseX, mouseY, halfDiagonal, centerOnDown);
                                            top = change * halfHeight / halfDiagonal;
                                            right = halfWidth * change / halfDiagonal;
                                        }
                                        else
                                        {
                                            top = CalcEdgeResize(corners[0], corners[1], mouseX, mouseY, halfHeight, centerOnDown);
                                            right = CalcEdgeResize(corners[1], corners[3], mouseX, mouseY, halfWidth, centerOnDown);
                                        }
                                        break;
                                    }

                                case 2:
                                    {
                                        if (shiftDown == true)
                                        {
                                            float halfDiagonal = (float)Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
                                            float change = CalcCornerResize(corners[2], mouseX, mouseY, halfDiagonal, centerOnDown);
                                            bottom = change * halfHeight / halfDiagonal;
                                            left = halfWidth * change / halfDiagonal;
                                        }
                                        else
                                        {
                                            bottom = CalcEdgeResize(corners[2], corners[3], mouseX, mouseY, halfHeight, centerOnDown);
                                            left = CalcEdgeResize(corners[0], corners[2], mouseX, mouseY, halfWidth, centerOnDown);
                                        }
                                        break;
                                    }

                                case 3:
                                    {
                                        if (shiftDown == true)
                                        {
                                            float halfDiagonal = (float)Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
                                            float change = CalcCornerResize(corners[3], mouseX, mouseY, halfDiagonal, centerOnDown);
                                            bottom = change * halfHeight / halfDiagonal;
                                            right = halfWidth * change / halfDiagonal;
                                        }
                                        else
                                        {
                                            bottom = CalcEdgeResize(corners[2], corners[3], mouseX, mouseY, halfHeight, centerOnDown);
                                            right = CalcEdgeResize(corners[1], corners[3], mouseX, mouseY, halfWidth, centerOnDown);
                                        }
                                        break;
                                    }

                                // Side nibs change one side; with Shift the opposite side takes
                                // the same value.
                                case 4:
                                    {
                                        top = CalcEdgeResize(corners[0], corners[1], mouseX, mouseY, halfHeight, centerOnDown);
                                        if (shiftDown == true)
                                        {
                                            bottom = top;
                                        }
                                        break;
                                    }

                                case 5:
                                    {
                                        right = CalcEdgeResize(corners[1], corners[3], mouseX, mouseY, halfWidth, centerOnDown);
                                        if (shiftDown == true)
                                        {
                                            left = right;
                                        }
                                        break;
                                    }

                                case 6:
                                    {
                                        bottom = CalcEdgeResize(corners[2], corners[3], mouseX, mouseY, halfHeight, centerOnDown);
                                        if (shiftDown == true)
                                        {
                                            top = bottom;
                                        }
                                        break;
                                    }

                                case 7:
                                    {
                                        left = CalcEdgeResize(corners[0], corners[2], mouseX, mouseY, halfWidth, centerOnDown);
                                        if (shiftDown == true)
                                        {
                                            right = left;
                                        }
                                        break;
                                    }
                            }
                            // The page's snapshot goes to KQB, with the location also serving as
                            // the origin argument.
                            if (pageIndex == 0)
                            {
                                KQB(RC, RD, PC, TC, RC, top, right, bottom, left);
                            }
                            else if (pageIndex == 1)
                            {
                                KQB(SC, SD, QC, UC, SC, top, right, bottom, left);
                            }
                        }
                        else if (KC == a.C && pageIndex != -1)
                        {
                            // Anchor adjust: mouseOffset is the grip offset between the mouse at
                            // selection and the snapshot location, so pointX/pointY is where the
                            // grabbed anchor point now is. TH.F of its position relative to corner
                            // 2, taken against the bottom and left side vectors, gives the new
                            // anchor.
                            SharpDX.Vector2 mouseOffset = new SharpDX.Vector2();
                            mouseOffset.X = VC.X - locationOnDown.X;
                            mouseOffset.Y = VC.Y - locationOnDown.Y;
                            float pointX = mouseX - mouseOffset.X;
                            float pointY = mouseY - mouseOffset.Y;
                            SharpDX.Vector2 widthVector = new SharpDX.Vector2();
                            widthVector.X = corners[3].X - corners[2].X;
                            widthVector.Y = corners[3].Y - corners[2].Y;
                            SharpDX.Vector2 heightVector = new SharpDX.Vector2();
                            heightVector.X = corners[0].X - corners[2].X;
                            heightVector.Y = corners[0].Y - corners[2].Y;
                            SharpDX.Vector2 pointVector = new SharpDX.Vector2();
                            pointVector.X = pointX - corners[2].X;
                            pointVector.Y = pointY - corners[2].Y;
                            float anchorX = global::A.TH.F(pointVector, widthVector);
                            float anchorY = global::A.TH.F(pointVector, heightVector);
                            m_pnAnchor.m_fX = anchorX;
                            // Y is stored as 1 minus the result, because the left side vector runs
                            // from corner 2 up to corner 0 while anchor Y grows downward.
                            m_pnAnchor.m_fY = 1 - anchorY;
                            // The location then follows the mouse delta since selection, in
                            // whichever coordinate system the location uses.
                            if (m_locationCoordSystem == CoordinateSystem.AxisValues)
                            {
                                MoveValueLocationByMouse(mouseX, mouseY, locationOnDown);
                            }
                            else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
                            {
                                m_pnLocationScreenCoords.m_fX = CE.X + (mouseX - VC.X);
                                m_pnLocationScreenCoords.m_fY = CE.Y + (mouseY - VC.Y);
                            }
                            else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
                            {
                                m_pnLocationRelativeOffset.m_fX = DE.X + (mouseX - VC.X);
                                m_pnLocationRelativeOffset.m_fY = DE.Y + (mouseY - VC.Y);
                            }
                            // AnchorAdjustedByMouse receives the anchor from selection start, not
                            // the one from the previous move.
                            uint flags = 0;
                            bool cancelRendering = false;
                            if (m_anchorAdjustedHandler != null)
                            {
                                m_anchorAdjustedHandler(this, WC, new PointFloat(m_pnAnchor.m_fX, m_pnAnchor.m_fY), ref cancelRendering);
                            }
                            if (cancelRendering == true)
                            {
                                flags = flags | 32768u;
                            }
                            ChildPropertyChanged(this, this, flags, "");
                        }
                        else if (KC == a.H && pageIndex != -1)
                        {
                            // Target move: the grip offset between the mouse at selection and the
                            // snapshot target goes to the subclass hook, and then JQB may cancel
                            // rendering.
                            PointFloat targetOffset = new PointFloat();
                            targetOffset.X = VC.X - targetOnDown.X;
                            targetOffset.Y = VC.Y - targetOnDown.Y;
                            MoveTargetLocationByMouse(mouseX, mouseY, targetOffset);
                            uint flags = 0;
                            bool cancelRendering = false;
                            JQB(ref cancelRendering);
                            if (cancelRendering == true)
                            {
                                flags = flags | 32768u;
                            }
                            ChildPropertyChanged(this, this, flags, "");
                        }
                    }
                }
                // While the annotation is selected, wheel changes are passed to the subclass hook
                // on every event.
                int wheelDelta = 0;
                wheelDelta = mouseArgs.Delta;
                HandleMouseWheelStateChanged(wheelDelta, eventType);
            }
            // Mouse up ends any gesture and forgets the resize nib. While selected, the method
            // returns here, so the move code below never runs on mouse up.
            if (eventType == MouseEventType.Up)
            {
                MC = -1;
                m_iResizeNibIndex = -1;
                KC = a.A;
                if (H)
                {
                    return handled;
                }
            }
            // Whole-annotation drag: it starts only from no gesture or an earlier drag, so a
            // resize or rotate in progress is never turned into a move, and it moves only when
            // m_bMoveByMouse is set. M and O are added to the values saved at mouse down.
            if (C == ObjectMouseState.Drag && ignoreMouse == false)
            {
                if (KC == a.A || KC == a.B)
                {
                    KC = a.B;
                    handled = true;
                    bool resizeByBoundaries = false;
                    if (m_bMoveByMouse)
                    {
                        // An AnnotationXY sized by axis-value boundaries moves by resizing through
                        // KQB, with -O, M, O and -M as the top, right, bottom and left changes.
                        if (this is AnnotationXY && ((AnnotationXY)this).m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
                        {
                            resizeByBoundaries = true;
                        }
                        if (resizeByBoundaries)
                        {
                            if (pageIndex == 0)
                            {
                                KQB(RC, RD, PC, TC, RC, -O, M, O, -M);
                            }
                            else if (pageIndex == 1)
                            {
                                KQB(SC, SD, QC, UC, SC, -O, M, O, -M);
                            }
                        }
                        else
                        {
                            // Other annotations change the stored location in the current
                            // coordinate system: axis values through the subclass hook and IQB,
                            // screen coordinates and relative offset directly, each raising its
                            // event.
                            bool cancelRendering = false;
                            if (m_locationCoordSystem == CoordinateSystem.AxisValues)
                            {
                                AdjustLocationAxisValueByMouseMove(pageIndex);
                                IQB(ref cancelRendering);
                            }
                            else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
                            {
                                m_pnLocationScreenCoords.m_fX = M + CE.X;
                                m_pnLocationScreenCoords.m_fY = O + CE.Y;
                                if (m_locationScreenCoordsChangedHandler != null)
                                {
                                    m_locationScreenCoordsChangedHandler(this, m_pnLocationScreenCoords.m_fX, m_pnLocationScreenCoords.m_fY, ref cancelRendering);
                                }
                            }
                            else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
                            {
                                m_pnLocationRelativeOffset.m_fX = M + DE.X;
                                m_pnLocationRelativeOffset.m_fY = O + DE.Y;
                                if (m_locationRelativeOffsetChangedHandler != null)
                                {
                                    m_locationRelativeOffsetChangedHandler(this, m_pnLocationRelativeOffset.m_fX, m_pnLocationRelativeOffset.m_fY, ref cancelRendering);
                                }
                            }
                            uint flags = 0;
                            if (cancelRendering == true)
                            {
                                flags = flags | 32768u;
                            }
                            ChildPropertyChanged(this, this, flags, "");
                        }
                    }
                }
            }
            return handled;
        }
        /// <summary>
        /// Picks the cursor by priority, and the first match wins. A drag shows the hand. Resize
        /// state, a resize gesture, or a hovered resize nib when resizing is allowed shows
        /// size-all. Rotation shows the rotate cursor by the same rule. A selected anchor gesture
        /// shows the hand. Any hovered resize nib, or a resize gesture with a nib index, shows
        /// size-all. Selection in a non-default state shows the hand. Otherwise the default cursor
        /// is used.
        /// </summary>
        public override void SetProperCursor()
        {
            if (C == ObjectMouseState.Drag)
            {
                SetChartCursor(Cursors.Hand);
            }
            else if (C == ObjectMouseState.Resize ||
                     KC == a.F ||
                     m_bAllowResizeByMouse == true && OC == b.F)
            {
                SetChartCursor(Cursors.SizeAll);
            }
            else if (C == ObjectMouseState.Rotate ||
                     KC == a.G ||
                     m_bAllowRotateByMouse == true && OC == b.G)
            {
                SetChartCursor(MouseCursors.Rotate);
            }
            else if (C == ObjectMouseState.Selected && KC == a.C)
            {
                SetChartCursor(Cursors.Hand);
            }
            else if (OC == b.F ||
                     KC == a.F && MC >= 0)
            {
                SetChartCursor(Cursors.SizeAll);
            }
            else if (H && C != ObjectMouseState.Default)
            {
                SetChartCursor(Cursors.Hand);
            }
            else
            {
                SetChartCursor(MouseCursors.Default);
            }
        }
        /// <summary>
        /// Subclass hooks: the base reports page 0 for every position and does nothing in the
        /// others.
        /// </summary>
        protected virtual int DetectMouseOverSweepPageIndex(int mouseX)
        {
            return 0;
        }
        protected virtual void ResetWheelState()
        {
        }
        protected virtual void AdjustLocationAxisValueByMouseMove(int iMouseOverSweepPageIndex)
        {
        }
        protected virtual void HandleMouseWheelStateChanged(int change, MouseEventType eventType)
        {
        }
        protected virtual void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
        {
        }
        protected virtual void MoveValueLocationByMouse(float fMouseX, float fMouseY, PointFloat pnRenderLocationCoordOnMouseDown)
        {
        }
        /// <summary>
        /// Default resize start: sets the resize gesture and the Resize state.
        /// </summary>
        protected virtual void HandleMouseOverResizeNib()
        {
            KC = a.F;
            C = ObjectMouseState.Resize;
        }
        /// <summary>
        /// Raises the mouse-down event.
        /// </summary>
        internal void FTB()
        {
            InvokeMouseDownEvent();
        }
        /// <summary>
        /// Default target start: sets the target-move gesture and keeps the state at Selecting.
        /// </summary>
        protected virtual void HandleMouseOverTargetNib()
        {
            KC = a.H;
            C = ObjectMouseState.Selecting;
        }
        /// <summary>
        /// Hit-tests one page's nibs with TH.P in priority order: anchor first, then the resize
        /// nibs from last to first so side nibs win over corners, then rotate, then target. The
        /// first hit sets OC and returns. Page -1 tests nothing.
        /// </summary>
        private void DetectNibUnderMouse(float x, float y, int pageIndex)
        {
            if (pageIndex == -1)
            {
                return;
            }
            A.U anchorNib = YB;
            A.U[] resizeNibs = UB;
            A.U rotateNib = WB;
            A.U targetNib = AC;
            if (pageIndex == 1)
            {
                anchorNib = ZB;
                resizeNibs = VB;
                rotateNib = XB;
                targetNib = BC;
            }
            if (global::A.TH.P(anchorNib, x, y))
            {
                OC = b.C;
                return;
            }
            if (resizeNibs != null)
            {
                int count = resizeNibs.Length;
                for (int index = count - 1; index >= 0; index--)
                {
                    if (global::A.TH.P(resizeNibs[index], x, y))
                    {
                        MC = index;
                        // The resize nib index is latched only on mouse down, so hovering over
                        // another nib during a drag does not switch the side being resized.
                        if (m_mouseEventType == MouseEventType.Down)
                        {
                            m_iResizeNibIndex = index;
                        }
                        OC = b.F;
                        return;
                    }
                }
            }
            if (global::A.TH.P(rotateNib, x, y))
            {
                OC = b.G;
                return;
            }
            if (global::A.TH.P(targetNib, x, y))
            {
                OC = b.H;
            }
        }
        /// <summary>
        /// Pixel change for one side. The grip offset (the mouse at selection minus the side
        /// midpoint) is subtracted from the center-to-mouse vector so that the side does not jump
        /// to the cursor. TH.F of that vector with the center-to-midpoint vector, minus 1, is
        /// scaled by the half extent: a result of 1.2 with half height 25 gives 5, and 1 gives 0.
        /// </summary>
        private float CalcEdgeResize(PointFloat edgeStart, PointFloat edgeEnd, float mouseX, float mouseY, float halfExtent, PointFloat center)
        {
            PointFloat edgeMid = new PointFloat();
            edgeMid.X = (edgeStart.X + edgeEnd.X) / 2;
            edgeMid.Y = (edgeStart.Y + edgeEnd.Y) / 2;
            SharpDX.Vector2 downOffset = new SharpDX.Vector2();
            downOffset.X = (float)VC.X - edgeMid.X;
            downOffset.Y = (float)VC.Y - edgeMid.Y;
            SharpDX.Vector2 centerToEdge = new SharpDX.Vector2();
            centerToEdge.X = edgeMid.X - center.X;
            centerToEdge.Y = edgeMid.Y - center.Y;
            SharpDX.Vector2 centerToMouse = new SharpDX.Vector2();
            centerToMouse.X = mouseX - center.X;
            centerToMouse.Y = mouseY - center.Y;
            SharpDX.Vector2 adjusted = new SharpDX.Vector2();
            adjusted.X = centerToMouse.X - downOffset.X;
            adjusted.Y = centerToMouse.Y - downOffset.Y;
            float ratio = global::A.TH.F(adjusted, centerToEdge);
            return halfExtent * (ratio - 1);
        }
        /// <summary>
        /// Same as CalcEdgeResize, but along the center-to-corner direction and scaled by the half
        /// diagonal.
        /// </summary>
        private float CalcCornerResize(PointFloat corner, float mouseX, float mouseY, float halfDiagonal, PointFloat center)
        {
            SharpDX.Vector2 downOffset = new SharpDX.Vector2();
            downOffset.X = (float)VC.X - corner.X;
            downOffset.Y = (float)VC.Y - corner.Y;
            SharpDX.Vector2 centerToCorner = new SharpDX.Vector2();
            centerToCorner.X = corner.X - center.X;
            centerToCorner.Y = corner.Y - center.Y;
            SharpDX.Vector2 centerToMouse = new SharpDX.Vector2();
            centerToMouse.X = mouseX - center.X;
            centerToMouse.Y = mouseY - center.Y;
            SharpDX.Vector2 adjusted = new SharpDX.Vector2();
            adjusted.X = centerToMouse.X - downOffset.X;
            adjusted.Y = centerToMouse.Y - downOffset.Y;
            float ratio = global::A.TH.F(adjusted, centerToCorner);
            return halfDiagonal * (ratio - 1);
        }
        /// <summary>
        /// Hit test that also records in OC what was hit. For an AnnotationXY limited to the graph
        /// margins, a point outside them misses at once. Nibs of page 0, then page 1, are tested
        /// first. Otherwise OC is set to B, and the fills, borders, text boxes and arrow parts of
        /// both pages are tried in turn. A full miss resets OC to A.
        /// </summary>
        public override bool IsMouseOver(int x, int y)
        {
            OC = b.A;
            if (this is AnnotationXY && (this as AnnotationXY).m_bLimitInsideGraphMargins == true)
            {
                Views.ViewXY.ViewXY viewXY = this.A as Views.ViewXY.ViewXY;
                if (viewXY != null && viewXY.B != null)
                {
                    if (y < viewXY.m_iMarginTop ||
                        viewXY.B.PM - viewXY.m_iMarginBottom < y ||
                        x < viewXY.m_iMarginLeft ||
                        viewXY.B.QM - viewXY.m_iMarginRight < x)
                    {
                        return false;
                    }
                }
            }
            DetectNibUnderMouse(x, y, 0);
            if (OC != b.A)
            {
                return true;
            }
            DetectNibUnderMouse(x, y, 1);
            if (OC != b.A)
            {
                return true;
            }
            // Set before the body tests, so every body hit below returns with OC at B.
            OC = b.B;
            if (QB != null &&
                global::A.TH.P(QB, x, y))
            {
                return true;
            }
            if (RB != null &&
                global::A.TH.P(RB, x, y))
            {
                return true;
            }
            if (MB != null &&
                global::A.TH.P(MB, x, y))
            {
                return true;
            }
            if (NB != null &&
                global::A.TH.P(NB, x, y))
            {
                return true;
            }
            // Text boxes are tested with the measured text size and the annotation angle. Page-1
            // text is tested only for an AnnotationXY, and only once AD has left float.MinValue.
            if (m_textStyle.m_bVisible == true)
            {
                if (global::A.TH.DB(new PointFloat(x, y), ZC, BD, new SizeFloat(m_rectTextMeasured.Width, m_rectTextMeasured.Height), m_dAngle))
                {
                    return true;
                }
                if (this is AnnotationXY && AD.X != float.MinValue)
                {
                    if (global::A.TH.DB(new PointFloat(x, y), AD, CD, new SizeFloat(m_rectTextMeasured.Width, m_rectTextMeasured.Height), m_dAngle))
                    {
                        return true;
                    }
                }
            }
            // Arrow line, begin and end of both pages; hitting the arrow also counts as the body.
            if (GB != null && global::A.TH.P(GB, x, y))
            {
                return true;
            }
            if (HB != null && global::A.TH.P(HB, x, y))
            {
                return true;
            }
            if (IB != null && global::A.TH.P(IB, x, y))
            {
                return true;
            }
            if (JB != null && global::A.TH.P(JB, x, y))
            {
                return true;
            }
            if (KB != null && global::A.TH.P(KB, x, y))
            {
                return true;
            }
            if (LB != null && global::A.TH.P(LB, x, y))
            {
                return true;
            }
            OC = b.A;
            return false;
        }
        /// <summary>
        /// Makes this annotation the owner of each serializable sub-object; if any of them reports
        /// a change, CQB drops the cached geometry. The outline style is not included.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool changed = base.SetSubNodeOwners(ownerNode);
            changed |= m_sizeScreenCoords.SetSubNodeOwners(this);
            changed |= m_pnLocationScreenCoords.SetSubNodeOwners(this);
            changed |= m_pnAnchor.SetSubNodeOwners(this);
            changed |= m_fill.SetSubNodeOwners(this);
            changed |= m_lineStyleBorder.SetSubNodeOwners(this);
            changed |= m_lineStyleArrow.SetSubNodeOwners(this);
            changed |= m_shadow.SetSubNodeOwners(this);
            changed |= m_textStyle.SetSubNodeOwners(this);
            changed |= m_pnLocationRelativeOffset.SetSubNodeOwners(this);
            changed |= m_nibStyle.SetSubNodeOwners(this);
            changed |= m_targetScreenCoord.SetSubNodeOwners(this);
            if (changed == true)
            {
                CQB();
            }
            return changed;
        }
        /// <summary>
        /// After loading, the NonSerialized caches are null. Owners are re-linked, and CQB
        /// recreates JC through SSB and drops all cached geometry. The snapshot arrays and VD are
        /// rebuilt, while PD and QD are left for CRB to assign.
        /// </summary>
        [SR.Serialization.OnDeserialized]
        protected void OnDeserialized(SR.Serialization.StreamingContext context)
        {
            SetSubNodeOwners(this);
            CQB();
            RD = new PointFloat[4];
            SD = new PointFloat[4];
            VD = new List<A.GH>();
        }
        /// <summary>
        /// A change relayed from the text style first clears the measured text and the cached
        /// geometry. Every change then goes on to the base with this annotation as relayer.
        /// </summary>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            if (relayer == this.m_textStyle)
            {
                m_rectTextMeasured = RectangleF.Empty;
                CQB();
            }
            base.ChildPropertyChanged(this, source, flags, param);
        }
        public override string ToString()
        {
            return "";
        }
        /// <summary>
        /// Each property setter below stores its value and calls ChildPropertyChanged with flags 0
        /// and an empty parameter. Object-valued properties go through a Set* helper, so null
        /// restores a default.
        /// </summary>
        [SFC.Description("Is annotation visible")]
        [SFC.DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// Changing the style changes which builders CRB and ZSB run.
        /// </summary>
        [SFC.Description("Style selects the main layout of annotation.")]
        [SFC.DefaultValue(AnnotationStyle.RectangleArrow)]
        public AnnotationStyle Style
        {
            get
            {
                return m_style;
            }
            set
            {
                m_style = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.Description("Nib style. Appearance of the mouse-interactive nibs.")]
        public AnnotationNibStyle NibStyle
        {
            get
            {
                return m_nibStyle;
            }
            set
            {
                SetNibStyle(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.Description("Location where the anchor point is placed, within the control.")]
        public PointFloatXY Anchor
        {
            get
            {
                return m_pnAnchor;
            }
            set
            {
                SetAnchor(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// Writes H directly. Unlike a mouse click, this neither calls CQB nor checks the mouse
        /// permissions.
        /// </summary>
        [SFC.Description("Is annotation in 'Selected' state, allowing resizing, rotating and anchor adjustment")]
        [SFC.DefaultValue(false)]
        public bool Selected
        {
            get
            {
                return H;
            }
            set
            {
                H = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.Description("Location as screen coordinates.")]
        public PointFloatXY LocationScreenCoords
        {
            get
            {
                return m_pnLocationScreenCoords;
            }
            set
            {
                SetLocationScreenCoords(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// Only mouse moves read this; it picks the value a drag writes.
        /// </summary>
        [SFC.Description("Location coordinate system selection.")]
        [SFC.DefaultValue(CoordinateSystem.ScreenCoordinates)]
        public CoordinateSystem LocationCoordinateSystem
        {
            get
            {
                return m_locationCoordSystem;
            }
            set
            {
                m_locationCoordSystem = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.DefaultValue(AnnotationTargetCoordinates.AxisValues)]
        [SFC.Description("Target coordinate system selection.")]
        public AnnotationTargetCoordinates TargetCoordinateSystem
        {
            get
            {
                return m_targetCoordSystem;
            }
            set
            {
                m_targetCoordSystem = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.Description("Target as screen coordinates.")]
        public PointFloatXY TargetScreenCoords
        {
            get
            {
                return m_targetScreenCoord;
            }
            set
            {
                SetTargetScreenCoords(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.Description("Location offset in pixels, relative to location")]
        public PointFloatXY LocationRelativeOffset
        {
            get
            {
                return m_pnLocationRelativeOffset;
            }
            set
            {
                SetLocationRelativeOffset(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.Description("Text style. Appearance of the text.")]
        public AnnotationTextStyle TextStyle
        {
            get
            {
                return m_textStyle;
            }
            set
            {
                SetTextStyle(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.Description("Size as screen coordinates.")]
        public SizeFloatXY SizeScreenCoords
        {
            get
            {
                return m_sizeScreenCoords;
            }
            set
            {
                SetSizeScreenCoords(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.DefaultValue(ArrowStyle.None)]
        [SFC.Description("Lead arrow style, in the beginning of line")]
        public ArrowStyle ArrowStyleBegin
        {
            get
            {
                return m_arrowStyleBegin;
            }
            set
            {
                m_arrowStyleBegin = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.Description("Lead arrow style, in Target location")]
        [SFC.DefaultValue(ArrowStyle.Arrow)]
        public ArrowStyle ArrowStyleEnd
        {
            get
            {
                return m_arrowStyleEnd;
            }
            set
            {
                m_arrowStyleEnd = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// Ratios below 0.000001, zero and negatives included, become 0.000001 so the square root
        /// is defined; 0.25 gives BE 0.5.
        /// </summary>
        [SFC.DefaultValue(1f)]
        [SFC.Description("Arrow end aspect ratio (width / height)")]
        public float ArrowEndAspectRatio
        {
            get
            {
                return m_fArrowEndAspectRatio;
            }
            set
            {
                m_fArrowEndAspectRatio = value;
                if (m_fArrowEndAspectRatio < 0.000001f)
                {
                    m_fArrowEndAspectRatio = 0.000001f;
                }
                BE = (float)Math.Sqrt(m_fArrowEndAspectRatio);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// For an AnnotationXY sized by axis-value boundaries, turning rotation on is refused and
        /// reported through B.XBC when B is set; turning it off is always accepted.
        /// </summary>
        [SFC.Description("Allow rotation by mouse")]
        [SFC.DefaultValue(true)]
        public bool RotateByMouse
        {
            get
            {
                return m_bAllowRotateByMouse;
            }
            set
            {
                bool rejected = false;
                if (this is AnnotationXY)
                {
                    AnnotationXY annotationXY = (AnnotationXY)this;
                    if (annotationXY.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
                    {
                        if (value == true)
                        {
                            rejected = true;
                            if (B != null)
                            {
                                B.XBC(ErrorType.InvalidPropertySetting, this, global::A.TI.B(15), "", true);
                            }
                        }
                    }
                }
                if (rejected == false)
                {
                    m_bAllowRotateByMouse = value;
                    ChildPropertyChanged(this, this, 0u, "");
                }
            }
        }
        /// <summary>
        /// The anchor-adjust permission also counts toward whether a click selects the annotation.
        /// </summary>
        [SFC.DefaultValue(true)]
        [SFC.Description("Allow anchor adjust by mouse")]
        public bool AnchorAdjustByMouse
        {
            get
            {
                return m_bAllowAnchorAdjustByMouse;
            }
            set
            {
                m_bAllowAnchorAdjustByMouse = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.Description("Allow resizing by mouse")]
        [SFC.DefaultValue(true)]
        public bool ResizeByMouse
        {
            get
            {
                return m_bAllowResizeByMouse;
            }
            set
            {
                m_bAllowResizeByMouse = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// The target-move permission controls only the target nib; it does not make a click select
        /// the annotation.
        /// </summary>
        [SFC.Description("Allow target move by mouse")]
        [SFC.DefaultValue(true)]
        public bool TargetMoveByMouse
        {
            get
            {
                return m_bAllowTargetMoveByMouse;
            }
            set
            {
                m_bAllowTargetMoveByMouse = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// The fill setter disposes the fill it replaces (see SetFill).
        /// </summary>
        [SFC.Description("Fill.")]
        public Fill Fill
        {
            get
            {
                return m_fill;
            }
            set
            {
                SetFill(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.Description("Shadow beneath the object.")]
        public Shadow Shadow
        {
            get
            {
                return m_shadow;
            }
            set
            {
                SetShadow(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.Description("Border line style.")]
        public LineStyle BorderLineStyle
        {
            get
            {
                return m_lineStyleBorder;
            }
            set
            {
                SetBorderLineStyle(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// Hiding the border skips the border objects and HD updates, but the rounded outline is
        /// still built.
        /// </summary>
        [SFC.DefaultValue(true)]
        [SFC.Description("Is border visible")]
        public bool BorderVisible
        {
            get
            {
                return m_bBorderVisible;
            }
            set
            {
                m_bBorderVisible = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        [SFC.Description("Arrow line style.")]
        public LineStyle ArrowLineStyle
        {
            get
            {
                return m_lineStyleArrow;
            }
            set
            {
                SetArrowLineStyle(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// The text setter clears the measurement cache, so TSB re-splits and re-measures.
        /// </summary>
        [SFC.DefaultValue("Annotation")]
        [SFC.Description("Annotation text")]
        public string Text
        {
            get
            {
                return m_strText;
            }
            set
            {
                SetText(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// Negative padding becomes 0; the value is passed to TH.C for text placement.
        /// </summary>
        [SFC.Description("Padding between text and borders when automatic size is used ")]
        [SFC.DefaultValue(12)]
        public int AutoSizePadding
        {
            get
            {
                return m_iAutoSizePadding;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                m_iAutoSizePadding = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// Nonzero angles are refused for an AnnotationXY sized by axis-value boundaries and
        /// reported through B.XBC; 0 is always accepted.
        /// </summary>
        [SFC.Description("Rotation angle, in degrees.")]
        [SFC.DefaultValue(typeof(Double), "0")]
        public double RotateAngle
        {
            get
            {
                return m_dAngle;
            }
            set
            {
                bool rejected = false;
                if (this is AnnotationXY)
                {
                    AnnotationXY annotationXY = (AnnotationXY)this;
                    if (annotationXY.m_sizing == AnnotationXYSizing.AxisValuesBoundaries)
                    {
                        if (value != 0d)
                        {
                            rejected = true;
                            if (B != null)
                            {
                                B.XBC(ErrorType.InvalidPropertySetting, this, global::A.TI.B(15), "", true);
                            }
                        }
                    }
                }
                if (rejected == false)
                {
                    m_dAngle = value;
                    ChildPropertyChanged(this, this, 0u, "");
                }
            }
        }
        /// <summary>
        /// Values below 1 become 1; the builders still shrink the radius to half the width or
        /// height of a small box.
        /// </summary>
        [SFC.Description("Rotation angle, in degrees.")]
        [SFC.DefaultValue(10)]
        public int CornerRoundRadius
        {
            get
            {
                return m_iCornerRoundRadius;
            }
            set
            {
                if (value < 1)
                {
                    value = 1;
                }
                m_iCornerRoundRadius = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
        /// <summary>
        /// Stored and reported up the owner chain; this class does not read it.
        /// </summary>
        [SFC.Description("Text is rendered on layers.")]
        [SFC.DefaultValue(false)]
        public bool LayerGrouping
        {
            get
            {
                return m_bLayerGrouping;
            }
            set
            {
                m_bLayerGrouping = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }
    }
}
