/*
 * Exposes the shared user-interface strings and small images as strongly named static properties,
 * so callers write CommonResources.Text.ActionSave or CommonResources.Images.Save16 instead of
 * referring to resource keys. Almost every property forwards one read to the matching member of
 * Common.Properties.Resources. The exceptions are the two energy labels, which come from
 * Energy.Label, and a few error texts that run a resource template through string.Format. Nothing
 * is cached or stored, and no call order is required. Every read goes back to the underlying
 * accessor, so a value is whatever that accessor gives back at the moment of the read.
 */
using System.Resources;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Measurement;

namespace DravoVanSoftware.Common.Visuals
{
   /// <summary>
   /// Outer container for the Text and Images groups. It holds no instance state and no static
   /// fields, so creating an instance gains nothing over using the nested classes directly.
   /// </summary>
   public class CommonResources
   {
      #region Text

      /// <summary>
      /// Localised text grouped into actions, labels, errors and the nested Devices set. To add an
      /// entry, add the resource first and then an expression-bodied property here that forwards to
      /// it. Keeping the forwarding pattern means no value is stored in this class.
      /// </summary>
      public static class Text
      {
         #region Actions

         /// <summary>
         /// Action captions, mostly used for buttons and menu items. Each property is
         /// expression-bodied, so every read calls the resource accessor again rather than
         /// returning a value fixed when the class was first touched.
         /// </summary>
         public static string ActionAbort => Common.Properties.Resources.Common_Action_Abort;

         public static string ActionAdd => Common.Properties.Resources.Common_Action_Add;

         public static string ActionAnalyze => Common.Properties.Resources.Common_Action_Analyze;

         public static string ActionBack => Common.Properties.Resources.Common_Action_Back;

         public static string ActionCancel => Common.Properties.Resources.Common_Action_Cancel;

         public static string ActionClose => Common.Properties.Resources.Common_Action_Close;

         public static string ActionCopy => Common.Properties.Resources.Common_Action_Copy;

         public static string ActionDuplicate => Common.Properties.Resources.Common_Action_Duplicate;

         public static string ActionEdit => Common.Properties.Resources.Common_Action_Edit;

         public static string ActionExport => Common.Properties.Resources.Common_Action_Export;

         public static string ActionFinish => Common.Properties.Resources.Common_Action_Finish;

         public static string ActionIgnore => Common.Properties.Resources.Common_Action_Ignore;

         public static string ActionImport => Common.Properties.Resources.Common_Action_Import;

         public static string ActionMoveDown => Common.Properties.Resources.Common_Action_MoveDown;

         public static string ActionMoveUp => Common.Properties.Resources.Common_Action_MoveUp;

         public static string ActionNew => Common.Properties.Resources.Common_Action_New;

         public static string ActionNext => Common.Properties.Resources.Common_Action_Next;

         /// <summary>
         /// ActionNo and ActionYes read different keys from LabelNo and LabelYes further down.
         /// Changing the text of one pair leaves the other pair untouched.
         /// </summary>
         public static string ActionNo => Common.Properties.Resources.Common_Action_No;

         public static string ActionOk => Common.Properties.Resources.Common_Action_Ok;

         public static string ActionOpen => Common.Properties.Resources.Common_Action_Open;

         public static string ActionRedo => Common.Properties.Resources.Common_Action_Redo;

         public static string ActionRefresh => Common.Properties.Resources.Common_Action_Refresh;

         public static string ActionRemove => Common.Properties.Resources.Common_Action_Remove;

         public static string ActionReplace => Common.Properties.Resources.Common_Action_Replace;

         public static string ActionRetry => Common.Properties.Resources.Common_Action_Retry;

         public static string ActionSave => Common.Properties.Resources.Common_Action_Save;

         /// <summary>
         /// Resource key names here mix CamelCase and underscore forms, for example Save_Image
         /// against SaveImage. When renaming, match the key exactly as it is spelled in the
         /// resource file, or the build will fail to find the accessor.
         /// </summary>
         public static string ActionSaveImage => Common.Properties.Resources.Common_Action_Save_Image;

         public static string ActionSelectAll => Common.Properties.Resources.Common_Action_Select_All;

