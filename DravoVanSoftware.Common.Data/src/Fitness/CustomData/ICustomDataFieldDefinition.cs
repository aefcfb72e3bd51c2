/*
 * Describes one user-defined field: a fixed identity and owning object type, plus an editable
 * value kind, name, aggregation, options and creator, all with change notification.
 */
using System;
using System.ComponentModel;

namespace DravoVanSoftware.Common.Data.Fitness.CustomData
{
    public interface ICustomDataFieldDefinition : INotifyPropertyChanged
    {
        Guid Id { get; }
        ICustomDataFieldObjectType ObjectType { get; }
        ICustomDataFieldDataType DataType { get; set; }
        string Name { get; set; }
        CustomDataFieldGroupAggregation.AggregationType GroupAggregation { get; set; }
        string Options { get; set; }
        Guid CreatedBy { get; set; }
    }
}
