// Stand-in for Prism 6 (not served by any registry): a module is a class the shell creates and initialises; the
// attribute names it. Only what the DSMPS parts call.
using System;

namespace Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }
}
