using System;
using SharpDX;
using Xunit;

namespace Arction.Wpf.Charting.Tests
{
    /// <summary>
    /// The 3D camera's mouse rotation (025's Camera3D.tryRotateCamera, a chart node) turns the line of sight, from the
    /// camera towards its target, and reads the camera's angles back from it (tryLookToCamera -> camLocationToAnglesYXZ).
    /// A default camera (angles 0) dragged 40 px right on a 400 px high chart turns 40 * 360 / 400 = 36 degrees about
    /// the vertical: RotationY 0 -> 36, RotationX stays 0 (not the camera turned round to look from behind). The sideways
    /// drag turns about the axis the camera locked from its view matrix's up column (LockPointerDeviceHorizRotationAxis;
    /// the pie locks it from the view before its pie view point, angles 0): the pie (RotationX 60) dragged the same
    /// 40 px spins about the vertical, RotationY 0 -> 36 with RotationX kept at 60 (not tipped over the top).
    /// </summary>
    public class CameraRotationTests
    {
        [Fact]
        public void ALineOfSightTurned36DegreesAboutYGivesRotationY36()
        {
            Vector3 look, up;
            MathRoutines.camExtractLookVectors(OrientationModes.ZXY_Extrinsic, new double[] { 0, 0, 0 }, out look, out up);
            Vector3 turned = Vector3.Transform(look, Quaternion.RotationAxis(Vector3.UnitY, (float)(40 * 2 * Math.PI / 400)));
            double[] angles = MathRoutines.camLocationToAnglesYXZ(OrientationModes.ZXY_Extrinsic, turned, up);
            Assert.Equal(36.0, angles[1] * 180 / Math.PI, 3);
            Assert.Equal(0.0, angles[0] * 180 / Math.PI, 3);
        }

        [Fact]
        public void APieDraggedSidewaysSpinsAboutTheVertical()
        {
            Matrix view = Matrix.LookAtLH(new Vector3(0, 0, -200), Vector3.Zero, Vector3.UnitY);
            Vector3 axis = MathRoutines.calcRightHandPerpendicular(new Vector3(view.Column2.X, view.Column2.Y, view.Column2.Z));
            Vector3 look, up;
            MathRoutines.camExtractLookVectors(OrientationModes.ZXY_Extrinsic, new double[] { 60 * Math.PI / 180, 0, 0 }, out look, out up);
            Quaternion turn = Quaternion.RotationAxis(axis, (float)(40 * 2 * Math.PI / 400));
            double[] angles = MathRoutines.camLocationToAnglesYXZ(OrientationModes.ZXY_Extrinsic, Vector3.Transform(look, turn), Vector3.Transform(up, turn));
            Assert.Equal(60.0, angles[0] * 180 / Math.PI, 3);
            Assert.Equal(36.0, angles[1] * 180 / Math.PI, 3);
        }
    }
}
