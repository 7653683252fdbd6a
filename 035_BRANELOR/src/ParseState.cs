/// <summary>
/// How reading a section or keyword block ended. The names come in pairs for the same outcome:
/// a keyword block ending at the next keyword (EndOfBlock) lets its section read on (UNSET); a
/// new section line (NEXTSECTION) or parametric block (Parametric) lets the file read on
/// (ReadingLines); the end of the lines (None, NOSECTION) finishes the file (Finished).
/// </summary>
internal enum ParseState
{
    UNSET = 0,
    EndOfBlock = UNSET,
    ReadingLines = 1,
    NEXTSECTION = ReadingLines,
    Parametric = ReadingLines,
    Finished = 2,
    NOSECTION = Finished,
    None = Finished,
}
