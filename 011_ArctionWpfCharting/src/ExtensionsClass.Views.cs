// Written from its callers (the views' layout and zoom code, the chart's start of a frame): rectangle conversions
// and the per-axis arrays under their names.
using System.Collections.Generic;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    internal static partial class ExtensionsClass
    {
        // A rectangle's size and top-left corner as points (the centre of the margin area is size / 2 + location).
        internal static Arction.RenderingDefinitions.PointFloat ToSize(this System.Drawing.RectangleF rect)
        {
            return new Arction.RenderingDefinitions.PointFloat(rect.Width, rect.Height);
        }

        internal static Arction.RenderingDefinitions.PointFloat ToLocation(this System.Drawing.RectangleF rect)
        {
            return new Arction.RenderingDefinitions.PointFloat(rect.X, rect.Y);
        }

        internal static System.Drawing.Rectangle ConvertToSystemRect(RectangleRD rect)
        {
            return new System.Drawing.Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
        }

        // The largest of the values given (a height in pixels is not negative).
        internal static int ProducePeakValue(params int[] values)
        {
            int peak = 0;
            foreach (int value in values)
            {
                if (value > peak)
                    peak = value;
            }
            return peak;
        }

        // One empty array per item of the list.
        internal static T[][] CreateJaggedArray<T>(IList<T> items)
        {
            int count = items != null ? items.Count : 0;
            T[][] arrays = new T[count][];
            for (int i = 0; i < count; i++)
                arrays[i] = new T[0];
            return arrays;
        }

        internal static PointInt ConvertToPointInt(this PointDouble point)
        {
            return new PointInt((int)point.X, (int)point.Y);
        }

        // The chart's point as the engine's point (the line offset given to the engine).
        internal static Arction.RenderingDefinitions.PointFloat ToRPointf(this Arction.Wpf.Charting.PointFloat point)
        {
            return new Arction.RenderingDefinitions.PointFloat(point.X, point.Y);
        }

        // The device type asked for is met by the device in use: an automatic choice by any device, otherwise
        // the same type.
        internal static bool EqualDeviceTypes(this RendererDeviceType requested, RendererDeviceType actual)
        {
            if (requested == RendererDeviceType.Auto || requested == RendererDeviceType.AutoPreferD11 || requested == RendererDeviceType.AutoPreferD9)
                return actual != RendererDeviceType.None;
            return requested == actual;
        }

        // A captured frame as a GDI+ bitmap (through its PNG encoding).
        internal static System.Drawing.Bitmap ToSystemDrawingBitmap(this IBitmapData bitmapData)
        {
            if (bitmapData == null)
                return null;
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            bitmapData.Save(stream, BitmapSaveFormat.Png);
            stream.Position = 0;
            return new System.Drawing.Bitmap(stream);
        }

        // The frame the engine drew, as a GDI+ bitmap (012's print).
        internal static System.Drawing.Bitmap GenerateBitmap(this Arction.RenderingEngine.IRenderingEngine engine, BitmapAntialiasOptions antialiasOptions)
        {
            return engine.CaptureToBitmap(antialiasOptions).ToSystemDrawingBitmap();
        }

        // The print stretches its bitmap into this rectangle (GDI+ takes whole pixels there).
        internal static System.Drawing.Rectangle ToDrawingRectangleF(this RectangleRD rect)
        {
            return new System.Drawing.Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
        }
    }
}