         public static string ActionSelectNone => Common.Properties.Resources.Common_Action_Select_None;

         public static string ActionShare => Common.Properties.Resources.Common_Action_Share;

         public static string ActionShowDetails => Common.Properties.Resources.Common_Action_ShowDetails;

         public static string ActionSortBy => Common.Properties.Resources.Common_Action_SortBy;

         public static string ActionUndo => Common.Properties.Resources.Common_Action_Undo;

         /// <summary>
         /// The property name drops the underscores that appear in the key
         /// Common_Action_Up_One_Folder. Search by the key, not the property name, to find where
         /// the text is defined.
         /// </summary>
         public static string ActionUpOneFolder => Common.Properties.Resources.Common_Action_Up_One_Folder;

         public static string ActionYes => Common.Properties.Resources.Common_Action_Yes;

         public static string ActionZoomIn => Common.Properties.Resources.Common_Action_ZoomIn;

         public static string ActionZoomOut => Common.Properties.Resources.Common_Action_ZoomOut;

         #endregion

         #region Labels
         /// <summary>
         /// Field and column captions. Most forward straight to a Common_Label_ resource key with
         /// the same stem. LabelCalories and LabelEnergyKJ are the two that are built from a unit
         /// instead.
         /// </summary>
         public static string LabelAccumulatedPace => Common.Properties.Resources.Common_Label_AccumulatedPace;

         public static string LabelAccumulatedSpeed => Common.Properties.Resources.Common_Label_AccumulatedSpeed;

         public static string LabelActivity => Common.Properties.Resources.Common_Label_Activity;

         public static string LabelAmount => Common.Properties.Resources.Common_Label_Amount;

         public static string LabelAny => Common.Properties.Resources.Common_Label_Any;

         public static string LabelAscending => Common.Properties.Resources.Common_Label_Ascending;

         public static string LabelAthleteName => Common.Properties.Resources.Common_Label_AthleteName;

         public static string LabelAvgAscend => Common.Properties.Resources.Common_Label_AvgAscend;

         public static string LabelAvgCadence => Common.Properties.Resources.Common_Label_AvgCadence;

         public static string LabelAvgCalories => Common.Properties.Resources.Common_Label_AvgCalories;

         public static string LabelAvgDescend => Common.Properties.Resources.Common_Label_AvgDescend;

         public static string LabelAvgDistance => Common.Properties.Resources.Common_Label_AvgDistance;

         /// <summary>
         /// LabelAvgEnergyKJ comes from a fixed resource string. LabelEnergyKJ below is produced by
         /// Energy.Label. Editing one therefore does not change the other.
         /// </summary>
         public static string LabelAvgEnergyKJ => Common.Properties.Resources.Common_Label_AvgEnergyKJ;

         public static string LabelAvgGrade => Common.Properties.Resources.Common_Label_AvgGrade;

         public static string LabelAvgHR => Common.Properties.Resources.Common_Label_AvgHR;

         public static string LabelAvgPace => Common.Properties.Resources.Common_Label_AvgPace;

         public static string LabelAvgPower => Common.Properties.Resources.Common_Label_AvgPower;

         public static string LabelAvgSpeed => Common.Properties.Resources.Common_Label_AvgSpeed;

         public static string LabelAvgTime => Common.Properties.Resources.Common_Label_AvgTime;

         public static string LabelBodyFatPct => Common.Properties.Resources.Common_Label_BodyFatPct;

         public static string LabelBPM => Common.Properties.Resources.Common_Label_BPM;

         public static string LabelCadence => Common.Properties.Resources.Common_Label_Cadence;

         /// <summary>
         /// The text is not a resource lookup. It is whatever Energy.Label returns for
         /// Energy.Units.Kilocalorie, so it follows that unit's label rather than a Common_Label_
         /// key.
         /// </summary>
         public static string LabelCalories => Energy.Label(Energy.Units.Kilocalorie);

         public static string LabelCategory => Common.Properties.Resources.Common_Label_Category;

         public static string LabelCharts => Common.Properties.Resources.Common_Label_Charts;

         public static string LabelClimb => Common.Properties.Resources.Common_Label_Climb;

         public static string LabelComment => Common.Properties.Resources.Common_Label_Comment;

