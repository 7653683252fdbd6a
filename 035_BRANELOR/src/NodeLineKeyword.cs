using BRANELOR.Cyrarex.PreKey;

/// <summary>
/// Keyword holding node and element lines.
/// </summary>
internal sealed class NodeLineKeyword : Keyword
{
    /// <summary>
    /// Initializes a new instance of the NodeLineKeyword class.
    /// </summary>
    public NodeLineKeyword()
        : base(DecodeCache.DecodeString(-1542696864))
    {
    }

    /// <summary>
    /// Adds a node line.
    /// </summary>
    /// <param name="gaugeNum">    The gauge Num.</param>
    /// <param name="innerRadius"> The inner radius.</param>
    /// <param name="outerRadius"> The outer radius.</param>
    internal void AddNodeLine(int gaugeNum, int innerRadius, string outerRadius)
    {
        // The two integer fields and the text field are joined with single spaces, e.g. 4, 2, "X"
        // gives "4 2 X".
        string newCmdLine = string.Format("{0} {1} {2}", gaugeNum, innerRadius, outerRadius);
        this.Lines.Add(newCmdLine);
    }

    /// <summary>
    /// Adds an element line.
    /// </summary>
    /// <param name="gaugeNum">    The gauge Num.</param>
    /// <param name="innerRadius"> The inner radius.</param>
    /// <param name="outerRadius"> The outer radius.</param>
    internal void AddElementLine(int gaugeNum, int innerRadius, string outerRadius)
    {
        string newCmdLine = string.Format("{0} {1} {2}", gaugeNum, innerRadius, outerRadius);
        this.Lines.Add(newCmdLine);
    }
}
