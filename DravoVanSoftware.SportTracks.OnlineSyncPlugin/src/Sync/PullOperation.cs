/*
 * Pulls activities and gear from a remote service into the local logbook, one page at a time, and
 * applies deletions, new items and changes made on the server. Do runs the activity pass and then
 * the equipment pass. Each pass fetches page 0 from the last sync date and applies the deleted
 * URIs listed on that page. For each listed item it downloads and adds it, downloads and updates
 * it when its changed time differs from its created time, or leaves it alone. Every logbook change
 * is posted to the main window's thread with BeginInvoke, and the two UpdateXxxData methods map
 * fields, store the remote id and sync date, and register the local item for later lookups by
 * remote id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Properties;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;
using DravoVanSoftware.Common.Visuals;


namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Sync
{
    /// <summary>
    /// Canceled, LoginCookie, Logbook, LastSyncDate, LastGearSyncDate and the remote-id lookups and
    /// registrations such as GetExistingActivity and AddExistingActivity are inherited, since this
    /// class does not declare them.
    /// </summary>
    class PullOperation : SyncOperation, ISyncOperation
    {
        /// <summary>
        /// Work out whether it is better to use an existing category instead of one suggested by our category logic
        /// </summary>
        CategoryPrefiller prefiller;

        /// <summary>
        /// Create a new pull worker
        /// </summary>
        /// <param name="context">Information about user and settings</param>
        public PullOperation(WorkerContext context)
            : base(context)
        {
            // Built once per operation over the base logbook and shared by every activity add and
            // update in this run.
            prefiller = new CategoryPrefiller(Logbook);
        }

        /// <summary>
        /// Start synchronizing activities and gear
        /// </summary>
        public void Do()
        {
            // Taken before the first request, so an item changed on the server while this run is
            // going has a changed time after this mark and is listed again next run.
            DateTime syncStarted = DateTime.Now.ToUniversalTime();

            // Each pass checks Canceled on entry, so a cancel during the activity pass also skips
            // the equipment pass.
            SyncActivities();
            SyncEquipment();

            // On cancel, the per-item dates written inside the passes stay in place, so the next
            // run resumes from the last handled item instead of this run's start.
            if (!Canceled)
            {
                Synchronizer.Instance.LastSyncDate = syncStarted;
                Synchronizer.Instance.LastGearSyncDate = syncStarted;
            }
        }

        /// <summary>
        /// Fetch activities from server.
        /// </summary>
        private void SyncActivities()
        {
            if (Canceled)
                return;
            // Read once, so every page of this pass is queried with the same lower bound, even
            // though the Synchronizer's date is moved forward per item below.
            DateTime? since = LastSyncDate;
            Synchronizer.Instance.TaskText = ResourceLookup.UI_Text_CheckingForNewActivities;
            // Set to positive infinity while the item count is not yet known; a fraction replaces
            // it once items are read.
            Synchronizer.Instance.SyncProgress = float.PositiveInfinity;
            // The page 0 response carries both the first items and TotalActivities, which decides
            // how many more pages are fetched.
            ActivityService.GetFitnessActivityListResult result = ActivityService.GetFitnessActivities(LoginCookie, 0, since);
            // Kept as float so downloads / total is a fraction: 12 done of 50 gives 0.24. An empty
            // result never reaches the division because the item loop does not run.
            float total = result.TotalActivities;
            float downloads = 0;
            int page = 0;
            while (!Canceled)
            {
                // If previous sync has been interrupted, we need to 
                // delete those actually deleted at server. If it will
                // not specified, it may lead to duplicates.
                if (page == 0)
                {
                    // Deleted URIs are read only from the first page; later pages are only scanned
                    // for activities.
                    foreach (string uri in result.DeletedActivityUris)
                    {
                        DeleteActivity(uri);
                    }
                }

                foreach (ActivityService.FitnessActivityInfo acinfo in result.Activities)
                {
                    if (Canceled)
                        break;
                    string title = acinfo.name;
                    // Long names are cut for the progress text: a 40-character name becomes its
                    // first 30 characters plus "...", then a space and the short start date.
                    if (title.Length > 30)
                        title = title.Substring(0, 30) + "...";
                    title = title + " " + acinfo.startTime.ToShortDateString();
                    Synchronizer.Instance.TaskText = string.Format(
                        ResourceLookup.UI_Text_ReadingActivityProgress,
                        title, downloads + 1, total);
                    Synchronizer.Instance.SyncProgress = downloads / total;
                    // Looks the activity up by remote nid in the base class's map of locally known
                    // activities.
                    IActivity existing = GetExistingActivity(acinfo.nid);

                    if (existing == null)
                    {
                        // Compared in UTC because local activities are stored with UTC start times
                        // by AddActivity.
                        DateTime startTime = acinfo.startTime.ToUniversalTime();
                        // A remote activity whose start time equals that of a local one is not
                        // downloaded, so the same workout is not added twice; the local activity
                        // is not linked to the remote id here.
                        if (!HasActivitySameStartTime(startTime))
                        {
                            ActivityService.FitnessActivityData data = ActivityService.GetFitnessActivity(LoginCookie, acinfo.uri);
                            AddActivity(data);
                        }
                    }
                    else if (acinfo.changed != acinfo.created)
                    {
                        // Only activities edited on the server since creation are downloaded
                        // again; an existing one with equal changed and created times is left
                        // untouched.
                        ActivityService.FitnessActivityData data = ActivityService.GetFitnessActivity(LoginCookie, acinfo.uri);
                        UpdateActivity(existing, data);
                    }
                    // Moved to one second before this item's changed time after each item, so an
                    // interrupted run restarts at this point and the margin re-includes items that
                    // share the same timestamp.
                    Synchronizer.Instance.LastSyncDate = acinfo.changed.AddSeconds(-1);
                    downloads++;
                }

                page++;

                if (Canceled)
                    break;
                // Stops once the pages fetched cover the total: with FetchSize 25 and total 60,
                // page count 2 gives 50 < 60 so page 2 is fetched, then 3 gives 75 >= 60 and the
                // loop ends.
                if (page * RemoteService.FetchSize >= total)
                    break;

                // Later pages use the same since date so the server's paging stays consistent
                // across the pass.
                result = ActivityService.GetFitnessActivities(LoginCookie, page, since);
            }
        }

        /// <summary>
        /// Delete an activity from the Logbook, if a corresponding activity exists
        /// </summary>
        /// <param name="uri">URL of the activity web service resource</param>
        private void DeleteActivity(string uri)
        {
            // The remote id is the last URI segment; a URI with no slash is ignored, and a
            // non-numeric segment makes XmlConvert.ToInt64 throw.
            int i = uri.LastIndexOf('/');
            if (i == -1)
                return;

            long nid = XmlConvert.ToInt64(uri.Substring(i + 1));
            IActivity local = GetExistingActivity(nid);

            // Only activities already linked to a remote id are removed; the removal itself runs
            // later on the main window's thread.
            if (local != null)
                RemoveActivity(local);
        }

        /// <summary>
        /// Applies downloaded data to a linked activity on the main window's thread; the update is
        /// dropped when the window is disposed or disposing.
        /// </summary>
        private void UpdateActivity(IActivity existing, ActivityService.FitnessActivityData activityData)
        {
            IApplication application = Plugin.Instance.Application;
            if (!application.MainWindow.IsDisposed && !application.MainWindow.Disposing)
            {
                // BeginInvoke returns at once, so SyncActivities moves on and may advance the sync
                // date before this delegate has run.
                application.MainWindow.BeginInvoke((MethodInvoker)delegate
                {
                    // Clear these fields to avoid problems caused by modifying the primary
                    // data (due to use of entered data on laps)
                    existing.Laps.Clear();
                    existing.GPSRoute = null;
                    existing.ElevationMetersTrack = null;
                    existing.DistanceMetersTrack = null;
                    existing.HeartRatePerMinuteTrack = null;
                    existing.CadencePerMinuteTrack = null;
                    existing.PowerWattsTrack = null;
                    existing.TimerPauses.Clear();
                    // Start time is set before UpdateActivityData because pool length start times
                    // there are computed from activity.StartTime.
                    existing.StartTime = activityData.startTime.ToUniversalTime();

                    Trace.WriteLine("<LOCAL update " + existing.ReferenceId + " (" + existing.StartTime.ToShortDateString() + " - " + existing.StartTime.ToShortTimeString() + ")");
                    // The current local name is saved before UpdateActivityData overwrites it with
                    // the remote name.
                    string name = existing.Name;
                    Trace.WriteLine("Before category = " + CategoryPrefiller.CategoryPath(existing.Category, false));
                    UpdateActivityData(existing, activityData);
                    // Category is reconsidered from the remote sport type and name after the data
                    // has been copied.
                    prefiller.UpdateCategory(existing, activityData.sportType, activityData.name);
                    Trace.WriteLine("After category = " + CategoryPrefiller.CategoryPath(existing.Category, false));
                    string category = CategoryPrefiller.CategoryPath(existing.Category, false);
                    // When the remote name is just the category path, the saved local name is put
                    // back so a user-given name is not replaced by the category text.
                    if (category == activityData.name)
                        existing.Name = name;   // Avoid overwriting existing settings by resetting the name

                    // Refreshes the sync date after name and category are settled; the remote id
                    // was already stored by UpdateActivityData.
                    ActivitySyncInfo syncinfo = new ActivitySyncInfo(existing);
                    syncinfo.SyncDate = DateTime.Now.ToUniversalTime();
                    syncinfo.Save();
                });
            }
        }

        /// <summary>
        /// Converts activity data to the internal format of the Logbook and adds
        /// it. Sets the time of synchronization to "now".
        /// </summary>
        private void AddActivity(ActivityService.FitnessActivityData activityData)
        {
            IApplication application = Plugin.Instance.Application;
            if (!application.MainWindow.IsDisposed && !application.MainWindow.Disposing)
            {
                application.MainWindow.BeginInvoke((MethodInvoker)delegate
                {
                    // The new activity is created at the remote start time in UTC, which
                    // UpdateActivityData then relies on for pool length times.
                    IActivity activity = Logbook.Activities.Add(activityData.startTime.ToUniversalTime());
                    activity.HasStartTime = true;
                    // UseEnteredData is turned on here; for pool swims UpdateActivityData switches
                    // it off briefly and restores this value.
                    activity.UseEnteredData = true;

                    // The name the logbook gives a new activity is kept so it can be restored if
                    // the remote name equals the chosen category path.
                    string name = activity.Name;
                    UpdateActivityData(activity, activityData);
                    // Category is set after the data copy and chosen by the prefiller from the
                    // remote sport type and name.
                    activity.Category = prefiller.GetPreferredCategory(activityData.sportType, activityData.name);
                    string category = CategoryPrefiller.CategoryPath(activity.Category, false);
                    if (category == activityData.name)
                        activity.Name = name;   // Don't overwrite an auto assigned name with the same thing manually...
                    Trace.WriteLine("<LOCAL add new " + activity.ReferenceId + " (" + activity.StartTime.ToShortDateString() + " - " + activity.StartTime.ToShortTimeString() + ")");
                    ActivitySyncInfo syncinfo = new ActivitySyncInfo(activity);
                    syncinfo.SyncDate = DateTime.Now.ToUniversalTime();
                    syncinfo.Save();
                });
            }
        }

        /// <summary>
        /// Removes an activity from the logbook on the main window's thread; nothing happens once
        /// the window is disposed or disposing.
        /// </summary>
        private void RemoveActivity(IActivity activity)
        {
            IApplication application = Plugin.Instance.Application;
            if (!application.MainWindow.IsDisposed && !application.MainWindow.Disposing)
            {
                application.MainWindow.BeginInvoke((MethodInvoker)delegate
                {
                    Trace.WriteLine("<LOCAL delete " + activity.ReferenceId + " (" + activity.StartTime.ToShortDateString() + " - " + activity.StartTime.ToShortTimeString() + ")");
                    Logbook.Activities.Remove(activity);
                });
            }
        }

        /// <summary>
        /// Change local activity information to incorporate changes made remotely.
        /// </summary>
        /// <param name="activity">Local activity to change</param>
        /// <param name="activityData">Remote activity data</param>
        private void UpdateActivityData(IActivity activity, ActivityService.FitnessActivityData activityData)
        {
            // Simple values
            activity.TimeZoneUtcOffset = TimeSpan.FromHours(activityData.timezone);
            // Duration arrives in seconds and timezone in hours.
            activity.TotalTimeEntered = TimeSpan.FromSeconds(activityData.duration);
            activity.TotalDistanceMetersEntered = activityData.totalDistance;
            // NaN marks a missing remote value and becomes 0 for each entered total below.
            activity.TotalAscendMetersEntered = !float.IsNaN(activityData.elevationGain) ? activityData.elevationGain : 0;
            // The sign is flipped on copy: a remote loss of 120 is stored as -120.
            activity.TotalDescendMetersEntered = !float.IsNaN(activityData.elevationLoss) ? -activityData.elevationLoss : 0;
            activity.AverageHeartRatePerMinuteEntered = !float.IsNaN(activityData.avgHeartRate) ? activityData.avgHeartRate : 0;
            activity.MaximumHeartRatePerMinuteEntered = !float.IsNaN(activityData.maxHeartRate) ? activityData.maxHeartRate : 0;
            activity.AverageCadencePerMinuteEntered = !float.IsNaN(activityData.avgCadence) ? activityData.avgCadence : 0;
            activity.MaximumCadencePerMinuteEntered = !float.IsNaN(activityData.maxCadence) ? activityData.maxCadence : 0;
            activity.AveragePowerWattsEntered = !float.IsNaN(activityData.avgPower) ? activityData.avgPower : 0;
            activity.MaximumPowerWattsEntered = !float.IsNaN(activityData.maxPower) ? activityData.maxPower : 0;
            // Converted from kilojoules to kilocalories with the library's Energy converter.
            activity.TotalCalories = (float)Energy.Convert(activityData.kilojoules, Energy.Units.Kilojoule, Energy.Units.Kilocalorie);
            activity.Notes = activityData.notes;
            activity.Name = activityData.name;

            // Laps
            activity.Laps.Clear();
            // Set when any lap carries pool lengths; it turns on the synthetic distance and
            // cadence tracks and the cadence recalculation below.
            bool hasPoolLengths = false;
            foreach (ActivityService.FitnessActivityLapData lapData in activityData.laps)
            {
                ILapInfo lapInfo = activity.Laps.Add(lapData.startTime.ToUniversalTime(), TimeSpan.FromSeconds(lapData.duration));
                lapInfo.Rest = lapData.rest;

                // Simple lap data
                lapInfo.TotalDistanceMeters = lapData.distance;
                // Lap elevation is net gain minus loss, with a missing side counted as 0: gain 30
                // and loss 12 give 18.
                float lapElevation = 0.0f;
                if (!float.IsNaN(lapData.elevationGain))
                    lapElevation += lapData.elevationGain;
                if (!float.IsNaN(lapData.elevationLoss))
                    lapElevation -= lapData.elevationLoss;
                lapInfo.ElevationChangeMeters = lapElevation;

                // Missing lap values are left at whatever the new lap holds instead of being set
                // to 0.
                if (!float.IsNaN(lapData.kilojoules))
                    lapInfo.TotalCalories = (float)Energy.Convert(lapData.kilojoules, Energy.Units.Kilojoule, Energy.Units.Kilocalorie);
                if (!float.IsNaN(lapData.avgHeartRate))
                    lapInfo.AverageHeartRatePerMinute = lapData.avgHeartRate;
                if (!float.IsNaN(lapData.avgCadence))
                    lapInfo.AverageCadencePerMinute = lapData.avgCadence;
                if (!float.IsNaN(lapData.avgPower))
                    lapInfo.AveragePowerWatts = lapData.avgPower;

                foreach (ActivityService.FitnessActivityPoolLength poolLength in lapData.poolLengths)
                {
                    hasPoolLengths = true;
                    // Pool length times are offsets from the activity start, so StartTime must
                    // already be set by the caller.
                    DateTime poolLengthStartTime = activity.StartTime.AddSeconds(poolLength.StartSeconds);
                    IPoolLengthInfo poolLengthInfo = lapInfo.PoolLengths.Add(poolLengthStartTime, poolLength.Duration);
                    poolLengthInfo.StrokeCount = poolLength.Strokes;
                    poolLengthInfo.StrokeType = poolLength.StrokeType;
                    poolLengthInfo.TotalDistanceMeters = poolLength.DistanceMeters;
                }
            }

            // GPS route and data tracks
            activity.Location = activityData.locationName;
            // A track whose key is absent from dataTracks is cleared to null, so removing a track
            // on the server removes it locally.
            activity.GPSRoute = activityData.gpsRoute;
            activity.ElevationMetersTrack = activityData.dataTracks.ContainsKey(@"elevation")? activityData.dataTracks[@"elevation"] : null;
            activity.DistanceMetersTrack = activityData.dataTracks.ContainsKey(@"distance") ? (IDistanceDataTrack)activityData.dataTracks[@"distance"] : null;
            activity.HeartRatePerMinuteTrack = activityData.dataTracks.ContainsKey(@"heartrate") ? activityData.dataTracks[@"heartrate"] : null;
            activity.CadencePerMinuteTrack = activityData.dataTracks.ContainsKey(@"cadence") ? activityData.dataTracks[@"cadence"] : null;
            activity.PowerWattsTrack = activityData.dataTracks.ContainsKey(@"power") ? activityData.dataTracks[@"power"] : null;

            // Generate fake distance track based on pool lengths; it will be used for split calculations instead of
            // GPS routes and speed data.
            if (hasPoolLengths)
            {
                // For pool swims both downloaded tracks are replaced by new ones built from pool
                // lengths.
                activity.DistanceMetersTrack = new DistanceDataTrack();
                activity.CadencePerMinuteTrack = new NumericTimeDataSeries();

                // Every lap's elevation becomes NaN, overriding the net value set in the lap loop.
                foreach (ILapInfo li in activity.Laps)
                    li.ElevationChangeMeters = float.NaN;   // extra code to ensure no elevation is recorded

                // create a fake track
                DateTime ptLastTime = DateTime.MinValue;
                double strokeTotalDistance = 0.0;
                // strokeTotalDistance is the running sum of pool length distances;
                // trackTotalDistance is the value at the end of the previous segment.
                double trackTotalDistance = 0.0;  // sum of individual stroke lengths to avoid percision problems
                for (int i = 0; i < activity.Laps.Count; i++)
                {
                    ILapInfo li = activity.Laps[i];
                    if (i == 0 && li.PoolLengths.Count > 0)
                        ptLastTime = li.PoolLengths[0].StartTime;

                    if (li.PoolLengths.Count > 0)
                    {
                        TimeSpan poolLengthsTotalDuration = TimeSpan.Zero;
                        foreach (IPoolLengthInfo pi in li.PoolLengths)
                            poolLengthsTotalDuration = poolLengthsTotalDuration.Add(pi.TotalTime);
                        // Laps whose pool lengths sum to zero time get no track points, which also
                        // keeps the division below from being by zero.
                        if (poolLengthsTotalDuration.TotalSeconds > 0)
                        {
                            // Scales pool length times so they fill the lap time: a 100 s lap with
                            // lengths summing to 80 s gives 1.25, and after a 40 s first length
                            // the point lands round(40 * 1.25) = 50 s in.
                            double adjust = li.TotalTime.TotalSeconds / poolLengthsTotalDuration.TotalSeconds;
                            double adjustedTotalStrokeDuration = 0;

                            // Using the fact that li.PoolLengths is time sorted to set the fake distance and cadence tracks
                            DateTime poolLengthStartTime = li.PoolLengths[0].StartTime;
                            for (int j = 0; j < li.PoolLengths.Count; j++)
                            {
                                IPoolLengthInfo plength = li.PoolLengths[j];
                                adjustedTotalStrokeDuration += plength.TotalTime.TotalSeconds;
                                double elapsedSeconds = Math.Round(adjustedTotalStrokeDuration * adjust, 0);
                                DateTime plengthTime = poolLengthStartTime.AddSeconds(elapsedSeconds);
                                strokeTotalDistance += plength.TotalDistanceMeters;

                                // Each length adds a point at its start with the previous distance
                                // and one at its end with the new total: 25 m lengths give (t0,
                                // 0), (t1, 25), (t1+1 s, 25), (t2, 50).
                                activity.DistanceMetersTrack.Add(ptLastTime, (float)trackTotalDistance);
                                activity.DistanceMetersTrack.Add(plengthTime, (float)strokeTotalDistance);

                                if (plength.TotalTime.TotalSeconds > 0)
                                {
                                    // Cadence is strokes per minute held flat over the length: 18
                                    // strokes in 30 s gives 36. Lengths with zero time add no
                                    // cadence points.
                                    float cadence = (float) (plength.StrokeCount / plength.TotalTime.TotalSeconds * 60.0f);
                                    activity.CadencePerMinuteTrack.Add(ptLastTime, cadence);
                                    activity.CadencePerMinuteTrack.Add(plengthTime, cadence);
                                }
                                trackTotalDistance = strokeTotalDistance;
                                ptLastTime = plengthTime.AddSeconds(1.0);  // avoid having points at the same time for different distances,
                                                                           // because the Common library hates that (totals don't work right then)
                            }
                        }
                    }
                }
            }

            // Timers
            activity.TimerPauses.Clear();
            // Timer pauses are replaced by the remote ones, converted to UTC.
            foreach (IValueRange<DateTime> pair in activityData.timerStops)
            {
                activity.TimerPauses.Add(new ValueRange<DateTime>(pair.Lower.ToUniversalTime(), pair.Upper.ToUniversalTime()));
            }

            // If we already have a fake data track, we need to fix the cadence information.
            // Not doing it earlier allows the GetInfo routine to calculate the correct speed information for us.
            if (hasPoolLengths)
            {
                // With entered data switched off, the cache computes cadence from the synthetic
                // track, and the average and maximum are then stored as entered values.
                bool oldUseEnteredData = activity.UseEnteredData;
                activity.UseEnteredData = false;
                ActivityInfo ai = ActivityInfoCache.Instance.GetInfo(activity);
                activity.AverageCadencePerMinuteEntered = ai.AverageCadence;
                activity.MaximumCadencePerMinuteEntered = ai.MaximumCadence;

                // Restore settings and invalidate cache
                activity.UseEnteredData = oldUseEnteredData;
                // The info computed with entered data off is cleared, so later readers get values
                // under the restored setting.
                ActivityInfoCache.Instance.ClearInfo(activity);
            }

            // Build sync information
            DateTime date = DateTime.Now.ToUniversalTime();
            ActivitySyncInfo syncinfo = new ActivitySyncInfo(activity);
            // Stores the remote id and registers the activity, so later lookups by remote id in
            // this run, such as gear activity lists, find it.
            syncinfo.RemoteId = activityData.nid;
            syncinfo.SyncDate = date;
            syncinfo.Save();
            AddExistingActivity(syncinfo.RemoteId, activity);

            ((IGPSRouteItem)activity).Metadata.Modified = date;
        }


        /// <summary>
        /// Fetch equipment from server.
        /// </summary>
        private void SyncEquipment()
        {
            if (Canceled)
                return;
            // Mirrors the activity pass for gear, using its own since date, deleted URI list and
            // progress text.
            DateTime? since = LastGearSyncDate;
            Synchronizer.Instance.TaskText = ResourceLookup.UI_Text_CheckingForNewEquipment;
            Synchronizer.Instance.SyncProgress = float.PositiveInfinity;
            GearService.GetGearListResult result = GearService.GetGear(LoginCookie, 0, since);
            float total = result.TotalGear;
            float downloads = 0;
            int page = 0;
            while (!Canceled)
            {
                // If previous sync has been interrupted, we need to 
                // delete those actually deleted at server. If it will
                // not specified, it may lead to duplicates.
                if (page == 0)
                {
                    // Deleted gear URIs are read only from the first page, as in the activity
                    // pass.
                    foreach (string uri in result.DeletedGearUris)
                    {
                        DeleteEquipment(uri);
                    }
                }

                foreach (GearService.GearInfo gearInfo in result.GearItems)
                {
                    if (Canceled)
                        break;
                    string title = gearInfo.name;
                    // Long gear names are cut to 30 characters plus "..." with no date appended.
                    if (title.Length > 30)
                        title = title.Substring(0, 30) + "...";
                    // Reuses the activity progress format for gear items.
                    Synchronizer.Instance.TaskText = string.Format(
                        ResourceLookup.UI_Text_ReadingActivityProgress,
                        title, downloads + 1, total);
                    Synchronizer.Instance.SyncProgress = downloads / total;
                    // Looks the item up by remote id and guid in the base class's equipment map.
                    IEquipmentItem existing = GetExistingEquipment(gearInfo.id, gearInfo.guid);

                    // Gear has no start-time check, so any unlinked remote item is downloaded and
                    // added.
                    if (existing == null)
                    {
                        GearService.GearData data = GearService.GetGearItem(LoginCookie, gearInfo.uri);
                        AddEquipment(data);
                    }
                    else if (gearInfo.changed != gearInfo.created)
                    {
                        GearService.GearData data = GearService.GetGearItem(LoginCookie, gearInfo.uri);
                        UpdateEquipment(existing, data);
                    }
                    // Same one-second margin as activities, applied to the gear sync date.
                    Synchronizer.Instance.LastGearSyncDate = gearInfo.changed.AddSeconds(-1);
                    downloads++;
                }

                page++;

                if (Canceled)
                    break;
                if (page * RemoteService.FetchSize >= total)
                    break;

                result = GearService.GetGear(LoginCookie, page, since);
            }
        }

        /// <summary>
        /// Deletes an item
        /// </summary>
        /// <param name="uri">URI of the deleted item</param>
        private void DeleteEquipment(string uri)
        {
            int i = uri.LastIndexOf('/');
            if (i == -1)
                return;

            // Parsed like activity URIs: the last segment must be numeric or XmlConvert.ToInt64
            // throws.
            long nid = XmlConvert.ToInt64(uri.Substring(i + 1));
            IEquipmentItem local = GetExistingEquipment(nid, "");

            if (local != null)
                RemoveEquipment(local);
        }

        /// <summary>
        /// Applies downloaded gear data to a linked item on the main window's thread; the update is
        /// dropped when the window is disposed or disposing.
        /// </summary>
        private void UpdateEquipment(IEquipmentItem existing, GearService.GearData gearData)
        {
            IApplication application = Plugin.Instance.Application;
            if (!application.MainWindow.IsDisposed && !application.MainWindow.Disposing)
            {
                application.MainWindow.BeginInvoke((MethodInvoker)delegate
                {
                    Trace.WriteLine("<LOCAL update equipment" + existing.ReferenceId + " (" + existing.Name + ")");
                    UpdateEquipmentData(existing, gearData);
                    EquipmentSyncInfo syncinfo = new EquipmentSyncInfo(existing);
                    syncinfo.SyncDate = DateTime.Now.ToUniversalTime();
                    syncinfo.Save();
                });
            }
        }
        /// <summary>
        /// Creates a new logbook item on the main window's thread and fills it from the downloaded
        /// data.
        /// </summary>
        private void AddEquipment(GearService.GearData gearData)
        {
            IApplication application = Plugin.Instance.Application;
            if (!application.MainWindow.IsDisposed && !application.MainWindow.Disposing)
            {
                application.MainWindow.BeginInvoke((MethodInvoker)delegate
                {
                    IEquipmentItem item = Logbook.Equipment.Add();
                    UpdateEquipmentData(item, gearData);
                    Trace.WriteLine("<LOCAL add new equipment " + item.ReferenceId + " (" + item.Name + ")");
                    EquipmentSyncInfo syncinfo = new EquipmentSyncInfo(item);
                    syncinfo.SyncDate = DateTime.Now.ToUniversalTime();
                    syncinfo.Save();
                });
            }
        }
        /// <summary>
        /// Removes an item on the main window's thread, once the window is neither disposed nor
        /// disposing.
        /// </summary>
        private void RemoveEquipment(IEquipmentItem item)
        {
            IApplication application = Plugin.Instance.Application;
            if (!application.MainWindow.IsDisposed && !application.MainWindow.Disposing)
            {
                application.MainWindow.BeginInvoke((MethodInvoker)delegate
                {
                    Trace.WriteLine("<LOCAL delete equipment " + item.Name);
                    Logbook.Equipment.Remove(item);
                });
            }
        }
        /// <summary>
        /// Links the item to its parent by remote id when partOf is nonzero; a parent not found
        /// locally leaves the item top level.
        /// </summary>
        private void UpdateEquipmentData(IEquipmentItem item, GearService.GearData gearData)
        {
            IEquipmentItem partOf = null;
            if (gearData.partOf != 0)
            {
                partOf = GetExistingEquipment(gearData.partOf, "");
            }

            // A subcomponent takes the type of the upper component, so the type
            // is only set for top level items.
            item.PartOf = partOf;
            if (partOf == null)
                item.Type = gearData.type;
            item.Brand = gearData.brand;
            item.Model = gearData.model;
            item.WeightKilograms = gearData.weight;
            item.WeightUnits = gearData.weightUnits;
            item.DatePurchased = gearData.purchaseDate;
            item.PurchaseLocation = gearData.purchaseLocation;
            item.PurchasePrice = gearData.purchasePrice;
            item.Notes = gearData.notes;
            item.InUse = gearData.inUse;

            // Only the expected-life field matching useUnits is set, and prior use only for
            // distance; an unknown unit leaves all of them unchanged.
            switch (gearData.useUnits)
            {
                case "DISTANCE":
                    item.ExpectedLifeKilometers = gearData.expectedLife;
                    item.ExtraKilometersUsed = gearData.priorUse;
                    break;
                case "TIME":
                    item.ExpectedLifeHours = gearData.expectedLife;
                    break;
                case "AGE":
                    item.ExpectedLifeMonths = gearData.expectedLife;
                    break;
            }

            // Each update wraps the photo URL in a new WebImage with a fresh reference id; a null
            // URL clears the photo.
            item.Photo = gearData.photoUrl != null ? new WebImage(gearData.photoUrl) : null;

            // Save modification times before changing anything
            Dictionary<IActivity, DateTime> modificationDates = new Dictionary<IActivity, DateTime>();
            Dictionary<string, IActivity> restoreUse = new Dictionary<string, IActivity>();
            // Activities with no remote id are local only; restoreUse keys them by ReferenceId so
            // each is kept once.
            foreach (IActivity activity in item.ActivitiesUsedWith)
            {
                if (!modificationDates.ContainsKey(activity))
                    modificationDates.Add(activity, ((IGPSRouteItem)activity).Metadata.Modified);
                ActivitySyncInfo infosync = new ActivitySyncInfo(activity);
                if (infosync.RemoteId <= 0 && !restoreUse.ContainsKey(activity.ReferenceId))
                    restoreUse.Add(activity.ReferenceId, activity);

            }

            // The list is rebuilt from remote activity ids; ids not found locally are dropped and
            // local-only activities are added back. Local {A synced, B local} and remote {A, C}
            // with C unknown give {A, B}.
            item.ActivitiesUsedWith.Clear();
            foreach (long activityId in gearData.activities)
            {
                IActivity activity = GetExistingActivity(activityId);
                if (activity != null)
                {
                    if (!restoreUse.ContainsKey(activity.ReferenceId))
                        item.ActivitiesUsedWith.Add(activity);
                }
            }

            // Add back old activities that are not synchronized remotely
            foreach (IActivity activity in restoreUse.Values)
            {
                item.ActivitiesUsedWith.Add(activity);
            }

            // Only activities that were linked before get their date back; newly linked ones are
            // not in the map.
            foreach (KeyValuePair<IActivity, DateTime> pair in modificationDates)
            {
                // restore only modification date; if something has beed added, it'll be
                // set as we go
                ((IGPSRouteItem)pair.Key).Metadata.Modified = pair.Value;
            }

            // Store sync information
            DateTime date = DateTime.Now.ToUniversalTime();
            EquipmentSyncInfo syncinfo = new EquipmentSyncInfo(item);
            // Stores the remote id and registers the item so child items resolve it as partOf
            // within this run.
            syncinfo.RemoteId = gearData.id;
            syncinfo.SyncDate = date;
            syncinfo.Save();
            AddExistingEquipment(syncinfo.RemoteId, item);

            item.Metadata.Modified = date;
        }

        /// <summary>
        /// Holds a photo URL with a random GUID reference id made in the constructor; both values
        /// are read-only.
        /// </summary>
        public class WebImage : IWebImage
        {
            private string referenceId;
            private string url;

            public WebImage(string url)
            {
                this.referenceId = Guid.NewGuid().ToString();
                this.url = url;
            }

            #region IWebImage Members

            public string ReferenceId
            {
                get { return this.referenceId; }
            }

            public string Url
            {
                get { return this.url; }
            }

            #endregion
        }
    }
}
