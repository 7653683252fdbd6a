/*
 * Implements a 3D pie chart view that owns a list of pie slices, a list of annotations, a material
 * and a legend box, and routes mouse input among them. Property setters clamp their values and
 * report changes through ChildPropertyChanged. For changes not relayed by the camera, that method
 * marks every slice for rendering and frees annotation graphics. UpdatePieValues caches the sum of
 * slice values under a private lock and attaches slices that have no parent to this view. The
 * mouse handlers mostly try items in one order (view title, scroll bars, legend box, annotations
 * from last to first, slice titles, then slices hit by a 3D pick ray) and stop at the first item
 * that handles the event. Construct or HandleDeserialization must run before UpdatePieValues,
 * because they create the lock object it uses.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.ComponentModel.Design.Serialization;

using A;
using SharpDX;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Views.View3D;

namespace Arction.LightningChartUltimate.Views.ViewPie3D
{
    /// <summary>
    /// 3D pie view class.
    /// </summary>
    [Serializable]
    [Description("3D pie view class.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class ViewPie3D : View3DBase
    {        
        /// <summary>
        /// Delegate for CameraViewChanged event
        /// </summary>
        [Description("Delegate for CameraViewChanged event")]
        public delegate void CameraViewChangedHandler(Camera3D newCameraViewPoint, ViewPie3D view, LightningChartUltimate chart);

        /// <summary>
        /// Delegate for DimensionsChanged event
        /// </summary>
        [Description("Delegate for DimensionsChanged event")]
        public delegate void DimensionsChangedHandler(double newWidth, double newHeight, double newDepth, ViewPie3D view, LightningChartUltimate chart);

        internal PieStyle3D m_enumPieStyle;
        /// <summary>
        /// Explode amount in percent. The setter turns negatives into 0 but sets no upper limit, so
        /// 150 stays 150.
        /// </summary>
        internal double m_dExplodePercent        = 10.0;
        /// <summary>
        /// Diameter of the inner hole in percent, held to 0..100 by the DonutInnerPercents setter.
        /// </summary>
        internal double m_dDonutInnerPercent     = 50.0;

        internal PieTitleStyle m_titlesStyle;
        /// <summary>
        /// Standard .NET numeric format string for numeric titles. With "0.0", the value 12.345
        /// renders as 12.3.
        /// </summary>
        internal string m_strTitlesNumberFormat  = "0.0";
        /// <summary>
        /// Edge rounding in percent, held to 0..100 by the Rounding setter.
        /// </summary>
        internal double m_dRoundingPercentage    = 5.0;
        /// <summary>
        /// Angle at which the first slice begins. It is stored as given, with no wrapping or
        /// clamping.
        /// </summary>
        internal double m_dStartAngle            = 0.0;
        /// <summary>
        /// The LightingScheme setter also rebuilds the lights through SetPredefinedLightingScheme.
        /// Assigning this field directly, as this initializer does, skips that call.
        /// </summary>
        internal LightingScheme m_lightingScheme = LightingScheme.DirectionalFromCamera;
        internal MaterialPie3D m_material;
        /// <summary>
        /// Slices in list order, which is also the order used for hit tests and handler calls. The
        /// Values setter replaces null with an empty list, so the loops over it never meet null.
        /// </summary>
        internal List<PieSlice> m_listPieItems = new List<PieSlice>();
        internal LegendBoxPie3D m_legendBox3DPie;
        /// <summary>
        /// Annotations. Every mouse handler walks this list from the last entry to the first.
        /// </summary>
        internal List<Annotation3DPie> m_listAnnotations = new List<Annotation3DPie>();
        /// <summary>
        /// Pie item count as last recorded by ListAddChanged. SetSubNodeOwners reports a change
        /// while this differs from the live list count. It is not serialized, so after
        /// deserialization it is 0 until ListAddChanged runs.
        /// </summary>
        [NonSerialized]
        internal int m_iListPieItemsCount = 0;
        /// <summary>
        /// Cached total of all slice values, rebuilt by UpdatePieValues while holding m_threadSync.
        /// It is not serialized, so it reads 0 after deserialization until that method runs again.
        /// </summary>
        [NonSerialized]
        internal double m_dSumOfValues = 0;
        /// <summary>
        /// Annotation count at the latest owner update
        /// </summary>
        [NonSerialized]
        private int m_iAnnotationCountCurrent;
        /// <summary>
        /// For synchronizing (thread safety)
        /// </summary>
        [NonSerialized]
        private Object m_threadSync;
        /// <summary>
        /// List of MousedMouseState instances
        /// </summary>
        List<MousedMouseState> m_listNearestMousedObjects;


        /// <summary>
        /// ViewPie3D constructor.
        /// </summary>
        /// <param name="owner">LightningChartUltimate instance that owns this chart instance.</param>
        public ViewPie3D(LightningChartUltimate owner)
          : base(owner)
        {
            // Runs after the base constructor. It creates the lock object, material and legend
            // box.
            Construct();
        }

        /// <summary>
        /// ViewPie3D constructor.
        /// </summary>
        public ViewPie3D()
        {
            // Uses the same setup as the owner constructor, but with no owner passed to the base.
            Construct();
        }

        /// <summary>
        /// Frees unmanaged DirectX resources associated with this ViewPie3D instance.
        /// </summary>
        public override void Dispose()
        {
            // Base resources are released first. The material and legend box are then disposed and
            // set to null, so a second Dispose call skips them.
            base.Dispose();
            
            if (m_material != null)
            {
                m_material.Dispose();
                m_material = null;
            }

            if (m_legendBox3DPie != null)
            {
                m_legendBox3DPie.Dispose();
                m_legendBox3DPie = null;
            }
        }


        /// <summary>
        /// Constructor common part.
        /// </summary>
        protected override void Construct()
        {
            // The lock object must exist before any UpdatePieValues call. The material and legend
            // box are created with this view as their owner.
            base.Construct();

            m_threadSync = new Object();

            this.CreateMaterial();
            this.CreateLegendBox3DPie();
        }


        /// <summary>
        /// Deserialization constructor common part.
        /// </summary>
        protected override void HandleDeserialization()
        {
            // m_threadSync is not serialized, so a deserialized instance has no lock until it is
            // recreated here. This happens before the base deserialization logic runs.
            m_threadSync = new Object();

            base.HandleDeserialization();
        }
        

        /// <summary>
        /// Replaces the material with a new one owned by this view. Any existing material is
        /// disposed first so its unmanaged resources are freed.
        /// </summary>
        private void CreateMaterial()
        {
            if (m_material != null)
            {
                m_material.Dispose();
            }

            m_material = new MaterialPie3D(this);
        }


        /// <summary>
        /// Replaces the legend box in the same way as CreateMaterial: the old one is disposed
        /// before a new one owned by this view is created.
        /// </summary>
        private void CreateLegendBox3DPie()
        {
            if (m_legendBox3DPie != null)
            {
                m_legendBox3DPie.Dispose();
            }

            m_legendBox3DPie = new LegendBoxPie3D(this);
        }


        /// <summary>
        /// When overridden in a derived class, creates a 3d camera object instance.
        /// </summary>
        protected override void CreateCamera()
        {
            base.CreateCamera();

            // Once the base camera exists, its placement is overwritten with the predefined pie
            // perspective.
            m_camera.SetPredefinedCamera(PredefinedCamera.PiePerspective);
        }


        /// <summary>
        /// When overridden in a derived class, creates a 3d dimensions object instance.
        /// </summary>
        protected override void CreateDimensions()
        {
            // The base dimensions are kept, except Y, which is set to 25 to match the Thickness
            // default of 25.0.
            base.CreateDimensions();

            //Adjust the default dimensions
            m_dimensions.m_fY = 25;
        }


        /// <summary>
        /// Takes a caller-supplied material and sets this view as its owner. A null value is
        /// replaced by a new default material, so m_material is never left null here.
        /// </summary>
        private void SetMaterial(MaterialPie3D value)
        {
            m_material = value;
            if (m_material != null)
            {
                m_material.SetSubNodeOwners(this);
            }
            else
            {
                CreateMaterial();
            }
        }


        /// <summary>
        /// Unlike SetMaterial, a null legend box is stored as null. Every mouse handler checks for
        /// that before using it.
        /// </summary>
        private void SetLegendBox3DPie(LegendBoxPie3D value)
        {
            m_legendBox3DPie = value;
            if (m_legendBox3DPie != null)
            {
                m_legendBox3DPie.SetSubNodeOwners(this);
            }
        }

        #region Properties

        /// <summary>
        /// List of lights.
        /// </summary>        
        [Description("List of lights.")]
        [Browsable(false)]
        public override List<Light3D> Lights 
        { 
            get 
            { 
                // Returns the live list, so callers edit the lights in place. The property has no
                // setter.
                return m_listLights; 
            } 
        }


        /// <summary>
        /// Dimensions (size) of the 3D chart view.
        /// </summary>        
        [Description("Dimensions (size) of the 3D chart view.")]
        [Browsable(false)]
        public override PointFloatXYZ Dimensions
        {
            get
            {
                // Returns the stored dimensions. Thickness reads and writes their Y component, and
                // SetPieSize rewrites all three.
                return m_dimensions;
            }
        }


        /// <summary>
        /// 3D pie draw style.
        /// </summary>
        [Description("3D pie draw style.")]
        [DefaultValue(PieStyle3D.Pie)]
        public PieStyle3D Style
        {
            get
            {
                return m_enumPieStyle;
            }

            set
            {
                m_enumPieStyle = value;
                // Like the other setters, this notifies through ChildPropertyChanged, which marks
                // every slice for rendering before passing the change on.
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }


        /// <summary>
        /// Explode percent.
        /// </summary>
        [Description("Explode percent.")]
        [DefaultValue(10.0)]
        public double ExplodePercents
        {
            get
            {
                return m_dExplodePercent;
            }

            set
            {
                // Only negatives are clamped. For example, -5 becomes 0 and 40 stays 40.
                m_dExplodePercent = value < 0 ? 0 : value;
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }


        /// <summary>
        /// Donut inner diameter, in percents.
        /// </summary>
        [Description("Donut inner diameter, in percents.")]
        [DefaultValue(50.0)]
        public double DonutInnerPercents
        {
            get
            {
                return m_dDonutInnerPercent;
            }

            set
            {
                // Clamped to 0..100. For example, 150 becomes 100 and -10 becomes 0.
                m_dDonutInnerPercent = value < 0 ? 0 : (value > 100 ? 100 : value);
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }


        /// <summary>
        /// Pie slice values.
        /// </summary>
        [Description("Pie slice values.")]
        public List<PieSlice> Values
        {
            get
            {
                return m_listPieItems;
            }

            set
            {
                // The list is adopted as given rather than copied. Each slice is attached to this
                // view, and a null list becomes an empty one.
                m_listPieItems = value;

                if (m_listPieItems != null)
                {
                    foreach (PieSlice sliceItem in m_listPieItems)
                    {
                        sliceItem.SetSubNodeOwners(this);
                    }
                }
                else
                {
                    m_listPieItems = new List<PieSlice>();
                }

                // The cached sum is recomputed for the new slices before the change is announced,
                // so listeners see a current total.
                UpdatePieValues();
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }


        /// <summary>
        /// Pie thickness.
        /// </summary>
        [Description("Pie thickness.")]
        [DefaultValue(25.0)]
        public double Thickness
        {
            get
            {
                // Thickness is the view's Y dimension, so SetPieSize also rescales it.
                return this.m_dimensions.Y;
            }

            set
            {
                // Negative input becomes 0. The double is narrowed to float, so the stored value
                // has float precision.
                this.m_dimensions.m_fY = (float)((value < 0) ? 0 : value);
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }


        /// <summary>
        /// Titles style
        /// </summary>
        [Description("Titles style")]
        [DefaultValue(PieTitleStyle.Titles)]
        public PieTitleStyle TitlesStyle
        {
            get { return m_titlesStyle; }
            // This setter and TitlesNumberFormat pass flag 0u, while the other property setters
            // pass 1024u.
            set { m_titlesStyle = value; ChildPropertyChanged(this, this, 0u, ""); }
        }


        /// <summary>
        /// Number formatting string used when a numeric titles style is selected
        /// </summary>
        [Description("Number formatting string used when a numeric titles style is selected")]
        [DefaultValue("0.0")]
        public string TitlesNumberFormat
        {
            get { return m_strTitlesNumberFormat; }
            set { m_strTitlesNumberFormat = value; ChildPropertyChanged(this, this, 0u, ""); }
        }


        /// <summary>
        /// Edge rounding percentage.
        /// </summary>
        [Description("Edge rounding percentage.")]
        [DefaultValue(5.0)]
        public double Rounding
        {
            get
            {
                return m_dRoundingPercentage;
            }

            set
            {
                // Clamped to 0..100. For example, 120 becomes 100 and -3 becomes 0.
                m_dRoundingPercentage = value < 0 ? 0 : value > 100 ? 100 : value;
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }


        /// <summary>
        /// Pie first item start angle.
        /// </summary>
        [Description("Pie first item start angle.")]
        [DefaultValue(0.0)]
        public double StartAngle
        {
            get
            {
                return m_dStartAngle;
            }

            set
            {
                // The angle is not normalized: 450 stays 450 rather than becoming 90.
                m_dStartAngle = value;
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }


        /// <summary>
        /// Lighting scheme.
        /// </summary>
        [Description("Lighting scheme.")]
        [DefaultValue(LightingScheme.DirectionalFromCamera)]
        public LightingScheme LightingScheme
        {
            get
            {
                return m_lightingScheme;
            }

            set
            {
                m_lightingScheme = value;
                // The lights are rebuilt from the chosen scheme before the change is announced.
                SetPredefinedLightingScheme(m_lightingScheme);
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }


        /// <summary>
        /// List of annotations.
        /// </summary>
        [Description("List of annotations.")]
        public List<Annotation3DPie> Annotations
        {
            get
            {
                return m_listAnnotations;
            }

            set
            {
                // The list is adopted as given, each annotation is attached to this view, and a
                // null list becomes an empty one.
                m_listAnnotations = value;

                if (m_listAnnotations != null)
                {
                    foreach (Annotation3DPie annotation in m_listAnnotations)
                    {
                        annotation.SetSubNodeOwners(this);
                    }
                }
                else
                    m_listAnnotations = new List<Annotation3DPie>();

                ChildPropertyChanged(this, 0, 0u, "");
            }
        }


        /// <summary>
        /// Pie material.
        /// </summary>
        [Description("Pie material.")]
        public MaterialPie3D Material
        {
            get
            {
                return m_material;
            }

            set
            {
                // A null value makes SetMaterial create a default material, so the getter does not
                // return null after this setter runs.
                SetMaterial(value);
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }


        /// <summary>
        /// Pie legend box.
        /// </summary>
        [Description("Pie legend box.")]
        public LegendBoxPie3D LegendBox3DPie
        {
            get
            {
                return m_legendBox3DPie;
            }

            set
            {
                // Null is accepted and stored, which hides the legend from the mouse handlers.
                SetLegendBox3DPie(value);
                ChildPropertyChanged(this, this, 1024u, "");
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Updates cached information of pie item values
        /// </summary>
        internal void UpdatePieValues()
        {
            // Set when some slice had no parent and was attached here. Only in that case are
            // slices and annotations invalidated.
            Boolean bSlices = false;

            // The sum is rebuilt while holding the lock on m_threadSync. SliceChanged runs only
            // after the lock is released.
            lock (m_threadSync)
            {
                m_dSumOfValues = 0;
                foreach (PieSlice sliceItem in m_listPieItems)
                {
                    if (sliceItem.m_pieParent == null)
                    {
                        sliceItem.SetSubNodeOwners(this);
                        bSlices = true;
                    }
                    // For example, slices of 10, 20 and 30 leave m_dSumOfValues at 60. An empty
                    // list leaves it at 0.
                    m_dSumOfValues += sliceItem.m_dValue;
                }
            }

            if (bSlices == true)
            {
                SliceChanged();
            }
        }


        /// <summary>
        /// Sets rendering needed true to pie slices and releases the annotation graphics
        /// </summary>
        internal void SliceChanged()
        {
            // Marks each slice as needing rendering and makes each annotation release its
            // graphics.
            foreach (PieSlice sliceItem in m_listPieItems)
            {
                sliceItem.m_bRenderingNeeded = true;
            }

            foreach (Annotation3DPie ann in m_listAnnotations)
            {
                ann.ReleaseGraphics();
            }
        }


        /// <summary>
        /// Frees the annotations graphics.
        /// </summary>
        protected override void FreeAnnotationsDrawData()
        {
            // Base annotation data is freed first. If the pie annotation list is null the method
            // returns; otherwise each pie annotation releases its graphics.
            base.FreeAnnotationsDrawData();

            if (m_listAnnotations == null)
                return;

            foreach (Annotation3DPie ann in m_listAnnotations)
            {
                ann.ReleaseGraphics();
            }
        }


        /// <summary>
        /// Handles mouse moved event of this chart instance.
        /// </summary>
        /// <param name="eventArguments">Provides data for mouse event.</param>
        /// <param name="eventType"><see cref="MouseEventType"/> instance that specifies the type of mouse event in question.</param>
        /// <param name="chart">The chart.</param>
        /// <returns>True if the event was handled by this view instance, other views will not be processed, false otherwise.</returns>
        protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {          
            // A view with no owner chart does not handle mouse movement.
            if (m_chartOwner == null)
                return false;

            // The legend's hover record is reset on every move. The legend branch below records a
            // hovered entry again only when its highlight loop finds one.
            if (m_legendBox3DPie != null)
            {
                m_legendBox3DPie.m_lastMousedOverSeries = null;
                m_legendBox3DPie.m_mousedOverSeries = null;
            }
            
            // The base view gets the move first. If it handles it, no pie item sees it.
            if (base.MouseMoved(eventArguments, eventType, chart))
                return true;

            // True when the mouse is not over the graph area. This value is passed to every item
            // handler below.
            bool bMouseOverObject = !this.m_bMouseIsOverGraph;

            int iMouseX = chart.m_iCurrMouseX;
            int iMouseY = chart.m_iCurrMouseY;
            // A move to the same pixel as the previous one is ignored.
            if (MoveOnSameCoordinate(iMouseX, iMouseY))
                return false;

            //try to give mouse handling to this one first
            MouseItemBase lastSelectedMouseItem = m_state.m_mouseState.m_mousedObject as MouseItemBase;
            MouseItemBase mouseObjectToCheckFirst = null;
            // While the camera is not rotating, an item still in an active state (not Idle,
            // IdleMouseOver or Release) gets the move first. If it declines, it stops being the
            // moused object. An Idle item is simply cleared.
            if (!m_bRotatingCamera && (m_state.m_mouseState.m_mousedObject is MouseItemBase))
            {
                if (lastSelectedMouseItem.State != MouseItemBase.ObjectMouseState.IdleMouseOver && lastSelectedMouseItem.State != MouseItemBase.ObjectMouseState.Idle && lastSelectedMouseItem.State != MouseItemBase.ObjectMouseState.Release)
                {
                    mouseObjectToCheckFirst = lastSelectedMouseItem;
                    if (HandleMouseMoveAction(eventArguments, bMouseOverObject, lastSelectedMouseItem))
                        return true;

                    m_state.m_mouseState.m_mousedObject = null;
                }
                else if (lastSelectedMouseItem.State == MouseItemBase.ObjectMouseState.Idle)
                    m_state.m_mouseState.m_mousedObject = null;
            }

            //Chart title mouse move check
            if (m_title.m_bVisible == true && m_title.m_bMouseInteraction == true && (object)m_title != (object)mouseObjectToCheckFirst)
            {
                // The reference test against mouseObjectToCheckFirst, here and in the later
                // checks, keeps the item that already had its turn from being tried twice.
                if (HandleMouseMoveAction(eventArguments, bMouseOverObject, this.m_title))
                    return true;
            }

            //Check mouse
            if (HandleScrollBarsMouseMove(eventArguments, bMouseOverObject, mouseObjectToCheckFirst))
                return true;
            
            // The legend is considered only when it exists, is visible, allows mouse interaction
            // and has not already had its turn.
            if (this.m_legendBox3DPie != null &&  this.m_legendBox3DPie.m_bVisible == true && m_legendBox3DPie.m_bMouseInteraction == true  && (object)this.m_legendBox3DPie != (object)mouseObjectToCheckFirst )
            {
                m_legendBox3DPie.m_lastMousedOverSeries = null;
                m_legendBox3DPie.m_mousedOverSeries     = null;

                Boolean bMouseMoveRedraw = false;

                // Entry highlighting runs only when the legend asks for it and the legend itself
                // is in IdleMouseOver.
                if (m_legendBox3DPie.m_bHighlightSeriesWhenMouseOverTitle == true && m_legendBox3DPie.m_state.m_mouseState.m_iMouseState == MouseItemBase.ObjectMouseState.IdleMouseOver)
                {
                    bool Highlight = false; 
                    foreach ( PieSlice pieSlice in m_listPieItems)
                    { 
                        // Each slice is cast to LegendBoxMouseObject so the pointer can be tested
                        // against that slice's legend entry.
                        LegendBoxMouseObject  mouseObj = (LegendBoxMouseObject)pieSlice;
                  
                        bool isHighlighted = false;
                        // isHighlighted holds the state before this move and isEndHL the state
                        // after it. When MousedSeries is not a PieSlice, both stay false and no
                        // event is raised.
                        bool isEndHL=false;
                        PieSlice  ser = mouseObj.MousedSeries as PieSlice;
                        if (ser !=null)
                        {
                            isHighlighted = ser.m_bHighlighted;
                            if (mouseObj.IsMouseOver(iMouseX, iMouseY, this.m_legendBox3DPie, this) == true)
                            {
                                ser.SetHighlight();
                                bMouseMoveRedraw = true;
                                Highlight = true;
                            }
                            else
                            {
                                ser.RemoveHighlight();

                                // A redraw is requested only if RemoveHighlight actually cleared a
                                // highlight.
                                if (isHighlighted != ser.m_bHighlighted)
                                {
                                    bMouseMoveRedraw = true;
                                }
                            }
                            isEndHL = ser.m_bHighlighted;
                        }
                        // A highlight change in either direction is reported to the legend box.
                        if (isHighlighted != isEndHL)
                            OnSliceHighlight(isEndHL, ser);
                    }
                    // When any entry is hovered, the hover is recorded and the legend becomes the
                    // moused object if none is set. Processing then stops.
                    if (Highlight == true)
                    {
                        m_legendBox3DPie.m_lastMousedOverSeries = m_legendBox3DPie.m_mousedOverSeries;
                        if (m_state.m_mouseState.m_mousedObject == null)
                            m_state.m_mouseState.m_mousedObject = m_legendBox3DPie;

                        return true;
                    }
                }
                
                // Otherwise the legend box is handled as an ordinary mouse item. If the loop above
                // changed a highlight, the legend is flagged for a state refresh.
                if (HandleMouseMoveAction(eventArguments, bMouseOverObject, this.m_legendBox3DPie) == true)
                {
                    if (bMouseMoveRedraw == true)
                    {
                        this.m_legendBox3DPie.m_bViewMouseStateChanged = true;
                    }
                    
                    return true;
                }
                // A highlight was removed but the legend did not handle the move. The event still
                // counts as handled.
                if (bMouseMoveRedraw == true)
                    return true;
            }

            //Check active Annotation mouse state
            int iNumberOfAnnotations = this.m_listAnnotations.Count;
            if (iNumberOfAnnotations > 0)
            {
                // Annotations are tried from the last in the list to the first. Hidden annotations
                // and the item already tried are skipped.
                for (int i = iNumberOfAnnotations - 1; i >= 0; i--)
                {
                    Annotation3DPie annotation = this.m_listAnnotations[i];
                    if (annotation.m_bVisible == true && (object)annotation != (object)mouseObjectToCheckFirst)
                    {
                        if (HandleMouseMoveAction(eventArguments, bMouseOverObject, annotation))
                            return true;
                    }
                }
            }

            //Check mouse
            foreach (PieSlice sliceItem in this.m_listPieItems)
            {
                // Slice titles are tried in list order.
                if (HandleMouseMoveAction(eventArguments, bMouseOverObject, sliceItem.m_title))
                    return true;
            }

            //Get Material 3D state
            m_vMousePick = this.m_val3DRenderer.GetProjectionRay(new SharpDX.Vector2(iMouseX, iMouseY));
            // A ray through the mouse pixel is stored in m_vMousePick for the slice handlers.
            // GetMousedPieItem returns the first sorted hit, or null when no slice is hit.
            object mousedPieItem = GetMousedPieItem(iMouseX, iMouseY, eventArguments.Button, m_vMousePick);

            if (mousedPieItem is PieSlice)
            {
                // A hit slice gets the action. With no hit, each slice other than the one already
                // tried gets the event in list order until one handles it.
                if (DoMouseAction_View(eventArguments, eventType, mousedPieItem as PieSlice, A.FC.None))
                    return true;
            }
            else
            {
                foreach (PieSlice ps in m_listPieItems)
                {
                    if ((object)ps != (object)mouseObjectToCheckFirst)
                    {
                        if (DoMouseAction_View(eventArguments, eventType, ps, A.FC.None))
                            return true;
                    }
                }
            }

            return false;
        }


        private void OnSliceHighlight(bool bHighlighted, PieSlice slice)
        {
            // Null slices are skipped. For any other slice, the legend box is told about the
            // highlight change.
            if (slice != null)
                m_legendBox3DPie.ItemHighlightChangedManually(bHighlighted, slice);
        }


        /// <summary>
        /// Handles mouse down event of this chart instance.
        /// </summary>
        /// <param name="eventArguments">Provides data for mouse event.</param>
        /// <param name="eventType"><see cref="MouseEventType"/> instance that specifies the type of mouse event in question.</param>
        /// <param name="chart">The chart.</param>
        /// <returns>True if the event was handled by this view instance, other views will not be processed, false otherwise.</returns>
        protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            if (m_chartOwner == null)
                return false;

            // The base handler's result is ignored here, unlike in MouseMoved, so pie items are
            // still tested.
            base.MouseDown(eventArguments, eventType, chart);

            bool bMouseOverObject = !this.m_bMouseIsOverGraph;

            int iMouseX = chart.m_iCurrMouseX;
            int iMouseY = chart.m_iCurrMouseY;

            //Title mouse state
            if (m_title != null && m_title.m_bVisible == true && m_title.m_bMouseInteraction == true && m_title.m_bMoveByMouse == true)
            {
                // The view title competes for the press only when it may be moved by mouse.
                if (HandleMouseDownAction(eventArguments, bMouseOverObject, this.m_title))
                    return true;
            }

            //Check mouse
            if (HandleScrollBarsMouseDown(eventArguments, eventType, bMouseOverObject))
                return true;

            if (this.m_legendBox3DPie != null && this.m_legendBox3DPie.m_bVisible == true && this.m_legendBox3DPie.m_bMouseInteraction == true)
            {
                // Both edges count as inside, so a press at exactly Right or Bottom is within the
                // legend. A slice whose checkbox or entry is under the press takes the event.
                // Which of the two tests is used depends on whether checkboxes are shown.
                if (iMouseX >= this.m_legendBox3DPie.m_borderRect.X && iMouseX <= this.m_legendBox3DPie.m_borderRect.Right &&
                iMouseY >= this.m_legendBox3DPie.m_borderRect.Y && iMouseY <= this.m_legendBox3DPie.m_borderRect.Bottom)
                {
                    //need to clear these for correct behavior
                    this.m_legendBox3DPie.m_lastMousedOverSeries = null;
                    this.m_legendBox3DPie.m_mousedOverSeries = null;

                    if (m_legendBox3DPie.m_bShowCheckboxes == true)
                    {
                        foreach (PieSlice pieSlice in m_listPieItems)
                        {
                            LegendBoxMouseObject mouseObj = (LegendBoxMouseObject)pieSlice;
                            if (mouseObj.IsCheckboxUnderMouse(iMouseX, iMouseY, m_legendBox3DPie, this) == true)
                                return true;
                        }
                    }
                    else
                    {
                        foreach (PieSlice pieSlice in m_listPieItems)
                        {
                            LegendBoxMouseObject mouseObj = (LegendBoxMouseObject)pieSlice;
                            if (mouseObj.IsUnderMouse(iMouseX, iMouseY, m_legendBox3DPie, this) == true)
                                return true;
                        }
                    }
                }

                // Presses that no entry takes fall through to the legend box itself.
                if (HandleMouseDownAction(eventArguments, bMouseOverObject, this.m_legendBox3DPie))
                    return true;
            }

            //Check active Annotation mouse state
            int iNumberOfAnnotations = m_listAnnotations.Count;
            if (iNumberOfAnnotations > 0)
            {
                // Annotations get the press from the last in the list to the first.
                for (int i = iNumberOfAnnotations - 1; i >= 0; i--)
                {
                    Annotation3DPie annotation = m_listAnnotations[i];
                    if (HandleMouseDownAction(eventArguments, bMouseOverObject, annotation))
                        return true;
                }
            }

            //Check mouse
            foreach (PieSlice sliceItem in m_listPieItems)
            {
                if (HandleMouseDownAction(eventArguments, bMouseOverObject, sliceItem.m_title))
                    return true;
            }

            //Get Material 3D state
            m_vMousePick = m_val3DRenderer.GetProjectionRay(new SharpDX.Vector2(iMouseX, iMouseY));
            // Only the first sorted hit from the pick gets the press.
            MouseItemBase mousedPieItem = GetMousedPieItem(iMouseX, iMouseY, eventArguments.Button, m_vMousePick) as MouseItemBase;
            if (mousedPieItem != null)
            {
                if (HandleMouseDownAction(eventArguments, bMouseOverObject, mousedPieItem) == true)
                    return true;
            }


            //Check mouse
            Boolean movingViewportAllowed = ((eventArguments.Button == System.Windows.Forms.MouseButtons.Left && m_zoomPanOptions.LeftMouseButtonAction == MouseButtonAction3D.Rotate)
                    || (eventArguments.Button == System.Windows.Forms.MouseButtons.Right && m_zoomPanOptions.RightMouseButtonAction == MouseButtonAction3D.Rotate));

            // When this button is mapped to rotation, the press point, camera target and location,
            // view and projection matrices, and rotation angles are saved as the starting state of
            // the drag.
            if (movingViewportAllowed == true)
            {
                m_bRotatingCamera = true;

                //background is pick                 
                m_pointPanStart = new PointInt(iMouseX, iMouseY);

                m_vPanStartCamTarget = new Vector3(m_camera.m_target.m_fX, m_camera.m_target.m_fY, m_camera.m_target.m_fZ);
                m_vPanStartCamLocation = m_camera.m_vLocation;
                m_panStartCamViewMtx = m_camera.m_viewMatrix;
                m_panStartCamProjMtx = m_camera.m_projectionMatrix;

                m_dCamRotationXOnStart = m_camera.m_dRotationX;
                m_dCamRotationYOnStart = m_camera.m_dRotationY;
                m_dCamRotationZOnStart = m_camera.m_dRotationZ;
            }


            // This is the same test for panning. Each button maps to a single action, so at most
            // one of the rotate and pan branches runs.
            movingViewportAllowed = ((eventArguments.Button == System.Windows.Forms.MouseButtons.Left && m_zoomPanOptions.LeftMouseButtonAction == MouseButtonAction3D.Pan)
                    || (eventArguments.Button == System.Windows.Forms.MouseButtons.Right && m_zoomPanOptions.RightMouseButtonAction == MouseButtonAction3D.Pan));

            if (movingViewportAllowed == true)
            { 
                m_bPanning = MouseButtonAction3D.Pan;

                //background is pick                 
                m_pointPanStart = new PointInt(iMouseX, iMouseY);

                m_vPanStartCamTarget = new Vector3(m_camera.m_target.m_fX, m_camera.m_target.m_fY, m_camera.m_target.m_fZ);
                m_vPanStartCamLocation = m_camera.m_vLocation;
                m_panStartCamViewMtx = m_camera.m_viewMatrix;
                m_panStartCamProjMtx = m_camera.m_projectionMatrix;

                // Starting a pan returns false, as does starting a rotation.
                return false;
            }

            return false;
        }


        /// <summary>
        /// Handles mouse clicked event of this chart instance.
        /// </summary>
        /// <param name="eventArguments">Provides data for mouse event.</param>
        /// <param name="eventType"><see cref="MouseEventType"/> instance that specifies the type of mouse event in question.</param>
        /// <param name="chart">The chart.</param>
        /// <returns>True if the event was handled by this view instance, other views will not be processed, false otherwise.</returns>
        protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            // The base handler runs first and its result is ignored.
            base.MouseClicked(eventArguments, eventType, chart);

            bool bMouseOverObject = !this.m_bMouseIsOverGraph;

            int iMouseX = chart.m_iCurrMouseX;
            int iMouseY = chart.m_iCurrMouseY;

            //Title clicked check
            if (m_title.m_bVisible == true && m_title.m_bMouseInteraction == true)
            {
                // If the title is in any state other than Idle after the click, it becomes the
                // moused object and processing ends.
                m_title.HandleMouseClicked_Object(eventArguments, eventType, A.FC.None, true, bMouseOverObject);

                if (m_title.m_state.m_mouseState.m_iMouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    m_state.m_mouseState.m_mousedObject = m_title;
                    return true;
                }
            }

            //Check mouse wich scroll bar is clicked
            if (HandleScrollBarsClicked(eventArguments, eventType, bMouseOverObject))
            {
                return true;
            }

            //Check mouse wich legend box object is clicked
            if (this.m_legendBox3DPie != null && this.m_legendBox3DPie.m_bVisible == true && this.m_legendBox3DPie.m_bMouseInteraction == true)
            {
                // As in MouseDown, a click inside the legend border on a checkbox or entry is
                // taken by that slice.
                if (iMouseX >= this.m_legendBox3DPie.m_borderRect.X && iMouseX <= this.m_legendBox3DPie.m_borderRect.Right &&
                    iMouseY >= this.m_legendBox3DPie.m_borderRect.Y && iMouseY <= this.m_legendBox3DPie.m_borderRect.Bottom)
                {
                    m_legendBox3DPie.m_lastMousedOverSeries = null;
                    m_legendBox3DPie.m_mousedOverSeries = null;

                    //check whether the mouse state say the selected object is the checkbox of the series
                    if (this.m_legendBox3DPie.m_bShowCheckboxes == true)
                    {
                        foreach (PieSlice pieSlice in this.m_listPieItems)
                        {
                            LegendBoxMouseObject mouseObj = (LegendBoxMouseObject)pieSlice;
                            if (mouseObj.IsCheckboxUnderMouse(iMouseX, iMouseY, m_legendBox3DPie, this) == true)
                                return true;
                        }
                    }
                    else //check whether the mouse state says that the series is under the mouse
                    {
                        foreach (PieSlice pieSlice in this.m_listPieItems)
                        {
                            LegendBoxMouseObject mouseObj = (LegendBoxMouseObject)pieSlice;
                            if (mouseObj.IsUnderMouse(iMouseX, iMouseY, m_legendBox3DPie, this) == true)
                                return true;
                        }
                    }


                }

                // A click that no entry takes goes to the legend box object. If that leaves it in
                // a state other than Idle, it becomes the moused object.
                m_legendBox3DPie.HandleMouseClicked_Object(eventArguments, eventType, A.FC.None, false, bMouseOverObject);

                if (m_legendBox3DPie.m_state.m_mouseState.m_iMouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    m_state.m_mouseState.m_mousedObject = m_legendBox3DPie;
                    return true;
                }
            }

            //Check active annotation clicked state
            for (int i = m_listAnnotations.Count - 1; i >= 0; i--)
            {
                // Annotations are tried from last to first, and the first one that leaves Idle
                // wins.
                Annotation3DPie annotation = m_listAnnotations[i];

                annotation.HandleMouseClicked_Object(eventArguments, eventType, A.FC.None, false, false);

                if (annotation.m_state.m_mouseState.m_iMouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    m_state.m_mouseState.m_mousedObject = annotation;

                    // Selecting one annotation clears the selection on every other one and frees
                    // their graphics. A single notification follows only if some annotation
                    // actually changed.
                    if (annotation.m_bIsSelected == true)
                    {
                        //deselect the other annotations
                        Boolean redraw = false;

                        foreach (Annotation3DPie annotationIterate in m_listAnnotations)
                        {
                            if (((object)annotationIterate != (object)annotation)
                                && annotationIterate.m_bIsSelected == true)
                            {
                                annotationIterate.m_bIsSelected = false;
                                annotationIterate.ReleaseGraphics();
                                redraw = true;
                            }
                        }

                        if (redraw == true)
                            ChildPropertyChanged(this, this, 0u, "");
                    }

                    return true;
                }
            }

            //Check mouse wich series title is clicked
            foreach (PieSlice sliceItem in this.m_listPieItems)
            {
                SeriesTitle3D sliceTitle = sliceItem.m_title;
                // Each slice title is tried in list order, and the first one left in a state other
                // than Idle becomes the moused object.
                sliceTitle.HandleMouseClicked_Object(eventArguments, eventType, A.FC.None, true, bMouseOverObject);

                if (sliceTitle.m_state.m_mouseState.m_iMouseState != MouseItemBase.ObjectMouseState.Idle)
                {
                    //This is okay to do, because only one of the MouseItemBase instances can be mouse state other than idle at the given time.
                    m_state.m_mouseState.m_mousedObject = sliceTitle;
                    return true;
                }
            }
            
            //Get Material 3D state
            m_vMousePick = m_val3DRenderer.GetProjectionRay(new SharpDX.Vector2(iMouseX, iMouseY));
            // The 3D pick runs only after every 2D item has declined the click.
            MouseItemBase mousedPieItem = GetMousedPieItem(iMouseX, iMouseY, eventArguments.Button, m_vMousePick) as MouseItemBase;

            if (mousedPieItem != null)
            {
                // Only a slice gets the view-level event here. Any hit item that is not Idle
                // afterwards is kept as the moused object.
                if ((object)mousedPieItem is PieSlice)
                {
                    (mousedPieItem as PieSlice).HandleMouseEvent_View(eventArguments, eventType, m_vMousePick, A.FC.MouseButton);
                }

                //This is okay to do, because only one of the MouseItemBase instances can be mouse state other than idle at the given time.
                if (mousedPieItem.State != MouseItemBase.ObjectMouseState.Idle)
                {
                    m_state.m_mouseState.m_mousedObject = mousedPieItem;
                    return true;                    
                }
            }

            return false;
        }


        /// <summary>
        /// Handles mouse up event of this chart instance.
        /// </summary>
        /// <param name="eventArguments">Provides data for mouse event.</param>
        /// <param name="eventType"><see cref="MouseEventType"/> instance that specifies the type of mouse event in question.</param>
        /// <param name="chart">The chart.</param>
        /// <returns>True if the event was handled by this view instance, other views will not be processed, false otherwise.</returns>
        protected override bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
        {
            if (m_chartOwner == null)
                return false;

            // Unlike the other handlers, the release reaches the title, scroll bars, legend box,
            // annotations and slice titles without stopping at the first one. The two flags
            // accumulate across these calls through ref.
            bool bMouseOverObject = !this.m_bMouseIsOverGraph;
            bool bAllowSetIdleMouseState = true;
            bool bMouseHandled = false;

            int iMouseX = chart.m_iCurrMouseX;
            int iMouseY = chart.m_iCurrMouseY;

            if (m_title.m_bVisible == true && m_title.m_bMouseInteraction == true)
            {
                HandleMouseUpAction(eventArguments, eventType, bMouseOverObject, ref bAllowSetIdleMouseState, ref bMouseHandled, m_title);
            }

            //Check mouse
            HandleScrollBarsMouseUp(eventArguments, eventType, bMouseOverObject, ref bAllowSetIdleMouseState, ref bMouseHandled);

            //Check mouse
            if (m_legendBox3DPie != null && this.m_legendBox3DPie.m_bVisible == true && this.m_legendBox3DPie.m_bMouseInteraction == true)
            {
                // A release on a legend checkbox or entry is taken by the matching slice and ends
                // processing.
                if (iMouseX >= this.m_legendBox3DPie.m_borderRect.X && iMouseX <= this.m_legendBox3DPie.m_borderRect.Right &&
                iMouseY >= this.m_legendBox3DPie.m_borderRect.Y && iMouseY <= this.m_legendBox3DPie.m_borderRect.Bottom)
                {
                    //need to clear these for correct behavior
                    m_legendBox3DPie.m_lastMousedOverSeries = null;
                    m_legendBox3DPie.m_mousedOverSeries = null;

                    //check whether the mouse state say the selected object is the checkbox of the series
                    if (m_legendBox3DPie.m_bShowCheckboxes == true)
                    {
                        foreach (PieSlice pieSlice in m_listPieItems)
                        {
                            LegendBoxMouseObject mouseObj = (LegendBoxMouseObject)pieSlice;
                            if (mouseObj.IsCheckboxReleasedUnderMouse(iMouseX, iMouseY, m_legendBox3DPie, this) == true)
                            {
                                // The released checkbox toggles the slice's explode flag only when
                                // m_lastMousedOverSeries is non-null at this point, after being
                                // cleared above. The event is consumed either way.
                                if (m_legendBox3DPie.m_lastMousedOverSeries != null)
                                {
                                    pieSlice.m_bExplode = !pieSlice.m_bExplode;
                                }

                                return true;
                            }
                        }
                    }
                    else //check whether the mouse state says that the series is under the mouse
                    {
                        foreach (PieSlice pieSlice in m_listPieItems)
                        {
                            LegendBoxMouseObject mouseObj = (LegendBoxMouseObject)pieSlice;
                            if (mouseObj.IsReleasedUnderMouse(iMouseX, iMouseY, m_legendBox3DPie, this) == true)
                                return true;
                        }

                    }
                }

                // Releases that no entry takes go to the legend box itself.
                HandleMouseUpAction(eventArguments, eventType, bMouseOverObject, ref bAllowSetIdleMouseState, ref bMouseHandled, m_legendBox3DPie);
            }

            //Check active annotation mouse state
            int iNumberOfAnnotations = this.m_listAnnotations.Count;
            if (iNumberOfAnnotations > 0)
            {
                for (int i = iNumberOfAnnotations - 1; i >= 0; i--)
                {
                    Annotation3DPie annotation = this.m_listAnnotations[i];
                    // Every annotation gets the release, from the last in the list to the first.
                    HandleMouseUpAction(eventArguments, eventType, bMouseOverObject, ref bAllowSetIdleMouseState, ref bMouseHandled, annotation);
                }
            }

            foreach (PieSlice sliceItem in m_listPieItems)
            {
                // Every slice title gets the release.
                HandleMouseUpAction(eventArguments, eventType, bMouseOverObject, ref bAllowSetIdleMouseState, ref bMouseHandled, sliceItem.m_title);
            }


            m_vMousePick = m_val3DRenderer.GetProjectionRay(new SharpDX.Vector2(iMouseX, iMouseY));
            // The pick is repeated at the release point. This also refills
            // m_listNearestMousedObjects for the idle reset below.
            MouseItemBase mousedPieItem = GetMousedPieItem(iMouseX, iMouseY, eventArguments.Button, m_vMousePick) as MouseItemBase;

            if (mousedPieItem != null)
            {
                Boolean itemMovedByMouseOptionValue = false;

                if ((object)mousedPieItem is PieSlice)
                {
                    // The slice's boolean result decides whether this release is claimed by the
                    // slice.
                    itemMovedByMouseOptionValue = ((PieSlice)(object)mousedPieItem).HandleMouseEvent_View(eventArguments, eventType, m_vMousePick, A.FC.MouseButton);
                }

                if (itemMovedByMouseOptionValue == true)
                {
                    // If an earlier item already blocked the idle reset, the slice is returned to
                    // idle right away. It can still become the moused object when none is set.
                    if (bAllowSetIdleMouseState == false)
                        ViewBase.SetMousedItemToIdle(mousedPieItem);

                    if (m_state.m_mouseState.m_mousedObject == null)
                        m_state.m_mouseState.m_mousedObject = mousedPieItem;

                    bAllowSetIdleMouseState = false;
                    bMouseHandled = true;
                }
            }

            //Set the previosly mouse items idle state
            if (m_listNearestMousedObjects.Count > 1)
            {
                // Every hit after the first in the latest pick is set to idle, so only the
                // first-ranked slice keeps its state.
                for (int i = 1; i < m_listNearestMousedObjects.Count; i++)
                {
                    MouseItemBase mousedItem = m_listNearestMousedObjects[i].Object as MouseItemBase;
                    ViewBase.SetMousedItemToIdle(mousedItem);
                }
            }

            return bMouseHandled;
        }


        /// <summary>
        /// Handles mouse wheel event of this chart instance.
        /// </summary>
        /// <param name="eventArguments">Provides data for mouse event.</param>
        /// <param name="chart">The chart.</param>
        /// <returns>True if the event was handled by this view instance, other views will not be processed, false otherwise.</returns>
        public override bool MouseWheelScrolled(MouseEventArgs eventArguments, LightningChartUltimate chart)
        {
            bool bMouseOverObject = !this.m_bMouseIsOverGraph;
            //Try to give mouse handling to this one first
            MouseItemBase lastSelectedMouseItem = m_state.m_mouseState.m_mousedObject as MouseItemBase;

            // While the camera is not rotating, an item in an active state gets the wheel as a
            // click-style event. It keeps the event if it stays non-Idle; otherwise the base view
            // handles the wheel.
            if (!m_bRotatingCamera && (m_state.m_mouseState.m_mousedObject is MouseItemBase))
            {
                if (lastSelectedMouseItem.State != MouseItemBase.ObjectMouseState.IdleMouseOver && lastSelectedMouseItem.State != MouseItemBase.ObjectMouseState.Idle)
                {
                    lastSelectedMouseItem.HandleMouseClicked_Object(eventArguments, MouseEventType.WheelScrolled, A.FC.None, false, bMouseOverObject);
                    if (lastSelectedMouseItem.State != MouseItemBase.ObjectMouseState.Idle)
                        return true;
                }
            }


            if (base.MouseWheelScrolled(eventArguments, chart) == true)
                return true;

            return false;
        }


        /// <summary>
        /// Handles action of a mouse event on chart area.
        /// </summary>
        /// <param name="eventArguments">Provides data for mouse event.</param>
        /// <param name="eventType"><see cref="MouseEventType"/> instance that specifies the type of mouse event in question.</param>
        /// <param name="mouseObject">MouseItemBase instance that is under mouse in question.</param>
        /// <param name="modifiersOnThisEvent">Event modifiers to be handled.</param>
        /// <returns>Returns true if mouse action was destined to chart item that was under the mouse.</returns>
        internal override bool DoMouseAction_View(MouseEventArgs eventArguments, MouseEventType eventType, MouseItemBase mouseObject, A.FC modifiersOnThisEvent)
        {
            Boolean bHandled = false;

            // Items that are not slices take the base path. Slices receive the event together with
            // the pick ray from the latest mouse handler.
            if ((object)mouseObject is PieSlice)
            {
                (mouseObject as PieSlice).HandleMouseEvent_View(eventArguments, eventType, m_vMousePick, modifiersOnThisEvent);
            }
            else
            {
                return base.DoMouseAction_View(eventArguments, eventType, mouseObject, modifiersOnThisEvent);
            }

            // && binds tighter than ||, so IdleMouseOver counts here only for the current moused
            // object. Drag, Resize, Rotate, the selecting states and Selected count for any
            // object. For example, a slice in Drag that is not the moused object still lands here.
            if ((object)mouseObject == m_state.m_mouseState.m_mousedObject
                   && mouseObject.State == MouseItemBase.ObjectMouseState.IdleMouseOver
                   || mouseObject.State == MouseItemBase.ObjectMouseState.Drag
                   || mouseObject.State == MouseItemBase.ObjectMouseState.Resize 
                   || mouseObject.State == MouseItemBase.ObjectMouseState.Rotate 
                   || mouseObject.State == MouseItemBase.ObjectMouseState.Selecting
                   || mouseObject.State == MouseItemBase.ObjectMouseState.ContextMenuSelecting
                   || mouseObject.State == MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting
                   || mouseObject.State == MouseItemBase.ObjectMouseState.Selected)
            {
                mouseObject.m_bViewMouseStateChanged = true;
                bHandled = true;
                if (m_state.m_mouseState.m_mousedObject == null)
                    m_state.m_mouseState.m_mousedObject = mouseObject;
            }
            else if (mouseObject.State == MouseItemBase.ObjectMouseState.IdleMouseOver
                   || mouseObject.State == MouseItemBase.ObjectMouseState.Release)
            {
                // This branch is reached for IdleMouseOver on an object other than the moused one,
                // or for Release. The object claims the mouse only when no other object holds it.
                if (m_state.m_mouseState.m_mousedObject == null)
                    m_state.m_mouseState.m_mousedObject = mouseObject;
                
                bHandled = true;
            }
            else if (mouseObject.State == MouseItemBase.ObjectMouseState.Idle && (object)mouseObject == m_state.m_mouseState.m_mousedObject)
            {
                // An Idle object that was the moused object gives up that role, except a selected
                // annotation, which keeps it.
                if (mouseObject is AnnotationBase)
                {
                    AnnotationBase atn = mouseObject as AnnotationBase;
                    if (atn.m_bIsSelected == false)
                        m_state.m_mouseState.m_mousedObject = null;
                }
                else
                    m_state.m_mouseState.m_mousedObject = null;
            }

            return bHandled;
        }

        
        /// <summary>
        /// Returns the object that is under mousePoint from list etc.
        /// </summary>
        /// <param name="iX">X coordinate of mouse.</param>
        /// <param name="iY">Y coordinate of mouse.</param>
        /// <param name="mouseButton">Mouse button press state.</param>
        /// <param name="mousePickRay">Mouse pick ray.</param>
        /// <returns>The nearest under mouse object by first prioritizing selected items and after that the nearest positive distance to mouse.</returns>
        internal object GetMousedPieItem(int iX, int iY, MouseButtons mouseButton, SharpDX.Ray mousePickRay)
        {
            object minObject = null;
            // The hit list is reused between calls and cleared each time. MouseUp reads what this
            // call leaves in it.
            if (m_listNearestMousedObjects == null)
                m_listNearestMousedObjects = new List<MousedMouseState>(10);
            else
                m_listNearestMousedObjects.Clear();

            float distance = -1;

            {
                foreach (PieSlice PieItem in m_listPieItems)
                {
                    // Each slice reports whether the ray hits it and at what distance. Each hit is
                    // recorded together with the mouse button.
                    if (PieItem.GetMousedState3DPie(iX, iY, mousePickRay, out distance))
                    {
                        MousedMouseState mStats = new MousedMouseState();
                        mStats.Object = PieItem;
                        mStats.Distance = distance;
                        mStats.Button = mouseButton;
                        m_listNearestMousedObjects.Add(mStats);
                    }
                }



                if (m_listNearestMousedObjects.Count > 0)
                {
                    Comparison<MousedMouseState> comparer = null;

                    // The hits are sorted with View3D.CompareByIsSelectedAndDistance and the first
                    // entry is returned. The result is null when no slice was hit.
                    comparer = new Comparison<MousedMouseState>(View3D.View3D.CompareByIsSelectedAndDistance);

                    m_listNearestMousedObjects.Sort(comparer);
                    minObject = m_listNearestMousedObjects[0].Object;
                }
                else
                    minObject = null;

                return minObject;
            }
        }

        /// <summary>
        /// Set the width, thickness and depth of the pie in relation to current width.
        /// </summary>
        /// <param name="size">Width of the pie.</param>
        public void SetPieSize(float size)
        {
            // The ratio is taken before the width changes. For example, width 100 and thickness 25
            // resized to 200 give a multiplier of 2, X and Z of 200, and Y of 50. Depth is set to
            // the new width whatever it was before.
            float fSizeMultiplier = size / this.m_dimensions.m_fX;
            this.m_dimensions.m_fX = size;
            this.m_dimensions.m_fZ = size;
            this.m_dimensions.m_fY = this.m_dimensions.m_fY * fSizeMultiplier;

            ChildPropertyChanged(this, this, 1024u, "");
        }


        /// <summary>
        /// Camera viewpoint has changed
        /// </summary>
        [Description("Camera viewpoint has changed")]
        public event CameraViewChangedHandler CameraViewChanged;

        /// <summary>
        /// Dimensions have changed
        /// </summary>
        [Description("Dimensions have changed")]
        public event DimensionsChangedHandler DimensionsChanged;

        /// <summary>
        /// Executed after object is deserialized.
        /// </summary>
        /// <param name="context">Serialization context.</param>
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            base.OnDeserialized(context);

            // Once the object graph is rebuilt, this sets this view as owner of the material,
            // legend box, slices and annotations.
            SetSubNodeOwners(this);
        }
        #endregion

        #region Child events

        protected override void ItemListChanged(object sender, ListChangedEventArgs e)
        {
            base.ItemListChanged(sender, e);

            // Only changes to the pie slice list refresh the cached sum. Other lists go only to
            // the base handler.
            if (sender == m_listPieItems)
            {
                this.UpdatePieValues();
            }
        }


        /// <summary>
        /// Handles a child property change. Raises ChartPropertyChanged event.
        /// </summary>
        /// <param name="relayer">Hierarchical object that relayed this event from originator.</param>
        /// <param name="source">Originator object.</param>
        /// <param name="flags">A flag to indicate what type of legend should be updated.</param>
        /// <param name="param">There are no params with this event.</param>
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Changes relayed by the camera leave slice rendering and annotation graphics
            // untouched. Every other change invalidates them.
            if (!(relayer is Camera3D))
            {
                SliceChanged();
            }

            // The change is passed on with this view as the relayer, whoever relayed it here.
            base.ChildPropertyChanged(this, source, flags, param);
        }


        /// <summary>
        /// Sets owner node that subscribes to the events of this node and all sub nodes.
        /// </summary>
        /// <param name="ownerNode">Owner node.</param>
        /// <returns>True if owner was found. false otherwise.</returns>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // bReturnValue ORs in each child's result, so a true from the base or from any child
            // makes the result true.
            bool bReturnValue = base.SetSubNodeOwners(ownerNode);

            if (m_material != null)
            {
                bReturnValue |= m_material.SetSubNodeOwners(this);
            }

            if (m_legendBox3DPie != null)
            {
                bReturnValue |= m_legendBox3DPie.SetSubNodeOwners(this);
            }

            foreach (PieSlice sliceItem in m_listPieItems)
            {
                bReturnValue |= sliceItem.SetSubNodeOwners(this);
            }

            foreach (Annotation3DPie annotation in m_listAnnotations)
            {
                bReturnValue |= annotation.SetSubNodeOwners(this);
            }

            // The annotation count is remembered here, so a change in it reports true only once.
            // The pie count is compared with m_iListPieItemsCount, which only ListAddChanged
            // updates, so that check stays true until ListAddChanged runs.
            if (this.m_iAnnotationCountCurrent != m_listAnnotations.Count)
            {
                bReturnValue = true;
                this.m_iAnnotationCountCurrent = m_listAnnotations.Count;
            }

            if (m_iListPieItemsCount != m_listPieItems.Count)
            {
                bReturnValue = true;
            }

            return bReturnValue;
        }
        #endregion

        #region Virtual method for real view type

        /// <summary>
        /// Raises CameraViewChanged event
        /// </summary>
        protected override void RaiseCameraViewChangedEvent()
        {
            // Nothing happens without subscribers. Otherwise the event runs through the owner's
            // Invoke with an argument array that matches CameraViewChangedHandler.
            if (CameraViewChanged != null)
            {
                m_chartOwner.Invoke(CameraViewChanged,
                             new object[] { m_camera, this, m_chartOwner });
            }
        }


        /// <summary>
        /// Raises DimensionsChanged event
        /// </summary>
        protected override void RaiseDimensionsChangedEvent()
        {
            if (DimensionsChanged != null)
            {
                // The arguments are the X, Y and Z dimensions in the width, height and depth order
                // of DimensionsChangedHandler, followed by this view and the owner chart.
                m_chartOwner.Invoke(DimensionsChanged,
                             new object[] { m_dimensions.m_fX, m_dimensions.m_fY, m_dimensions.m_fZ, this, m_chartOwner });
            }
        }
        #endregion

        #region Misc. (publics)
        /// <summary>
        /// If list of PieItems added.
        /// </summary>
        /// <returns>Returns true if item is added</returns>
        internal bool ListAddChanged()
        {
            // Compares the count, then records it. For example, a cached 3 against a list of 4
            // returns true and stores 4, and the next call returns false until the count changes
            // again.
            bool bItemAdded = m_iListPieItemsCount != m_listPieItems.Count;
            this.m_iListPieItemsCount = m_listPieItems.Count;

            return bItemAdded;
        }

        /// <summary>
        /// String describing the view.
        /// </summary>
        /// <returns>String describing the view.</returns>
        public override string ToString()
        {
            return "3D Pie view";
        }
        #endregion
    }
}
