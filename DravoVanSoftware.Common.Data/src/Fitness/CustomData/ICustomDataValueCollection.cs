/*
 * Reads and writes an object's custom field values, keyed by their field definition.
 */
namespace DravoVanSoftware.Common.Data.Fitness.CustomData
{
    public interface ICustomDataValueCollection
    {
        object GetCustomDataValue(ICustomDataFieldDefinition fieldDefinition);
        void SetCustomDataValue(ICustomDataFieldDefinition fieldDefinition, object value);
    }
}