         public static string LabelData => Common.Properties.Resources.Common_Label_Data;

         public static string LabelDate => Common.Properties.Resources.Common_Label_Date;

         public static string LabelDateOfBirth => Common.Properties.Resources.Common_Label_DateOfBirth;

         public static string LabelDay => Common.Properties.Resources.Common_Label_Day;

         public static string LabelDayOfWeek => Common.Properties.Resources.Common_Label_DayOfWeek;

         public static string LabelDescending => Common.Properties.Resources.Common_Label_Descending;

         public static string LabelDescription => Common.Properties.Resources.Common_Label_Description;

         public static string LabelDetails => Common.Properties.Resources.Common_Label_Details;

         public static string LabelDevice => Common.Properties.Resources.Common_Label_Device;

         public static string LabelDistance => Common.Properties.Resources.Common_Label_Distance;

         public static string LabelDistanceRange => Common.Properties.Resources.Common_Label_DistanceRange;

         public static string LabelDuration => Common.Properties.Resources.Common_Label_Duration;

         public static string LabelElapsedTime => Common.Properties.Resources.Common_Label_ElapsedTime;

         public static string LabelElevation => Common.Properties.Resources.Common_Label_Elevation;

         public static string LabelElevationChange => Common.Properties.Resources.Common_Label_ElevationChange;

         public static string LabelEndingHR => Common.Properties.Resources.Common_Label_EndingHR;

         public static string LabelEndTime => Common.Properties.Resources.Common_Label_EndTime;

         /// <summary>
         /// Built the same way as LabelCalories, but for Energy.Units.Kilojoule. The two labels
         /// stay in line with the unit labels the measurement code produces.
         /// </summary>
         public static string LabelEnergyKJ => Energy.Label(Energy.Units.Kilojoule);

         public static string LabelEquipment => Common.Properties.Resources.Common_Label_Equipment;

         public static string LabelEquipmentAge => Common.Properties.Resources.Common_Label_EquipmentAge;

         public static string LabelFastest => Common.Properties.Resources.Common_Label_Fastest;

         public static string LabelFastestPace => Common.Properties.Resources.Common_Label_FastestPace;

         public static string LabelFastestSpeed => Common.Properties.Resources.Common_Label_FastestSpeed;

         public static string LabelFileType => Common.Properties.Resources.Common_Label_File_Type;

         public static string LabelFilename => Common.Properties.Resources.Common_Label_Filename;

         public static string LabelFolder => Common.Properties.Resources.Common_Label_Folder;

         public static string LabelFrom => Common.Properties.Resources.Common_Label_From;

         public static string LabelGPSLocation => Common.Properties.Resources.Common_Label_GPSLocation;

         public static string LabelGrade => Common.Properties.Resources.Common_Label_Grade;

         public static string LabelGroupBy => Common.Properties.Resources.Common_Label_GroupBy;

         public static string LabelHeartRate => Common.Properties.Resources.Common_Label_HeartRate;

         public static string LabelHeight => Common.Properties.Resources.Common_Label_Height;

         public static string LabelHierarchy => Common.Properties.Resources.Common_Label_Hierarchy;

         public static string LabelHistory => Common.Properties.Resources.Common_Label_History;

         /// <summary>
         /// The _lower suffix is part of the property name and marks a separate resource entry from
         /// any capitalised form. Callers pick the casing they need by choosing the property;
         /// nothing here changes the case of a string.
         /// </summary>
         public static string LabelHour_lower => Common.Properties.Resources.Common_Label_Hour_lower;

         public static string LabelIntensity => Common.Properties.Resources.Common_Label_Intensity;

         public static string LabelItem => Common.Properties.Resources.Common_Label_Item;

         public static string LabelLap => Common.Properties.Resources.Common_Label_Lap;

         public static string LabelLarge => Common.Properties.Resources.Common_Label_Large;

         public static string LabelLeast => Common.Properties.Resources.Common_Label_Least;

         public static string LabelList => Common.Properties.Resources.Common_Label_List;

         public static string LabelLocation => Common.Properties.Resources.Common_Label_Location;

         public static string LabelLongestDistance => Common.Properties.Resources.Common_Label_LongestDistance;

