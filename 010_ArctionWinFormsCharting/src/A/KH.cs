// Written for this build from its callers (the 3D bar series lays its bars out with it): no file of the tree
// declares it.
namespace A
{
    /// <summary>
    /// Layout of a 3D bar's group: the sum of its stack, and the width of the group and its scale.
    /// </summary>
    internal class KH
    {
        internal double dStackSum;
        internal double dHeight;
        internal double dHeightScale = 1.0;
    }
}
