using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Arction.LightningChartUltimate.Designer
{
	/// <summary>
	/// Designer class for LightningChart Visual Studio form editor [design time only].
	/// </summary>
	[System.ComponentModel.Description("Designer class for LightningChart Visual Studio form editor.")]
	public class ChartDesigner : ParentControlDesigner
	{
		/// <summary>
		/// This verb is never added to m_verbs, so only the version verb shows up in the designer.
		/// </summary>
		const string m_csVerbEditChart = "Edit chart...";
		const string m_csVerbVersion = "Version...";
		DesignerVerbCollection m_verbs = new DesignerVerbCollection();

		#region constructors
		
		[System.ComponentModel.Description("Constructor.")]
		public ChartDesigner()
			: base()
		{
			// Verbs are matched by their text in OnVerb, so the constants must stay identical here
			// and there.
			m_verbs.Add(new DesignerVerb(m_csVerbVersion, new EventHandler(OnVerb)));
		}
		
		#endregion

		/// <summary>
		/// Verbs are shown when right-clicking the chart or from upper right-corner Tasks list.
		/// </summary>
		[System.ComponentModel.Description("Verbs are shown when right-clicking the chart or from upper right-corner Tasks list.")]
		public override DesignerVerbCollection Verbs
		{
			get { return this.m_verbs; }
		}


		#region OnVerb

		/// <summary>
		/// Dispatcher for all verb calls
		/// </summary>
		protected void OnVerb(object sender, EventArgs args)
		{
			// Dispatch goes by the verb's display text, so renaming a constant changes both the
			// menu and the match.
			string text = ((DesignerVerb)sender).Text;

			if (text == m_csVerbEditChart)
			{
				return;
			}
			if (text == m_csVerbVersion)
			{
        // Assumes the designed control is a LightningChartUltimate; any other control type throws
        // when cast.
        MessageBox.Show(((LightningChartUltimate)this.Control).Version, "LightningChart Ultimate version");
        return;
      }
    }

		#endregion

  }
}