         public static string LabelMap => Common.Properties.Resources.Common_Label_Map;

         public static string LabelMaxCadence => Common.Properties.Resources.Common_Label_MaxCadence;

         public static string LabelMaxAvgCadence => Common.Properties.Resources.Common_Label_MaxAvgCadence;

         public static string LabelMaxGrade => Common.Properties.Resources.Common_Label_MaxGrade;

         public static string LabelMaxAvgGrade => Common.Properties.Resources.Common_Label_MaxAvgGrade;

         public static string LabelMaxHR => Common.Properties.Resources.Common_Label_MaxHR;

         public static string LabelMaxAvgHR => Common.Properties.Resources.Common_Label_MaxAvgHR;

         public static string LabelMaxPower => Common.Properties.Resources.Common_Label_MaxPower;

         public static string LabelMaxAvgPower => Common.Properties.Resources.Common_Label_MaxAvgPower;

         public static string LabelMedium => Common.Properties.Resources.Common_Label_Medium;

         public static string LabelMonth => Common.Properties.Resources.Common_Label_Month;
          
         /// <summary>
         /// Same convention as LabelHour_lower. Months_Lower is a resource entry of its own, not
         /// LabelMonth run through a case conversion.
         /// </summary>
         public static string LabelMonths_Lower => Common.Properties.Resources.Common_Label_Months_Lower;

         public static string LabelMost => Common.Properties.Resources.Common_Label_Most;
      
         public static string LabelMultiple => Common.Properties.Resources.Common_Label_Multiple;

         public static string LabelName => Common.Properties.Resources.Common_Label_Name;

         public static string LabelNo => Common.Properties.Resources.Common_Label_No;

         /// <summary>
         /// LabelNone and LabelNoneParens read two different keys. The parenthesised variant is a
         /// separate string rather than LabelNone wrapped in brackets at run time.
         /// </summary>
         public static string LabelNone => Common.Properties.Resources.Common_Label_None;

         public static string LabelNoneParens => Common.Properties.Resources.Common_Label_NoneParens;

         public static string LabelNotes => Common.Properties.Resources.Common_Label_Notes;

         public static string LabelNumActivities => Common.Properties.Resources.Common_Label_NumActivities;

         public static string LabelPace => Common.Properties.Resources.Common_Label_Pace;

         public static string LabelPaceChangeLast => Common.Properties.Resources.Common_Label_PaceChangeLast;

         public static string LabelPaceOrSpeed => Common.Properties.Resources.Common_Label_PaceOrSpeed;

         public static string LabelPaceVsAverage => Common.Properties.Resources.Common_Label_PaceVsAverage;

         public static string LabelPercent => Common.Properties.Resources.Common_Label_Percent;

         public static string LabelPercentOfMax => Common.Properties.Resources.Common_Label_PercentOfMax;

         public static string LabelPercentOfReserve => Common.Properties.Resources.Common_Label_PercentOfReserve;

         public static string LabelPhoto => Common.Properties.Resources.Common_Label_Photo;

         public static string LabelPower => Common.Properties.Resources.Common_Label_Power;

         public static string LabelProperties => Common.Properties.Resources.Common_Label_Properties;

         public static string LabelRange => Common.Properties.Resources.Common_Label_Range;

         public static string LabelRestingHR => Common.Properties.Resources.Common_Label_RestingHR;

         public static string LabelRoute => Common.Properties.Resources.Common_Label_Route;

         public static string LabelRPM => Common.Properties.Resources.Common_Label_RPM;

         public static string LabelSex => Common.Properties.Resources.Common_Label_Sex;

         /// <summary>
         /// The two sex values are separate keys. Code that compares displayed text against these
         /// properties must read them the same way each time, because no value is cached here.
         /// </summary>
         public static string LabelSexMale => Common.Properties.Resources.Common_Label_Sex_Male;

         public static string LabelSexFemale => Common.Properties.Resources.Common_Label_Sex_Female;

         public static string LabelSharing => Common.Properties.Resources.Common_Label_Sharing;

         public static string LabelShortestDistance => Common.Properties.Resources.Common_Label_ShortestDistance;

