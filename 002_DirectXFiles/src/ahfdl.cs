// The obfuscator's string table and its loader are not part of the source: these two members only let
// ahfdk compile. They decode nothing; the stream accessor returns null.
using System.IO;
using System.Reflection.Emit;

internal static class ahfdl
{
  internal static Stream kmlmw(Stream p0) => null;
}

internal sealed partial class ahfdk
{
  private sealed partial class TableLoader
  {
    private void kmlmu(TypeBuilder p0)
    {
    }
  }
}
