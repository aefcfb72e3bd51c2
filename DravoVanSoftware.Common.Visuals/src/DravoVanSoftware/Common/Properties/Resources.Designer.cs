namespace DravoVanSoftware.Common.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DravoVanSoftware.Common.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string ActionMenuAction_NoCommands_Text {
            get {
                return ResourceManager.GetString("ActionMenuAction_NoCommands_Text", resourceCulture);
            }
        }
        internal static string Calendar_Month_DOW_Abbrs {
            get {
                return ResourceManager.GetString("Calendar_Month_DOW_Abbrs", resourceCulture);
            }
        }
        internal static string Calendar_Month_DOW_Length {
            get {
                return ResourceManager.GetString("Calendar_Month_DOW_Length", resourceCulture);
            }
        }
        internal static string Calendar_Month_DOW_Start {
            get {
                return ResourceManager.GetString("Calendar_Month_DOW_Start", resourceCulture);
            }
        }
        internal static string ColorSelectorPopup_btnSelect_Text {
            get {
                return ResourceManager.GetString("ColorSelectorPopup_btnSelect_Text", resourceCulture);
            }
        }
        internal static string Common_Action_Abort {
            get {
                return ResourceManager.GetString("Common_Action_Abort", resourceCulture);
            }
        }
        internal static string Common_Action_Add {
            get {
                return ResourceManager.GetString("Common_Action_Add", resourceCulture);
            }
        }
        internal static string Common_Action_Analyze {
            get {
                return ResourceManager.GetString("Common_Action_Analyze", resourceCulture);
            }
        }
        internal static string Common_Action_Back {
            get {
                return ResourceManager.GetString("Common_Action_Back", resourceCulture);
            }
        }
        internal static string Common_Action_Cancel {
            get {
                return ResourceManager.GetString("Common_Action_Cancel", resourceCulture);
            }
        }
        internal static string Common_Action_Close {
            get {
                return ResourceManager.GetString("Common_Action_Close", resourceCulture);
            }
        }
        internal static string Common_Action_Copy {
            get {
                return ResourceManager.GetString("Common_Action_Copy", resourceCulture);
            }
        }
        internal static string Common_Action_Duplicate {
            get {
                return ResourceManager.GetString("Common_Action_Duplicate", resourceCulture);
            }
        }
        internal static string Common_Action_Edit {
            get {
                return ResourceManager.GetString("Common_Action_Edit", resourceCulture);
            }
        }
        internal static string Common_Action_Export {
            get {
                return ResourceManager.GetString("Common_Action_Export", resourceCulture);
            }
        }
        internal static string Common_Action_Finish {
            get {
                return ResourceManager.GetString("Common_Action_Finish", resourceCulture);
            }
        }
        internal static string Common_Action_Ignore {
            get {
                return ResourceManager.GetString("Common_Action_Ignore", resourceCulture);
            }
        }
        internal static string Common_Action_Import {
            get {
                return ResourceManager.GetString("Common_Action_Import", resourceCulture);
            }
        }
        internal static string Common_Action_MoveDown {
            get {
                return ResourceManager.GetString("Common_Action_MoveDown", resourceCulture);
            }
        }
        internal static string Common_Action_MoveUp {
            get {
                return ResourceManager.GetString("Common_Action_MoveUp", resourceCulture);
            }
        }
        internal static string Common_Action_New {
            get {
                return ResourceManager.GetString("Common_Action_New", resourceCulture);
            }
        }
        internal static string Common_Action_Next {
            get {
                return ResourceManager.GetString("Common_Action_Next", resourceCulture);
            }
        }
        internal static string Common_Action_No {
            get {
                return ResourceManager.GetString("Common_Action_No", resourceCulture);
            }
        }
        internal static string Common_Action_Ok {
            get {
                return ResourceManager.GetString("Common_Action_Ok", resourceCulture);
            }
        }
        internal static string Common_Action_Open {
            get {
                return ResourceManager.GetString("Common_Action_Open", resourceCulture);
            }
        }
        internal static string Common_Action_Redo {
            get {
                return ResourceManager.GetString("Common_Action_Redo", resourceCulture);
            }
        }
        internal static string Common_Action_Refresh {
            get {
                return ResourceManager.GetString("Common_Action_Refresh", resourceCulture);
            }
        }
        internal static string Common_Action_Remove {
            get {
                return ResourceManager.GetString("Common_Action_Remove", resourceCulture);
            }
        }
        internal static string Common_Action_Replace {
            get {
                return ResourceManager.GetString("Common_Action_Replace", resourceCulture);
            }
        }
        internal static string Common_Action_Retry {
            get {
                return ResourceManager.GetString("Common_Action_Retry", resourceCulture);
            }
        }
        internal static string Common_Action_Save {
            get {
                return ResourceManager.GetString("Common_Action_Save", resourceCulture);
            }
        }
        internal static string Common_Action_Save_Image {
            get {
                return ResourceManager.GetString("Common_Action_Save_Image", resourceCulture);
            }
        }
        internal static string Common_Action_Select_All {
            get {
                return ResourceManager.GetString("Common_Action_Select_All", resourceCulture);
            }
        }
        internal static string Common_Action_Select_None {
            get {
                return ResourceManager.GetString("Common_Action_Select_None", resourceCulture);
            }
        }
        internal static string Common_Action_Share {
            get {
                return ResourceManager.GetString("Common_Action_Share", resourceCulture);
            }
        }
        internal static string Common_Action_ShowDetails {
            get {
                return ResourceManager.GetString("Common_Action_ShowDetails", resourceCulture);
            }
        }
        internal static string Common_Action_SortBy {
            get {
                return ResourceManager.GetString("Common_Action_SortBy", resourceCulture);
            }
        }
        internal static string Common_Action_Undo {
            get {
                return ResourceManager.GetString("Common_Action_Undo", resourceCulture);
            }
        }
        internal static string Common_Action_Up_One_Folder {
            get {
                return ResourceManager.GetString("Common_Action_Up_One_Folder", resourceCulture);
            }
        }
        internal static string Common_Action_Yes {
            get {
                return ResourceManager.GetString("Common_Action_Yes", resourceCulture);
            }
        }
        internal static string Common_Action_ZoomIn {
            get {
                return ResourceManager.GetString("Common_Action_ZoomIn", resourceCulture);
            }
        }
        internal static string Common_Action_ZoomOut {
            get {
                return ResourceManager.GetString("Common_Action_ZoomOut", resourceCulture);
            }
        }
        internal static string Common_Error_FileCouldNotBeOpened_Text {
            get {
                return ResourceManager.GetString("Common_Error_FileCouldNotBeOpened_Text", resourceCulture);
            }
        }
        internal static string Common_Error_FileCouldNotBeOpened_Title {
            get {
                return ResourceManager.GetString("Common_Error_FileCouldNotBeOpened_Title", resourceCulture);
            }
        }
        internal static string Common_Error_FileExists_Text {
            get {
                return ResourceManager.GetString("Common_Error_FileExists_Text", resourceCulture);
            }
        }
        internal static string Common_Error_FilenameCannotBeBlank_Text {
            get {
                return ResourceManager.GetString("Common_Error_FilenameCannotBeBlank_Text", resourceCulture);
            }
        }
        internal static string Common_Error_FolderDoesntExist_Text {
            get {
                return ResourceManager.GetString("Common_Error_FolderDoesntExist_Text", resourceCulture);
            }
        }
        internal static string Common_Error_InvalidFileNameCharacters_Text {
            get {
                return ResourceManager.GetString("Common_Error_InvalidFileNameCharacters_Text", resourceCulture);
            }
        }
        internal static string Common_FileSelection_Filter_AllFiles_Extensions {
            get {
                return ResourceManager.GetString("Common_FileSelection_Filter_AllFiles_Extensions", resourceCulture);
            }
        }
        internal static string Common_FileSelection_Filter_AllFiles_Text {
            get {
                return ResourceManager.GetString("Common_FileSelection_Filter_AllFiles_Text", resourceCulture);
            }
        }
        internal static string Common_FileSelection_Filter_ImageFiles_Extensions {
            get {
                return ResourceManager.GetString("Common_FileSelection_Filter_ImageFiles_Extensions", resourceCulture);
            }
        }
        internal static string Common_FileSelection_Filter_ImageFiles_Text {
            get {
                return ResourceManager.GetString("Common_FileSelection_Filter_ImageFiles_Text", resourceCulture);
            }
        }
        internal static System.Drawing.Bitmap Common_Image_9_PlusMinusCollapse {
            get {
                object obj = ResourceManager.GetObject("Common_Image_9_PlusMinusCollapse", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Common_Image_9_PlusMinusExpand {
            get {
                object obj = ResourceManager.GetObject("Common_Image_9_PlusMinusExpand", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static string Common_Label_AccumulatedPace {
            get {
                return ResourceManager.GetString("Common_Label_AccumulatedPace", resourceCulture);
            }
        }
        internal static string Common_Label_AccumulatedSpeed {
            get {
                return ResourceManager.GetString("Common_Label_AccumulatedSpeed", resourceCulture);
            }
        }
        internal static string Common_Label_Activity {
            get {
                return ResourceManager.GetString("Common_Label_Activity", resourceCulture);
            }
        }
        internal static string Common_Label_Amount {
            get {
                return ResourceManager.GetString("Common_Label_Amount", resourceCulture);
            }
        }
        internal static string Common_Label_Any {
            get {
                return ResourceManager.GetString("Common_Label_Any", resourceCulture);
            }
        }
        internal static string Common_Label_Ascending {
            get {
                return ResourceManager.GetString("Common_Label_Ascending", resourceCulture);
            }
        }
        internal static string Common_Label_AthleteName {
            get {
                return ResourceManager.GetString("Common_Label_AthleteName", resourceCulture);
            }
        }
        internal static string Common_Label_AvgAscend {
            get {
                return ResourceManager.GetString("Common_Label_AvgAscend", resourceCulture);
            }
        }
        internal static string Common_Label_AvgCadence {
            get {
                return ResourceManager.GetString("Common_Label_AvgCadence", resourceCulture);
            }
        }
        internal static string Common_Label_AvgCalories {
            get {
                return ResourceManager.GetString("Common_Label_AvgCalories", resourceCulture);
            }
        }
        internal static string Common_Label_AvgDescend {
            get {
                return ResourceManager.GetString("Common_Label_AvgDescend", resourceCulture);
            }
        }
        internal static string Common_Label_AvgDistance {
            get {
                return ResourceManager.GetString("Common_Label_AvgDistance", resourceCulture);
            }
        }
        internal static string Common_Label_AvgEnergyKJ {
            get {
                return ResourceManager.GetString("Common_Label_AvgEnergyKJ", resourceCulture);
            }
        }
        internal static string Common_Label_AvgGrade {
            get {
                return ResourceManager.GetString("Common_Label_AvgGrade", resourceCulture);
            }
        }
        internal static string Common_Label_AvgHR {
            get {
                return ResourceManager.GetString("Common_Label_AvgHR", resourceCulture);
            }
        }
        internal static string Common_Label_AvgPace {
            get {
                return ResourceManager.GetString("Common_Label_AvgPace", resourceCulture);
            }
        }
        internal static string Common_Label_AvgPower {
            get {
                return ResourceManager.GetString("Common_Label_AvgPower", resourceCulture);
            }
        }
        internal static string Common_Label_AvgSpeed {
            get {
                return ResourceManager.GetString("Common_Label_AvgSpeed", resourceCulture);
            }
        }
        internal static string Common_Label_AvgTime {
            get {
                return ResourceManager.GetString("Common_Label_AvgTime", resourceCulture);
            }
        }
        internal static string Common_Label_BodyFatPct {
            get {
                return ResourceManager.GetString("Common_Label_BodyFatPct", resourceCulture);
            }
        }
        internal static string Common_Label_BPM {
            get {
                return ResourceManager.GetString("Common_Label_BPM", resourceCulture);
            }
        }
        internal static string Common_Label_Cadence {
            get {
                return ResourceManager.GetString("Common_Label_Cadence", resourceCulture);
            }
        }
        internal static string Common_Label_Category {
            get {
                return ResourceManager.GetString("Common_Label_Category", resourceCulture);
            }
        }
        internal static string Common_Label_Charts {
            get {
                return ResourceManager.GetString("Common_Label_Charts", resourceCulture);
            }
        }
        internal static string Common_Label_Climb {
            get {
                return ResourceManager.GetString("Common_Label_Climb", resourceCulture);
            }
        }
        internal static string Common_Label_Comment {
            get {
                return ResourceManager.GetString("Common_Label_Comment", resourceCulture);
            }
        }
        internal static string Common_Label_Data {
            get {
                return ResourceManager.GetString("Common_Label_Data", resourceCulture);
            }
        }
        internal static string Common_Label_Date {
            get {
                return ResourceManager.GetString("Common_Label_Date", resourceCulture);
            }
        }
        internal static string Common_Label_DateOfBirth {
            get {
                return ResourceManager.GetString("Common_Label_DateOfBirth", resourceCulture);
            }
        }
        internal static string Common_Label_Day {
            get {
                return ResourceManager.GetString("Common_Label_Day", resourceCulture);
            }
        }
        internal static string Common_Label_DayOfWeek {
            get {
                return ResourceManager.GetString("Common_Label_DayOfWeek", resourceCulture);
            }
        }
        internal static string Common_Label_Descending {
            get {
                return ResourceManager.GetString("Common_Label_Descending", resourceCulture);
            }
        }
        internal static string Common_Label_Description {
            get {
                return ResourceManager.GetString("Common_Label_Description", resourceCulture);
            }
        }
        internal static string Common_Label_Details {
            get {
                return ResourceManager.GetString("Common_Label_Details", resourceCulture);
            }
        }
        internal static string Common_Label_Device {
            get {
                return ResourceManager.GetString("Common_Label_Device", resourceCulture);
            }
        }
        internal static string Common_Label_Distance {
            get {
                return ResourceManager.GetString("Common_Label_Distance", resourceCulture);
            }
        }
        internal static string Common_Label_DistanceRange {
            get {
                return ResourceManager.GetString("Common_Label_DistanceRange", resourceCulture);
            }
        }
        internal static string Common_Label_Duration {
            get {
                return ResourceManager.GetString("Common_Label_Duration", resourceCulture);
            }
        }
        internal static string Common_Label_ElapsedTime {
            get {
                return ResourceManager.GetString("Common_Label_ElapsedTime", resourceCulture);
            }
        }
        internal static string Common_Label_Elevation {
            get {
                return ResourceManager.GetString("Common_Label_Elevation", resourceCulture);
            }
        }
        internal static string Common_Label_ElevationChange {
            get {
                return ResourceManager.GetString("Common_Label_ElevationChange", resourceCulture);
            }
        }
        internal static string Common_Label_EndingHR {
            get {
                return ResourceManager.GetString("Common_Label_EndingHR", resourceCulture);
            }
        }
        internal static string Common_Label_EndTime {
            get {
                return ResourceManager.GetString("Common_Label_EndTime", resourceCulture);
            }
        }
        internal static string Common_Label_Equipment {
            get {
                return ResourceManager.GetString("Common_Label_Equipment", resourceCulture);
            }
        }
        internal static string Common_Label_EquipmentAge {
            get {
                return ResourceManager.GetString("Common_Label_EquipmentAge", resourceCulture);
            }
        }
        internal static string Common_Label_Fastest {
            get {
                return ResourceManager.GetString("Common_Label_Fastest", resourceCulture);
            }
        }
        internal static string Common_Label_FastestPace {
            get {
                return ResourceManager.GetString("Common_Label_FastestPace", resourceCulture);
            }
        }
        internal static string Common_Label_FastestSpeed {
            get {
                return ResourceManager.GetString("Common_Label_FastestSpeed", resourceCulture);
            }
        }
        internal static string Common_Label_File_Type {
            get {
                return ResourceManager.GetString("Common_Label_File_Type", resourceCulture);
            }
        }
        internal static string Common_Label_Filename {
            get {
                return ResourceManager.GetString("Common_Label_Filename", resourceCulture);
            }
        }
        internal static string Common_Label_Folder {
            get {
                return ResourceManager.GetString("Common_Label_Folder", resourceCulture);
            }
        }
        internal static string Common_Label_From {
            get {
                return ResourceManager.GetString("Common_Label_From", resourceCulture);
            }
        }
        internal static string Common_Label_GPSLocation {
            get {
                return ResourceManager.GetString("Common_Label_GPSLocation", resourceCulture);
            }
        }
        internal static string Common_Label_Grade {
            get {
                return ResourceManager.GetString("Common_Label_Grade", resourceCulture);
            }
        }
        internal static string Common_Label_GroupBy {
            get {
                return ResourceManager.GetString("Common_Label_GroupBy", resourceCulture);
            }
        }
        internal static string Common_Label_HeartRate {
            get {
                return ResourceManager.GetString("Common_Label_HeartRate", resourceCulture);
            }
        }
        internal static string Common_Label_Height {
            get {
                return ResourceManager.GetString("Common_Label_Height", resourceCulture);
            }
        }
        internal static string Common_Label_Hierarchy {
            get {
                return ResourceManager.GetString("Common_Label_Hierarchy", resourceCulture);
            }
        }
        internal static string Common_Label_History {
            get {
                return ResourceManager.GetString("Common_Label_History", resourceCulture);
            }
        }
        internal static string Common_Label_Hour_lower {
            get {
                return ResourceManager.GetString("Common_Label_Hour_lower", resourceCulture);
            }
        }
        internal static string Common_Label_Intensity {
            get {
                return ResourceManager.GetString("Common_Label_Intensity", resourceCulture);
            }
        }
        internal static string Common_Label_Item {
            get {
                return ResourceManager.GetString("Common_Label_Item", resourceCulture);
            }
        }
        internal static string Common_Label_Lap {
            get {
                return ResourceManager.GetString("Common_Label_Lap", resourceCulture);
            }
        }
        internal static string Common_Label_Large {
            get {
                return ResourceManager.GetString("Common_Label_Large", resourceCulture);
            }
        }
        internal static string Common_Label_Least {
            get {
                return ResourceManager.GetString("Common_Label_Least", resourceCulture);
            }
        }
        internal static string Common_Label_List {
            get {
                return ResourceManager.GetString("Common_Label_List", resourceCulture);
            }
        }
        internal static string Common_Label_Location {
            get {
                return ResourceManager.GetString("Common_Label_Location", resourceCulture);
            }
        }
        internal static string Common_Label_LongestDistance {
            get {
                return ResourceManager.GetString("Common_Label_LongestDistance", resourceCulture);
            }
        }
        internal static string Common_Label_Map {
            get {
                return ResourceManager.GetString("Common_Label_Map", resourceCulture);
            }
        }
        internal static string Common_Label_MaxAvgCadence {
            get {
                return ResourceManager.GetString("Common_Label_MaxAvgCadence", resourceCulture);
            }
        }
        internal static string Common_Label_MaxAvgGrade {
            get {
                return ResourceManager.GetString("Common_Label_MaxAvgGrade", resourceCulture);
            }
        }
        internal static string Common_Label_MaxAvgHR {
            get {
                return ResourceManager.GetString("Common_Label_MaxAvgHR", resourceCulture);
            }
        }
        internal static string Common_Label_MaxAvgPower {
            get {
                return ResourceManager.GetString("Common_Label_MaxAvgPower", resourceCulture);
            }
        }
        internal static string Common_Label_MaxCadence {
            get {
                return ResourceManager.GetString("Common_Label_MaxCadence", resourceCulture);
            }
        }
        internal static string Common_Label_MaxGrade {
            get {
                return ResourceManager.GetString("Common_Label_MaxGrade", resourceCulture);
            }
        }
        internal static string Common_Label_MaxHR {
            get {
                return ResourceManager.GetString("Common_Label_MaxHR", resourceCulture);
            }
        }
        internal static string Common_Label_MaxPower {
            get {
                return ResourceManager.GetString("Common_Label_MaxPower", resourceCulture);
            }
        }
        internal static string Common_Label_Medium {
            get {
                return ResourceManager.GetString("Common_Label_Medium", resourceCulture);
            }
        }
        internal static string Common_Label_Month {
            get {
                return ResourceManager.GetString("Common_Label_Month", resourceCulture);
            }
        }
        internal static string Common_Label_Months_Lower {
            get {
                return ResourceManager.GetString("Common_Label_Months_Lower", resourceCulture);
            }
        }
        internal static string Common_Label_Most {
            get {
                return ResourceManager.GetString("Common_Label_Most", resourceCulture);
            }
        }
        internal static string Common_Label_Multiple {
            get {
                return ResourceManager.GetString("Common_Label_Multiple", resourceCulture);
            }
        }
        internal static string Common_Label_Name {
            get {
                return ResourceManager.GetString("Common_Label_Name", resourceCulture);
            }
        }
        internal static string Common_Label_No {
            get {
                return ResourceManager.GetString("Common_Label_No", resourceCulture);
            }
        }
        internal static string Common_Label_None {
            get {
                return ResourceManager.GetString("Common_Label_None", resourceCulture);
            }
        }
        internal static string Common_Label_NoneParens {
            get {
                return ResourceManager.GetString("Common_Label_NoneParens", resourceCulture);
            }
        }
        internal static string Common_Label_Notes {
            get {
                return ResourceManager.GetString("Common_Label_Notes", resourceCulture);
            }
        }
        internal static string Common_Label_NumActivities {
            get {
                return ResourceManager.GetString("Common_Label_NumActivities", resourceCulture);
            }
        }
        internal static string Common_Label_Pace {
            get {
                return ResourceManager.GetString("Common_Label_Pace", resourceCulture);
            }
        }
        internal static string Common_Label_PaceChangeLast {
            get {
                return ResourceManager.GetString("Common_Label_PaceChangeLast", resourceCulture);
            }
        }
        internal static string Common_Label_PaceOrSpeed {
            get {
                return ResourceManager.GetString("Common_Label_PaceOrSpeed", resourceCulture);
            }
        }
        internal static string Common_Label_PaceVsAverage {
            get {
                return ResourceManager.GetString("Common_Label_PaceVsAverage", resourceCulture);
            }
        }
        internal static string Common_Label_Percent {
            get {
                return ResourceManager.GetString("Common_Label_Percent", resourceCulture);
            }
        }
        internal static string Common_Label_PercentOfMax {
            get {
                return ResourceManager.GetString("Common_Label_PercentOfMax", resourceCulture);
            }
        }
        internal static string Common_Label_PercentOfReserve {
            get {
                return ResourceManager.GetString("Common_Label_PercentOfReserve", resourceCulture);
            }
        }
        internal static string Common_Label_Photo {
            get {
                return ResourceManager.GetString("Common_Label_Photo", resourceCulture);
            }
        }
        internal static string Common_Label_Power {
            get {
                return ResourceManager.GetString("Common_Label_Power", resourceCulture);
            }
        }
        internal static string Common_Label_Properties {
            get {
                return ResourceManager.GetString("Common_Label_Properties", resourceCulture);
            }
        }
        internal static string Common_Label_Range {
            get {
                return ResourceManager.GetString("Common_Label_Range", resourceCulture);
            }
        }
        internal static string Common_Label_RestingHR {
            get {
                return ResourceManager.GetString("Common_Label_RestingHR", resourceCulture);
            }
        }
        internal static string Common_Label_Route {
            get {
                return ResourceManager.GetString("Common_Label_Route", resourceCulture);
            }
        }
        internal static string Common_Label_RPM {
            get {
                return ResourceManager.GetString("Common_Label_RPM", resourceCulture);
            }
        }
        internal static string Common_Label_Sex {
            get {
                return ResourceManager.GetString("Common_Label_Sex", resourceCulture);
            }
        }
        internal static string Common_Label_Sex_Female {
            get {
                return ResourceManager.GetString("Common_Label_Sex_Female", resourceCulture);
            }
        }
        internal static string Common_Label_Sex_Male {
            get {
                return ResourceManager.GetString("Common_Label_Sex_Male", resourceCulture);
            }
        }
        internal static string Common_Label_Sharing {
            get {
                return ResourceManager.GetString("Common_Label_Sharing", resourceCulture);
            }
        }
        internal static string Common_Label_ShortestDistance {
            get {
                return ResourceManager.GetString("Common_Label_ShortestDistance", resourceCulture);
            }
        }
        internal static string Common_Label_Show {
            get {
                return ResourceManager.GetString("Common_Label_Show", resourceCulture);
            }
        }
        internal static string Common_Label_ShowBy {
            get {
                return ResourceManager.GetString("Common_Label_ShowBy", resourceCulture);
            }
        }
        internal static string Common_Label_Small {
            get {
                return ResourceManager.GetString("Common_Label_Small", resourceCulture);
            }
        }
        internal static string Common_Label_Speed {
            get {
                return ResourceManager.GetString("Common_Label_Speed", resourceCulture);
            }
        }
        internal static string Common_Label_SpeedChangeLast {
            get {
                return ResourceManager.GetString("Common_Label_SpeedChangeLast", resourceCulture);
            }
        }
        internal static string Common_Label_SpeedVsAverage {
            get {
                return ResourceManager.GetString("Common_Label_SpeedVsAverage", resourceCulture);
            }
        }
        internal static string Common_Label_SplitDistance {
            get {
                return ResourceManager.GetString("Common_Label_SplitDistance", resourceCulture);
            }
        }
        internal static string Common_Label_SplitPace {
            get {
                return ResourceManager.GetString("Common_Label_SplitPace", resourceCulture);
            }
        }
        internal static string Common_Label_Splits {
            get {
                return ResourceManager.GetString("Common_Label_Splits", resourceCulture);
            }
        }
        internal static string Common_Label_SplitSpeed {
            get {
                return ResourceManager.GetString("Common_Label_SplitSpeed", resourceCulture);
            }
        }
        internal static string Common_Label_SplitTime {
            get {
                return ResourceManager.GetString("Common_Label_SplitTime", resourceCulture);
            }
        }
        internal static string Common_Label_Start {
            get {
                return ResourceManager.GetString("Common_Label_Start", resourceCulture);
            }
        }
        internal static string Common_Label_StartingHR {
            get {
                return ResourceManager.GetString("Common_Label_StartingHR", resourceCulture);
            }
        }
        internal static string Common_Label_StartTime {
            get {
                return ResourceManager.GetString("Common_Label_StartTime", resourceCulture);
            }
        }
        internal static string Common_Label_Status {
            get {
                return ResourceManager.GetString("Common_Label_Status", resourceCulture);
            }
        }
        internal static string Common_Label_Stopped {
            get {
                return ResourceManager.GetString("Common_Label_Stopped", resourceCulture);
            }
        }
        internal static string Common_Label_StoppedTime {
            get {
                return ResourceManager.GetString("Common_Label_StoppedTime", resourceCulture);
            }
        }
        internal static string Common_Label_Temperature {
            get {
                return ResourceManager.GetString("Common_Label_Temperature", resourceCulture);
            }
        }
        internal static string Common_Label_Time {
            get {
                return ResourceManager.GetString("Common_Label_Time", resourceCulture);
            }
        }
        internal static string Common_Label_TimeElapsed {
            get {
                return ResourceManager.GetString("Common_Label_TimeElapsed", resourceCulture);
            }
        }
        internal static string Common_Label_TimeOfDay {
            get {
                return ResourceManager.GetString("Common_Label_TimeOfDay", resourceCulture);
            }
        }
        internal static string Common_Label_To {
            get {
                return ResourceManager.GetString("Common_Label_To", resourceCulture);
            }
        }
        internal static string Common_Label_Today {
            get {
                return ResourceManager.GetString("Common_Label_Today", resourceCulture);
            }
        }
        internal static string Common_Label_Total {
            get {
                return ResourceManager.GetString("Common_Label_Total", resourceCulture);
            }
        }
        internal static string Common_Label_TotalAscending {
            get {
                return ResourceManager.GetString("Common_Label_TotalAscending", resourceCulture);
            }
        }
        internal static string Common_Label_TotalDescending {
            get {
                return ResourceManager.GetString("Common_Label_TotalDescending", resourceCulture);
            }
        }
        internal static string Common_Label_TotalDistance {
            get {
                return ResourceManager.GetString("Common_Label_TotalDistance", resourceCulture);
            }
        }
        internal static string Common_Label_TotalTime {
            get {
                return ResourceManager.GetString("Common_Label_TotalTime", resourceCulture);
            }
        }
        internal static string Common_Label_Type {
            get {
                return ResourceManager.GetString("Common_Label_Type", resourceCulture);
            }
        }
        internal static string Common_Label_Value {
            get {
                return ResourceManager.GetString("Common_Label_Value", resourceCulture);
            }
        }
        internal static string Common_Label_Watts {
            get {
                return ResourceManager.GetString("Common_Label_Watts", resourceCulture);
            }
        }
        internal static string Common_Label_Weather {
            get {
                return ResourceManager.GetString("Common_Label_Weather", resourceCulture);
            }
        }
        internal static string Common_Label_Week {
            get {
                return ResourceManager.GetString("Common_Label_Week", resourceCulture);
            }
        }
        internal static string Common_Label_Weekday {
            get {
                return ResourceManager.GetString("Common_Label_Weekday", resourceCulture);
            }
        }
        internal static string Common_Label_Weekend {
            get {
                return ResourceManager.GetString("Common_Label_Weekend", resourceCulture);
            }
        }
        internal static string Common_Label_Weight {
            get {
                return ResourceManager.GetString("Common_Label_Weight", resourceCulture);
            }
        }
        internal static string Common_Label_Year {
            get {
                return ResourceManager.GetString("Common_Label_Year", resourceCulture);
            }
        }
        internal static string Common_Label_YearMonth {
            get {
                return ResourceManager.GetString("Common_Label_YearMonth", resourceCulture);
            }
        }
        internal static string Common_Label_Yes {
            get {
                return ResourceManager.GetString("Common_Label_Yes", resourceCulture);
            }
        }
        internal static string Common_Label_Zone {
            get {
                return ResourceManager.GetString("Common_Label_Zone", resourceCulture);
            }
        }
        internal static byte[] Cursor_HandClose {
            get {
                object obj = ResourceManager.GetObject("Cursor_HandClose", resourceCulture);
                return ((byte[])(obj));
            }
        }
        internal static byte[] Cursor_HandOpen {
            get {
                object obj = ResourceManager.GetObject("Cursor_HandOpen", resourceCulture);
                return ((byte[])(obj));
            }
        }
        internal static string Device_Configuration_AdjustDSTCheckbox_Text {
            get {
                return ResourceManager.GetString("Device_Configuration_AdjustDSTCheckbox_Text", resourceCulture);
            }
        }
        internal static string Device_Configuration_HoursOffsetLabel_Text {
            get {
                return ResourceManager.GetString("Device_Configuration_HoursOffsetLabel_Text", resourceCulture);
            }
        }
        internal static string Device_Configuration_Title {
            get {
                return ResourceManager.GetString("Device_Configuration_Title", resourceCulture);
            }
        }
        internal static string Device_ImportJob_ActivityImportSource {
            get {
                return ResourceManager.GetString("Device_ImportJob_ActivityImportSource", resourceCulture);
            }
        }
        internal static string Device_ImportJob_Status_Cancelled {
            get {
                return ResourceManager.GetString("Device_ImportJob_Status_Cancelled", resourceCulture);
            }
        }
        internal static string Device_ImportJob_Status_CouldNotOpenDeviceError {
            get {
                return ResourceManager.GetString("Device_ImportJob_Status_CouldNotOpenDeviceError", resourceCulture);
            }
        }
        internal static string Device_ImportJob_Status_ImportComplete {
            get {
                return ResourceManager.GetString("Device_ImportJob_Status_ImportComplete", resourceCulture);
            }
        }
        internal static string Device_ImportJob_Status_ImportError {
            get {
                return ResourceManager.GetString("Device_ImportJob_Status_ImportError", resourceCulture);
            }
        }
        internal static string Device_ImportJob_Status_OpeningDevice {
            get {
                return ResourceManager.GetString("Device_ImportJob_Status_OpeningDevice", resourceCulture);
            }
        }
        internal static string Device_ImportJob_Status_Reading {
            get {
                return ResourceManager.GetString("Device_ImportJob_Status_Reading", resourceCulture);
            }
        }
        internal static string DirectoryTree_Desktop_Text {
            get {
                return ResourceManager.GetString("DirectoryTree_Desktop_Text", resourceCulture);
            }
        }
        internal static string DirectoryTree_MyComputer_Text {
            get {
                return ResourceManager.GetString("DirectoryTree_MyComputer_Text", resourceCulture);
            }
        }
        internal static string DirectoryTree_MyDocuments_Text {
            get {
                return ResourceManager.GetString("DirectoryTree_MyDocuments_Text", resourceCulture);
            }
        }
        internal static string Forms_ListSettingsDialog_fixedColumnLabel_Text {
            get {
                return ResourceManager.GetString("Forms_ListSettingsDialog_fixedColumnLabel_Text", resourceCulture);
            }
        }
        internal static string Forms_ListSettingsDialog_Title {
            get {
                return ResourceManager.GetString("Forms_ListSettingsDialog_Title", resourceCulture);
            }
        }
        internal static string Forms_SaveImageDialog_saveInLabel_Text {
            get {
                return ResourceManager.GetString("Forms_SaveImageDialog_saveInLabel_Text", resourceCulture);
            }
        }
        internal static string Forms_SaveImageDialog_sizeLabel_Text {
            get {
                return ResourceManager.GetString("Forms_SaveImageDialog_sizeLabel_Text", resourceCulture);
            }
        }
        internal static System.Drawing.Icon Icon_16_ListSettings {
            get {
                object obj = ResourceManager.GetObject("Icon_16_ListSettings", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        internal static System.Drawing.Icon Icon_16_Save {
            get {
                object obj = ResourceManager.GetObject("Icon_16_Save", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        internal static System.Drawing.Icon Icon_Application {
            get {
                object obj = ResourceManager.GetObject("Icon_Application", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_12_MenuCascadeArrowDown {
            get {
                object obj = ResourceManager.GetObject("Image_12_MenuCascadeArrowDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_13_CheckboxChecked {
            get {
                object obj = ResourceManager.GetObject("Image_13_CheckboxChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_13_CheckboxMixed {
            get {
                object obj = ResourceManager.GetObject("Image_13_CheckboxMixed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_13_CheckboxUnchecked {
            get {
                object obj = ResourceManager.GetObject("Image_13_CheckboxUnchecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_13_Folder {
            get {
                object obj = ResourceManager.GetObject("Image_13_Folder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_ActionMenu {
            get {
                object obj = ResourceManager.GetObject("Image_16_ActionMenu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Analyze {
            get {
                object obj = ResourceManager.GetObject("Image_16_Analyze", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Calculator {
            get {
                object obj = ResourceManager.GetObject("Image_16_Calculator", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Calendar {
            get {
                object obj = ResourceManager.GetObject("Image_16_Calendar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Camera {
            get {
                object obj = ResourceManager.GetObject("Image_16_Camera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_CheckboxChecked {
            get {
                object obj = ResourceManager.GetObject("Image_16_CheckboxChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_CheckboxUnchecked {
            get {
                object obj = ResourceManager.GetObject("Image_16_CheckboxUnchecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Clear {
            get {
                object obj = ResourceManager.GetObject("Image_16_Clear", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Delete {
            get {
                object obj = ResourceManager.GetObject("Image_16_Delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Desktop {
            get {
                object obj = ResourceManager.GetObject("Image_16_Desktop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_DocumentAdd {
            get {
                object obj = ResourceManager.GetObject("Image_16_DocumentAdd", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_DocumentCopy {
            get {
                object obj = ResourceManager.GetObject("Image_16_DocumentCopy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_DocumentEdit {
            get {
                object obj = ResourceManager.GetObject("Image_16_DocumentEdit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Drive_CDROM {
            get {
                object obj = ResourceManager.GetObject("Image_16_Drive_CDROM", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Drive_Floppy {
            get {
                object obj = ResourceManager.GetObject("Image_16_Drive_Floppy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Drive_LocalDisk {
            get {
                object obj = ResourceManager.GetObject("Image_16_Drive_LocalDisk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Drive_Network {
            get {
                object obj = ResourceManager.GetObject("Image_16_Drive_Network", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Edit {
            get {
                object obj = ResourceManager.GetObject("Image_16_Edit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Error {
            get {
                object obj = ResourceManager.GetObject("Image_16_Error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Export {
            get {
                object obj = ResourceManager.GetObject("Image_16_Export", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Favorite {
            get {
                object obj = ResourceManager.GetObject("Image_16_Favorite", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Folder {
            get {
                object obj = ResourceManager.GetObject("Image_16_Folder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_FolderUp {
            get {
                object obj = ResourceManager.GetObject("Image_16_FolderUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_GreyLock {
            get {
                object obj = ResourceManager.GetObject("Image_16_GreyLock", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Hierarchy {
            get {
                object obj = ResourceManager.GetObject("Image_16_Hierarchy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Hourglass {
            get {
                object obj = ResourceManager.GetObject("Image_16_Hourglass", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Import {
            get {
                object obj = ResourceManager.GetObject("Image_16_Import", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Information {
            get {
                object obj = ResourceManager.GetObject("Image_16_Information", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_MoveDown {
            get {
                object obj = ResourceManager.GetObject("Image_16_MoveDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_MoveLeft {
            get {
                object obj = ResourceManager.GetObject("Image_16_MoveLeft", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_MoveRight {
            get {
                object obj = ResourceManager.GetObject("Image_16_MoveRight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_MoveUp {
            get {
                object obj = ResourceManager.GetObject("Image_16_MoveUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_MyComputer {
            get {
                object obj = ResourceManager.GetObject("Image_16_MyComputer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_MyDocuments {
            get {
                object obj = ResourceManager.GetObject("Image_16_MyDocuments", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_MyMusic {
            get {
                object obj = ResourceManager.GetObject("Image_16_MyMusic", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_MyPictures {
            get {
                object obj = ResourceManager.GetObject("Image_16_MyPictures", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Paste {
            get {
                object obj = ResourceManager.GetObject("Image_16_Paste", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Redo {
            get {
                object obj = ResourceManager.GetObject("Image_16_Redo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Refresh {
            get {
                object obj = ResourceManager.GetObject("Image_16_Refresh", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Report {
            get {
                object obj = ResourceManager.GetObject("Image_16_Report", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Save {
            get {
                object obj = ResourceManager.GetObject("Image_16_Save", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Search {
            get {
                object obj = ResourceManager.GetObject("Image_16_Search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Settings {
            get {
                object obj = ResourceManager.GetObject("Image_16_Settings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_StepLeft {
            get {
                object obj = ResourceManager.GetObject("Image_16_StepLeft", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_StepRight {
            get {
                object obj = ResourceManager.GetObject("Image_16_StepRight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Table {
            get {
                object obj = ResourceManager.GetObject("Image_16_Table", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_TrackCadence {
            get {
                object obj = ResourceManager.GetObject("Image_16_TrackCadence", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_TrackElevation {
            get {
                object obj = ResourceManager.GetObject("Image_16_TrackElevation", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_TrackEmpty {
            get {
                object obj = ResourceManager.GetObject("Image_16_TrackEmpty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_TrackGPS {
            get {
                object obj = ResourceManager.GetObject("Image_16_TrackGPS", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_TrackHeartRate {
            get {
                object obj = ResourceManager.GetObject("Image_16_TrackHeartRate", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_TrackPower {
            get {
                object obj = ResourceManager.GetObject("Image_16_TrackPower", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Undo {
            get {
                object obj = ResourceManager.GetObject("Image_16_Undo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_View_1Pane {
            get {
                object obj = ResourceManager.GetObject("Image_16_View_1Pane", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_View_2Pane_LeftHalf {
            get {
                object obj = ResourceManager.GetObject("Image_16_View_2Pane_LeftHalf", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_View_2Pane_LowerHalf {
            get {
                object obj = ResourceManager.GetObject("Image_16_View_2Pane_LowerHalf", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_View_2Pane_RightHalf {
            get {
                object obj = ResourceManager.GetObject("Image_16_View_2Pane_RightHalf", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_View_2Pane_UpperHalf {
            get {
                object obj = ResourceManager.GetObject("Image_16_View_2Pane_UpperHalf", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_View_3Pane_LowerLeft {
            get {
                object obj = ResourceManager.GetObject("Image_16_View_3Pane_LowerLeft", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_View_3Pane_LowerRight {
            get {
                object obj = ResourceManager.GetObject("Image_16_View_3Pane_LowerRight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_View_3Pane_UpperHalf {
            get {
                object obj = ResourceManager.GetObject("Image_16_View_3Pane_UpperHalf", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_ViewMaximize {
            get {
                object obj = ResourceManager.GetObject("Image_16_ViewMaximize", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_ViewRestore {
            get {
                object obj = ResourceManager.GetObject("Image_16_ViewRestore", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_Yield {
            get {
                object obj = ResourceManager.GetObject("Image_16_Yield", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_ZoomIn {
            get {
                object obj = ResourceManager.GetObject("Image_16_ZoomIn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_16_ZoomOut {
            get {
                object obj = ResourceManager.GetObject("Image_16_ZoomOut", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_32_Camera {
            get {
                object obj = ResourceManager.GetObject("Image_32_Camera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_32_GreyLock {
            get {
                object obj = ResourceManager.GetObject("Image_32_GreyLock", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_32_Information {
            get {
                object obj = ResourceManager.GetObject("Image_32_Information", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_32_RedRoundError {
            get {
                object obj = ResourceManager.GetObject("Image_32_RedRoundError", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap Image_32_Yield {
            get {
                object obj = ResourceManager.GetObject("Image_32_Yield", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static string ImageFormat_Bmp_Text {
            get {
                return ResourceManager.GetString("ImageFormat_Bmp_Text", resourceCulture);
            }
        }
        internal static string ImageFormat_Jpeg_Text {
            get {
                return ResourceManager.GetString("ImageFormat_Jpeg_Text", resourceCulture);
            }
        }
        internal static string ImageFormat_Png_Text {
            get {
                return ResourceManager.GetString("ImageFormat_Png_Text", resourceCulture);
            }
        }
        internal static string ImageFormat_Tiff_Text {
            get {
                return ResourceManager.GetString("ImageFormat_Tiff_Text", resourceCulture);
            }
        }
        internal static string ImageSelector_ContextMenu_PasteImage_Text {
            get {
                return ResourceManager.GetString("ImageSelector_ContextMenu_PasteImage_Text", resourceCulture);
            }
        }
        internal static string ImageSelector_ContextMenu_RemoveImage_Text {
            get {
                return ResourceManager.GetString("ImageSelector_ContextMenu_RemoveImage_Text", resourceCulture);
            }
        }
        internal static string ImageSelector_ContextMenu_SelectImage_Text {
            get {
                return ResourceManager.GetString("ImageSelector_ContextMenu_SelectImage_Text", resourceCulture);
            }
        }
        internal static string ImageSelector_Paste_Text {
            get {
                return ResourceManager.GetString("ImageSelector_Paste_Text", resourceCulture);
            }
        }
        internal static string ImageSelector_Remove_Text {
            get {
                return ResourceManager.GetString("ImageSelector_Remove_Text", resourceCulture);
            }
        }
        internal static string ImageSelector_RemoveConfirmationPrompt_Text {
            get {
                return ResourceManager.GetString("ImageSelector_RemoveConfirmationPrompt_Text", resourceCulture);
            }
        }
        internal static string ImageSelector_RemoveConfirmationPrompt_Title {
            get {
                return ResourceManager.GetString("ImageSelector_RemoveConfirmationPrompt_Title", resourceCulture);
            }
        }
        internal static string ImageSelector_Select_Text {
            get {
                return ResourceManager.GetString("ImageSelector_Select_Text", resourceCulture);
            }
        }
        internal static string ImageSize_Custom_Text {
            get {
                return ResourceManager.GetString("ImageSize_Custom_Text", resourceCulture);
            }
        }
        internal static string ImageSize_Huge_Text {
            get {
                return ResourceManager.GetString("ImageSize_Huge_Text", resourceCulture);
            }
        }
        internal static string ImageSize_Large_Text {
            get {
                return ResourceManager.GetString("ImageSize_Large_Text", resourceCulture);
            }
        }
        internal static string ImageSize_Medium_Text {
            get {
                return ResourceManager.GetString("ImageSize_Medium_Text", resourceCulture);
            }
        }
        internal static string ImageSize_Small_Text {
            get {
                return ResourceManager.GetString("ImageSize_Small_Text", resourceCulture);
            }
        }
        internal static string ImageSize_Thumbnail_Text {
            get {
                return ResourceManager.GetString("ImageSize_Thumbnail_Text", resourceCulture);
            }
        }
        internal static string ListColumnsArranger_addButton_Text {
            get {
                return ResourceManager.GetString("ListColumnsArranger_addButton_Text", resourceCulture);
            }
        }
        internal static string ListColumnsArranger_availableLabel_Text {
            get {
                return ResourceManager.GetString("ListColumnsArranger_availableLabel_Text", resourceCulture);
            }
        }
        internal static string ListColumnsArranger_selectedLabel_Text {
            get {
                return ResourceManager.GetString("ListColumnsArranger_selectedLabel_Text", resourceCulture);
            }
        }
        internal static string Message_Export_Completed {
            get {
                return ResourceManager.GetString("Message_Export_Completed", resourceCulture);
            }
        }
    }
}
