using System;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting.TypeConverters;

namespace Arction.Wpf.Charting {

	/// <summary>
	///Chart base node
	///</summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[System.ComponentModel.Description("Chart base node")]
	public partial class ChartNode : Freezable, IChartNode, global::A.A, IDisposable, IParentNode
	{
		[NonSerialized]
		internal IChartNode owner;
		[NonSerialized]
		internal LightningChart CHART;

		/// <summary>
		/// The owner under the name 011's and 025's nodes read it by.
		/// </summary>
		internal IChartNode m_owner
		{
			get { return owner; }
			set { owner = value; }
		}

		public ChartNode()
		{
		}

		public ChartNode(IChartNode owner)
		{
			this.owner = owner;
			// The chart is resolved once here, so it reflects the owner chain at construction
			// time.
			CHART = FindChart(this);
		}

		// IChartNode Members

		public virtual void ChildPropertyChanged(object relayer, object source, uint flags, string param)
		{
			// A node with no owner drops the notice silently.
			global::A.A ownerNode = owner as global::A.A;
			if (ownerNode != null)
				ownerNode.SDC(relayer, source, flags, param);
		}

		public virtual bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool changed = false;
			// Refusing this as owner keeps FindChart and ChildPropertyChanged from looping on a
			// node that owns itself.
			if ((ownerNode != this) && (owner != ownerNode))
			{
				owner = ownerNode;

				changed = true;
			}

			// The chart is looked up again even when the owner did not change, starting from
			// ownerNode rather than from the stored owner.
			CHART = FindChart(ownerNode);

			return changed;
		}


		// The names 025 and 011 give the two node calls above: a change notice (SDC; 011's yvwgj, 025's titles'
		// SetGraphModified, 025's 3D camera's onDataChanged, pie view's OnNeedRedraw and 3D
		// lights' and legend's SldChtBase_ValueChanged) and the owner link (TDC; 011's SetOwner, 025's RelinkOwner,
		// HandleOwnershipArray, linkToOwner, the pie view's TreeAddOwner, 025's 3D view's
		// SetUtilityFields and SetChart). Overrides of either name take part.

		internal virtual void SDC(object sender, object source, uint flags, string param)
		{
			ChildPropertyChanged(sender, source, flags, param);
		}

		internal virtual bool TDC(global::A.A ownerNode)
		{
			return SetSubNodeOwners(ownerNode as IChartNode);
		}

