using Arction.WinForms.Charting;

namespace A
{
	#region TYPE UiSettingsNode
	/// <summary>Chart node that listens to UI settings and keeps track of whether it needs an update</summary>
	internal abstract class UiSettingsNode : ChartNode, F, YB
	{
		/// <summary>Settings this node is registered to</summary>
		private K m_settings;

		/// <summary>True if the node needs an update</summary>
		private bool m_bUpdateRequired = true;

		/// <summary>Releases resources bound to the chart</summary>
		internal abstract void ReleaseNativeResources();

		/// <summary>Constructor</summary>
		internal UiSettingsNode()
			: this(null, null)
		{
		}

		/// <summary>Constructor</summary>
		/// <param name="owner">The owner node</param>
		/// <param name="settings">Settings to listen to</param>
		internal UiSettingsNode(IChartNode owner, K settings)
			: base(owner)
		{
			// Going through the property registers this node with the settings and marks it as
			// needing an update.
			Settings = settings;
		}

		/// <summary>Dispose method</summary>
		/// <param name="disposing">called by dispose=true and by destructor=false</param>
		protected override void Dispose(bool disposing)
		{
			// The node is unregistered from the settings and the reference is cleared here. Native
			// resources are released by the base Dispose through YB.QEC.
			if (disposing && m_settings != null)
				m_settings.H(this);
			m_settings = null;
			base.Dispose(disposing);
		}

		/// <summary>Settings this node listens to</summary>
		internal K Settings
		{
			get
			{
				return m_settings;
			}
			set
			{
				// Reference comparison. Reassigning the same settings does nothing, so the node is
				// not added twice to a list that accepts duplicates.
				if (m_settings == value)
					return;
				if (m_settings != null)
				{
					// Unregister from the old settings first, so they stop notifying this node.
					m_settings.H(this);
				}
				m_settings = value;
				if (m_settings != null)
				{
					m_settings.F(this);
				}
				// Every real switch, including a switch to null, marks an update and reports it.
				m_bUpdateRequired = true;
				OnSettingsChanged();
			}
		}

		/// <summary>True if the node needs an update</summary>
		internal bool IsUpdateRequired
		{
			get { return m_bUpdateRequired; }
		}

		/// <summary>Marks the node as needing an update and reports the change</summary>
		internal void RequestUpdate()
		{
			// When an update is already pending, no second report is made. Settings notifications
			// in F.OEC always report.
			if (m_bUpdateRequired)
				return;
			m_bUpdateRequired = true;
			OnSettingsChanged();
		}

		/// <summary>Clears the update flag</summary>
		protected void ClearUpdateRequired()
		{
			m_bUpdateRequired = false;
		}

		void YB.QEC()
		{
			// Called by ChartNode on explicit dispose and when the node moves to another chart.
			ReleaseNativeResources();
		}

		void F.OEC(K settings)
		{
			m_bUpdateRequired = true;
			OnSettingsChanged();
		}

		/// <summary>Called when the settings have changed</summary>
		protected virtual void OnSettingsChanged()
		{
			ReportChange(this, this, 0, null);
		}
	}
	#endregion // END TYPE UiSettingsNode

	#region TYPE UiSettingsRenderNode
	/// <summary>UI settings node that updates a rendering engine</summary>
	internal abstract class UiSettingsRenderNode : UiSettingsNode, I
	{
		/// <summary>Updates the rendering engine</summary>
		internal abstract void UpdateRenderingEngine(Arction.RenderingEngine.IRenderingEngine engine);

		/// <summary>Constructor</summary>
		internal UiSettingsRenderNode()
			: this(null, null)
		{
		}

		/// <summary>Constructor</summary>
		/// <param name="owner">The owner node</param>
		/// <param name="settings">Settings to listen to</param>
		internal UiSettingsRenderNode(IChartNode owner, K settings)
			: base(owner, settings)
		{
		}

		void I.TEC(Arction.RenderingEngine.IRenderingEngine engine)
		{
			UpdateRenderingEngine(engine);
		}
	}
	#endregion // END TYPE UiSettingsRenderNode
}
