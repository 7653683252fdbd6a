/*
 * Holds a patient's identity and ECG bytes, and Map builds one from a reader that returns two
 * result sets: first the patient row, then an optional row with the ECG data.
 */
using System;
using EvtaTix.Ascent.Common.Logging;

namespace EvtaTix.Data
{
    public class PatientEcgRecord
    {
        public string PatientIDNum { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid PatientGuid { get; set; }
        public byte[] EcgData { get; set; }
        public int PatVisitID { get; set; }

        /// <summary>
        /// Returns null for a null reader or an empty first result set; PatVisitID is never set
        /// here and stays 0.
        /// </summary>
        public static PatientEcgRecord Map(Ascent.Common.Database.SafeDataReader reader)
        {
            if (reader == null)
            {
                return null;
            }

            var result = new PatientEcgRecord();

            if (reader.Read())
            {
                result.PatientGuid = reader.GetGuid("PatientGUID");
                result.PatientIDNum = reader.GetString("PatientIDNum");
                result.FirstName = reader.GetString("PatientFirstName");
                result.LastName = reader.GetString("PatientLastName");
            }
            else
            {
                LogManager.Debug("SQL reader returned no rows.");
                return null;
            }

            // EcgData stays null when there is no second result set or it has no rows.
            if (reader.NextResult() && reader.Read())
            {
                result.EcgData = (byte[])reader["ECGData"];
            }

            return result;
        }
    }
}
