/// <summary>
/// Output level of an analysis run; the default (0) is the normal output, Detailed adds the
/// analysis program's "-d" switch.
/// </summary>
internal enum AnalysisOptions : int
{
    Detailed = 1,
}
