using System;
using System.Runtime.Serialization;

namespace Arction.WinForms.Charting.Tests
{
    /// <summary>A chart object made without its constructor (which stops at the ChartNode type initializer here).</summary>
    internal static class Uninitialized
    {
        internal static T Make<T>()
        {
            object item = FormatterServices.GetUninitializedObject(typeof(T));
            GC.SuppressFinalize(item);
            return (T)item;
        }
    }
}
