using System.Runtime.InteropServices;
using System.Text;
using System.Data.SqlClient;
using DormeVan.DatabaseConnection;
using DormeVan.DatabaseConnection.Enums;
using System;
using System.IO;

namespace DormeVan.DatabaseConnection
{
	/// <summary>
	/// All connection details come from the native library, so SpecifyConfigFilePath must succeed
	/// before any getter here returns configured values.
	/// </summary>
	public static class EncryptedConfigConnectionInfoReader
	{
		private static bool _connectionFileRead;

		/// <summary>
		/// Database type passed to GetDatabaseName; only this one type is ever requested.
		/// </summary>
		private const int REQUEST_PATIENT_DATABASE_TYPE = 0;
		/// <summary>
		/// Authentication mode value that selects SQL login; any other value falls back to Windows
		/// authentication.
		/// </summary>
		private const int SQL_AUTH = 1;
		/// <summary>
		/// Characters the native getters may write into an output buffer, terminator included.
		/// </summary>
		private const int NativeBufferCapacity = 256;

		#region Imports

		/// <summary>
		/// Every import uses Cdecl; a mismatch with the native exports would corrupt the stack.
		/// </summary>
		[DllImport("MGCConnection.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool ReadConnectionFile([MarshalAs(UnmanagedType.LPStr)]string pstrConnectionFullPathName, bool bCanCreateFile = false);

		[DllImport("MGCConnection.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool GetServerName(StringBuilder pstrServerName, int serverType = -1);

		[DllImport("MGCConnection.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool GetServerInstanceName(StringBuilder pstrServerInstanceName, int serverType = -1);

		[DllImport("MGCConnection.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool GetDatabaseName(int databaseType, StringBuilder pstrDatabaseName, int serverType = -1);

		[DllImport("MGCConnection.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool GetSQLUserName(StringBuilder pstrSQLUserName, int serverType = -1);

		[DllImport("MGCConnection.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool GetSQLUserPassword(StringBuilder pstrSQLUserPassword, int serverType = -1);

		[DllImport("MGCConnection.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetServerAuthenticationMode(int serverType = -1);

		[DllImport("MGCConnection.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetInstallServerType();

		#endregion

		/// <summary>
		/// Specifies the path to the database connection file.
		/// </summary>
		/// <param name="pathToConfigFile">A File.SystemPath to the database connection info file.</param>
		/// <exception>Throws a FileNotFoundException if the specified file can't be found.</exception>
		public static void SpecifyConfigFilePath(string pathToConfigFile)
		{
			if (string.IsNullOrWhiteSpace(pathToConfigFile))
			{
				throw new ArgumentException("pathToConfigFile");
			}

			// This is important! We store the file system path with the hosting environment's environment variables, so we have to convert it to the machine's FileSystemPath.
			pathToConfigFile = Environment.ExpandEnvironmentVariables(pathToConfigFile);

			if (!File.Exists(pathToConfigFile))
			{
				throw new FileNotFoundException("Could not find database configuration file. Looking for: " + pathToConfigFile);
			}

			// The native reader is told never to create the file, so a missing or unreadable file
			// fails here instead.
			if (!ReadConnectionFile(pathToConfigFile, false))
			{
				throw new Exception("Could not read DB connection information file.");
			}
		}

		/// <summary>
		/// Default connection string builder.
		/// </summary>
		/// <param name="databaseLocation">DatabaseLocation.Shared is the default database for most applications.</param>
		public static SqlConnectionStringBuilder GetDefaultConnectionStringBuilder(DatabaseLocation databaseLocation)
		{
			string serverName;
			string serverInstanceName;
			string databaseName;
			SqlConnectionStringBuilder connectionStringBuilder;
			string userName = String.Empty;
			string passwordKey = String.Empty;

			// One buffer is reused for every native call; each call must overwrite it, or ToString
			// would return the previous value.
			StringBuilder stringBuilder = new StringBuilder(NativeBufferCapacity);
			if (!GetServerName(stringBuilder, (int)databaseLocation))
			{
				return null;
			}

			serverName = stringBuilder.ToString();

			if (!GetServerInstanceName(stringBuilder, (int)databaseLocation))
			{
				return null;
			}

			serverInstanceName = stringBuilder.ToString();

			// Any failed native read makes the whole method return null rather than a partial
			// builder.
			if (!GetDatabaseName(REQUEST_PATIENT_DATABASE_TYPE, stringBuilder, (int)databaseLocation))
			{
				return null;
			}

			databaseName = stringBuilder.ToString();

			// The numeric value of DatabaseLocation is passed as the native serverType, so Local
			// is 0 and Shared is 1.
			int serverAuthenticationMode = GetServerAuthenticationMode((int)databaseLocation);
			if (serverAuthenticationMode == SQL_AUTH)
			{
				if (!GetSQLUserName(stringBuilder, (int)databaseLocation))
				{
					return null;
				}

				userName = stringBuilder.ToString();

				if (!GetSQLUserPassword(stringBuilder, (int)databaseLocation))
				{
					return null;
				}

				passwordKey = stringBuilder.ToString();
			}

			// With a server "DB01" and instance "SQLX" the data source is "DB01\SQLX"; a blank
			// instance leaves just "DB01".
			connectionStringBuilder = new SqlConnectionStringBuilder()
			{
				ConnectTimeout = 10,
				DataSource = string.IsNullOrWhiteSpace(serverInstanceName) ? serverName : (serverName + "\\" + serverInstanceName),
				InitialCatalog = databaseName,
				IntegratedSecurity = serverAuthenticationMode != SQL_AUTH,
			};

			// User and password are set only for SQL login; with integrated security they stay
			// unset.
			if (!connectionStringBuilder.IntegratedSecurity)
			{
				connectionStringBuilder.UserID = userName;
				connectionStringBuilder.Password = passwordKey;
			}

			return connectionStringBuilder;
		}

		/// <summary>
		/// Retrieves the server type configured.
		/// </summary>
		/// <returns>ServerType</returns>
		public static ServerType GetServerType()
		{
			// The native integer is cast without a range check, so a value outside ServerType
			// passes through unchanged.
			return (ServerType)GetInstallServerType();
		}

		/// <summary>
		/// Maps the configured server type to a database location: a stand-alone server is local, any other type is shared.
		/// </summary>
		public static DatabaseLocation GetDatabaseLocation()
		{
			return (GetServerType() == ServerType.StandAloneServer) ? DatabaseLocation.Local : DatabaseLocation.Shared;
		}

		/// <summary>
		/// Pulls back the server name for the configured database location.
		/// </summary>
		/// <returns>The name of the server defined in the connection file.</returns>
		public static string GetCurrentServerName()
		{
			StringBuilder stringBuilder = new StringBuilder(NativeBufferCapacity);
			if (GetServerName(stringBuilder, (int)GetDatabaseLocation()))
			{
				return stringBuilder.ToString();
			}
			return null;
		}

		/// <summary>
		/// Pulls back the server instance name for the configured database location.
		/// </summary>
		/// <returns>The name of the instance defined in the connection file.</returns>
		public static string GetCurrentServerInstanceName()
		{
			StringBuilder stringBuilder = new StringBuilder(NativeBufferCapacity);
			if (GetServerInstanceName(stringBuilder, (int)GetDatabaseLocation()))
			{
				return stringBuilder.ToString();
			}
			return null;
		}
	}
}
