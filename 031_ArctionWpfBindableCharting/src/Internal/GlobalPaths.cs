/*
 * Holds the renderer folder name, read once from the string table.
 */
namespace Arction.Wpf.BindableCharting.Internal
{

  internal static class GlobalPaths
  {
    internal static string rendererFolder = StringTable.Get(26261);

  }
}
