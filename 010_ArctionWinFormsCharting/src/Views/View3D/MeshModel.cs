/*
 * Holds a 3D model for a 3D view. The model comes either as raw model-file bytes (from a file, an
 * embedded resource or a stream) or as vertex arrays given to the Create overloads. UpdateGeometry
 * turns whichever source is present into an engine mesh through the owner chart's renderer. It
 * also builds a wireframe clone and pushes the fill and wireframe colors. Property setters report
 * through the overridden NotifyChanged, which runs UpdateGeometry before passing the change on.
 * Size, Rotation and Position, resolved against the bound axes, make one scale-rotate-translate
 * transform that drives picking, camera fitting and the GeometryConstructed and
 * MouseTriangleTraced events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using Arction.RenderingEngine;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using SharpDX;
using Arction.RenderingDefinitions;
using Color = System.Drawing.Color;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// Mesh model displays a 3D model from file. Model can be loaded with various 3D file formats.
    /// </summary>
    [Description("Mesh model."), TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    [Serializable]
    public partial class MeshModel : HighlightingItemBase, IChartOwner
    {
        #region public types

        /// <summary>
        /// Return value of various Create() methods.
        /// </summary>
        [Description("Return value of various Create() methods.")]
        public enum CreateReturnCode
        {
            /// <summary>
            /// OK.
            /// </summary>
            [Description("OK.")]
            OK = 0,

            /// <summary>
            /// No vertexes.
            /// </summary>
            [Description("No vertexes.")]
            NoVertices = 1,

            /// <summary>
            /// Normal count does not match vertex count.
            /// </summary>
            [Description("Normal count does not match vertex count.")]
            NormalCountMismatchVertexCount = 2,

            /// <summary>
            /// Texture coordinate count does not match vertex count.
            /// </summary>
            [Description("Texture coordinate count does not match vertex count.")]
            TextureCoordinateCountMismatchVertexCount = 3,

            /// <summary>
            /// Color count does not match vertex count.
            /// </summary>
            [Description("Color count does not match vertex count.")]
            ColorCountMismatchVertexCount = 4,
        }

        #endregion

        #region public delegates

        /// <summary>
        /// The delegate to use for handlers that receive the GeometryConstructed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        [Description("The delegate to use for handlers that receive the GeometryConstructed event.")]
        public delegate void GeometryConstructedEventHandler(object sender, GeometryConstructedEventArgs e);

        /// <summary>
        /// The delegate to use for handlers that receive the MouseTriangleTraced event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        [Description("The delegate to use for handlers that receive the MouseTriangleTraced event.")]
        public delegate void MouseTriangleTracedEventHandler(object sender, MouseTriangleTracedEventArgs e);

        #endregion

        #region public events

        /// <summary>
        /// Geometry has been constructed.
        /// </summary>
        [Description("Geometry has been constructed.")]
        [field: NonSerialized]
        public event GeometryConstructedEventHandler GeometryConstructed;

        /// <summary>
        /// Mouse has traced a triangle of mesh.
        /// </summary>
        [Description("Mouse has traced a triangle of mesh.")]
        [field: NonSerialized]
        public event MouseTriangleTracedEventHandler MouseTriangleTraced;

        #endregion

        #region public constructors and members

        /// <summary>
        /// Constructor.
        /// </summary>
        public MeshModel()
        {
            // Without an owner, GetAxisBindList inside Construct returns at once, so the axes stay
            // unresolved until SetOwner or ConstructGeometry looks them up.
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">View3D object.</param>
        public MeshModel(View3D owner)
            : base(owner)
        {
            // The bindings are stored before Construct so that its GetAxisBindList picks the
            // matching axes of the owning view.
            m_xAxisBinding = Axis3DBinding.Primary;
            m_yAxisBinding = Axis3DBinding.Primary;
            m_zAxisBinding = Axis3DBinding.Primary;
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">View3D object.</param>
        /// <param name="xAxis">X axis binding.</param>
        /// <param name="yAxis">Y axis binding.</param>
        /// <param name="zAxis">Z axis binding.</param>
        public MeshModel(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
            : base(owner)
        {
            // Any binding other than Primary later selects the view's secondary axis for that
            // dimension.
            m_xAxisBinding = xAxis;
            m_yAxisBinding = yAxis;
            m_zAxisBinding = zAxis;
            Construct();
        }

        /// <summary>
        /// Scaling factor.
        /// </summary>
        [Description("Scaling factor.")]
        public SizeFloatXYZ Size
        {
            get { return m_size; }
            // SetSize makes the value a child of this model; a null value is replaced by the
            // default 2, 2, 2 scale.
            set { SetSize(value); }
        }

        /// <summary>
        /// Rotating angles, in degrees.
        /// </summary>
        [Description("Rotating angles, in degrees.")]
        public PointFloatXYZ Rotation
        {
            get { return m_rotation; }
            // A null rotation is replaced by 0, 0, 0 degrees before the change is reported.
            set { SetRotation(value); }
        }

        /// <summary>
        /// Position (offset) in axis values.
        /// </summary>
        [Description("Position (offset) in axis values.")]
        public PointFloatXYZ Position
        {
            get { return m_position; }
            // A null position is replaced by the default 75, 25, 30 in axis values.
            set { SetPosition(value); }
        }

        /// <summary>
        /// X axis binding.
        /// </summary>
        [Description("X axis binding."), DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding XAxisBinding
        {
            get { return m_xAxisBinding; }
            // With a View3D owner the axis object is looked up immediately; otherwise only the
            // binding is kept.
            set { SetAxisX(value); }
        }

        /// <summary>
        /// Y axis binding.
        /// </summary>
        [Description("Y axis binding."), DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding YAxisBinding
        {
            get { return m_yAxisBinding; }
            set { SetAxisY(value); }
        }

        /// <summary>
        /// Z axis binding.
        /// </summary>
        [Description("Z axis binding."), DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding ZAxisBinding
        {
            get { return m_zAxisBinding; }
            set { SetAxisZ(value); }
        }

        /// <summary>
        /// Model file name.
        /// </summary>
        [Description("Model file name."), DefaultValue("")]
        public string ModelFileName
        {
            get { return m_strModelFileName; }
            set
            {
                // The name is stored first; LoadFromFile stores the same name again before opening
                // the file.
                SetModelFileName(value);
                // A named file is opened, so a missing one throws from FileStream; an empty name
                // only clears the name.
                if (!string.IsNullOrEmpty(m_strModelFileName))
                    LoadFromFile(m_strModelFileName);
            }
        }

        /// <summary>
        /// Visible.
        /// </summary>
        [Description("Visible."), DefaultValue(true)]
        public bool Visible
        {
            get { return m_bVisible; }
            set
            {
                m_bVisible = value;
                // The change is reported even when the value is unchanged, and the NotifyChanged
                // override also runs UpdateGeometry.
                NotifyChanged(this, 0, 0, "");
            }
        }

        /// <summary>
        /// Render as filled.
        /// </summary>
        [Description("Render as filled."), DefaultValue(true)]
        public bool Fill
        {
            get { return m_bRenderFill; }
            set
            {
                m_bRenderFill = value;
                // While this is false, UpdateGeometry leaves stored fill colors unsent and keeps
                // m_bUpdateFillGeometry set, so they go out once fill is turned on again.
                NotifyChanged(this, 0, 0, "");
            }
        }

        /// <summary>
        /// Render as wireframe.
        /// </summary>
        [Description("Render as wireframe."), DefaultValue(false)]
        public bool Wireframe
        {
            get { return m_bRenderWireframe; }
            set
            {
                m_bRenderWireframe = value;
                // UpdateGeometry creates and recolors the wireframe clone only while this is true.
                NotifyChanged(this, 0, 0, "");
            }
        }

        /// <summary>
        /// Wireframe color.
        /// </summary>
        [Description("Wireframe color."), DefaultValue(typeof(Color), "Black")]
        public Color WireframeLineColor
        {
            get { return m_colorWireframe; }
            set
            {
                m_colorWireframe = value;
                // Switching the state to Color makes one color win over a per-vertex array from
                // UpdateWireframeColors. The array is kept but unused until UpdateWireframeColors
                // selects Array again.
                m_bUpdateWireframeVertexColor = true;
                m_WireFrameColorsState = WireframeColorsState.Color;
                // Without a renderer this returns early and the set flag stays, so
                // UpdateMeshWireFrameVertexColors applies the color on a later update.
                UpdateMeshModelWireFrameColor();
                NotifyChanged(this, 0, 0, "");
            }
        }

        /// <summary>
        /// Face culling determines which faces are not rendered based on their winding order. If model show wrong faces, culling may be an issue.
        /// </summary>
        [Description("Face culling determines which faces are not rendered based on their winding order. If model show wrong faces, culling may be an issue."), DefaultValue(Cull.Clockwise)]
        public Cull Cull
        {
            get { return m_cull; }
            set
            {
                // Only a real change is reported, so setting the same culling mode does not
                // trigger a geometry update.
                if (m_cull != value)
                {
                    m_cull = value;
                    NotifyChanged(this, 0, 0, "");
                }
            }
        }

        /// <summary>
        /// Enable sending events of model face tracking.
        /// </summary>
        [Description("Enable sending events of model face tracking."), DefaultValue(false)]
        public bool TrackMouseTriangle
        {
            get { return m_bTrackMouseTriangle; }
            set
            {
                // No change is reported; IsMouseClicked_Modified reads this flag on each mouse
                // move before raising MouseTriangleTraced.
                m_bTrackMouseTriangle = value;
            }
        }

        /// <summary>
        /// Sets MeshModel's rendering order in relation to other series.
        /// </summary>
        [Description("Sets MeshModel's rendering order in relation to other series."), DefaultValue(MeshModelRenderingOrder.BeforeSeries)]
        public MeshModelRenderingOrder RenderingOrder
        {
            get { return m_meshModelRenderingOrder; }
            set
            {
                // Stored without notifying the chart or updating geometry.
                m_meshModelRenderingOrder = value;
            }
        }

        /// <summary>
        /// Load 3D model file.
        /// </summary>
        /// <param name="fileName">Model file name</param>
        public void LoadFromFile(string fileName)
        {
            // The name is kept because UpdateGeometry passes it to the renderer's CreateMesh
            // together with the bytes. FileMode.Open throws when the file does not exist, and the
            // stream is closed once its bytes are read.
            m_strModelFileName = fileName;
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                LoadFromStream(stream);
            }
        }

        /// <summary>
        /// Load 3D model from an embedded resource. The resource name begins with the name of the assembly that holds it.
        /// </summary>
        /// <param name="resourceName">Resource name.</param>
        public void LoadFromResource(string resourceName)
        {
            // The resource name takes the place of a file name and is passed to CreateMesh like
            // one.
            m_strModelFileName = resourceName;
            // The assembly's name may itself hold dots: the loaded assembly with the longest name
            // that begins the resource name is taken, else the name up to the first dot is loaded.
            Assembly assembly = null;
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                string name = loaded.GetName().Name;
                // Example: for "My.App.Models.box.3ds" with loaded assemblies "My" and "My.App",
                // both match, and "My.App" wins as the longer name. The added dot keeps an
                // assembly "MyApp" from matching "MyApp2.box".
                if (resourceName.StartsWith(name + ".", StringComparison.Ordinal) && (assembly == null || assembly.GetName().Name.Length < name.Length))
                {
                    assembly = loaded;
                }
            }
            // The fallback loads the assembly named by the text before the first dot.
            // GetManifestResourceStream gives null for an unknown resource name, and
            // LoadFromStream then fails when it reads the length.
            using (
                Stream modelStream =
                    (assembly ?? Assembly.Load(resourceName.Split(new char[] { '.' })[0])).GetManifestResourceStream(resourceName)
                )
            {
                LoadFromStream(modelStream);
            }
        }

        /// <summary>
        /// Load 3D model from stream.
        /// </summary>
        /// <param name="objStream">Stream that provides the content file</param>
        public void LoadFromStream(Stream objStream)
        {
            int pid3dsLength = (int)objStream.Length;
            // The buffer is sized from the stream's Length, so the stream must report a length.
            // The bytes stay in m_pidArray, and UpdateGeometry prefers them over any vertex arrays
            // from Create.
            m_pidArray = new byte[pid3dsLength];
            objStream.Read(m_pidArray, 0, pid3dsLength);

            // The existing engine mesh is released, so UpdateGeometry builds it again from the new
            // bytes.
            DisposeGeometry();
            // Because NotifyChanged runs UpdateGeometry, the mesh is rebuilt from the new bytes
            // here already when the chart has a live renderer.
            NotifyChanged(this, this, 1024, "");
        }

        /// <summary>
        /// Create dynamic mesh model from given parameters. 
        /// </summary>
        /// <remarks>
        /// Normals are necessary in order to obtain good rendering quality.
        /// </remarks>
        /// <param name="positions">Vertex coordinates.</param>
        /// <param name="normals">Normal coordinates. Must have the same length as vertex coordinates.</param>
        /// <param name="textureCoordinates">Texture coordinates. Must have a same length as vertex coordinates.</param>
        /// <param name="bitmap">Texture bitmap</param>
        /// <returns></returns>
        public CreateReturnCode Create(PointFloat3D[] positions,
            PointFloat3D[] normals,
            PointFloat[] textureCoordinates,
            Image bitmap,
            TextureWrapMode textureWrapMode,
            int[] indices = null)
        {
            // File bytes are dropped first, so UpdateGeometry uses the vertex arrays. This happens
            // before validation, so a rejected call has still cleared previously loaded bytes.
            m_pidArray = null;

            // Fewer than three positions cannot form a triangle. Null normals or texture
            // coordinates are allowed, but a count mismatch is rejected before any stored array is
            // replaced. For example, 6 positions with 5 normals returns
            // NormalCountMismatchVertexCount.
            if (positions == null || positions.Length < 3)
            {
                return CreateReturnCode.NoVertices;
            }
            if (normals != null && normals.Length != positions.Length)
            {
                return CreateReturnCode.NormalCountMismatchVertexCount;
            }
            if (textureCoordinates != null && textureCoordinates.Length != positions.Length)
            {
                return CreateReturnCode.TextureCoordinateCountMismatchVertexCount;
            }

            // After the check above this condition holds, so the positions are copied on every
            // successful call.
            if (positions != null && positions.Length > 0)
            {
                m_vertexCoordinates = new Vector3[positions.Length];
                for (int i = 0; i < positions.Length; i++)
                {
                    // Each position is converted to the Vector3 type the renderer's CreateMesh
                    // takes.
                    m_vertexCoordinates[i] = ExtensionsClass.ToVector3(positions[i]);
                }
            }
            if (normals != null)
            {
                // A null argument sets the stored normals to null, so an earlier call's normals
                // are not reused.
                m_normalCoordinates = new Vector3[normals.Length];
                for (int i = 0; i < normals.Length; i++)
                {
                    m_normalCoordinates[i] = ExtensionsClass.ToVector3(normals[i]);
                }
            }
            else
            {
                m_normalCoordinates = null;
            }
            if (textureCoordinates != null)
            {
                m_textureCoordinates = new Vector2[textureCoordinates.Length];
                for (int i = 0; i < textureCoordinates.Length; i++)
                {
                    // Only X and Y are copied into the Vector2 texture coordinate.
                    m_textureCoordinates[i].X = textureCoordinates[i].X;
                    m_textureCoordinates[i].Y = textureCoordinates[i].Y;
                }
            }
            else
            {
                m_textureCoordinates = null;
            }

            // The bitmap is kept and converted by ToBitmapData when the mesh is created;
            // UpdateFillBitmap can later swap it for one of the same size.
            m_fillBitmap = bitmap;
            m_textureWrapMode = textureWrapMode;

            if (indices != null)
            {
                // The indices are copied, so later edits to the caller's array do not reach the
                // mesh; null passes null indices to CreateMesh.
                m_indices = new int[indices.Length];
                Array.Copy(indices, m_indices, indices.Length);
            }
            else
            {
                m_indices = null;
            }

            // Vertex colors are cleared here; the colors overload assigns them after this call
            // returns OK.
            m_vertexColors = null;

            // Only the flag is set; the engine mesh itself is built by UpdateGeometry from the
            // stored arrays.
            m_bRecreateGeometryRequired = true;

            return CreateReturnCode.OK;
        }

        /// <summary>
        /// Create dynamic mesh model from given parameters. 
        /// </summary>
        /// <param name="positions">Vertex coordinates.</param>
        /// <param name="textureCoordinates">Texture coordinates. Must have a same length as vertex coordinates.</param>
        /// <param name="bitmap">Texture bitmap</param>
        public CreateReturnCode Create(PointFloat3D[] positions,
            PointFloat[] textureCoordinates,
            Image bitmap,
            TextureWrapMode textureWrapMode,
            int[] indices = null)
        {
            // Forwards to the full overload with no normals.
            return Create(positions, null, textureCoordinates, bitmap, TextureWrapMode.Border, indices);
        }

        /// <summary>
        /// Create dynamic mesh model from given parameters. 
        /// </summary>
        /// <remarks>
        /// Normals are necessary in order to obtain good rendering quality.
        /// </remarks>
        /// <param name="positions">Vertex coordinates.</param>
        /// <param name="normals">Normal coordinates. Must have the same length as vertex coordinates.</param>
        /// <param name="colors">Colors. Must have a same length as vertex coordinates.</param>
        public CreateReturnCode Create(PointFloat3D[] positions,
            int[] colors,
            PointFloat3D[] normals,
            int[] indices = null)
        {
            // No texture coordinates or bitmap are passed. The color check runs after this call,
            // so on a color mismatch the positions, normals and indices are already stored and the
            // recreate flag is set.
            CreateReturnCode ret = Create(positions, normals, null, null, TextureWrapMode.Border, indices);

            if (ret != CreateReturnCode.OK)
            {
                return ret;
            }
            if (colors != null)
            {
                // Example: 4 positions with 3 colors returns ColorCountMismatchVertexCount, and
                // m_vertexColors stays null as the call above left it.
                if (positions.Length != colors.Length)
                {
                    return CreateReturnCode.ColorCountMismatchVertexCount;
                }

                // Colors are copied so that the caller may reuse its array.
                m_vertexColors = new int[colors.Length];
                Array.Copy(colors, m_vertexColors, colors.Length);
            }
            else
            {
                m_vertexColors = null;
            }

            return CreateReturnCode.OK;
        }

        /// <summary>
        /// Create dynamic mesh model from given parameters.
        /// </summary>
        /// <param name="positions">Vertex coordinates.</param>
        /// <param name="colors">Colors. Must have a same length as vertex coordinates.</param>
        public CreateReturnCode Create(PointFloat3D[] positions, int[] colors = null)
        {
            // Builds a model with no normals and no indices; null colors leave the vertices
            // without per-vertex colors.
            return Create(positions, colors, null);
        }

        #endregion public constructors and members

        #region private constructors and members

        /// <summary>
        /// These settings carry no NonSerialized mark and are serialized with the object; the
        /// NonSerialized fields below are renderer objects and caches rebuilt at run time.
        /// </summary>
        internal string m_strModelFileName = "";
        internal SizeFloatXYZ m_size;
        internal PointFloatXYZ m_rotation;
        internal PointFloatXYZ m_position;
        internal Axis3DBinding m_xAxisBinding;
        internal Axis3DBinding m_yAxisBinding;
        internal Axis3DBinding m_zAxisBinding;
        internal bool m_bRenderFill = true;
        internal bool m_bRenderWireframe;
        internal Color m_colorWireframe = Color.Black;
        internal bool m_bTrackMouseTriangle;
        internal MeshModelRenderingOrder m_meshModelRenderingOrder;
        internal Cull m_cull = Cull.Clockwise;

        /// <summary>
        /// These nine values are the transform last reported by GeometryConstructed. float.MinValue
        /// differs from any real setting, so the first UpdateModelMatrix with a handler raises the
        /// event.
        /// </summary>
        [NonSerialized] private float m_rotationX = float.MinValue;
        [NonSerialized] private float m_rotationY = float.MinValue;
        [NonSerialized] private float m_rotationZ = float.MinValue;
        [NonSerialized] private float m_positionX = float.MinValue;
        [NonSerialized] private float m_positionY = float.MinValue;
        [NonSerialized] private float m_positionZ = float.MinValue;
        [NonSerialized] private float m_sizeX = float.MinValue;
        [NonSerialized] private float m_sizeY = float.MinValue;
        [NonSerialized] private float m_sizeZ = float.MinValue;

        /// <summary>
        /// Raw model-file bytes from LoadFromStream; null when the model comes from Create.
        /// UpdateGeometry passes them by ref to CreateMesh.
        /// </summary>
        [NonSerialized]
        internal byte[] m_pidArray;
        /// <summary>
        /// Color paints every wireframe vertex with m_colorWireframe; Array uses the per-vertex
        /// m_wireFrameColorsArray.
        /// </summary>
        internal enum WireframeColorsState
        {
            Color = 0,
            Array = 1,
        };
        /// <summary>
        /// Chooses which wireframe color source UpdateMeshWireFrameVertexColors applies.
        /// </summary>
        [NonSerialized]
        private WireframeColorsState m_WireFrameColorsState;
        // Array has been changed indicator          
        [NonSerialized]
        private bool m_bUpdateWireframeVertexColor = true;
        // Fill colors have been changed
        [NonSerialized]
        private bool m_bUpdateFillGeometry = true;
        // x,y,z axis
        [NonSerialized]
        internal Axis3DBase m_axisX = null;
        [NonSerialized]
        internal Axis3DBase m_axisY = null;
        [NonSerialized]
        internal Axis3DBase m_axisZ = null;
        // Engine mesh
        [NonSerialized]
        internal EngineMesh m_engineMeshModel = null;
        /// <summary>
        /// A renderer clone of the model mesh, recolored for wireframe drawing and created only
        /// when needed.
        /// </summary>
        [NonSerialized]
        internal EngineMesh m_engineMeshWireframe = null;
        [NonSerialized]
        internal RenderingEngineBase.Material[] m_materials = null;
        /// <summary>
        /// Texture ids filled by CreateMesh; DisposeGeometry deletes each id that is zero or more.
        /// </summary>
        [NonSerialized]
        internal int[] m_EngineTexturesLoaded;

        [NonSerialized]
        internal TextureWrapMode m_textureWrapMode = TextureWrapMode.Border;

        #endregion private constructors and members

        #region internal constructors and members
        /// <summary>
        /// Transform built by ConstructGeometry with display coordinates; picking inverts it to
        /// bring the mouse ray into model space.
        /// </summary>
        [NonSerialized]
        internal Matrix m_matrixMesh;

        /// <summary>
        /// Set by many changes and by Dispose, and cleared by UpdateGeometry once it has run with
        /// an owner.
        /// </summary>
        [NonSerialized]
        internal bool m_bRecreateGeometryRequired = true;
        /// <summary>
        /// Copy of the fill colors from UpdateFillColors, kept so that a mesh built later can
        /// receive them.
        /// </summary>
        [NonSerialized]
        private int[] m_coloursArray;
        /// <summary>
        /// Copy of the per-vertex wireframe colors from UpdateWireframeColors.
        /// </summary>
        [NonSerialized]
        private int[] m_wireFrameColorsArray;
        /// <summary>
        /// Vertex arrays from Create. They survive DisposeGeometry, so UpdateGeometry can rebuild
        /// the mesh from them.
        /// </summary>
        [NonSerialized]
        private Vector3[] m_vertexCoordinates;
        [NonSerialized]
        private Vector3[] m_normalCoordinates;
        [NonSerialized]
        private Vector2[] m_textureCoordinates;
        [NonSerialized]
        private Image m_fillBitmap;
        [NonSerialized]
        private int[] m_indices;
        [NonSerialized]
        private int[] m_vertexColors;
        /// <summary>
        /// Last mouse ray; the public IsMouseOver reuses it because it receives none.
        /// </summary>
        [NonSerialized]
        private Ray m_mouseRay;
        /// <summary>
        /// Result of the last hit test, or null when the mouse missed the mesh.
        /// IsMouseClicked_Modified reads the nearest triangle from it.
        /// </summary>
        [NonSerialized]
        internal EngineMesh m_pick = null;

        #endregion

        #region protected Implementation

        /// <summary>
        /// Construct.
        /// </summary>
        protected void Construct()
        {
            // The parameterless Set methods only create default objects and report nothing, so
            // constructing does not notify or update geometry.
            m_bRecreateGeometryRequired = true;

            SetSize();
            SetRotation();
            SetPosition();

            GetAxisBindList();
        }

        /// <summary>
        /// Set size of model.
        /// </summary>
        /// <param name="value">Size.</param>
        private void SetSize(SizeFloatXYZ value)
        {
            // The new size becomes a child of this model, so its own change reports come back
            // here.
            m_size = value;
            if (m_size != null)
            {
                m_size.SetOwner(this);
            }
            else
            {
                SetSize();
            }

            NotifyChanged(this, this, 0, "");
        }

        /// <summary>
        /// Set rotation of model.
        /// </summary>
        /// <param name="value">Rotation.</param>
        private void SetRotation(PointFloatXYZ value)
        {
            m_rotation = value;
            if (m_rotation != null)
            {
                m_rotation.SetOwner(this);
            }
            else
            {
                SetRotation();
            }

            NotifyChanged(this, this, 0, "");
        }

        /// <summary>
        /// Set position of model.
        /// </summary>
        /// <param name="value">Position.</param>
        private void SetPosition(PointFloatXYZ value)
        {
            m_position = value;
            if (m_position != null)
            {
                m_position.SetOwner(this);
            }
            else
            {
                SetPosition();
            }

            NotifyChanged(this, this, 0, "");
        }

        /// <summary>
        /// Set X axis binding.
        /// </summary>
        /// <param name="value">X axis binding.</param>
        private void SetAxisX(Axis3DBinding value)
        {
            // With a View3D owner, any binding other than Primary selects the secondary X axis.
            m_xAxisBinding = value;
            // Without a View3D owner only the binding is stored; GetAxisBindList looks the axis up
            // later.
            var viewMesh = Owner as View3D;
            if (viewMesh != null && m_xAxisBinding == Axis3DBinding.Primary)
            {
                m_axisX = viewMesh.m_XAxisPrimary3D;
            }
            else if (viewMesh != null)
            {
                m_axisX = viewMesh.m_XAxisSecondary3D;
            }

            NotifyChanged(this, this, 96, "");
        }

        /// <summary>
        /// Set Y axis binding.
        /// </summary>
        /// <param name="value">Y axis binding.</param>
        private void SetAxisY(Axis3DBinding value)
        {
            // Same lookup as SetAxisX, for the Y axis.
            m_yAxisBinding = value;
            var viewMesh = Owner as View3D;
            if (viewMesh != null && m_yAxisBinding == Axis3DBinding.Primary)
            {
                m_axisY = viewMesh.m_YAxisPrimary3D;
            }
            else if (viewMesh != null)
            {
                m_axisY = viewMesh.m_YAxisSecondary3D;
            }

            NotifyChanged(this, this, 4192, "");
        }

        /// <summary>
        /// Set Z axis binding.
        /// </summary>
        /// <param name="value">Z axis binding.</param>
        private void SetAxisZ(Axis3DBinding value)
        {
            // Same lookup as SetAxisX, for the Z axis.
            m_zAxisBinding = value;
            var viewMesh = Owner as View3D;
            if (viewMesh != null && m_zAxisBinding == Axis3DBinding.Primary)
            {
                m_axisZ = viewMesh.m_ZAxisPrimary3D;
            }
            else if (viewMesh != null)
            {
                m_axisZ = viewMesh.m_ZAxisSecondary3D;
            }

            NotifyChanged(this, this, 96, "");
        }

        /// <summary>
        /// Set model file name.
        /// </summary>
        /// <param name="value">File name.</param>
        private void SetModelFileName(string value)
        {
            m_strModelFileName = value;
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        private void SetSize()
        {
            // Default scale of 2 along each axis.
            m_size = new SizeFloatXYZ(this, 2.0f, 2.0f, 2.0f);
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        private void SetRotation()
        {
            m_rotation = new PointFloatXYZ(this, 0.0f, 0.0f, 0.0f);
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        private void SetPosition()
        {
            // Default offset 75, 25, 30, in axis values.
            m_position = new PointFloatXYZ(this, 75, 25, 30);
        }

        /// <summary>
        /// Perform application-defined tasks associated with freeing, 
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // With disposing, the engine meshes, the size, rotation and position objects and the
            // loaded textures are released. The references below are cleared in either case.
            if (disposing)
            {
                if (this.m_engineMeshModel != null) m_engineMeshModel.Dispose();
                if (this.m_engineMeshWireframe != null) m_engineMeshWireframe.Dispose();
                if (m_position != null)
                {
                    m_position.Dispose();
                }
                if (m_rotation != null)
                {
                    m_rotation.Dispose();
                }
                if (m_size != null)
                {
                    m_size.Dispose();
                }

                DisposeGeometry();
            }

            this.m_engineMeshModel = null;
            this.m_engineMeshWireframe = null;
            this.m_pidArray = null;
            this.m_materials = null;
            m_position = null;
            m_rotation = null;
            m_size = null;
            this.m_EngineTexturesLoaded = null;
            this.m_axisX = null;
            this.m_axisY = null;
            this.m_axisZ = null;
            // The flag is set so that an object used again starts with a full rebuild.
            m_bRecreateGeometryRequired = true;

            m_coloursArray = null;
            m_wireFrameColorsArray = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The model's vertices in world coordinates (scaled, turned and placed as the model is drawn) are added to the
        /// list, for the view's camera fit.
        /// </summary>
        internal void HSD(ref List<Vector3> corners)
        {
            // Nothing is added until the mesh is built and all three axes are resolved. The
            // translation uses ValueTo3DWorldCoord rather than the display coordinates of
            // ConstructGeometry.
            if (m_engineMeshModel == null || m_axisX == null || m_axisY == null || m_axisZ == null)
            {
                return;
            }
            // Angles are degrees turned to radians, with yaw from Y, pitch from X and roll from Z.
            // For example, a rotation X of 90 gives a pitch of pi/2.
            Matrix m = Matrix.Scaling(m_size.m_fWidth, m_size.m_fHeight, m_size.m_fDepth)
                * Matrix.RotationYawPitchRoll((float)(Math.PI * m_rotation.m_fY / 180.0), (float)(Math.PI * m_rotation.m_fX / 180.0), (float)(Math.PI * m_rotation.m_fZ / 180.0))
                * Matrix.Translation(m_axisX.ValueTo3DWorldCoord(m_position.m_fX), m_axisY.ValueTo3DWorldCoord(m_position.m_fY), m_axisZ.ValueTo3DWorldCoord(m_position.m_fZ));
            float[] x, y, z;
            // The renderer transforms the mesh vertices by m into three parallel coordinate
            // arrays, and each triple becomes one corner.
            RenderingEngineBase.GetEngineMeshPoints(m_engineMeshModel, m, out x, out y, out z);
            for (int i = 0; i < x.Length; i++)
            {
                corners.Add(new Vector3(x[i], y[i], z[i]));
            }
        }

        /// <summary>Frees the model's engine meshes (DisposeGeometry), under the 3D view's name.</summary>
        internal void QEC()
        {
            DisposeGeometry();
        }

        /// <summary>
        /// Releases both engine meshes and the loaded textures and nulls the references, so the
        /// next UpdateGeometry builds the mesh again. m_pidArray and the vertex arrays are kept as
        /// the rebuild source.
        /// </summary>
        internal void DisposeGeometry()
        {
            if (m_engineMeshModel != null)
            {
                m_engineMeshModel.Dispose();
                m_engineMeshModel = null;
            }

            if (m_engineMeshWireframe != null)
            {
                m_engineMeshWireframe.Dispose();
                m_engineMeshWireframe = null;
            }


            if (this.m_EngineTexturesLoaded != null)
            {
                int iCount = this.m_EngineTexturesLoaded.Length;
                for (int i = 0; i < iCount; i++)
                {
                    int textureID = this.m_EngineTexturesLoaded[i];
                    // Ids below zero are skipped. The id passed by ref is written back before the
                    // whole array is released.
                    if (textureID >= 0)
                    {
                        ExtensionsClass.DeleteTextureIfExists(this.OwnerChart, ref textureID);
                    }
                    this.m_EngineTexturesLoaded[i] = textureID;
                }
                this.m_EngineTexturesLoaded = null;
            }
        }

        /// <summary>
        /// Recreate geometry.
        /// </summary>
        internal void RecreateGeometry()
        {
            // Only marks the geometry; no renderer work happens until UpdateGeometry.
            m_bRecreateGeometryRequired = true;
        }

        /// <summary> 
        /// Update geometry.
        /// </summary>
        internal void UpdateGeometry()
        {
            // The flag is cleared after ConstructGeometry even when it returned early for missing
            // axes or renderer.
            if (null != Owner)
            {
                // Construct geometry from data.                
                ConstructGeometry();


                m_bRecreateGeometryRequired = false;
            }

            var ownerChart = OwnerChart;
            // Mesh work needs a live chart with a renderer; without one only the transform was
            // refreshed, and the mesh waits for a later call.
            if (ExtensionsClass.IsAlive(ownerChart, false) && ownerChart.m_rd != null)
            {
                var rd = ownerChart.m_rd;
                // Finally update mesh geometry.

                if (m_engineMeshModel == null)
                {
                    // File bytes win over vertex arrays. With neither, the mesh stays null.
                    if (m_pidArray != null)
                    {
                        m_engineMeshModel = rd.CreateMesh(
                            ref m_pidArray,
                            m_strModelFileName,
                            ref m_EngineTexturesLoaded,
                            ref m_materials,
                            false);                            
                    }
                    else if (m_vertexCoordinates != null)
                    {
                        m_engineMeshModel = rd.CreateMesh(m_vertexCoordinates,
                            m_normalCoordinates, m_vertexColors, m_indices,
                            m_textureCoordinates,
                            ToBitmapData(m_fillBitmap));
                    }
                    // A freshly built mesh has not yet received the stored fill colors, so they
                    // are sent again below.
                    m_bUpdateFillGeometry = true;
                }

                if (m_bRenderFill)
                {
                    // Colors given through UpdateFillColors before the mesh existed are applied
                    // here, once, and the flag is then cleared.
                    if (m_bUpdateFillGeometry && m_coloursArray != null && m_coloursArray.Length > 0)
                    {
                        if (OwnerChart != null && OwnerChart.m_rd != null)
                        {
                            OwnerChart.m_rd.UpdateMeshColors(m_engineMeshModel, m_coloursArray);
                        }

                        m_bUpdateFillGeometry = false;
                    }
                }

                if (m_bRenderWireframe)
                {
                    // Creates the wireframe clone on first use and applies the chosen wireframe
                    // colors if they changed.
                    UpdateMeshWireFrameVertexColors();

                }

                UpdateModelMatrix(); // report the transformed geometry when the transformation has changed
            }
        }

        private void UpdateModelMatrix()
        {
            // Compares the current transform with the one last reported. Example: rotation X going
            // from 0 to 45 raises the event and caches 45, and the next update with no change
            // raises nothing.
            bool bTransformChanged = m_sizeX != m_size.m_fWidth
                || m_sizeY != m_size.m_fHeight
                || m_sizeZ != m_size.m_fDepth
                || m_rotationX != m_rotation.m_fX
                || m_rotationY != m_rotation.m_fY
                || m_rotationZ != m_rotation.m_fZ
                || m_positionX != m_position.m_fX
                || m_positionY != m_position.m_fY
                || m_positionZ != m_position.m_fZ;

            // The cache is refreshed only when the event is raised. A handler attached later still
            // gets an event on its first update after a change.
            if (m_axisX != null && m_axisY != null && m_axisZ != null && m_engineMeshModel != null && GeometryConstructed != null && bTransformChanged)
            {
                GeometryConstructedEventArgs args = new GeometryConstructedEventArgs();
                args.Mesh = this;
                float[] x,y,z;
                Matrix m = Matrix.Scaling(m_size.m_fWidth, m_size.m_fHeight, m_size.m_fDepth)
                    * Matrix.RotationYawPitchRoll((float)(Math.PI * m_rotation.m_fY / 180.0), (float)(Math.PI * m_rotation.m_fX / 180.0), (float)(Math.PI * m_rotation.m_fZ / 180.0))
                    * Matrix.Translation(m_axisX.ValueTo3DWorldCoord(m_position.m_fX), m_axisY.ValueTo3DWorldCoord(m_position.m_fY), m_axisZ.ValueTo3DWorldCoord(m_position.m_fZ));
                
                // Points are given in world coordinates through ValueTo3DWorldCoord, the same
                // transform HSD uses.
                RenderingEngineBase.GetEngineMeshPoints(m_engineMeshModel, m, out x, out y, out z);

                args.X = x;
                args.Y = y;
                args.Z = z;

                GeometryConstructed(this, args);
                m_rotationX = m_rotation.m_fX;
                m_rotationY = m_rotation.m_fY;
                m_rotationZ = m_rotation.m_fZ;
                m_positionX = m_position.m_fX;
                m_positionY = m_position.m_fY;
                m_positionZ = m_position.m_fZ;
                m_sizeX = m_size.m_fWidth;
                m_sizeY = m_size.m_fHeight;
                m_sizeZ = m_size.m_fDepth;
            }
        }

        /// <summary>
        /// Update fill bitmap.
        /// </summary>
        /// <param name="bitmap">Bitmap.</param>
        public void UpdateFillBitmap(Image bitmap)
        {
            // Only a bitmap of the same size as the current one is taken. Null, a different size,
            // or no earlier bitmap returns without change. For example, replacing 256×256 with
            // 512×256 is ignored, and a new size needs Create.
            if(bitmap != null && m_fillBitmap != null && m_fillBitmap.Height == bitmap.Height && m_fillBitmap.Width == bitmap.Width)
            {
                m_fillBitmap = bitmap;
            }
            else
            {
                return;
            }

            if (OwnerChart != null && OwnerChart.m_rd != null && m_engineMeshModel != null)
            {
                // An existing mesh gets the new bitmap at once; otherwise the stored bitmap is
                // used when the mesh is created.
                OwnerChart.m_rd.UpdateMeshBitmap(m_engineMeshModel, ToBitmapData(m_fillBitmap));
            }

            m_bRecreateGeometryRequired = true;
        }

        /// <summary>
        /// Update fill colors.
        /// </summary>
        /// <param name="colors">Colors.</param>
        public void UpdateFillColors(int[] colors)
        {
            // With a built mesh the colors go to the renderer now. Otherwise the flag makes
            // UpdateGeometry push the stored copy after the mesh is created.
            if (OwnerChart != null && OwnerChart.m_rd != null && m_engineMeshModel != null)
            {
                OwnerChart.m_rd.UpdateMeshColors(m_engineMeshModel, colors);
            }
            else
            {
                m_bUpdateFillGeometry = true;
            }

            if (colors != null && colors.Length > 0)
            {
                // The buffer is reused when the length matches; null or empty input clears the
                // stored colors.
                if (m_coloursArray == null || m_coloursArray.Length != colors.Length)
                {
                    m_coloursArray = new int[colors.Length];
                }
                Array.Copy(colors, m_coloursArray, colors.Length);
            }
            else
            {
                m_coloursArray = null;
            }

            m_bRecreateGeometryRequired = true;

            if (OwnerChart != null)
            {
                OwnerChart.SetHighlightModified();
            }
        }

        /// <summary>
        /// Per-vertex wireframe colors: a non-empty array selects Array mode, while null or empty
        /// goes back to the single WireframeLineColor. Colors are applied now when a renderer
        /// exists.
        /// </summary>
        public void UpdateWireframeColors(int[] colors)
        {
            if (colors != null && colors.Length > 0)
            {
                if (m_wireFrameColorsArray == null || m_wireFrameColorsArray.Length != colors.Length)
                {
                    m_wireFrameColorsArray = new int[colors.Length];
                }
                Array.Copy(colors, m_wireFrameColorsArray, colors.Length);
            }
            else
            {
                m_wireFrameColorsArray = null;
            }
            this.m_WireFrameColorsState = (m_wireFrameColorsArray != null && m_wireFrameColorsArray.Length > 0) ? WireframeColorsState.Array : WireframeColorsState.Color;
            this.m_bUpdateWireframeVertexColor = true;

            UpdateMeshWireFrameVertexColors();


            if (OwnerChart != null)
            {
                OwnerChart.SetHighlightModified();
            }
        }

        /// <summary>
        /// Does nothing without a renderer. A newly cloned mesh still carries the model's colors,
        /// so the update flag is forced to make it take the wireframe colors.
        /// </summary>
        internal void UpdateMeshWireFrameVertexColors()
        {            
            if (OwnerChart == null || OwnerChart.m_rd == null)
                return;

            if (this.m_engineMeshWireframe == null)
            {
                this.m_engineMeshWireframe = (EngineMesh)OwnerChart.m_rd.CloneMesh(this.m_engineMeshModel);
                this.m_bUpdateWireframeVertexColor = true;
            }

            if (this.m_bUpdateWireframeVertexColor)
            {                
                // Array mode sends the per-vertex colors; Color mode paints every vertex with
                // m_colorWireframe.
                if (m_WireFrameColorsState == WireframeColorsState.Array)
                {                   
                    OwnerChart.m_rd.UpdateMeshColors(this.m_engineMeshWireframe, this.m_wireFrameColorsArray);
                }
                else if (this.m_WireFrameColorsState == WireframeColorsState.Color)
                {                    
                    UpdateMeshModelWireFrameColor();
                }

                this.m_bUpdateWireframeVertexColor = false;
            }
        }

        /// <summary>
        /// Returns early when the clone exists and nothing changed. Otherwise it clones the model
        /// mesh if needed and paints all its vertices with m_colorWireframe.
        /// </summary>
        internal void UpdateMeshModelWireFrameColor()
        {
            if (OwnerChart == null || OwnerChart.m_rd == null)
                return;

            if (this.m_engineMeshWireframe != null && ! this.m_bUpdateWireframeVertexColor)
                return;

            if(this.m_engineMeshWireframe == null )
            {
                this.m_engineMeshWireframe = (EngineMesh)OwnerChart.m_rd.CloneMesh(this.m_engineMeshModel);
            }

            OwnerChart.m_rd.ChangeVerticeColors3D(this.m_engineMeshWireframe, this.m_colorWireframe);

            this.m_bUpdateWireframeVertexColor = false;
        }

        /// <summary>
        /// Construct geometry from data.
        /// </summary>
        private void ConstructGeometry()
        {
            // Axes are resolved lazily if any is missing. The early returns below leave
            // m_matrixMesh at its previous value.
            if (m_axisX == null || m_axisY == null || m_axisZ == null)
            {
                GetAxisBindList();
            }

            if (m_rotation == null || m_position == null)
            {
                return;
            }

            if (null == Owner || m_axisX == null || m_axisY == null || m_axisZ == null)
            {
                return;
            }

            if (null == OwnerChart || null == OwnerChart.m_rd)
            {
                return;
            }

            Matrix mRotation = Matrix.RotationYawPitchRoll(
               (float) (Math.PI * m_rotation.m_fY/180.0), 
               (float) (Math.PI * m_rotation.m_fX/180.0), 
               (float) (Math.PI * m_rotation.m_fZ / 180.0));
            
            View3D owner = Owner as View3D;
            // The position is mapped to display coordinates within the view's dimensions. HSD,
            // UpdateModelMatrix and triangle tracing map it to world coordinates instead.
            float coordX = m_axisX.VauleToDisplayCoord3d(m_position.X, owner.m_dimensions.m_fX);
            float coordY = m_axisY.VauleToDisplayCoord3d(m_position.Y, owner.m_dimensions.m_fY);
            float coordZ = m_axisZ.VauleToDisplayCoord3d(m_position.Z, owner.m_dimensions.m_fZ);

            Matrix mScaling = Matrix.Scaling(m_size.m_fWidth, m_size.m_fHeight, m_size.m_fDepth);

            // With SharpDX row vectors a vertex is scaled, then rotated, then moved. For example,
            // vertex (1,1,1) with size 2 on each axis, no rotation and coordinates (10,5,3) ends
            // at (12,7,5).
            m_matrixMesh = mScaling * mRotation * Matrix.Translation(coordX, coordY, coordZ); 
        }

        /// <summary>The axes the model is bound to, under the 3D view's names.</summary>
        internal Axis3DBase AssignedXAxis
        {
            // Axis objects resolved by GetAxisBindList or the SetAxis methods; null until an
            // owning view supplies them.
            get { return m_axisX; }
        }

        internal Axis3DBase AssignedYAxis
        {
            get { return m_axisY; }
        }

        internal Axis3DBase AssignedZAxis
        {
            get { return m_axisZ; }
        }

        /// <summary>The bound axes are looked up in the view (GetAxisBindList).</summary>
        internal void ResolveAxes(View3D view)
        {
            GetAxisBindList();
        }

        private void GetAxisBindList()
        {
            // Without an owner the current axes are kept. With one, each dimension takes the
            // primary axis for Primary and the secondary axis for any other binding.
            if (Owner == null)
            {
                return;
            }

            var view3D = Owner as View3D;
            if (m_xAxisBinding == Axis3DBinding.Primary)
            {
                m_axisX = view3D.m_XAxisPrimary3D;
            }
            else
            {
                m_axisX = view3D.m_XAxisSecondary3D;
            }

            if (m_yAxisBinding == Axis3DBinding.Primary)
            {
                m_axisY = view3D.m_YAxisPrimary3D;
            }
            else
            {
                m_axisY = view3D.m_YAxisSecondary3D;
            }

            if (m_zAxisBinding == Axis3DBinding.Primary)
            {
                m_axisZ = view3D.m_ZAxisPrimary3D;
            }
            else
            {
                m_axisZ = view3D.m_ZAxisSecondary3D;
            }
        }

        /// <summary>
        /// Handles a mouse event and raises the triangle tracing event when enabled.
        /// </summary>
        /// <returns>true if events are allowed.</returns>
        internal bool IsMouseClicked_Modified(System.Windows.Forms.MouseEventArgs me, MouseEventType eventType, Ray mouseRay, PointDIP mousePositionDIPs)
        {
            // The ray is stored so that the public IsMouseOver can reuse it later.
            this.m_mouseRay = mouseRay;

            var allowEvents = base.IsMouseClicked_Modified(me, eventType, mousePositionDIPs, true, false, false);

            // Raised only on a move while the mouse is over the model, interaction and tracking
            // are on, a handler exists and the chart is alive. The triangle data comes from
            // m_pick, set by the hit test.
            if (eventType == MouseEventType.Moved && this.m_bMouseInteraction && State == ObjectMouseState.IdleMouseOver
                && this.m_bTrackMouseTriangle && MouseTriangleTraced != null && ExtensionsClass.IsAlive(OwnerChart, false))
            {
                MouseTriangleTracedEventArgs ev = new MouseTriangleTracedEventArgs();
                ev.MeshModel = this;
                ev.NearestCoordinateIndex = m_pick.NearestTriangleCoordinateIndex;
                // The triangle as the renderer reports it in model space, before scale, rotation
                // and position.
                ev.ModelSpaceTriangleCoordinates = new PointFloat3D[] {
                    new PointFloat3D(m_pick.NearestTriangleCoordinates[0].X, m_pick.NearestTriangleCoordinates[0].Y, m_pick.NearestTriangleCoordinates[0].Z),
                    new PointFloat3D(m_pick.NearestTriangleCoordinates[1].X, m_pick.NearestTriangleCoordinates[1].Y, m_pick.NearestTriangleCoordinates[1].Z),
                    new PointFloat3D(m_pick.NearestTriangleCoordinates[2].X, m_pick.NearestTriangleCoordinates[2].Y, m_pick.NearestTriangleCoordinates[2].Z)
                };
                ev.WorldSpaceTriangleCoordinates = new PointFloat3D[3];
                // The same world transform as HSD, so world triangle coordinates match the points
                // that HSD and GeometryConstructed report.
                Matrix m = Matrix.Scaling(m_size.m_fWidth, m_size.m_fHeight, m_size.m_fDepth)
                    * Matrix.RotationYawPitchRoll(
                    (float) (Math.PI*m_rotation.m_fY/180.0),
                    (float) (Math.PI*m_rotation.m_fX/180.0),
                    (float) (Math.PI*m_rotation.m_fZ/180.0))
                    * Matrix.Translation(
                        m_axisX.ValueTo3DWorldCoord(m_position.m_fX),
                        m_axisY.ValueTo3DWorldCoord(m_position.m_fY),
                        m_axisZ.ValueTo3DWorldCoord(m_position.m_fZ));
                Vector4 t = Vector3.Transform(ExtensionsClass.ToVector3(ev.ModelSpaceTriangleCoordinates[0]), m);
                ev.WorldSpaceTriangleCoordinates[0] = new PointFloat3D(t.X, t.Y, t.Z);
                t = Vector3.Transform(ExtensionsClass.ToVector3(ev.ModelSpaceTriangleCoordinates[1]), m);
                ev.WorldSpaceTriangleCoordinates[1] = new PointFloat3D(t.X, t.Y, t.Z);
                t = Vector3.Transform(ExtensionsClass.ToVector3(ev.ModelSpaceTriangleCoordinates[2]), m);
                ev.WorldSpaceTriangleCoordinates[2] = new PointFloat3D(t.X, t.Y, t.Z);
                // The hit point is moved to world space, then turned back into axis values through
                // each bound axis.
                t = Vector3.Transform(this.m_pick.IntersectionPoint, m);
                ev.IntersectionPointAxisValues = new PointDouble3D(
                    m_axisX.World3DCoordToValue(t.X),
                    m_axisY.World3DCoordToValue(t.Y),
                    m_axisZ.World3DCoordToValue(t.Z));
                // The handlers are invoked through the chart's OnEvent rather than called
                // directly.
                OwnerChart.OnEvent(MouseTriangleTraced, new object[] { this, ev });
            }

            return allowEvents;
        }

        /// <summary>
        /// Tool tip may know the mouse location.
        /// </summary>
        /// <param name="x">X ccordinate of the mouse relative to the View3D area.</param>
        /// <param name="y">Y ccordinate of the mouse relative to the View3D area.</param>
        /// <param name="useDIP">Scale coordinates to DIPs.</param>
        /// <returns>true if mouse at location.</returns>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            // Pixel coordinates are scaled to DIPs when asked, to match the units the hit test
            // uses.
            if (useDIP)
                MouseItemBase.ScaleCoordinatesToDIPs(ref x, ref y);
            float distance;
            // Reuses the last stored mouse ray, since this overload receives none.
            return IsMouseOver_Modified(x, y, this.m_mouseRay, out distance);
        }
        internal bool IsMouseOver_Modified(int x, int y, Ray mouseRay, out float distance)
        {
            this.m_mouseRay = mouseRay;
            distance = -1;
            // m_pick is reset first so that a miss never leaves an old triangle for
            // MouseTriangleTraced.
            m_pick = null;
            if (m_engineMeshModel == null) return false;
            if (!m_bMouseInteraction) return false;

            // transform ray from world coordinate to model coordinate
            Matrix invMatrixMesh = m_matrixMesh;
            // Matrix is a struct, so only the copy is inverted and m_matrixMesh keeps its value.
            invMatrixMesh.Invert();
            Vector3 invMatrixMeshRayDirection = new Vector3(mouseRay.Direction.X, mouseRay.Direction.Y, mouseRay.Direction.Z);
            // TransformNormal leaves out the translation, so the direction stays a pure direction.
            invMatrixMeshRayDirection = Vector3.TransformNormal(invMatrixMeshRayDirection, invMatrixMesh);
            Vector3 invMatrixMeshRayPosition = new Vector3(mouseRay.Position.X, mouseRay.Position.Y, mouseRay.Position.Z);
            // TransformCoordinate applies the translation and divides by w, which is right for the
            // ray's start point.
            invMatrixMeshRayPosition = Vector3.TransformCoordinate(invMatrixMeshRayPosition, invMatrixMesh);
            var invMatrixMeshRay = new Ray(invMatrixMeshRayPosition, invMatrixMeshRayDirection);
            float pickPointDistance = 0.0f;
                                
            if (OwnerChart.m_rd.IsMouseOverEngineMesh(m_engineMeshModel, x, y, invMatrixMeshRay, out pickPointDistance, out m_pick))
            {
                distance = pickPointDistance;
                    
                // A hit on a highlighted model marks the geometry for recreation.
                if (m_mouseHighlight != HighlightManner.None)
                {
                    m_bRecreateGeometryRequired = true;
                }
                return true;
            }
            return false;
        }
        internal void GetMeshModelPoints<T>(ref T points)
            where T : IList<Vector3>
        {
            // Walks the chain of engine meshes through Next and adds every vertex of each.
            var traverse = m_engineMeshModel;
            while (traverse != null)
            {
                var mRotation = Matrix.RotationYawPitchRoll(
                    (float)(Math.PI * m_rotation.m_fY / 180.0),
                    (float)(Math.PI * m_rotation.m_fX / 180.0),
                    (float)(Math.PI * m_rotation.m_fZ / 180.0));
                View3D owner = Owner as View3D;
                var initialPosition = new Vector3(m_axisX.VauleToDisplayCoord3d(m_position.m_fX, owner.m_dimensions.m_fX),
                                            m_axisY.VauleToDisplayCoord3d(m_position.m_fY, owner.m_dimensions.m_fY),
                                            m_axisZ.VauleToDisplayCoord3d(m_position.m_fZ, owner.m_dimensions.m_fZ));

                // Scale and rotation only; the display-coordinate position is added afterwards,
                // which gives the same point as the full m_matrixMesh.
                var mTranslation =
                    Matrix.Scaling(m_size.m_fWidth, m_size.m_fHeight, m_size.m_fDepth) * mRotation;
                for (int i = 0; i < traverse.Vertices.Count; i++)
                {
                    points.Add(Vector3.TransformCoordinate(traverse.Vertices[i], mTranslation) + initialPosition);
                }
                traverse = traverse.Next;
            }
        }

        /// <summary>
        /// Returns string describing this object.  
        /// </summary>
        /// <returns>String describing this object.</returns>
        public override string ToString()
        {
            return "";
        }

        internal override void NotifyChanged(object sender, object listenerType, uint id, string propertyName)
        {
            // The geometry is updated before the chart hears of the change, and the reported
            // sender is always this model.
            UpdateGeometry();
            base.NotifyChanged(this, listenerType, id, propertyName);
        }

        /// <summary>A change reported by a part (its ChartNode.WEC) goes to NotifyChanged.</summary>
        internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
        {
            NotifyChanged(sender, item, flags, name);
        }

        internal override bool SetOwner(ChartNodeBase owner)
        {
            // A true result marks the geometry for recreation. The axes are then looked up in the
            // new owner, and the transform parts are made children of this model again.
            var ret = base.SetOwner(owner);
            m_bRecreateGeometryRequired |= ret;
            GetAxisBindList();
            if (m_size != null)
            {
                ret |= m_size.SetOwner(this);
            }
            if (m_rotation != null)
            {
                ret |= m_rotation.SetOwner(this);
            }
            if (m_position != null)
            {
                ret |= m_position.SetOwner(this);
            }
            return ret;
        }

        #endregion protected Implementation
        /// <summary>The node the model belongs to (its view), as the model reads it (written for this build from its uses).</summary>
        internal new A.JE Owner
        {
            get { return m_owner; }
        }

        /// <summary>The model's mouse state.</summary>
        internal ObjectMouseState State
        {
            // Backed by stateObject; IsMouseClicked_Modified checks it for IdleMouseOver before
            // tracing triangles.
            get { return stateObject; }
            set { stateObject = value; }
        }
    }
}
