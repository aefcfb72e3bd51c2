// Stand-in for the application that loads the plug-ins: where an import puts the activities it makes.
using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Host
{
    /// <summary>
    /// Collects the activities an importer makes; the host adds them to the logbook once the
    /// import has ended. Device imports add from a worker thread, so adding is locked.
    /// </summary>
    public class ImportResults : IImportResults
    {
        private List<IActivity> added = new List<IActivity>();
        private IActivityCategory defaultCategory;

        /// <summary>
        /// New activities go in the logbook's default category, its first, until the importer
        /// chooses another: the summaries need every activity to have a category.
        /// </summary>
        public ImportResults(ILogbook logbook)
        {
            if (logbook.ActivityCategories.Count > 0)
                defaultCategory = logbook.ActivityCategories[0];
        }

        public IList<IActivity> Added
        {
            get { lock (added) { return added.ToArray(); } }
        }

        public IActivity AddActivity(DateTime startTime)
        {
            Activity activity = new Activity();
            activity.StartTime = startTime;
            activity.Category = defaultCategory;
            // The importers add into these totals and take the maximum of these, so a new imported
            // activity starts them at zero rather than "not entered".
            activity.TotalCalories = 0;
            activity.TotalAscendMetersEntered = 0;
            activity.TotalDescendMetersEntered = 0;
            activity.MaximumHeartRatePerMinuteEntered = 0;
            activity.MaximumCadencePerMinuteEntered = 0;
            activity.MaximumPowerWattsEntered = 0;
            lock (added)
            {
                added.Add(activity);
            }
            return activity;
        }

        /// <summary>
        /// Adds the imported activities to the logbook, in time order.
        /// </summary>
        public void AddTo(ILogbook logbook)
        {
            List<IActivity> activities = new List<IActivity>(Added);
            activities.Sort(delegate(IActivity a, IActivity b) { return a.StartTime.CompareTo(b.StartTime); });
            foreach (IActivity activity in activities)
            {
                logbook.Activities.Add(activity);
            }
        }
    }
}
