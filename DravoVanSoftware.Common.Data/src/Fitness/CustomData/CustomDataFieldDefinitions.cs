using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Properties;
using System.Xml;

namespace DravoVanSoftware.Common.Data.Fitness.CustomData
{
  /// <summary>
  /// Exposes the standard definitions for certain custom fields.  These can be used
  /// by your plugin or other plugins to refer to standard data types/objects/etc.
  /// </summary>
  public class CustomDataFieldDefinitions
  {
    /// <summary>
    /// Convenience for the common case of iterating over the standard data types
    /// and finding the one with the given ID.
    /// </summary>
    /// <param name="id">The ID for which to fetch the object.</param>
    /// <returns>The object for the ID or null if none matches.</returns>
    public static ICustomDataFieldDataType StandardDataType(Guid id)
    {
      // Compares by Guid, so any instance reporting a standard Id matches.
      foreach (ICustomDataFieldDataType dataType in AllStandardDataTypes)
      {
        if (dataType.Id == id)
        {
          return dataType;
        }
      }
      return null;
    }

    /// <summary>
    /// These are the data types included with the application.  These types are
    /// known by both the data and user interface internals, and are handed as special cases
    /// and serialized in efficient format.  Plugins should refer to these standard data
    /// types instead of making new ones if possible.  If code gets a data type that is
    /// not one of the standard ones, it cannot do any specific type of handling but will
    /// have to use the general ICustomDataFieldDataType interface.
    /// </summary>
    /// <remarks>
    /// Do *not* make instances of these, doing so will cause spurious poor behavior by
    /// the application.  Always use the instances in this class.
    /// </remarks>
    public static ICollection<ICustomDataFieldDataType> AllStandardDataTypes
    {
      // The list is built on first access, and the same instances are returned on every later
      // call. That is what lets callers compare them by reference.
      get
      {
        if (allDataTypes == null)
        {
          allDataTypes = new List<ICustomDataFieldDataType>();
          allDataTypes.Add(new TextDataType());
          allDataTypes.Add(new NumberDataType());
          allDataTypes.Add(new TimeSpanDataType());
        }
        return allDataTypes;
      }
    }

    /// <summary>
    /// Convenience for the common case of iterating over the standard object types
    /// and finding the one with the given type.
    /// </summary>
    /// <param name="type">The type for which to fetch the object.</param>
    /// <returns>The object for the type or null if none matches.</returns>
    public static ICustomDataFieldObjectType StandardObjectType(Type type)
    {
      // Matches on exact Type equality. A derived or implementing type does not match.
      foreach (ICustomDataFieldObjectType objectType in AllStandardObjectTypes)
      {
        if (objectType.Type == type)
        {
          return objectType;
        }
      }
      return null;
    }

    /// <summary>
    /// These are the object types included with the application.  Even if you are writing
    /// a plugin for a new data type, you should refer to these for all of the standard
    /// object types as a convenience for people accessing the custom fields
    /// for your plugin (they can then readily access other data types on an object too).
    /// </summary>
    /// <remarks>
    /// Do *not* make instances of these, doing so will cause spurious poor behavior by
    /// the application.  Always use the instances in this class.
    /// </remarks>
    public static ICollection<ICustomDataFieldObjectType> AllStandardObjectTypes
    {
      get
      {
        // Built once on first access, like the data types, so every caller shares these instances.
        if (allObjectTypes == null)
        {
          allObjectTypes = new List<ICustomDataFieldObjectType>();
          allObjectTypes.Add(new ActivityObjectType());
          allObjectTypes.Add(new EquipmentItemObjectType());
          allObjectTypes.Add(new AthleteInfoEntryObjectType());
          allObjectTypes.Add(new RouteObjectType());
        }
        return allObjectTypes;
      }
    }

    private static IList<ICustomDataFieldDataType> allDataTypes;
    private static IList<ICustomDataFieldObjectType> allObjectTypes;

    /// <summary>
    /// Text fields allow only Blank and SameOrMultiple. First and Last are added only for object
    /// types whose entries have an order.
    /// </summary>
    private static IList<CustomDataFieldGroupAggregation.AggregationType> GetTextAggregationTypes(bool hasOrder)
    {
      IList<CustomDataFieldGroupAggregation.AggregationType> types = new List<CustomDataFieldGroupAggregation.AggregationType>();
      types.Add(CustomDataFieldGroupAggregation.AggregationType.Blank);
      types.Add(CustomDataFieldGroupAggregation.AggregationType.SameOrMultiple);
      if (hasOrder)
      {
        types.Add(CustomDataFieldGroupAggregation.AggregationType.First);
        types.Add(CustomDataFieldGroupAggregation.AggregationType.Last);
      }
      return types;
    }

