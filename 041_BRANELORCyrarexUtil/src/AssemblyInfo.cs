using System.Reflection;

namespace BRANELOR.Cyrarex.Util
{
    public static class AssemblyInfo
    {
        /// <summary>
        /// The name of the running program (its entry assembly).
        /// </summary>
        public static string ApplicationName
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                return entry != null ? entry.GetName().Name : string.Empty;
            }
        }
    }
}
