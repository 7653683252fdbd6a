using System;
using System.Diagnostics;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

static class QA_Utils
{
    public static void TestThat(bool condition, string message)
    {
        if (!condition)
        {
            throw new Exception(String.Format(EncodedStrings.Get(16838), message));
        }
    }

    [Conditional("ARCTION_DEBUG")]
    public static void DebugTestThat(bool condition, string message)
    {
    }

    public static void TestThat(double actual, double expected, string info = "")
    {
        if (String.IsNullOrEmpty(info))
        {
            info = String.Format("{0} did not equal {1}!", actual, expected);
        }
        TestThat(actual == expected, info);
    }


    [Conditional("ARCTION_DEBUG")]
    public static void DebugTestThat(double actual, double expected, string info)
    {
    }

    [Conditional("ARCTION_DEBUG")]
    public static void DebugTestThat(double val1, double val2, double tollerance, string info)
    {

    }




    public static void TestThat(long actual, long expected, string info)
    {
        TestThat(actual == expected, info);
    }

    [Conditional("ARCTION_DEBUG")]
    public static void DebugTestThat(long actual, long expected, string info)
    {
    }

    public static void Alert(string reason)
    {
    }

#if QA_CHECKS
    [Conditional("QA_CHECKS")]
#endif
    public static void CheckSameRenderingDevice(SharpDX.Direct3D11.DeviceChild thisDevice, SharpDX.Direct3D11.DeviceChild otherDevice)
    {
        if (thisDevice == null)
            return;

        if (otherDevice == null)
        {
            throw new NullReferenceException("Attempting to compare objects, but the passed in object is null!");
        }

        try
        {
            if (thisDevice.Device.NativePointer != otherDevice.Device.NativePointer)
            {
                string thisDeviceStr = (thisDevice.Device != null) ? thisDevice.Device.NativePointer.ToString() : "null";
                string otherDeviceStr = (otherDevice.Device != null) ? otherDevice.Device.NativePointer.ToString() : "null";
                throw new EngineException(EngineMessageType.FATAL, String.Format("{0} and {1} are not from the same device! {2} and {3}", thisDevice.GetType().Name, otherDevice.GetType().Name, thisDeviceStr, otherDeviceStr), DateTime.Now, null);
            }
        }
        catch (NullReferenceException ex) //if error in device that means wrong order or handling stuff from device
        {
            throw new EngineException(EngineMessageType.FATAL, String.Format("Otherwise, object was disposed and recreated with a different device and the getter was called before the setter!"), DateTime.Now, ex);
        }
    }
}
