/*
 * Checks signed license files. License codes are read from JSON, and each group's instance key is
 * verified as an RSA signature over its license id using the instance public key. Each module
 * entry is then verified as an RSA signature over a concatenated key phrase using the license
 * public key. Both public keys are read once in the constructor and kept as text, so the
 * validation methods rely on the constructor having been given readable paths. The optional
 * LicenseID and ModuleName filters, also set there, narrow which codes and modules are checked,
 * and entries that pass are gathered into a ValidatedLicenseList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Diagnostics;
using EngInIT.RSAHelper;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace DMSHelper
{
    public class LicenseValidator
    {
        public string PublicInstanceKeyLocationAndName { get; set; }
        /// <summary>
        /// Text of the instance public key file, passed to RSAValidator in ValidateInstanceKey; it
        /// stays null when the path given was blank or whitespace.
        /// </summary>
        public string PublicInstanceKeyContent { get; set; }

        public string PublicLicenseKeyLocationAndName { get; set; }
        /// <summary>
        /// Text of the license public key file, passed to RSAValidator in ValidateLicenseKey; it
        /// stays null when the path given was blank or whitespace.
        /// </summary>
        public string PublicLicenseKeyContent { get; set; }

        /// <summary>
        /// An empty string means no filter; any other value limits ValidateLicenseCodesFromContent
        /// to codes whose license_id equals it exactly.
        /// </summary>
        public string LicenseID { get; set; }
        /// <summary>
        /// An empty string means every dms_module is checked; any other value keeps only entries
        /// whose dms_module equals it exactly.
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// Both key files are read eagerly, so a missing or unreadable file throws here rather than
        /// during validation.
        /// </summary>
        public LicenseValidator(string publicInstanceKeyLocationAndName, string publicLicenseKeyLocationAndName, string licenseId="", string moduleName="")
        {
            PublicInstanceKeyLocationAndName = publicInstanceKeyLocationAndName;

            if (!String.IsNullOrWhiteSpace(PublicInstanceKeyLocationAndName))
                PublicInstanceKeyContent = File.ReadAllText(PublicInstanceKeyLocationAndName);

            PublicLicenseKeyLocationAndName = publicLicenseKeyLocationAndName;

            if (!String.IsNullOrWhiteSpace(PublicLicenseKeyLocationAndName))
                PublicLicenseKeyContent = File.ReadAllText(PublicLicenseKeyLocationAndName);

            LicenseID = licenseId;
            ModuleName = moduleName;
        }

        public ClientDetails GetClientDetails(string licenseFileLocationAndName)
        {
            ClientDetails cd = new ClientDetails();
            string inputLicenseFileContent = File.ReadAllText(licenseFileLocationAndName);

            // Empty file content, or JSON with no client property, returns a ClientDetails with no
            // fields set.
            if (inputLicenseFileContent.Count() != 0)
            {
                var joLicenseFileContent = JObject.Parse(inputLicenseFileContent);
                var joClient = joLicenseFileContent["client"];
                if (joClient != null)
                {
                    // username and email are stored Base64-encoded and are decoded here, while
                    // company_name is taken as plain text; if any of the three properties is
                    // absent, the indexer returns null and ToString throws.
                    cd.Username = DeHash(joClient["username"].ToString());
                    cd.EMail = DeHash(joClient["email"].ToString());
                    cd.CompanyName = joClient["company_name"].ToString();
                }
            }
            return cd;
        }

        /// <summary>
        /// Decodes Base64 into UTF-8 text and throws FormatException on invalid Base64; Hash below
        /// is its inverse, so DeHash(Hash(s)) returns s.
        /// </summary>
        public static string DeHash(string input)
        {
            return (Encoding.UTF8.GetString(Convert.FromBase64String(input)));
        }
        public static string Hash(string input)
        {
            return (Convert.ToBase64String(Encoding.UTF8.GetBytes(input)));
        }


        public class ValidatedLicenseList : List<ValidatedLicense>
        {
        }

        public class ValidatedLicense
        {
            public string LicenseId { get; set; }
            public string LicenseName { get; set; }
            public string DmsModule { get; set; }
            public string HardwareCode { get; set; }
            public DateTime ExpirationDateTime { get; set; }
            public DateTime StartDateTime { get; set; }
            public DateTime ValidityDateTime { get; set; }
            public DateTime MaintenanceDateTime { get; set; }
            public Int32 NumberOfLicenses { get; set; }
        }

        public ValidatedLicenseList ValidateLicenseCodesFromFile(string licenseFileLocationAndName) // Reads all licenses and validates them
        {
            string inputLicenseFileContent = File.ReadAllText(licenseFileLocationAndName);
            return ValidateLicenseCodesFromContent(inputLicenseFileContent);
        }
        
        public ValidatedLicenseList ValidateLicenseCodesFromContent(string licenseFileContent) // Reads all licenses and validates them
        {
            ValidatedLicenseList validatedLicenseList = new ValidatedLicenseList();

            string inputLicenseFileContent = licenseFileContent;

            #region Read license file
            // Empty content returns an empty list without parsing.
            if (inputLicenseFileContent.Count() != 0)
            {
                var joLicenseFileContent = JObject.Parse(inputLicenseFileContent);
                // license_codes must be an array; each item is a container with license_name,
                // license_id and a dms_modules array.
                var myLicenseCodes = (Newtonsoft.Json.Linq.JArray)joLicenseFileContent["license_codes"];

                IList<object> outList = myLicenseCodes.ToObject<IList<object>>();

                foreach (var license_code_container in outList)
                {
                    // Each item is written back to JSON text and reparsed, so it can be read as a
                    // JObject.
                    var joLicenseCodeContainer = JObject.Parse(license_code_container.ToString());
                    var lcList = (Newtonsoft.Json.Linq.JArray)joLicenseCodeContainer["dms_modules"];
                    string licenseName = (joLicenseCodeContainer["license_name"] ?? "").ToString();
                    string license_id = (joLicenseCodeContainer["license_id"] ?? "").ToString();


                    // A container is checked only if it has at least one module and matches the
                    // LicenseID filter; it must have a dms_modules property, since lcList is used
                    // without a null check.
                    if (lcList.Count > 0 && (LicenseID == "" || license_id == LicenseID))
                    {

                        // The first module's instance_key stands for the whole container. It is
                        // verified once against license_id, and if that fails, no module in the
                        // container is checked and nothing is traced.
                        string instance_key_0 = ((lcList[0])["instance_key"]).ToString();
                        var isIKValid = ValidateInstanceKey(instance_key_0, license_id);
                        if (isIKValid.Item1)
                        {

                            // Modules are checked in parallel, so entry order in the result does
                            // not follow file order; an exception in any module surfaces from
                            // ForEach as an AggregateException.
                            Parallel.ForEach(lcList, element =>
                            {

                                // Fetch all variables that make the license key unique
                                string dms_module = ((element)["dms_module"]).ToString();
                                // Modules whose license_id or instance_key differ from those of
                                // the container's first module are skipped, as are modules
                                // excluded by the ModuleName filter.
                                string license_id_0 = ((element)["license_id"]).ToString();
                                string instance_key = ((element)["instance_key"]).ToString();

                                // Fetch all other variables
                                if ((license_id == license_id_0) && (instance_key == instance_key_0) && ((ModuleName == "") || (ModuleName == dms_module)))
                                {
                                    string license_key = ((element)["license_key"]).ToString();
                                    string hardware_code = ((element)["hardware_code"]).ToString();
                                    // The token is written as JSON text with its quotes.
                                    // Substring(1, 19) skips the opening quote and keeps exactly
                                    // the 19 characters of yyyy-MM-ddTHH:mm:ss
                                    // (4+1+2+1+2+1+2+1+2+1+2). Any fraction or zone suffix is
                                    // dropped, and the value is parsed with no time zone.
                                    DateTime exp_time = DateTime.ParseExact(element["expiration_date_time"].ToString(Newtonsoft.Json.Formatting.None).Substring(1,19), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                                    DateTime start_time = DateTime.ParseExact(element["start_date_time"].ToString(Newtonsoft.Json.Formatting.None).Substring(1, 19), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

                                    DateTime validity_time = DateTime.ParseExact(element["validity_date_time"].ToString(Newtonsoft.Json.Formatting.None).Substring(1,19), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                                    DateTime maintenance_time = DateTime.ParseExact(element["maintenance_date_time"].ToString(Newtonsoft.Json.Formatting.None).Substring(1, 19), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

                                    // number_of_licenses must be text that Convert.ToInt32
                                    // accepts, or the iteration throws.
                                    int number_of_licenses = Convert.ToInt32(((element)["number_of_licenses"]).ToString());

                                    // Validate license key
                                    var licenseKeyReturn = ValidateLicenseKey(license_key, license_id, hardware_code, dms_module, instance_key, start_time, exp_time, validity_time, maintenance_time, number_of_licenses);

                                    if (licenseKeyReturn.Item1)
                                    {
                                        // The list is shared by all parallel iterations, and List
                                        // is not thread-safe, so every Add happens under this
                                        // lock.
                                        lock (validatedLicenseList)
                                        {
                                            // LicenseName is Base64-decoded from the container's
                                            // license_name, so a container without a readable name
                                            // throws here only after its signature has passed.
                                            validatedLicenseList.Add(new ValidatedLicense
                                            {
                                                LicenseId = license_id,
                                                DmsModule = dms_module,
                                                HardwareCode = hardware_code,
                                                ValidityDateTime = validity_time,
                                                MaintenanceDateTime = maintenance_time,
                                                NumberOfLicenses = number_of_licenses,
                                                StartDateTime = start_time,
                                                ExpirationDateTime = exp_time,
                                                LicenseName = DeHash(licenseName)
                                            });
                                        }
                                    }
                                    else
                                    {
                                        // Only license-key failures are traced, using the message
                                        // returned by ValidateLicenseKey.
                                        Trace.WriteLine(licenseKeyReturn.Item2);
                                    }
                                }
                            });
                        }
                    }
                }
            }
            #endregion

            return validatedLicenseList;
        }
        /// <summary>
        /// Verifies the Base64 instance key as a signature over the ASCII bytes of the license id,
        /// using the instance public key. Only FormatException, such as bad Base64, becomes a false
        /// result; other exceptions propagate to the caller.
        /// </summary>
        public Tuple<bool, string> ValidateInstanceKey(string base64InstanceKey, string licenseId)
        {
            try
            {
                bool isInstanceKeyCorrect = RSAValidator.VerifySignature(PublicInstanceKeyContent, Convert.FromBase64String(base64InstanceKey), Encoding.ASCII.GetBytes(licenseId));
                if (isInstanceKeyCorrect)
                {
                    return new Tuple<bool, string>(true, "OK");
                }
                else
                    return new Tuple<bool, string>(false, "Hash instances do not match.");
            }
            catch (FormatException e)
            {
                return new Tuple<bool, string>(false, e.Message);
            }

        }

        /// <summary>
        /// Builds the text that a license key signs. Fields are joined with no separators, dates
        /// take EncodeDateTime's form and the count uses current-culture ToString. The phrase must
        /// match what the signer built character for character, or verification fails.
        /// </summary>
        public static string GenerateLicenseKeyPhrase(
            string licenseId, 
            string hardwareCode, 
            string dmsModule, 
            string instanceKey, 
            DateTime startDateTime, 
            DateTime expirationDateTime, 
            DateTime validityDateTime, 
            DateTime maintenanceDateTime, 
            int numberOfLicenses)
        {
            string keyPhrase = licenseId + hardwareCode + dmsModule + instanceKey + EncodeDateTime(startDateTime) +
                               EncodeDateTime(expirationDateTime)  + EncodeDateTime(validityDateTime) + 
                               EncodeDateTime(maintenanceDateTime) + numberOfLicenses.ToString();
                              

            return keyPhrase;
        }

        /// <summary>
        /// Builds the same phrase as GenerateLicenseKeyPhrase and returns the bytes
        /// MD5Handler.GetRawMD5Hash gives for it; any change to the phrase layout must be made in
        /// both methods.
        /// </summary>
        public static byte[] GenerateLicenseKeyHash(
            string licenseId,
            string hardwareCode,
            string dmsModule,
            string instanceKey,
            DateTime startDateTime,
            DateTime expirationDateTime,
            DateTime validityDateTime,
            DateTime maintenanceDateTime,
            int numberOfLicenses)
        {
            string keyPhrase = licenseId + hardwareCode + dmsModule + instanceKey + EncodeDateTime(startDateTime) +
                               EncodeDateTime(expirationDateTime) + EncodeDateTime(validityDateTime) +
                               EncodeDateTime(maintenanceDateTime) + numberOfLicenses.ToString();

            var bytes = MD5Handler.GetRawMD5Hash(keyPhrase);

            return bytes;
        }

        /// <summary>
        /// Rebuilds the key phrase from the entry's fields and checks the Base64 license key as a
        /// signature over its ASCII bytes, using the license public key. Any field that differs
        /// from the signed value, even a date one second off, makes the check fail. Non-ASCII
        /// characters in the phrase become '?' under ASCII encoding.
        /// </summary>
        public Tuple<bool, string> ValidateLicenseKey(
            string base64LicenseKey,
            string licenseId, 
            string hardwareCode, 
            string dmsModule, 
            string instanceKey,
            DateTime startDateTime,
            DateTime expirationDateTime, 
            DateTime validityDateTime,
            DateTime maintenanceDateTime,
            int numberOfLicenses)
        {
            try
            {
                string keyPhrase = GenerateLicenseKeyPhrase(licenseId, hardwareCode, dmsModule, instanceKey, startDateTime, expirationDateTime, validityDateTime, maintenanceDateTime, numberOfLicenses);
                byte[] bytes = Encoding.ASCII.GetBytes(keyPhrase);
                bool isLicenseKeyCorrect = RSAValidator.VerifySignature(PublicLicenseKeyContent, Convert.FromBase64String(base64LicenseKey), bytes);
                if (isLicenseKeyCorrect)
                {
                    return new Tuple<bool, string>(true, "OK");
                }
                else
                    return new Tuple<bool, string>(false, "Signature validation failed.");
            }
            catch (FormatException e)
            {
                return new Tuple<bool, string>(false, e.Message);
            }
        }

        /// <summary>
        /// Formats to whole seconds and appends a literal Z without converting to UTC, so the clock
        /// value is written as-is whatever the DateTime's Kind.
        /// </summary>
        private static string EncodeDateTime(DateTime input)
        {
            return input.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'");
        }

    }
}
