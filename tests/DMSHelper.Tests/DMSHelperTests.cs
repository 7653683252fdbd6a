using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DMSHelper;
using LicenseServerStandIn;
using Xunit;

namespace DMSHelper.Tests
{
    public class DMSHelperTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void ClientCallsAgainstTheRefusingLicenceServer_GetNothing()
        {
            using (var server = new RefusingLicenseServer(FreePort()))
            {
                var library = new DMSLibrary(5000);

                Assert.False(library.GetAccessToken(server.BaseAddress + "o/token/", "user", "password", "client:secret", out var token));
                Assert.Equal(HttpStatusCode.Unauthorized, library.AccessTokenResult);
                Assert.Equal("invalid_grant", token["error"]);

                Assert.False(library.GetInstanceCodesAsync(server.BaseAddress + "api/instance-codes/", "L-1", "client", "no-token").Result);
                Assert.Equal(HttpStatusCode.Forbidden, library.InstanceCodesResult);

                Assert.False(library.GetLicenseFile(server.BaseAddress + "api/license-file/", "L-1", "HW-1", out string content));
                Assert.Equal("", content);
                Assert.Equal(HttpStatusCode.Forbidden, library.LicensesFileResult);
                Assert.Contains("access_denied", library.LicensesFileError);

                Assert.False(library.PatchInstanceCodeAsync(server.BaseAddress + "api/instance-codes/1/", "L-1", "key", "client").Result);
                Assert.Equal(4, server.Requests);
            }
        }

        [Fact]
        public void OfflineValidatorRejectsALicenceFileWhoseKeysDoNotVerify()
        {
            var folder = Path.Combine(Path.GetTempPath(), "dms-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var licenseFile = Path.Combine(folder, "License.json");
            var signature = Convert.ToBase64String(new byte[256]);
            File.WriteAllText(licenseFile, "{\"client\":{\"username\":\"" + LicenseValidator.Hash("operator") + "\",\"email\":\"" + LicenseValidator.Hash("op@example.com") + "\",\"company_name\":\"Example\"}," +
                "\"license_codes\":[{\"license_id\":\"L-1\",\"license_name\":\"" + LicenseValidator.Hash("MPC") + "\",\"dms_modules\":[{\"dms_module\":\"MPC\",\"license_id\":\"L-1\"," +
                "\"instance_key\":\"" + signature + "\",\"license_key\":\"" + signature + "\",\"hardware_code\":\"HW-1\",\"number_of_licenses\":1," +
                "\"start_date_time\":\"2020-01-01T00:00:00\",\"expiration_date_time\":\"2099-01-01T00:00:00\",\"validity_date_time\":\"2099-01-01T00:00:00\",\"maintenance_date_time\":\"2099-01-01T00:00:00\"}]}]}");
            var badKey = Path.Combine(folder, "key.pem");
            File.WriteAllText(badKey, "-----BEGIN PUBLIC KEY-----\nAAAA\n-----END PUBLIC KEY-----\n");

            Assert.Empty(new LicenseValidator("", "").ValidateLicenseCodesFromFile(licenseFile));
            Assert.Empty(new LicenseValidator(badKey, badKey).ValidateLicenseCodesFromFile(licenseFile));

            var client = new LicenseValidator("", "").GetClientDetails(licenseFile);
            Assert.Equal("operator", client.Username);
            Assert.Equal("op@example.com", client.EMail);
        }
    }
}