		internal void yvwgj(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		internal void SetGraphModified(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		internal bool SetOwner(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		// The XY series constructors' name (after their axes are set).
		internal bool PVB(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		internal bool RelinkOwner(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		internal bool HandleOwnershipArray(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		internal bool linkToOwner(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		internal void SDC(object sender, object source)
		{
			SDC(sender, source, 0u, "");
		}

		/// <summary>
		/// Drops what the node has cached for drawing (025's name; the views, axes, legends and annotations override
		/// it).
		/// </summary>
		internal virtual void GEC()
		{
			// The base node caches nothing for drawing; the nodes that do override this.
		}

		// The bounds' notice after deserialization: the values changed.
		internal static void DeserNotify(ChartNode node)
		{
			node.SendDataChangingMessage(node, node, 0, "");
		}

		// Other names of the change notice (025's FenteTo options and event markers, which override it; polar
		// bounds; 011's Smith data cursor).
		internal virtual void NotifyChanged(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		internal void NotifyChanged(uint flags)
		{
			SDC(this, this, flags, "");
		}

		internal void SendDataChangingMessage(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		internal void DoGlobalOnAttributeChanged(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		/// <summary>
		/// Prepares the node for the renderer; true when something was changed (the event markers and their fills
		/// override it).
		/// </summary>
		internal virtual bool Init(Arction.RenderingDefinitions.CRenderingInterface renderer)
		{
			// The base node needs nothing from the renderer.
			return false;
		}

		// 025's FenteTo legend's names of the two node calls (it overrides both).
		internal virtual bool SetParent(ChartNode ownerNode)
		{
			return TDC(ownerNode);
		}

		internal virtual void ParentChild_ChildPropertyValueChanged(object sender, object child, uint flags, string param)
		{
			SDC(sender, child, flags, param);
		}

		// 011's data cursors' name of the owner link (the cursors override it; their results, configurations and
		// point styles are linked with it).
		internal virtual bool BindTo_Override(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		/// <summary>Sets a field to a value; true when the value changed (the caller raises the change notice).</summary>
		internal static bool SetValue<T>(ref T field, T value)
		{
			if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value))
				return false;
			field = value;
			return true;
		}

		// The map classes' names of the two node calls (CityOptions, PopulationCategory).
		internal bool SetParentChartNode(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		internal void SetModified(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		/// <summary>
		/// Checks the node's settings and links; true when something was changed. Nodes with sub-nodes to check
		/// override it (CityOptions).
		/// </summary>
		internal virtual bool Validate(VerifyLogic verifyLogic)
		{
			// The base node has no settings or sub-nodes to check.
			return false;
		}

		// 011's name (the drawing code links series, markers, annotations and their styles to the view with it).
		internal bool yvwgk(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		// 025's other name of the owner (event markers, FenteTo options).
		internal IChartNode ParentNode
		{
			get { return owner; }
		}

		// 025's name of the owner (ranges, fills, legend boxes and annotation styles read and set it).
		internal IChartNode F
		{
			get { return owner; }
			set { owner = value; }
		}

		// The chart under the names the XY classes give it (012's axes and series B, m_chart, _chart; 025's
		// OwnerChart).
		internal LightningChart B
		{
			get { return CHART ?? FindChart(this); }
		}

		internal LightningChart m_chart
		{
			get { return B; }
			set { CHART = value; }
		}

		internal LightningChart _chart
		{
			get { return B; }
		}

		internal LightningChart OwnerChart
		{
			get { return B; }
		}

		// 025's name of the chart (the views, render options and rendering layers).
		internal LightningChart H
		{
			get { return B; }
		}

		// 025's XY view names of the two node calls.
		internal void ChainInvalidate(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		// The round-view points' name of the change notice.
		internal void OnPropertyChanged(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		// The grid options' name of the change notice; they override it to mark their owner's grid before
		// passing the notice on.
		internal virtual void OnChange(object sender, object oInitiator, uint mask, string sPathEnd)
		{
			SDC(sender, oInitiator, mask, sPathEnd);
		}

		// 012's annotations' names of the change notice of their point and size nodes.
		internal void WRB()
		{
			SDC(this, this, 0, "");
		}

		internal void RaiseValueChanged()
		{
			SDC(this, this, 0, "");
		}

		internal void UpdateHandlersForAllOwners()
		{
			SDC(this, this, 0, "");
		}

		// The grid options' name of the owner link, after deserialization.
		internal bool SetReferenceToOwner(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		// The owner under the name the 025 nodes read it by.
		internal IChartNode Owner
		{
			get { return owner; }
		}

		// The grid options' name of their owner node.
		internal ChartNode m_Owner
		{
			get { return owner as ChartNode; }
		}

		internal bool ChainAttach(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		/// <summary>
		/// Brings the node up to the view's settings; true when something was changed. The nodes that
		/// follow the view's theme override it.
		/// </summary>
		internal virtual bool DoThemeCheck(Arction.Wpf.Charting.Views.ViewXY.ViewXY view)
		{
			// The base node has no themed colours.
			return false;
		}

		internal bool TreeAddOwner(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		// The titles' and fills' names of the owner link (SetPropertiesOwner) and of the change notice
		// (SetChanged, SetModified, NotifyChange), and the owner under the name OwnerNode.
		internal bool SetPropertiesOwner(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		internal void SetChanged(object sender, object source)
		{
			SDC(sender, source, 0, "");
		}

		internal void SetModified(uint flags)
		{
			SDC(this, this, flags, "");
		}

		internal void NotifyChange(uint flags)
		{
			SDC(this, this, flags, "");
		}

		internal object OwnerNode
		{
			get { return owner; }
		}

		// The zoom options' name of the owner link, and the change notices of the render options, legend
		// scales and zoom options (PerformAction, FireEvents, NotifyNodeChanged); ParentChart is the chart.
		internal bool SetOwners(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		internal void PerformAction(object sender, object source, ChartModificationFlags flags, string param)
		{
			SDC(sender, source, (uint)flags, param);
		}

		internal void FireEvents(object sender, object source, FiredEvent firedEvent, string param)
		{
			SDC(sender, source, 0, param);
		}

		internal void NotifyNodeChanged(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		// The series' names of the change notice with flags only.
		internal void FireGeneralPropertyChanged(uint flags)
		{
			SDC(this, this, flags, "");
		}

		internal void PropertyChangedInvalidate(uint flags)
		{
			SDC(this, this, flags, "");
		}

		internal void ScrollPropertyChanged(uint flags)
		{
			SDC(this, this, flags, "");
		}

		internal void NotifyPropertyChanged(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		internal void Invalidate(uint flags)
		{
			SDC(this, this, flags, "");
		}

		// The same with no flags (the font change notice asks a polar view and an annotation so).
		internal void Invalidate()
		{
			SDC(this, this, 0, "");
		}

		internal void NotifyPropertyChanged()
		{
			SDC(this, this, 0, "");
		}

		internal void NotifyPropertyChanged(uint flags)
		{
			SDC(this, this, flags, "");
		}

		internal void InvalidateParentProperty(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		// The fonts' name of the owner link.
		internal bool AddOwner(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		/// <summary>
		/// Sets the design-time defaults of the node (for the owner given); true when something changed. The
		/// titles and offsets override it; the base node has none.
		/// </summary>
		internal virtual bool SetDesignTimeDefaults(ChartNode owner)
		{
			// The base node has no design-time defaults.
			return false;
		}

		// 012's change notice with flags only.
		internal void FQB(uint flags)
		{
			SDC(this, this, flags, "");
		}

		// 012's polar axis' name of the change notice with flags only.
		internal void RaisePropertyChanged(uint flags)
		{
			SDC(this, this, flags, "");
		}

		internal bool SetUtilityFields(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		internal bool SetChart(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		internal void onDataChanged(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		internal void OnNeedRedraw(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		internal void SldChtBase_ValueChanged(object sender, object source, uint flags, string param)
		{
			SDC(sender, source, flags, param);
		}

		void global::A.A.SDC(object sender, object value, uint flags, string name)
		{
			SDC(sender, value, flags, name);
		}

		bool global::A.A.TDC(global::A.A node)
		{
			return TDC(node);
		}

		LightningChart global::A.A.RDC
		{
			get { return FindChart(this); }
		}

		global::A.A global::A.A.QDC
		{
			get { return owner as global::A.A; }
		}

		/// <summary>
		///Releases the node's resources.
		///</summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		///Releases the node's resources; the base node holds none.
		///</summary>
		protected virtual void Dispose(bool disposing)
		{
			// The base node holds no resources; the nodes that do override this.
		}

		/// <summary>
		///Find top most node by chasing owners. And if top most is LightningChartUltimate then return it.
		///</summary>
		internal static LightningChart FindChart(object o)
		{
			//Descend eventual node chain upto top most node
			while (o != null && o is ChartNode)
				o = (o as ChartNode).owner;

			//If top most node is LightningChartUltimate then it is the parent chart instance.
			return (o != null && o is LightningChart) ? (o as LightningChart) : null;
		}

		/// <summary>The chart at the top of the node's owner chain (null when it is not in a chart); FindChart's other names.</summary>
		internal static LightningChart GetOwnerChart(object o)
		{
			return FindChart(o);
		}

		// The chart under the names the annotation styles, zoom options and map classes give it.
		internal LightningChart ParentChart
		{
			get { return B; }
		}

		internal static LightningChart EQB(object o)
		{
			return FindChart(o);
		}

		internal static LightningChart FindChartNode(object o)
		{
			return FindChart(o);
		}

		internal static LightningChart FindOwnerControl(object o)
		{
			return FindChart(o);
		}

		// The chart as the chart exception reads it.
		internal LightningChart Chart
		{
			get { return B; }
		}

		internal void ChangesMade(uint flags)
		{
			ChildPropertyChanged(this, this, flags, "");
		}

		internal void NotifyOwnerChartChanged(uint flags)
		{
			ChildPropertyChanged(this, this, flags, "");
		}

		internal static LightningChart getLCU(object o)
		{
			return FindChart(o);
		}

		internal static LightningChart GetParentLightningChart(object o)
		{
			return FindChart(o);
		}

		internal static LightningChart GetParentChart(object o)
		{
			return FindChart(o);
		}

		internal static LightningChart GetChart(object o)
		{
			return FindChart(o);
		}

		internal static LightningChart GetLightningChartUltimate(object o)
		{
			return FindChart(o);
		}

		// Freezable

		/// <summary>
		///Return a new ChartNode (override)
		///</summary>
		protected override Freezable CreateInstanceCore()
		{
			return new ChartNode();
		}
		/// <summary>
		///CloneCore.
		///</summary>
		protected override void CloneCore(Freezable sourceFreezable)
		{
			base.CloneCore(sourceFreezable);
			WritePreamble();
			ClonePrivates(sourceFreezable);
			WritePostscript();
		}
		/// <summary>
		///CloneCurrentValueCore
		///</summary>
		protected override void CloneCurrentValueCore(Freezable sourceFreezable)
		{
			base.CloneCurrentValueCore(sourceFreezable);
			WritePreamble();
			ClonePrivates(sourceFreezable);
			WritePostscript();
		}
		/// <summary>
		///GetAsFrozenCore.
		///</summary>
		protected override void GetAsFrozenCore(Freezable sourceFreezable)
		{
			WritePreamble();
			ClonePrivates(sourceFreezable);
			WritePostscript();
			// Unlike the clone overrides, the links are copied before the base call.
			base.GetAsFrozenCore(sourceFreezable);
		}
		/// <summary>
		///GetCurrentValueAsFrozenCore
		///</summary>
		protected override void GetCurrentValueAsFrozenCore(Freezable sourceFreezable)
		{
			WritePreamble();
			ClonePrivates(sourceFreezable);
			WritePostscript();
			base.GetCurrentValueAsFrozenCore(sourceFreezable);
		}
		/// <summary>
		///Copies the owner and chart references of sourceFreezable to this instance.
		///</summary>
		protected virtual void ClonePrivates(Freezable sourceFreezable)
		{
			// The source must be a ChartNode, or src is null and the next line throws.
			ChartNode src = sourceFreezable as ChartNode;
			
			// The copy shares the source's owner, so change notices from the clone go to the same
			// owner node.
			owner = src.owner;
			CHART = src.CHART;
		}

	}


	/// <summary>
	///Mouse object. This is base class to everything mouse>mouse hovering/detection related.
	///</summary>
	[TypeConverter(typeof(GeneralTypeConverter))]
	[Serializable]
	public partial class MouseObject : ChartNode
	{
		/// <summary>
		///Some containing Mouse Object to pass upwards from top most chart component..
		///</summary>
		internal object Item;

		/// <summary>
		/// The state of an item that did not take the mouse (025's 3D view compares an item's state with it).
		/// </summary>
		internal const MouseItemBase.ObjectMouseState NONE = MouseItemBase.ObjectMouseState.Idle;

		/// <summary>
		///Tag. Freely assignable object.
		///</summary>
		[System.ComponentModel.Description("Tag. Freely assignable object.")]
		public object Tag;

		internal MouseObject()
		{
		}

		/// <summary>
		/// Raises the item's pending mouse events after a mouse pass; true when one was handled. A plain mouse object
		/// has no events (the mouse items override it).
		/// </summary>
		internal virtual bool DoItemEvents()
		{
			// A plain mouse object raises no item events.
			return false;
		}

		internal MouseObject(IChartNode owner)
			: base(owner)
		{
		}

		/// <summary>
		///Returns true if the contained item is a MouseObject that is itself a look item.
		///</summary>
		internal virtual bool IsLookItem()
		{
			// Recurses through nested items; the chain of items must end for this to return.
			return (Item is MouseObject) && (Item as MouseObject).IsLookItem();
		}

		/// <summary>
		///Return a new instance. 
		///</summary>
		protected override Freezable CreateInstanceCore()
		{
			// The owner is left null here; ClonePrivates fills it from the source.
			return new MouseObject(null);
		}

		/// <summary>
		///Copies the item and tag of sourceFreezable to this instance.
		///</summary>
		protected override void ClonePrivates(Freezable sourceFreezable)
		{
			base.ClonePrivates(sourceFreezable);

			MouseObject src = sourceFreezable as MouseObject;
			
			Item = src.Item;
			Tag = src.Tag;
		}
	}
}
