/*
 * Builds the full path of an example project by reading an examples folder from the local-machine
 * registry, falling back to a folder under the shared public documents directory, and joining the
 * given relative path onto it.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Security.AccessControl;

namespace BRANELOR.Cyrarex.Common
{
    internal class ExampleProjectsHelper
    {
        public static string GetExamplesProjectFile(string relativeExamplePath)
        {
            string examplesDir = null;

            // Any registry failure, such as missing access rights, is swallowed so that the
            // fallback below still runs.
            try
            {
                using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                {
                    if (rk != null)
                    {
                        using (RegistryKey rkCyrarex = rk.OpenSubKey(String.Format(@"SOFTWARE\{0}\Cyrarex\{1}", "Wood Group", "8.6.4"), RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues))
                        {
                            if (rkCyrarex != null)
                            {
                                // The cast yields null when the value is absent or is not a
                                // string, which also triggers the fallback.
                                examplesDir = rkCyrarex.GetValue("ExamplesDir") as string;
                                rkCyrarex.Close();
                            }
                        }
                        rk.Close();
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (examplesDir == null)
                {
                    examplesDir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments), Properties.Settings.Default.ExampleProjectsDir);
                }
            }
            catch (Exception)
            {
            }

            if (examplesDir != null)
            {
                return Path.Combine(examplesDir, relativeExamplePath);
            }

            // Reached only if building the fallback path threw; callers then get an empty string,
            // not null.
            return string.Empty;
        }
    }
}
