using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace InstallerUtilities
{
    /// <summary>
    /// Logging, Windows tool runs and platform detection shared by the setup program and the
    /// installer custom actions.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Download root of the prerequisite packages; each descriptor adds its subfolder and file.
        /// </summary>
        public const string URL_BASE = "https://www.engineering.example/Prerequisites/";

        private static readonly object _logLock = new object();

        /// <summary>
        /// When true, every report is appended to <see cref="LogFileName"/> as well.
        /// </summary>
        public static bool EnableLogging { get; set; }

        public static string LogFileName { get; set; }

        /// <summary>
        /// Starts a new log file with a header line for the named installer.
        /// </summary>
        public static void ResetLogFile(string installerName)
        {
            if (EnableLogging && null != LogFileName)
            {
                lock (_logLock)
                {
                    File.WriteAllText(LogFileName, string.Empty);
                }
            }
            DebugReport("----- {0} Installer started - {1} {2} -----", installerName, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
        }

        public static void DebugReportFinished(string installerName)
        {
            DebugReport("----- {0} Installer finished - {1} {2} -----", installerName, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
        }

        /// <summary>
        /// Writes a formatted line to the trace output and, when logging is on, to the log file.
        /// </summary>
        public static void DebugReport(string format, params object[] args)
        {
            string line = string.Format(format, args);
            Trace.WriteLine(line);
            if (EnableLogging && null != LogFileName)
            {
                lock (_logLock)
                {
                    File.AppendAllText(LogFileName, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, line, Environment.NewLine));
                }
            }
        }

        public static void DebugReportException(Exception excp, string format, params object[] args)
        {
            DebugReport("Exception: {0}. [{1}] {2}", string.Format(format, args), excp.GetType().Name, excp.Message);
        }

        #region Windows Tools

        /// <summary>
        /// Runs RegAsm.exe of the platform's .NET Framework 4 folder on an assembly; returns its exit code.
        /// </summary>
        public static int RunRegasmTool(Platforms platform, string assemblyPath, string arguments)
        {
            return RunTool(FrameworkToolPath(platform, "RegAsm.exe"), string.Format("\"{0}\" {1}", assemblyPath, arguments));
        }

        /// <summary>
        /// Runs InstallUtil.exe of the platform's .NET Framework 4 folder on an assembly; returns its exit code.
        /// </summary>
        public static int RunInstallutilTool(Platforms platform, string assemblyPath, string arguments)
        {
            return RunTool(FrameworkToolPath(platform, "InstallUtil.exe"), string.Format("{0} \"{1}\"", arguments, assemblyPath));
        }

        /// <summary>
        /// Runs the service control tool (sc.exe); returns its exit code.
        /// </summary>
        public static int RunServiceControlTool(Platforms platform, string arguments)
        {
            return RunTool(SystemToolPath("sc.exe"), arguments);
        }

        /// <summary>
        /// Runs netsh.exe; returns its exit code.
        /// </summary>
        public static int RunNetshTool(Platforms platform, string arguments)
        {
            return RunTool(SystemToolPath("netsh.exe"), arguments);
        }

        /// <summary>
        /// Runs the Windows Installer (msiexec.exe); returns its exit code.
        /// </summary>
        public static int RunMsiexecTool(string arguments)
        {
            return RunTool(SystemToolPath("msiexec.exe"), arguments);
        }

        // Outside Windows (no WINDIR) the tools are taken by name from PATH.
        private static string FrameworkToolPath(Platforms platform, string toolName)
        {
            string windir = Environment.GetEnvironmentVariable("WINDIR");
            if (null == windir)
            {
                return toolName;
            }
            return Path.Combine(windir, "Microsoft.NET", Platforms.PLATFORM_x64 == platform ? "Framework64" : "Framework", "v4.0.30319", toolName);
        }

        private static string SystemToolPath(string toolName)
        {
            string windir = Environment.GetEnvironmentVariable("WINDIR");
            return null == windir ? toolName : Path.Combine(windir, "System32", toolName);
        }

        private static int RunTool(string toolPath, string arguments)
        {
            DebugReport("Info: Running {0} {1}", toolPath, arguments);
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(toolPath, arguments);
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                info.RedirectStandardOutput = true;
                info.RedirectStandardError = true;
                using (Process process = Process.Start(info))
                {
                    process.ErrorDataReceived += (sender, e) => { if (null != e.Data) DebugReport("\t{0}", e.Data); };
                    process.BeginErrorReadLine();
                    string output;
                    while (null != (output = process.StandardOutput.ReadLine()))
                    {
                        DebugReport("\t{0}", output);
                    }
                    process.WaitForExit();
                    DebugReport("Info: {0} exited with code {1}", Path.GetFileName(toolPath), process.ExitCode);
                    return process.ExitCode;
                }
            }
            catch (Exception excp)
            {
                DebugReportException(excp, "Running {0} failed", toolPath);
                return -1;
            }
        }

        #endregion

        /// <summary>
        /// Kills every process whose executable matches the path; its file name may hold wildcards (e.g. Bin\*.exe).
        /// </summary>
        public static void KillProcess(string path)
        {
            string directory = Path.GetFullPath(Path.GetDirectoryName(path));
            Regex name = new Regex("^" + Regex.Escape(Path.GetFileName(path)).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    string fileName = process.MainModule.FileName;
                    if (string.Equals(Path.GetDirectoryName(fileName), directory, StringComparison.OrdinalIgnoreCase) && name.IsMatch(Path.GetFileName(fileName)))
                    {
                        DebugReport("Info: Killing process {0} '{1}'.", process.Id, fileName);
                        process.Kill();
                        process.WaitForExit();
                    }
                }
                catch (Exception)
                {
                    // Processes that end meanwhile or cannot be inspected are not ours to kill.
                }
                finally
                {
                    process.Dispose();
                }
            }
        }

        #region Platforms

        /// <summary>
        /// Platform of this Windows installation.
        /// </summary>
        public static Platforms WindowsPlatform
        {
            get
            {
                return Environment.Is64BitOperatingSystem ? Platforms.PLATFORM_x64 : Platforms.PLATFORM_x86;
            }
        }

        /// <summary>
        /// Platform of the installed Excel: the registry view that holds an Office Excel InstallRoot;
        /// PLATFORM_UNDEFINED when no Excel is installed.
        /// </summary>
        public static Platforms ExcelPlatform
        {
            get
            {
                if (Environment.Is64BitOperatingSystem && HasExcelInstallRoot(RegistryView.Registry64))
                {
                    return Platforms.PLATFORM_x64;
                }
                if (HasExcelInstallRoot(RegistryView.Registry32))
                {
                    return Platforms.PLATFORM_x86;
                }
                return Platforms.PLATFORM_UNDEFINED;
            }
        }

        private static bool HasExcelInstallRoot(RegistryView view)
        {
            using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            using (RegistryKey office = machine.OpenSubKey(@"SOFTWARE\Microsoft\Office"))
            {
                if (null == office)
                {
                    return false;
                }
                foreach (string version in office.GetSubKeyNames())
                {
                    using (RegistryKey installRoot = office.OpenSubKey(version + @"\Excel\InstallRoot"))
                    {
                        if (null != installRoot)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
