namespace DravoVanSoftware.SportTracks.Device.GarminAPI.Xml.Garmin.v2 {
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public enum TriggerMethod_t {
        
        /// <remarks/>
        Manual,
        
        /// <remarks/>
        Distance,
        
        /// <remarks/>
        Location,
        
        /// <remarks/>
        Time,
        
        /// <remarks/>
        HeartRate,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public enum CoursePointType_t {
        
        /// <remarks/>
        Generic,
        
        /// <remarks/>
        Summit,
        
        /// <remarks/>
        Valley,
        
        /// <remarks/>
        Water,
        
        /// <remarks/>
        Food,
        
        /// <remarks/>
        Danger,
        
        /// <remarks/>
        Left,
        
        /// <remarks/>
        Right,
        
        /// <remarks/>
        Straight,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("First Aid")]
        FirstAid,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4th Category")]
        Item4thCategory,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3rd Category")]
        Item3rdCategory,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2nd Category")]
        Item2ndCategory,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1st Category")]
        Item1stCategory,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Hors Category")]
        HorsCategory,
        
        /// <remarks/>
        Sprint,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public enum BuildType_t {
        
        /// <remarks/>
        Internal,
        
        /// <remarks/>
        Alpha,
        
        /// <remarks/>
        Beta,
        
        /// <remarks/>
        Release,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public enum TrainingType_t {
        
        /// <remarks/>
        Workout,
        
        /// <remarks/>
        Course,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public enum Sport_t {
        
        /// <remarks/>
        Running,
        
        /// <remarks/>
        Biking,
        
        /// <remarks/>
        Other,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public enum Intensity_t {
        
        /// <remarks/>
        Active,
        
        /// <remarks/>
        Resting,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public enum SensorState_t {
        
        /// <remarks/>
        Present,
        
        /// <remarks/>
        Absent,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
    public enum SpeedType_t {
        
        /// <remarks/>
        Pace,
        
        /// <remarks/>
        Speed,
    }
}
