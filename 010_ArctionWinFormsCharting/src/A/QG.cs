// Written for this build from its callers: the polynomial fit MathRoutines uses (its coefficients as Factors).
namespace A
{
    /// <summary>A least-squares polynomial fit; Factors[i] is the coefficient of x^i.</summary>
    internal class QG : PolynomialRegression
    {
        internal QG(double[] x, double[] y, int order)
            : base(x, y, order)
        {
        }

        internal double[] Factors
        {
            get { return Coefficients; }
        }

        internal int Order
        {
            get { return Degree; }
        }
    }
}
