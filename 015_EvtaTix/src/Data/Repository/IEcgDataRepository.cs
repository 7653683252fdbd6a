namespace EvtaTix.Data.Repository;

using System;

/// <summary>
///  Defines an interface contract so the data may be retrieved from a back-end database.
/// </summary>
public interface IEcgDataRepository
{
	/// <summary>
	///  Save ETP file into database.
	/// </summary>
	/// <param name = "patVisitId">Id of current visit patient id.</param>
	/// <param name = "bytes">ECG Raw data.</param>
	void PutEcgDataBlob(int patVisitId, byte[] bytes);

	/// <summary>
	///  Get ECG Record from EvtaTix database.
	/// </summary>
	/// <param name="patVisitId">Current patient visit Id.</param>
	/// <param name="includeEcg">Indicate whether to include ECG data blob or not.</param>
	/// <returns>
	///  Returns a <strong>PatientEcgRecord</strong> which contain patient information and ECG data.
	/// </returns>
	PatientEcgRecord GetEcg(int patVisitId, bool includeEcg = true);

	/// <summary>
	/// Gets an ECG record based on the patient id.
	/// </summary>
	/// <param name="patientGuid">The unique identifier for the patient.</param>
	/// <returns>A <strong>PatientEcgRecord</strong> which contains the patient information and the ECG data.</returns>
	PatientEcgRecord GetEcg(Guid patientGuid);
}