         public static string LabelShow => Common.Properties.Resources.Common_Label_Show;

         public static string LabelShowBy => Common.Properties.Resources.Common_Label_ShowBy;

         public static string LabelSmall => Common.Properties.Resources.Common_Label_Small;

         public static string LabelSpeed => Common.Properties.Resources.Common_Label_Speed;

         public static string LabelSpeedChangeLast => Common.Properties.Resources.Common_Label_SpeedChangeLast;

         public static string LabelSpeedVsAverage => Common.Properties.Resources.Common_Label_SpeedVsAverage;

         public static string LabelSplitDistance => Common.Properties.Resources.Common_Label_SplitDistance;

         public static string LabelSplitPace => Common.Properties.Resources.Common_Label_SplitPace;

         public static string LabelSplits => Common.Properties.Resources.Common_Label_Splits;
      
         public static string LabelSplitSpeed => Common.Properties.Resources.Common_Label_SplitSpeed;

         public static string LabelSplitTime => Common.Properties.Resources.Common_Label_SplitTime;

         public static string LabelStart => Common.Properties.Resources.Common_Label_Start;

         public static string LabelStartingHR => Common.Properties.Resources.Common_Label_StartingHR;

         public static string LabelStartTime => Common.Properties.Resources.Common_Label_StartTime;

         public static string LabelStatus => Common.Properties.Resources.Common_Label_Status;

         public static string LabelStopped => Common.Properties.Resources.Common_Label_Stopped;

         public static string LabelStoppedTime => Common.Properties.Resources.Common_Label_StoppedTime;

         public static string LabelTemperature => Common.Properties.Resources.Common_Label_Temperature;

         public static string LabelTime => Common.Properties.Resources.Common_Label_Time;

         /// <summary>
         /// LabelTimeElapsed and LabelElapsedTime read different keys, Common_Label_TimeElapsed and
         /// Common_Label_ElapsedTime. Keep that in mind before merging or renaming either one.
         /// </summary>
         public static string LabelTimeElapsed => Common.Properties.Resources.Common_Label_TimeElapsed;

         public static string LabelTimeOfDay => Common.Properties.Resources.Common_Label_TimeOfDay;

         public static string LabelTo => Common.Properties.Resources.Common_Label_To;

         public static string LabelToday => Common.Properties.Resources.Common_Label_Today;

         public static string LabelTotal => Common.Properties.Resources.Common_Label_Total;

         public static string LabelTotalAscending => Common.Properties.Resources.Common_Label_TotalAscending;

         public static string LabelTotalDescending => Common.Properties.Resources.Common_Label_TotalDescending;

         public static string LabelTotalDistance => Common.Properties.Resources.Common_Label_TotalDistance;

         public static string LabelTotalTime => Common.Properties.Resources.Common_Label_TotalTime;

         public static string LabelType => Common.Properties.Resources.Common_Label_Type;

         public static string LabelValue => Common.Properties.Resources.Common_Label_Value;

         public static string LabelWatts => Common.Properties.Resources.Common_Label_Watts;

         public static string LabelWeather => Common.Properties.Resources.Common_Label_Weather;

         public static string LabelWeek => Common.Properties.Resources.Common_Label_Week;

         public static string LabelWeekday => Common.Properties.Resources.Common_Label_Weekday;

         public static string LabelWeekend => Common.Properties.Resources.Common_Label_Weekend;

         public static string LabelWeight => Common.Properties.Resources.Common_Label_Weight;

         public static string LabelYear => Common.Properties.Resources.Common_Label_Year;

         public static string LabelYearMonth => Common.Properties.Resources.Common_Label_YearMonth;

         public static string LabelYes => Common.Properties.Resources.Common_Label_Yes;

         public static string LabelZone => Common.Properties.Resources.Common_Label_Zone;
       
         #endregion

         #region Error
         /// <summary>
         /// Error and message texts. Some are plain lookups; the ones that take a parameter are
         /// methods that fill a resource template.
         /// </summary>
         public static string ErrorText_FileCouldNotBeOpened => Common.Properties.Resources.Common_Error_FileCouldNotBeOpened_Text;

