/*
 * Describes a kind of custom field value: its identity, which group aggregations it allows, and
 * how a value is loaded from and stored in XML.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data.Fitness.CustomData
{
    public interface ICustomDataFieldDataType
    {
        Guid Id { get; }
        string Name { get; }
        /// <summary>
        /// Both aggregation members take the field definition, so their answers can differ from one
        /// field to another.
        /// </summary>
        IList<CustomDataFieldGroupAggregation.AggregationType> ValidAggregationTypes(ICustomDataFieldDefinition fieldDefinition);
        CustomDataFieldGroupAggregation.AggregationType DefaultAggregationType(ICustomDataFieldDefinition fieldDefinition);
        object LoadValue(XmlElement element);
        void StoreValue(XmlElement element, object value);
    }
}
