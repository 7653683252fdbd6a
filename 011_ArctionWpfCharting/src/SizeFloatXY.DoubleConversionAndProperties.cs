// Written from its callers (the main control sets a text annotation's screen size with a double-precision size; the
// X axis pushes its scale nib's size to the dependency properties).
namespace Arction.Wpf.Charting
{
    public partial class SizeFloatXY
    {
        /// <summary>The same size in single precision, with the same owner (null stays null).</summary>
        public static implicit operator SizeFloatXY(SizeDoubleXY size)
        {
            if (size == null)
                return null;
            return new SizeFloatXY(size.owner, (float)size.m_dWidth, (float)size.m_dHeight);
        }

        /// <summary>The X axis's name of InitDependencyProperties (the fields pushed to the properties).</summary>
        internal void internal_UpdateDependencyProperties()
        {
            InitDependencyProperties();
        }
    }
}