         /// <summary>
         /// Substitutes filename into the Common_Error_FileExists_Text template with string.Format.
         /// For example, a template of "{0} exists" and the filename report.csv gives "report.csv
         /// exists". A null filename formats as an empty string. A template that refers to an index
         /// above {0} makes string.Format throw a FormatException, because only one argument is
         /// passed.
         /// </summary>
         public static string ErrorText_FileExists(string filename)
         {
            return
                string.Format(Common.Properties.Resources.Common_Error_FileExists_Text, filename);
         }

         /// <summary>
         /// A plain lookup with no parameter. The text does not name the field or the value that
         /// was blank.
         /// </summary>
         public static string ErrorText_FilenameCannotBeBlank => Common.Properties.Resources.Common_Error_FilenameCannotBeBlank_Text;

         /// <summary>
         /// Works like ErrorText_FileExists, with the path put into the single {0} slot of
         /// Common_Error_FolderDoesntExist_Text. The same rules apply: one argument only, a null
         /// path becomes empty text, and a higher index in the template throws.
         /// </summary>
         public static string ErrorText_FolderDoesntExist(string path)
         {
            return
                string.Format(Common.Properties.Resources.Common_Error_FolderDoesntExist_Text, path);
         }

         /// <summary>
         /// A property rather than a method, yet it formats each time it is read. It calls
         /// Visuals.Util.PathUtils.IllegalCharsList with a single space as argument, puts one more
         /// space in front of the returned list, and places that into the template's {0}. The
         /// leading space keeps the list apart from whatever template text comes before the
         /// placeholder.
         /// </summary>
         public static string ErrorText_InvalidFileNameCharacters => string.Format(Common.Properties.Resources.Common_Error_InvalidFileNameCharacters_Text,
                " " + Visuals.Util.PathUtils.IllegalCharsList(" "));

         /// <summary>
         /// The property is named like a message but sits in the error group. Its key uses the
         /// Message_ prefix rather than Common_Error_, so search for Message_Export_Completed when
         /// changing it.
         /// </summary>
         public static string MessageExportComplete => Common.Properties.Resources.Message_Export_Completed;

         #endregion

         #region Devices
          
         /// <summary>
         /// Nested inside Text, so callers reach it as CommonResources.Text.Devices. It groups the
         /// device configuration dialog captions and the import-job status strings, all of them
         /// plain forwarding properties.
         /// </summary>
         public static class Devices
         {
            /// <summary>
            /// The three ConfigurationDialog properties supply the title and the captions of the
            /// hours-offset control and the DST checkbox. Their keys start with
            /// Device_Configuration_ rather than Common_.
            /// </summary>
            public static string ConfigurationDialog_Title => Common.Properties.Resources.Device_Configuration_Title;

            public static string ConfigurationDialog_HoursOffsetLabel_Text => Common.Properties.Resources.Device_Configuration_HoursOffsetLabel_Text;

            public static string ConfigurationDialog_AdjustDSTCheckbox_Text => Common.Properties.Resources.Device_Configuration_AdjustDSTCheckbox_Text;

            /// <summary>
            /// The import-job entries hold one source name and six status texts. Each is a plain
            /// lookup with no formatting step, so any detail such as a device name or an error
            /// cause has to be added by the caller.
            /// </summary>
            public static string ImportJob_ActivityImportSource => Common.Properties.Resources.Device_ImportJob_ActivityImportSource;
            public static string ImportJob_Status_CouldNotOpenDeviceError => Common.Properties.Resources.Device_ImportJob_Status_CouldNotOpenDeviceError;
            public static string ImportJob_Status_Cancelled => Common.Properties.Resources.Device_ImportJob_Status_Cancelled;
            public static string ImportJob_Status_ImportComplete => Common.Properties.Resources.Device_ImportJob_Status_ImportComplete;
            public static string ImportJob_Status_ImportError => Common.Properties.Resources.Device_ImportJob_Status_ImportError;
            public static string ImportJob_Status_OpeningDevice => Common.Properties.Resources.Device_ImportJob_Status_OpeningDevice;
            public static string ImportJob_Status_Reading => Common.Properties.Resources.Device_ImportJob_Status_Reading;
         }

       
         #endregion
      }
      #endregion

      #region Image

