// The engine's hidden string tables (texts, shader names, messages): the tables are not part of the source.
// Each accessor has only the member its callers use and returns null.

internal static class EncodedStrings
{
    internal static string Get(int id)
    {
        // Hidden string table: the table is not part of the source.
        return null;
    }
}

internal static class StringResources
{
    internal static string Get(int id)
    {
        // Hidden string table: the table is not part of the source.
        return null;
    }
}

internal static class tgkyp
{
    internal static string hmfno(int id)
    {
        // Hidden string table: the table is not part of the source.
        return null;
    }
}

internal static class gwujw
{
    internal static string fmayd(int id)
    {
        // Hidden string table: the table is not part of the source.
        return null;
    }
}

internal static class StringTableRE
{
    internal static readonly string tableInternalErrorInD11 = null;
}

internal static class dsusk
{
    internal static string ayblu(int id)
    {
        // Hidden string table: the table is not part of the source.
        return null;
    }
}
