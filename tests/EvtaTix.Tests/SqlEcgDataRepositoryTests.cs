using System;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DormeVan.DatabaseConnection;
using DormeVan.DatabaseConnection.Enums;
using EvtaTix.Data.Repository;
using Xunit;

namespace EvtaTix.Tests
{
    /// <summary>
    /// The SQL repository takes its connections from the connection file read by 016 (through the
    /// native stand-in). No SQL Server runs here: a listener on 127.0.0.1 takes the connection and
    /// closes it, so saving stops at the SQL handshake.
    /// </summary>
    public class SqlEcgDataRepositoryTests : IDisposable
    {
        private readonly string _path = Path.Combine(Path.GetTempPath(), "evtatix-" + Guid.NewGuid().ToString("N") + ".ini");

        public void Dispose()
        {
            File.Delete(_path);
        }

        [Fact]
        public async Task SavesThroughTheConnectionOfTheChosenLocation()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            File.WriteAllText(_path,
                "[Install]\nServerType=0\n" +
                "[Local]\nServerName=127.0.0.1,1\nInstanceName=\nDatabase0=BreezeLocal\nAuthenticationMode=1\nUserName=evtatix\nPassword=secret\n" +
                $"[Shared]\nServerName=127.0.0.1,{port}\nInstanceName=\nDatabase0=BreezeShared\nAuthenticationMode=1\nUserName=evtatix\nPassword=secret\n");
            EncryptedConfigConnectionInfoReader.SpecifyConfigFilePath(_path);

            var repository = new SqlEcgDataRepository();
            Assert.Equal("BreezeLocal", new SqlConnectionStringBuilder(repository.ActiveConnString).InitialCatalog);
            repository.SetConnectionType(DatabaseLocation.Shared);
            Assert.Equal("BreezeShared", new SqlConnectionStringBuilder(repository.ActiveConnString).InitialCatalog);

            var accepted = listener.AcceptTcpClientAsync().ContinueWith(client => client.Result.Close());
            Assert.Throws<SqlException>(() => repository.PutEcgDataBlob(4711, new byte[] { 1, 2, 3 }));
            Assert.Same(accepted, await Task.WhenAny(accepted, Task.Delay(1000)));
            listener.Stop();
        }
    }
}