      /// <summary>
      /// Image resources, named by subject plus pixel size. The 16 entries read Image_16_ keys and
      /// the 32 entries read Image_32_ keys. Each read returns whatever the resource accessor
      /// produces. This class neither keeps nor disposes the images.
      /// </summary>
      public static class Images
      {
         /// <summary>
         /// Most property names are the key with the Image_16_ prefix taken off. Lock16, Yeild16
         /// and the View entries are exceptions, so check the key itself before renaming.
         /// </summary>
         public static System.Drawing.Image Analyze16 => Common.Properties.Resources.Image_16_Analyze;

         public static System.Drawing.Image Calculator16 => Common.Properties.Resources.Image_16_Calculator;

         public static System.Drawing.Image Calendar16 => Common.Properties.Resources.Image_16_Calendar;

         public static System.Drawing.Image Camera16 => Common.Properties.Resources.Image_16_Camera;

         public static System.Drawing.Image Clear16 => Common.Properties.Resources.Image_16_Clear;

         public static System.Drawing.Image CheckboxChecked16 => Common.Properties.Resources.Image_16_CheckboxChecked;

         public static System.Drawing.Image CheckboxUnchecked16 => Common.Properties.Resources.Image_16_CheckboxUnchecked;

         public static System.Drawing.Image Delete16 => Common.Properties.Resources.Image_16_Delete;

         public static System.Drawing.Image DocumentAdd16 => Common.Properties.Resources.Image_16_DocumentAdd;

         public static System.Drawing.Image DocumentCopy16 => Common.Properties.Resources.Image_16_DocumentCopy;

         public static System.Drawing.Image DocumentEdit16 => Common.Properties.Resources.Image_16_DocumentEdit;

         public static System.Drawing.Image Edit16 => Common.Properties.Resources.Image_16_Edit;

         public static System.Drawing.Image Error16 => Common.Properties.Resources.Image_16_Error;

         public static System.Drawing.Image Export16 => Common.Properties.Resources.Image_16_Export;

         public static System.Drawing.Image Favorite16 => Common.Properties.Resources.Image_16_Favorite;

         public static System.Drawing.Image Folder16 => Common.Properties.Resources.Image_16_Folder;

         public static System.Drawing.Image FolderUp16 => Common.Properties.Resources.Image_16_FolderUp;

         public static System.Drawing.Image Hierarchy16 => Common.Properties.Resources.Image_16_Hierarchy;

         public static System.Drawing.Image Hourglass16 => Common.Properties.Resources.Image_16_Hourglass;

         public static System.Drawing.Image Import16 => Common.Properties.Resources.Image_16_Import;

         public static System.Drawing.Image Information16 => Common.Properties.Resources.Image_16_Information;

         /// <summary>
         /// Lock16 reads Image_16_GreyLock. The property name leaves out the colour word that
         /// appears in the key.
         /// </summary>
         public static System.Drawing.Image Lock16 => Common.Properties.Resources.Image_16_GreyLock;

         public static System.Drawing.Image MoveDown16 => Common.Properties.Resources.Image_16_MoveDown;

         public static System.Drawing.Image MoveLeft16 => Common.Properties.Resources.Image_16_MoveLeft;

         public static System.Drawing.Image MoveRight16 => Common.Properties.Resources.Image_16_MoveRight;

         public static System.Drawing.Image MoveUp16 => Common.Properties.Resources.Image_16_MoveUp;

         public static System.Drawing.Image Paste16 => Common.Properties.Resources.Image_16_Paste;

         public static System.Drawing.Image Redo16 => Common.Properties.Resources.Image_16_Redo;
      
         public static System.Drawing.Image Refresh16 => Common.Properties.Resources.Image_16_Refresh;

         public static System.Drawing.Image Report16 => Common.Properties.Resources.Image_16_Report;

         public static System.Drawing.Image Save16 => Common.Properties.Resources.Image_16_Save;

         public static System.Drawing.Image Search16 => Common.Properties.Resources.Image_16_Search;

         public static System.Drawing.Image Settings16 => Common.Properties.Resources.Image_16_Settings;

         public static System.Drawing.Image StepLeft16 => Common.Properties.Resources.Image_16_StepLeft;

