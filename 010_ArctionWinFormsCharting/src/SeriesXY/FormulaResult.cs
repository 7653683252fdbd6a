namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Written from its callers: a regression fitted to a series' points (PointLineSeries): the polynomial
    /// coefficients of the given order, lowest first.
    /// </summary>
    internal class FormulaResult
    {
        internal double[] m_row;

        internal FormulaResult(double[] xValues, double[] yValues, int order)
        {
            m_row = new A.PolynomialRegression(xValues, yValues, order).Coefficients;
        }
    }
}
