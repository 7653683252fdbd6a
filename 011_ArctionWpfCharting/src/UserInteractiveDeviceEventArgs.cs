// Written from its callers (the 3D data cursor describes the mouse location it searches at as a device event; the
// chart's link handler takes one): a pointing device's button, state, location and event.
using System;

namespace Arction.Wpf.Charting
{
    /// <summary>A pointing device's button.</summary>
    public enum UserInteractiveDeviceButton
    {
        None = 0,
        Primary = 1,
        Secondary = 2,
        Tertiary = 3
    }

    /// <summary>State of a pointing device's button.</summary>
    public enum UserInteractiveDeviceButtonState
    {
        Released = 0,
        Pressed = 1
    }

    /// <summary>What the pointing device did.</summary>
    public enum UserInteractiveDeviceEventType
    {
        Moved = 0,
        ButtonDown = 1,
        ButtonUp = 2,
        Wheel = 3
    }

    /// <summary>A location in the control (pixels).</summary>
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

    /// <summary>A pointing device event: the button and its state, the location, the wheel delta and the event type.</summary>
    public class UserInteractiveDeviceEventArgs : EventArgs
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
}
