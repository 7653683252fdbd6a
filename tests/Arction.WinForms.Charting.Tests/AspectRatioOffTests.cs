using System;
using System.Reflection;
using System.Runtime.Serialization;
using Arction.WinForms.Charting.Views.ViewXY;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class AspectRatioOffTests
    {
        /// <summary>
        /// Turning the aspect ratio off under its name None leaves no fixed ratio: the mode reads Off and the ratio is
        /// again taken from the axis ranges (the set-by-property mark is cleared). The options are made without
        /// their constructor; they have no view, so only the mode rule runs.
        /// </summary>
        [Fact]
        public void NoneTurnsTheRatioOff()
        {
            var options = (AspectRatioOptions)FormatterServices.GetUninitializedObject(typeof(AspectRatioOptions));
            GC.SuppressFinalize(options);
            options.m_aspectRatio = ViewAspectRatio.Manual;
            options.m_bUpdatedAspectRatioByPropertySetter = true;

            // The AspectRatio setter's step; the setter's change report reaches ChartNode, which does not load here.
            object changed = typeof(AspectRatioOptions).GetMethod("SetAspectRatio", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(options, new object[] { ViewAspectRatio.None });

            Assert.Equal(0u, (uint)changed);
            Assert.Equal(ViewAspectRatio.Off, options.m_aspectRatio);
            Assert.False(options.m_bUpdatedAspectRatioByPropertySetter);
        }
    }
}
