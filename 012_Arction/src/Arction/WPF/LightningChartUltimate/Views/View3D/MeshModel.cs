using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.TypeConverters;
using System.Windows.Input;
using SharpDX;
using System.Drawing;


namespace Arction.Wpf.Charting.Views.View3D
{
  /// <summary>
  /// Defines 3D mesh model entity.
  /// </summary>
  [Serializable]
  [Description("Mesh model.")]
  [TypeConverter(typeof(GeneralTypeConverter))]
  public partial class MeshModel: MouseItemBase
  {
    #region Private fields
    internal SizeFloatXYZ m_size;
    internal PointFloatXYZ m_rotation;
    internal PointFloatXYZ m_position;
    internal Axis3DBinding m_xAxisBinding;
    internal Axis3DBinding m_yAxisBinding;
    internal Axis3DBinding m_zAxisBinding;
    private string m_strModelFile = "";
    internal bool m_bVisible = true;
    /// <summary>
    /// Stream data and m_strModelFile are alternative sources, and CreateResources uses m_modelData
    /// whenever it is non-null. It is not serialized, so a deserialized model keeps only the file
    /// name.
    /// </summary>
    [NonSerialized]
    internal byte[] m_modelData;
    [NonSerialized]
    private SharpDX.Ray m_pickRay;

    #endregion

    #region Internal fields

    [NonSerialized]
    // Axes.
    internal Axis3DBase m_xAxis;
    [NonSerialized]
    internal Axis3DBase m_yAxis;
    [NonSerialized]
    internal Axis3DBase m_zAxis;

    // Resources.
    [System.NonSerialized]
    internal Arction.RenderingEngine.EngineMesh m_mesh;
    [System.NonSerialized]
    internal global::A.BB[] m_textures;
    /// <summary>
    /// World matrix of the model. RayPickTest also inverts it to bring pick rays into model space.
    /// </summary>
    [System.NonSerialized]
    internal SharpDX.Matrix m_transform;

    /// <summary>
    /// Stays true until CreateResources runs with A set. Dispose sets it again.
    /// </summary>
    [NonSerialized]
    internal bool m_bDirty = true;
    #endregion

    #region Construction and finalization

    /// <summary>
    /// Create a new instance of <see cref="MeshModel"/> class.
    /// </summary>
    public MeshModel()
    {
      // No bindings are set here, so the fields keep the enum's default value.
      Construct();
    }
    
    /// <summary>
    /// Create a new instance of <see cref="MeshModel"/> class.
    /// </summary>
    /// <param name="owner">View to which mesh model belongs to.</param>
    public MeshModel(View3D owner)
      : base(owner)
    {
      // These match the dependency-property defaults, so no SetCurrentValue is needed.
      m_xAxisBinding = Axis3DBinding.Primary;
      m_yAxisBinding = Axis3DBinding.Primary;
      m_zAxisBinding = Axis3DBinding.Primary;

      Construct();
    }

