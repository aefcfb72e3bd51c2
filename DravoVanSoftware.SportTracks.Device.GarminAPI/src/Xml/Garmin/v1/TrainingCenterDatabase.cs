// Classes of the public Training Center Database v1 schema (TrainingCenterDatabasev1.xsd),
// written in the xsd.exe layout next to the generated enums in TrainingCenterDatabase_t.cs.
// Only the elements the .hst importer reads are declared; XmlSerializer skips the others.
namespace DravoVanSoftware.SportTracks.Device.GarminAPI.Xml.Garmin.v1 {
    using System;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Root element TrainingCenterDatabase of a TCX v1 (.hst) document.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")]
    [System.Xml.Serialization.XmlRootAttribute("TrainingCenterDatabase", Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1", IsNullable=false)]
    public partial class TrainingCenterDatabase_t {
        
        /// <summary>
        /// Holds everything below the root; null when the document has no History element, since
        /// XmlSerializer leaves unmatched reference fields at their default.
        /// </summary>
        private History_t historyField;
        
        /// <remarks/>
        public History_t History {
            // These getters and setters only store what XmlSerializer assigns during Deserialize;
            // none of them checks or converts a value.
            get {
                return this.historyField;
            }
            set {
                this.historyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")]
    public partial class History_t {
        
        /// <summary>
        /// Running, Biking and Other share one folder type, and Run_t has no sport field, so a
        /// run's sport is known only from the property it was reached through.
        /// </summary>
        private HistoryFolder_t runningField;
        
        private HistoryFolder_t bikingField;
        
        private HistoryFolder_t otherField;
        
        /// <summary>
        /// Multisport runs live in a separate tree, where each session splits into legs that each
        /// hold one Run_t.
        /// </summary>
        private MultiSportFolder_t multiSportField;
        
        /// <remarks/>
        public HistoryFolder_t Running {
            // Any of the four folder properties can be null, so a reader has to test each one
            // before descending into it.
            get {
                return this.runningField;
            }
            set {
                this.runningField = value;
            }
        }
        
        /// <remarks/>
        public HistoryFolder_t Biking {
            get {
                return this.bikingField;
            }
            set {
                this.bikingField = value;
            }
        }
        
        /// <remarks/>
        public HistoryFolder_t Other {
            get {
                return this.otherField;
            }
            set {
                this.otherField = value;
            }
        }
        
        /// <remarks/>
        public MultiSportFolder_t MultiSport {
            get {
                return this.multiSportField;
            }
            set {
                this.multiSportField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")]
    public partial class HistoryFolder_t {
        
        /// <summary>
        /// A folder can contain folders of its own type, so runs may sit at any depth; reaching
        /// them all needs a recursive walk over Folder as well as Run.
        /// </summary>
        private HistoryFolder_t[] folderField;
        
        /// <summary>
        /// Only the Run elements directly inside this folder, in document order; runs in subfolders
        /// are reached through Folder.
        /// </summary>
        private Run_t[] runField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Folder")]
        public HistoryFolder_t[] Folder {
            // With XmlElement("Folder") the repeated Folder children map straight onto the array,
            // with no wrapping element; when there are none, the array stays null rather than
            // empty.
            get {
                return this.folderField;
            }
            set {
                this.folderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Run")]
        public Run_t[] Run {
            get {
                return this.runField;
            }
            set {
                this.runField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")]
    public partial class MultiSportFolder_t {
        
        /// <summary>
        /// The same nesting rule as HistoryFolder_t: a multisport folder can hold subfolders, which
        /// in turn hold sessions.
        /// </summary>
        private MultiSportFolder_t[] folderField;
        
        private MultiSportSession_t[] multiSportSessionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Folder")]
        public MultiSportFolder_t[] Folder {
            get {
                return this.folderField;
            }
            set {
                this.folderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MultiSportSession")]
        public MultiSportSession_t[] MultiSportSession {
            get {
                return this.multiSportSessionField;
            }
            set {
                this.multiSportSessionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")]
    public partial class MultiSportSession_t {
        
        /// <summary>
        /// The first leg is a single element, kept apart from the legs that follow it.
        /// </summary>
        private FirstSport_t firstSportField;
        
        /// <summary>
        /// The legs after the first, in document order; a three-leg session gives FirstSport plus a
        /// NextSport array of two entries.
        /// </summary>
        private NextSport_t[] nextSportField;
        
        /// <remarks/>
        public FirstSport_t FirstSport {
            get {
                return this.firstSportField;
            }
            set {
                this.firstSportField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("NextSport")]
        public NextSport_t[] NextSport {
            get {
                return this.nextSportField;
            }
            set {
                this.nextSportField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")]
    public partial class FirstSport_t {
        
        /// <summary>
        /// A leg holds exactly one Run, unlike HistoryFolder_t, which holds an array of runs.
        /// </summary>
        private Run_t runField;
        
        /// <remarks/>
        public Run_t Run {
            get {
                return this.runField;
            }
            set {
                this.runField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")]
    public partial class NextSport_t {
        
        private Run_t runField;
        
        /// <remarks/>
        public Run_t Run {
            get {
                return this.runField;
            }
            set {
                this.runField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")]
    public partial class Run_t {
        
        /// <summary>
        /// Laps in document order; Run_t stores no totals itself, so time, distance or calories for
        /// the whole run have to be summed from these laps.
        /// </summary>
        private ActivityLap_t[] lapField;
        
        /// <summary>
        /// Free text, null when the run has no Notes element.
        /// </summary>
        private string notesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Lap")]
        public ActivityLap_t[] Lap {
            get {
                return this.lapField;
            }
            set {
                this.lapField = value;
            }
        }
        
        /// <remarks/>
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")]
    public partial class ActivityLap_t {
        
        /// <summary>
        /// Lap duration in seconds as a double; for example, 1234.5 means 20 minutes 34.5 seconds.
        /// </summary>
        private double totalTimeSecondsField;
        
        private double distanceMetersField;
        
        /// <summary>
        /// As a ushort, Calories must lie in 0 to 65535; a larger or negative value makes
        /// Deserialize throw, and the whole document fails, not just this lap.
        /// </summary>
        private ushort caloriesField;
        
        /// <summary>
        /// A byte limits the value to 0 to 255, with the same throw on overflow; the value means
        /// something only when AverageHeartRateBpmSpecified is true.
        /// </summary>
        private byte averageHeartRateBpmField;
            
        /// <summary>
        /// XmlSerializer sets this flag when it reads the AverageHeartRateBpm element; otherwise
        /// the byte stays 0, and without the check a missing reading would look like 0 bpm.
        /// </summary>
        private bool averageHeartRateBpmFieldSpecified;
        
        private byte cadenceField;
            
        /// <summary>
        /// The same presence flag for lap cadence, whose byte also stays 0 when the element is
        /// absent.
        /// </summary>
        private bool cadenceFieldSpecified;
        
        /// <summary>
        /// A lap can carry several Track elements; the lap's points are all their Trackpoint arrays
        /// taken in order.
        /// </summary>
        private Track_t[] trackField;
        
        /// <summary>
        /// Read from an attribute of the Lap element rather than a child element, because of the
        /// XmlAttribute mark on its property.
        /// </summary>
        private System.DateTime startTimeField;
        
        /// <remarks/>
        public double TotalTimeSeconds {
            get {
                return this.totalTimeSecondsField;
            }
            set {
                this.totalTimeSecondsField = value;
            }
        }
        
        /// <remarks/>
        public double DistanceMeters {
            get {
                return this.distanceMetersField;
            }
            set {
                this.distanceMetersField = value;
            }
        }
        
        /// <remarks/>
        public ushort Calories {
            get {
                return this.caloriesField;
            }
            set {
                this.caloriesField = value;
            }
        }
        
        /// <remarks/>
        public byte AverageHeartRateBpm {
            get {
                return this.averageHeartRateBpmField;
            }
            set {
                this.averageHeartRateBpmField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AverageHeartRateBpmSpecified {
            // XmlIgnore keeps the flag out of the XML itself, while XmlSerializer still recognises
            // the name ending in Specified and sets it on reading.
            get {
                return this.averageHeartRateBpmFieldSpecified;
            }
            set {
                this.averageHeartRateBpmFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public byte Cadence {
            get {
                return this.cadenceField;
            }
            set {
                this.cadenceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CadenceSpecified {
            get {
                return this.cadenceFieldSpecified;
            }
            set {
                this.cadenceFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Track")]
        public Track_t[] Track {
            get {
                return this.trackField;
            }
            set {
                this.trackField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime StartTime {
            get {
                return this.startTimeField;
            }
            set {
                this.startTimeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")]
    public partial class Track_t {
        
        /// <summary>
        /// Points in document order; null when the Track element is empty.
        /// </summary>
        private Trackpoint_t[] trackpointField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Trackpoint")]
        public Trackpoint_t[] Trackpoint {
            get {
                return this.trackpointField;
            }
            set {
                this.trackpointField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")]
    public partial class Trackpoint_t {
        
        /// <summary>
        /// Time has no presence flag, so a trackpoint without a Time element keeps
        /// DateTime.MinValue.
        /// </summary>
        private System.DateTime timeField;
        
        /// <summary>
        /// Null for a trackpoint without a Position element; such a point still has a time and
        /// possibly other readings.
        /// </summary>
        private Position_t positionField;
        
        /// <summary>
        /// Valid only when AltitudeMetersSpecified is true; otherwise 0 cannot be told apart from a
        /// real reading of sea level.
        /// </summary>
        private double altitudeMetersField;
            
        private bool altitudeMetersFieldSpecified;
        
        /// <summary>
        /// Valid only when DistanceMetersSpecified is true; a missing value reads as 0, not as the
        /// previous point's distance.
        /// </summary>
        private double distanceMetersField;
            
        private bool distanceMetersFieldSpecified;
        
        /// <summary>
        /// A heart rate in 0 to 255 bpm, valid only when HeartRateBpmSpecified is true; a value
        /// outside the byte range makes Deserialize throw.
        /// </summary>
        private byte heartRateBpmField;
            
        private bool heartRateBpmFieldSpecified;
        
        /// <summary>
        /// Trackpoint cadence, with the same byte range and the same presence-flag rule as heart
        /// rate.
        /// </summary>
        private byte cadenceField;
            
        private bool cadenceFieldSpecified;
        
        /// <remarks/>
        public System.DateTime Time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        /// <remarks/>
        public Position_t Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        /// <remarks/>
        public double AltitudeMeters {
            get {
                return this.altitudeMetersField;
            }
            set {
                this.altitudeMetersField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AltitudeMetersSpecified {
            get {
                return this.altitudeMetersFieldSpecified;
            }
            set {
                this.altitudeMetersFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double DistanceMeters {
            get {
                return this.distanceMetersField;
            }
            set {
                this.distanceMetersField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DistanceMetersSpecified {
            get {
                return this.distanceMetersFieldSpecified;
            }
            set {
                this.distanceMetersFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public byte HeartRateBpm {
            get {
                return this.heartRateBpmField;
            }
            set {
                this.heartRateBpmField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HeartRateBpmSpecified {
            get {
                return this.heartRateBpmFieldSpecified;
            }
            set {
                this.heartRateBpmFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public byte Cadence {
            get {
                return this.cadenceField;
            }
            set {
                this.cadenceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CadenceSpecified {
            get {
                return this.cadenceFieldSpecified;
            }
            set {
                this.cadenceFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1")]
    public partial class Position_t {
        
        /// <summary>
        /// Neither coordinate has a presence flag, so a Position element missing one of its two
        /// children leaves that coordinate at 0 degrees.
        /// </summary>
        private double latitudeDegreesField;
        
        /// <summary>
        /// Longitude in degrees as a double, under the same default-zero rule as latitude.
        /// </summary>
        private double longitudeDegreesField;
        
        /// <remarks/>
        public double LatitudeDegrees {
            get {
                return this.latitudeDegreesField;
            }
            set {
                this.latitudeDegreesField = value;
            }
        }
        
        /// <remarks/>
        public double LongitudeDegrees {
            get {
                return this.longitudeDegreesField;
            }
            set {
                this.longitudeDegreesField = value;
            }
        }
    }
}
