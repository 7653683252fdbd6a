/*
 * Adds an extension that cuts a two-dimensional array into equal sub-arrays; the writer uses it to
 * split 6x6 coefficient matrices into 3x3 blocks.
 */
using System.Collections.Generic;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.ORCAWAVE
{
    static class MatrixUtilityMethods
    {
        /// <summary>
        /// Splits a matrix into sub-matrices of the given dimensions
        /// </summary>
        public static IEnumerable<T[,]> ChunkMatrix<T>(this T[,] inputMatrix, int chunkWidth, int chunkHeight)
        {
            int inputWidth = inputMatrix.GetLength(0);

            int inputHeight = inputMatrix.GetLength(1);

            // Chunks come out one band of rows at a time, so a 6x6 input with 3x3 chunks yields
            // top-left, top-right, bottom-left, then bottom-right.
            for (int x = 0; x < inputWidth; x = x + chunkWidth)
            {
                for (int y = 0; y < inputHeight; y = y + chunkHeight)
                {
                    T[,] chunk = new T[chunkWidth, chunkHeight];

                    for (int i = 0; i < chunkWidth; i++)
                    {
                        // Array.Copy treats both arrays as flat row-major sequences. For the 6x6
                        // case, x=3, y=3, i=1 gives 27, which is element [4,3].
                        int sourceIndex = x * inputWidth + i * inputWidth + y;

                        int destinationIndex = i * chunkHeight;

                        System.Array.Copy(inputMatrix, sourceIndex, chunk, destinationIndex, chunkHeight);
                    }

                    yield return chunk;
                }
            }
        }
    }
}
