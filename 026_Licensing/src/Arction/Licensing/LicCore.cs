using System;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace Arction.Licensing
{
	/// <summary>
	/// Passed to the native library to pick which registry view to read or write. The order must
	/// match the native values: Registry32 is 0 and Registry64 is 1.
	/// </summary>
	enum EnumRegistryBitsFlag
	{
		Registry32,
		Registry64	
	}

	sealed class LicCore : IDisposable
	{
		#region DLL-imports

		[DllImport("kernel32.dll")]
		internal static extern IntPtr LoadLibrary(string librayName);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		internal static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern int FreeLibrary(IntPtr hModule);

		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern bool IsWow64Process(IntPtr hProcess, ref bool bIs64bits);

		[DllImport("kernel32.dll")]
		public static extern uint GetSystemWow64Directory([In, Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] uint size);
		#endregion

		#region Enumerations

		/// <summary>
		/// These values are the native return codes, so their order and VFY_OK = 0 must stay in
		/// step with the native library.
		/// </summary>
		internal enum EnumLicCoreVerifyResult
		{
			VFY_OK = 0,
			VFY_InvalidKeyCode,
			VFY_TrialOK,
			VFY_FailNoKey,
			VFY_FailTrialExpired,
			/// <summary>
			/// The comment on this member holds only for unsigned keys, as the member names
			/// suggest.
			/// </summary>
			VFY_FailAssemblySignatureTimeStampTooNew, // no signature - license is too old and the component edition is too new (use old version)
			VFY_FailAssembyVersionTooNew, // no signature - license is too old and the version of the assembly is too new
			VFY_FailTrialInternalError
		}

		/// <summary>
		/// These mirror the native enumeration codes. OK must stay 0, and the order must not
		/// change.
		/// </summary>
		internal enum EnumRegistryLicensesEnumResult
		{
			REG_LIC_ENUM_OK = 0,
			REG_LIC_ENUM_NoMoreItems,
			REG_LIC_ENUM_Fail
		}
		#endregion

		#region DLL-function delegate declarations

		// Verify
		private delegate LicCore.EnumLicCoreVerifyResult DelegateVerify(
			[MarshalAs(UnmanagedType.LPStr)] String keyCode, // license key code
			ushort assemblyDateYear, // signature from the assembly
			ushort assemblyDateMonth, // signature from the assembly
			ushort assemblyDateDay, // signature from the assembly
			ushort assemblyVersionMulBy10, // assembly version matching the license version  (00.00.0; java ends in zeros hence the multiply with 10
			ushort currentDateYear, // current year (from OS)
			ushort currentDateMonth, // current month (from OS)
			ushort currentDateDay, // current day (from OS)
			bool encryptedKey,
			String guidForNewTrialEntry); // Guid for new trial entry

		// GetLicenseInfo
		private delegate LicCore.EnumLicCoreVerifyResult DelegateGetLicenseInfo(
			[MarshalAs(UnmanagedType.LPStr)] String keyCode, // license key specified in API call
			bool encryptedKey,
			ref LicCore.LicenseInfoCore licenseInfoCore); // license key specified in API call

		// EncryptKeyCode
		private delegate bool DelegateEncryptKeyCode(
			[MarshalAs(UnmanagedType.LPStr)] String keyCode,
			[Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 2)] char[] encryptedKeyCode, // native api returns utf8 encoded (singed) values - also with LPStr the marshaller does not return full strings.
			Int32 targetBufferSize);

		// RegistryLicensesEnum
		private delegate LicCore.EnumRegistryLicensesEnumResult DelegateEnumRegistryLicenses(
			Int32 index,
			[Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 2)] char[] keyCode, // native api returns utf8 encoded (singed) values - also with LPStr the marshaller does not return full strings.
			Int32 targetBufferSize,
			EnumRegistryBitsFlag bitnessFlags);


		/// <summary>
		/// Called once per registry view. The bitness flag selects the view.
		/// </summary>
		private delegate bool DelegateAddLicenseToRegistry(
			[MarshalAs(UnmanagedType.LPStr)] String valueName, // valuename = type name?
			[MarshalAs(UnmanagedType.LPStr)] String keyCode, // license key code
			EnumRegistryBitsFlag bitnessFlags);

		#endregion

		#region Structures

		// Verify License response
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		internal struct LicenseInfoCore
		{
			/// <summary>
			/// With Sequential and Pack=1 this struct must match the native layout byte for byte.
			/// The field order and every SizeConst are part of that contract.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = ciCUSTOMER_NAME_MAX_LEN)] // returned key code may need this big length
			internal char[] aCustomerName;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = ciLICENSEPACKNAME_NAME_MAX_LEN)] // returned key code may need this big length
			internal char[] aLicensePackName;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = ciPRODUCT_NAME_MAX_LEN)] // returned key code may need this big length
			internal char[] aProductName;

			/// <summary>
			/// The version is scaled by 10, in the same form as the assemblyVersionMulBy10 argument
			/// of Verify.
			/// </summary>
			[MarshalAs(UnmanagedType.U2)]
			internal UInt16 usLastValidVersionMulBy10;

			[MarshalAs(UnmanagedType.U2)]
			internal UInt16 usUpdateableTillYear;

			[MarshalAs(UnmanagedType.U2)]
			internal UInt16 usUpdateableTillMonth;

			[MarshalAs(UnmanagedType.U2)]
			internal UInt16 usUpdateableTillDay;

			/// <summary>
			/// Marshalled as a single byte. The default Boolean marshalling is 4 bytes and would
			/// shift the layout.
			/// </summary>
			[MarshalAs(UnmanagedType.I1)]
			internal Boolean bIsTrial;
		}

		// Nice versions
		internal struct LicenseInfo
		{
			internal string strCustomerName;
			internal string strLicensePackName;
			internal string strProductName;
			internal UInt16 usLastValidVersionMulBy10;
			internal UInt16 usUpdateableTillYear;
			internal UInt16 usUpdateableTillMonth;
			internal UInt16 usUpdateableTillDay;
			internal Boolean bIsTrial;
		}

		#endregion Structures





		#region Constants
		/// <summary>
		/// Key buffer for registry enumeration. The worst case of 197 characters still leaves room
		/// for the terminating zero.
		/// </summary>
		private const int ciKEY_CODE_MAX_LEN = 200; // max memory size calculated: 40 + 72 + 72 + 4 + 4 + 4 + 1 -> 197
		/// <summary>
		/// Encrypted keys get twice the key space, so converted non-ASCII output still fits.
		/// </summary>
		private const int ciENCRYPTED_KC_MAX_LEN = 400; // 200 x 2 = 400 (non-ascii to utf16 conversion needs double the buffer size)
		private const int ciCUSTOMER_NAME_MAX_LEN = 200;
		private const int ciLICENSEPACKNAME_NAME_MAX_LEN = 200;
		private const int ciPRODUCT_NAME_MAX_LEN = 200;
		#endregion Constants

		#region Members
		/// <summary>
		/// Zero means no library is loaded. UnloadCore relies on this to avoid a second
		/// FreeLibrary.
		/// </summary>
		private IntPtr m_hCore = IntPtr.Zero;

		// Function pointers
		private IntPtr m_pFuncVerify = IntPtr.Zero;
		private IntPtr m_pFuncGetLicenseInfo = IntPtr.Zero;
		private IntPtr m_pFuncRegistryLicensesEnum = IntPtr.Zero;
		private IntPtr m_pFuncAddLicenseToRegistry = IntPtr.Zero;
		private IntPtr m_pFuncEncryptKC = IntPtr.Zero;

		// Function delegates
		private DelegateVerify m_Verify;
		private DelegateGetLicenseInfo m_GetLicenseInfo;
		private DelegateEnumRegistryLicenses m_RegistryLicensesEnum;
		private DelegateAddLicenseToRegistry m_AddLicenseToRegistry;
		private DelegateEncryptKeyCode m_EncryptKC;

		// Currently extracted/used core
		private string m_strExtractedCore = "";
		#endregion Members


		// Main constructor
		public LicCore()
		{
			// The DLL must first exist as a file, because LoadLibrary only loads from disk.
			if (!ExtractCore(out m_strExtractedCore))
				throw new Exception("License core initialization failed.");

			// Load library
			m_hCore = LoadLibrary(m_strExtractedCore);
			// If loading fails, the extracted file is still on disk. UnloadCore removes it before
			// the exception.
			if (m_hCore == System.IntPtr.Zero)
			{
				// Already dispose the class since the constructor will never complete successfully and hence the Dispose() would never be called otherwise.
				UnloadCore();
				throw new Exception("License core initialization failed.");
			}


			// Import functions
			if (!ImportFunctions())
			{
				// Already dispose the class since the constructor will never complete successfully and hence the Dispose() would never be called otherwise.
				UnloadCore();
				// A missing export also unloads the DLL and deletes the file, so nothing leaks
				// from a constructor that never completes.
				throw new Exception("License core initialization failed.");
			}
		}




		// IDisposable interface
		#region IDisposable
		public void Dispose()
		{
			// Dispose and the finalizer can both run. UnloadCore is written so a second call does
			// nothing harmful.
			UnloadCore();
		}

		/// <summary>
		/// Unloading comes first, because Windows keeps a loaded DLL file locked. File.Delete does
		/// not throw when the file is already gone.
		/// </summary>
		private void UnloadCore()
		{
			// Unload core DLL and delete the  extracted file
			if (m_hCore != System.IntPtr.Zero)
			{
				FreeLibrary(m_hCore);
				m_hCore = System.IntPtr.Zero;
			}
			// An empty path means extraction never produced a file, so there is nothing to delete.
			if (m_strExtractedCore != null && m_strExtractedCore.Length > 0) File.Delete(m_strExtractedCore);

			// Clear delegates
			m_Verify = null;
			m_pFuncVerify = System.IntPtr.Zero;

			m_EncryptKC = null;
			m_pFuncEncryptKC = System.IntPtr.Zero;

			m_GetLicenseInfo = null;
			m_pFuncGetLicenseInfo = System.IntPtr.Zero;

			m_AddLicenseToRegistry = null;
			m_pFuncAddLicenseToRegistry = System.IntPtr.Zero;

			m_RegistryLicensesEnum = null;
			m_pFuncRegistryLicensesEnum = System.IntPtr.Zero;
		}

		/// <summary>
		/// This is a fallback for callers that never dispose. It releases the native handle and the
		/// temp file.
		/// </summary>
		~LicCore()
		{
			UnloadCore();
		}
		#endregion IDisposable

		



		// Helpers
		#region Helpers
		/// <summary>
		/// Core DLL is basically located inside Resources of the same assembly.
		/// For CPU specific optimization, 32bit and 64bit DLL is created and placed inside resources. This code copies the right
		/// DLL (according to bitness of OS) into temp folder. LoadLibary() function needs a file to load it is not possible to
		/// load it from memory.
		/// </summary>
		private bool ExtractCore(out string extractedDLL)
		{
			  extractedDLL = "";

			  bool bIs64bits = false;
			  IntPtr procHandle = System.Diagnostics.Process.GetCurrentProcess().Handle;
			  bool bIsWow64 = false;
			  // If the WOW64 query fails, extraction is aborted and the constructor throws.
			  if (!IsWow64Process(procHandle, ref bIs64bits)) return false;


			  if (bIs64bits)
				  bIsWow64 = false;
			  else
			  {
				  StringBuilder sb = new StringBuilder(256);

				  uint rc = GetSystemWow64Directory(sb, (uint)sb.Length);
				  if (rc == 0)
					  bIsWow64 = false;
				  else
					  bIsWow64 = true;
			  }

			

			  // Manifest resource names follow the pattern default namespace + folder + file name,
			  // which is why the prefix appears twice.
			  Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly(); // Since resource are native - not .NET, assembly resolution must be done manually.
			  const string resourcePrefix = "Arction.Licensing";
			  string resourceName = resourcePrefix + "." + resourcePrefix + "." + "Core32.dll";
			  if (bIsWow64) resourceName = resourcePrefix + "." + resourcePrefix + "." + "Core64.dll"; // Correct library for underlying OS


			  // A new GUID per instance gives every process and instance its own DLL copy. One
			  // copy can then be deleted while another is still loaded.
			  string fileName = Path.GetTempPath() + "Arction.Licensing.Core." + Guid.NewGuid().ToString() + ".dll";

			  // If the resource is missing, the stream is null. The first Read then throws inside
			  // the try, and the method returns false.
			  using (Stream input = assembly.GetManifestResourceStream(resourceName))
			  {
				  try
				  {
					  using (Stream output = File.Create(fileName))
					  {
						  int iReadBytes;
						  // The copy loop reads in 200000-byte chunks until Read returns 0.
						  const int ciBufLen = 200000;
						  byte[] buffer = new byte[ciBufLen];
						  while ((iReadBytes = input.Read(buffer, 0, ciBufLen)) > 0)
						  {
							  output.Write(buffer, 0, iReadBytes);
						  }
					  }
					  // The path is set only after the whole file is written. A partial copy
					  // leaves the path empty.
					  extractedDLL = fileName;
				  }
				  catch
				  {
					  extractedDLL = "";
					  return false;
				  }
			  }
			  return true;
		}


		/// <summary>
		/// All five exports are required. The first missing one makes the whole import fail.
		/// </summary>
		private bool ImportFunctions()
		{
			// Verify()
			m_pFuncVerify = GetProcAddress(m_hCore, "Verify");
			if (m_pFuncVerify == System.IntPtr.Zero) return false;
			m_Verify = (DelegateVerify)Marshal.GetDelegateForFunctionPointer(m_pFuncVerify, typeof(DelegateVerify));
			if (m_Verify == null) return false;

			// EncryptKeyCode()
			m_pFuncEncryptKC = GetProcAddress(m_hCore, "EncryptKeyCode");
			if (m_pFuncEncryptKC == System.IntPtr.Zero) return false;
			m_EncryptKC = (DelegateEncryptKeyCode) Marshal.GetDelegateForFunctionPointer(m_pFuncEncryptKC, typeof(DelegateEncryptKeyCode));
			if (m_EncryptKC == null) return false;

			// GetLicenseInfo()
			m_pFuncGetLicenseInfo = GetProcAddress(m_hCore, "GetLicenseInfo");
			if (m_pFuncGetLicenseInfo == System.IntPtr.Zero) return false;
			m_GetLicenseInfo = (DelegateGetLicenseInfo)Marshal.GetDelegateForFunctionPointer(m_pFuncGetLicenseInfo, typeof(DelegateGetLicenseInfo));
			if (m_GetLicenseInfo == null) return false;

			// RegistryLicensesEnum()
			m_pFuncRegistryLicensesEnum = GetProcAddress(m_hCore, "RegistryLicensesEnum");
			if (m_pFuncRegistryLicensesEnum == System.IntPtr.Zero) return false;
			m_RegistryLicensesEnum = (DelegateEnumRegistryLicenses)Marshal.GetDelegateForFunctionPointer(m_pFuncRegistryLicensesEnum, typeof(DelegateEnumRegistryLicenses));
			if (m_RegistryLicensesEnum == null) return false;

			// AddLicenseToRegistry()
			m_pFuncAddLicenseToRegistry = GetProcAddress(m_hCore, "AddLicenseToRegistry");
			if (m_pFuncAddLicenseToRegistry == System.IntPtr.Zero) return false;
			m_AddLicenseToRegistry = (DelegateAddLicenseToRegistry)Marshal.GetDelegateForFunctionPointer(m_pFuncAddLicenseToRegistry, typeof(DelegateAddLicenseToRegistry));
			if (m_AddLicenseToRegistry == null) return false;

			// All imports OK
			return true;
		}

		#endregion Helpers




		// Public interface wrappers
		#region Public_wrappers

		internal EnumLicCoreVerifyResult VerifyLicense(String keyCode, ushort assemblyDateYear, ushort assemblyDateMonth, ushort assemblyDateDay, ushort assemblyVersionMulBy10, bool encryptedKey)
		{
			// The current date comes from the local clock. Each call also sends a new GUID in case
			// the native side creates a trial entry.
			DateTime dateTimeNow = DateTime.Now;
			return m_Verify(keyCode, assemblyDateYear, assemblyDateMonth, assemblyDateDay, assemblyVersionMulBy10, (UInt16)dateTimeNow.Year, (UInt16)dateTimeNow.Month, (UInt16)dateTimeNow.Day, encryptedKey, Guid.NewGuid().ToString());
		}

		internal EnumLicCoreVerifyResult GetLicenseInfo(string keyCode, bool encryptedKey, ref LicCore.LicenseInfo licenseInfo)
		{
			LicCore.LicenseInfoCore licenseInfoCore = new LicCore.LicenseInfoCore();
			LicCore.EnumLicCoreVerifyResult result = m_GetLicenseInfo(keyCode, encryptedKey, ref licenseInfoCore);
			// The struct is copied only on VFY_OK. On any other result the caller's licenseInfo is
			// left as it was passed in.
			if(result == LicCore.EnumLicCoreVerifyResult.VFY_OK)
			{
				// The fixed-size native buffers are zero-padded. Trim('\0') removes the padding
				// from both ends.
				licenseInfo.strCustomerName = new string(licenseInfoCore.aCustomerName).Trim('\0');
				licenseInfo.strLicensePackName = new string(licenseInfoCore.aLicensePackName).Trim('\0');
				licenseInfo.strProductName = new string(licenseInfoCore.aProductName).Trim('\0');
				licenseInfo.usLastValidVersionMulBy10 = licenseInfoCore.usLastValidVersionMulBy10;
				licenseInfo.usUpdateableTillDay = licenseInfoCore.usUpdateableTillDay;
				licenseInfo.usUpdateableTillMonth = licenseInfoCore.usUpdateableTillMonth;
				licenseInfo.usUpdateableTillYear = licenseInfoCore.usUpdateableTillYear;
				licenseInfo.bIsTrial = licenseInfoCore.bIsTrial;
			}
			return result;
		}

		internal List<String> GetLicenseListFromRegistry()
		{
			List<String> list = new List<string>();

			// Enum every entry of both registry views
			for (int i = 0; i < 2; i++)
			{
				EnumRegistryBitsFlag bits;
				if (i == 0) bits = EnumRegistryBitsFlag.Registry32; else bits = EnumRegistryBitsFlag.Registry64;

				// A single buffer is reused for every entry of one view.
				char[] szKeyCode = new char[ciKEY_CODE_MAX_LEN];
				EnumRegistryLicensesEnumResult result;
				int iIndex = 0;
				while (true)
				{
					result = m_RegistryLicensesEnum(iIndex, szKeyCode, ciKEY_CODE_MAX_LEN, bits);
					// A failure ends only the current view. The next view is still enumerated.
					if (result == EnumRegistryLicensesEnumResult.REG_LIC_ENUM_Fail)
					{
						System.Windows.Forms.MessageBox.Show("Registry enumeration fail. \nDisable User Access Control (UAC) from Windows to prevent this error.");
						break;
					}
					if (result == EnumRegistryLicensesEnumResult.REG_LIC_ENUM_NoMoreItems) break;
					if (result == EnumRegistryLicensesEnumResult.REG_LIC_ENUM_OK)
					{
						string strKeyCode = new string(szKeyCode).Trim('\0');
						// Keys that appear in both views, or twice, are added only once. The first
						// position wins.
						if (list.IndexOf(strKeyCode) < 0) list.Add(strKeyCode);
						// The index advances only on OK. Any other result leaves the loop.
						iIndex++; // enum next entry
					}
				}
			}
			return list;
		}


		internal Boolean AddLicenseToRegistry(string valueName, string keyCode)
		{
			// Write to both registry views
			bool bAdded32 = m_AddLicenseToRegistry(valueName, keyCode, EnumRegistryBitsFlag.Registry32);
			bool bAdded64 = m_AddLicenseToRegistry(valueName, keyCode, EnumRegistryBitsFlag.Registry64);

			// Succeeded if either view was written
			return bAdded32 || bAdded64;
		}


		internal Boolean EncryptKeyCode(String keyCode, out string encryptedKeyCode)
		{
			// This buffer is larger than the key buffer, at ciENCRYPTED_KC_MAX_LEN characters.
			char[] ekc = new char[ciENCRYPTED_KC_MAX_LEN]; // need extra space in managed code
			bool bRes = m_EncryptKC(keyCode, ekc, ciENCRYPTED_KC_MAX_LEN);
			// On failure the output is an empty string, never null.
			if (bRes) encryptedKeyCode = new string(ekc).Trim('\0'); else encryptedKeyCode = "";
			return bRes;
		}


		/// <summary>
		/// Turns a verify result into a message for exceptions and lists. Unknown values get a
		/// generic text.
		/// </summary>
		internal static string LicCoreVerifyResultToString(EnumLicCoreVerifyResult result)
		{
			switch(result)
			{
				case EnumLicCoreVerifyResult.VFY_FailNoKey:
					return "No key available";
				case EnumLicCoreVerifyResult.VFY_OK:
					return "License OK";
				case EnumLicCoreVerifyResult.VFY_FailTrialExpired:
					return "Trial period has expired";
				case EnumLicCoreVerifyResult.VFY_TrialOK:
					return "Trial period OK";
				case EnumLicCoreVerifyResult.VFY_FailAssemblySignatureTimeStampTooNew:
					return "License is too old for the component version";
				case EnumLicCoreVerifyResult.VFY_InvalidKeyCode:
					return "Invalid license key";
				case EnumLicCoreVerifyResult.VFY_FailAssembyVersionTooNew:
					return "Too new version is the license. The license is outdated.";
				case EnumLicCoreVerifyResult.VFY_FailTrialInternalError:
					return "Internal error with Trial license handling";
				default:
					return "Unknown result type";
			}
		}
		#endregion Public_wrappers
	}
}
