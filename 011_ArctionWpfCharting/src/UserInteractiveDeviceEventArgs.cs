// Written from its callers (the chart's link labels, DataCursor3D's hit search): what a pointing device (mouse, pen,
// touch) did and where.
namespace Arction.Wpf.Charting
{
    public class UserInteractiveDeviceEventArgs : ChartEventArgs
    {
        public UserInteractiveDeviceEventArgs(UserInteractiveDeviceButton button, UserInteractiveDeviceButtonState buttonState, CoordXY location, int wheelDelta, UserInteractiveDeviceEventType eventType)
        {
            Button = button;
            ButtonState = buttonState;
            Location = location;
            WheelDelta = wheelDelta;
            EventType = eventType;
        }

        public UserInteractiveDeviceButton Button { get; private set; }
        public UserInteractiveDeviceButtonState ButtonState { get; private set; }
        public CoordXY Location { get; private set; }
        public int WheelDelta { get; private set; }
        public UserInteractiveDeviceEventType EventType { get; private set; }
    }

    /// <summary>A screen coordinate (pixels).</summary>
    public struct CoordXY
    {
        public float X;
        public float Y;

        public CoordXY(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
