/*
 * Reads and writes ECG records through stored procedures on either the local or the shared
 * database. Both connection strings are read lazily from EncryptedConfigConnectionInfoReader and
 * cached on first use; SetConnectionType chooses which one ActiveConnString returns for later
 * calls. Each call opens its own SqlConnection and disposes it before returning, so no connection
 * is held between calls.
 */
using System;
using EvtaTix.Ascent.Common.Database;
using EvtaTix.Ascent.Common.Logging;
using DormeVan.DatabaseConnection;
using DormeVan.DatabaseConnection.Enums;
using System.Data;
using System.Data.SqlClient;
using CommandType = System.Data.CommandType;

namespace EvtaTix.Data.Repository
{
    public class SqlEcgDataRepository : IEcgDataRepository
    {
        private static readonly ILogger _logger = LogManager.GetLogger(typeof(SqlEcgDataRepository));
        private string _localConnString;
        private string _sharedConnString;
        /// <summary>
        /// Starts at the enum's default value until SetConnectionType is called.
        /// </summary>
        private DatabaseLocation _database;

        /// <summary>
        /// The ?? assignment caches the string, so the config is read at most once per instance;
        /// later config changes are not seen.
        /// </summary>
        private string LocalConnString => _localConnString ??
                                          (_localConnString = EncryptedConfigConnectionInfoReader
                                              .GetDefaultConnectionStringBuilder(DatabaseLocation.Local)
                                              .ConnectionString);

        private string SharedConnString => _sharedConnString ??
                                            (_sharedConnString = EncryptedConfigConnectionInfoReader
                                                .GetDefaultConnectionStringBuilder(DatabaseLocation.Shared)
                                                .ConnectionString);

        /// <summary>
        /// For some user case scenarios we want to use a specific location for getting ECG information.
        /// </summary>
        public string ActiveConnString
        {
	        get
	        {
		        // Any location other than Shared, including the default, selects the local
		        // database.
		        return _database != DatabaseLocation.Shared ? LocalConnString : SharedConnString;
	        }
        }

        /// <summary>
        /// Only a real change is logged; setting the same location again does nothing.
        /// </summary>
        public void SetConnectionType(DatabaseLocation location)
        {
            if (location != _database)
            {
                _database = location; 
                _logger.Debug($"Connection flag changed to {location}");
            }
        }
        
        public PatientEcgRecord GetEcg(int patVisitId, bool includeEcg = true)
        {
            _logger.Debug($"{nameof(GetEcg)}({nameof(patVisitId)}: {patVisitId}, {nameof(includeEcg)}: {includeEcg}) using {_database}");
            
            using (SqlConnection sqlcon = new SqlConnection(ActiveConnString))
            {
                sqlcon.Open();

                // The same select procedure serves both lookups; this overload keys it by
                // @PatVisitID.
                using (var cmd = new SqlCommand("[dbo].[usp_GXEvtaTixECG_Select]", sqlcon))
                {
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.AddWithValue("@PatVisitID", patVisitId);
                    // includeEcg is passed straight to the procedure, which decides whether the
                    // second result set carries ECG bytes.
                    cmd.Parameters.AddWithValue("@IncludeECG", includeEcg);

                    // Map must finish reading before the using blocks close the connection, so the
                    // reader is consumed here and not returned.
                    var safeReader = new SafeDataReader(cmd.ExecuteReader());

                    // Null when the procedure returns no patient row; the log line below then
                    // reports 0 bytes.
                    var result = PatientEcgRecord.Map(safeReader);

                    _logger.Debug($"Fetched record with {result?.EcgData?.Length ?? 0} ECG bytes.");

                    return result;
                }
            }
        }

        public PatientEcgRecord GetEcg(Guid patientGuid)
        {
            _logger.Debug($"{nameof(GetEcg)}({nameof(patientGuid)}: {patientGuid}) using {_database}");

            using (SqlConnection sqlcon = new SqlConnection(ActiveConnString))
            {
                sqlcon.Open();

                using (var cmd = new SqlCommand("[dbo].[usp_GXEvtaTixECG_Select]", sqlcon))
                {
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.AddWithValue("@PatientGuid", patientGuid);
                    // The GUID lookup always sends false for @IncludeECG, so it is meant for
                    // identity only.
                    cmd.Parameters.AddWithValue("@IncludeECG", false);

                    var safeReader = new SafeDataReader(cmd.ExecuteReader());

                    var result = PatientEcgRecord.Map(safeReader);

                    return result;
                }
            }
        }

        public void PutEcgDataBlob(int patVisitId, byte[] bytes)
        {
            _logger.Debug($"{nameof(PutEcgDataBlob)}({nameof(patVisitId)}: {patVisitId}, {nameof(bytes)}: {bytes?.Length ?? 0}b) using {_database}");

            using (SqlConnection sqlcon = new SqlConnection(ActiveConnString))
            {
                sqlcon.Open();

                // One procedure call writes the blob for the visit; no transaction or result is
                // checked here.
                using (var cmd = new SqlCommand("[dbo].[usp_GXEvtaTixECG_InsertOrUpdate]", sqlcon))
                {
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.AddWithValue("@PatVisitID", patVisitId);
                    cmd.Parameters.AddWithValue("@ECGData", bytes);

                    // Any SQL error surfaces as an exception from here; nothing is caught.
                    cmd.ExecuteNonQuery();
                }
            }
        }

    }
}
