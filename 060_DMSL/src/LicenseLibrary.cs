using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using DMSHelper;

namespace DMSL
{
    /// <summary>
    /// Reads a licence file and keeps the licences whose signatures check out (through
    /// DMSHelper.LicenseValidator) and that cover the given release date. The public keys are read
    /// from PublicInstanceKey.pem and PublicLicenseKey.pem beside this assembly; without them no
    /// licence validates.
    /// </summary>
    public class LicenseLibrary
    {
        public const string PUBLIC_INSTANCE_KEY_FILENAME = "PublicInstanceKey.pem";
        public const string PUBLIC_LICENSE_KEY_FILENAME = "PublicLicenseKey.pem";

        public enum Statuses
        {
            OK,
            HardwareCodeError,
            FileNotFound,
            InvalidFile,
            NoValidLicense
        }

        public class LicenseProperties
        {
            public string LicenseId { get; set; }
            public string LicenseName { get; set; }
            public string Module { get; set; }
            public string HardwareCode { get; set; }
            public DateTime StartDateTime { get; set; }
            public DateTime ExpirationDateTime { get; set; }
            public DateTime MaintenanceDateTime { get; set; }
            public int NumberOfLicenses { get; set; }
        }

        public class LicenseFile
        {
            public List<LicenseProperties> Licenses { get; } = new List<LicenseProperties>();
        }

        private readonly string licenseId;
        private readonly string hardwareCode;
        private readonly string licenseFilePath;

        /// <summary>
        /// Null until ParseAndValidateLicenseFile has read the file.
        /// </summary>
        public LicenseFile ValidatedLicenseFile { get; private set; }

        /// <param name="licenseId">Only licences with this ID are kept; empty keeps all.</param>
        /// <param name="hardwareCode">Code of this machine (see GenerateHardwareCode).</param>
        /// <param name="licenseFilePath">The licence file (JSON).</param>
        public LicenseLibrary(string licenseId, string hardwareCode, string licenseFilePath)
        {
            this.licenseId = licenseId ?? "";
            this.hardwareCode = hardwareCode ?? "";
            this.licenseFilePath = licenseFilePath;
        }

        /// <summary>
        /// The code that ties a licence to this machine: an MD5 of the machine name and the
        /// address of its first network adapter.
        /// </summary>
        public static bool GenerateHardwareCode(ref string hardwareCode, ref Statuses status)
        {
            try
            {
                var mac = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .Where(a => !string.IsNullOrEmpty(a))
                    .OrderBy(a => a)
                    .FirstOrDefault() ?? "";
                hardwareCode = MD5Handler.GetMD5Hash(Environment.MachineName + mac);
                status = Statuses.OK;
                return true;
            }
            catch (Exception)
            {
                hardwareCode = "";
                status = Statuses.HardwareCodeError;
                return false;
            }
        }

        /// <summary>
        /// True when at least one licence is valid for the release date (started, not expired,
        /// maintenance not before the release). With onlyThisHardware, licences for other
        /// hardware codes are left out as well.
        /// </summary>
        public bool ParseAndValidateLicenseFile(DateTime releaseDate, ref Statuses status, bool onlyThisHardware)
        {
            ValidatedLicenseFile = null;
            if (!File.Exists(licenseFilePath))
            {
                status = Statuses.FileNotFound;
                return false;
            }

            List<LicenseProperties> licenses;
            try
            {
                var folder = Path.GetDirectoryName(typeof(LicenseLibrary).Assembly.Location) ?? "";
                var validator = new LicenseValidator(KeyPath(folder, PUBLIC_INSTANCE_KEY_FILENAME), KeyPath(folder, PUBLIC_LICENSE_KEY_FILENAME), licenseId);
                licenses = validator.ValidateLicenseCodesFromFile(licenseFilePath)
                    .Select(l => new LicenseProperties
                    {
                        LicenseId = l.LicenseId,
                        LicenseName = l.LicenseName,
                        Module = l.DmsModule,
                        HardwareCode = l.HardwareCode,
                        StartDateTime = l.StartDateTime,
                        ExpirationDateTime = l.ExpirationDateTime,
                        MaintenanceDateTime = l.MaintenanceDateTime,
                        NumberOfLicenses = l.NumberOfLicenses
                    }).ToList();
            }
            catch (Exception)
            {
                status = Statuses.InvalidFile;
                return false;
            }

            var now = DateTime.Now;
            ValidatedLicenseFile = new LicenseFile();
            foreach (var license in licenses)
            {
                if (license.StartDateTime > now || license.ExpirationDateTime < now || license.MaintenanceDateTime < releaseDate)
                    continue;
                if (onlyThisHardware && license.HardwareCode != hardwareCode)
                    continue;
                ValidatedLicenseFile.Licenses.Add(license);
            }

            status = ValidatedLicenseFile.Licenses.Count > 0 ? Statuses.OK : Statuses.NoValidLicense;
            return status == Statuses.OK;
        }

        private static string KeyPath(string folder, string filename)
        {
            var path = Path.Combine(folder, filename);
            return File.Exists(path) ? path : "";
        }
    }
}
