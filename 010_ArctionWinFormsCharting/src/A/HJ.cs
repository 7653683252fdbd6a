namespace A
{
    /// <summary>
    /// A dense matrix under the names that PolynomialRegression and QRDecomposition use (written for this build
    /// from those callers): Matrix under its other names. I is the column count, K a copy of the rows, L sets a
    /// row, M reads a column, O transposes, P takes the sub-matrix of the given rows and columns (ends included),
    /// T multiplies and U solves this * x = right in the least squares sense.
    /// </summary>
    internal class HJ : Matrix
    {
        internal HJ(int rowCount, int columnCount) : base(rowCount, columnCount)
        {
        }

        internal HJ(double[][] data) : base(data)
        {
        }

        internal HJ(double[] values, int rowCount) : base(values, rowCount)
        {
        }

        internal int I
        {
            get { return ColumnCount; }
        }

        internal double[][] K()
        {
            return GetArrayCopy();
        }

        internal bool L(double[] row, int rowIndex)
        {
            return SetRow(row, rowIndex);
        }

        internal double[] M(int columnIndex)
        {
            return GetColumn(columnIndex);
        }

        internal static HJ O(HJ matrix)
        {
            return new HJ(Transpose(matrix).Data);
        }

        internal HJ P(int rowStart, int rowEnd, int columnStart, int columnEnd)
        {
            return new HJ(GetSubMatrix(rowStart, rowEnd, columnStart, columnEnd).Data);
        }

        internal static HJ T(HJ left, HJ right)
        {
            return new HJ(left.Multiply(right).Data);
        }

        internal HJ U(HJ right)
        {
            return new QRDecomposition(this).Solve(right);
        }
    }
}