    /// <summary>
    /// The list order is fixed and may be shown as-is: Blank, Sum, Minimum, Maximum, then First and
    /// Last if ordered, then Average, then TimeWeightedAverage if timed.
    /// </summary>
    private static IList<CustomDataFieldGroupAggregation.AggregationType> GetNumericAggregationTypes(bool hasOrder, bool hasTime)
    {
      IList<CustomDataFieldGroupAggregation.AggregationType> types = new List<CustomDataFieldGroupAggregation.AggregationType>();
      types.Add(CustomDataFieldGroupAggregation.AggregationType.Blank);
      types.Add(CustomDataFieldGroupAggregation.AggregationType.Sum);
      types.Add(CustomDataFieldGroupAggregation.AggregationType.Minimum);
      types.Add(CustomDataFieldGroupAggregation.AggregationType.Maximum);
      if (hasOrder)
      {
        types.Add(CustomDataFieldGroupAggregation.AggregationType.First);
        types.Add(CustomDataFieldGroupAggregation.AggregationType.Last);
      }
      types.Add(CustomDataFieldGroupAggregation.AggregationType.Average);
      if (hasTime)
      {
        types.Add(CustomDataFieldGroupAggregation.AggregationType.TimeWeightedAverage);
      }
      return types;
    }

    /// <summary>
    /// The IDs of the standard data types.
    /// </summary>
    public class StandardDataTypes
    {
      /// <summary>
      /// The ID for the text data type.
      /// </summary>
      public static Guid TextDataTypeId = new Guid("92a61b66-ea3a-4ef3-9505-207c1261e762");

      /// <summary>
      /// The ID for the number data type.
      /// </summary>
      public static Guid NumberDataTypeId = new Guid("6e0f7115-6aa3-49ea-a855-966ce17317a1");

      /// <summary>
      /// The ID for the time span data type.
      /// </summary>
      public static Guid TimeSpanDataTypeId = new Guid("cd8a0b82-2939-4b46-bec0-bac3e4b995b0");
    }

    private class TextDataType : ICustomDataFieldDataType
    {
      public override String ToString()
      {
        return Name;
      }

      public Guid Id
      {
        get { return StandardDataTypes.TextDataTypeId; }
      }

      public String Name
      {
        get { return Resources.Data_CustomDataField_TextDataType_Name; }
      }

      public IList<CustomDataFieldGroupAggregation.AggregationType> ValidAggregationTypes(
        ICustomDataFieldDefinition fieldDefinition)
      {
        Type type = fieldDefinition.ObjectType.Type;
        // Only activities and athlete info entries count as ordered here. Equipment and routes get
        // no First or Last.
        bool hasOrder = (type == typeof(IActivity) ||
          type == typeof(IAthleteInfoEntry));
        return GetTextAggregationTypes(hasOrder);
      }

      public CustomDataFieldGroupAggregation.AggregationType
        DefaultAggregationType(ICustomDataFieldDefinition fieldDefinition)
      {
        return CustomDataFieldGroupAggregation.AggregationType.SameOrMultiple;
      }

      /// <summary>
      /// A missing or empty "v" attribute loads as null, matching StoreValue, which writes nothing
      /// for null.
      /// </summary>
      public object LoadValue(XmlElement element)
      {
        string value = element.GetAttribute("v");
        if (value.Length > 0)
        {
          return value;
        }
        return null;
      }

      public void StoreValue(XmlElement element, object value)
      {
        if (value != null)
        {
          // Any non-null value is stored through ToString, so the loaded value is always a string.
          element.SetAttribute("v", value.ToString());
        }
      }
    }

    private class NumberDataType : ICustomDataFieldDataType
    {
      public override String ToString()
      {
        return Name;
      }

      public Guid Id
      {
        get { return StandardDataTypes.NumberDataTypeId; }
      }

      public String Name
      {
        get { return Resources.Data_CustomDataField_NumberDataType_Name; }
      }

      public IList<CustomDataFieldGroupAggregation.AggregationType> ValidAggregationTypes(
        ICustomDataFieldDefinition fieldDefinition)
      {
        Type type = fieldDefinition.ObjectType.Type;
        // Ordered object types are activities and athlete info entries. Timed ones, which allow
        // TimeWeightedAverage, are activities and routes.
        bool hasOrder = (type == typeof(IActivity) ||
          type == typeof(IAthleteInfoEntry));
        bool hasTime = (type == typeof(IActivity) ||
          type == typeof(IRoute));
        return GetNumericAggregationTypes(hasOrder, hasTime);
      }