    /// <summary>
    /// Create a new instance of <see cref="MeshModel"/> class.
    /// </summary>
    /// <param name="owner">View to which model belongs to.</param>
    /// <param name="xAxis">X axis binding.</param>
    /// <param name="yAxis">Y axis binding.</param>
    /// <param name="zAxis">Z axis binding.</param>
    public MeshModel(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
      : base(owner)
    {
      // Axes.
      m_xAxisBinding = xAxis;
      m_yAxisBinding = yAxis;
      m_zAxisBinding = zAxis;
      // Called after the fields are assigned, so the change callbacks find no difference and skip
      // the Set*AxisBinding methods.
      SetCurrentValue(XAxisBindingProperty, m_xAxisBinding);
      SetCurrentValue(YAxisBindingProperty, m_yAxisBinding);
      SetCurrentValue(ZAxisBindingProperty, m_zAxisBinding);

      Construct();
    }
    #endregion


    #region DependencyProperties

    /// <summary>
    /// Identifies the <see cref="Size"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SizeProperty =
        DependencyProperty.Register("Size", typeof(SizeFloatXYZ), typeof(MeshModel),
        new PropertyMetadata(null, new PropertyChangedCallback(SizeChanged)));

    /// <summary>
    /// Identifies the <see cref="Rotation"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty RotationProperty =
        DependencyProperty.Register("Rotation", typeof(PointFloatXYZ), typeof(MeshModel),
        new PropertyMetadata(null, new PropertyChangedCallback(RotationChanged)));

    /// <summary>
    /// Identifies the <see cref="Position"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty PositionProperty =
        DependencyProperty.Register("Position", typeof(PointFloatXYZ), typeof(MeshModel),
        new PropertyMetadata(null, new PropertyChangedCallback(PositionChanged)));

    /// <summary>
    /// Identifies the <see cref="XAxisBinding"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty XAxisBindingProperty =
        DependencyProperty.Register("XAxisBinding", typeof(Axis3DBinding), typeof(MeshModel),
        new PropertyMetadata(Axis3DBinding.Primary, new PropertyChangedCallback(XAxisBindingChanged)));

    /// <summary>
    /// Identifies the <see cref="YAxisBinding"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty YAxisBindingProperty =
        DependencyProperty.Register("YAxisBinding", typeof(Axis3DBinding), typeof(MeshModel),
        new PropertyMetadata(Axis3DBinding.Primary, new PropertyChangedCallback(YAxisBindingChanged)));

    /// <summary>
    /// Identifies the <see cref="ZAxisBinding"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ZAxisBindingProperty =
        DependencyProperty.Register("ZAxisBinding", typeof(Axis3DBinding), typeof(MeshModel),
        new PropertyMetadata(Axis3DBinding.Primary, new PropertyChangedCallback(ZAxisBindingChanged)));

    /// <summary>
    /// Identifies the <see cref="ModelFile"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ModelFileProperty =
        DependencyProperty.Register("ModelFile", typeof(string), typeof(MeshModel),
        new PropertyMetadata("", new PropertyChangedCallback(ModelFileChanged)));

    /// <summary>
    /// Identifies the <see cref="Visible"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty VisibleProperty =
        DependencyProperty.Register("Visible", typeof(bool), typeof(MeshModel),
        new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));
    #endregion

    #region Public methods
    /// <summary>
    /// Load *.x model from file.
    /// </summary>
    /// <param name="fileName">File to load.</param>
    /// <returns></returns>
    public Boolean LoadFromFile(String fileName)
    {
      // Stream data is dropped even when false is returned. The file is accepted only if it exists
      // and its extension matches, compared case-insensitively. Assigning ModelFile reaches
      // SetModelFile only if the name differs from the current property value.
      m_modelData = null;
      if (System.IO.File.Exists(fileName) && System.IO.Path.GetExtension(fileName).Equals(global::A.DK.B(35539), StringComparison.InvariantCultureIgnoreCase))
      {
        ModelFile = fileName;
        return true;
      }
      return false;
    }
    /// <summary>
    /// Load *.x model from stream.
    /// </summary>
    /// <param name="xStream">Stream to load from.</param>
    public void LoadFromStream(Stream xStream)
    {
      m_strModelFile = "";

      // Reads Length bytes from the current position, so the stream must support Length. The
      // stream is not closed here. The file name is cleared so that CreateResources uses the
      // loaded data.
      int nLength = (int)xStream.Length;
      m_modelData = new byte[nLength];
      xStream.Read(m_modelData, 0, nLength);

      // The shown mesh is released, so CreateResources loads the new model.
      ReleaseResources();
      ChildPropertyChanged(this, this, 1024u, "");
    }
    #endregion


    /// <summary>
    /// Construct.
    /// </summary>
    protected void Construct()
    {
      // The default nodes take this instance as owner. SetAxes does nothing while A is null, so
      // the axes may only be resolved later by SetSubNodeOwners.
      m_bDirty = true;

      // Size.
      m_size = new SizeFloatXYZ(this, 2f, 2f, 2f);	// Default to entire range.
      // m_size is assigned before SetCurrentValue so that SizeChanged sees no difference and does
      // not call SetSize.
      SetCurrentValue(SizeProperty, m_size);

      // Rotation.
      m_rotation = new PointFloatXYZ(this, 0f, 0f, 0f);
      SetCurrentValue(RotationProperty, m_rotation);

      // Position.
      m_position = new PointFloatXYZ(this, 75f, 25f, 30f);
      SetCurrentValue(PositionProperty, m_position);

      // Axes.
      SetAxes();
    }

