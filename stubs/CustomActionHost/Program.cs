// Stand-in for the Windows Installer (msiexec) running the installer custom actions of an
// assembly, as its InstallUtil layer does: every [RunInstaller(true)] Installer class gets the
// "/Key=Value" parameters in its Context and runs Install then Commit, or Uninstall.
// Usage: CustomActionHost install|uninstall <assembly> [/Key=Value ...]
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;

namespace CustomActionHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2 || (args[0] != "install" && args[0] != "uninstall"))
            {
                Console.Error.WriteLine("Usage: CustomActionHost install|uninstall <assembly> [/Key=Value ...]");
                return 2;
            }
            Assembly assembly = Assembly.LoadFrom(Path.GetFullPath(args[1]));
            foreach (Type type in assembly.GetTypes())
            {
                RunInstallerAttribute attribute = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (null == attribute || !attribute.RunInstaller)
                {
                    continue;
                }
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = new InstallContext();
                for (int i = 2; i < args.Length; ++i)
                {
                    int split = args[i].IndexOf('=');
                    installer.Context.Parameters[args[i].Substring(1, split - 1)] = args[i].Substring(split + 1);
                }
                Console.WriteLine("== {0}: {1}", args[0], type.FullName);
                IDictionary state = new Hashtable();
                if (args[0] == "install")
                {
                    installer.Install(state);
                    installer.Commit(state);
                }
                else
                {
                    installer.Uninstall(state);
                }
            }
            return 0;
        }
    }
}
