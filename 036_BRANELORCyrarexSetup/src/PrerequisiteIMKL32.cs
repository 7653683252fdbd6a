/*
 * Describes the 32-bit math library prerequisite: where its MSI is stored and downloaded, a reboot
 * after install, and a check that asks for install only when its uninstall key is missing from the
 * 32-bit registry view.
 */
using System;
using InstallerUtilities;
using ObneRen.Installer.Setup;

namespace BRANELOR.Cyrarex.Setup
{
	public class PrerequisiteIMKL32 : IPrerequisiteDescriptor
	{
		public PrerequisiteTypes Type { get { return PrerequisiteTypes.IMKL32; } }
		public AfterInstallActions AfterInstallAction { get { return AfterInstallActions.Reboot; } }
		public string PackageDescription { get { return "Intel Math Library 32-bit"; } }
		public string PackageSubfolder { get { return @"Prerequisites\IMKL"; } }
		public string PackageName { get { return "w_fcompxe_redist_ia32_2011.7.258.msi"; } }
		public string PackageInstallationArgs { get { return string.Empty; } }
		/// <summary>
		/// The URL reuses PackageName, so renaming the MSI also changes its download path.
		/// </summary>
		public string PackageURL { get { return Util.URL_BASE + "IMKL/" + PackageName; } }

		public bool IsRequiredCallback(out bool isUpdate)
		{
			isUpdate = false;

			// Finding the key alone counts as installed, so no version is read and isUpdate is
			// never set to true.
			if (RegistryUtil.RegKeyExists(Platforms.PLATFORM_x86, RegistryRootKeys.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{BC2647FD-6871-468D-9A79-A95165F87B66}"))
				return false;

			return true;
		}
	}
}
