/*
 * An ordered, observable list of field definitions. Callers create new entries through Add, from
 * an object type, a value kind and a name, rather than inserting finished definition objects.
 */
using System;
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data.Fitness.CustomData
{
    public interface ICustomDataFieldDefinitionList : IEnumerable<ICustomDataFieldDefinition>, INotifyCollectionChanged<ICustomDataFieldDefinition>
    {
        int Count { get; }
        void Clear();
        bool Contains(ICustomDataFieldDefinition item);
        bool Remove(ICustomDataFieldDefinition item);
        ICustomDataFieldDefinition this[int index] { get; }
        int IndexOf(ICustomDataFieldDefinition item);
        void RemoveAt(int index);
        ICustomDataFieldDefinition Add(ICustomDataFieldObjectType objectType, ICustomDataFieldDataType dataType, string name);
        /// <summary>
        /// Works like the overload above, except that the caller supplies the definition's
        /// identifier.
        /// </summary>
        ICustomDataFieldDefinition Add(Guid id, ICustomDataFieldObjectType objectType, ICustomDataFieldDataType dataType, string name);
        /// <summary>
        /// Reordering works on the item itself rather than on its index.
        /// </summary>
        bool MoveUp(ICustomDataFieldDefinition dataFieldDefinition);
        bool MoveDown(ICustomDataFieldDefinition dataFieldDefinition);
    }
}