    #region Destruction and finalization
    /// <summary>
    /// Dispose - called by the GC.
    /// </summary>
    ~MeshModel()
    {
      Dispose();
    }

    /// <summary>
    /// Dispose ressources.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();

      // Dispose ressources.
      ReleaseResources();

      // Set after releasing so that a later CreateResources rebuilds the mesh and the matrix.
      m_bDirty = true;
    }
    #endregion



    /// <summary>
    /// Event handler called when dependency property <see cref="Size"/> has changed.
    /// </summary>
    /// <param name="d">DependencyObject.</param>
    /// <param name="e">DependencyPropertyChangedEventArgs.</param>
    internal static void SizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // The inequality check stops re-entry. SetSize may call SetCurrentValue, which runs this
      // callback again, and Construct assigns m_size before setting the property. In both cases
      // the field already matches, so SetSize is not called again.
      MeshModel model = (MeshModel)d;
      SizeFloatXYZ size = (SizeFloatXYZ)e.NewValue;

      // Check that value is really changed.
      if (model.m_size != size)
      {
        // Set value.
        model.SetSize(size);
      }
    }

    /// <summary>
    /// Event handler called when dependency property <see cref="Rotation"/> has changed.
    /// </summary>
    /// <param name="d">DependencyObject.</param>
    /// <param name="e">DependencyPropertyChangedEventArgs.</param>
    internal static void RotationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // Same guard as SizeChanged. The replacement node set by SetRotation, or by Construct,
      // already matches the field.
      MeshModel model = (MeshModel)d;
      PointFloatXYZ rotation = (PointFloatXYZ)e.NewValue;

      // Check that value is really changed.
      if (model.m_rotation != rotation)
      {
        // Set value.
        model.SetRotation(rotation);
      }
    }

    /// <summary>
    /// Event handler called when dependency property <see cref="Position"/> has changed.
    /// </summary>
    /// <param name="d">DependencyObject.</param>
    /// <param name="e">DependencyPropertyChangedEventArgs.</param>
    internal static void PositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // Same guard as SizeChanged, for SetPosition and Construct.
      MeshModel model = (MeshModel)d;
      PointFloatXYZ position = (PointFloatXYZ)e.NewValue;

      // Check that value is really changed.
      if (model.m_position != position)
      {
        // Set value.
        model.SetPosition(position);
      }
    }

    /// <summary>
    /// Event handler called when dependency property <see cref="XAxisBinding"/> has changed.
    /// </summary>
    /// <param name="d">DependencyObject.</param>
    /// <param name="e">DependencyPropertyChangedEventArgs.</param>
    internal static void XAxisBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // The constructor assigns the field before SetCurrentValue, so this check skips
      // SetXAxisBinding there.
      MeshModel model = (MeshModel)d;
      Axis3DBinding xAxisBinding = (Axis3DBinding)e.NewValue;

      // Check that value is really changed.
      if (model.m_xAxisBinding != xAxisBinding)
      {
        // Set value.
        model.SetXAxisBinding(xAxisBinding);
      }
    }

    /// <summary>
    /// Event handler called when dependency property <see cref="YAxisBinding"/> has changed.
    /// </summary>
    /// <param name="d">DependencyObject.</param>
    /// <param name="e">DependencyPropertyChangedEventArgs.</param>
    internal static void YAxisBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      MeshModel model = (MeshModel)d;
      Axis3DBinding yAxisBinding = (Axis3DBinding)e.NewValue;

      // Check that value is really changed.
      if (model.m_yAxisBinding != yAxisBinding)
      {
        // Set value.
        model.SetYAxisBinding(yAxisBinding);
      }
    }

    /// <summary>
    /// Event handler called when dependency property <see cref="ZAxisBinding"/> has changed.
    /// </summary>
    /// <param name="d">DependencyObject.</param>
    /// <param name="e">DependencyPropertyChangedEventArgs.</param>
    internal static void ZAxisBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      MeshModel model = (MeshModel)d;
      Axis3DBinding zAxisBinding = (Axis3DBinding)e.NewValue;

      // Check that value is really changed.
      if (model.m_zAxisBinding != zAxisBinding)
      {
        // Set value.
        model.SetZAxisBinding(zAxisBinding);
      }
    }

    /// <summary>
    /// Event handler called when dependency property <see cref="ModelFile"/> has changed.
    /// </summary>
    /// <param name="d">DependencyObject.</param>
    /// <param name="e">DependencyPropertyChangedEventArgs.</param>
    internal static void ModelFileChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // SetModelFile throws when the new name is not an existing file, including an empty name.
      MeshModel model = (MeshModel)d;
      String strModelFile = (String)e.NewValue;

      // Check that value is really changed.
      if (model.m_strModelFile != strModelFile)
      {
        // Set value.
        model.SetModelFile(strModelFile);
      }
    }

    /// <summary>
    /// Event handler called when dependency property <see cref="Visible"/> has changed.
    /// </summary>
    /// <param name="d">DependencyObject.</param>
    /// <param name="e">DependencyPropertyChangedEventArgs.</param>
    internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      MeshModel model = (MeshModel)d;
      bool visible = (bool)e.NewValue;

      // Check that value is really changed.
      if (model.m_bVisible != visible)
      {
        model.m_bVisible = visible;
        model.FQB(0u);
      }
    }

    /// <summary>
    /// Get or set size.
    /// </summary>
    /// <value>Property value.</value>
    [Description("Gets or sets size. This is a dependency property.")]
    public SizeFloatXYZ Size
    {
      get
      {
        return (SizeFloatXYZ)GetValue(SizeProperty);
      }
      set
      {
        SetValue(SizeProperty, value);
      }
    }

    /// <summary>
    /// Get or set rotation angles, in degrees.
    /// </summary>
    /// <value>Property value.</value>
    [Description("Gets or sets rotating angles, in degrees. This is a dependency property.")]
    public PointFloatXYZ Rotation
    {
      get
      {
        return (PointFloatXYZ)GetValue(RotationProperty);
      }
      set
      {
        SetValue(RotationProperty, value);
      }
    }

    /// <summary>
    /// Get or set position.
    /// </summary>
    /// <value>Property value.</value>
    [Description("Gets or sets position. This is a dependency property.")]
    public PointFloatXYZ Position
    {
      get
      {
        return (PointFloatXYZ)GetValue(PositionProperty);
      }
      set
      {
        SetValue(PositionProperty, value);
      }
    }

    /// <summary>
    /// Get or set X axis binding.
    /// </summary>
    [DefaultValue(Axis3DBinding.Primary)]
    [Description("Gets or sets X axis binding. This is a dependency property.")]
    public Axis3DBinding XAxisBinding
    {
      get
      {
        return (Axis3DBinding)GetValue(XAxisBindingProperty);
      }
      set
      {
        SetValue(XAxisBindingProperty, value);
      }
    }

    /// <summary>
    /// Get or set Y axis binding.
    /// </summary>
    [DefaultValue(Axis3DBinding.Primary)]
    [Description("Gets or sets Y axis binding. This is a dependency property.")]
    public Axis3DBinding YAxisBinding
    {
      get
      {
        return (Axis3DBinding)GetValue(YAxisBindingProperty);
      }
      set
      {
        SetValue(YAxisBindingProperty, value);
      }
    }

    /// <summary>
    /// Get or set Z axis binding.
    /// </summary>
    [DefaultValue(Axis3DBinding.Primary)]
    [Description("Gets or sets Z axis binding. This is a dependency property.")]
    public Axis3DBinding ZAxisBinding
    {
      get
      {
        return (Axis3DBinding)GetValue(ZAxisBindingProperty);
      }
      set
      {
        SetValue(ZAxisBindingProperty, value);
      }
    }

    /// <summary>
    /// Get or set model file name.
    /// </summary>
    /// <value>Property value.</value>
    [Description("Gets or sets model file name. This is a dependency property.")]
    [DefaultValue("")]
    public string ModelFile
    {
      get
      {
        return (string)GetValue(ModelFileProperty);
      }
      set
      {
        SetValue(ModelFileProperty, value);
      }
    }

    /// <summary>
    /// Get or set if model is visible.
    /// </summary>
    [DefaultValue(true)]
    [Description("Gets or sets if model is visible. This is a dependency property.")]
    public bool Visible
    {
      get
      {
        return (bool)GetValue(VisibleProperty);
      }
      set
      {
        SetValue(VisibleProperty, value);
      }
    }


    /// <summary>
    /// Release resources.
    /// </summary>
    internal void ReleaseResources()
    {
      // Mesh.
      if (m_mesh != null)
      {
        // Clearing the references lets CreateResources load again, since it loads only while
        // m_mesh is null.
        m_mesh.Dispose();
        m_mesh = null;
      }

      // Textures.
      if (m_textures != null)
      {
        foreach (global::A.BB texture in m_textures)
        {
          if (texture != null && !texture.I)
          {
            texture.Dispose();
          }
        }
        m_textures = null;
      }
    }

    /// <summary>
    /// Invalidate resources.
    /// </summary>
    internal void InvalidateResources()
    {
      m_bDirty = true;
    }
    
    /// <summary>
    /// Create scene resources.
    /// </summary>
    internal void CreateResources()
    {
      // Load the model (Wavefront OBJ text) into an engine mesh; its materials and textures come with it.
      if (m_mesh == null && B != null && B.m_rd != null)
      {
        bool bCurrentDirectorySet = false;
        String strCurrentDirectory = "";
        String modelText = null;
        String modelName = "MeshModel";
        // Stream data takes priority over the file name. Nothing is loaded while a mesh exists, so
        // ReleaseResources must run first for a new model to take effect. For in-memory data the
        // directory is not switched, so relative texture names resolve against the process's
        // current directory.
        if (m_modelData != null)
        {
          modelText = System.Text.Encoding.UTF8.GetString(m_modelData);
        }
        else
        {
          // Without a file name or an existing file nothing is loaded and m_bDirty stays true.
          // Otherwise the current directory is switched to the model's folder, so relative texture
          // names in its materials resolve there.
          if (m_strModelFile == null || m_strModelFile.Length == 0 || (System.IO.File.Exists(m_strModelFile) == false))
            return;

          strCurrentDirectory = Environment.CurrentDirectory;
          Environment.CurrentDirectory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(m_strModelFile));
          bCurrentDirectorySet = true;
          modelText = System.IO.File.ReadAllText(m_strModelFile);
          modelName = System.IO.Path.GetFileNameWithoutExtension(m_strModelFile);
        }

        try
        {
          m_mesh = new Arction.RenderingEngine.ObjectFileDataBase(0).Parse(modelText, modelName, false);
        }
        catch (Exception)
        {
          // A model that cannot be parsed leaves the mesh empty; nothing is drawn.
          m_mesh = null;
        }
        finally
        {
          // The directory is restored after the textures named by the model were loaded.
          if (bCurrentDirectorySet == true)
          {
            Environment.CurrentDirectory = strCurrentDirectory;
          }
        }
      }

      // Force recalculation.
      if (A != null)
      {
        // Calculation matrix.
        CalculateMatrix();

        // Commit.
        m_bDirty = false;
      }
    }

    /// <summary>
    /// Calculate matrix.
    /// </summary>
    void CalculateMatrix()
    {
      // Returns before touching m_transform unless rotation, position, A and all three axes are
      // present, so the previous matrix stays in use. Angles are in degrees: Y becomes yaw, X
      // pitch and Z roll. For example, Rotation (30, 90, 0) gives pitch π/6 ≈ 0.524 and yaw π/2 ≈
      // 1.571 radians.
      if (m_rotation == null || m_position == null || A == null || m_xAxis == null || m_yAxis == null || m_zAxis == null)
        return;

      // Create rotation.
      SharpDX.Matrix mRotation = SharpDX.Matrix.RotationYawPitchRoll((float)(Math.PI * m_rotation.m_fY / 180.0), (float)(Math.PI * m_rotation.m_fX / 180.0), (float)(Math.PI * m_rotation.m_fZ / 180.0));

      // Create translation.
      // Axes.
      View3D owner = A as View3D;
      // Each position coordinate goes to its bound axis together with the view's dimension on that
      // axis, and the results form the translation. With SharpDX's row-vector matrices, the
      // product scaling * rotation * translation below scales the model first, then rotates it
      // about its own origin, then moves it.
      float xTB = m_xAxis.XTB(m_position.X, owner.m_dimensions.m_fX);
      float yTB = m_yAxis.XTB(m_position.Y, owner.m_dimensions.m_fY);
      float zTB = m_zAxis.XTB(m_position.Z, owner.m_dimensions.m_fZ);

      // Create scaling.
      SharpDX.Matrix scaling = SharpDX.Matrix.Scaling(m_size.m_fWidth, m_size.m_fHeight, m_size.m_fDepth);

      // Set matrix.
      m_transform = scaling * mRotation * SharpDX.Matrix.Translation(xTB, yTB, zTB);

      // The mesh keeps its own normals; the renderer transforms them with m_transform.
    }

    /// <summary>
    /// Method sets Axes referred to objects XAxisBinding, YAxisBinding ,and ZAxisBinding.
    /// Axes are set after this object is inserted to View3D.Meshes. 
    /// </summary>
    void SetAxes()
    {
      if (A == null)
        return;
      
      View3D owner = A as View3D;

      // X Axes
      if (m_xAxisBinding == Axis3DBinding.Primary)
        m_xAxis = owner.m_XAxisPrimary3D;
      else
        m_xAxis = owner.m_XAxisSecondary3D;

      // Y Axes
      if (m_yAxisBinding == Axis3DBinding.Primary)
        m_yAxis = owner.m_YAxisPrimary3D;
      else
        m_yAxis = owner.m_YAxisSecondary3D;

      // Z Axes
      if (m_zAxisBinding == Axis3DBinding.Primary)
        m_zAxis = owner.m_ZAxisPrimary3D;
      else
        m_zAxis = owner.m_ZAxisSecondary3D;
    }

    /// <summary>
    /// Pick test.
    /// </summary>
    internal bool MousePickTest(MouseEventArgs mouseEvent, MouseEventType eventType, SharpDX.Ray ray, global::A.HI pXCoord)
    {
      // Set ray.
      m_pickRay = ray;

      // m_pickRay is set before the base call. IsMouseOver reads it, so any check made from there
      // uses this ray.
      return base.LOB(mouseEvent, eventType, pXCoord, true, false);
    }
    /// <summary>
    /// Check if model is under mouse cursor. This function is only valid after PointerEventHandler event is called and the corresponding MouseOver flag is set.
    /// </summary>
    /// <param name="x">Horizontal coordinate within View3D.</param>
    /// <param name="y">Vertical coordinate within View3D.</param>
    /// <returns></returns>
    public override Boolean IsMouseOver(Int32 x, Int32 y)
    {
      Single fDistance;
      // Tests against the ray stored by the most recent MousePickTest or RayPickTest call.
      return RayPickTest(x, y, m_pickRay, out fDistance);
    }
    /// <summary>
    /// Pick test.
    /// </summary>
    internal bool RayPickTest(Int32 x, Int32 y, SharpDX.Ray r, out Single fDistance)
    {
      // Set ray.
      m_pickRay = r;


      // fDistance stays -1 whenever no hit is reported, including when there is no mesh or mouse
      // interaction is off.
      fDistance = -1f;

      if (m_mesh == null)
        return false;

      if (m_bMouseInteraction == false)
        return false;

      // Inverse transform ray.
      SharpDX.Matrix mInverse = m_transform;
      // The ray is moved into model space with the inverse of m_transform, so the test runs
      // against the untransformed mesh. The distance returned is measured in that space.
      mInverse.Invert();

      SharpDX.Vector3 vecTemp = new SharpDX.Vector3(r.Direction.X, r.Direction.Y, r.Direction.Z);
      vecTemp = SharpDX.Vector3.TransformNormal(vecTemp, mInverse);
      SharpDX.Vector3 rayOrigin = new SharpDX.Vector3(r.Position.X, r.Position.Y, r.Position.Z);
      rayOrigin = SharpDX.Vector3.TransformCoordinate(rayOrigin, mInverse);
      SharpDX.Ray rayTransformed = new SharpDX.Ray(rayOrigin, vecTemp);

      // Intersect ray with mesh.
      float gu = 0;
      if (IntersectsMesh(m_mesh, rayTransformed, out gu) == true)
      {
        fDistance = gu;
        return true;
      }

      // Not found.
      return false;
    }

    /// <summary>
    /// Nearest hit of the ray with the triangles of the mesh and its following parts (Next); the distance is along
    /// the ray.
    /// </summary>
    private static bool IntersectsMesh(Arction.RenderingEngine.EngineMesh mesh, SharpDX.Ray ray, out float distance)
    {
      distance = float.MaxValue;
      for (Arction.RenderingEngine.EngineMesh part = mesh; part != null; part = part.Next)
      {
        if (part.Vertices == null)
          continue;
        int triangleCount = part.VerticeIndex != null && part.VerticeIndex.Count > 0 ? part.VerticeIndex.Count / 3 : part.Vertices.Count / 3;
        for (int t = 0; t < triangleCount; t++)
        {
          int ia = part.VerticeIndex != null && part.VerticeIndex.Count > 0 ? part.VerticeIndex[3 * t] : 3 * t;
          int ib = part.VerticeIndex != null && part.VerticeIndex.Count > 0 ? part.VerticeIndex[3 * t + 1] : 3 * t + 1;
          int ic = part.VerticeIndex != null && part.VerticeIndex.Count > 0 ? part.VerticeIndex[3 * t + 2] : 3 * t + 2;
          if (ia < 0 || ib < 0 || ic < 0 || ia >= part.Vertices.Count || ib >= part.Vertices.Count || ic >= part.Vertices.Count)
            continue;
          SharpDX.Vector3 va = part.Vertices[ia];
          SharpDX.Vector3 vb = part.Vertices[ib];
          SharpDX.Vector3 vc = part.Vertices[ic];
          float hit;
          if (ray.Intersects(ref va, ref vb, ref vc, out hit) && hit < distance)
            distance = hit;
        }
      }
      if (distance == float.MaxValue)
      {
        distance = 0;
        return false;
      }
      return true;
    }

    public override string ToString()
    {
      return "";
    }

    #region Sub nodes
    /// <summary>
    /// Node changed.
    /// </summary>
    /// <param name="relayer">Object to relay event handler to.</param>
    /// <param name="source">Original source of event.</param>
    /// <param name="flags">Change flags.</param>
    /// <param name="param">Parameter assigned to changing event.</param>
    /// 
    public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
    {
      // The matrix is rebuilt on every relayed change before propagating. The transform and
      // normals thus follow size, rotation, position and axis changes at once.
      CalculateMatrix();

      // Propagate forward. Relay originally provided sender object.
      base.ChildPropertyChanged(this, source, flags, param);
    }

    /// <summary>
    /// Set sub nodes owner to us.
    /// </summary>
    /// <param name="ownerNode"></param>
    /// <returns></returns>
    /// 
    public override bool SetSubNodeOwners(IChartNode ownerNode)
    {
      bool bResult = base.SetSubNodeOwners(ownerNode);

      // m_bDirty follows only the base result, taken before the sub-node results are merged in.
      m_bDirty = bResult;

      // Runs after the base call so the axes are resolved from the new owner.
      SetAxes();

      bResult |= m_size.SetSubNodeOwners(this);
      bResult |= m_rotation.SetSubNodeOwners(this);
      bResult |= m_position.SetSubNodeOwners(this);

      return bResult;
    }

    /// <summary>
    /// Set size.
    /// </summary>
    /// <param name="size">New size.</param>
    private void SetSize(SizeFloatXYZ size)
    {
      // Store.
      m_size = size;

      // New node?
      if (m_size != null)
      {
        // Set owner.
        m_size.SetSubNodeOwners(this);
      }
      else
      {
        // Just create now.
        m_size = new SizeFloatXYZ(this, 2f, 2f, 2f);	// Default to entire range.
        // Null is replaced by a default node. SetCurrentValue re-enters SizeChanged, which the
        // equality check there turns into a no-op.
        SetCurrentValue(SizeProperty, m_size);
      }

      // Changed.
      ChildPropertyChanged(this, this, 0, ("").ToString());
    }

    /// <summary>
    /// Set rotation.
    /// </summary>
    /// <param name="rotation">New rotation.</param>
    private void SetRotation(PointFloatXYZ rotation)
    {
      // Store.
      m_rotation = rotation;

      // New node?
      if (m_rotation != null)
      {
        // Set owner.
        m_rotation.SetSubNodeOwners(this);
      }
      else
      {
        // Just create now.
        m_rotation = new PointFloatXYZ(this, 0f, 0f, 0f);
        // Null becomes a zero rotation. The re-entered RotationChanged does nothing, since the
        // field already matches.
        SetCurrentValue(RotationProperty, m_rotation);
      }

      // Changed.
      ChildPropertyChanged(this, this, 0, ("").ToString());
    }

    /// <summary>
    /// Set position.
    /// </summary>
    /// <param name="position">New position.</param>
    private void SetPosition(PointFloatXYZ position)
    {
      // Store.
      m_position = position;

      // New node?
      if (m_position != null)
      {
        // Set owner.
        m_position.SetSubNodeOwners(this);
      }
      else
      {
        // Just create now.
        m_position = new PointFloatXYZ(this, 75f, 25f, 30f);
        // Null becomes the default position. The re-entered PositionChanged does nothing, since
        // the field already matches.
        SetCurrentValue(PositionProperty, m_position);
      }

      // Changed.
      ChildPropertyChanged(this, this, 0, ("").ToString());
    }
    #endregion


    /// <summary>
    /// Set X axis binding.
    /// </summary>
    /// <param name="xAxisBinding">New binding.</param>
    private void SetXAxisBinding(Axis3DBinding xAxisBinding)
    {
      // Store.
      m_xAxisBinding = xAxisBinding;

      // Primary / Secondary?
      View3D view = A as View3D;
      // Without a View3D owner only the binding is stored; the axis is looked up later.
      if (view != null && m_xAxisBinding == Axis3DBinding.Primary)
      {
        m_xAxis = view.m_XAxisPrimary3D;
      }
      else if (view != null)
      {
        m_xAxis = view.m_XAxisSecondary3D;
      }

      // Axis has changed mode?
      ChildPropertyChanged(this, this, 96u, "");
    }

    /// <summary>
    /// Set Y axis binding.
    /// </summary>
    /// <param name="yAxisBinding">New binding.</param>
    private void SetYAxisBinding(Axis3DBinding yAxisBinding)
    {
      // Store.
      m_yAxisBinding = yAxisBinding;

      // Primary / Secondary?
      View3D view = A as View3D;
      if (view != null && m_yAxisBinding == Axis3DBinding.Primary)
      {
        m_yAxis = view.m_YAxisPrimary3D;
      }
      else if (view != null)
      {
        m_yAxis = view.m_YAxisSecondary3D;
      }

      // Axis has changed mode?
      ChildPropertyChanged(this, this, 4192u, "");
    }

    /// <summary>
    /// Set Z axis binding.
    /// </summary>
    /// <param name="zAxisBinding">New binding.</param>
    private void SetZAxisBinding(Axis3DBinding zAxisBinding)
    {
      // Store.
      m_zAxisBinding = zAxisBinding;

      // Primary / Secondary?
      View3D view = A as View3D;
      if (view != null && m_zAxisBinding == Axis3DBinding.Primary)
      {
        m_zAxis = view.m_ZAxisPrimary3D;
      }
      else if (view != null)
      {
        m_zAxis = view.m_ZAxisSecondary3D;
      }

      // Axis has changed mode?
      ChildPropertyChanged(this, this, 96u, "");
    }

    /// <summary>
    /// Set model file.
    /// </summary>
    /// <param name="modelFile">New file.</param>
    private void SetModelFile(String modelFile)
    {
      // Store.
      m_strModelFile = modelFile;

      // If model file is given the remove the model from stream.
      if (m_strModelFile != null && m_strModelFile.Length > 0)
      {
        // A non-empty file name discards stream data, because CreateResources prefers m_modelData
        // over the file.
        m_modelData = null;
      }

      // File doesn't exist?
      if (!string.IsNullOrEmpty(m_strModelFile) && System.IO.File.Exists(m_strModelFile) == false)
      {
        // A non-empty name that is not an existing file throws. m_modelData has already been
        // cleared by this point.
        throw new Exception(global::A.DK.B(35488));
      }

      // Flag model change; the shown mesh is released, so CreateResources loads the new model.
      ReleaseResources();
      ChildPropertyChanged(this, this, 1024u, "");
    }

    /// <summary>
    /// Create a new instance of this freezable.
    /// </summary>
    /// <returns>New instance.</returns>
    protected override Freezable CreateInstanceCore()
    {
      // Freezable copies start from this instance with no view. Axes are resolved once
      // SetSubNodeOwners is called.
      return new MeshModel();
    }
  }
}
