using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.TypeConverters; using SharpDX.Mathematics;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
namespace Arction.Wpf.SemibindableCharting.Views.View3D {
    /// <summary>
    /// YZ plane wall.
    /// </summary>
    [Serializable(), Description("YZ plane wall.")]
    [TypeConverter(typeof(GeneralTypeConverter))]
    public class WallYZ : WallBase {
        internal GridAxis m_yGridAxis = GridAxis.Primary;
        internal GridAxis m_zGridAxis = GridAxis.Primary;
        /// <summary>
        /// Both constructors run Construct, so a wall made by the Freezable clone path is
        /// initialised the same way as an owned one.
        /// </summary>
        public WallYZ(IChartNode owner, WallType type) : base (owner, type) { Construct(); }
        public WallYZ() { Construct(); }
        #region Dependency properties.
        public static readonly DependencyProperty YGridAxisProperty = DependencyProperty.Register("YGridAxis"
          , typeof(GridAxis), typeof(WallYZ), new PropertyMetadata(GridAxis.Primary, YGridAxisChanged));
        public static readonly DependencyProperty ZGridAxisProperty = DependencyProperty.Register("ZGridAxis"
          , typeof(GridAxis), typeof(WallYZ), new PropertyMetadata(GridAxis.Primary, ZGridAxisChanged));
        public static readonly DependencyProperty GridStripsProperty = DependencyProperty.Register("GridStrips"
          , typeof(WallGridStripYZ), typeof(WallYZ), new PropertyMetadata(WallGridStripYZ.Both, GridStripsChanged));
        public static readonly DependencyProperty GridStripColorYProperty =
          DependencyProperty.Register("GridStripColorY", typeof(System.Windows.Media.Color), typeof(WallYZ)
            , new PropertyMetadata(DefaultColors.WallGridStrip1Wpf, GridStripColorYChanged));
        public static readonly DependencyProperty GridStripColorZProperty =
          DependencyProperty.Register("GridStripColorZ", typeof(System.Windows.Media.Color), typeof(WallYZ)
            , new PropertyMetadata(DefaultColors.WallGridStrip2Wpf, GridStripColorZChanged));
        #endregion
        protected override void Dispose(bool disposing) {

            base.Dispose(disposing);
        }
#region Methods to manage 3d objects / graphics.
/// <summary>
///  Calculate wall grids.
/// </summary>
/// <param name="yCoordinates">Custom tick coordinates of the Y axis, or null if there is no Y axis grid.</param>
/// <param name="zCoordinates">Custom tick coordinates of the Z axis, or null if there is no Z axis grid.</param>
/// <param name="yGridPoints">Y grid line points, or null if there is no Y axis grid.</param>
/// <param name="yGridStripPoints">Y grid strip points, or null if there are no Y grid strips.</param>
/// <param name="zGridPoints">Z grid line points, or null if there is no Z axis grid.</param>
/// <param name="zGridStripPoints">Z grid strip points, or null if there are no Z grid strips.</param>
[Description("Calculate wall grids.")]
internal override void XHC(out int[] yCoordinates, out int[] zCoordinates, out Vector3[] yGridPoints, out Vector3[] yGridStripPoints, out Vector3[] zGridPoints, out Vector3[] zGridStripPoints) {
  yCoordinates = null;
  zCoordinates = null;
  AxisY3D interestingAxisY3D = null;
  AxisZ3D interestingAxisZ3D = null;
  View3D view3D = F as View3D;
  //Select interesting axis Y.
  if (m_yGridAxis == GridAxis.Primary) interestingAxisY3D = view3D.m_YAxisPrimary3D;
  else if (m_yGridAxis == GridAxis.Secondary) interestingAxisY3D = view3D.m_YAxisSecondary3D;
  //Select interesting axis Z.
  if (m_zGridAxis == GridAxis.Primary) interestingAxisZ3D = view3D.m_ZAxisPrimary3D;
  else if (m_zGridAxis == GridAxis.Secondary) interestingAxisZ3D = view3D.m_ZAxisSecondary3D;
  Vector3[] mesh1 = null;
  Vector3[] mesh2 = null;
  Vector3[] mesh3 = null;
  Vector3[] mesh4 = null;
  float fWorldX = 0.0f;
  // A left wall sits at -m_fX / 2 and a right wall at +m_fX / 2. Any other wall type leaves the
  // plane at X = 0.
  if (m_wallType == WallType.Left) {
    fWorldX = -view3D.m_dimensions.m_fX / 2.0f;
  } else if (m_wallType == WallType.Right) {
    fWorldX = (view3D.m_dimensions.m_fX) / 2.0f;
  }
  //Y COORDINATES AND GRID
  if (interestingAxisY3D != null && interestingAxisY3D.WF != null) {
    int tickCount = interestingAxisY3D.WF.Length;
    //Update tick label bounding boxes.
    YZB = TKE(interestingAxisY3D, tickCount, global::A.CC.C);
    //Calculate grid.
    mesh1 = new Vector3[tickCount * 2];
    // This is sized for the worst case, where every tick is labelled, and is trimmed below to the
    // count actually filled.
    yCoordinates = new int[tickCount]; //Initialize labels
    int ti1 = 0;
    //Convert ticks to coordinate units
    float fWorlY = 0.0f;
    // The full Y dimension, not half of it, is passed to ONC as the length to map tick values
    // onto.
    float fWorlZ = view3D.m_dimensions.m_fY;
    float fWorlZ1 = -view3D.m_dimensions.m_fZ / 2;
    // This is the positive half-depth, +m_fZ / 2. Each Y grid line therefore runs the full depth
    // of the wall, from -m_fZ / 2 to +m_fZ / 2.
    float fWorlZ2 = - (-view3D.m_dimensions.m_fZ / 2);
    int coordI = 0;
    for (int yI = 0; yI < tickCount; ++yI) {
      double yTick = interestingAxisY3D.WF[yI];
      // Ticks outside [m_dMinimum, m_dMaximum] produce no vertices and no label slot. This is why
      // the arrays are trimmed after the loop.
      if (interestingAxisY3D.m_dMinimum <= yTick && yTick <= interestingAxisY3D.m_dMaximum) {
        fWorlY = (float)interestingAxisY3D.ONC(yTick, fWorlZ);
        // The two points at the same Y form one line segment across the depth, so consumers must
        // read the mesh in pairs.
        mesh1[ti1++] = new Vector3(fWorldX, fWorlY, fWorlZ1); mesh1[ti1++ ] = new Vector3(fWorldX, fWorlY, fWorlZ2);
        if (interestingAxisY3D.m_bCustomTicksEnabled && interestingAxisY3D.AG != null) {
          UpdateCustomTick(yCoordinates, ref coordI, yTick, interestingAxisY3D.AG);
        }
      }
    }
    // Each in-range tick wrote exactly two points, so this trims the buffer down to the 2 *
    // visible-tick vertices actually used. For example, 10 ticks with 3 outside the axis range
    // leave 14 of the 20 allocated slots filled.
    if (mesh1.Length >= ti1) System.Array.Resize(ref mesh1, ti1);
    // Only ticks matched through UpdateCustomTick advance coordI, so the label array shrinks to
    // that count and ends up empty when custom ticks are off.
    if (yCoordinates.Length != coordI) Array.Resize(ref yCoordinates, coordI);
    //Strips for Y grid
    if (interestingAxisY3D.XG != null) {
      int tickCount2 = interestingAxisY3D.XG.Length;
      mesh3 = new Vector3[tickCount2 * 2];
      // The line buffer has already been trimmed and stored in mesh1, so resetting the write index
      // here does not overwrite it.
      ti1 = 0;
      for (int yI = 0; yI < tickCount2; ++yI) {
        double yTick = interestingAxisY3D.XG[yI];
        if (interestingAxisY3D.m_dMinimum <= yTick && yTick <= interestingAxisY3D.m_dMaximum) {
          fWorlY = (float)interestingAxisY3D.ONC(yTick, fWorlZ);
          mesh3[ti1++] = new Vector3(fWorldX, fWorlY, fWorlZ1); mesh3[ti1++] = new Vector3(fWorldX, fWorlY, fWorlZ2);
        }
      }
      // Trimmed the same way as the grid lines, to two vertices per in-range strip tick.
      if (mesh3.Length >= ti1) System.Array.Resize(ref mesh3, ti1);
    }
  }
  //Z COORDINATES AND GRID
  if (interestingAxisZ3D != null && interestingAxisZ3D.WF != null) {
    int tickCount = interestingAxisZ3D.WF.Length;
    //Update tick label bounding boxes.
    ZZB = TKE(interestingAxisZ3D, tickCount, global::A.CC.F);
    //Calculate grid.
    mesh2 = new Vector3[tickCount * 2];
    zCoordinates = new int[tickCount]; //Initialize labels
    int ti1 = 0;
    //Convert ticks to coordinate units
    float fWorldZ = 0.0f;
    // The full Z depth is passed to ONC as the mapping length, matching how the Y branch passes
    // the full height.
    float fWorldZ1 = view3D.m_dimensions.m_fZ;
    // Each Z grid line spans the wall height, from +m_fY / 2 down to -m_fY / 2.
    float fWorldY1 = view3D.m_dimensions.m_fY / 2;
    float fWorldY2 = - (view3D.m_dimensions.m_fY / 2);
    int coordI = 0;
    for (int zI = 0; zI < tickCount; ++zI) {
      double zTick = interestingAxisZ3D.WF[zI];
      // tick value is inside axis range
      if (interestingAxisZ3D.m_dMinimum <= zTick && zTick <= interestingAxisZ3D.m_dMaximum) {
        fWorldZ = (float)interestingAxisZ3D.ONC(zTick, fWorldZ1);
        // Vertices are written in pairs at the same Z, top then bottom, forming one vertical
        // segment.
        mesh2[ti1++] = new Vector3(fWorldX, fWorldY1, fWorldZ); mesh2[ti1++] = new Vector3(fWorldX, fWorldY2, fWorldZ);
        if (interestingAxisZ3D.m_bCustomTicksEnabled && interestingAxisZ3D.AG != null) {
          UpdateCustomTick(zCoordinates, ref coordI, zTick, interestingAxisZ3D.AG);
        }
      } //~If tickvalue is not ignored.
    } //~Iter tick values
    // Trims to two vertices per tick inside the Z axis range.
    if (mesh2.Length >= ti1) System.Array.Resize(ref mesh2, ti1);
    // The label array shrinks to the number of custom-tick matches, and is empty when there are
    // none.
    if (zCoordinates.Length != coordI) System.Array.Resize(ref zCoordinates, coordI);
    //Strips for Z grid
    if (interestingAxisZ3D.XG != null) {
      int tickCount2 = interestingAxisZ3D.XG.Length;
      mesh4 = new Vector3[tickCount2 * 2];
      ti1 = 0;
      for (int zI = 0; zI < tickCount2; ++zI) {
        double zTick = interestingAxisZ3D.XG[zI];
        if (interestingAxisZ3D.m_dMinimum <= zTick && zTick <= interestingAxisZ3D.m_dMaximum) {
          fWorldZ = (float)interestingAxisZ3D.ONC(zTick, fWorldZ1);
          mesh4[ti1++] = new Vector3(fWorldX, fWorldY1, fWorldZ); mesh4[ti1++] = new Vector3(fWorldX, fWorldY2, fWorldZ);
        }
      }
      // Trims the strip mesh to the vertices written for in-range strip ticks.
      if (mesh4.Length >= ti1) System.Array.Resize(ref mesh4, ti1);
    }    
  }
  // The outputs are assigned last, so a missing axis or tick array leaves the matching out
  // parameters null.
  yGridPoints = mesh1;
  yGridStripPoints = mesh3;
  zGridPoints = mesh2;
  zGridStripPoints = mesh4;
}
#endregion Methods to manage 3d objects / graphics.
#region Methods overridden.
/// <summary>
/// Returns an empty string on purpose, so the wall shows no text when it is displayed as a string.
/// </summary>
public override string ToString() { return ""; }
#endregion Methods overridden.
#region Event handling.
//##############################################
//public static readonly DependencyProperty YGridAxisProperty
internal static void YGridAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
  WallYZ wallYZ3D = (WallYZ)d;
  GridAxis newValue = (GridAxis)e.NewValue;
  // An unchanged value returns early, so no redraw is requested.
  if (wallYZ3D.m_yGridAxis == newValue) return;
  wallYZ3D.m_yGridAxis = newValue;
  // The flag and the CEC call run only after the field is updated, so the next redraw reads the
  // new axis choice.
  wallYZ3D.VG = true;
  wallYZ3D.CEC(0u, null);
}
//##############################################
//public static readonly DependencyProperty ZGridAxisProperty
internal static void ZGridAxisChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
  WallYZ wallYZ3D = (WallYZ)d;
  GridAxis newValue = (GridAxis)e.NewValue;
  if (wallYZ3D.m_zGridAxis == newValue) return;
  wallYZ3D.m_zGridAxis = newValue;
  wallYZ3D.VG = true;
  wallYZ3D.CEC(0u, null);
}
//##############################################
//public static readonly DependencyProperty GridStripsProperty
internal static void GridStripsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
  WallYZ wallYZ = (WallYZ)d;
  WallGridStripYZ newValue = (WallGridStripYZ)e.NewValue;
  // The public strip enum is cast straight to the internal type, so the two enums must keep
  // matching underlying values.
  global::A.CC newValue1 = (global::A.CC)newValue;
  if (wallYZ.m_wallGridStrips == newValue1) return;
  wallYZ.m_wallGridStrips = newValue1;
  wallYZ.VG = true;
  wallYZ.CEC(0u, null);
}
//##############################################
//public static readonly DependencyProperty GridStripColorYProperty
internal static void GridStripColorYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
  WallYZ wallYZ = (WallYZ)d;
  // The WPF color is converted before the equality check because the stored field is a
  // System.Drawing.Color.
  System.Drawing.Color convertedValue = ConversionRoutines.C((System.Windows.Media.Color)e.NewValue);
  // Colors that convert to the same stored value skip the redraw.
  if (wallYZ.m_colorWallGridDim1 == convertedValue) return;
  wallYZ.m_colorWallGridDim1 = convertedValue;
  wallYZ.VG = true;
  wallYZ.CEC(0u, null);
}
//##############################################
//public static readonly DependencyProperty GridStripColorZProperty
internal static void GridStripColorZChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
  WallYZ wallYZ = (WallYZ)d;
  System.Drawing.Color convertedValue = ConversionRoutines.C((System.Windows.Media.Color)e.NewValue);
  if (wallYZ.m_colorWallGridDim2 == convertedValue) return;
  wallYZ.m_colorWallGridDim2 = convertedValue;
  wallYZ.VG = true;
  wallYZ.CEC(0u, null);
}
#endregion Event handling.
#region Public properties.
/// <summary>
/// Gets or sets source axis for Y grid. This is a dependency property.
/// </summary>
[Description("Gets or sets source axis for Y grid. This is a dependency property."), DefaultValue(GridAxis.Primary)]
public GridAxis YGridAxis { get { return (GridAxis)GetValue(YGridAxisProperty); } set { SetValue(YGridAxisProperty, value); } }

