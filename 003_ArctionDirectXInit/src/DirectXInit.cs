/*
 * Copies native DirectX DLLs stored as manifest resources into a per-architecture folder under the
 * user's temp directory, adds that folder to the process PATH, and then checks that every required
 * DLL can be found in some PATH directory. InitDirectX runs the whole flow. It asks
 * checkifWindows32BitApplication which architecture to use, picks a file list by DxVersion, and
 * copies each file through sendFileFromResurs2File, which rewrites a file only when
 * fileMatchesResource reports a difference. It then calls the PATH-scanning
 * checkIfDXfilesAreCurrentlyFoundFromSystem. Copying must come first, because the check looks for
 * the files on disk.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Arction.DirectXFiles;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace Arction.DirectXInit
{
    public class DirectXInit
    {
        /// Return Type: BOOL->int
        ///hProcess: HANDLE->void*
        ///Wow64Process: PBOOL->BOOL*
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool IsWow64Process([In] System.IntPtr hProcess, [Out] out bool Wow64Process);

        /// Return Type: UINT->unsigned int
        ///lpBuffer: LPSTR->CHAR*
        ///uSize: UINT->unsigned int
        [DllImport("kernel32.dll")]
        static extern uint GetSystemWow64Directory([In, Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] uint uSize);

        public enum DxVersion
        {
            DX9, DX11
        };

        /// Return Type: HMODULE->HINSTANCE->HINSTANCE__*
        ///lpLibFileName: LPCTSTR->LPCSTR->CHAR*
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoad);


        /// <summary>
        /// Public and not readonly, so callers can change this text. It becomes the first part of
        /// the exception message thrown when DLLs are missing.
        /// </summary>
        public static string ErrorMessageArctionDirectXFilesNotFound = "You have an old Arction.DirectXFiles.dll, or it was not found, please reinstall the nuget package for the Lightning";
        /// <summary>
        /// The DX9 list also holds both names in the DX11 list, so a DX9 setup copies a superset of
        /// the DX11 files.
        /// </summary>
        static List<string> dxFiles = new List<string>()
        {
        "d3dcompiler_43.dll",
        "d3dx9_43.dll",
        "d3dx11_43.dll",
        "dxgi.dll",
        "Dxva2.dll"
        };

        static List<string> dxFiles_DX11 = new List<string>()
        {
        "d3dx11_43.dll",
        "d3dx9_43.dll"
        };
       


        /// <summary>
        /// Initialise DirectX dlls
        /// </summary>
        /// <param name="dxPath"> DirectX folder path </param>
        /// <param name="version"> required DirectX version </param>
        /// <returns></returns>
        public static bool InitDirectX(out string dxPath, DxVersion version = DxVersion.DX9)
        {
            // check if current process is a 32-bit process
            bool is32Bit = checkifWindows32BitApplication();

           
            // GetTempPath ends with a separator, so the result mixes separators, such as a
            // backslash before the folder and forward slashes after it. Windows file APIs accept
            // both.
            string tempPath = System.IO.Path.GetTempPath() + "Arction/";
            string userPath;
            if (is32Bit)
            {
                tempPath += "x86/";
                // This value becomes the middle segment of the resource name, so the embedded
                // resources must be stored under matching x86 and x64 names.
                userPath = "x86";
            }
            else
            {
                tempPath += "x64/";
                userPath = "x64";
            }

            dxPath = tempPath;
            List<string> dxFilesSelected = new List<string>();
            // For any other enum value the list stays empty, and the final check then passes with
            // nothing to look for.
            if (version == DxVersion.DX9)
                dxFilesSelected.AddRange(dxFiles);
            else if (version == DxVersion.DX11)
                dxFilesSelected.AddRange(dxFiles_DX11);

            // Export the DirectX files from dll to directory, rewriting any file that differs from the embedded one.
            {
                int count = dxFilesSelected.Count;
                // Export the DirectX files from dll to directory
                for (int i = 0; i < count; i++)
                {
                    string directXFile = tempPath + dxFilesSelected[i];
                    // For a 64-bit process and dxgi.dll, the resource name ends in x64.dxgi.dll
                    // and the target is the temp folder plus x64/dxgi.dll.
                    string path = "Arction.DirectXFiles." + userPath + "." + dxFilesSelected[i];

                    // A failed copy is absorbed here, so it shows up only later as a missing DLL,
                    // and only if no other PATH directory already holds that file.
                    try
                    {
                        if (sendFileFromResurs2File(path, directXFile) == false)
                        {
                            throw new Exception("Error in sendFileFromResurs2File :" + directXFile);
                        }
                    }

                    catch (Exception)
                    {
                    }

                }
            }
            // Reads and writes only the process-level variable, so the change never reaches the
            // user or machine environment. The substring test keeps repeated calls from appending
            // the folder again.
            string pathClear = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);
            if (pathClear == null)
            {
                Environment.SetEnvironmentVariable("PATH", tempPath);
            }
            else
            {
                if (!pathClear.Contains(tempPath))
                {
                    string pathNew = pathClear + ";" + tempPath;

                    Environment.SetEnvironmentVariable("PATH", pathNew);
                }
            }

            // Every PATH directory is searched, so a DLL found in another folder on PATH also
            // counts as present.
            if (checkIfDXfilesAreCurrentlyFoundFromSystem(dxFilesSelected, out List<string> missingDxFiles))
                return true;
            else
            {
                StringBuilder sb = new StringBuilder();
                // Joins the names with commas, for example dxgi.dll, Dxva2.dll.
                int i_ = 0;
                foreach (string DLL in missingDxFiles)
                {
                    if (i_ == 0)
                        sb.Append(DLL);
                    else
                        sb.Append(", " + DLL);
                    i_++;
                }
                throw new Exception(ErrorMessageArctionDirectXFilesNotFound + "\n\nDLLs missing are : " + sb.ToString() + ".");
            }
        }


        /// <summary>
        /// Returns one line per assembly name loaded in the current AppDomain.
        /// </summary>
        private static string getLoadedAssemblyNames()
        {
            StringBuilder res = new StringBuilder();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                res.AppendLine(assembly.GetName().Name);

            return res.ToString();
        }

        /// <summary>
        /// Returns true when the target already matches the resource or was written. Returns false
        /// when anything inside the try throws. Directory creation sits outside the try, so its
        /// errors reach the caller's loop.
        /// </summary>
        static private bool sendFileFromResurs2File(string sRessource, string oFile)
        {
            string src = sRessource;
            String path = System.IO.Path.GetDirectoryName(oFile);
            if (!System.IO.Directory.Exists(path))
                System.IO.Directory.CreateDirectory(path);
            // The resource is looked up in the assembly that defines AssemblyID.
            // GetManifestResourceStream returns null when no resource has that name.
            using (Stream mresavedRessource = Assembly.GetAssembly(new AssemblyID().GetType()).GetManifestResourceStream(src))
            {
                try
                {
                    // An existing file is rewritten only when the resource exists and its bytes
                    // differ. With a null resource and no file, the Read call below throws, and
                    // the method returns false.
                    if (!File.Exists(oFile) || (mresavedRessource != null && !fileMatchesResource(mresavedRessource, oFile)))
                    {
                        // fileMatchesResource has read the stream to its end, so it is rewound
                        // before copying.
                        if (mresavedRessource != null && mresavedRessource.CanSeek)
                            mresavedRessource.Position = 0;
                        using (Stream targetFile = File.Create(oFile))
                        {
                            Byte[] buf = new Byte[200000];
                            while (true)
                            {
                                int rcv = mresavedRessource.Read(buf, 0, 200000);
                                if (rcv < 1)
                                    break;
                                targetFile.Write(buf, 0, rcv);
                            }
                        }
                    }
                }
                catch
                {
                    return false;
                }
                return true;
            };
        }

        /// <summary>
        /// Loads the whole file into memory and compares it byte by byte. A resource that can't
        /// seek counts as a mismatch, which forces a rewrite.
        /// </summary>
        private static bool fileMatchesResource(Stream resource, string file)
        {
            byte[] existing = File.ReadAllBytes(file);
            if (!resource.CanSeek || resource.Length != existing.Length)
                return false;
            resource.Position = 0;
            int offset = 0;
            int b;
            while ((b = resource.ReadByte()) != -1)
            {
                // The offset bound stops an index error if the stream yields more bytes than its
                // reported Length.
                if (offset >= existing.Length || existing[offset++] != (byte)b)
                    return false;
            }
            return offset == existing.Length;
        }

        /// <summary>
        /// Returns true for a WOW64 process and for any process on 32-bit Windows. If
        /// IsWow64Process itself fails, it returns false, which selects the x64 files.
        /// </summary>
        static bool checkifWindows32BitApplication()
        {
            bool is32BitProcess = false;

            using (Process currentProcess = Process.GetCurrentProcess())
            {
                bool isWow64Process;
                if (!IsWow64Process(currentProcess.Handle, out isWow64Process))
                    return false;

                if (isWow64Process)
                {
                    is32BitProcess = true; // a 32-bit process on 64-bit windows
                }
                else
                {
                    // not wow64: either a 64-bit process on 64-bit windows, or any process on 32-bit windows, which has no wow64 folder
                    uint bufferSize = 256;
                    StringBuilder outputBuffer = new StringBuilder((int)bufferSize);

                    // This returns 0 on 32-bit Windows, which has no WOW64 system folder.
                    // Otherwise it returns the length of the path it wrote.
                    uint outputBufferSize = GetSystemWow64Directory(outputBuffer, (uint)outputBuffer.Capacity);
                    if (outputBufferSize == 0)
                    {
                        is32BitProcess = true; // 32 bit windows
                        return is32BitProcess;
                    }
                    else
                    {
                        is32BitProcess = false; // 64 bit process on 64 bit windows
                        return is32BitProcess;
                    }
                }
            }

            return is32BitProcess;
        }




        /// <summary>
        /// Splits PATH on semicolons and reports every listed file that no directory contains. It
        /// returns true only when the missing list stays empty.
        /// </summary>
        static bool checkIfDXfilesAreCurrentlyFoundFromSystem(List<string> files, out List<string> missingDxFiles)
        {
            bool allDXFilesAreFound = true;
            missingDxFiles = new List<string>();
            int count = files.Count;

            string PATH = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);
            var pathDirectories = new string[0];
            int pathDirectoriesCount = 0;
            
            if (PATH != null)
            {
                pathDirectories = PATH.Split(';');
                if (pathDirectories != null)
                    pathDirectoriesCount = pathDirectories.Length;
            }

            for (int i = 0; i < count; i++)
            {
                // check if file exist in any PATH directory
                bool fileExists = false;
                for (int j = 0; j < pathDirectoriesCount; j++)
                {
                    // An empty PATH entry produces a backslash-rooted name on the current drive.
                    // The temp folder's trailing slash plus this backslash gives a doubled
                    // separator, which Windows path handling tolerates.
                    if (File.Exists(pathDirectories[j] + @"\" + files[i]))
                    {
                        fileExists = true;
                        break;
                    }
                }

                if (!fileExists)
                {
                    allDXFilesAreFound = false;
                    missingDxFiles.Add(files[i]);
                }

            }

            return allDXFilesAreFound;
        }


        /// <summary>
        /// Joins the folder and file name with no separator, so the path must end with one. Stops
        /// at the first missing file and reports no names.
        /// </summary>
        static bool checkIfDXfilesAreCurrentlyFoundFromSystem(string path, List<string> dxFiles)
        {
            bool allDXFilesAreFound = true;
            int count = dxFiles.Count;

            for (int i = 0; i < count; i++)
            {
                // check if file exist
                if (File.Exists(path + dxFiles[i]) == false)
                {
                    allDXFilesAreFound = false;
                    break;
                }
            }

            return allDXFilesAreFound;
        }

    }

}
