namespace A
{
	using Arction.RenderingEngine;
	using Arction.Wpf.Charting;

	#region ThemedNode

	/// <summary>
	/// Chart node that follows a shared settings source and is refreshed when the settings change.
	/// </summary>
	internal abstract class ThemedNode : ChartNode, IB, H
	{
		/// <summary>
		/// Shared settings source; this node is registered on it as a listener while assigned.
		/// </summary>
		private MB m_settings;

		/// <summary>
		/// Starts true so the first formatting pass applies the settings.
		/// </summary>
		private bool m_bNeedsUpdate = true;

		/// <summary>
		/// Class constructor.
		/// </summary>
		internal ThemedNode() : this(null, null)
		{
		} //Constructor.

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="owner">Class owner</param>
		/// <param name="settings">Settings source</param>
		internal ThemedNode(IChartNode owner, MB settings) : base(owner)
		{
			// Goes through the property, so the node registers as a listener at construction.
			Settings = settings;
		} //Constructor.

		/// <summary>
		/// Applies formatting to this node.
		/// </summary>
		internal abstract void ApplyFormatting();

		/// <summary>
		/// Dispose node.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The node is unregistered from the settings source and the reference is dropped.
			if (disposing && m_settings != null)
			{
				m_settings.H(this);
			}
			m_settings = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Settings source. Node registers itself as listener of the source.
		/// </summary>
		internal MB Settings
		{
			get
			{
				return m_settings;
			}
			set
			{
				// Assigning the same source again is a no-op, so there is no double registration
				// and no extra redraw.
				if (m_settings == value)
				{
					return;
				}
				if (m_settings != null)
				{
					// Unregisters from the old source before switching, so it stops notifying this
					// node.
					m_settings.H(this);
				}
				m_settings = value;
				if (m_settings != null)
				{
					m_settings.F(this);
				}
				// A new source always forces an update and a redraw request.
				m_bNeedsUpdate = true;
				OnSettingsChanged();
			}
		}

		/// <summary>
		/// Does the node need update from its settings.
		/// </summary>
		internal bool NeedsUpdate
		{
			get
			{
				return m_bNeedsUpdate;
			}
		}

		/// <summary>
		/// Marks the node to need update.
		/// </summary>
		internal void MarkNeedsUpdate()
		{
			// Already pending: returns early so no duplicate redraw request is sent.
			if (m_bNeedsUpdate)
			{
				return;
			}
			m_bNeedsUpdate = true;
			OnSettingsChanged();
		}

		/// <summary>
		/// Clears the update flag.
		/// </summary>
		protected void ResetNeedsUpdate()
		{
			m_bNeedsUpdate = false;
		}

		/// <summary>
		/// The formatting hook runs ApplyFormatting, which a subclass should follow with
		/// ResetNeedsUpdate.
		/// </summary>
		void H.GEC()
		{
			ApplyFormatting();
		}

		/// <summary>
		/// The source changed: unlike MarkNeedsUpdate, this always requests a redraw, even if an
		/// update is already pending.
		/// </summary>
		void IB.CFC(MB settings)
		{
			m_bNeedsUpdate = true;
			OnSettingsChanged();
		}

		/// <summary>
		/// Called when settings change. Chart needs redraw.
		/// </summary>
		protected virtual void OnSettingsChanged()
		{
			SDC(this, this, 0u, null);
		}
	} //ThemedNode.

	#endregion ThemedNode

	#region RenderableThemedNode

	/// <summary>
	/// Themed node that renders itself with rendering engine.
	/// </summary>
	internal abstract class RenderableThemedNode : ThemedNode, KB
	{
		/// <summary>
		/// Class constructor.
		/// </summary>
		internal RenderableThemedNode() : this(null, null)
		{
		} //Constructor.

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="owner">Class owner</param>
		/// <param name="settings">Settings source</param>
		internal RenderableThemedNode(IChartNode owner, MB settings) : base(owner, settings)
		{
		} //Constructor.

		/// <summary>
		/// Renders the node.
		/// </summary>
		internal abstract void RenderNode(IRenderingEngine engine);

		void KB.FFC(IRenderingEngine engine)
		{
			RenderNode(engine);
		}
	} //RenderableThemedNode.

	#endregion RenderableThemedNode
}
