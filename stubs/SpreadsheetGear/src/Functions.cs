// Stand-in for the worksheet functions of SpreadsheetGear's formula evaluator that NPOI does not implement, or not as
// the spreadsheet does, and 048's Calibration writes: CORREL(array1, array2), SLOPE and INTERCEPT(known_y's, known_x's)
// and LINEST(known_y's, known_x's, const, stats) for one x variable, whose array (slope and intercept; with stats also
// their standard errors, R² and the y standard error, F and the degrees of freedom, the regression and residual sums
// of squares) INDEX reads.
using System;
using System.Collections.Generic;
using System.Reflection;
using NPOI.SS.Formula;
using NPOI.SS.Formula.Function;
using NPOI.SS.Formula.Eval;
using NPOI.SS.Formula.Functions;

namespace SpreadsheetGear
{
    internal static class WorksheetFunctions
    {
        /// <summary>Makes NPOI's evaluator compute CORREL, SLOPE, INTERCEPT and LINEST (once per process).</summary>
        internal static void Register()
        {
            FunctionEval.RegisterFunction("CORREL", new Correl());
            FunctionEval.RegisterFunction("LINEST", new Linest());
            // NPOI's SLOPE and INTERCEPT take their means over every cell, also of the pairs they leave out (the unknowns'
            // "X", "ND"), and NPOI lets none of its functions be replaced: these go into its table.
            var table = (Function[])typeof(FunctionEval).GetField("functions", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            table[FunctionMetadataRegistry.GetFunctionByName("SLOPE").Index] = new Line(true);
            table[FunctionMetadataRegistry.GetFunctionByName("INTERCEPT").Index] = new Line(false);
        }

        /// <summary>The values of a range, row by row; any other argument is one value.</summary>
        private static List<ValueEval> Values(ValueEval arg)
        {
            var values = new List<ValueEval>();
            if (arg is RefEval reference) arg = reference.Offset(0, 0, 0, 0);
            if (arg is TwoDEval area)
            {
                for (int r = 0; r < area.Height; r++)
                    for (int c = 0; c < area.Width; c++)
                        values.Add(area.GetValue(r, c));
            }
            else values.Add(arg);
            return values;
        }

        /// <summary>An optional logical argument (TRUE when missing).</summary>
        private static bool Flag(ValueEval[] args, int index)
        {
            if (index >= args.Length || args[index] is MissingArgEval) return true;
            ValueEval value = OperandResolver.GetSingleValue(args[index], 0, 0);
            return OperandResolver.CoerceValueToBoolean(value, false) ?? true;
        }

        /// <summary>The pairs of two arrays where both values are numbers (text, logical values and empty cells are left
        /// out) into x and y; null, or the error to give: #N/A for arrays of different size, an error value met.</summary>
        private static ValueEval Pairs(ValueEval[] args, List<double> x, List<double> y)
        {
            if (args.Length != 2) return ErrorEval.VALUE_INVALID;
            List<ValueEval> first = Values(args[0]), second = Values(args[1]);
            if (first.Count != second.Count) return ErrorEval.NA;
            for (int i = 0; i < first.Count; i++)
            {
                if (first[i] is ErrorEval) return first[i];
                if (second[i] is ErrorEval) return second[i];
                if (first[i] is NumberEval a && second[i] is NumberEval b)
                {
                    x.Add(a.NumberValue);
                    y.Add(b.NumberValue);
                }
            }
            return null;
        }

        /// <summary>Pearson's correlation of the pairs where both values are numbers; no spread gives #DIV/0!.</summary>
        private sealed class Correl : Function
        {
            public ValueEval Evaluate(ValueEval[] args, int srcRowIndex, int srcColumnIndex)
            {
                var x = new List<double>();
                var y = new List<double>();
                ValueEval error = Pairs(args, x, y);
                if (error != null) return error;
                if (x.Count == 0) return ErrorEval.DIV_ZERO;
                double sxx, sxy, syy;
                Deviations(x, y, Mean(x), Mean(y), out sxx, out sxy, out syy);
                if (sxx == 0 || syy == 0) return ErrorEval.DIV_ZERO;
                return new NumberEval(sxy / Math.Sqrt(sxx * syy));
            }
        }

        /// <summary>SLOPE or INTERCEPT of the least-squares line through the pairs where both values are numbers; no spread
        /// of the x's gives #DIV/0!.</summary>
        private sealed class Line : Function
        {
            private readonly bool slope;

            internal Line(bool slope)
            {
                this.slope = slope;
            }

            public ValueEval Evaluate(ValueEval[] args, int srcRowIndex, int srcColumnIndex)
            {
                var y = new List<double>();
                var x = new List<double>();
                ValueEval error = Pairs(args, y, x);
                if (error != null) return error;
                double meanX = Mean(x), meanY = Mean(y), sxx, sxy, syy;
                Deviations(x, y, meanX, meanY, out sxx, out sxy, out syy);
                if (sxx == 0) return ErrorEval.DIV_ZERO;
                return new NumberEval(slope ? sxy / sxx : meanY - sxy / sxx * meanX);
            }
        }

        /// <summary>The least-squares line y = slope * x + intercept (intercept 0 when const is FALSE). Every value must
        /// be a number (otherwise #VALUE!); known_x's default to 1, 2, 3, ... An error fills the whole array, so INDEX
        /// reads it from any place.</summary>
        private sealed class Linest : Function
        {
            public ValueEval Evaluate(ValueEval[] args, int srcRowIndex, int srcColumnIndex)
            {
                if (args.Length < 1 || args.Length > 4) return ErrorEval.VALUE_INVALID;
                bool withConstant = Flag(args, 2), stats = args.Length > 3 && !(args[3] is MissingArgEval) && Flag(args, 3);
                int rows = stats ? 5 : 1;
                List<ValueEval> knownY = Values(args[0]);
                List<ValueEval> knownX = args.Length > 1 && !(args[1] is MissingArgEval) ? Values(args[1]) : null;
                if (knownX != null && knownX.Count != knownY.Count) return Filled(rows, ErrorEval.REF_INVALID);

                int n = knownY.Count;
                var x = new double[n];
                var y = new double[n];
                for (int i = 0; i < n; i++)
                {
                    foreach (ValueEval value in knownX == null ? new[] { knownY[i] } : new[] { knownY[i], knownX[i] })
                    {
                        if (value is ErrorEval) return Filled(rows, value);
                        if (!(value is NumberEval)) return Filled(rows, ErrorEval.VALUE_INVALID);
                    }
                    y[i] = ((NumberEval)knownY[i]).NumberValue;
                    x[i] = knownX == null ? i + 1 : ((NumberEval)knownX[i]).NumberValue;
                }

                // Without a constant the line goes through the origin: the sums are taken about zero.
                double meanX = withConstant ? Mean(x) : 0, meanY = withConstant ? Mean(y) : 0, sxx, sxy, syy;
                Deviations(x, y, meanX, meanY, out sxx, out sxy, out syy);
                if (n == 0 || sxx == 0) return Filled(rows, ErrorEval.DIV_ZERO);
                double slope = sxy / sxx, intercept = meanY - slope * meanX, ssreg = 0, ssresid = 0;
                for (int i = 0; i < n; i++)
                {
                    double explained = slope * (x[i] - meanX);
                    ssreg += explained * explained;
                    ssresid += (y[i] - meanY - explained) * (y[i] - meanY - explained);
                }
                int df = n - (withConstant ? 2 : 1);
                double standardErrorY = Math.Sqrt(ssresid / df);

                var values = new ValueEval[rows * 2];
                values[0] = new NumberEval(slope);
                values[1] = new NumberEval(intercept);
                if (stats)
                {
                    values[2] = Number(standardErrorY / Math.Sqrt(sxx));
                    values[3] = withConstant ? Number(standardErrorY * Math.Sqrt(1.0 / n + meanX * meanX / sxx)) : ErrorEval.NA;
                    values[4] = Number(ssreg / (ssreg + ssresid));
                    values[5] = Number(standardErrorY);
                    values[6] = Number(ssreg / (ssresid / df));
                    values[7] = new NumberEval(df);
                    values[8] = new NumberEval(ssreg);
                    values[9] = new NumberEval(ssresid);
                }
                return new CacheAreaEval(0, 0, rows - 1, 1, values);
            }

            /// <summary>A quotient with a zero divisor (no degrees of freedom, no spread, a perfect fit's F) is #DIV/0!.</summary>
            private static ValueEval Number(double value) =>
                double.IsNaN(value) || double.IsInfinity(value) ? ErrorEval.DIV_ZERO : new NumberEval(value);

            private static CacheAreaEval Filled(int rows, ValueEval error)
            {
                var values = new ValueEval[rows * 2];
                for (int i = 0; i < values.Length; i++) values[i] = error;
                return new CacheAreaEval(0, 0, rows - 1, 1, values);
            }
        }

        /// <summary>The sums of the squared deviations of x and y and of their products, about the means given.</summary>
        private static void Deviations(IList<double> x, IList<double> y, double meanX, double meanY, out double sxx, out double sxy, out double syy)
        {
            sxx = sxy = syy = 0;
            for (int i = 0; i < x.Count; i++)
            {
                sxx += (x[i] - meanX) * (x[i] - meanX);
                sxy += (x[i] - meanX) * (y[i] - meanY);
                syy += (y[i] - meanY) * (y[i] - meanY);
            }
        }

        private static double Mean(IList<double> values)
        {
            double sum = 0;
            foreach (double value in values) sum += value;
            return values.Count == 0 ? 0 : sum / values.Count;
        }
    }
}
