/*
 * Pushes local logbook changes to the remote service, first activities and then equipment. Each
 * sync method scans the logbook and sorts items by their stored sync info: a RemoteId of 0 means
 * the item is not yet on the server, a positive one means it exists there, and a negative one is
 * skipped. Items with a positive id are sent again when Metadata.Modified is later than the stored
 * SyncDate. Creates, updates and deletions then run in that order, reporting progress to
 * Synchronizer.Instance and checking Canceled after each item. Each per-item failure is caught,
 * shown through ErrorText and logged, so the loop moves on to the next item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;

using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Sync
{
  internal class PushOperation : SyncOperation, ISyncOperation
  {
    public PushOperation( WorkerContext context )
      : base( context )
    {
    }

    /// <summary>
    /// Does nothing when there is no logbook; activities are pushed before equipment.
    /// </summary>
    public virtual void Do()
    {
      ILogbook logbook = Logbook;

      if ( logbook == null )
      {
        return;
      }

      SyncActivities( logbook );

      SyncEquipment( logbook );
    }

    // ---------------------------------------------------------
    // Activity sync
    // ---------------------------------------------------------

    private void SyncActivities( ILogbook logbook )
    {
      // Map of workouts with pool sections. Used to fix a ST bug (?) where
      // workouts with pool sections cause Logbook.Activities to return wrong IDs sometimes
      IDictionary<long, IActivity> fixWorkouts = new Dictionary<long, IActivity>();

      // Only for LoadedVersion below 2: any activity with at least one pool length and a positive
      // remote id is recorded here, and the main loop then forces it into the update list even if
      // it has not been modified.
      if ( LoadedVersion < 2 )
      {
        foreach ( IActivity item in logbook.Activities )
        {
          ActivitySyncInfo syncInfo = new ActivitySyncInfo( item );
          bool hasPoolSections = false;
          bool hasLengths = false;

          foreach ( ILapInfo lap in item.Laps )
          {
            if ( lap.PoolLengths.Count > 0 )
            {
              hasLengths = true;
              break;
            }
          }
          // hasPoolSections starts false, so it ends up true only through hasLengths.
          hasPoolSections = hasPoolSections || hasLengths;

          // When two activities share a remote id, only the first one is kept.
          if ( hasPoolSections && syncInfo.RemoteId > 0
              && !fixWorkouts.ContainsKey( syncInfo.RemoteId ) )
          {
            fixWorkouts.Add( syncInfo.RemoteId, item );
          }
        }
      }

      IList<IActivity> activitiesToUpload = new List<IActivity>();
      IList<IActivity> activitiesToUpdate = new List<IActivity>();
      IDictionary<long, IActivity> actMap = new Dictionary<long, IActivity>();

      foreach ( IActivity item in logbook.Activities )
      {
        ActivitySyncInfo syncInfo = new ActivitySyncInfo( item );

        // A negative RemoteId matches neither branch, so such an activity is neither uploaded,
        // updated nor put in actMap.
        if ( syncInfo.RemoteId == 0 )
        {
          // remote doesn't exist - look to add
          if ( ShouldSyncToServer( item ) )
          {
            activitiesToUpload.Add( item );
          }
        }
        else if ( syncInfo.RemoteId > 0 )
        {
          // remote exists - store remote ids for tracking
          if ( !actMap.ContainsKey( syncInfo.RemoteId ) )
          {
            // actMap lists the remote ids that still have a local activity; deletions of those ids
            // are skipped below.
            actMap.Add( syncInfo.RemoteId, item );
          }

          // check for pool sections fix
          bool updateItem = fixWorkouts.ContainsKey( syncInfo.RemoteId );

          // check whether modified in ST
          DateTime entryDate = item.Metadata.Modified;
          // A missing SyncDate means no push was recorded, so the activity is updated; otherwise,
          // for example, Modified 10:05 against SyncDate 10:00 gives an update, while 09:55 does
          // not.
          if ( ( syncInfo.SyncDate == null ) || ( entryDate > syncInfo.SyncDate.Value ) )
          {
            updateItem = true;
          }

          if ( updateItem )
          {
            activitiesToUpdate.Add( item );
          }
        }
      }

      IList<long> remDeleted = GetDeletedActivitiesList();

      // perform the sync
      float count = activitiesToUpload.Count + activitiesToUpdate.Count + remDeleted.Count;
      float step = 0.0f;

      foreach ( IActivity add in activitiesToUpload )
      {
        CreateFitnessActivity( add, count, step );
        step += 1.0f;

        Synchronizer.Instance.SyncProgress = step / count;

        // Checked only after an item finishes, so the current remote call always completes before
        // the loop stops.
        if ( Canceled )
        {
          return;
        }
      }

      foreach ( IActivity upload in activitiesToUpdate )
      {
        UpdateFitnessActivity( upload, count, step );
        step += 1.0f;

        Synchronizer.Instance.SyncProgress = step / count;

        if ( Canceled )
        {
          return;
        }
      }

      foreach ( long remDel in remDeleted )
      {
        // A remote id that is still linked to a local activity is not deleted, but step still
        // advances so progress reaches the full count.
        if ( !actMap.ContainsKey( remDel ) )
        {
          DeleteFitnessActivity( remDel, count, step );
        }
        step += 1.0f;

        Synchronizer.Instance.SyncProgress = step / count;

        if ( Canceled )
        {
          return;
        }
      }
    }

    private void CreateFitnessActivity( IActivity activity, float count, float step )
    {
      // Adds the activity's UTC offset to StartTime for display; a 14:00 start with a +2 h offset
      // is shown as 16:00.
      DateTime date = activity.StartTime.AddMinutes( activity.TimeZoneUtcOffset.TotalMinutes );
      string text = date.ToShortDateString() + " " + date.ToShortTimeString();
      Trace.WriteLine( "SERVER> create activity " + text );

      // step + 1 makes the position 1-based, so the first item reads as 1 of count.
      Synchronizer.Instance.TaskText = string.Format(
          ResourceLookup.UI_Text_AddingNewActivityProgress, text, step + 1, count );

      try
      {
        RemoteService.CreateResult result = ActivityService.CreateFitnessActivity( LoginCookie, activity );
        // Taken after the create call returns and stored as SyncDate, so later edits are detected
        // by comparing Metadata.Modified against it.
        DateTime sentDate = DateTime.Now.ToUniversalTime();

        // save XML id and sync info
        ActivitySyncInfo syncInfo = new ActivitySyncInfo( activity );

        syncInfo.RemoteId = result.Id;
        syncInfo.SyncDate = sentDate;

        // The exception is caught below before Save runs, so the activity keeps RemoteId 0 and is
        // offered for upload again on the next push.
        if ( syncInfo.RemoteId == 0 )
        {
          throw new System.Exception( ResourceLookup.UI_Text_ProblemAddingActivity );
        }

        // A false result leads to a negative RemoteId, which SyncActivities then skips in all
        // later pushes.
        bool res = AddExistingActivity( syncInfo.RemoteId, activity );

        if ( !res )
        {
          // id already exists, set the sync id negative to look for a proper ID when uploading
          syncInfo.RemoteId = -syncInfo.RemoteId;
        }
        syncInfo.Save();

      }
      catch ( Exception e )
      {
        Synchronizer.Instance.ErrorText = e.Message;
        Trace.WriteLine( e.ToString() );
        Logger.GetLogger( GetType() ).Error( e );
      }
    }

    private void UpdateFitnessActivity( IActivity activity, float count, float step )
    {
      DateTime date = activity.StartTime.AddMinutes( activity.TimeZoneUtcOffset.TotalMinutes );
      string text = date.ToShortDateString() + " " + date.ToShortTimeString();

      Synchronizer.Instance.TaskText = string.Format(
          ResourceLookup.UI_Text_UpdatingExistingActivityProgress, text, step + 1, count );

      try
      {
        // xml file ID
        ActivitySyncInfo syncInfo = new ActivitySyncInfo( activity );

        // An activity that is no longer eligible, because its category is outside the synced tree
        // or marked private, is deleted remotely. Its RemoteId is reset to 0, so on a later push
        // it is treated as never uploaded.
        if ( ShouldSyncToServer( activity ) )
        {
          Trace.WriteLine( "SERVER> update workout " + activity.ReferenceId + " ("
              + activity.StartTime.ToShortDateString() + " - " + activity.StartTime.ToShortTimeString() + ")" );

          if ( syncInfo.RemoteId != 0 )
          {
            ActivityService.UpdateFitnessActivity( LoginCookie, syncInfo.RemoteId, activity );
          }
          syncInfo.SyncDate = DateTime.Now.ToUniversalTime();
        }
        else
        {
          Trace.WriteLine( "SERVER> delete workout " + activity.ReferenceId + " ("
              + activity.StartTime.ToShortDateString() + " - " + activity.StartTime.ToShortTimeString() + ")" );

          if ( syncInfo.RemoteId != 0 )
          {
            ActivityService.DeleteFitnessActivity( LoginCookie, syncInfo.RemoteId );
          }
          syncInfo.RemoteId = 0;
          syncInfo.SyncDate = DateTime.Now.ToUniversalTime();
        }

        // Runs only when no remote call threw, so a failed update keeps the old SyncDate and is
        // retried next time.
        syncInfo.Save();
      }
      catch ( Exception e )
      {
        Synchronizer.Instance.ErrorText = e.Message;
        Trace.WriteLine( e.ToString() );
        Logger.GetLogger( GetType() ).Error( e );
      }
    }

    private void DeleteFitnessActivity( long nid, float count, float step )
    {
      Synchronizer.Instance.TaskText = string.Format(
          ResourceLookup.UI_Text_DeleteExistingActivityProgress, step + 1, count );

      try
      {
        Trace.WriteLine( "SERVER> delete workout " + nid );
        ActivityService.DeleteFitnessActivity( LoginCookie, nid );

        // The local deleted-list entry is removed only after the remote delete succeeds; if the
        // call throws, the id stays in the list and is tried again.
        RemoveDeletedActivity( nid );
      }
      catch ( Exception e )
      {
        Synchronizer.Instance.ErrorText = e.Message;
        Trace.WriteLine( e.ToString() );
        Logger.GetLogger( GetType() ).Error( e );
      }
    }

    /*
        * determine if the activity should be synced to the server
        */
    private static bool ShouldSyncToServer( IActivity activity )
    {
      bool found = false;
      IActivityCategory cat = activity.Category;

      // Walks from the activity's category up through its parents; an activity with no category,
      // or whose category chain never reaches CategoryPrefiller.MyCategories_ID, is never synced.
      while ( cat != null )
      {
        if ( cat.ReferenceId == CategoryPrefiller.MyCategories_ID )
        {
          found = true;
          break;
        }
        cat = cat.Parent;
      }
      if ( !found )
      {
        return false;
      }

      // Sharing is read only from the activity's own category, not from its parents; an unset
      // value counts as shareable, and only Private blocks the sync.
      ActivityCategorySyncInfo syncInfo = new ActivityCategorySyncInfo( activity.Category );
      ActivityCategorySyncInfo.Sharing? share = syncInfo.Share;

      if ( share != null && share.Value == ActivityCategorySyncInfo.Sharing.Private )
      {
        return false;
      }

      return true;
    }

    // ---------------------------------------------------------
    // Equipment sync
    // ---------------------------------------------------------

    private void SyncEquipment( ILogbook logbook )
    {
      // Equipment is not filtered by ShouldSyncToServer; every item with RemoteId 0 is uploaded.
      IList<IEquipmentItem> equipToUpload = new List<IEquipmentItem>();
      IList<IEquipmentItem> equipToUpdate = new List<IEquipmentItem>();
      IList<IEquipmentItem> photosToUpdate = new List<IEquipmentItem>();
      IDictionary<long, IEquipmentItem> eqMap = new Dictionary<long, IEquipmentItem>();

      foreach ( IEquipmentItem item in logbook.Equipment )
      {
        EquipmentSyncInfo syncInfo = new EquipmentSyncInfo( item );

        // add equipment
        if ( syncInfo.RemoteId == 0 )
        {
          equipToUpload.Add( item );
        }
        else if ( syncInfo.RemoteId > 0 )
        {
          // store remote ids for delete tracking
          if ( !eqMap.ContainsKey( syncInfo.RemoteId ) )
          {
            eqMap.Add( syncInfo.RemoteId, item );
          }

          // update equipment
          bool updateItem = false;

          DateTime entryDate = item.Metadata.Modified;

          if ( ( syncInfo.SyncDate == null ) || ( entryDate > syncInfo.SyncDate ) )
          {
            updateItem = true;
          }

          if ( updateItem )
          {
            equipToUpdate.Add( item );
          }

          // A photo is re-sent when its URL differs from the stored one and the new URL is null or
          // does not contain RemoteService.WebsiteUrl. So a changed URL that already points into
          // the website is not sent again.
          string photoUrl = GearService.PhotoUrl( item );

          if ( photoUrl != syncInfo.PhotoUrl )
          {
            if ( photoUrl == null || photoUrl.IndexOf( RemoteService.WebsiteUrl ) == -1 )
            {
              photosToUpdate.Add( item );
            }
          }
        }
      }

      IList<long> remDeleted = GetDeletedEquipmentList();

      // perform the sync
      float count = equipToUpload.Count + equipToUpdate.Count + remDeleted.Count + photosToUpdate.Count;
      float step = 0.0f;

      // add equipment - do parents before children
      IList<IEquipmentItem> parentEquip = new List<IEquipmentItem>();
      IList<IEquipmentItem> childEquip = new List<IEquipmentItem>();
      foreach ( IEquipmentItem item in equipToUpload )
      {
        if ( item.PartOf == null )
        {
          parentEquip.Add( item );
        }
        else
        {
          childEquip.Add( item );
        }
      }
      IList<IEquipmentItem>[] equipToUploadSorted = new IList<IEquipmentItem>[] { parentEquip, childEquip };

      // step runs on across both lists, so progress stays continuous from parents to children.
      foreach ( IList<IEquipmentItem> itemList in equipToUploadSorted )
      {
        foreach ( IEquipmentItem add in itemList )
        {
          CreateEquipmentItem( add, count, step );
          step += 1.0f;

          Synchronizer.Instance.SyncProgress = step / count;

          if ( Canceled )
          {
            return;
          }
        }
      }

      // update equipment
      foreach ( IEquipmentItem item in equipToUpdate )
      {
        UpdateEquipmentItem( item, count, step );
        step += 1.0f;

        Synchronizer.Instance.SyncProgress = step / count;

        if ( Canceled )
        {
          return;
        }
      }

      foreach ( IEquipmentItem item in photosToUpdate )
      {
        UpdateEquipmentPhoto( item, count, step );
        step += 1.0f;

        Synchronizer.Instance.SyncProgress = step / count;

        if ( Canceled )
        {
          return;
        }
      }

      foreach ( long remDel in remDeleted )
      {
        if ( !eqMap.ContainsKey( remDel ) )
        {
          DeleteEquipmentItem( remDel, count, step );
        }
        step += 1.0f;

        Synchronizer.Instance.SyncProgress = step / count;

        if ( Canceled )
        {
          return;
        }
      }
    }

    private void CreateEquipmentItem( IEquipmentItem item, float count, float step )
    {
      string name = item.Name;
      Trace.WriteLine( "SERVER> create gear " + name );

      Synchronizer.Instance.TaskText = string.Format( ResourceLookup.UI_Text_AddingNewEquipmentProgress, name, step + 1, count );

      try
      {
        RemoteService.CreateResult result = GearService.CreateGear( LoginCookie, item );
        DateTime sentDate = DateTime.Now.ToUniversalTime();

        // save XML id and sync info
        EquipmentSyncInfo syncInfo = new EquipmentSyncInfo( item );

        syncInfo.RemoteId = result.Id;
        syncInfo.SyncDate = sentDate;
        // Storing the current photo URL at creation means the next push finds no difference and
        // does not re-send the photo.
        syncInfo.PhotoUrl = GearService.PhotoUrl( item );

        // As with activities, the throw skips Save, so the item keeps RemoteId 0 and is retried on
        // the next push.
        if ( syncInfo.RemoteId == 0 )
        {
          throw new System.Exception( ResourceLookup.UI_Text_ProblemAddingEquipment );
        }

        syncInfo.Save();

      }
      catch ( Exception e )
      {
        Synchronizer.Instance.ErrorText = e.Message;
        Trace.WriteLine( e.ToString() );
        Logger.GetLogger( GetType() ).Error( e );
      }
    }

    private void UpdateEquipmentItem( IEquipmentItem item, float count, float step )
    {
      string name = item.Name;

      Synchronizer.Instance.TaskText = string.Format( ResourceLookup.UI_Text_UpdatingExistingEquipmentProgress, name, step + 1, count );

      try
      {
        // xml file ID
        EquipmentSyncInfo syncInfo = new EquipmentSyncInfo( item );

        Trace.WriteLine( "SERVER> update gear " + name );
        if ( syncInfo.RemoteId != 0 )
        {
          GearService.UpdateGear( LoginCookie, syncInfo.RemoteId, item );
        }
        // SyncDate is renewed after the update; if UpdateGear throws, Save is skipped and the item
        // is sent again next time.
        syncInfo.SyncDate = DateTime.Now.ToUniversalTime();

        syncInfo.Save();
      }
      catch ( Exception e )
      {
        Synchronizer.Instance.ErrorText = e.Message;
        Trace.WriteLine( e.ToString() );
        Logger.GetLogger( GetType() ).Error( e );
      }
    }

    private void UpdateEquipmentPhoto( IEquipmentItem item, float count, float step )
    {
      string name = item.Name;

      // Photo updates use the same progress text as equipment updates.
      Synchronizer.Instance.TaskText = string.Format( ResourceLookup.UI_Text_UpdatingExistingEquipmentProgress, name, step + 1, count );

      try
      {
        // xml file ID
        EquipmentSyncInfo syncInfo = new EquipmentSyncInfo( item );

        Trace.WriteLine( "SERVER> update gear photo " + name );
        if ( syncInfo.RemoteId != 0 )
        {
          GearService.SetPhoto( LoginCookie, syncInfo.RemoteId, item );
        }
        // The new URL is saved only after SetPhoto succeeds, so a failed photo upload leaves the
        // old URL and is detected again on the next push.
        syncInfo.PhotoUrl = GearService.PhotoUrl( item );

        syncInfo.Save();
      }
      catch ( Exception e )
      {
        Synchronizer.Instance.ErrorText = e.Message;
        Trace.WriteLine( e.ToString() );
        Logger.GetLogger( GetType() ).Error( e );
      }
    }

    private void DeleteEquipmentItem( long id, float count, float step )
    {
      Synchronizer.Instance.TaskText = string.Format(
          ResourceLookup.UI_Text_DeleteExistingEquipmentProgress, step + 1, count );

      try
      {
        Trace.WriteLine( "SERVER> delete gear " + id );
        GearService.DeleteGear( LoginCookie, id );

        // As with activities, the local deleted-list entry is removed only after the remote delete
        // succeeds.
        RemoveDeletedEquipment( id );
      }
      catch ( Exception e )
      {
        Synchronizer.Instance.ErrorText = e.Message;
        Trace.WriteLine( e.ToString() );
        Logger.GetLogger( GetType() ).Error( e );
      }
    }
  }
}
