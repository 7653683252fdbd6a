using System;
using System.IO;
using DormeVan.DatabaseConnection;
using DormeVan.DatabaseConnection.Enums;
using Xunit;

namespace DormeVan.DatabaseConnection.Tests
{
    /// <summary>
    /// The connection file is read by the native MGCConnection stand-in (stubs/MGCConnection), which
    /// keeps the file read last for the whole process, so these tests run one after another in one class.
    /// </summary>
    public class ConnectionFileTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "dormevan-" + Guid.NewGuid().ToString("N"));

        public ConnectionFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string WriteFile(string text)
        {
            string path = Path.Combine(_folder, "connection.ini");
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ReadsConnectionFileIntoConnectionStrings()
        {
            WriteFile(
                "[Install]\nServerType=0\n" +
                "[Local]\nServerName=127.0.0.1\nInstanceName=SQLEXPRESS\nDatabase0=BreezePatients\n" +
                "AuthenticationMode=1\nUserName=evtatix_recorder_service_account\nPassword=a password longer than sixteen characters\n" +
                "[Shared]\nServerName=127.0.0.1\nInstanceName=\nDatabase0=BreezeShared\nAuthenticationMode=2\n");
            Environment.SetEnvironmentVariable("DORMEVAN_TEST_FOLDER", _folder);

            // Stored paths carry the host's environment variables.
            EncryptedConfigConnectionInfoReader.SpecifyConfigFilePath("%DORMEVAN_TEST_FOLDER%/connection.ini");

            var local = EncryptedConfigConnectionInfoReader.GetDefaultConnectionStringBuilder(DatabaseLocation.Local);
            Assert.Equal(@"127.0.0.1\SQLEXPRESS", local.DataSource);
            Assert.Equal("BreezePatients", local.InitialCatalog);
            Assert.False(local.IntegratedSecurity);
            Assert.Equal("evtatix_recorder_service_account", local.UserID);
            Assert.Equal("a password longer than sixteen characters", local.Password);
            Assert.Equal(10, local.ConnectTimeout);

            var shared = EncryptedConfigConnectionInfoReader.GetDefaultConnectionStringBuilder(DatabaseLocation.Shared);
            Assert.Equal("127.0.0.1", shared.DataSource);
            Assert.Equal("BreezeShared", shared.InitialCatalog);
            Assert.True(shared.IntegratedSecurity);
            Assert.Equal("", shared.UserID);

            Assert.Equal(ServerType.StandAloneServer, EncryptedConfigConnectionInfoReader.GetServerType());
            Assert.Equal(DatabaseLocation.Local, EncryptedConfigConnectionInfoReader.GetDatabaseLocation());
            Assert.Equal("SQLEXPRESS", EncryptedConfigConnectionInfoReader.GetCurrentServerInstanceName());
        }

        [Fact]
        public void MissingFileOrEntriesAreReported()
        {
            Assert.Throws<FileNotFoundException>(() => EncryptedConfigConnectionInfoReader.SpecifyConfigFilePath(Path.Combine(_folder, "missing.ini")));

            // A multi-user install is a shared location; a location the file lacks gives no builder.
            EncryptedConfigConnectionInfoReader.SpecifyConfigFilePath(WriteFile("[Install]\nServerType=2\n[Shared]\nServerName=127.0.0.1\nDatabase0=BreezeShared\n"));
            Assert.Equal(DatabaseLocation.Shared, EncryptedConfigConnectionInfoReader.GetDatabaseLocation());
            Assert.Equal("127.0.0.1", EncryptedConfigConnectionInfoReader.GetCurrentServerName());
            Assert.Null(EncryptedConfigConnectionInfoReader.GetDefaultConnectionStringBuilder(DatabaseLocation.Local));
            Assert.Null(EncryptedConfigConnectionInfoReader.GetDefaultConnectionStringBuilder(DatabaseLocation.Shared));
        }
    }
}
