// Other names of the chart's types that files of other builds use, written for this build: each stands for the one
// type (compared with it, or holding the values of its members).
global using CategorizePie3DBy = Arction.WinForms.Charting.LegendBoxCategorization;
global using CategorizePolarBy = Arction.WinForms.Charting.PolarLegendBoxCategorization;
global using CategorizeSurface3D = Arction.WinForms.Charting.LegendBox3DCategorization;
global using AxisScaleType = Arction.WinForms.Charting.ScaleType;
global using AxisScaleType3D = Arction.WinForms.Charting.ScaleType;
global using PlaneXAxis3D = Arction.WinForms.Charting.AxisOrientationPlane3D;
global using PlaneYAxis3D = Arction.WinForms.Charting.AxisOrientationPlane3D;
global using PlaneZAxis3D = Arction.WinForms.Charting.AxisOrientationPlane3D;
// The key press the 3D view's keyboard handler of another build takes is the Windows Forms one here.
global using KeyboardKeyEventArgs = System.Windows.Forms.KeyEventArgs;
