using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Text;

namespace Arction.MathCore
{
    public class MathCore : IDisposable
    {
        [DllImport("kernel32.dll")]
        internal static extern IntPtr LoadLibrary(string path);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern int FreeLibrary(IntPtr hModule);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool IsWow64Process
        (
          IntPtr hProcess,
          ref bool lpSystemInfo
        );

        [DllImport("kernel32.dll")]
        public static extern uint GetSystemWow64Directory
        (
            [Out, MarshalAs(UnmanagedType.LPStr), In]StringBuilder lpBuffer,
            [MarshalAs(UnmanagedType.U4)]uint size
        );

        private const int DFTI_MAX_MESSAGE_LENGTH = 80;
        private const int DFTI_MAX_NAME_LENGTH = 10;
        private const int DFTI_VERSION_LENGTH = 198;
        private const int DFTI_MAX_ERROR_LENGTH = 60;

        private IntPtr ptrDLL = System.IntPtr.Zero;

        private IntPtr ptrfnMathCoreVdiv_F64 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVdiv_F32 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreViMul_F64s = System.IntPtr.Zero;

        private IntPtr ptrfnMathCoreVMul_F64 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVMul_F32 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreViMul_F32s = System.IntPtr.Zero;

        private IntPtr ptrfnMathCoreVAdd_F64 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVAdd_F32 = System.IntPtr.Zero;

        private IntPtr ptrfnMathCoreVSub_F64 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVSub_F32 = System.IntPtr.Zero;

        private IntPtr ptrfnMathCoreVidxAbsMin_F64 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVidxAbsMax_F64 = System.IntPtr.Zero;

        private IntPtr ptrfnMathCoreVidxAbsMin_F32 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVidxAbsMax_F32 = System.IntPtr.Zero;

        private IntPtr ptrfnMathCoreVLog10_F64 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVLogE_F64 = System.IntPtr.Zero;

        private IntPtr ptrfnMathCoreVLog10_F32 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVLogE_F32 = System.IntPtr.Zero;

        private IntPtr ptrfnMathCoreVRound_F64 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVCeil_F64 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVFloor_F64 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVAbs_F64 = System.IntPtr.Zero;

        private IntPtr ptrfnMathCoreVRound_F32 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVCeil_F32 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVFloor_F32 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVAbs_F32 = System.IntPtr.Zero;

        private IntPtr ptrfnMathCoreVScale_F64 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreVScale_F32 = System.IntPtr.Zero;

        private IntPtr ptrfnMathCoreFFT_CreateDescriptor = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreFFT_SetValue_Int = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreFFT_GetValue_Int = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreFFT_CommitDescriptor = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreFFT_ComputeForward_F64 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreFFT_ComputeForward_F32 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreFFT_ComputeBackward_F64 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreFFT_ComputeBackward_F32 = System.IntPtr.Zero;
        private IntPtr ptrfnMathCoreFFT_FreeDescriptor = System.IntPtr.Zero;

        private fnMathCoreVdiv_F64_Delegate fnMathCoreVdiv_F64;
        private fnMathCoreVdiv_F32_Delegate fnMathCoreVdiv_F32;
        private fnMathCoreViMul_F64s_Delegate fnMathCoreViMul_F64s;

        private fnMathCoreVMul_F64_Delegate fnMathCoreVMul_F64;
        private fnMathCoreVMul_F32_Delegate fnMathCoreVMul_F32;
        private fnMathCoreViMul_F32s_Delegate fnMathCoreViMul_F32s;

        private fnMathCoreVAdd_F64_Delegate fnMathCoreVAdd_F64;
        private fnMathCoreVAdd_F32_Delegate fnMathCoreVAdd_F32;

        private fnMathCoreVSub_F64_Delegate fnMathCoreVSub_F64;
        private fnMathCoreVSub_F32_Delegate fnMathCoreVSub_F32;

        private fnMathCoreVidxAbsMin_F64_Delegate fnMathCoreVidxAbsMin_F64;
        private fnMathCoreVidxAbsMax_F64_Delegate fnMathCoreVidxAbsMax_F64;

        private fnMathCoreVidxAbsMin_F32_Delegate fnMathCoreVidxAbsMin_F32;
        private fnMathCoreVidxAbsMax_F32_Delegate fnMathCoreVidxAbsMax_F32;

        private fnMathCoreVLog10_F64_Delegate fnMathCoreVLog10_F64;
        private fnMathCoreVLogE_F64_Delegate fnMathCoreVLogE_F64;

        private fnMathCoreVLog10_F32_Delegate fnMathCoreVLog10_F32;
        private fnMathCoreVLogE_F32_Delegate fnMathCoreVLogE_F32;

        private fnMathCoreVRound_F64_Delegate fnMathCoreVRound_F64;
        private fnMathCoreVCeil_F64_Delegate fnMathCoreVCeil_F64;
        private fnMathCoreVFloor_F64_Delegate fnMathCoreVFloor_F64;
        private fnMathCoreVAbs_F64_Delegate fnMathCoreVAbs_F64;

        private fnMathCoreVRound_F32_Delegate fnMathCoreVRound_F32;
        private fnMathCoreVCeil_F32_Delegate fnMathCoreVCeil_F32;
        private fnMathCoreVFloor_F32_Delegate fnMathCoreVFloor_F32;
        private fnMathCoreVAbs_F32_Delegate fnMathCoreVAbs_F32;

        private fnMathCoreVScale_F64_Delegate fnMathCoreVScale_F64;
        private fnMathCoreVScale_F32_Delegate fnMathCoreVScale_F32;

        private fnMathCoreFFT_CreateDescriptor_Delegate fnMathCoreFFT_CreateDescriptor;
        private fnMathCoreFFT_SetValue_Int_Delegate fnMathCoreFFT_SetValue_Int;
        private fnMathCoreFFT_GetValue_Int_Delegate fnMathCoreFFT_GetValue_Int;
        private fnMathCoreFFT_CommitDescriptor_Delegate fnMathCoreFFT_CommitDescriptor;
        private fnMathCoreFFT_ComputeForward_F64_Delegate fnMathCoreFFT_ComputeForward_F64;
        private fnMathCoreFFT_ComputeForward_F32_Delegate fnMathCoreFFT_ComputeForward_F32;
        private fnMathCoreFFT_ComputeBackward_F64_Delegate fnMathCoreFFT_ComputeBackward_F64;
        private fnMathCoreFFT_ComputeBackward_F32_Delegate fnMathCoreFFT_ComputeBackward_F32;
        private fnMathCoreFFT_FreeDescriptor_Delegate fnMathCoreFFT_FreeDescriptor;

        string targetDll = "";

