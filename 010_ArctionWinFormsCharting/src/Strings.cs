namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Accessor of the chart's obfuscated string table (texts named by their table entries). The table is not
    /// part of the source: every text (messages, CSV headers and row formats, number formats, labels) reads as null.
    /// </summary>
    internal static class Strings
    {
        internal static string ERROR_LOGARITHMIC_SCALE_NOT_SUPPORTED { get { return null; } }

        internal static string Message_x536C { get { return null; } }

        internal static string Message_x555E { get { return null; } }

        internal static string Message_x5747 { get { return null; } }

        internal static string NullView { get { return null; } }

        internal static string Number_F2 { get { return null; } }

        internal static string PointLineSeries_SaveToCSV_x00c4_x0080 { get { return null; } }

        internal static string PointLineSeries_SaveToCSV_x00c4_x0081 { get { return null; } }

        internal static string PointLineSeries_SaveToCSV_x00c4_x0086 { get { return null; } }

        internal static string PointLineSeries_SaveToCSV_x00c4_x0087 { get { return null; } }

        internal static string PointLineSeries_SaveToCSV_x00c4_x0088 { get { return null; } }

        internal static string PointLineSeries_SaveToCSV_x00c4_x0089 { get { return null; } }

        internal static string PointLineSeries_SaveToCSV_x00c4_x008A { get { return null; } }

        internal static string PointLineSeries_SaveToCSV_x00c4_x008C { get { return null; } }

        internal static string PointLineSeries_SaveToCSV_x00c4_x008D { get { return null; } }

        internal static string PointLineSeries_SaveToCSV_x00c4_x008E { get { return null; } }

        internal static string PointLineSeries_SaveToCSV_x00c4_x008F { get { return null; } }

        internal static string PointLineSeries_SaveToCSV_x00c6_x00bb { get { return null; } }

        internal static string InvalidCircleSize()
        {
            // The string table is not in the source.
            return null;
        }

        internal static string InvalidSmithTickType()
        {
            // The string table is not in the source.
            return null;
        }

        internal static string Label0()
        {
            // The string table is not in the source.
            return null;
        }

        internal static string Label1()
        {
            // The string table is not in the source.
            return null;
        }

        internal static string Undefined()
        {
            // The string table is not in the source.
            return null;
        }

        internal static string ValueFormat()
        {
            // The string table is not in the source.
            return null;
        }
    }
}
