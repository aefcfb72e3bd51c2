// Classes of the public Training Center Database v2 schema (TrainingCenterDatabasev2.xsd),
// written in the xsd.exe layout next to the generated enums in TrainingCenterDatabase_t.cs.
// Only the elements this plug-in reads or writes are declared; XmlSerializer skips the others
// when reading. Members are declared in schema order, which is the order they are written in.
namespace DravoVanSoftware.SportTracks.Device.GarminAPI.Xml.Garmin.v2 {
    using System;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Root element TrainingCenterDatabase of a TCX v2 document.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    [System.Xml.Serialization.XmlRootAttribute("TrainingCenterDatabase", Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2", IsNullable=false)]
    public partial class TrainingCenterDatabase_t {
        
        /// <summary>
        /// Holds the single Activities child of the root element. A null value writes no Activities
        /// element, and reading a document without one leaves it null.
        /// </summary>
        private ActivityList_t activitiesField;
        
        /// <summary>
        /// Unlike the flattened Activity and Lap arrays, this array is wrapped: it writes one
        /// Courses element holding one Course child per entry. A null array writes no Courses
        /// wrapper at all.
        /// </summary>
        private Course_t[] coursesField;
        
        /// <remarks/>
        public ActivityList_t Activities {
            get {
                return this.activitiesField;
            }
            set {
                this.activitiesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Course", IsNullable=false)]
        public Course_t[] Courses {
            get {
                return this.coursesField;
            }
            set {
                this.coursesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class ActivityList_t {
        
        /// <summary>
        /// Each entry is written as a sibling Activity element directly under Activities, with no
        /// wrapper element of its own. A null array writes no Activity elements.
        /// </summary>
        private Activity_t[] activityField;
        
        /// <summary>
        /// Because this is declared after the Activity array, every Activity element comes before
        /// any MultiSportSession element on write. Each entry becomes its own MultiSportSession
        /// element.
        /// </summary>
        private MultiSportSession_t[] multiSportSessionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Activity")]
        public Activity_t[] Activity {
            get {
                return this.activityField;
            }
            set {
                this.activityField = value;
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class Activity_t {
        
        /// <summary>
        /// Id is a DateTime value, not a string, so it is read and written as an xsd:dateTime. As a
        /// value type with no Specified flag it is always written, so an unset Id writes
        /// DateTime.MinValue rather than being left out.
        /// </summary>
        private System.DateTime idField;
        
        /// <summary>
        /// Each lap becomes a repeated Lap child of the Activity element. The order of the array is
        /// the order of the laps in the XML.
        /// </summary>
        private ActivityLap_t[] lapField;
        
        /// <summary>
        /// A null Notes string writes no Notes element. An empty string still writes an empty
        /// element.
        /// </summary>
        private string notesField;
        
        /// <summary>
        /// Sport is written as an attribute of the Activity element, not as a child element, using
        /// the member names of Sport_t. It is a value type, so it is always written. Reading text
        /// that names no Sport_t member makes deserialization fail.
        /// </summary>
        private Sport_t sportField;
        
        /// <remarks/>
        public System.DateTime Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Sport_t Sport {
            get {
                return this.sportField;
            }
            set {
                this.sportField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class MultiSportSession_t {
        
        /// <summary>
        /// FirstSport wraps exactly one Activity, the first leg of the session. A null value writes
        /// no FirstSport element.
        /// </summary>
        private FirstSport_t firstSportField;
        
        /// <summary>
        /// Each later leg is a separate NextSport element, and each of those wraps its own
        /// Activity. For example, a three-leg session is one FirstSport plus a NextSport array of
        /// length two.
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class FirstSport_t {
        
        /// <summary>
        /// Written as an Activity child of FirstSport, with the same content as a top-level
        /// Activity.
        /// </summary>
        private Activity_t activityField;
        
        /// <remarks/>
        public Activity_t Activity {
            get {
                return this.activityField;
            }
            set {
                this.activityField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class NextSport_t {
        
        /// <summary>
        /// Written as an Activity child of NextSport. A null value writes an empty NextSport
        /// element.
        /// </summary>
        private Activity_t activityField;
        
        /// <remarks/>
        public Activity_t Activity {
            get {
                return this.activityField;
            }
            set {
                this.activityField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class ActivityLap_t {
        
        /// <summary>
        /// Holds the lap duration in seconds as a double, so fractions survive. For example, 1 h 2
        /// min 5.5 s is 3600 + 120 + 5.5 = 3725.5. Having no Specified flag, it is always written,
        /// as 0 if never set.
        /// </summary>
        private double totalTimeSecondsField;
        
        /// <summary>
        /// Holds the lap distance in meters. It is always written, with no Specified flag, so an
        /// unset lap writes 0.
        /// </summary>
        private double distanceMetersField;
        
        /// <summary>
        /// Calories is a ushort, so only whole values from 0 to 65535 fit. Text outside that range,
        /// or with a fraction, makes reading fail. It is always written.
        /// </summary>
        private ushort caloriesField;
        
        /// <summary>
        /// A null value leaves AverageHeartRateBpm out. An instance writes an AverageHeartRateBpm
        /// element whose Value child carries the number.
        /// </summary>
        private HeartRateInBeatsPerMinute_t averageHeartRateBpmField;
        
        /// <summary>
        /// Intensity has no Specified flag, so the enum value is always written, including when it
        /// was never set.
        /// </summary>
        private Intensity_t intensityField;
        
        /// <summary>
        /// Cadence is a byte, so it holds 0 to 255. It is written only while CadenceSpecified is
        /// true.
        /// </summary>
        private byte cadenceField;
            
        /// <summary>
        /// XmlSerializer pairs this flag with Cadence by name. It sets the flag to true on read
        /// when a Cadence element is present, and checks it on write. For example, Cadence = 85
        /// with the flag left false writes no Cadence element.
        /// </summary>
        private bool cadenceFieldSpecified;
        
        /// <summary>
        /// Each entry becomes a repeated Track child of the lap, and each Track holds its own run
        /// of trackpoints.
        /// </summary>
        private Track_t[] trackField;
        
        /// <summary>
        /// A null value writes no Notes element for the lap.
        /// </summary>
        private string notesField;
        
        /// <summary>
        /// StartTime is an attribute of the Lap element and is always written. An unset value
        /// writes DateTime.MinValue.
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
        public HeartRateInBeatsPerMinute_t AverageHeartRateBpm {
            get {
                return this.averageHeartRateBpmField;
            }
            set {
                this.averageHeartRateBpmField = value;
            }
        }
        
        /// <remarks/>
        public Intensity_t Intensity {
            get {
                return this.intensityField;
            }
            set {
                this.intensityField = value;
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
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class HeartRateInBeatsPerMinute_t {
        
        /// <summary>
        /// Value is written as a Value child element inside the heart-rate wrapper. Being a byte,
        /// it only holds 0 to 255 bpm, so reading a larger number makes deserialization fail.
        /// </summary>
        private byte valueField;
        
        /// <remarks/>
        public byte Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class Track_t {
        
        /// <summary>
        /// Each entry is a repeated Trackpoint child of Track. The array order is the order the
        /// points appear in the XML.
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class Trackpoint_t {
        
        /// <summary>
        /// Time has no Specified flag, so every trackpoint writes a Time element, using
        /// DateTime.MinValue when it was never set.
        /// </summary>
        private System.DateTime timeField;
        
        /// <summary>
        /// A null Position leaves the element out. An instance always writes both LatitudeDegrees
        /// and LongitudeDegrees, so a point with no coordinates keeps this null rather than writing
        /// 0 and 0.
        /// </summary>
        private Position_t positionField;
        
        /// <summary>
        /// AltitudeMeters is written only while AltitudeMetersSpecified is true. For example, 12.5
        /// with the flag false writes no AltitudeMeters element.
        /// </summary>
        private double altitudeMetersField;
            
        /// <summary>
        /// Reading a point without AltitudeMeters leaves the value at 0 and this flag false. That
        /// tells a missing altitude apart from a real 0 m reading, which sets the flag to true.
        /// </summary>
        private bool altitudeMetersFieldSpecified;
        
        /// <summary>
        /// DistanceMeters is written only while DistanceMetersSpecified is true. An absent element
        /// reads as 0 with the flag false.
        /// </summary>
        private double distanceMetersField;
            
        /// <summary>
        /// Set by XmlSerializer when a DistanceMeters element is read. Writers must set it to true
        /// themselves, or the distance is dropped.
        /// </summary>
        private bool distanceMetersFieldSpecified;
        
        /// <summary>
        /// A null value writes no HeartRateBpm element for the point. An instance writes a wrapper
        /// holding a Value child.
        /// </summary>
        private HeartRateInBeatsPerMinute_t heartRateBpmField;
        
        /// <summary>
        /// Holds the trackpoint cadence as a byte from 0 to 255. It is written only while
        /// CadenceSpecified is true.
        /// </summary>
        private byte cadenceField;
            
        /// <summary>
        /// As with the lap cadence, reading sets this to true only when a Cadence element exists,
        /// and writing skips Cadence while it is false.
        /// </summary>
        private bool cadenceFieldSpecified;
        
        /// <summary>
        /// A null value writes no Extensions element for the trackpoint. An instance passes its
        /// child elements through as raw XML.
        /// </summary>
        private Extensions_t extensionsField;
        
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
        public HeartRateInBeatsPerMinute_t HeartRateBpm {
            get {
                return this.heartRateBpmField;
            }
            set {
                this.heartRateBpmField = value;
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
        public Extensions_t Extensions {
            get {
                return this.extensionsField;
            }
            set {
                this.extensionsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class Position_t {
        
        /// <summary>
        /// Holds latitude in degrees as a double. No range check is made here, so any double is
        /// written as given.
        /// </summary>
        private double latitudeDegreesField;
        
        /// <summary>
        /// Holds longitude in degrees. Both coordinates are always written whenever the Position
        /// instance exists.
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
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class Extensions_t {
        
        /// <summary>
        /// The XmlAnyElement attribute has no name, and the class has no other members, so every
        /// child element of Extensions, in any namespace, is collected here in document order. On
        /// write, each XmlElement is emitted as it is. A null array writes an empty Extensions
        /// element.
        /// </summary>
        private System.Xml.XmlElement[] anyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any {
            get {
                return this.anyField;
            }
            set {
                this.anyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class Course_t {
        
        /// <summary>
        /// Name is mapped to xsd:token through DataType. A null value writes no Name element.
        /// </summary>
        private string nameField;
        
        /// <summary>
        /// This uses CourseLap_t, not ActivityLap_t. The element name Lap is the same, but the
        /// content is course summary data rather than recorded totals.
        /// </summary>
        private CourseLap_t[] lapField;
        
        /// <summary>
        /// Course points live in Track elements directly under Course, not inside its laps, unlike
        /// activities, where tracks sit inside each lap.
        /// </summary>
        private Track_t[] trackField;
        
        /// <summary>
        /// A null value writes no Notes element for the course.
        /// </summary>
        private string notesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Lap")]
        public CourseLap_t[] Lap {
            get {
                return this.lapField;
            }
            set {
                this.lapField = value;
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public partial class CourseLap_t {
        
        /// <summary>
        /// Holds the planned lap time in seconds. It is always written, with no Specified flag.
        /// </summary>
        private double totalTimeSecondsField;
        
        /// <summary>
        /// Holds the course lap distance in meters. It is always written, as 0 if unset.
        /// </summary>
        private double distanceMetersField;
        
        /// <summary>
        /// A null value writes no BeginPosition element. An instance writes both coordinates.
        /// </summary>
        private Position_t beginPositionField;
        
        /// <summary>
        /// A null value writes no EndPosition element. It is independent of BeginPosition, so
        /// either can be set alone.
        /// </summary>
        private Position_t endPositionField;
        
        private Intensity_t intensityField;
        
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
        public Position_t BeginPosition {
            get {
                return this.beginPositionField;
            }
            set {
                this.beginPositionField = value;
            }
        }
        
        /// <remarks/>
        public Position_t EndPosition {
            get {
                return this.endPositionField;
            }
            set {
                this.endPositionField = value;
            }
        }
        
        /// <summary>
        /// Required by the schema, so every written course lap carries it (Active unless set).
        /// </summary>
        public Intensity_t Intensity {
            get {
                return this.intensityField;
            }
            set {
                this.intensityField = value;
            }
        }
    }
}