        // constructor
        public MathCore()
        {
            //Unmanaged 32-bit program always cannot get information about 64-bit operation system.require IsWow64Process. 
            bool bOK = IsWow64Operation_OS();

            Version myVersion = Assembly.GetAssembly(GetType()).GetName().Version;

            // The x64 resource is chosen only when the OS is 64-bit and this process is not
            // running under WOW64; a 32-bit process on a 64-bit OS still gets the x86 DLL, which
            // matches its own bitness so LoadLibrary can succeed.
            string resourceDllName = "Arction.MathCore.win_dll.x86.MathCore.dll";
            if (bOK == true) { resourceDllName = "Arction.MathCore.win_dll.x64.MathCore.dll"; }

            // A fresh GUID folder per instance means two MathCore objects, or two processes, never
            // share or overwrite one extracted copy, and deleting one copy on dispose cannot pull
            // the file out from under another loaded instance.
            string fileXLibDll = Path.GetTempPath() + "arction\\mathcore\\core\\" + Guid.NewGuid().ToString() + "\\" + "MathCore.dll";

            // With a new GUID in the path this test is true in practice, so the copy always runs
            // and targetDll is set; if the branch were skipped, targetDll would stay empty and
            // LoadLibrary would be called with an empty path.
            if (File.Exists(fileXLibDll) == false)
            {
                if (CopyResourceToFile(resourceDllName, fileXLibDll) == false)
                {
                    throw new Exception("Cannot copy temporary DLL file for MathCore: " + fileXLibDll);
                }

                targetDll = fileXLibDll;
            }

            //assert if fileName does not exist
            if (File.Exists(fileXLibDll) == false)
            {
                throw new Exception("Cannot copy temporary DLL file for MathCore: " + fileXLibDll);
            }

            // LoadLibrary needs the extracted file on disk; it must stay in place until
            // FreeLibrary runs, which is why deletion happens only after the library handle is
            // released.
            ptrDLL = LoadLibrary(targetDll);
            if (ptrDLL == System.IntPtr.Zero) //return IntPrt.Zero if LoadLibrary Failed
            {
                // On failure the temporary DLL is removed here because the exception leaves the
                // object unconstructed, so the caller never gets a reference on which to call
                // Dispose.
                FreeUnmanagedResources();

                throw new Exception("LoadLibrary failed on DLL file, possibly missing dependent DLL(s) or EXE bitness issue (x86/x64): " + targetDll);
            }

            //Load existing native functions 
            bool bLoadFunctionsOK = LoadDllFunctions();
            if (bLoadFunctionsOK == false)
            {
                // The library is loaded at this point, so it is freed before its file is deleted;
                // a loaded DLL file cannot be deleted on Windows while the module is mapped.
                FreeUnmanagedResources();

                throw new Exception("GetProcAddress Failed: The specified procedure could not found, are you forgetting to update DLL file?");
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            FreeUnmanagedResources();
        }

        /// <summary>
        /// Order matters: FreeLibrary first, then File.Delete, because the file is locked while the
        /// module is loaded. The handle is zeroed so a second call from Dispose and then the
        /// finalizer does not free the library twice.
        /// </summary>
        private void FreeUnmanagedResources()
        {
            if (ptrDLL != System.IntPtr.Zero)
            {
                FreeLibrary(ptrDLL);
                ptrDLL = System.IntPtr.Zero;
            }

            // File.Delete does not throw when the file is already gone, so running this again
            // after the library handle is cleared only repeats a harmless delete.
            if (targetDll != null && targetDll.Length > 0)
            {
                File.Delete(targetDll);
            }
        }

        /// <summary>
        /// The finalizer is a fallback for callers that never call Dispose; Dispose does not
        /// suppress finalization, so the cleanup runs again here, relying on the zeroed handle to
        /// skip FreeLibrary.
        /// </summary>
        ~MathCore()
        {
            FreeUnmanagedResources();
        }

        /// <summary>
        /// Returns true only for a 64-bit process on a 64-bit OS. A WOW64 process is 32-bit, and a
        /// non-WOW64 process on an OS without a SysWOW64 directory is 32-bit on a 32-bit OS; both
        /// return false and select the x86 DLL.
        /// </summary>
        bool IsWow64Operation_OS()
        {
            bool bRetVal = false;
            bool bIsWow64Process = false;
            System.Diagnostics.Process pProcess = System.Diagnostics.Process.GetCurrentProcess();

            // If the IsWow64Process call itself fails, the code falls back to the x86 DLL rather
            // than throwing.
            if (IsWow64Process(pProcess.Handle, ref bIsWow64Process) == false)
            {
                return false;
            }

            if (bIsWow64Process == true)
            {
                //In a WOW64 process is 32bit only => OS is running on SysWow64
                bRetVal = false;
            }
            else
            {
                // The buffer only holds the directory path; the check cares whether the call
                // returns a nonzero length, not what path it reports.
                StringBuilder sb = new StringBuilder(256);
                // sb.Length is 0 for a newly constructed StringBuilder; only the capacity is 256.
                // A zero return here is what selects the x86 DLL.
                if (GetSystemWow64Directory(sb, (uint)sb.Length) == 0)
                {
                    bRetVal = false;  //SysWow64 DLL don't exist => OS is running on x86
                }
                else
                {
                    bRetVal = true; //SysWow64 DLL exist => OS is running on x64
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Returns false if creating or writing the target file throws; the caller turns that into
        /// an exception. The target directory is created first because the GUID folder never exists
        /// beforehand.
        /// </summary>
        bool CopyResourceToFile(string resourceName, string targetFile)
        {
            Assembly myAssembly = Assembly.GetExecutingAssembly();

            string resFile = resourceName;

            string directory = Path.GetDirectoryName(targetFile);
            if (Directory.Exists(directory) == false) { Directory.CreateDirectory(directory); }

            // GetManifestResourceStream returns null for an unknown resource name; the read then
            // throws inside the try, so a misnamed resource shows up as a false return.
            using (Stream fin = myAssembly.GetManifestResourceStream(resFile))
            {
                try
                {
                    using (Stream fout = File.Create(targetFile))
                    {
                        // The buffer size only sets the chunk size for each read; the loop copies
                        // until Read returns 0, so resources of any size are copied completely.
                        int imageSize = 200000;
                        byte[] buffer = new byte[imageSize];
                        while (true)
                        {
                            int read = fin.Read(buffer, 0, imageSize);
                            if (read < 1) { break; }
                            fout.Write(buffer, 0, read);
                        }
                    }
                }
                catch
                {
                    return false;
                }

                return true;
            }
        }

        //LoadDll functions 
        bool LoadDllFunctions()
        {
            // GetProcAddress
            ptrfnMathCoreVdiv_F64 = GetProcAddress(ptrDLL, "VdivF64"); if (ptrfnMathCoreVdiv_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVdiv_F64 = (fnMathCoreVdiv_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVdiv_F64, typeof(fnMathCoreVdiv_F64_Delegate)); if (fnMathCoreVdiv_F64 == null) { return false; };

            ptrfnMathCoreVdiv_F32 = GetProcAddress(ptrDLL, "VdivF32"); if (ptrfnMathCoreVdiv_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVdiv_F32 = (fnMathCoreVdiv_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVdiv_F32, typeof(fnMathCoreVdiv_F32_Delegate)); if (fnMathCoreVdiv_F32 == null) { return false; };

            ptrfnMathCoreViMul_F64s = GetProcAddress(ptrDLL, "ViMulF64S"); if (ptrfnMathCoreViMul_F64s == System.IntPtr.Zero) { return false; };
            fnMathCoreViMul_F64s = (fnMathCoreViMul_F64s_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreViMul_F64s, typeof(fnMathCoreViMul_F64s_Delegate)); if (fnMathCoreViMul_F64s == null) { return false; };

            ptrfnMathCoreVMul_F64 = GetProcAddress(ptrDLL, "VmulF64"); if (ptrfnMathCoreVMul_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVMul_F64 = (fnMathCoreVMul_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVMul_F64, typeof(fnMathCoreVMul_F64_Delegate)); if (fnMathCoreVMul_F64 == null) { return false; };

            ptrfnMathCoreVMul_F32 = GetProcAddress(ptrDLL, "VmulF32"); if (ptrfnMathCoreVMul_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVMul_F32 = (fnMathCoreVMul_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVMul_F32, typeof(fnMathCoreVMul_F32_Delegate)); if (fnMathCoreVMul_F32 == null) { return false; };

            ptrfnMathCoreViMul_F32s = GetProcAddress(ptrDLL, "ViMulF32S"); if (ptrfnMathCoreViMul_F32s == System.IntPtr.Zero) { return false; };
            fnMathCoreViMul_F32s = (fnMathCoreViMul_F32s_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreViMul_F32s, typeof(fnMathCoreViMul_F32s_Delegate)); if (fnMathCoreViMul_F32s == null) { return false; };

            ptrfnMathCoreVAdd_F64 = GetProcAddress(ptrDLL, "VaddF64"); if (ptrfnMathCoreVAdd_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVAdd_F64 = (fnMathCoreVAdd_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVAdd_F64, typeof(fnMathCoreVAdd_F64_Delegate)); if (fnMathCoreVAdd_F64 == null) { return false; };

            ptrfnMathCoreVAdd_F32 = GetProcAddress(ptrDLL, "VaddF32"); if (ptrfnMathCoreVAdd_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVAdd_F32 = (fnMathCoreVAdd_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVAdd_F32, typeof(fnMathCoreVAdd_F32_Delegate)); if (fnMathCoreVAdd_F32 == null) { return false; };

            ptrfnMathCoreVSub_F64 = GetProcAddress(ptrDLL, "VsubF64"); if (ptrfnMathCoreVSub_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVSub_F64 = (fnMathCoreVSub_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVSub_F64, typeof(fnMathCoreVSub_F64_Delegate)); if (fnMathCoreVSub_F64 == null) { return false; };

            ptrfnMathCoreVSub_F32 = GetProcAddress(ptrDLL, "VsubF32"); if (ptrfnMathCoreVSub_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVSub_F32 = (fnMathCoreVSub_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVSub_F32, typeof(fnMathCoreVSub_F32_Delegate)); if (fnMathCoreVSub_F32 == null) { return false; };

            ptrfnMathCoreVidxAbsMin_F64 = GetProcAddress(ptrDLL, "VidxAbsMinF64"); if (ptrfnMathCoreVidxAbsMin_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVidxAbsMin_F64 = (fnMathCoreVidxAbsMin_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVidxAbsMin_F64, typeof(fnMathCoreVidxAbsMin_F64_Delegate)); if (fnMathCoreVidxAbsMin_F64 == null) { return false; };

            ptrfnMathCoreVidxAbsMax_F64 = GetProcAddress(ptrDLL, "VidxAbsMaxF64"); if (ptrfnMathCoreVidxAbsMax_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVidxAbsMax_F64 = (fnMathCoreVidxAbsMax_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVidxAbsMax_F64, typeof(fnMathCoreVidxAbsMax_F64_Delegate)); if (fnMathCoreVidxAbsMax_F64 == null) { return false; };

            ptrfnMathCoreVidxAbsMin_F32 = GetProcAddress(ptrDLL, "VidxAbsMinF32"); if (ptrfnMathCoreVidxAbsMin_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVidxAbsMin_F32 = (fnMathCoreVidxAbsMin_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVidxAbsMin_F32, typeof(fnMathCoreVidxAbsMin_F32_Delegate)); if (fnMathCoreVidxAbsMin_F32 == null) { return false; };

            ptrfnMathCoreVidxAbsMax_F32 = GetProcAddress(ptrDLL, "VidxAbsMaxF32"); if (ptrfnMathCoreVidxAbsMax_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVidxAbsMax_F32 = (fnMathCoreVidxAbsMax_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVidxAbsMax_F32, typeof(fnMathCoreVidxAbsMax_F32_Delegate)); if (fnMathCoreVidxAbsMax_F32 == null) { return false; };

            ptrfnMathCoreVLog10_F64 = GetProcAddress(ptrDLL, "VLog10F64"); if (ptrfnMathCoreVLog10_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVLog10_F64 = (fnMathCoreVLog10_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVLog10_F64, typeof(fnMathCoreVLog10_F64_Delegate)); if (fnMathCoreVLog10_F64 == null) { return false; };

            ptrfnMathCoreVLogE_F64 = GetProcAddress(ptrDLL, "VLogEF64"); if (ptrfnMathCoreVLogE_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVLogE_F64 = (fnMathCoreVLogE_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVLogE_F64, typeof(fnMathCoreVLogE_F64_Delegate)); if (fnMathCoreVLogE_F64 == null) { return false; };

            ptrfnMathCoreVLog10_F32 = GetProcAddress(ptrDLL, "VLog10F32"); if (ptrfnMathCoreVLog10_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVLog10_F32 = (fnMathCoreVLog10_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVLog10_F32, typeof(fnMathCoreVLog10_F32_Delegate)); if (fnMathCoreVLog10_F32 == null) { return false; };

            ptrfnMathCoreVLogE_F32 = GetProcAddress(ptrDLL, "VLogEF32"); if (ptrfnMathCoreVLogE_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVLogE_F32 = (fnMathCoreVLogE_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVLogE_F32, typeof(fnMathCoreVLogE_F32_Delegate)); if (fnMathCoreVLogE_F32 == null) { return false; };

            ptrfnMathCoreVRound_F64 = GetProcAddress(ptrDLL, "VRoundF64"); if (ptrfnMathCoreVRound_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVRound_F64 = (fnMathCoreVRound_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVRound_F64, typeof(fnMathCoreVRound_F64_Delegate)); if (fnMathCoreVRound_F64 == null) { return false; };

            ptrfnMathCoreVCeil_F64 = GetProcAddress(ptrDLL, "VCeilF64"); if (ptrfnMathCoreVCeil_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVCeil_F64 = (fnMathCoreVCeil_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVCeil_F64, typeof(fnMathCoreVCeil_F64_Delegate)); if (fnMathCoreVCeil_F64 == null) { return false; };

            ptrfnMathCoreVFloor_F64 = GetProcAddress(ptrDLL, "VFloorF64"); if (ptrfnMathCoreVFloor_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVFloor_F64 = (fnMathCoreVFloor_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVFloor_F64, typeof(fnMathCoreVFloor_F64_Delegate)); if (fnMathCoreVFloor_F64 == null) { return false; };

            ptrfnMathCoreVAbs_F64 = GetProcAddress(ptrDLL, "VAbsF64"); if (ptrfnMathCoreVAbs_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVAbs_F64 = (fnMathCoreVAbs_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVAbs_F64, typeof(fnMathCoreVAbs_F64_Delegate)); if (fnMathCoreVAbs_F64 == null) { return false; };

            ptrfnMathCoreVScale_F64 = GetProcAddress(ptrDLL, "VScaleF64"); if (ptrfnMathCoreVScale_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreVScale_F64 = (fnMathCoreVScale_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVScale_F64, typeof(fnMathCoreVScale_F64_Delegate)); if (fnMathCoreVScale_F64 == null) { return false; };

            ptrfnMathCoreVRound_F32 = GetProcAddress(ptrDLL, "VRoundF32"); if (ptrfnMathCoreVRound_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVRound_F32 = (fnMathCoreVRound_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVRound_F32, typeof(fnMathCoreVRound_F32_Delegate)); if (fnMathCoreVRound_F32 == null) { return false; };

            ptrfnMathCoreVCeil_F32 = GetProcAddress(ptrDLL, "VCeilF32"); if (ptrfnMathCoreVCeil_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVCeil_F32 = (fnMathCoreVCeil_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVCeil_F32, typeof(fnMathCoreVCeil_F32_Delegate)); if (fnMathCoreVCeil_F32 == null) { return false; };

            ptrfnMathCoreVFloor_F32 = GetProcAddress(ptrDLL, "VFloorF32"); if (ptrfnMathCoreVFloor_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVFloor_F32 = (fnMathCoreVFloor_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVFloor_F32, typeof(fnMathCoreVFloor_F32_Delegate)); if (fnMathCoreVFloor_F32 == null) { return false; };

            ptrfnMathCoreVAbs_F32 = GetProcAddress(ptrDLL, "VAbsF32"); if (ptrfnMathCoreVAbs_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVAbs_F32 = (fnMathCoreVAbs_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVAbs_F32, typeof(fnMathCoreVAbs_F32_Delegate)); if (fnMathCoreVAbs_F32 == null) { return false; };

            ptrfnMathCoreVScale_F32 = GetProcAddress(ptrDLL, "VScaleF32"); if (ptrfnMathCoreVScale_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreVScale_F32 = (fnMathCoreVScale_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreVScale_F32, typeof(fnMathCoreVScale_F32_Delegate)); if (fnMathCoreVScale_F32 == null) { return false; };

            ptrfnMathCoreFFT_CreateDescriptor = GetProcAddress(ptrDLL, "FFT_CreateDescriptor"); if (ptrfnMathCoreFFT_CreateDescriptor == System.IntPtr.Zero) { return false; };
            fnMathCoreFFT_CreateDescriptor = (fnMathCoreFFT_CreateDescriptor_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreFFT_CreateDescriptor, typeof(fnMathCoreFFT_CreateDescriptor_Delegate)); if (fnMathCoreFFT_CreateDescriptor == null) { return false; };

            ptrfnMathCoreFFT_SetValue_Int = GetProcAddress(ptrDLL, "FFT_SetValue_Int"); if (ptrfnMathCoreFFT_SetValue_Int == System.IntPtr.Zero) { return false; };
            fnMathCoreFFT_SetValue_Int = (fnMathCoreFFT_SetValue_Int_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreFFT_SetValue_Int, typeof(fnMathCoreFFT_SetValue_Int_Delegate)); if (fnMathCoreFFT_SetValue_Int == null) { return false; };

            ptrfnMathCoreFFT_GetValue_Int = GetProcAddress(ptrDLL, "FFT_GetValue_Int"); if (ptrfnMathCoreFFT_GetValue_Int == System.IntPtr.Zero) { return false; };
            fnMathCoreFFT_GetValue_Int = (fnMathCoreFFT_GetValue_Int_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreFFT_GetValue_Int, typeof(fnMathCoreFFT_GetValue_Int_Delegate)); if (fnMathCoreFFT_GetValue_Int == null) { return false; };

            ptrfnMathCoreFFT_CommitDescriptor = GetProcAddress(ptrDLL, "FFT_CommitDescriptor"); if (ptrfnMathCoreFFT_CommitDescriptor == System.IntPtr.Zero) { return false; };
            fnMathCoreFFT_CommitDescriptor = (fnMathCoreFFT_CommitDescriptor_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreFFT_CommitDescriptor, typeof(fnMathCoreFFT_CommitDescriptor_Delegate)); if (fnMathCoreFFT_CommitDescriptor == null) { return false; };

            // The single and double precision forward transforms bind to the same native export;
            // precision is chosen by the descriptor, so only the delegate signature differs
            // between the two.
            ptrfnMathCoreFFT_ComputeForward_F32 = GetProcAddress(ptrDLL, "FFT_ComputeForward"); if (ptrfnMathCoreFFT_ComputeForward_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreFFT_ComputeForward_F32 = (fnMathCoreFFT_ComputeForward_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreFFT_ComputeForward_F32, typeof(fnMathCoreFFT_ComputeForward_F32_Delegate)); if (fnMathCoreFFT_ComputeForward_F32 == null) { return false; };

            ptrfnMathCoreFFT_ComputeForward_F64 = GetProcAddress(ptrDLL, "FFT_ComputeForward"); if (ptrfnMathCoreFFT_ComputeForward_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreFFT_ComputeForward_F64 = (fnMathCoreFFT_ComputeForward_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreFFT_ComputeForward_F64, typeof(fnMathCoreFFT_ComputeForward_F64_Delegate)); if (fnMathCoreFFT_ComputeForward_F64 == null) { return false; };

            // As with the forward transform, one native backward export serves both precisions,
            // and the descriptor created with DFTI_SINGLE or DFTI_DOUBLE must match the array type
            // passed.
            ptrfnMathCoreFFT_ComputeBackward_F32 = GetProcAddress(ptrDLL, "FFT_ComputeBackward"); if (ptrfnMathCoreFFT_ComputeBackward_F32 == System.IntPtr.Zero) { return false; };
            fnMathCoreFFT_ComputeBackward_F32 = (fnMathCoreFFT_ComputeBackward_F32_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreFFT_ComputeBackward_F32, typeof(fnMathCoreFFT_ComputeBackward_F32_Delegate)); if (fnMathCoreFFT_ComputeBackward_F32 == null) { return false; };

            ptrfnMathCoreFFT_ComputeBackward_F64 = GetProcAddress(ptrDLL, "FFT_ComputeBackward"); if (ptrfnMathCoreFFT_ComputeBackward_F64 == System.IntPtr.Zero) { return false; };
            fnMathCoreFFT_ComputeBackward_F64 = (fnMathCoreFFT_ComputeBackward_F64_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreFFT_ComputeBackward_F64, typeof(fnMathCoreFFT_ComputeBackward_F64_Delegate)); if (fnMathCoreFFT_ComputeBackward_F64 == null) { return false; };

            ptrfnMathCoreFFT_FreeDescriptor = GetProcAddress(ptrDLL, "FFT_FreeDescriptor"); if (ptrfnMathCoreFFT_FreeDescriptor == System.IntPtr.Zero) { return false; };
            fnMathCoreFFT_FreeDescriptor = (fnMathCoreFFT_FreeDescriptor_Delegate)Marshal.GetDelegateForFunctionPointer(ptrfnMathCoreFFT_FreeDescriptor, typeof(fnMathCoreFFT_FreeDescriptor_Delegate)); if (fnMathCoreFFT_FreeDescriptor == null) { return false; };

            return true;
        }

        /// <summary>
        /// Performs the element-by-element division of the double precision vector x by the double precision vector y. 
        /// Then, stores the results in the third vector z.
        /// </summary>
        /// <param name="countItems">Number of elements in vectors</param>
        /// <param name="vectorA">Vector of length countItems</param>
        /// <param name="vectorB">Vector of length countItems</param>
        /// <param name="resultVector">Result vector of length countItems to be stored the result contents.</param>
        public void VectorDivide(int countItems, double[] vectorA, double[] vectorB, double[] resultVector)
        {
            fnMathCoreVdiv_F64(countItems, vectorA, vectorB, resultVector);
        }

        /// <summary>
        /// Performs the division of the double precision vector x by the double precision number. 
        /// Then, stores the results in the vector x.
        /// </summary>
        /// <param name="countItems"></param>
        /// <param name="vector"></param>
        /// <param name="number"></param>
        public void VectorDivide(int countItems, double[] vector, double number)
        {
            // Division by a scalar is done as multiplication by its reciprocal. A divisor of 0
            // gives an infinite factor, and results can differ from true division in the last bit;
            // for example, dividing by 4 multiplies by 0.25.
            this.VectorMultiply(countItems, vector, 1.0 / number);
        }

        /// <summary>
        /// Multiplies each element of vectorA with corresponding element in vectorB and stores result to corresponding element in resultVector.
        /// </summary>
        /// <param name="countItems">Number of items in vectors</param>
        /// <param name="vectorA">Input vector</param>
        /// <param name="vectorB">Input vector that contains values each element to be multiplied with</param>
        /// <param name="resultVector">Result vector to be stored the result contents</param>
        public void VectorMultiply(int countItems, double[] vectorA, double[] vectorB, double[] resultVector)
        {
            fnMathCoreVMul_F64(countItems, vectorA, vectorB, resultVector);
        }

        /// <summary>
        /// Multiplies each element of vector with scaling factor and stores the result to vector.
        /// </summary>
        /// <param name="countItems">Number of elements in vector.</param>
        /// <param name="vector">Input vector and output result vector.</param>
        /// <param name="scaleFactor">Scale factor.</param>
        public void VectorMultiply(int countItems, double[] vector, double scaleFactor)
        {
            // The native scale routine takes count, factor and stride through one-element arrays,
            // which marshal as pointers to those values; a stride of 1 scales every consecutive
            // element in place.
            int[] n = new int[] { countItems };
            double[] sF = new double[] { scaleFactor };
            int[] incX = new int[] { 1 };
            fnMathCoreViMul_F64s(n, sF, vector, incX);
        }

        /// <summary>
        /// Adds each element of vectorA with each element of vectorB and store result to each corresponding elementt in resultVector.
        /// </summary>
        /// <param name="countItems">Number of items in vectors</param>
        /// <param name="vectorA">Input to be added each element with corresponding element in vectorB.</param>
        /// <param name="vectorB">Input to be added each element with corresponding element in vectorA.</param>
        /// <param name="resultVector">Result vector to be stored the result contents.</param>
        public void VectorAdd(int countItems, double[] vectorA, double[] vectorB, double[] resultVector)
        {
            fnMathCoreVAdd_F64(countItems, vectorA, vectorB, resultVector);
        }

        /// <summary>
        /// Add each element of vector with number and stores the result to vector.
        /// </summary>
        /// <param name="countItems">Number of elements in vector.</param>
        /// <param name="vector">Input vector and output result vector.</param>
        /// <param name="number">Adding value.</param>
        public void VectorAdd(int countItems, double[] vector, double number)
        {
            // Adding zero is skipped because it would leave every element unchanged.
            if (number == 0.0) { return; }

            // This loop runs in managed code, so an index past the end of the vector throws
            // IndexOutOfRangeException instead of writing out of bounds. A countItems of 0 or less
            // does nothing.
            for (int i = countItems - 1; i >= 0; i--)
            {
                vector[i] = vector[i] + number;
            }
        }

        /// <summary>
        /// Subtracts each element of vectorA with corresponding element in vectorB by storing result to corresponding element in resultVector.
        /// </summary>
        /// <param name="countItems">Number of items in vectors</param>
        /// <param name="vectorA">Input vector.</param>
        /// <param name="vectorB">Input vector that contains values to be subtracted from corresponding element in vectorA, result is stored to corresponding element in resultVector.</param>
        /// <param name="resultVector">Result vector to be stored the result contents.</param>
        public void VectorSubtract(int countItems, double[] vectorA, double[] vectorB, double[] resultVector)
        {
            fnMathCoreVSub_F64(countItems, vectorA, vectorB, resultVector);
        }

        /// <summary>
        /// Subtracts each element of vector with number and stores the result into the vector.
        /// </summary>
        /// <param name="countItems">Number of elements in vector</param>
        /// <param name="vector">Input and output vector.</param>
        /// <param name="number">Subtracting value.</param>
        public void VectorSubtract(int countItems, double[] vector, double number)
        {
            // Subtraction is addition of the negated value, so subtracting 0 also returns early.
            this.VectorAdd(countItems, vector,-number);
        }

        /// <summary>
        /// Finds the index of the element with the minimum absolute value in vector.
        /// </summary>
        /// <param name="vector">Input vector</param>
        /// <param name="vectorLen">Length of vector</param>
        /// <returns>Index of the element with minimum absolute value.</returns> 
        public int IndexOfVectorAbsMinimum(double[] vector, int vectorLen)
        {
            int[] Min_Value_n = new int[] { vectorLen };
            // The native search is given a base of 1 in this extra argument, and its result is
            // returned as it stands.
            int[] biIndxBase = new int[] { 1 };

            // The returned index comes from native code and is returned unchanged; callers that
            // index the array with it depend on it fitting the array's zero-based range.
            return fnMathCoreVidxAbsMin_F64(Min_Value_n, vector, biIndxBase);
        }

        public double VectorAbsMinimum(double[] vector, int vectorLen)
        {


            // The element is read at the index returned by the native search, and its sign is
            // kept; for { -3, 2 } the absolute maximum is reported as -3, not 3.
            int idx = this.IndexOfVectorAbsMinimum(vector, vectorLen);
            return vector[idx];
        }
        /// <summary>
        /// Finds the index of the element with the maximum absolute value in vector.
        /// </summary>
        /// <param name="vector">Input vector</param>
        /// <param name="vectorLen">Length of vector</param>
        /// <returns>Index of the element with maximum absolute value.</returns>
        public int IndexOfVectorAbsMaximum(double[] vector, int vectorLen)
        {
            int[] Min_Value_n = new int[] { vectorLen };
            int[] biIndxBase = new int[] { 1 };

            return fnMathCoreVidxAbsMax_F64(Min_Value_n, vector, biIndxBase);
        }

        public double VectorAbsMaximum(double[] vector, int vectorLen)
        {
            int idx = this.IndexOfVectorAbsMaximum(vector, vectorLen);
            return vector[idx];
        }

        /// <summary>
        /// Calculates the logarithm of the given base of each element of the double precision vector.
        /// Then, stores the results in result vector.
        /// </summary>
        /// <param name="countItems">Number od items in input vector and in result.</param>
        /// <param name="vector">Input vector to be calculated the log for each elements of the vector.</param>
        /// <param name="logBase">Base of the logarithm.</param>
        /// <returns>The conclusion of calculation.</returns>
        public double[] VectorLog(int countItems, double[] vector, double logBase)
        {
            // The result array is allocated with countItems elements, so the native call writes
            // countItems values even if the input array is longer.
            double[] resultVec = new double[countItems];

            // Base 10 and base e go straight to dedicated native routines; other bases use the
            // change-of-base rule log_b(x) = log10(x) / log10(b). For b = 2 and x = 8: 0.903 /
            // 0.301 = 3.
            if (logBase == 10)
            {
                fnMathCoreVLog10_F64(countItems, vector, resultVec);
            }
            else if (logBase == Math.E)
            {
                fnMathCoreVLogE_F64(countItems, vector, resultVec);
            }
            else
            {
                fnMathCoreVLog10_F64(countItems, vector, resultVec);

                // A base of 1 makes log10(base) zero and the factor infinite, and a base of 0 or
                // below makes the factor NaN; both are passed on to every element.
                this.VectorMultiply(countItems, resultVec, 1.0 / Math.Log10(logBase));
            }
            return resultVec;
        }

        public double[] VectorRound(int countItems, double[] vector)
        {
            double[] resultVec = new double[countItems];

            fnMathCoreVRound_F64(countItems, vector, resultVec);

            return resultVec;
        }

        public double[] VectorCeil(int countItems, double[] vector)
        {
            double[] resultVec = new double[countItems];

            fnMathCoreVCeil_F64(countItems, vector, resultVec);

            return resultVec;
        }

        public double[] VectorFloor(int countItems, double[] vector)
        {
            double[] resultVec = new double[countItems];

            fnMathCoreVFloor_F64(countItems, vector, resultVec);

            return resultVec;
        }

        public double[] VectorAbs(int countItems, double[] vector)
        {
            double[] resultVec = new double[countItems];

            fnMathCoreVAbs_F64(countItems, vector, resultVec);

            return resultVec;
        }

        /// <summary>
        /// Performs the element-by-element division of the single precision vectorA by single precision vectorB. 
        /// Then, stores the results in the third resultVector.
        /// </summary>
        /// <param name="countItems">Number of elements in vector</param>
        /// <param name="vectorA">Input vector that contains numerator of vectorA/vectorB calculation.</param>
        /// <param name="vectorB">Input vector that contains denominator of vectorA/vectorB calculation.</param>
        /// <param name="resultVector">Output vector to be stored the result contents.</param>
        public void VectorDivide(int countItems, float[] vectorA, float[] vectorB, float[] resultVector)
        {
           

            fnMathCoreVdiv_F32(countItems, vectorA, vectorB, resultVector);
        }

        /// <summary>
        /// Performs the division of the single precision vector x by the single precision number. 
        /// Then, stores the results in the vector x.
        /// </summary>
        /// <param name="countItems">Number of elements in vector.</param>
        /// <param name="vector">Input vector and output vector.</param>
        /// <param name="number">Divisor.</param>
        public void VectorDivide(int countItems, float[] vector, float number)
        {
            this.VectorMultiply(countItems, vector, 1.0f / number);
        }

        /// <summary>
        /// Multiplies each element of the single precision vectorA by the corresponding element of vectorB.
        /// Then, stores the result in resultVector.
        /// </summary>
        /// <param name="countItems">Number of elements in vector.</param>
        /// <param name="vectorA">Input vector that contains values each element to be multiplied with vectorB, result is stored to corresponding index.</param>
        /// <param name="vectorB">Input vector that contains values each element to be multiplied with vectorA, result is stored to corresponding index.</param>
        /// <param name="resultVector">Output vector to be stored the result contents.</param>
        public void VectorMultiply(int countItems, float[] vectorA, float[] vectorB, float[] resultVector)
        {
            fnMathCoreVMul_F32(countItems, vectorA, vectorB, resultVector);
        }

        /// <summary>
        /// Multiplies each element of the single precision vector by the scaling factor
        /// and stores the result into the vector.
        /// </summary>
        /// <param name="countItems">Number of elements in vector</param>
        /// <param name="vector">Input vector and output vector</param>
        /// <param name="scaleFactor">Multiplied value for each input vector element.</param>
        public void VectorMultiply(int countItems, float[] vector, float scaleFactor)
        {
            int[] n = new int[] { countItems };
            float[] sF = new float[] { scaleFactor };
            int[] incX = new int[] { 1 };

            fnMathCoreViMul_F32s(n, sF, vector, incX);
        }

        /// <summary>
        /// Adds each element of vectorA with each element of vectorB and store result to each corresponding elementt in resultVector.
        /// </summary>
        /// <param name="countItems">Number of items in vectors</param>
        /// <param name="vectorA">Input vector to be added each element with corresponding element in vectorB.</param>
        /// <param name="vectorB">Input vector to be added each element with corresponding element in vectorA.</param>
        /// <param name="resultVector">Output vector to be stored the result contents.</param>
        public void VectorAdd(int countItems, float[] vectorA, float[] vectorB, float[] resultVector)
        {
            fnMathCoreVAdd_F32(countItems, vectorA, vectorB, resultVector);
        }

        /// <summary>
        /// Adds number to each element of the vector.
        /// </summary>
        /// <param name="countItems">Number of elements in vector.</param>
        /// <param name="vector">Input vector and output vector.</param>
        /// <param name="number">Number value for each input vector element.</param>
        public void VectorAdd(int countItems, float[] vector, float number)
        {
            // A float zero check against a double literal still matches 0.0f exactly, so adding
            // zero is skipped as in the double overload.
            if (number == 0.0) { return; }

            for (int i = countItems - 1; i >= 0; i--)
            {
                vector[i] = vector[i] + number;
            }
        }
        /// <summary>
        /// Subtracts each element of vectorB from corresponding element in vectorA and stores the result to corresponding element in resultVector.
        /// </summary>
        /// <param name="countItems">Number of items in vectors.</param>
        /// <param name="vectorA">Input vector.</param>
        /// <param name="vectorB">Input vector that contains values to be subtracted from corresponding element in vectorA.</param>
        /// <param name="resultVector">Output vector to be stored the result contents.</param>
        public void VectorSubtract(int countItems, float[] vectorA, float[] vectorB, float[] resultVector)
        {
            fnMathCoreVSub_F32(countItems, vectorA, vectorB, resultVector);
        }

        /// <summary>
        /// Subtracts each element of vector with number and stores the results into the vector.
        /// </summary>
        /// <param name="countItems">Number of elements in vector.</param>
        /// <param name="vector">Input vector and output vector result of subtracting.</param>
        /// <param name="number">Number value for subtracting from each input vector element.</param>
        public void VectorSubtract(int countItems, float[] vector, float number)
        {
            this.VectorAdd(countItems, vector, -number);
        }

        /// <summary>
        /// Finds the index of the element with the minimum absolute value in vector.
        /// </summary>
        /// <param name="vector">Input vector</param>
        /// <param name="vectorLen">Length of vector</param>
        /// <returns>Index of the element with minimum absolute value.</returns>
        public int IndexOfVectorAbsMinimum(float[] vector, int vectorLen)
        {
            int[] Min_Value_n = new int[] { vectorLen };
            int[] biIndxBase = new int[] { 1 };

            int idx = fnMathCoreVidxAbsMin_F32(Min_Value_n, vector, biIndxBase);

            return idx;
        }

        public float VectorAbsMinimum(float[] vector, int vectorLen)
        {
            int idx = this.IndexOfVectorAbsMinimum(vector, vectorLen);
            return vector[idx];
        }

        /// <summary>
        /// Finds the index of the element with the maximum absolute value in vector.
        /// </summary>
        /// <param name="vector">Input vector</param>
        /// <param name="vectorLen">Length of vector</param>
        /// <returns>Index of the element with maximum absolute value.</returns>
        public int IndexOfVectorAbsMaximum(float[] vector, int vectorLen)
        {
            int[] Min_Value_n = new int[] { vectorLen };
            int[] biIndxBase = new int[] { 1 };

            int idx = fnMathCoreVidxAbsMax_F32(Min_Value_n, vector, biIndxBase);

            return idx;
        }

        public float VectorAbsMaximum(float[] vector, int vectorLen)
        {
            int idx = this.IndexOfVectorAbsMaximum(vector, vectorLen);
            return vector[idx];
        }

        /// <summary>
        /// Calculates the logarithm of the given base of each element of the single precision vector.
        /// Then, stores the results in result vector.
        /// </summary>
        /// <param name="countItems">Number od items in input vector and in result.</param>
        /// <param name="vector">Input vector to be calculated the log for each elements of the vector.</param>
        /// <param name="logBase">Base of the logarithm.</param>
        /// <returns>The conclusion of calculation.</returns>
        public float[] VectorLog(int countItems, float[] vector, float logBase)
        {
            float[] resultVec = new float[countItems];
            if (logBase == 10)
            {
                fnMathCoreVLog10_F32(countItems, vector, resultVec);
            }
            else if (logBase == Math.E)
            {
                fnMathCoreVLogE_F32(countItems, vector, resultVec);
            }
            else
            {
                fnMathCoreVLog10_F32(countItems, vector, resultVec);

                // The reciprocal is computed in double and then narrowed to float, so the scale
                // carries float rounding.
                this.VectorMultiply(countItems, resultVec, (float)(1.0 / Math.Log10(logBase)));
            }
            return resultVec;
        }

        public float[] VectorRound(int countItems, float[] vector)
        {
            float[] resultVec = new float[countItems];

            fnMathCoreVRound_F32(countItems, vector, resultVec);

            return resultVec;
        }

        public float[] VectorCeil(int countItems, float[] vector)
        {
            float[] resultVec = new float[countItems];

            fnMathCoreVCeil_F32(countItems, vector, resultVec);

            return resultVec;
        }

        public float[] VectorFloor(int countItems, float[] vector)
        {
            float[] resultVec = new float[countItems];

            fnMathCoreVFloor_F32(countItems, vector, resultVec);

            return resultVec;
        }
        
        public float[] VectorAbs(int countItems, float[] vector)
        {
            float[] resultVec = new float[countItems];

            fnMathCoreVAbs_F32(countItems, vector, resultVec);

            return resultVec;
        }

        /// <summary>
        /// Calculates the forward FFT of a real double precision vector. The result is in packed format.
        /// </summary>
        /// <param name="vector">Input vector.</param>
        /// <param name="fftData">Output vector of the same length as input.</param>
        /// <returns>Status of the calculation.</returns>
        public FFTStatus FFTCalculateForward(double[] vector, out double[] fftData)
        {
            // Each transform builds, commits and frees its own descriptor, so there is no
            // descriptor state shared between calls. An early return on an error skips
            // FreeDescriptor, and the native descriptor is not released on that path.
            IntPtr descriptor = System.IntPtr.Zero;
            int length = vector.Length;
            // The output array has exactly as many elements as the input; in packed format a real
            // transform of length N produces N reals, so no extra room is needed.
            fftData = new double[length];

            // The arguments are precision, domain, dimension count and length, in that order,
            // following the delegate's parameter list; one dimension means a single transform over
            // the whole vector.
            DFTI_STATUS status = (DFTI_STATUS)fnMathCoreFFT_CreateDescriptor(ref descriptor, (int)DFTI_CONFIG_VALUE.DFTI_DOUBLE, (int)DFTI_CONFIG_VALUE.DFTI_REAL, 1, length);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            // The not-in-place and packed-format settings must be applied before commit, since
            // commit fixes the configuration. The status codes of these two calls are not checked.
            fnMathCoreFFT_SetValue_Int(descriptor, (int)DFTI_CONFIG_PARAM.DFTI_PLACEMENT, (int)DFTI_CONFIG_VALUE.DFTI_NOT_INPLACE);
            fnMathCoreFFT_SetValue_Int(descriptor, (int)DFTI_CONFIG_PARAM.DFTI_PACKED_FORMAT, (int)DFTI_CONFIG_VALUE.DFTI_PACK_FORMAT);

            status = (DFTI_STATUS)fnMathCoreFFT_CommitDescriptor(descriptor);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            // With not-in-place placement the input array is left unchanged and the packed
            // spectrum is written to fftData.
            status = (DFTI_STATUS)fnMathCoreFFT_ComputeForward_F64(descriptor, vector, fftData);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            status = (DFTI_STATUS)fnMathCoreFFT_FreeDescriptor(ref descriptor);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            return FFTStatus.OK;
        }

        /// <summary>
        /// Calculates the forward FFT of a real single precision vector. The result is in packed format.
        /// </summary>
        /// <param name="vector">Input vector.</param>
        /// <param name="fftData">Output vector of the same length as input.</param>
        /// <returns>Status of the calculation.</returns>
        public FFTStatus FFTCalculateForward(float[] vector, out float[] fftData)
        {
            IntPtr descriptor = System.IntPtr.Zero;
            int length = vector.Length;
            fftData = new float[length];

            DFTI_STATUS status = (DFTI_STATUS)fnMathCoreFFT_CreateDescriptor(ref descriptor, (int)DFTI_CONFIG_VALUE.DFTI_SINGLE, (int)DFTI_CONFIG_VALUE.DFTI_REAL, 1, length);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            fnMathCoreFFT_SetValue_Int(descriptor, (int)DFTI_CONFIG_PARAM.DFTI_PLACEMENT, (int)DFTI_CONFIG_VALUE.DFTI_NOT_INPLACE);
            fnMathCoreFFT_SetValue_Int(descriptor, (int)DFTI_CONFIG_PARAM.DFTI_PACKED_FORMAT, (int)DFTI_CONFIG_VALUE.DFTI_PACK_FORMAT);

            status = (DFTI_STATUS)fnMathCoreFFT_CommitDescriptor(descriptor);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            status = (DFTI_STATUS)fnMathCoreFFT_ComputeForward_F32(descriptor, vector, fftData);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            status = (DFTI_STATUS)fnMathCoreFFT_FreeDescriptor(ref descriptor);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            return FFTStatus.OK;
        }

        /// <summary>
        /// Calculates the backward (inverse) FFT of packed double precision FFT data. The result is scaled by 1/length.
        /// </summary>
        /// <param name="fftData">Input FFT data in packed format.</param>
        /// <param name="vector">Output vector of the same length as input.</param>
        /// <returns>Status of the calculation.</returns>
        public FFTStatus FFTCalculateBackward(double[] fftData, out double[] vector)
        {
            IntPtr descriptor = System.IntPtr.Zero;
            int length = fftData.Length;
            vector = new double[length];

            DFTI_STATUS status = (DFTI_STATUS)fnMathCoreFFT_CreateDescriptor(ref descriptor, (int)DFTI_CONFIG_VALUE.DFTI_DOUBLE, (int)DFTI_CONFIG_VALUE.DFTI_REAL, 1, length);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            // Scaling is done afterwards in managed code rather than through the descriptor's
            // backward scale, so a forward and then backward pass returns the original values; for
            // length 4 every output is multiplied by 0.25.
            double scale = 1.0 / length;

            fnMathCoreFFT_SetValue_Int(descriptor, (int)DFTI_CONFIG_PARAM.DFTI_PLACEMENT, (int)DFTI_CONFIG_VALUE.DFTI_NOT_INPLACE);
            fnMathCoreFFT_SetValue_Int(descriptor, (int)DFTI_CONFIG_PARAM.DFTI_PACKED_FORMAT, (int)DFTI_CONFIG_VALUE.DFTI_PACK_FORMAT);

            status = (DFTI_STATUS)fnMathCoreFFT_CommitDescriptor(descriptor);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            status = (DFTI_STATUS)fnMathCoreFFT_ComputeBackward_F64(descriptor, fftData, vector);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            // The scale is applied before the descriptor is freed; if freeing fails, the caller
            // still gets a scaled vector but a non-OK status.
            this.VectorMultiply(length, vector, scale);

            status = (DFTI_STATUS)fnMathCoreFFT_FreeDescriptor(ref descriptor);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            return FFTStatus.OK;
        }

        /// <summary>
        /// Calculates the backward (inverse) FFT of packed single precision FFT data. The result is scaled by 1/length.
        /// </summary>
        /// <param name="fftData">Input FFT data in packed format.</param>
        /// <param name="vector">Output vector of the same length as input.</param>
        /// <returns>Status of the calculation.</returns>
        public FFTStatus FFTCalculateBackward(float[] fftData, out float[] vector)
        {
            IntPtr descriptor = System.IntPtr.Zero;
            int length = fftData.Length;
            vector = new float[length];

            DFTI_STATUS status = (DFTI_STATUS)fnMathCoreFFT_CreateDescriptor(ref descriptor, (int)DFTI_CONFIG_VALUE.DFTI_SINGLE, (int)DFTI_CONFIG_VALUE.DFTI_REAL, 1, length);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            fnMathCoreFFT_SetValue_Int(descriptor, (int)DFTI_CONFIG_PARAM.DFTI_PLACEMENT, (int)DFTI_CONFIG_VALUE.DFTI_NOT_INPLACE);
            fnMathCoreFFT_SetValue_Int(descriptor, (int)DFTI_CONFIG_PARAM.DFTI_PACKED_FORMAT, (int)DFTI_CONFIG_VALUE.DFTI_PACK_FORMAT);

            // A zero-length input makes the scale infinite, but descriptor creation with length 0
            // is expected to fail first and return before the scale is used.
            float scale = 1.0f / length;

            status = (DFTI_STATUS)fnMathCoreFFT_CommitDescriptor(descriptor);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            status = (DFTI_STATUS)fnMathCoreFFT_ComputeBackward_F32(descriptor, fftData, vector);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            this.VectorMultiply(length, vector, scale);

            status = (DFTI_STATUS)fnMathCoreFFT_FreeDescriptor(ref descriptor);
            if (status != DFTI_STATUS.DFTI_NO_ERROR) { return ToFFTStatus(status); }

            return FFTStatus.OK;
        }

        /// <summary>
        /// Maps the native status codes one-to-one onto the public enum; any code outside the known
        /// set becomes Unspecified instead of being cast through.
        /// </summary>
        private FFTStatus ToFFTStatus(DFTI_STATUS status)
        {
            switch (status)
            {
                case DFTI_STATUS.DFTI_NO_ERROR:
                    return FFTStatus.OK;
                case DFTI_STATUS.DFTI_MEMORY_ERROR:
                    return FFTStatus.MemoryError;
                case DFTI_STATUS.DFTI_INVALID_CONFIGURATION:
                    return FFTStatus.InvalidConfiguration;
                case DFTI_STATUS.DFTI_INCONSISTENT_CONFIGURATION:
                    return FFTStatus.InconsistentConfiguration;
                case DFTI_STATUS.DFTI_MULTITHREADED_ERROR:
                    return FFTStatus.MultiThreadedError;
                case DFTI_STATUS.DFTI_BAD_DESCRIPTOR:
                    return FFTStatus.BadDescriptor;
                case DFTI_STATUS.DFTI_UNIMPLEMENTED:
                    return FFTStatus.Unimplemented;
                case DFTI_STATUS.DFTI_INTERNAL_ERROR:
                    return FFTStatus.InternalError;
                case DFTI_STATUS.DFTI_NUMBER_OF_THREADS_ERROR:
                    return FFTStatus.NumberOfThreadsError;
                case DFTI_STATUS.DFTI_TOO_LONG:
                    return FFTStatus.TooLong;
                default:
                    return FFTStatus.Unspecified;
            }
        }

 
        //Enumerations
        public enum FFTStatus
        {
            OK = 0,
            MemoryError = 1,
            InvalidConfiguration = 2,
            InconsistentConfiguration = 3,
            MultiThreadedError = 4,
            BadDescriptor = 5,
            Unimplemented = 6,
            InternalError = 7,
            NumberOfThreadsError = 8,
            TooLong = 9,
            Unspecified = 10
        };

         //Delegates 
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVdiv_F64_Delegate(int n, [In]double[] Vector_A, [In]double[] Vector_B, [Out]double[] Vector_RESULT);

         //Delegates 
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVdiv_F32_Delegate(int n, [In]float[] Vector_A, [In]float[] Vector_B, [Out]float[] Vector_RESULT);

        /// <summary>
        /// Every argument of the scale routine, including the scalar factor, is passed by pointer
        /// through a one-element array, so the native side reads n, the factor and the stride from
        /// memory.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreViMul_F64s_Delegate(int[] Size_n, double[] Scale_F, double[] Vector_XX, int[] incX);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVMul_F64_Delegate(int n, [In]double[] Vector_A, [In]double[] Vector_B, [Out]double[] Vector_RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVMul_F32_Delegate(int n, [In]float[] Vector_A, [In]float[] Vector_B, [Out]float[] Vector_RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreViMul_F32s_Delegate(int[] Size_n, float[] Scale_F, float[] Vector_XX, int[] incX);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVAdd_F64_Delegate(int n, [In]double[] Vector_A, [In]double[] Vector_B, [Out]double[] Vector_RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVAdd_F32_Delegate(int n, [In]float[] Vector_A, [In]float[] Vector_B, [Out]float[] Vector_RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVSub_F64_Delegate(int n, [In]double[] Vector_A, [In]double[] Vector_B, [Out]double[] Vector_RESULT);
      
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVSub_F32_Delegate(int n, [In]float[] Vector_A, [In]float[] Vector_B, [Out]float[] Vector_RESULT);

        /// <summary>
        /// The index search takes its count and base by pointer as well, and returns the index
        /// directly as the function result.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreVidxAbsMin_F64_Delegate(int[] Size_n, [In]double[] Vector_XX, int[] biIndxBase);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreVidxAbsMax_F64_Delegate(int[] Size_n, [In]double[] Vector_XX, int[] biIndxBase);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreVidxAbsMin_F32_Delegate(int[] Size_n, [In]float[] Vector_XX, int[] biIndxBase);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreVidxAbsMax_F32_Delegate(int[] Size_n, [In]float[] Vector_XX, int[] biIndxBase);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVLog10_F64_Delegate(int n, [In]double[] y, [Out]double[] RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVLogE_F64_Delegate(int n, [In]double[] y, [Out]double[] RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVLog10_F32_Delegate(int n, [In]float[] y, [Out]float[] RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVLogE_F32_Delegate(int n, [In]float[] y, [Out]float[] RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVRound_F64_Delegate(int n, [In]double[] y, [Out]double[] RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVCeil_F64_Delegate(int n, [In]double[] y, [Out]double[] RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVFloor_F64_Delegate(int n, [In]double[] y, [Out]double[] RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVAbs_F64_Delegate(int n, [In]double[] y, [Out]double[] RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVRound_F32_Delegate(int n, [In]float[] y, [Out]float[] RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVCeil_F32_Delegate(int n, [In]float[] y, [Out]float[] RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVFloor_F32_Delegate(int n, [In]float[] y, [Out]float[] RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVAbs_F32_Delegate(int n, [In]float[] y, [Out]float[] RESULT);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVScale_F64_Delegate
        (
            int[] Size_n,
            double Scale_F,
            [In]double[] VectorToScale,
            int[] iIncrAndNY_1S, 
            double[] ResultScaledVector, 
            int[] iIncrAndNY_2S
        );

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void fnMathCoreVScale_F32_Delegate
        (
            int[] Size_n,
            float Scale_F,
            [In]float[] VectorToScale,
            int[] iIncrAndNY_1S,
            float[] ResultScaledVector,
            int[] iIncrAndNY_2S
        );

        //FFT enums
        enum DFTI_STATUS
        {
            DFTI_NO_ERROR = 0,
            DFTI_MEMORY_ERROR = 1,
            DFTI_INVALID_CONFIGURATION = 2,
            DFTI_INCONSISTENT_CONFIGURATION = 3,
            DFTI_MULTITHREADED_ERROR = 4,
            DFTI_BAD_DESCRIPTOR = 5,
            DFTI_UNIMPLEMENTED = 6,
            DFTI_INTERNAL_ERROR = 7,
            DFTI_NUMBER_OF_THREADS_ERROR = 8,
            DFTI_TOO_LONG = 9
        };

        /// <summary>
        /// Parameter keys passed to FFT_SetValue_Int and FFT_GetValue_Int; the numbers are read by
        /// the native side, so the gaps in the sequence must be kept as they are.
        /// </summary>
        enum DFTI_CONFIG_PARAM
        {
            DFTI_FORWARD_DOMAIN = 0,
            DFTI_DIMENSION = 1,
            DFTI_LENGTHS = 2,
            DFTI_PRECISION = 3,
            DFTI_FORWARD_SCALE = 4,
            DFTI_BACKWARD_SCALE = 5,
            DFTI_NUMBER_OF_TRANSFORMS = 7,
            DFTI_COMPLEX_STORAGE = 8,
            DFTI_REAL_STORAGE = 9,
            DFTI_CONJUGATE_EVEN_STORAGE = 10,
            DFTI_PLACEMENT = 11,
            DFTI_INPUT_STRIDES = 12,
            DFTI_OUTPUT_STRIDES = 13,
            DFTI_INPUT_DISTANCE = 14,
            DFTI_OUTPUT_DISTANCE = 15,
            DFTI_ORDERING = 18,
            DFTI_TRANSPOSE = 19,
            DFTI_DESCRIPTOR_NAME = 20,
            DFTI_PACKED_FORMAT = 21,
            DFTI_COMMIT_STATUS = 22,
            DFTI_VERSION = 23,
            DFTI_NUMBER_OF_USER_THREADS = 26
        };

        /// <summary>
        /// Configuration values passed to the native FFT routines; like the keys, these numbers are
        /// interpreted by the DLL and must not be renumbered.
        /// </summary>
        enum DFTI_CONFIG_VALUE
        {
            DFTI_COMMITTED = 30,
            DFTI_UNCOMMITTED = 31,
            DFTI_COMPLEX = 32,
            DFTI_REAL = 33,
            DFTI_SINGLE = 35,
            DFTI_DOUBLE = 36,
            DFTI_ASCENDING = 39,
            DFTI_DESCENDING = 40,
            DFTI_WORKSPACE_ON = 41,
            DFTI_WORKSPACE_OFF = 42,
            DFTI_INPLACE = 43,
            DFTI_NOT_INPLACE = 44,
            DFTI_WORKSPACE_EXTERNAL = 48,
            DFTI_AVOID = 49,
            DFTI_NO = 51,
            DFTI_BR_AND_NBR = 53,
            DFTI_CCS_FORMAT = 54,
            DFTI_PACK_FORMAT = 55,
            DFTI_INVERSE_TRANSPOSE = 56,
            DFTI_NO_TRANSPOSE = 57
        };

        //Delegates
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreFFT_CreateDescriptor_Delegate(ref System.IntPtr Desc, int Type, int nDims, int nLen0, int nLen1);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreFFT_SetValue_Int_Delegate(System.IntPtr Desc, int Key, int Value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreFFT_GetValue_Int_Delegate(System.IntPtr Desc, int Key, ref int Value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreFFT_CommitDescriptor_Delegate(System.IntPtr Desc);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreFFT_ComputeForward_F64_Delegate(System.IntPtr Desc, [In] double[] FFTReal, [Out] double[] re);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreFFT_ComputeForward_F32_Delegate(System.IntPtr Desc, [In] float[] FFTReal, [Out] float[] re);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreFFT_ComputeBackward_F64_Delegate(System.IntPtr Desc, [In] double[] packed_xc, [Out] double[] x);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreFFT_ComputeBackward_F32_Delegate(System.IntPtr Desc, [In] float[] packed_xc, [Out] float[] x);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int fnMathCoreFFT_FreeDescriptor_Delegate(ref System.IntPtr Desc);
    }
}
