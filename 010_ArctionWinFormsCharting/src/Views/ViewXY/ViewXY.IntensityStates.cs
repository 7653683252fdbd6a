using System;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// Written from its callers: the states of ZMD, which maps an intensity grid to screen points one column per
    /// parallel call. BF holds the grid and the mapping shared by all cases and maps Y; CF maps X and Y when both
    /// axes are linear, DF and EF map a logarithmic X, FF maps X for the other scale types. Each worker fills the
    /// screen point, value and color of every row of its column.
    /// </summary>
    public partial class ViewXY
    {
        internal class BF
        {
            internal IntensityPoint[,] A;
            internal IntensityRenderingPoint[][] C;
            internal double F;
            internal double H;
            internal float I;
            internal AxisY J;
            internal double K;
            internal int L;
            internal int M;
            internal float O;
            internal AxisX P;
            internal ViewXY Q;

            /// <summary>Value and color of a grid point.</summary>
            internal void SetValue(int column, int row)
            {
                C[column][row].Value = (float)A[column, row].Value;
                C[column][row].Color = A[column, row].Color.ToArgb();
            }

            /// <summary>Linear Y, reversed: the minimum at the top.</summary>
            internal void U(int column)
            {
                for (int row = 0; row < M; row++)
                    C[column][row].Y = I + (float)((A[column, row].Y - J.m_dMinimum) * K);
            }

            /// <summary>Linear Y: the minimum at the bottom.</summary>
            internal void V(int column)
            {
                for (int row = 0; row < M; row++)
                    C[column][row].Y = I + O - 1f - (float)((A[column, row].Y - J.m_dMinimum) * K);
            }

            /// <summary>Logarithmic Y (the axis maps it; reversal included).</summary>
            internal void AB(int column)
            {
                for (int row = 0; row < M; row++)
                    C[column][row].Y = J.PJE(A[column, row].Y, I, O);
            }

            internal void BB(int column)
            {
                AB(column);
            }
        }

        internal class CF
        {
            internal int A;
            internal int C;
            internal BF F;

            private void Map(int column, bool reversedX, bool reversedY)
            {
                for (int row = 0; row < F.M; row++)
                {
                    IntensityPoint point = F.A[column, row];
                    float dx = (float)((point.X - F.F) * F.H);
                    float dy = (float)((point.Y - F.J.m_dMinimum) * F.K);
                    F.C[column][row].X = reversedX ? A - 1f - dx : C + dx;
                    F.C[column][row].Y = reversedY ? F.I + dy : F.I + F.O - 1f - dy;
                    F.SetValue(column, row);
                }
            }

            internal void H(int column)
            {
                Map(column, true, true);
            }

            internal void I(int column)
            {
                Map(column, true, false);
            }

            internal void J(int column)
            {
                Map(column, false, true);
            }

            internal void K(int column)
            {
                Map(column, false, false);
            }
        }

        internal class DF
        {
            internal double A;
            internal double C;
            internal double F;
            internal BF H;

            internal float Offset(int column, int row)
            {
                return F == 0 ? 0f : (float)((H.P.SIE(H.A[column, row].X) - A) * C / F);
            }

            /// <summary>Logarithmic X, not reversed.</summary>
            internal void I(int column)
            {
                float left = H.Q.m_iMarginLeft;
                for (int row = 0; row < H.M; row++)
                {
                    H.C[column][row].X = left + Offset(column, row);
                    H.SetValue(column, row);
                }
            }
        }

        internal class EF
        {
            internal float A;
            internal DF C;

            /// <summary>Logarithmic X, reversed: from the right edge.</summary>
            internal void F(int column)
            {
                for (int row = 0; row < C.H.M; row++)
                {
                    C.H.C[column][row].X = A - 1f - C.Offset(column, row);
                    C.H.SetValue(column, row);
                }
            }
        }

        internal class FF
        {
            internal float A;
            internal float B;
            internal BF C;

            /// <summary>X of the other scale types, not reversed: from the left edge.</summary>
            internal void G(int column)
            {
                for (int row = 0; row < C.M; row++)
                {
                    C.C[column][row].X = B + (float)((C.A[column, row].X - C.F) * C.H);
                    C.SetValue(column, row);
                }
            }

            /// <summary>X of the other scale types, reversed: from the right edge.</summary>
            internal void F(int column)
            {
                for (int row = 0; row < C.M; row++)
                {
                    C.C[column][row].X = A - 1f - (float)((C.A[column, row].X - C.F) * C.H);
                    C.SetValue(column, row);
                }
            }
        }
    }
}
