/*
 * Holds four device-reset reason texts as static strings, each set once when the type initializes.
 */
using A;

namespace A
{
	internal static class DeviceResetTexts
	{

		// create common dialog string translations

		#region device reset reason texts

		internal static string ReasonText1 = FN.C(95535);
		internal static string ReasonText2 = FN.C(95592);
		internal static string ReasonText3 = FN.C(95653);
		internal static string ReasonText4 = FN.C(95698);
		#endregion
	}
}
