/// <summary>
/// Abstract chart node that holds an IUiSettings reference and a dirty flag. The UiSettings setter
/// calls rdxys on the old settings and rdxyr on the new one, passing this node, then sets the flag
/// and calls OnUiSettingsChanged. That method passes this node to yvwgj. The flag starts true and
/// is set again by Invalidate and by fxpjl.kxkka. Only ResetNeedsUpdate clears it. Dispose calls
/// rdxys before dropping the reference.
/// </summary>
internal abstract class UiSettingsChartNode : Arction.Wpf.Charting.ChartNode, fxpjl, Arction.Wpf.Charting.IDDContainer {
    private Arction.Wpf.Charting.IUiSettings m_uiSettings;
    internal abstract void FreeDrawData();

    internal UiSettingsChartNode() :
      this(null, null) {
    }
    private bool m_needsUpdate = true;
    internal UiSettingsChartNode(Arction.Wpf.Charting.IChartNode iparent, Arction.Wpf.Charting.IUiSettings iuiSettings) :
      base(iparent) {
        UiSettings = iuiSettings;
    }

    protected override void Dispose(bool disposing) {
        if (m_uiSettings != null)
            m_uiSettings.rdxys(this);
        m_uiSettings = null;
        base.Dispose(disposing);
    }

    internal Arction.Wpf.Charting.IUiSettings UiSettings {
        get {
            return m_uiSettings;
        }
        set {
            // Assigning the same instance returns here, so there is no rdxys/rdxyr pair and no
            // change notification.
            if (m_uiSettings == value)
                return;
            if (m_uiSettings != null)
                m_uiSettings.rdxys(this);
            m_uiSettings = value;
            if (m_uiSettings != null)
                m_uiSettings.rdxyr(this);
            m_needsUpdate = true;
            OnUiSettingsChanged();
        }
    }

    internal bool NeedsUpdate {
        get {
            return m_needsUpdate;
        }
    }

    internal void Invalidate() {
        // Already dirty means no repeat notification, so many calls raise OnUiSettingsChanged once
        // until ResetNeedsUpdate runs.
        if (m_needsUpdate)
            return;
        m_needsUpdate = true;
        OnUiSettingsChanged();
    }

    protected void ResetNeedsUpdate() {
        m_needsUpdate = false;
    }


    void Arction.Wpf.Charting.IDDContainer.FreeDrawData() {
        FreeDrawData();
    }

    /// <summary>
    /// Unlike Invalidate, this notifies even when the flag is already set.
    /// </summary>
    void fxpjl.kxkka(Arction.Wpf.Charting.IUiSettings settings) {
        m_needsUpdate = true;
        OnUiSettingsChanged();
    }

    protected virtual void OnUiSettingsChanged() {
        yvwgj(this, this, 0u, null);
    }
}
