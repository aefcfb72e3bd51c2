/*
 * A list wrapper that raises a CollectionChanged event after each change, carrying the action plus
 * the added and removed items. Reads and searches go straight to the inner list. Add, Insert,
 * RemoveAt, Remove, the indexer setter, Clear, MoveUp and MoveDown change the list first and then
 * notify, with Remove, MoveUp and MoveDown notifying only when something was removed or moved. The
 * event arguments are built only when a handler is attached. Handlers run synchronously on the
 * calling thread, with the collection as sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data
{
    public class NotifyCollectionChangedEventArgs<T> : System.EventArgs
    {
        private NotifyCollectionChangedAction action = NotifyCollectionChangedAction.Reset;
        private IList<T> newItems = new List<T>();
        private IList<T> oldItems = new List<T>();

        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList<T> newItems, IList<T> oldItems)
        {
            this.action = action;
            // Null item lists are replaced by empty lists, so handlers can read NewItems and
            // OldItems without null checks.
            if (newItems != null)
                this.newItems = newItems;
            if (oldItems != null)
                this.oldItems = oldItems;
        }

        public NotifyCollectionChangedAction Action
        {
            get { return action; }
        }

        public IList<T> NewItems
        {
            get { return newItems; }
        }

        public IList<T> OldItems
        {
            get { return oldItems; }
        }
    }

    public class ObservableCollection<T> : ICollection<T>, IList<T>, INotifyCollectionChanged<T>
    {
        // can't change, because the IList interface doesn't allow for type of IList
        private IList<T> theList = new List<T>();

        public ObservableCollection()
        {
        }

        /// <summary>
        /// Backing delegate for CollectionChanged; null means no handler is attached, and each
        /// mutator checks it before building event arguments.
        /// </summary>
        private NotifyCollectionChangedEventHandler<T> collectionChanged;

        public event NotifyCollectionChangedEventHandler<T> CollectionChanged
        {
            add
            {
                collectionChanged += value;
            }
            remove
            {
                collectionChanged -= value;
            }

        }

        #region IList<T> Members

        public int IndexOf(T item)
        {
            return theList.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            // List.Insert throws for an out-of-range index before any event is raised.
            theList.Insert(index, item);			

			if(collectionChanged != null)
				collectionChanged(this, new NotifyCollectionChangedEventArgs<T>(NotifyCollectionChangedAction.Add, new T[]{item}, null));
        }

        public void RemoveAt(int index)
        {
			// The item is read before removal so it can be reported as the old item. A bad index
			// throws here, leaving the list unchanged and raising no event.
			T item = theList[index];
			
            theList.RemoveAt(index);

			if(collectionChanged != null)
				collectionChanged(this, new NotifyCollectionChangedEventArgs<T>(NotifyCollectionChangedAction.Remove, null, new T[]{item}));
		}

        public T this[int index]
        {
            get
            {
                return theList[index];
            }
            set
            {
   				// The replaced item is captured so the Replace event can report both the old and
   				// the new value.
   				T oldItem = theList[index];
				
                theList[index] = value;

				if(collectionChanged != null)
					collectionChanged(this, new NotifyCollectionChangedEventArgs<T>(NotifyCollectionChangedAction.Replace, new T[]{value}, new T[]{oldItem}));
           }
        }

        #endregion
        #region ICollection<T> Members

        public void Add(T item)
        {
			theList.Add(item);

			if(collectionChanged != null)
				collectionChanged(this, new NotifyCollectionChangedEventArgs<T>(NotifyCollectionChangedAction.Add, new T[]{item}, null));
        }

        public void Clear()
        {
			// When a handler is attached, the old inner list itself becomes OldItems. Replacing
			// theList with a new list, instead of clearing it, keeps those items intact for the
			// handler. The event is a Remove whose NewItems is the new, empty live list.
			IList<T> oldItems = new List<T>();
			if(collectionChanged != null)
			{
				oldItems = theList;
			}
            theList = new List<T>();

			if(collectionChanged != null)
				collectionChanged(this, new NotifyCollectionChangedEventArgs<T>(NotifyCollectionChangedAction.Remove, theList, oldItems));
		}

        public bool Contains(T item)
        {
            return theList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            theList.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return theList.Count; }
        }

        public bool IsReadOnly
        {
            get { return theList.IsReadOnly; }
        }

        public bool Remove(T item)
        {
            // Only the first equal item is removed, and no event is raised when nothing matched.
            if (theList.Remove(item))
			{
				if(collectionChanged != null)
					collectionChanged(this, new NotifyCollectionChangedEventArgs<T>(NotifyCollectionChangedAction.Remove, null, new T[]{item}));
				
				return true;
			}
            return false;
        }

        #endregion
        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return theList.GetEnumerator();
        }

        public virtual bool MoveUp(T item)
        {
            // IndexOf and the following Remove both act on the first equal item, so with
            // duplicates the first occurrence is the one that moves.
            int index = theList.IndexOf(item);
            if (index > 0)
            {
				IList<T> oldItems = new List<T>();
				if(collectionChanged != null)
					oldItems = new List<T>(theList);

				theList.Remove(item);
                theList.Insert(index-1, item);

				if(collectionChanged != null)
					collectionChanged(this, new NotifyCollectionChangedEventArgs<T>(NotifyCollectionChangedAction.Move, theList, oldItems));
 
                return true;
            }

            return false;
        }

        public virtual bool MoveDown(T item)
        {
            int index = theList.IndexOf(item);
            // The last item, or an item not found, returns false without raising an event.
            if (index >= 0 && index < theList.Count-1)
            {
				IList<T> oldItems = new List<T>();
				if(collectionChanged != null)
					oldItems = new List<T>(theList);

				theList.Remove(item);
                // After removal the list is one shorter. Moving b in a, b, c leaves a, c; index 2
                // is not below the count of 2, so b is appended, giving a, c, b.
                if (index+1 < theList.Count)
                    theList.Insert(index+1, item);
                else
                    theList.Add(item);

				if(collectionChanged != null)
					collectionChanged(this, new NotifyCollectionChangedEventArgs<T>(NotifyCollectionChangedAction.Move, theList, oldItems));
 
				return true;
            }

            return false;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return theList.GetEnumerator();
        }

        #endregion
    }
}
