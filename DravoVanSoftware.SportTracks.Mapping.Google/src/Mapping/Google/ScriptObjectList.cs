/*
 * Wraps a list of objects in a COM-visible class whose Count, Item and Add are plain methods, so
 * COM callers can read and extend the list.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DravoVanSoftware.SportTracks.Mapping.Google
{
    [ComVisible(true)]
    public class ScriptObjectList
    {
        private IList<object> items;

        public ScriptObjectList() 
        { 
            this.items = new List<object>(); 
        }
        
        /// <summary>
        /// Stores the given list itself, so Add also changes the caller's list.
        /// </summary>
        public ScriptObjectList(IList<object> items) 
        { 
            this.items = items; 
        }
        
        public int Count() 
        { 
            return items.Count; 
        }
        
        /// <summary>
        /// An index outside 0..Count()-1 throws from the underlying list.
        /// </summary>
        public object Item(int index) 
        { 
            return items[index]; 
        }
        
        public void Add(object item)
        {
            items.Add(item);
        }
    }
}
