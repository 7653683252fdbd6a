/*
 * Stores reference-counted DisposableItem objects in a growable array and hands out their slot
 * indexes as IDs. AddItem puts an item in a freed slot or after _last and counts one reference.
 * AddRef, and AddItem with AssumeNew false, add references. DisposeItem drops one reference and
 * disposes the item at zero, queueing its slot for reuse. _items, _last and the free-ID list are
 * shared state changed while a spin lock is held; when the lock can't be taken, those methods do
 * nothing and return 0, -1 or null. Dispose force-frees the items and then drops both arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Arction.RenderingEngine
{
	public class DisposableContainer<T> where T: DisposableItem
	{

		/// <summary>
		/// Slot i holds the item whose ID is i; null marks a free slot.
		/// </summary>
		private T[] _items;
		/// <summary>
		/// Highest occupied index, or -1 when empty; new items are appended at _last + 1.
		/// </summary>
		private int _last = -1;
		protected static bool bAllowDangeroseAsserts = false;


		private int _capacity = 10;


		/// <summary>
		/// Indexes of freed slots below _last, which AddItem reuses before appending.
		/// </summary>
		private List<int> _emptyIDs = null;



		private System.Threading.SpinLock _lock = new System.Threading.SpinLock();



		public uint m_uiFrame = 0;



		public DisposableContainer()
		{

			_items = new T[_capacity];
			_emptyIDs = new List<int>(10);

		}


		private void DisposeContainer(bool disposing)
		{

			if (disposing) FreeItems(true);

			_emptyIDs = null;
			_items = null;
		}

        public void Dispose()
		{
            GC.SuppressFinalize(this);
            DisposeContainer(true);
        }


		/// <summary>
		/// Makes retries + 1 attempts (6 by default), each waiting up to 1 ms; exceptions from
		/// TryEnter are ignored, and false is returned if the lock was never taken.
		/// </summary>
		private bool TryLock(int retries = 5)
		{
			bool locked = false;
			for (int i = retries; 0 <= i; i--)
			{

				try
				{
					_lock.TryEnter(1, ref locked);
					if (locked) return locked;
                }
                catch { }

            }
            return locked;

		}

		private void Unlock() { _lock.Exit(); }



		/// <summary>
		/// Drops one reference from every stored item and disposes those at zero, or all items when
		/// force is set. Afterwards the free-ID list and _last are rebuilt from the remaining items,
		/// so the next new slot is 0 when none remain.
		/// </summary>
		public int FreeItems(bool force = false)
		{

			int freed = 0;
			if (TryLock())
			{
                for (int i = 0; i < _items.Length; i++)
                {
                    if (_items[i] != null)
                    {

                        _items[i].RefCount--;

                        if (_items[i].RefCount <= 0 || force)
                        {
                            _items[i].Dispose();
                            _items[i] = null;
                            freed++;


                        }

                    }
                }

                // Example: items in slots 0, 1 and 2 with slot 1 freed give _last 2 and free IDs
                // {1}; if slot 2 is freed as well, _last becomes 0 and there are no free IDs.
                _emptyIDs.Clear();
                _last = -1;
                for (int i = 0; i < _items.Length; i++)
                    if (_items[i] != null) _last = i;
                for (int i = 0; i < _last; i++)
                    if (_items[i] == null) _emptyIDs.Add(i);

                Unlock();

                return freed;
            }
			return 0;


        }


		public int AddItem(T item, bool AssumeNew = true)
		{
			// With AssumeNew false, an item already stored is not added twice: its existing ID
			// gets one more reference, and GetID and AddRef each take the lock separately.
			if (AssumeNew == false)
			{
				int id = GetID(item);
				if (0 <= id)
				{
					AddRef(id);
					return id;
				}
			}

			if (TryLock())
			{
                int index = _last + 1;
                bool reused = false;
                int next = 0;

                // Free IDs are popped from the front and an entry whose slot is occupied again is
                // discarded; if no empty slot is found, the item is appended after _last.
                while (0 < _emptyIDs.Count && next < _emptyIDs.Count)
                {
                    index = _emptyIDs[next];

                    _emptyIDs.RemoveAt(next);

                    if (_items[index] == null || (_items[index] as TextureUVBase).IsDisposed)
                    {
                        if (_items[index] == null)
                        {
                            reused = true;
                            break;
                        }
                    }

                }
                if (reused == false) index = _last = _last + 1;

                // Grows by 5 slots when _last reaches capacity; for example, the 11th appended
                // item sets _last to 10 and resizes the array from 10 to 15.
                if (_capacity <= _last)
                {
                    _capacity += 5;
                    Array.Resize(ref _items, _capacity);
                }


                if (_items[index] == null || (_items[index] as TextureUVBase).IsDisposed)
                {
                    _items[index] = item;
                   

                }
                else
                {
                    _items[index] = item;
                }

                // The container's reference is counted on the item, and the slot index is stored
                // back on it as its ID.
                item.RefCount++;
                item.ID = index;

                Unlock();

                return index;
            }

			return -1;
		

		}

		public void AddRef(int id, int count = 1)
		{

			if (TryLock())
			{
                if (0 <= id && _items[id] != null) _items[id].RefCount += count;
                Unlock();
            }




		}

		public T GetItem(int id)
		{
			if (id < 0) return null;

			if (TryLock())
			{
                // An item disposed outside the container is noticed here: its slot is cleared and
                // queued for reuse, so null is returned.
                if (_items[id] != null && _items[id].IsDisposed)
                {

                    _emptyIDs.Add(id);
                    _items[id] = null;
                }

                Unlock();

                return _items[id];
            }
			return null;



		}

		public int GetID(T item)
		{
			// Linear scan using Equals; returns -1 for a null or disposed item, for an item not
			// found, or when the lock isn't acquired.
			if (item == null || item.IsDisposed) return -1;

			int id = -1;
			if (TryLock())
			{
                for (int i = 0; i < _items.Length; i++)
                {
                    if (_items[i] != null)
                    {
                        if (_items[i].Equals(item))
                        {
                            id = i;
                            break;
                        }
                    }
                }

                Unlock();
            }

            


			return id;

		}


		/// <summary>
		/// Resets the caller's ID to -1 after releasing it, so the same variable can't release the
		/// slot again.
		/// </summary>
		public void DisposeItem(ref int id)
		{
			DisposeItem(id);
			id = -1;
		}


		public void DisposeItem(int id)
		{
			if (id < 0) return;



			// These checks run before the lock is taken, and the slot is checked again once it is
			// held.
			if (this._items == null) return;


			if (this._items[id] == null) return;


			if (TryLock())
			{

				if (_items[id] != null)
				{

					DisposableItem item = _items[id];
					item.RefCount--;


					// A count below zero only clears the slot; at exactly zero the item is
					// disposed unless it already was, and its ID is queued once for reuse.
					if (_items[id].RefCount < 0)
					{
						_items[id] = null;
					}
					else if (_items[id].RefCount == 0)
					{
						var o = _items[id];
						_items[id] = null;

						if (!o.IsDisposed)
							o.Dispose();

						if (!_emptyIDs.Contains(id))
							_emptyIDs.Add(id);
					}

				}

                Unlock();
            }



        }

	}
}
