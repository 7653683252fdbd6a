/*
 * Holds one internal, non-readonly revision string for use within this assembly.
 */
namespace Arction.RenderingDefinitions {
    internal static class SVN_REV_INFO {
        internal static string SVN_REV = "Unversioned";
    }
}
