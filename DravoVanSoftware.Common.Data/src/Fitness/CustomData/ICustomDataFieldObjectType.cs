/*
 * Pairs a runtime Type with a name for custom fields.
 */
using System;

namespace DravoVanSoftware.Common.Data.Fitness.CustomData
{
    public interface ICustomDataFieldObjectType
    {
        Type Type { get; }
        string Name { get; }
    }
}
