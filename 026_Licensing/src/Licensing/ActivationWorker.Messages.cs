/*
 * Declares the activation-limit message text as a constant that every part of the partial
 * ActivationWorker class can use.
 */
namespace Licensing
{
	internal static partial class ActivationWorker
	{
		private const string ActivationLimitMessage = "activation limit reached";
	}
}
