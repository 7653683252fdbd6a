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
	public class ChartNode : Freezable, IChartNode, global::A.A, IDisposable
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
		}

		internal LightningChart _chart
		{
			get { return B; }
		}

		internal LightningChart OwnerChart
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

		internal bool ChainAttach(global::A.A ownerNode)
		{
			return TDC(ownerNode);
		}

		internal bool TreeAddOwner(global::A.A ownerNode)
		{
			return TDC(ownerNode);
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

		internal static LightningChart FindChartNode(object o)
		{
			return FindChart(o);
		}

		/// <summary>Tells the owners that the node changed (025's titles and shadows, 012's titles and options).</summary>
		internal void SetChanged(object sender, object source)
		{
			ChildPropertyChanged(sender, source, 0u, "");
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

		internal static LightningChart GetParentChart(object o)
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
	public class MouseObject : ChartNode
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
			return new MouseObject((IChartNode)null);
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
