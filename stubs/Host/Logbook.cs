// Stand-in for the application that loads the plug-ins: the plain in-memory logbook and its items.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Fitness.CustomData;
using DravoVanSoftware.Common.Data.Measurement;

namespace DravoVanSoftware.SportTracks.Host
{
    /// <summary>
    /// Keeps each plug-in's text by the plug-in's id.
    /// </summary>
    public class ExtensionDataItem : IExtensionData
    {
        private IDictionary<Guid, string> extensionTexts = new Dictionary<Guid, string>();

        public IDictionary<Guid, string> ExtensionTexts
        {
            get { return extensionTexts; }
        }

        public string GetExtensionText(Guid pluginId)
        {
            string text;
            extensionTexts.TryGetValue(pluginId, out text);
            return text;
        }

        public void SetExtensionText(Guid pluginId, string text)
        {
            extensionTexts[pluginId] = text;
        }
    }

    /// <summary>
    /// The host's logbook: what its file holds.
    /// </summary>
    public class Logbook : ExtensionDataItem, ILogbook
    {
        private string fileName;
        private ActivityList activities = new ActivityList();
        private IList<IActivityCategory> activityCategories = new List<IActivityCategory>();
        private EquipmentList equipment = new EquipmentList();
        private CustomDataFieldDefinitionList customDataFieldDefinitions = new CustomDataFieldDefinitionList();
        private IDictionary<Guid, byte[]> extensionData = new Dictionary<Guid, byte[]>();
        private ZoneCategory heartRateZones = new ZoneCategory("Heart rate");

        public event EventHandler BeforeSave;

        public Logbook()
        {
            float[] limits = { 0, 120, 140, 160, 175, 240 };
            for (int i = 0; i + 1 < limits.Length; i++)
            {
                heartRateZones.Zones.Add(new NamedLowHighZone("Zone " + (i + 1), limits[i], limits[i + 1]));
            }
        }

        /// <summary>
        /// The heart rate zones that the summary shows.
        /// </summary>
        public ZoneCategory HeartRateZones
        {
            get { return heartRateZones; }
        }

        /// <summary>
        /// The file that Save writes; null for a new logbook.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public ActivityCollection Activities
        {
            get { return activities; }
        }

        public IList<IActivityCategory> ActivityCategories
        {
            get { return activityCategories; }
        }

        public EquipmentCollection Equipment
        {
            get { return equipment; }
        }

        public ICustomDataFieldDefinitionList CustomDataFieldDefinitions
        {
            get { return customDataFieldDefinitions; }
        }

        private Athlete athlete = new Athlete();

        public IAthlete Athlete
        {
            get { return athlete; }
        }

        private string referenceId = Guid.NewGuid().ToString();

        /// <summary>
        /// A new logbook gets a new id; the file keeps it.
        /// </summary>
        public string ReferenceId
        {
            get { return referenceId; }
            set { referenceId = value; }
        }

        public IDictionary<Guid, byte[]> ExtensionData
        {
            get { return extensionData; }
        }

        public byte[] GetExtensionData(Guid pluginId)
        {
            byte[] data;
            extensionData.TryGetValue(pluginId, out data);
            return data;
        }

        public void SetExtensionData(Guid pluginId, byte[] data)
        {
            extensionData[pluginId] = data;
        }

        /// <summary>
        /// Raises BeforeSave, then writes the logbook to its file.
        /// </summary>
        public void Save()
        {
            if (BeforeSave != null)
            {
                BeforeSave(this, EventArgs.Empty);
            }
            LogbookFile.Write(this, fileName);
        }
    }

    /// <summary>
    /// A category of activities.
    /// </summary>
    public class ActivityCategory : ExtensionDataItem, IActivityCategory
    {
        private string name;
        private IList<IActivityCategory> subCategories = new List<IActivityCategory>();
        private float stoppedMetersPerSecond = 0.5f;

        private string referenceId = Guid.NewGuid().ToString();

        public ActivityCategory(string name)
        {
            this.name = name;
            // Runs show a pace, as the activity list does; other categories a speed.
            speedUnits = name == ActivityCategories.Label(ActivityCategories.StandardCategory.Run) ? Speed.Units.Pace : Speed.Units.Speed;
        }

