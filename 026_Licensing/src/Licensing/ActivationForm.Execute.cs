namespace Licensing
{
	internal partial class ActivationForm
	{
		/// <summary>
		/// Written for this build from its callers (the member is not in the source): shows the
		/// form and returns whether it was left with the continue button (cOK).
		/// </summary>
		internal bool Execute()
		{
			ShowDialog();
			return cOK;
		}
	}
}
