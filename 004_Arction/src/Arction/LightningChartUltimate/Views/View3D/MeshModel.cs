/*
 * Places a 3D model, read from a file or from a byte stream, in a View3D, bound to that view's
 * primary or secondary X, Y and Z axes. Size, rotation and position are child nodes; their changes
 * and every property change pass through ChildPropertyChanged, which rebuilds the world matrix
 * before notifying the base node. The Direct3D mesh, its materials and its textures are created
 * lazily by RecreateMesh once the parent chart has a render device, and ReleaseResources or
 * Dispose drops them again. Axis references, mesh and matrix are not serialized, so
 * SetSubNodeOwners has to rebind the axes after deserialization or re-parenting before a matrix
 * can be built.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using SharpDX.Direct3D9;
using SharpDX;
using System.Windows.Forms;
using System.IO;
using RenderInternals;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Views.View3D;


namespace Arction.LightningChartUltimate.Views.View3D
{
    /// <summary>
    /// Mesh model.
    /// </summary>
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Description("Mesh model.")]
    [Serializable]
    public class MeshModel : MouseItemBase
    {
        /// <summary>
        /// With no owner, BindAxesPointers returns early, so the axis references stay null and
        /// UpdateScaling does nothing until SetSubNodeOwners binds the model to a View3D.
        /// </summary>
        public MeshModel()
        {
            Construct();
        }

        public MeshModel(View3D owner)
            : base(owner)
        {
            // The bindings must be assigned before Construct, because Construct calls
            // BindAxesPointers, which reads them to pick the axis objects.
            m_xAxisBinding = Axis3DBinding.Primary;
            m_yAxisBinding = Axis3DBinding.Primary;
            m_zAxisBinding = Axis3DBinding.Primary;

            Construct();
        }

        public MeshModel(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
            : base(owner)
        {

            // Any binding value other than Primary selects the secondary axis of that dimension in
            // BindAxesPointers.
            m_xAxisBinding = xAxis;
            m_yAxisBinding = yAxis;
            m_zAxisBinding = zAxis;
            Construct();
        }

        // Sets Size SizeFloatXYZ and updates all childs.
        private void SetSize(SizeFloatXYZ size)
        {
            // A null argument is not stored: a fresh 2 x 2 x 2 size replaces it, so m_size is
            // non-null after this method.
            m_size = size;
            if (m_size != null)
            {
                // Hook child events.
                m_size.SetSubNodeOwners(this);
            }
            else
            {
                // The replacement node is created with this model as its owner, so it needs no
                // separate SetSubNodeOwners call.
                CreateSizeObject();
            }
            // Goes through this class's override, so the world matrix is rebuilt with the new size
            // before the change is passed on.
            ChildPropertyChanged(this, this, 0, "");
        }

        // Sets Rotation PointFloatXYZ and updates all childs.
        private void SetRotation(PointFloatXYZ rotation)
        {
            m_rotation = rotation;
            if (m_rotation != null)
            {
                // Hook child events.
                m_rotation.SetSubNodeOwners(this);
            }
            else
            {
                // A null rotation falls back to 0, 0, 0 degrees, which gives an identity rotation
                // matrix in UpdateScaling.
                CreateRotationObect();
            }
            ChildPropertyChanged(this, this, 0, "");
        }

        // Sets Position PointFloatXYZ and updates all childs.
        private void SetPosition(PointFloatXYZ position)
        {
            m_position = position;
            if (m_position != null)
            {
                // Hook child events.
                m_position.SetSubNodeOwners(this);
            }
            else
            {
                // A null position falls back to the default axis-value position 75, 25, 30.
                CreatePositionObect();
            }
            ChildPropertyChanged(this, this, 0, "");
        }

        private void Set_XAxisBinding(Axis3DBinding xAxisBinding)
        {
            // Binding and axis object are both updated here, so a later UpdateScaling in
            // ChildPropertyChanged transforms the position with the newly chosen axis.
            m_xAxisBinding = xAxisBinding;
            // Without a View3D owner only the binding is stored.
            View3D thrView = Owner as View3D;
            if (thrView != null && m_xAxisBinding == Axis3DBinding.Primary)
            {
                m_base3Dxaxis = thrView.m_XAxisPrimary3D;
            }
            else if (thrView != null)
            {
                m_base3Dxaxis = thrView.m_XAxisSecondary3D;
            }
            ChildPropertyChanged(this, this, 96u, "");
        }

        private void Set_YAxisBinding(Axis3DBinding yAxisBinding)
        {
            m_yAxisBinding = yAxisBinding;
            // As for X, with no View3D owner only the binding is stored and m_base3Dyaxis keeps
            // its earlier value.
            View3D thrView = Owner as View3D;
            if (thrView != null && m_yAxisBinding == Axis3DBinding.Primary)
            {
                m_base3Dyaxis = thrView.m_YAxisPrimary3D;
            }
            else if (thrView != null)
            {
                m_base3Dyaxis = thrView.m_YAxisSecondary3D;
            }
            ChildPropertyChanged(this, this, 4192u, "");
        }

        private void Set_ZAxisBinding(Axis3DBinding zAxisBinding)
        {
            m_zAxisBinding = zAxisBinding;
            View3D thrView = Owner as View3D;
            if (thrView != null && m_zAxisBinding == Axis3DBinding.Primary)
            {
                m_base3Dzaxis = thrView.m_ZAxisPrimary3D;
            }
            else if (thrView != null)
            {
                m_base3Dzaxis = thrView.m_ZAxisSecondary3D;
            }
            ChildPropertyChanged(this, this, 96u, "");
        }


        // Sets model file.
        private void SetModelFile(string strFileName)
        {
            // A null name is accepted and stored; neither check below rejects it.
            m_strModelFile = strFileName;
            if (m_strModelFile != null && m_strModelFile.Length > 0 )
            {
                // A non-empty name discards bytes loaded from a stream, since RecreateMesh prefers
                // the bytes whenever they are set; an empty name keeps them.
                m_abFileName = null;
            }
            // By the time this throws, both fields have already been assigned, and the change
            // notification below is skipped.
            if (!string.IsNullOrEmpty(m_strModelFile) && !File.Exists(m_strModelFile))
            {
                throw new Exception(StringTable.Get(41878));
            }

            ChildPropertyChanged(this, this, 1024u, "");
        }


        /// <summary>
        /// Loads model from the specified .x file.
        /// </summary>
        /// <param name="fileName">Filename to load the model from.</param>
        /// <returns>True if 3d model was successfully loaded.</returns>
        public bool LoadFromFile(string fileName)
        {
            // The stream bytes are cleared even when the method returns false, so a rejected file
            // still leaves the model with no loaded bytes.
            m_abFileName = null;
            // The extension comparison ignores case, so an upper-case extension is also accepted.
            if (File.Exists(fileName) &&
                Path.GetExtension(fileName).Equals(StringTable.Get(41929),StringComparison.InvariantCultureIgnoreCase))
            {
                // Assigning through the property runs SetModelFile, which sends the change
                // notification.
                ModelFile = fileName;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads model from the specified .x file stream.
        /// </summary>
        /// <param name="xStream">File .x stream</param>
        public void LoadFromStream(Stream xStream)
        {
            // Written straight to the field, so no file check or extra notification occurs, and
            // the serialized file name no longer points at a model.
            m_strModelFile = "";
            // Reads from the stream's current position for as many bytes as its Length; the length
            // is cast to int.
            int iBytes = (int)xStream.Length;
            m_abFileName = new Byte[iBytes];
            xStream.Read(m_abFileName, 0, iBytes);
            ChildPropertyChanged(this, this, 1024u, "");
        }


        #region Construction and destruction.
        /// <summary>
        /// Marked dirty so the matrix and mesh are recalculated at the next RecreateMesh.
        /// </summary>
        protected void Construct()
        {
            m_bDirty = true;
            // Call constructor methods.
            CreateSizeObject();
            CreateRotationObect();
            CreatePositionObect();
            // Must run after the three child nodes exist; with an owner it binds the axes that
            // UpdateScaling needs.
            BindAxesPointers();
        }

        // Constructor method for size.
        private void CreateSizeObject()
        {
            m_size = new SizeFloatXYZ(this, 2f, 2f, 2f);
        }

        // Constructor method for Rotation.
        private void CreateRotationObect()
        {
            m_rotation = new PointFloatXYZ(this, 0f, 0f, 0f);
        }

        // Constructor method for Position.
        private void CreatePositionObect()
        {
            m_position = new PointFloatXYZ(this, 75f, 25f, 30f);
        }

        // Destructor.
        ~MeshModel()
        {
            // Release resources.
            Dispose();
        }
               
        // Releases all resources.
        public override void Dispose()
        {
            // After release the model is dirty again, so a later RecreateMesh loads the mesh once
            // more.
            base.Dispose();
            ReleaseResources();
            m_bDirty = true;
        }

        // Releases all resources.
        internal void ReleaseResources()
        {
            if (m_pMesh != null)
            {
                // Clearing to null is what lets RecreateMesh load the mesh again, since it loads
                // only when m_pMesh is null.
                m_pMesh.Dispose();
                m_pMesh = null;
            }
            if (m_pTex != null)
            {
                foreach (TextureResource nb in m_pTex)
                {
                    // Textures already marked for destruction are skipped, so they are not
                    // disposed twice.
                    if (nb != null && !nb.m_bDestroyPending)
                    {
                        nb.Dispose();
                    }
                }
                m_pTex = null;
            }
        }
        #endregion

        internal void SetDirty()
        {
            m_bDirty = true;
        }

        // Loads and sets mesh attributes.
        internal void RecreateMesh()
        {
            // Loading happens only when no mesh exists yet and the parent chart has a render
            // device; otherwise only the matrix below is refreshed.
            if (m_pMesh == null && ParentChart != null && ParentChart.m_rd != null)
            {
                bool bChangeDir = false;
                string strCurrDir ="";
                RenderDevice pGraphicsDevice = ParentChart.m_rd;
                MeshFlags MeshFlags = MeshFlags.Managed;

                // Bytes from LoadFromStream take precedence over m_strModelFile.
                if (m_abFileName != null)
                {
                    // Load from memory.
                    m_pMesh = Mesh.FromMemory(pGraphicsDevice.Device, m_abFileName, MeshFlags);
                }
                else
                {
                    // A missing file gives an early return before the directory changes, leaving
                    // the model dirty and with no mesh.
                    if (m_strModelFile == null || m_strModelFile.Length == 0 || !File.Exists(m_strModelFile))
                        return;
                    // Because the we have to load also textures as separate files, we need to change the current directory.
                    strCurrDir = Environment.CurrentDirectory;
                    // Texture names in the model file are resolved against the current directory,
                    // so it is switched to the model's folder for the File.Exists and
                    // Image.FromFile calls below and restored at the end.
                    Environment.CurrentDirectory = Path.GetDirectoryName(Path.GetFullPath(m_strModelFile));
                    bChangeDir = true;
                    // Load model file.
                    m_pMesh = Mesh.FromFile(pGraphicsDevice.Device, m_strModelFile, MeshFlags);
                }

                // Get material info.
                m_pMtlInfo = m_pMesh.GetMaterials();
                // Create textures.
                if (m_pMtlInfo != null && 0 < m_pMtlInfo.Length)
                {
                    // One entry per material, so m_pTex[i] stays aligned with m_pMtlInfo[i], and a
                    // material without a usable texture keeps a null slot.
                    m_pTex = new TextureResource[m_pMtlInfo.Length];
                    for (int i = 0; i < m_pMtlInfo.Length; i++)
                    {                        
                        if(m_pMtlInfo[i].TextureFileName != null && 0 < m_pMtlInfo[i].TextureFileName.Length)
                        {
                            if(File.Exists(m_pMtlInfo[i].TextureFileName))
                            {
                                try
                                {
                                    // An image that cannot be read or turned into a texture is
                                    // caught and leaves a null slot instead of failing the whole
                                    // load.
                                    Image img = Image.FromFile(m_pMtlInfo[i].TextureFileName);
                                    // Create D3D texture from given image.
                                    m_pTex[i] = pGraphicsDevice.CreateTexture(img, 255, false);
                                }
                                catch(Exception)
                                {
                                    m_pTex[i] = null;
                                }
                            }
                            else
                            {
                                m_pTex[i] = null;
                            }
                        }
                        else
                        {
                            m_pTex[i] = null;
                        }
                        // Reset material ambient color.
                        SharpDX.Direct3D9.Material mdA = new Material();
                        // Each material is rebuilt from its five components and written back into
                        // its array entry.
                        mdA.Ambient = m_pMtlInfo[i].MaterialD3D.Ambient;
                        mdA.Diffuse = m_pMtlInfo[i].MaterialD3D.Diffuse;
                        mdA.Emissive = m_pMtlInfo[i].MaterialD3D.Emissive;
                        mdA.Specular = m_pMtlInfo[i].MaterialD3D.Specular;
                        mdA.Power = m_pMtlInfo[i].MaterialD3D.Power;
                        m_pMtlInfo[i].MaterialD3D = mdA;
                    }
                }
                // Recompute normals if needed.
                if (m_pMesh != null)
                {
                    // If the vertices already carry normals they are recomputed in place;
                    // otherwise the mesh is cloned with a normal component added, the old mesh is
                    // disposed and the clone takes its place.
                    if ((m_pMesh.VertexFormat & SharpDX.Direct3D9.VertexFormat.Normal) == SharpDX.Direct3D9.VertexFormat.Normal)
                    {
                        m_pMesh.ComputeNormals();
                    }
                    else
                    {
                        Mesh meshBuff = m_pMesh.Clone(ParentChart.m_rd.Device, MeshFlags, (m_pMesh.VertexFormat | SharpDX.Direct3D9.VertexFormat.Normal));
                        m_pMesh.Dispose();
                        m_pMesh = meshBuff;
                        m_pMesh.ComputeNormals();
                    }
                }
                // Restore current  directory
                if(bChangeDir)
                {
                    Environment.CurrentDirectory = strCurrDir;
                }
            }
            // Recalculate matrixes.
            if (Owner != null)
            {
                // The matrix is updated and the dirty flag cleared only with an owner; without one
                // the model stays dirty.
                UpdateScaling();
                m_bDirty = false;
            }
        }
        
        // Updates model translation and scaling.
        private void UpdateScaling()
        {
            // Without bound axes or an owner the previous world matrix is kept as it is.
            if (m_rotation == null || m_position == null || Owner == null || m_base3Dxaxis == null || m_base3Dyaxis == null || m_base3Dzaxis == null) return;
            // Create a rotation matrix.
            SharpDX.Matrix rotationMtx = Matrix.RotationYawPitchRoll((float)(Math.PI * m_rotation.m_fY / 180.0f), (float)(Math.PI * m_rotation.m_fX / 180.0f), (float)(Math.PI * m_rotation.m_fZ / 180.0f));
            // Position
            View3D theView3D = Owner as View3D;
            // All calculations are made from view's bounds.
            float fX = m_base3Dxaxis.TransformAxisValueTo3D_Parent(m_position.X, theView3D.m_dimensions.m_fX);
            // Each position component is an axis value, mapped by the bound axis into view
            // coordinates using the view's dimension on that axis.
            float fY = m_base3Dyaxis.TransformAxisValueTo3D_Parent(m_position.Y, theView3D.m_dimensions.m_fY);
            float fZ = m_base3Dzaxis.TransformAxisValueTo3D_Parent(m_position.Z, theView3D.m_dimensions.m_fZ);
            // Translation.
            // Create a scaling matrix.
            SharpDX.Matrix scalingMtx = Matrix.Scaling(m_size.m_fWidth, m_size.m_fHeight, m_size.m_fDepth);
            // Unify matrixes.
            m_mtxWorld = scalingMtx * rotationMtx * Matrix.Translation(fX, fY, fZ);
            // The mesh keeps its loaded vertices; the world matrix alone scales it.
        }

        /// <summary>
        /// Rebinds all three axes from the stored bindings; SetSubNodeOwners calls it because the
        /// axis fields are not serialized.
        /// </summary>
        private void BindAxesPointers()
        {
            if (Owner == null) return;
            View3D view = Owner as View3D;
            if (m_xAxisBinding == Axis3DBinding.Primary)
            {
                m_base3Dxaxis = view.m_XAxisPrimary3D;
            }
            else
            {
                m_base3Dxaxis = view.m_XAxisSecondary3D;
            }
            if (m_yAxisBinding == Axis3DBinding.Primary)
            {
                m_base3Dyaxis = view.m_YAxisPrimary3D;
            }
            else
            {
                m_base3Dyaxis = view.m_YAxisSecondary3D;
            }
            if (m_zAxisBinding == Axis3DBinding.Primary)
            {
                m_base3Dzaxis = view.m_ZAxisPrimary3D;
            }
            else
            {
                m_base3Dzaxis = view.m_ZAxisSecondary3D;
            }
        }

        /// <summary>
        /// Holds the last picking ray, because IsMouseOver receives only screen coordinates and has
        /// no ray of its own.
        /// </summary>
        [NonSerialized] private Ray m_rayCache;

        #region IMouseObject.
        // Mouse interaction.
        internal bool mouseObject_doMouseOver(MouseEventArgs e, MouseEventType type, Ray ray, MouseState mouseState)
        {
            // Cached before the base call so that any IsMouseOver call made during it tests
            // against this ray.
            m_rayCache = ray;
            bool bUpdateRequired = base.DoMouseOver(e, type, mouseState, true, false);
            return bUpdateRequired;
        }

        public override bool IsMouseOver(int x, int y)
        {
            float fDistance;
            // The x and y arguments are passed on but not used in the hit test; the cached ray
            // decides it.
            return mouseObject_IsMouseOver(x, y, m_rayCache, out fDistance);
        }

        // Is mouse over object.
        internal bool mouseObject_IsMouseOver(int x, int y, Ray ray, out float fDistance)
        {
            m_rayCache = ray;
            // Stays -1 on every path that returns false.
            fDistance = -1;
            if (m_pMesh == null)
                return false;

            if (!m_bMouseInteraction)
                return false;
            // Inverse object world matrix.
            Matrix invMat = m_mtxWorld;
            // Inverting the world matrix brings the ray into the mesh's own coordinates, where its
            // loaded vertices lie.
            invMat.Invert();
            // Apply inverted world matrix to the ray direction and origin.
            SharpDX.Vector3 vTransformedDirection = new SharpDX.Vector3(ray.Direction.X, ray.Direction.Y, ray.Direction.Z);
            vTransformedDirection = SharpDX.Vector3.TransformCoordinate(vTransformedDirection, invMat);
            SharpDX.Vector3 vTransformedOrigin = new SharpDX.Vector3(ray.Position.X, ray.Position.Y, ray.Position.Z);
            vTransformedOrigin = SharpDX.Vector3.TransformCoordinate(vTransformedOrigin, invMat);
            Ray tRay = new Ray(vTransformedOrigin, vTransformedDirection);

            float mDist = 0;
            // The hit distance is measured along the transformed ray, in model space.
            if (m_pMesh.Intersects(tRay, out mDist))
            {
                fDistance = mDist;
                return true;
            }
            else
                return false;
        }
        #endregion
        #region ToString
		// Converts settings of the object to a string.
		public override string ToString()
		{
			// Return values.
			return "";
		}
		#endregion

        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // On property changed.
            UpdateScaling();
            // This model is passed on as the relayer, whichever node raised the change.
            base.ChildPropertyChanged(this, source, flags, param);
        }

        // Set owners of the sub sub nodes.
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Dirty only when the base reports an owner change; otherwise the flag is cleared
            // here.
            bool bHasChanged = base.SetSubNodeOwners(ownerNode);
            // Must be dirty for any new object and/or after hook and packing changed.
            m_bDirty = bHasChanged;
            // Rebinds the non-serialized axis references, which are null after deserialization.
            BindAxesPointers();

            // Set owners of the sub nodes.
            bHasChanged |= m_size.SetSubNodeOwners(this);
            // Each child is re-owned by this model, so its changes reach ChildPropertyChanged
            // here.
            bHasChanged |= m_rotation.SetSubNodeOwners(this);
            bHasChanged |= m_position.SetSubNodeOwners(this);

            return bHasChanged;
        }

        #region Parameters.
        /// <summary>
        /// Model size.
        /// </summary>
        [Description("Point size.")]
        public SizeFloatXYZ Size
        {
            get
            {
                return m_size;
            }
            set
            {
                SetSize(value);
            }
        }

        /// <summary>
        /// Model rotation.
        /// </summary>
        [Description("Rotating angles, in degrees.")]
        public PointFloatXYZ Rotation
        {
            get
            {
                return m_rotation;
            }
            set
            {
                SetRotation(value);
            }
        }

        /// <summary>
        /// Model position.
        /// </summary>
        [Description("Position.")]
        public PointFloatXYZ Position
        {
            get
            {
                return m_position;
            }
            set
            {
                SetPosition(value);
            }
        }

        /// <summary>
        /// X axis binding.
        /// </summary>
        [Description("X axis binding.")]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding XAxisBinding
        {
            get
            {
                return m_xAxisBinding;
            }
            set
            {
                Set_XAxisBinding(value);
            }
        }

        /// <summary>
        /// Y axis binding.
        /// </summary>
        [Description("Y axis binding.")]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding YAxisBinding
        {
            get
            {
                return m_yAxisBinding;
            }
            set
            {
                Set_YAxisBinding(value);
            }
        }

        /// <summary>
        /// Z axis binding.
        /// </summary>
        [Description("Z axis binding.")]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding ZAxisBinding
        {
            get
            {
                return m_zAxisBinding;
            }
            set
            {
                Set_ZAxisBinding(value);
            }
        }

        /// <summary>
        /// Model file name.
        /// </summary>
        [Description("Model file name.")]
        [DefaultValue("")]
        public string ModelFile
        {
            get
            {
                return m_strModelFile;
            }
            set
            {
                SetModelFile(value);
            }
        }

        /// <summary>
        /// Visibility of the mesh model.
        /// </summary>
        [Description("Visible.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
                // Passes a boxed zero as the source instead of this model; the world matrix is
                // rebuilt as for any other change.
                ChildPropertyChanged(this, (object)0, 0, "");
            }
        }

        #endregion
        #region Members.

        internal SizeFloatXYZ m_size;
        internal PointFloatXYZ m_rotation;
        internal PointFloatXYZ m_position;
        internal Axis3DBinding m_xAxisBinding, m_yAxisBinding, m_zAxisBinding;

        /// <summary>
        /// Serialized, unlike the stream bytes, so only a file-based model is restored after
        /// deserialization.
        /// </summary>
        string m_strModelFile = "";
        internal bool m_bVisible = true;
        /// <summary>
        /// Raw model bytes from LoadFromStream; RecreateMesh loads from them with Mesh.FromMemory.
        /// </summary>
        [NonSerialized] internal byte[] m_abFileName;


        #region Dirty flag.
        // Mesh and matrixes need to be recalculated.
        [NonSerialized] internal bool m_bDirty = true;
        #endregion
        #region Axes.
        // X Axis.
        [NonSerialized] internal Arction.LightningChartUltimate.Axes.Axis3DBase m_base3Dxaxis;
        // Y Axis.
        [NonSerialized] internal Arction.LightningChartUltimate.Axes.Axis3DBase m_base3Dyaxis;
        // Z Axis.
        [NonSerialized] internal Arction.LightningChartUltimate.Axes.Axis3DBase m_base3Dzaxis;
        #endregion

        /// <summary>
        /// Loaded lazily by RecreateMesh; null means not loaded yet or released.
        /// </summary>
        [NonSerialized] internal SharpDX.Direct3D9.Mesh m_pMesh;
        [NonSerialized] internal SharpDX.Direct3D9.ExtendedMaterial[] m_pMtlInfo;
        /// <summary>
        /// Indexed in step with m_pMtlInfo; any entry can be null.
        /// </summary>
        [NonSerialized] internal TextureResource[] m_pTex;
        /// <summary>
        /// Scaling, then rotation, then translation, built by UpdateScaling and inverted for hit
        /// tests.
        /// </summary>
        [NonSerialized] internal SharpDX.Matrix m_mtxWorld;
        #endregion
    }
}