      public CustomDataFieldGroupAggregation.AggregationType
        DefaultAggregationType(ICustomDataFieldDefinition fieldDefinition)
      {
        return CustomDataFieldGroupAggregation.AggregationType.Average;
      }

      /// <summary>
      /// XmlConvert parses independently of the current culture. Text that fails to parse loads as
      /// null rather than throwing.
      /// </summary>
      public object LoadValue(XmlElement element)
      {
        string value = element.GetAttribute("v");
        if (value.Length > 0)
        {
          try
          {
            return XmlConvert.ToDouble(value);
          }
          catch { }
        }
        return null;
      }

      public void StoreValue(XmlElement element, object value)
      {
        // Values that are not a double are ignored silently and leave no attribute.
        if (value is double?)
        {
          double? v = (double?)value;
          if (v != null && v.HasValue)
          {
            // Uses XmlConvert so the text is culture-invariant and LoadValue can read it back.
            element.SetAttribute("v", XmlConvert.ToString(v.Value));
          }
        }
      }
    }

    private class TimeSpanDataType : ICustomDataFieldDataType
    {
      public override String ToString()
      {
        return Name;
      }

      public Guid Id
      {
        get { return StandardDataTypes.TimeSpanDataTypeId; }
      }

      public String Name
      {
        get { return Resources.Data_CustomDataField_TimeSpanDataType_Name; }
      }

      public IList<CustomDataFieldGroupAggregation.AggregationType> ValidAggregationTypes(
        ICustomDataFieldDefinition fieldDefinition)
      {
        Type type = fieldDefinition.ObjectType.Type;
        bool hasOrder = (type == typeof(IActivity) ||
          type == typeof(IAthleteInfoEntry));
        // Uses the same ordered and timed rules as the number type.
        bool hasTime = (type == typeof(IActivity) ||
          type == typeof(IRoute));
        return GetNumericAggregationTypes(hasOrder, hasTime);
      }

      public CustomDataFieldGroupAggregation.AggregationType
        DefaultAggregationType(ICustomDataFieldDefinition fieldDefinition)
      {
        return CustomDataFieldGroupAggregation.AggregationType.Average;
      }

      /// <summary>
      /// Stored as total seconds, so "90" loads as 1 minute 30 seconds. Empty or unparsable text
      /// gives null.
      /// </summary>
      public object LoadValue(XmlElement element)
      {
        string value = element.GetAttribute("v");
        if (value.Length > 0)
        {
          try
          {
            return TimeSpan.FromSeconds(XmlConvert.ToDouble(value));
          }
          catch { }
        }
        return null;
      }

      public void StoreValue(XmlElement element, object value)
      {
        if (value is TimeSpan?)
        {
          TimeSpan? v = (TimeSpan?)value;
          if (v != null && v.HasValue)
          {
            // Stored as total seconds. Example: 1:30 is written as "90", and fractional seconds
            // are kept.
            element.SetAttribute("v", XmlConvert.ToString(v.Value.TotalSeconds));
          }
        }
      }
    }

    /// <summary>
    /// Object types report the interface type itself. StandardObjectType and ValidAggregationTypes
    /// compare against these exact interfaces.
    /// </summary>
    private class ActivityObjectType : ICustomDataFieldObjectType
    {
      public override string ToString()
      {
        return Name;
      }

      public Type Type
      {
        get { return typeof(IActivity); }
      }

      public string Name
      {
        get { return Resources.Data_CustomDataField_ActivityObjectType_Name; }
      }
    }

    private class EquipmentItemObjectType : ICustomDataFieldObjectType
    {
      public override string ToString()
      {
        return Name;
      }

      public Type Type
      {
        get { return typeof(IEquipmentItem); }
      }

      public string Name
      {
        get { return Resources.Data_CustomDataField_EquipmentItemObjectType_Name; }
      }
    }

    private class AthleteInfoEntryObjectType : ICustomDataFieldObjectType
    {
      public override string ToString()
      {
        return Name;
      }

      public Type Type
      {
        get { return typeof(IAthleteInfoEntry); }
      }

      public string Name
      {
        get { return Resources.Data_CustomDataField_AthleteInfoEntryObjectType_Name; }
      }
    }

    private class RouteObjectType : ICustomDataFieldObjectType
    {
      public override string ToString()
      {
        return Name;
      }

      public Type Type
      {
        get { return typeof(IRoute); }
      }

      public string Name
      {
        get { return Resources.Data_CustomDataField_RouteObjectType_Name; }
      }
    }
  }
}
