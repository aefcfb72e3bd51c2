/*
 * Lists the ways a custom data field group can be aggregated, and turns each way into display text
 * by looking up a resource string whose key is built from the enum member's name.
 */
using System.Text;

namespace DravoVanSoftware.Common.Data.Fitness.CustomData
{
    public class CustomDataFieldGroupAggregation
    {
        
        #region Public Enums
        public enum AggregationType
        {
            Blank,
            SameOrMultiple,
            Count,
            Sum,
            Minimum,
            Maximum,
            First,
            Last,
            Average,
            TimeWeightedAverage,
        }
        #endregion

        #region Public Methods
        public static string Label(CustomDataFieldGroupAggregation.AggregationType type)
        {
            // The key is the prefix plus the member name, so Sum looks up
            // CustomDataField_AggregationType_Sum; renaming a member needs a matching resource,
            // and ResourceManager.GetString returns null when no entry exists.
            return DravoVanSoftware.Common.Properties.Resources.ResourceManager.GetString("CustomDataField_AggregationType_" + type.ToString());
        }

        #endregion
    }
}
