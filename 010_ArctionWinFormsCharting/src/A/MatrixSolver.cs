namespace A
{
    /// <summary>
    /// Solves matrix * x = other in the least squares sense, for Matrix.Solve (written for this build from that
    /// caller), through the Householder QR factorisation of QRDecomposition.
    /// </summary>
    internal class MatrixSolver
    {
        private readonly QRDecomposition m_decomposition;

        internal MatrixSolver(Matrix matrix)
        {
            m_decomposition = new QRDecomposition(new HJ(matrix.GetArrayCopy()));
        }

        internal Matrix Solve(Matrix other)
        {
            return m_decomposition.Solve(new HJ(other.GetArrayCopy()));
        }
    }
}