        /// <summary>
        /// A new category gets a new id; the file keeps it.
        /// </summary>
        public string ReferenceId
        {
            get { return referenceId; }
            set { referenceId = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public IList<IActivityCategory> SubCategories
        {
            get { return subCategories; }
        }

        public float StoppedMetersPerSecond
        {
            get { return stoppedMetersPerSecond; }
            set { stoppedMetersPerSecond = value; }
        }

        private ActivityCategory parent;
        private Length.Units distanceUnits = Length.Units.Kilometer;
        private Speed.Units speedUnits = Speed.Units.Speed;
        private Length paceDistance = new Length(1, Length.Units.Kilometer);
        private Length speedDistance = new Length(1, Length.Units.Kilometer);

        /// <summary>
        /// Set when the category is added below another.
        /// </summary>
        public IActivityCategory Parent
        {
            get { return parent; }
        }

        public Length.Units DistanceUnits
        {
            get { return distanceUnits; }
            set { distanceUnits = value; }
        }

        public Speed.Units SpeedUnits
        {
            get { return speedUnits; }
            set { speedUnits = value; }
        }

        public Length PaceDistance
        {
            get { return paceDistance; }
            set { paceDistance = value; }
        }

        public Length SpeedDistance
        {
            get { return speedDistance; }
            set { speedDistance = value; }
        }

        /// <summary>
        /// Adds a sub-category below this one.
        /// </summary>
        public void AddSubCategory(ActivityCategory category)
        {
            category.parent = this;
            subCategories.Add(category);
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// A piece of equipment.
    /// </summary>
    public class EquipmentItem : ExtensionDataItem, IEquipmentItem
    {
        private string name;
        private IList<IActivity> activitiesUsedWith = new List<IActivity>();
        private bool inUse = true;
        private DateTime datePurchased;
        private float expectedLifeMonths = float.NaN;
        private float expectedLifeHours = float.NaN;
        private float expectedLifeKilometers = float.NaN;
        private float extraKilometersUsed;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public IList<IActivity> ActivitiesUsedWith
        {
            get { return activitiesUsedWith; }
        }

        public bool InUse
        {
            get { return inUse; }
            set { inUse = value; }
        }

        public DateTime DatePurchased
        {
            get { return datePurchased; }
            set { datePurchased = value; }
        }

        public float ExpectedLifeMonths
        {
            get { return expectedLifeMonths; }
            set { expectedLifeMonths = value; }
        }

        public float ExpectedLifeHours
        {
            get { return expectedLifeHours; }
            set { expectedLifeHours = value; }
        }

        public float ExpectedLifeKilometers
        {
            get { return expectedLifeKilometers; }
            set { expectedLifeKilometers = value; }
        }

        public float ExtraKilometersUsed
        {
            get { return extraKilometersUsed; }
            set { extraKilometersUsed = value; }
        }

        private string referenceId = Guid.NewGuid().ToString();
        private IEquipmentItem partOf;
        private string type = "";
        private string brand = "";
        private string model = "";
        private string notes = "";
        private string purchaseLocation = "";
        private string purchasePrice = "";
        private float weightKilograms;
        private Weight.Units weightUnits = Weight.Units.Gram;
        private IWebImage photo;
        private ActivityMetadata metadata = new ActivityMetadata();

        public string ReferenceId
        {
            get { return referenceId; }
            set { referenceId = value; }
        }

        /// <summary>
        /// The item's own name, else its brand and model.
        /// </summary>
        string IEquipmentItem.Name
        {
            get { return name != null && name.Length > 0 ? name : (brand + " " + model).Trim(); }
        }

        public IEquipmentItem PartOf
        {
            get { return partOf; }
            set { partOf = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value ?? ""; }
        }

        public string Brand
        {
            get { return brand; }
            set { brand = value ?? ""; }
        }

        public string Model
        {
            get { return model; }
            set { model = value ?? ""; }
        }

        public string Notes
        {
            get { return notes; }
            set { notes = value ?? ""; }
        }

        public string PurchaseLocation
        {
            get { return purchaseLocation; }
            set { purchaseLocation = value ?? ""; }
        }

        public string PurchasePrice
        {
            get { return purchasePrice; }
            set { purchasePrice = value ?? ""; }
        }

        public float WeightKilograms
        {
            get { return weightKilograms; }
            set { weightKilograms = value; }
        }

        public Weight.Units WeightUnits
        {
            get { return weightUnits; }
            set { weightUnits = value; }
        }

        public IWebImage Photo
        {
            get { return photo; }
            set { photo = value; }
        }

        /// <summary>
        /// The host keeps no separate thumbnail; it is the photo.
        /// </summary>
        public IWebImage PhotoThumbnail
        {
            get { return photo; }
        }

        public IActivityMetadata Metadata
        {
            get { return metadata; }
        }

        /// <summary>
        /// Where the photo is: a file or web address.
        /// </summary>
        public string PhotoUrl
        {
            get { return photo != null ? photo.Url : null; }
            set { photo = value != null && value.Length > 0 ? new WebImage(value) : null; }
        }
    }

    /// <summary>
    /// A picture by its address.
    /// </summary>
    public class WebImage : IWebImage
    {
        private string referenceId = Guid.NewGuid().ToString();
        private string url;

        public WebImage(string url)
        {
            this.url = url;
        }

        public string ReferenceId
        {
            get { return referenceId; }
        }

        public string Url
        {
            get { return url; }
        }
    }

    /// <summary>
    /// The logbook's activities; Add(startTime) makes a host Activity.
    /// </summary>
    public class ActivityList : ActivityCollection
    {
        public override IActivity Add(DateTime startTime)
        {
            Activity activity = new Activity();
            activity.StartTime = startTime;
            Add(activity);
            return activity;
        }
    }

    /// <summary>
    /// The logbook's equipment; Add() makes a host EquipmentItem.
    /// </summary>
    public class EquipmentList : EquipmentCollection
    {
        public override IEquipmentItem Add()
        {
            EquipmentItem item = new EquipmentItem();
            Add(item);
            return item;
        }
    }

    /// <summary>
    /// A set of zones, such as heart rate zones.
    /// </summary>
    public class ZoneCategory : IZoneCategory
    {
        private string name;
        private IList<INamedLowHighZone> zones = new List<INamedLowHighZone>();

        public ZoneCategory(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public IList<INamedLowHighZone> Zones
        {
            get { return zones; }
        }
    }

    /// <summary>
    /// One zone of a zone category.
    /// </summary>
    public class NamedLowHighZone : INamedLowHighZone
    {
        private string name;
        private Color color = Color.Empty;
        private float low;
        private float high;

        public event PropertyChangedEventHandler PropertyChanged;

        public NamedLowHighZone(string name, float low, float high)
        {
            this.name = name;
            this.low = low;
            this.high = high;
        }

        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; OnPropertyChanged("Color"); }
        }

        public float Low
        {
            get { return low; }
            set { low = value; OnPropertyChanged("Low"); }
        }

        public float High
        {
            get { return high; }
            set { high = value; OnPropertyChanged("High"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
