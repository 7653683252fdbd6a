using System.Reflection;

namespace NorvaDor.Dsmps.Common.Assembly
{
    /// <summary>
    /// Reads the product information of the given assembly, by default the program's entry assembly.
    /// </summary>
    public class AssemblyInfoReader : IAssemblyInfoReader
    {
        private readonly System.Reflection.Assembly _assembly;

        public AssemblyInfoReader() : this(System.Reflection.Assembly.GetEntryAssembly())
        {
        }

        public AssemblyInfoReader(System.Reflection.Assembly assembly)
        {
            _assembly = assembly;
        }

        public string VersionFull => _assembly.GetName().Version.ToString();

        public string Copyright => _assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;

        public string Product => _assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product;

        public string Description => _assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description;

        public string Company => _assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company;
    }
}
