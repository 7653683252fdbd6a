using System;

namespace Licensing
{
	/// <summary>
	/// Written for this build from its caller (the type is not in the source). The rule this
	/// check applies is not in the source (the licence code keeps its rules in the hidden constant
	/// table), so it cannot be evaluated: it throws, and LicenseManager2.Validate records that as
	/// a failed check.
	/// </summary>
	internal static class ComplianceChecker
	{
		internal static bool IsViolated()
		{
			throw new NotSupportedException("The compliance rule is not part of the source.");
		}
	}
}