         public static System.Drawing.Image StepRight16 => Common.Properties.Resources.Image_16_StepRight;

         public static System.Drawing.Image Table16 => Common.Properties.Resources.Image_16_Table;

         public static System.Drawing.Image TrackCadence16 => Common.Properties.Resources.Image_16_TrackCadence;

         public static System.Drawing.Image TrackElevation16 => Common.Properties.Resources.Image_16_TrackElevation;

         public static System.Drawing.Image TrackEmpty16 => Common.Properties.Resources.Image_16_TrackEmpty;

         public static System.Drawing.Image TrackGPS16 => Common.Properties.Resources.Image_16_TrackGPS;

         public static System.Drawing.Image TrackHeartRate16 => Common.Properties.Resources.Image_16_TrackHeartRate;

         public static System.Drawing.Image TrackPower16 => Common.Properties.Resources.Image_16_TrackPower;

         public static System.Drawing.Image Undo16 => Common.Properties.Resources.Image_16_Undo;

         /// <summary>
         /// The View properties drop the underscores found in their keys. For example,
         /// View2PaneLeftHalf16 reads Image_16_View_2Pane_LeftHalf.
         /// </summary>
         public static System.Drawing.Image View1Pane16 => Common.Properties.Resources.Image_16_View_1Pane;

         public static System.Drawing.Image View2PaneLeftHalf16 => Common.Properties.Resources.Image_16_View_2Pane_LeftHalf;

         public static System.Drawing.Image View2PaneLowerHalf16 => Common.Properties.Resources.Image_16_View_2Pane_LowerHalf;

         public static System.Drawing.Image View2PaneRightHalf16 => Common.Properties.Resources.Image_16_View_2Pane_RightHalf;

         public static System.Drawing.Image View2PaneUpperHalf16 => Common.Properties.Resources.Image_16_View_2Pane_UpperHalf;

         public static System.Drawing.Image View3PaneLowerLeft16 => Common.Properties.Resources.Image_16_View_3Pane_LowerLeft;

         public static System.Drawing.Image View3PaneLowerRight16 => Common.Properties.Resources.Image_16_View_3Pane_LowerRight;

         public static System.Drawing.Image View3PaneUpperHalf16 => Common.Properties.Resources.Image_16_View_3Pane_UpperHalf;

         public static System.Drawing.Image ViewMaximize16 => Common.Properties.Resources.Image_16_ViewMaximize;

         public static System.Drawing.Image ViewRestore16 => Common.Properties.Resources.Image_16_ViewRestore;

         /// <summary>
         /// The property is spelled Yeild16 but reads Image_16_Yield. Callers must use the property
         /// spelling exactly as it stands.
         /// </summary>
         public static System.Drawing.Image Yeild16 => Common.Properties.Resources.Image_16_Yield;

         public static System.Drawing.Image ZoomIn16 => Common.Properties.Resources.Image_16_ZoomIn;

         public static System.Drawing.Image ZoomOut16 => Common.Properties.Resources.Image_16_ZoomOut;

         /// <summary>
         /// Start of the 32-pixel set. Error32 reads Image_32_RedRoundError, so its name and its
         /// key differ more than those of the 16-pixel entries do.
         /// </summary>
         public static System.Drawing.Image Error32 => Common.Properties.Resources.Image_32_RedRoundError;

         public static System.Drawing.Image Information32 => Common.Properties.Resources.Image_32_Information;

         /// <summary>
         /// Yeild32 keeps the same property spelling as Yeild16 and reads Image_32_Yield.
         /// </summary>
         public static System.Drawing.Image Yeild32 => Common.Properties.Resources.Image_32_Yield;

         public static System.Drawing.Image Camera32 => Common.Properties.Resources.Image_32_Camera;

         /// <summary>
         /// Lock32 matches Lock16 at the larger size and reads Image_32_GreyLock.
         /// </summary>
         public static System.Drawing.Image Lock32 => Common.Properties.Resources.Image_32_GreyLock;
      }
      #endregion

      /// <summary>
      /// An empty public constructor. It has no fields to set up, and nothing in the nested static
      /// classes depends on an instance existing.
      /// </summary>
      public CommonResources()
      {
      }
   }
}
