/*
 * Checks the standard custom-data field types and object types, the labels of the aggregation and
 * swim-stroke enums, and that the logger writes errors to its log file.
 */
using System.Linq;
using System.Xml;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Fitness.CustomData;
using Xunit;

namespace DravoVanSoftware.Common.Data.Tests
{
    public class CustomDataTests
    {
        [Fact]
        public void StandardTypesStoreAndLoadTheirValues()
        {
            ICustomDataFieldDataType number = CustomDataFieldDefinitions.StandardDataType(CustomDataFieldDefinitions.StandardDataTypes.NumberDataTypeId);
            ICustomDataFieldDataType text = CustomDataFieldDefinitions.StandardDataType(CustomDataFieldDefinitions.StandardDataTypes.TextDataTypeId);
            // The number type is expected second in the list of all standard types, and to be the
            // same instance that StandardDataType returns for its id.
            Assert.Same(number, CustomDataFieldDefinitions.AllStandardDataTypes.ElementAt(1));
            Assert.Equal("Number", number.Name);

            XmlElement element = new XmlDocument().CreateElement("value");
            number.StoreValue(element, 12.5);
            Assert.Equal(12.5, System.Convert.ToDouble(number.LoadValue(element)));
            XmlElement empty = new XmlDocument().CreateElement("value");
            text.StoreValue(empty, null);
            // A null stored into a fresh element reads back as null, not as an empty string.
            Assert.Null(text.LoadValue(empty));

            Assert.NotNull(CustomDataFieldDefinitions.StandardObjectType(typeof(IActivity)));
            // A type that has no standard object type, here string, gives null instead of
            // throwing.
            Assert.Null(CustomDataFieldDefinitions.StandardObjectType(typeof(string)));
            Assert.Equal("Sum", CustomDataFieldGroupAggregation.Label(CustomDataFieldGroupAggregation.AggregationType.Sum));
            Assert.Equal("Drill", SwimStroke.Label(SwimStroke.Type.Drill));
        }

        [Fact]
        public void LoggerWritesErrorsWithNoPathSet()
        {
            // Nothing sets a log path first, so the message must appear in the file that
            // Logger.LogFilePath names by default.
            Logger.GetLogger(GetType()).Error(new System.Exception("push failed"));
            Assert.Contains("push failed", System.IO.File.ReadAllText(Logger.LogFilePath));
        }
    }
}
