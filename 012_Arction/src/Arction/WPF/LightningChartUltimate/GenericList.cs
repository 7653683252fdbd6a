using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Arction.Wpf.Charting
{
	/// Class that implements ObservableCollection. ObservableCollection fires events when list is changed.
	public partial class GenericList<T> : ObservableCollection<T>, IChartNode
	{
		IChartNode owner;
		bool fRaiseListChangedEvents = true;					
						
		/// Creates a new instance of the List.
		public GenericList()
		{
		}

		/// Specifies the initial list to use.
		public GenericList(System.Collections.Generic.IList<T> list) : base(list)
		{
			
		}

		/// Create child node
		public GenericList(IChartNode owner)
		{
			this.owner = owner;
		}	

		/// <summary>
		/// Gets or sets if raise events when list is changed.
		/// </summary>
		[Description("Gets or sets if raise events when list is changed.")]
		[DefaultValue(true)]
		public bool RaiseListChangedEvents
		{
			get { return fRaiseListChangedEvents; }
			set { fRaiseListChangedEvents = value; }
		}

		/// <summary>
		/// Raises the collection changed event and notifies the owner, if events are enabled.
		/// </summary>
		protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// When off, neither CollectionChanged listeners nor the owner hear of the change, and
			// it is not replayed when turned back on.
			if (fRaiseListChangedEvents)
			{
				base.OnCollectionChanged(e);
				if(owner != null)
				{
					(owner as global::A.A)?.SDC(this, this, 0, "");
				}
			}
		}

		/// Called when collection or any of the child objects of it changes its property.
		public void ChildPropertyChanged(object relayer, object source, uint flags, String param)
		{
			if (owner != null)
			{
				// The incoming relayer, source, flags and param are dropped; the owner always sees
				// this list as the source.
				(owner as global::A.A)?.SDC(this, this, 0, "");
			}
		}


		/// <summary>
		/// Set subnode owner
		/// </summary>
		public bool SetSubNodeOwners(IChartNode ownerNode)
		{
			bool changed = false;
			// A list is never made its own owner; that call returns false and keeps the current
			// owner.
			if (this != ownerNode)
			{
				if (owner != ownerNode)
				{
					owner = ownerNode;
					changed = true;
				}
			}
			return changed;
		}
	}
}
