/*
 * Keeps ECG blobs as files named "<patVisitId>.biohar", resolved against the process's current
 * directory, and answers record lookups with a made-up patient whose ID number comes from the
 * current minute of the day.
 */
using System;
using System.IO;

namespace EvtaTix.Data.Repository
{
    public class DiskEcgDataRepository : IEcgDataRepository
    {
        public void PutEcgDataBlob(int patVisitId, byte[] bytes)
        {
            File.WriteAllBytes(GetFileName(patVisitId), bytes);
        }

        public PatientEcgRecord GetEcg(int patVisitId, bool includeEcg = true)
        {
            // The identity always comes from the Guid overload with a fresh random GUID, so it is
            // unrelated to patVisitId.
            var records = GetEcg(Guid.NewGuid());

            records.EcgData = includeEcg ? GetEcgDataBlob(patVisitId) : null;
            // With includeEcg false both EcgData and PatVisitID are left empty, null and 0.
            records.PatVisitID = includeEcg ? patVisitId : 0; 

            return records;
        }

        public PatientEcgRecord GetEcg(Guid patientGuid)
        {
            var testObj = new PatientEcgRecord
            {
                FirstName = "Fake",
                LastName = "Patient",
                PatientGuid = patientGuid,
                PatientIDNum = "FAKE" + (int)DateTime.Now.TimeOfDay.TotalMinutes
            };

            return testObj;
        }
        
        private string GetFileName(int patVisitId)
        {
            return $"{patVisitId}.biohar";
        }

        private byte[] GetEcgDataBlob(int patVisitId)
        {
            var fileName = GetFileName(patVisitId);

            // A visit with no saved file yields a record whose EcgData is null rather than an
            // exception.
            if (!File.Exists(fileName))
            {
                return null;
            }

            return File.ReadAllBytes(fileName);
        }
    }
}
