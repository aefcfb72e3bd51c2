namespace DravoVanSoftware.Common.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("DravoVanSoftware.Common.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string ActivityCategories_Standard_Bike {
            get {
                return ResourceManager.GetString("ActivityCategories_Standard_Bike", resourceCulture);
            }
        }
        internal static string ActivityCategories_Standard_Other {
            get {
                return ResourceManager.GetString("ActivityCategories_Standard_Other", resourceCulture);
            }
        }
        internal static string ActivityCategories_Standard_Row {
            get {
                return ResourceManager.GetString("ActivityCategories_Standard_Row", resourceCulture);
            }
        }
        internal static string ActivityCategories_Standard_Run {
            get {
                return ResourceManager.GetString("ActivityCategories_Standard_Run", resourceCulture);
            }
        }
        internal static string ActivityCategories_Standard_Swim {
            get {
                return ResourceManager.GetString("ActivityCategories_Standard_Swim", resourceCulture);
            }
        }
        internal static string ActivityCategories_Standard_Walk {
            get {
                return ResourceManager.GetString("ActivityCategories_Standard_Walk", resourceCulture);
            }
        }
        internal static string ActivityCategories_Standard_XCSki {
            get {
                return ResourceManager.GetString("ActivityCategories_Standard_XCSki", resourceCulture);
            }
        }
        internal static string Common_Label_BPM {
            get {
                return ResourceManager.GetString("Common_Label_BPM", resourceCulture);
            }
        }
        internal static string Common_Label_Time_NDays {
            get {
                return ResourceManager.GetString("Common_Label_Time_NDays", resourceCulture);
            }
        }
        internal static string Common_Label_Time_NMonths {
            get {
                return ResourceManager.GetString("Common_Label_Time_NMonths", resourceCulture);
            }
        }
        internal static string Common_Label_Time_NYears {
            get {
                return ResourceManager.GetString("Common_Label_Time_NYears", resourceCulture);
            }
        }
        internal static string Common_Label_Time_OneMonth {
            get {
                return ResourceManager.GetString("Common_Label_Time_OneMonth", resourceCulture);
            }
        }
        internal static string Common_Label_Time_OneYear {
            get {
                return ResourceManager.GetString("Common_Label_Time_OneYear", resourceCulture);
            }
        }
        internal static string Common_Label_Total {
            get {
                return ResourceManager.GetString("Common_Label_Total", resourceCulture);
            }
        }
        internal static string CustomDataField_AggregationType_Average {
            get {
                return ResourceManager.GetString("CustomDataField_AggregationType_Average", resourceCulture);
            }
        }
        internal static string CustomDataField_AggregationType_Blank {
            get {
                return ResourceManager.GetString("CustomDataField_AggregationType_Blank", resourceCulture);
            }
        }
        internal static string CustomDataField_AggregationType_Count {
            get {
                return ResourceManager.GetString("CustomDataField_AggregationType_Count", resourceCulture);
            }
        }
        internal static string CustomDataField_AggregationType_First {
            get {
                return ResourceManager.GetString("CustomDataField_AggregationType_First", resourceCulture);
            }
        }
        internal static string CustomDataField_AggregationType_Last {
            get {
                return ResourceManager.GetString("CustomDataField_AggregationType_Last", resourceCulture);
            }
        }
        internal static string CustomDataField_AggregationType_Maximum {
            get {
                return ResourceManager.GetString("CustomDataField_AggregationType_Maximum", resourceCulture);
            }
        }
        internal static string CustomDataField_AggregationType_Minimum {
            get {
                return ResourceManager.GetString("CustomDataField_AggregationType_Minimum", resourceCulture);
            }
        }
        internal static string CustomDataField_AggregationType_SameOrMultiple {
            get {
                return ResourceManager.GetString("CustomDataField_AggregationType_SameOrMultiple", resourceCulture);
            }
        }
        internal static string CustomDataField_AggregationType_Sum {
            get {
                return ResourceManager.GetString("CustomDataField_AggregationType_Sum", resourceCulture);
            }
        }
        internal static string CustomDataField_AggregationType_TimeWeightedAverage {
            get {
                return ResourceManager.GetString("CustomDataField_AggregationType_TimeWeightedAverage", resourceCulture);
            }
        }
        internal static string Data_CustomDataField_ActivityObjectType_Name {
            get {
                return ResourceManager.GetString("Data_CustomDataField_ActivityObjectType_Name", resourceCulture);
            }
        }
        internal static string Data_CustomDataField_AthleteInfoEntryObjectType_Name {
            get {
                return ResourceManager.GetString("Data_CustomDataField_AthleteInfoEntryObjectType_Name", resourceCulture);
            }
        }
        internal static string Data_CustomDataField_EquipmentItemObjectType_Name {
            get {
                return ResourceManager.GetString("Data_CustomDataField_EquipmentItemObjectType_Name", resourceCulture);
            }
        }
        internal static string Data_CustomDataField_NumberDataType_Name {
            get {
                return ResourceManager.GetString("Data_CustomDataField_NumberDataType_Name", resourceCulture);
            }
        }
        internal static string Data_CustomDataField_RouteObjectType_Name {
            get {
                return ResourceManager.GetString("Data_CustomDataField_RouteObjectType_Name", resourceCulture);
            }
        }
        internal static string Data_CustomDataField_TextDataType_Name {
            get {
                return ResourceManager.GetString("Data_CustomDataField_TextDataType_Name", resourceCulture);
            }
        }
        internal static string Data_CustomDataField_TimeSpanDataType_Name {
            get {
                return ResourceManager.GetString("Data_CustomDataField_TimeSpanDataType_Name", resourceCulture);
            }
        }
        internal static string EquipmentInfo_LifeRemainingText_None {
            get {
                return ResourceManager.GetString("EquipmentInfo_LifeRemainingText_None", resourceCulture);
            }
        }
        internal static string EquipmentInfo_UsageFrequencyType_EveryCoupleWeeks {
            get {
                return ResourceManager.GetString("EquipmentInfo_UsageFrequencyType_EveryCoupleWeeks", resourceCulture);
            }
        }
        internal static string EquipmentInfo_UsageFrequencyType_EveryDay {
            get {
                return ResourceManager.GetString("EquipmentInfo_UsageFrequencyType_EveryDay", resourceCulture);
            }
        }
        internal static string EquipmentInfo_UsageFrequencyType_HardlyEver {
            get {
                return ResourceManager.GetString("EquipmentInfo_UsageFrequencyType_HardlyEver", resourceCulture);
            }
        }
        internal static string EquipmentInfo_UsageFrequencyType_Never {
            get {
                return ResourceManager.GetString("EquipmentInfo_UsageFrequencyType_Never", resourceCulture);
            }
        }
        internal static string EquipmentInfo_UsageFrequencyType_NotInUse {
            get {
                return ResourceManager.GetString("EquipmentInfo_UsageFrequencyType_NotInUse", resourceCulture);
            }
        }
        internal static string EquipmentInfo_UsageFrequencyType_Once {
            get {
                return ResourceManager.GetString("EquipmentInfo_UsageFrequencyType_Once", resourceCulture);
            }
        }
        internal static string EquipmentInfo_UsageFrequencyType_OnceMonth {
            get {
                return ResourceManager.GetString("EquipmentInfo_UsageFrequencyType_OnceMonth", resourceCulture);
            }
        }
        internal static string EquipmentInfo_UsageFrequencyType_OnceWeek {
            get {
                return ResourceManager.GetString("EquipmentInfo_UsageFrequencyType_OnceWeek", resourceCulture);
            }
        }
        internal static string EquipmentInfo_UsageFrequencyType_SeveralTimesWeek {
            get {
                return ResourceManager.GetString("EquipmentInfo_UsageFrequencyType_SeveralTimesWeek", resourceCulture);
            }
        }
        internal static string EquipmentInfo_UseText {
            get {
                return ResourceManager.GetString("EquipmentInfo_UseText", resourceCulture);
            }
        }
        internal static string Measurement_Energy_Kilocalorie {
            get {
                return ResourceManager.GetString("Measurement_Energy_Kilocalorie", resourceCulture);
            }
        }
        internal static string Measurement_Energy_Kilojoule {
            get {
                return ResourceManager.GetString("Measurement_Energy_Kilojoule", resourceCulture);
            }
        }
        internal static string Measurement_Length_Centimeter {
            get {
                return ResourceManager.GetString("Measurement_Length_Centimeter", resourceCulture);
            }
        }
        internal static string Measurement_Length_Centimeter_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Length_Centimeter_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Length_Centimeter_Caps {
            get {
                return ResourceManager.GetString("Measurement_Length_Centimeter_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Length_Centimeter_Plural {
            get {
                return ResourceManager.GetString("Measurement_Length_Centimeter_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Length_Foot {
            get {
                return ResourceManager.GetString("Measurement_Length_Foot", resourceCulture);
            }
        }
        internal static string Measurement_Length_Foot_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Length_Foot_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Length_Foot_Caps {
            get {
                return ResourceManager.GetString("Measurement_Length_Foot_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Length_Foot_Plural {
            get {
                return ResourceManager.GetString("Measurement_Length_Foot_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Length_Inch {
            get {
                return ResourceManager.GetString("Measurement_Length_Inch", resourceCulture);
            }
        }
        internal static string Measurement_Length_Inch_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Length_Inch_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Length_Inch_Caps {
            get {
                return ResourceManager.GetString("Measurement_Length_Inch_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Length_Inch_Plural {
            get {
                return ResourceManager.GetString("Measurement_Length_Inch_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Length_Kilometer {
            get {
                return ResourceManager.GetString("Measurement_Length_Kilometer", resourceCulture);
            }
        }
        internal static string Measurement_Length_Kilometer_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Length_Kilometer_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Length_Kilometer_Caps {
            get {
                return ResourceManager.GetString("Measurement_Length_Kilometer_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Length_Kilometer_Plural {
            get {
                return ResourceManager.GetString("Measurement_Length_Kilometer_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Length_Meter {
            get {
                return ResourceManager.GetString("Measurement_Length_Meter", resourceCulture);
            }
        }
        internal static string Measurement_Length_Meter_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Length_Meter_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Length_Meter_Caps {
            get {
                return ResourceManager.GetString("Measurement_Length_Meter_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Length_Meter_Plural {
            get {
                return ResourceManager.GetString("Measurement_Length_Meter_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Length_Mile {
            get {
                return ResourceManager.GetString("Measurement_Length_Mile", resourceCulture);
            }
        }
        internal static string Measurement_Length_Mile_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Length_Mile_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Length_Mile_Caps {
            get {
                return ResourceManager.GetString("Measurement_Length_Mile_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Length_Mile_Plural {
            get {
                return ResourceManager.GetString("Measurement_Length_Mile_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Length_NauticalMile {
            get {
                return ResourceManager.GetString("Measurement_Length_NauticalMile", resourceCulture);
            }
        }
        internal static string Measurement_Length_NauticalMile_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Length_NauticalMile_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Length_NauticalMile_Caps {
            get {
                return ResourceManager.GetString("Measurement_Length_NauticalMile_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Length_NauticalMile_Plural {
            get {
                return ResourceManager.GetString("Measurement_Length_NauticalMile_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Length_Yard {
            get {
                return ResourceManager.GetString("Measurement_Length_Yard", resourceCulture);
            }
        }
        internal static string Measurement_Length_Yard_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Length_Yard_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Length_Yard_Caps {
            get {
                return ResourceManager.GetString("Measurement_Length_Yard_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Length_Yard_Plural {
            get {
                return ResourceManager.GetString("Measurement_Length_Yard_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Speed_Pace_Format {
            get {
                return ResourceManager.GetString("Measurement_Speed_Pace_Format", resourceCulture);
            }
        }
        internal static string Measurement_Speed_Pace_Kilometer {
            get {
                return ResourceManager.GetString("Measurement_Speed_Pace_Kilometer", resourceCulture);
            }
        }
        internal static string Measurement_Speed_Pace_Mile {
            get {
                return ResourceManager.GetString("Measurement_Speed_Pace_Mile", resourceCulture);
            }
        }
        internal static string Measurement_Speed_Speed_Format {
            get {
                return ResourceManager.GetString("Measurement_Speed_Speed_Format", resourceCulture);
            }
        }
        internal static string Measurement_Speed_Speed_Kilometer {
            get {
                return ResourceManager.GetString("Measurement_Speed_Speed_Kilometer", resourceCulture);
            }
        }
        internal static string Measurement_Speed_Speed_Mile {
            get {
                return ResourceManager.GetString("Measurement_Speed_Speed_Mile", resourceCulture);
            }
        }
        internal static string Measurement_Speed_Speed_NauticalMile {
            get {
                return ResourceManager.GetString("Measurement_Speed_Speed_NauticalMile", resourceCulture);
            }
        }
        internal static string Measurement_Temperature_Celsius {
            get {
                return ResourceManager.GetString("Measurement_Temperature_Celsius", resourceCulture);
            }
        }
        internal static string Measurement_Temperature_Celsius_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Temperature_Celsius_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Temperature_Fahrenheit {
            get {
                return ResourceManager.GetString("Measurement_Temperature_Fahrenheit", resourceCulture);
            }
        }
        internal static string Measurement_Temperature_Fahrenheit_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Temperature_Fahrenheit_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Time_Day {
            get {
                return ResourceManager.GetString("Measurement_Time_Day", resourceCulture);
            }
        }
        internal static string Measurement_Time_Day_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Time_Day_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Time_Day_Plural {
            get {
                return ResourceManager.GetString("Measurement_Time_Day_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Time_Hour {
            get {
                return ResourceManager.GetString("Measurement_Time_Hour", resourceCulture);
            }
        }
        internal static string Measurement_Time_Hour_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Time_Hour_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Time_Hour_Plural {
            get {
                return ResourceManager.GetString("Measurement_Time_Hour_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Time_Minute {
            get {
                return ResourceManager.GetString("Measurement_Time_Minute", resourceCulture);
            }
        }
        internal static string Measurement_Time_Minute_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Time_Minute_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Time_Minute_Plural {
            get {
                return ResourceManager.GetString("Measurement_Time_Minute_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Time_Month {
            get {
                return ResourceManager.GetString("Measurement_Time_Month", resourceCulture);
            }
        }
        internal static string Measurement_Time_Month_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Time_Month_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Time_Month_Plural {
            get {
                return ResourceManager.GetString("Measurement_Time_Month_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Time_Second {
            get {
                return ResourceManager.GetString("Measurement_Time_Second", resourceCulture);
            }
        }
        internal static string Measurement_Time_Second_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Time_Second_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Time_Second_Plural {
            get {
                return ResourceManager.GetString("Measurement_Time_Second_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Time_TimeOfDay_Afternoon {
            get {
                return ResourceManager.GetString("Measurement_Time_TimeOfDay_Afternoon", resourceCulture);
            }
        }
        internal static string Measurement_Time_TimeOfDay_Evening {
            get {
                return ResourceManager.GetString("Measurement_Time_TimeOfDay_Evening", resourceCulture);
            }
        }
        internal static string Measurement_Time_TimeOfDay_Midday {
            get {
                return ResourceManager.GetString("Measurement_Time_TimeOfDay_Midday", resourceCulture);
            }
        }
        internal static string Measurement_Time_TimeOfDay_Morning {
            get {
                return ResourceManager.GetString("Measurement_Time_TimeOfDay_Morning", resourceCulture);
            }
        }
        internal static string Measurement_Time_TimeOfDay_Night {
            get {
                return ResourceManager.GetString("Measurement_Time_TimeOfDay_Night", resourceCulture);
            }
        }
        internal static string Measurement_Time_TimeOfDay_Unspecified {
            get {
                return ResourceManager.GetString("Measurement_Time_TimeOfDay_Unspecified", resourceCulture);
            }
        }
        internal static string Measurement_Time_Week {
            get {
                return ResourceManager.GetString("Measurement_Time_Week", resourceCulture);
            }
        }
        internal static string Measurement_Time_Week_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Time_Week_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Time_Week_Plural {
            get {
                return ResourceManager.GetString("Measurement_Time_Week_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Time_Year {
            get {
                return ResourceManager.GetString("Measurement_Time_Year", resourceCulture);
            }
        }
        internal static string Measurement_Time_Year_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Time_Year_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Time_Year_Plural {
            get {
                return ResourceManager.GetString("Measurement_Time_Year_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Gram {
            get {
                return ResourceManager.GetString("Measurement_Weight_Gram", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Gram_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Weight_Gram_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Gram_Caps {
            get {
                return ResourceManager.GetString("Measurement_Weight_Gram_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Gram_Plural {
            get {
                return ResourceManager.GetString("Measurement_Weight_Gram_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Kilogram {
            get {
                return ResourceManager.GetString("Measurement_Weight_Kilogram", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Kilogram_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Weight_Kilogram_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Kilogram_Caps {
            get {
                return ResourceManager.GetString("Measurement_Weight_Kilogram_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Kilogram_Plural {
            get {
                return ResourceManager.GetString("Measurement_Weight_Kilogram_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Ounce {
            get {
                return ResourceManager.GetString("Measurement_Weight_Ounce", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Ounce_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Weight_Ounce_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Ounce_Caps {
            get {
                return ResourceManager.GetString("Measurement_Weight_Ounce_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Ounce_Plural {
            get {
                return ResourceManager.GetString("Measurement_Weight_Ounce_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Pound {
            get {
                return ResourceManager.GetString("Measurement_Weight_Pound", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Pound_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Weight_Pound_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Pound_Caps {
            get {
                return ResourceManager.GetString("Measurement_Weight_Pound_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Pound_Plural {
            get {
                return ResourceManager.GetString("Measurement_Weight_Pound_Plural", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Stone {
            get {
                return ResourceManager.GetString("Measurement_Weight_Stone", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Stone_Abbr {
            get {
                return ResourceManager.GetString("Measurement_Weight_Stone_Abbr", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Stone_Caps {
            get {
                return ResourceManager.GetString("Measurement_Weight_Stone_Caps", resourceCulture);
            }
        }
        internal static string Measurement_Weight_Stone_Plural {
            get {
                return ResourceManager.GetString("Measurement_Weight_Stone_Plural", resourceCulture);
            }
        }
        internal static string SwimStroke_Type_Backstroke {
            get {
                return ResourceManager.GetString("SwimStroke_Type_Backstroke", resourceCulture);
            }
        }
        internal static string SwimStroke_Type_Breaststroke {
            get {
                return ResourceManager.GetString("SwimStroke_Type_Breaststroke", resourceCulture);
            }
        }
        internal static string SwimStroke_Type_Butterfly {
            get {
                return ResourceManager.GetString("SwimStroke_Type_Butterfly", resourceCulture);
            }
        }
        internal static string SwimStroke_Type_Freestyle {
            get {
                return ResourceManager.GetString("SwimStroke_Type_Freestyle", resourceCulture);
            }
        }
        internal static string SwimStroke_Type_Mixed {
            get {
                return ResourceManager.GetString("SwimStroke_Type_Mixed", resourceCulture);
            }
        }
        internal static string SwimStroke_Type_Unspecified {
            get {
                return ResourceManager.GetString("SwimStroke_Type_Unspecified", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_ChanceRain {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_ChanceRain", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_ChanceThunder {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_ChanceThunder", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_Clear {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_Clear", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_Clouds {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_Clouds", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_Fog {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_Fog", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_Haze {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_Haze", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_HeavyRain {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_HeavyRain", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_LightRain {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_LightRain", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_MostClouds {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_MostClouds", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_Overcast {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_Overcast", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_PartClouds {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_PartClouds", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_Rain {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_Rain", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_ScatterClouds {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_ScatterClouds", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_Snow {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_Snow", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_Thunder {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_Thunder", resourceCulture);
            }
        }
        internal static string WeatherConditions_Type_Unspecified {
            get {
                return ResourceManager.GetString("WeatherConditions_Type_Unspecified", resourceCulture);
            }
        }
    }
}
