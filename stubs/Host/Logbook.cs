// Stand-in for the application that loads the plug-ins: the plain in-memory logbook and its items.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Fitness.CustomData;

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
        private ObservableCollection<IActivity> activities = new ObservableCollection<IActivity>();
        private IList<IActivityCategory> activityCategories = new List<IActivityCategory>();
        private ObservableCollection<IEquipmentItem> equipment = new ObservableCollection<IEquipmentItem>();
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

        public ObservableCollection<IActivity> Activities
        {
            get { return activities; }
        }

        public IList<IActivityCategory> ActivityCategories
        {
            get { return activityCategories; }
        }

        public ObservableCollection<IEquipmentItem> Equipment
        {
            get { return equipment; }
        }

        public ICustomDataFieldDefinitionList CustomDataFieldDefinitions
        {
            get { return customDataFieldDefinitions; }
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

        public ActivityCategory(string name)
        {
            this.name = name;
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
