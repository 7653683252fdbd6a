// Written from its callers (the Smith grid lines of GL/EL): the circle of a grid line in unit-circle
// coordinates and the arc drawn of it (J center, I radius; A and F the drawn arc, C and H the whole arc, in
// degrees). A value type, so that a mirrored copy of a line gets its own copy.
namespace A
{
    internal struct DL
    {
        public double A;
        public double C;
        public double F;
        public double H;
        public double I;
        public Arction.RenderingDefinitions.PointFloat J;
    }
}
