using System;
using InstallerUtilities;
using ObneRen.Installer.Setup;

namespace BRANELOR.Cyrarex.Setup
{
	/// <summary>
	/// Describes the 64-bit runtime package; a reboot is requested after it installs.
	/// </summary>
	public class PrerequisiteIMKL64 : IPrerequisiteDescriptor
	{
		public PrerequisiteTypes Type { get { return PrerequisiteTypes.IMKL64; } }
		public AfterInstallActions AfterInstallAction { get { return AfterInstallActions.Reboot; } }
		public string PackageDescription { get { return "Intel Math Library 64-bit"; } }
		public string PackageSubfolder { get { return @"Prerequisites\IMKL"; } }
		public string PackageName { get { return "w_fcompxe_redist_intel64_2011.7.258.msi"; } }
		public string PackageInstallationArgs { get { return string.Empty; } }
		public string PackageURL { get { return Util.URL_BASE + "IMKL/" + PackageName; } }

		public bool IsRequiredCallback(out bool isUpdate)
		{
			// Always false, as no upgrade path is checked.
			isUpdate = false;

			// The uninstall key is looked up in the 64-bit registry view, and its presence alone
			// counts as installed, so no version is compared.
			if (RegistryUtil.RegKeyExists(Platforms.PLATFORM_x64, RegistryRootKeys.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{193B4058-01D9-4174-BA79-6A87F3A4C134}"))
				return false;

			return true;
		}
	}
}
