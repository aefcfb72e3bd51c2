// Stand-in for the application that loads the plug-ins: the athlete and their measurements by day.
using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Fitness.CustomData;

namespace DravoVanSoftware.SportTracks.Host
{
    /// <summary>
    /// The athlete whose logbook it is.
    /// </summary>
    public class Athlete : IAthlete
    {
        private AthleteInfo infoEntries = new AthleteInfo();

        public IAthleteInfo InfoEntries
        {
            get { return infoEntries; }
        }

        private string name = "";
        private DateTime dateOfBirth = DateTime.MinValue;
        private AthleteSex sex = AthleteSex.Unknown;

        public string Name
        {
            get { return name; }
            set { name = value ?? ""; }
        }

        public DateTime DateOfBirth
        {
            get { return dateOfBirth; }
            set { dateOfBirth = value; }
        }

        public AthleteSex Sex
        {
            get { return sex; }
            set { sex = value; }
        }
    }

    /// <summary>
    /// The athlete's entries, one per day, in date order.
    /// </summary>
    public class AthleteInfo : SortedList<DateTime, AthleteInfoEntry>, IAthleteInfo
    {
        public IAthleteInfoEntry EntryForDate(DateTime date)
        {
            AthleteInfoEntry entry;
            if (!TryGetValue(date.Date, out entry))
            {
                entry = new AthleteInfoEntry(date.Date);
                Add(date.Date, entry);
            }
            return entry;
        }
    }

    /// <summary>
    /// The athlete's measurements of one day.
    /// </summary>
    public class AthleteInfoEntry : IAthleteInfoEntry, ICustomDataValueCollection
    {
        private DateTime date;
        private float weightKilograms = float.NaN;
        private float bodyFatPercentage = float.NaN;
        private IDictionary<ICustomDataFieldDefinition, object> customDataValues = new Dictionary<ICustomDataFieldDefinition, object>();

        public AthleteInfoEntry(DateTime date)
        {
            this.date = date;
        }

        public DateTime Date
        {
            get { return date; }
        }

        public float WeightKilograms
        {
            get { return weightKilograms; }
            set { weightKilograms = value; }
        }

        public float BodyFatPercentage
        {
            get { return bodyFatPercentage; }
            set { bodyFatPercentage = value; }
        }

        public object GetCustomDataValue(ICustomDataFieldDefinition fieldDefinition)
        {
            object value;
            customDataValues.TryGetValue(fieldDefinition, out value);
            return value;
        }

        public void SetCustomDataValue(ICustomDataFieldDefinition fieldDefinition, object value)
        {
            customDataValues[fieldDefinition] = value;
        }
    }
}
