/*
 * Entry point that runs the Cyrarex Windows service either under the service control manager or,
 * when started interactively with "-u" first, inside a console. In console mode it attaches to the
 * parent console or allocates one, and reads an optional version and service name from the command
 * line. It then calls each service's protected OnStart, waits for Escape, and calls OnStop through
 * reflection. The static fields hold this launch state, and isConsole also gates all output from
 * Log and LogException, so both are silent when running as a real service. An initialization
 * failure is reported and ends Main before any service runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;

using BRANELOR.Cyrarex.Util;

/// <summary>
/// Holds the code valet engine.
/// </summary>
static class ServiceLauncher
{
    /// <summary>
    /// Only Main sets this. It is true when a console was attached or allocated, or under Mono, and
    /// it decides between console and service mode.
    /// </summary>
    private static bool isConsole;
    private static string appPath;
    private static string appName;
    /// <summary>
    /// The name fields stay "None" unless the command line supplies values.
    /// </summary>
    private static string serviceName;
    private static CyrarexWindowsService service;
    /// <summary>
    /// Called with -1 to attach to the console of the parent process.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Winapi, ExactSpelling = false, EntryPoint = "AttachConsole", PreserveSig = true, SetLastError = true)]
    public static extern bool AttachConsole(int processId);
    /// <summary>
    /// Fallback when there is no parent console to attach to.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Winapi, ExactSpelling = false, EntryPoint = "AllocConsole", PreserveSig = true, SetLastError = true)]
    public static extern bool AllocConsole();
    [System.Runtime.InteropServices.DllImport("kernel32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Winapi, ExactSpelling = false, EntryPoint = "FreeConsole", PreserveSig = true, SetLastError = true)]
    public static extern bool FreeConsole();
    /// <summary>
    /// True under Mono, which has no kernel32 console calls and reports no interactive session;
    /// there the process already writes to the terminal it was started from.
    /// </summary>
    internal static bool IsMono()
    {
        return Type.GetType("Mono.Runtime") != null;
    }
    public static bool IsConsole()
    {
        return isConsole;
    }
    private static void SetIsConsole(bool value)
    {
        isConsole = value;
    }
    public static string GetAppPath()
    {
        return appPath;
    }
    private static void SetAppPath(string value)
    {
        appPath = value;
    }
    public static string GetAppName()
    {
        return appName;
    }
    private static void SetAppName(string value)
    {
        appName = value;
    }
    public static string GetServiceName()
    {
        return serviceName;
    }
    private static void SetServiceName(string value)
    {
        serviceName = value;
    }
    internal static CyrarexWindowsService GetService()
    {
        return service;
    }
    private static void SetService(CyrarexWindowsService value)
    {
        service = value;
    }
    private static void Main(string[] args)
    {
        SetServiceName("None");
        SetAppName("None");
        SetAppPath("None");
        // Console mode needs an interactive session (or Mono) and "-u" as the first argument; any
        // other launch runs as a real service.
        if ((Environment.UserInteractive || IsMono()) && args.Length != 0 && args[0] == "-u")
        {
            try
            {
                // Mono skips the kernel32 calls; elsewhere the parent console is tried before a
                // new one is allocated.
                SetIsConsole(IsMono() || AttachConsole(-1));
                if (!IsConsole())
                {
                    SetIsConsole(AllocConsole());
                }

                if (args.Length >= 2)
                {
                    // The version argument must look like "a1.b2.3" or "a1.b2.3C", or be the numeric
                    // version the other parts pass, e.g. "8.10.4.19211"; the app name is the part
                    // before the last dot, e.g. "a1.b2" or "8.10.4".
                    if (Regex.IsMatch(args[1], @"^[a-z]?\d+\.[a-z]?\d+\.\d+(\.\d+)?[A-Z]?$"))
                    {
                        SetAppPath(args[1]);
                        // The pattern requires at least two dots, so LastIndexOf never returns -1
                        // here.
                        SetAppName(args[1].Substring(0, args[1].LastIndexOf('.')));
                    }
                    else
                    {
                        Log("invalid version {0} specified on command line, ignoring", args[1]);
                    }

                    if (args.Length > 2)
                    {
                        SetServiceName(args[2]);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure does not stop start-up; whatever isConsole holds at this point decides
                // the mode below.
                CyrarexWindowsService.BuildExceptionReport("Failed to attach or allocate debug console", ex);
            }
        }

        // This runs in both modes, so the "None" defaults are passed on when no arguments were
        // given.
        DebugReporting.OverrideVersionDetails(GetServiceName(), GetAppName());

        List<ServiceBase> services = new List<ServiceBase>();
        try
        {
            SetService(new CyrarexWindowsService());
            services.Add(GetService());
        }
        catch (Exception ex)
        {
            // This line only prints in console mode; the exception report below is built in either
            // mode.
            Log("Exception during initialization {0}:{1}", ex.GetType().Name, ex.Message);                
            CyrarexWindowsService.BuildExceptionReport("Service initialization error", ex);
            return;
        }

        if (IsConsole())
        {
            RunInteractive(services);
        }
        else
        {
            // Blocks while the service control manager runs the services.
            ServiceBase.Run(services.ToArray());
        }
    }

    private static void RunInteractive(IEnumerable<ServiceBase> services)
    {
        try
        {
            try
            {
                // OnStart and OnStop are protected, so reflection is used to reach them. Invoke on
                // the base virtual method dispatches to the service's override.
                MethodInfo onStart = typeof(ServiceBase).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (ServiceBase service in services)
                {
                    // Each service receives an empty argument array. An exception thrown inside
                    // arrives wrapped in TargetInvocationException, which is why LogException
                    // walks the inner exceptions.
                    onStart.Invoke(service, new object[] { new string[0] });
                }
            }
            catch (Exception ex)
            {
                LogException("Error invoking OnStart", ex);
                CyrarexWindowsService.BuildExceptionReport("Error invoking OnStart", ex);
                // Returning skips OnStop, but the finally block still runs.
                return;
            }

            Log(string.Empty);

            Log("Waiting on ESC key (press ANY key)...");

            // The loop ends only on Escape, and keys are read without echo. Any other key just
            // waits again after a short pause.
            while (IsConsole() && Console.ReadKey(true).Key != ConsoleKey.Escape)
            {
                Thread.Sleep(100);
            }

            try
            {
                MethodInfo onStop = typeof(ServiceBase).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (ServiceBase service in services)
                {
                    onStop.Invoke(service, null);
                }
            }
            catch (Exception ex)
            {
                LogException("Error invoking OnStop", ex);
                CyrarexWindowsService.BuildExceptionReport("Error invoking OnStop", ex);
            }
        }
        finally
        {
            Log(string.Empty);
            Log(@"Closing down...");

            if (IsConsole())
            {
                // Waits for one more key so the output can be read before the console is released.
                Console.ReadKey(true);
                Thread.Sleep(500);
                if (!IsMono())
                {
                    // Mono has no kernel32, so the console is released only on Windows.
                    FreeConsole();
                }
            }
        }
    }

    public static void Log(string format, params object[] args)
    {
        if (IsConsole())
        {
            // Log(string.Empty) prints a blank line.
            Console.WriteLine(string.Format(format, args));
        }
    }

    public static void LogException(string message, Exception exception)
    {
        if (IsConsole())
        {
            Console.WriteLine(string.Format("{0}: {1}: {2}", message, exception.GetType().Name, exception.Message));
            // Each inner exception gets its own indented line. For example, a wrapped failure
            // prints the outer type, then "  " followed by the inner type and message.
            while (exception.InnerException != null)
            {
                exception = exception.InnerException;
                Console.WriteLine(string.Format("  {0}: {1}", exception.GetType().Name, exception.Message));
            }
        }
    }
}