/// <summary>
/// Gets or sets source axis for Z grid. This is a dependency property.
/// </summary>
[Description("Gets or sets source axis for Z grid. This is a dependency property."), DefaultValue(GridAxis.Primary)]
public GridAxis ZGridAxis { get { return (GridAxis)GetValue(ZGridAxisProperty); } set { SetValue(ZGridAxisProperty, value); } }
/// <summary>
/// Gets or sets grid color strips. This is a dependency property.
/// </summary>
[Description("Gets or sets grid color strips. This is a dependency property."),DefaultValue(WallGridStripYZ.Both)]
public WallGridStripYZ GridStrips { get { return (WallGridStripYZ)GetValue(GridStripsProperty); } set { SetValue(GridStripsProperty, value); } }
/// <summary>
/// Gets or sets grid strip color for Y dimension. This is a dependency property.
/// </summary>
[Description("Gets or sets grid strip color for Y dimension. This is a dependency property.")]
public System.Windows.Media.Color GridStripColorY
{
  get { return (System.Windows.Media.Color)GetValue(GridStripColorYProperty); }
  set { SetValue(GridStripColorYProperty, value); }
}

/// <summary>
/// Gets or sets grid strip color for Z dimension. This is a dependency property.
/// </summary>
[Description("Gets or sets grid strip color for Z dimension. This is a dependency property.")]
public System.Windows.Media.Color GridStripColorZ
{
  get { return (System.Windows.Media.Color)GetValue(GridStripColorZProperty); }
  set { SetValue(GridStripColorZProperty, value); }
}
#endregion Public properties.
#region Freezable override methods.
/// <summary>
/// Freezable cloning needs a fresh instance of this exact type. The parameterless constructor
/// builds it without an owner.
/// </summary>
protected override System.Windows.Freezable CreateInstanceCore() { return new WallYZ(); }
#endregion Freezable override methods.
}
}
