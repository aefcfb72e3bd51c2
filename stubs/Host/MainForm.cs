// Stand-in for the application that loads the plug-ins: the main window with the activity list.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Measurement;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.Host
{
    /// <summary>
    /// The logbook's activities in a TreeList, a summary of the selected activity, and the menus
    /// that reach the plug-ins.
    /// </summary>
    public partial class MainForm : Form
    {
        private HostApplication application;
        private PluginHost pluginHost;
        private TreeList activityList = new TreeList();
        private System.Windows.Forms.TextBox detail = new System.Windows.Forms.TextBox();
        private MenuStrip menu = new MenuStrip();
        private ToolStripStatusLabel status = new ToolStripStatusLabel();

        public MainForm(HostApplication application, PluginHost pluginHost)
        {
            this.application = application;
            this.pluginHost = pluginHost;
            application.MainWindow = this;
            Text = "Logbook";
            Size = new Size(1000, 640);

            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&Open...", null, delegate { OpenLogbook(); });
            file.DropDownItems.Add("&Save", null, delegate { SaveLogbook(false); });
            file.DropDownItems.Add("Save &As...", null, delegate { SaveLogbook(true); });
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add("E&xit", null, delegate { Close(); });
            menu.Items.Add(file);

            activityList.Columns.Add(new TreeList.Column("date", "Date", 140, StringAlignment.Near));
            activityList.Columns.Add(new TreeList.Column("category", "Category", 90, StringAlignment.Near));
            activityList.Columns.Add(new TreeList.Column("time", "Time", 70, StringAlignment.Far));
            activityList.Columns.Add(new TreeList.Column("distance", "Distance", 80, StringAlignment.Far));
            activityList.Columns.Add(new TreeList.Column("speed", "Avg Speed/Pace", 110, StringAlignment.Far));
            activityList.Columns.Add(new TreeList.Column("heartRate", "Avg HR", 60, StringAlignment.Far));
            activityList.LabelProvider = new ActivityLabelProvider(application);
            activityList.MultiSelect = true;
            activityList.Dock = DockStyle.Fill;
            activityList.ThemeChanged(application.VisualTheme);
            activityList.SelectedItemsChanged += delegate { ShowDetail(); };

            detail.Multiline = true;
            detail.ReadOnly = true;
            detail.ScrollBars = ScrollBars.Vertical;
            detail.Font = new Font(FontFamily.GenericMonospace, 9);
            detail.Dock = DockStyle.Fill;

            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            Load += delegate { split.SplitterDistance = ClientSize.Width * 3 / 5; };
            Shown += delegate { application.OnMainWindowShown(); };
            split.Panel1.Controls.Add(activityList);
            split.Panel2.Controls.Add(detail);

            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.Add(status);

            Controls.Add(split);
            Controls.Add(statusStrip);
            Controls.Add(menu);
            MainMenuStrip = menu;
            JoinImporters();
            JoinDevices();
            JoinActions();
            JoinSharing();
            JoinWeather();
            JoinMap();
            JoinSettings();
            RefreshActivities();
        }

        #region Plug-in menus
        // Each kind of extension joins the window in its own file (MainForm.*.cs).
        partial void JoinImporters();
        partial void JoinDevices();
        partial void JoinActions();
        partial void JoinSharing();
        partial void JoinWeather();
        partial void JoinMap();
        partial void JoinSettings();
        #endregion

        /// <summary>
        /// The activity list, which is the selection that actions work on.
        /// </summary>
        public TreeList ActivityList
        {
            get { return activityList; }
        }

        public ToolStripStatusLabel Status
        {
            get { return status; }
        }

        /// <summary>
        /// Adds a top-level menu for a kind of extension and returns it.
        /// </summary>
        public ToolStripMenuItem AddMenu(string text)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            menu.Items.Add(item);
            return item;
        }

        public void RefreshActivities()
        {
            activityList.RowData = new List<IActivity>(application.Logbook.Activities);
            Text = "Logbook - " + (application.HostLogbook.FileName != null ? Path.GetFileName(application.HostLogbook.FileName) : "new");
            ShowDetail();
        }

        #region File commands
        private void OpenLogbook()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Logbook (*.xml)|*.xml|All files|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Program.OpenLogbook(application, pluginHost, dialog.FileName);
                    RefreshActivities();
                }
            }
        }

        private void SaveLogbook(bool askName)
        {
            if (askName || application.HostLogbook.FileName == null)
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Filter = "Logbook (*.xml)|*.xml";
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return;
                    application.HostLogbook.FileName = dialog.FileName;
                }
            }
            application.Logbook.Save();
            pluginHost.WriteOptions(PluginHost.PreferencesFileFor(application.HostLogbook.FileName));
            RefreshActivities();
            status.Text = "Saved " + application.HostLogbook.FileName;
        }
        #endregion

        #region Detail
        private void ShowDetail()
        {
            IActivity activity = activityList.SelectedItems != null && activityList.SelectedItems.Count > 0 ? activityList.SelectedItems[0] as IActivity : null;
            detail.Text = activity == null ? "" : Summary(activity, application.HostLogbook, application.SystemPreferences.DistanceUnits);
        }

        /// <summary>
        /// The summary of an activity: totals, heart rate zones, lap splits and the use of its
        /// equipment, in the given distance units.
        /// </summary>
        public static string Summary(IActivity activity, Logbook logbook, Length.Units units)
        {
            ActivityInfo info = ActivityInfoCache.Instance.GetInfo(activity);
            StringBuilder text = new StringBuilder();
            text.AppendLine(activity.Name + "  " + activity.StartTime.ToLocalTime());
            text.AppendLine("Time " + Time.ToString(info.Time) + ", moving " + Time.ToString(info.TimeMoving) + ", paused " + Time.ToString(info.TimePaused));
            text.AppendLine("Distance " + Length.ToString(Length.Convert(info.DistanceMeters, Length.Units.Meter, units), units) + " " + Length.LabelAbbr(units));
            text.AppendLine("Avg HR " + info.AverageHeartRate.ToString("0") + ", max " + info.MaximumHeartRate.ToString("0"));
            text.AppendLine();
            text.AppendLine("Heart rate zones (" + logbook.HeartRateZones.Name + ")");
            foreach (ZoneInfo zone in info.HeartRateZoneInfo(logbook.HeartRateZones).Zones)
            {
                text.AppendLine(string.Format("  {0,-12}{1,10}{2,8:0}%", zone.Name, Time.ToString(zone.TotalTime), zone.Percent * 100));
            }
            text.AppendLine();
            text.AppendLine("Laps");
            foreach (LapDetailInfo lap in info.RecordedLapDetailInfo)
            {
                text.AppendLine(string.Format("  {0,2} {1,10}{2,10} {3}{4,6:0} bpm{5}", lap.LapNumber, Time.ToString(lap.LapElapsed),
                    Length.ToString(Length.Convert(lap.LapDistanceMeters, Length.Units.Meter, units), units), Length.LabelAbbr(units),
                    lap.AverageHeartRatePerMinute, lap.Rest ? " rest" : ""));
            }
            foreach (IEquipmentItem item in logbook.Equipment)
            {
                if (!item.ActivitiesUsedWith.Contains(activity))
                    continue;
                EquipmentInfo equipment = new EquipmentInfo(item);
                text.AppendLine();
                text.AppendLine("Equipment " + ((EquipmentItem)item).Name + ": " + equipment.TotalUseText(units) + ", life remaining " + equipment.LifeRemainingText(units) + " (" + equipment.LifeRemainingStatus + ")");
            }
            return text.ToString().Replace("\n", Environment.NewLine).Replace("\r\r", "\r");
        }
        #endregion

        /// <summary>
        /// The activity list's cells, worked out by ActivityInfoCache in the preferences' units.
        /// </summary>
        private class ActivityLabelProvider : TreeList.DefaultLabelProvider
        {
            private HostApplication application;

            public ActivityLabelProvider(HostApplication application)
            {
                this.application = application;
            }

            public override string GetText(object element, TreeList.Column column)
            {
                IActivity activity = element as IActivity;
                if (activity == null)
                    return base.GetText(element, column);
                ActivityInfo info = ActivityInfoCache.Instance.GetInfo(activity);
                Length.Units units = application.SystemPreferences.DistanceUnits;
                switch (column.Id)
                {
                    case "date":
                        return activity.StartTime.ToLocalTime().ToString("g");
                    case "category":
                        return activity.Category != null ? activity.Category.Name : "";
                    case "time":
                        return Time.ToString(info.Time);
                    case "distance":
                        return Length.ToString(Length.Convert(info.DistanceMeters, Length.Units.Meter, units), units);
                    case "speed":
                        Speed.Units speedUnits = activity.Category != null ? activity.Category.SpeedUnits : Speed.Units.Speed;
                        return Speed.ToString(info.DistanceMeters, info.TimeMoving, speedUnits, new Length(1, units), "") + " " + Speed.Label(speedUnits, new Length(1, units));
                    case "heartRate":
                        return float.IsNaN(info.AverageHeartRate) ? "" : info.AverageHeartRate.ToString("0");
                }
                return "";
            }
        }
    }
}
