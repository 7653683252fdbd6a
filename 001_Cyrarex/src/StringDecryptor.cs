/// <summary>
/// Accessor of the program's encrypted string table. The table itself is not part of the source,
/// so no text can be read from it: every call returns null.
/// </summary>
internal static class StringDecryptor
{
    public static string Decrypt(int id)
    {
        return null;
    }
}
