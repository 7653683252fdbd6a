using System;
using A;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The other names under which the nodes read their chart and report a change to their owner (sender, changed
    /// item, flags or child index, name), written for this build from their calls: files of several builds use
    /// m_chart and ReportChange by these names, with the flags as a number or as an enum value, and some leave out
    /// the flags and the name.
    /// </summary>
    public partial class ChartNode : IChartNodeInternal, ChartInternals.IOwnerNode, BinaryStorage, IExType1
    {
        /// <summary>The chart this node belongs to, under the other names the nodes read it by.</summary>
        internal LightningChartUltimate ParentChart
        {
            get { return m_chart; }
        }

        internal LightningChartUltimate IFC
        {
            get { return m_chart; }
        }

        internal LightningChartUltimate OwnerChart
        {
            get { return m_chart; }
            set { m_chart = value; }
        }

        internal LightningChartUltimate Chart
        {
            get { return m_chart; }
        }

        internal LightningChartUltimate chartAccessor
        {
            get { return m_chart; }
        }

        internal LightningChartUltimate m_chartEngine
        {
            get { return m_chart; }
        }

        /// <summary>The parent node, under the name the view's children read it by (after the merges of the helper
        /// branches no copy was left; written here once).</summary>
        internal JE M
        {
            get { return m_owner; }
        }

        /// <summary>The parent node, under the name the classes taken from 004 read it by.</summary>
        internal JE _owner
        {
            get { return m_owner; }
        }

        /// <summary>Setting the parent under the name the polar axis calls on its parts.</summary>
        internal virtual bool CascadedEvents(JE parent)
        {
            return YEC(parent);
        }

        /// <summary>
        /// Setting the parent under the names the files of other builds call and override (their parameter types
        /// differ from build to build; here all take the owner node).
        /// </summary>
        internal virtual bool AttachToOwner(IChartNode owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool AttachTo(IChartNode owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool SetChartLogicalOwner(IChartNode owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool SetParentShell(IChartNode owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool SynchronizeProperties(IChartNode owner)
        {
            return YEC(owner as JE);
        }

        /// <summary>The parent node, under the name the 3D rectangles read it by.</summary>
        internal JE ChartNodeOwner
        {
            get { return m_owner; }
        }

        /// <summary>Disposing the node, under the name its owners call.</summary>
        internal void TB()
        {
            Dispose();
        }

        /// <summary>
        /// Setting the parent under the name the nodes override (they call it here, then take what they need from
        /// the new parent); the node tree's JE.YEC goes through it.
        /// </summary>
        internal virtual bool YEC(JE parent)
        {
            return SetParent(parent);
        }

        internal virtual bool setParent(JE parent)
        {
            return YEC(parent);
        }

        /// <summary>
        /// Makes ownerNode the owner of this node; the classes taken from 004 override it to pass themselves on to
        /// their own sub-nodes. Tells whether anything changed.
        /// </summary>
        public virtual bool SetSubNodeOwners(IChartNode ownerNode)
        {
            return YEC(ownerNode as JE);
        }

        internal virtual void PropertyWasChanged(object sender, object item, uint flags, string name)
        {
            ReportChange(sender, item, flags, name);
        }

        /// <summary>
        /// The report under the name the classes taken from 004 override (they add their flags, then call it here).
        /// </summary>
        public virtual void ChildPropertyChanged(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        /// <summary>
        /// The report under the name 010's views override (they react to the child, then call it here).
        /// </summary>
        internal virtual void OnChildPropertyChanged(object sender, object item, uint flags, string name)
        {
            ReportChange(sender, item, flags, name);
        }

        internal void ChildPropertyChanged(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        /// <summary>
        /// The report under the name the tile layers, maps, map backgrounds and annotations override (they react, then
        /// call it here); the node tree's JE.WEC goes through it so the overrides take part.
        /// </summary>
        internal virtual void WEC(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void WEC(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal void OnPropertyValueChanged(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void OnPropertyValueChanged(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal virtual void OnPropertyChanged(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void OnPropertyChanged(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal void Change_(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void Change_(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal virtual void NotifyChanged(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void NotifyChanged(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal void Invalidate(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void Invalidate(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal void RaiseEvent(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void RaiseEvent(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal void NotifyChartChanged(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void NotifyChartChanged(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal void FireOnPropertyModified(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void FireOnPropertyModified(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal void FireChangedEvent(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void FireChangedEvent(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal virtual void OnPropertyTreeChange(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void OnPropertyTreeChange(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal void InvokeValueChangedIfNotInitializing(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void InvokeValueChangedIfNotInitializing(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal virtual void PropChanged(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void PropChanged(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal void ViewBaseNotification(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void ViewBaseNotification(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal virtual void notifyEvent(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void notifyEvent(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal virtual void NotifyChange(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void NotifyChange(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal virtual void NodePropertyChanged(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void NodePropertyChanged(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal void OnAxisChanged(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void OnAxisChanged(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal virtual void OnParamsChanged(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }

        internal void OnParamsChanged(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        /// <summary>A change of the node reported to its owner, under the name the titles and fills are told by.</summary>
        internal virtual void OnChange()
        {
            ReportChange(this, this, 0u, "");
        }

        /// <summary>The report under the name AxisBase overrides (it adds its flags, then calls it here).</summary>
        internal virtual void InvalidateComponentBoundsDown(object sender, object item, uint flags, string name)
        {
            ReportChange(sender, item, flags, name);
        }

        /// <summary>
        /// Setting the owner under the names other builds' nodes override (they call it here, then pass themselves
        /// on to their own sub-nodes); each tells whether anything changed.
        /// </summary>
        internal JE Parent
        {
            get { return m_owner; }
        }

        /// <summary>CheckParentSharing under the name the map tiles call it by.</summary>
        internal static bool IJC(JE child, JE newParent)
        {
            return CheckParentSharing(child, newParent);
        }

        /// <summary>
        /// Setting the owner under the names the nodes of other builds override, one overload for each owner type
        /// they take (a node of such a build implements its owner type, so its own sub-nodes pick that overload).
        /// </summary>
        internal virtual bool SetOwner(IChartOwner owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool SetOwner(IChartObject owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool SetOwner(ChartNodeBase owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool SetOwner(INodeOwner owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool SetOwner(IChartNodeOwner owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool SetOwner(OwnedItem owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool AssignOwnerItem(IChartNode owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool ApplyPropertyDependencyChanges(ChartNode owner)
        {
            return YEC(owner);
        }

        /// <summary>The owner node, under the name the fills of another build read it by.</summary>
        internal JE m_pOwner
        {
            get { return m_owner; }
        }

        /// <summary>Setting the owner under the names the polar and round annotations use; tells whether it changed.</summary>
        internal virtual bool Update(Events.UpdateArgs args)
        {
            return YEC(args == null ? null : args.Owner as JE);
        }

        internal virtual bool Update(IChartNode owner)
        {
            return YEC(owner as JE);
        }

        /// <summary>The report under the name the annotations call for their own changes (their parts report through WEC).</summary>
        internal virtual void ForceUpdate(object sender, object item, uint flags, string name)
        {
            ReportChange(sender, item, flags, name);
        }

        /// <summary>The change report (ReportChange) under the name the 3D view overrides (it reacts, then calls it here).</summary>
        internal virtual void m_updateView(object sender, object parameter, uint style, string strParam)
        {
            ReportChange(sender, parameter, style, strParam);
        }

        /// <summary>Asks for the node to be drawn again: a change report to its owner.</summary>
        internal virtual void Invalidate()
        {
            ReportChange(this, this, 0u, "");
        }

        /// <summary>Setting the owner under the name the annotation text styles override; tells whether it changed.</summary>
        internal virtual bool OnChartUpdate(DirtyData owner)
        {
            return YEC(owner as JE);
        }

        /// <summary>The report under the name the 3D walls override (they react, then call it here).</summary>
        internal virtual void SetReferenceToChild(object sender, object item, uint flags, string name)
        {
            ReportChange(sender, item, flags, name);
        }

        /// <summary>Setting the parent under the name AxisBase uses for its tick styles, grids and custom ticks.</summary>
        internal virtual bool SetParentPropertyMap(IPropertyMapParent parent)
        {
            return YEC(parent);
        }

        /// <summary>Setting the owner under the name the 3D walls override; tells whether anything changed.</summary>
        internal virtual bool Validate(JE owner)
        {
            return YEC(owner);
        }

        /// <summary>The report under the name the legend boxes override (they react, then call it here).</summary>
        internal virtual void MouseItemPropertyChanged(object sender, object item, uint flags, string name)
        {
            ReportChange(sender, item, flags, name);
        }

        internal virtual bool SetOwnerRecursive(ChartNode owner)
        {
            return YEC(owner);
        }

        internal virtual bool UpdateOwners(ChartInternals.IOwnerNode owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool InternalObjectHasData(BinaryStorage owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool InternalProcededChanges(IExType1 owner)
        {
            return YEC(owner as JE);
        }

        internal virtual bool OnReferencedNodePropertyChanged(IChartNodeInternal owner)
        {
            return YEC(owner as JE);
        }

        internal void NotifyOwner(object sender, object item, Enum flags, string name = "")
        {
            ReportChange(sender, item, Convert.ToUInt32(flags), name);
        }

        internal void InternalSetModified(object sender, object item, uint flags = 0u, string name = "")
        {
            ReportChange(sender, item, flags, name);
        }
    }
}
