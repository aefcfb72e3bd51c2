/*
 * Builds a launcher window with one button per name in Names, and each click hands the button's
 * own text to Open, which switches on that text to build the matching control with sample data.
 * Controls are shown either in a separate non-modal window (ShowIn) or as a popup placed at the
 * clicked button (Popup); the wizard and the two dialogs are shown modally. A first command-line
 * argument goes through the same Open switch once the launcher appears, with no anchor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Chart;
using DravoVanSoftware.Common.Visuals.Forms;

namespace DravoVanSoftware.Examples.CommonVisuals
{
    /// <summary>
    /// Opens each public control and dialog of DravoVanSoftware.Common.Visuals with sample data: one
    /// button per control. "CommonVisuals.exe NAME" opens the window of that button at once.
    /// </summary>
    public static class Program
    {
        /// <summary>A sample row for the lists.</summary>
        public class Workout
        {
            /// <summary>
            /// Text is formatted here with the current culture, so the lists show plain strings:
            /// 8.2 becomes "8.2 km" where the decimal separator is a point, and 42.5 becomes "42.5
            /// km".
            /// </summary>
            public Workout(string name, DateTime date, double km) { Name = name; Date = date.ToShortDateString(); Distance = km.ToString("0.0") + " km"; }
            public string Name { get; private set; }
            public string Date { get; private set; }
            public string Distance { get; private set; }
        }

        /// <summary>A column the ListColumnsArranger offers.</summary>
        private class ColumnDefinition : IListColumnDefinition
        {
            private string id, group;
            public ColumnDefinition(string id, string group) { this.id = id; this.group = group; }
            public string Id { get { return id; } }
            /// <summary>
            /// Returns the id whatever column is asked for, so each column's text is its id.
            /// </summary>
            public string Text(string columnId) { return id; }
            public string GroupName { get { return group; } }
            public int Width { get { return 80; } }
            public StringAlignment Align { get { return StringAlignment.Near; } }
            public override string ToString() { return id; }
        }

        /// <summary>A wizard page holding one label; the last page may finish.</summary>
        private class Page : IWizardPage
        {
            private string title; private bool last;
            public Page(string title, bool last) { this.title = title; this.last = last; }
            /// <summary>
            /// Empty accessors drop every handler; the page's flags never change, so there is
            /// nothing to report.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public string Title { get { return title; } }
            public bool CanPrev { get { return true; } }
            /// <summary>
            /// Pages are built in pairs with CanNext and CanFinish opposite, so the first page can
            /// only go forward and the second can only finish.
            /// </summary>
            public bool CanNext { get { return !last; } }
            public bool CanFinish { get { return last; } }
            public Control CreatePageControl() { return new Label { Text = title + ": sample page text.", Dock = DockStyle.Fill }; }
            public void ShowPage(string bookmark) { }
            public bool HidePage() { return true; }
            public void ThemeChanged(ITheme visualTheme) { }
            public void UICultureChanged(CultureInfo culture) { }
        }

        private static IList<Workout> Workouts()
        {
            // Built afresh on each call, so every window gets its own list objects.
            return new List<Workout> { new Workout("Morning run", new DateTime(2024, 5, 1), 8.2),
                new Workout("Bike ride", new DateTime(2024, 5, 3), 42.5), new Workout("Swim", new DateTime(2024, 5, 4), 1.5) };
        }

        private static TreeList MakeTreeList()
        {
            TreeList tree = new TreeList();
            tree.Columns.Add(new TreeList.Column("Name", "Name", 120, StringAlignment.Near));
            tree.Columns.Add(new TreeList.Column("Date", "Date", 90, StringAlignment.Near));
            tree.Columns.Add(new TreeList.Column("Distance", "Distance", 80, StringAlignment.Far));
            IList<Workout> workouts = Workouts();
            tree.RowData = workouts;
            // Passes the very object held in RowData; Workout does not override Equals, so a new
            // Workout with equal values would be a different object.
            tree.Selected = new object[] { workouts[1] };
            return tree;
        }

        private static LineChart MakeChart()
        {
            LineChart chart = new LineChart();
            chart.XAxis.Label = "Time (s)";
            // Point keys and x values below are in seconds.
            chart.XAxis.Formatter = new Formatter.SecondsToTime();
            chart.YAxis.Label = "Heart rate (bpm)";
            ChartDataSeries series = new ChartDataSeries(chart, chart.YAxis);
            // 61 points with x from 0 to 1800 in steps of 30 and y = 120 + 30·sin(i/6), which
            // stays between 90 and 150; for example, i = 0 gives (0, 120).
            for (int i = 0; i <= 60; i++)
                series.Points.Add(i * 30, new PointF(i * 30, (float)(120 + 30 * Math.Sin(i / 6.0))));
            series.LineColor = Color.Red;
            chart.DataSeries.Add(series);
            // Runs after the series is added so the zoom can take the points into account.
            chart.AutozoomToData(true);
            return chart;
        }

        private static Control MakeThemed()
        {
            // Top-down flow stacks the six controls one above another in the order given to
            // AddRange.
            FlowLayoutPanel flow = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown };
            ActionBanner banner = new ActionBanner { Text = "Action banner", Width = 300, HasMenuButton = true };
            DravoVanSoftware.Common.Visuals.TextBox text = new DravoVanSoftware.Common.Visuals.TextBox { Text = "Themed text box", Width = 200 };
            DravoVanSoftware.Common.Visuals.Button button = new DravoVanSoftware.Common.Visuals.Button { Text = "Themed button", Width = 120 };
            DravoVanSoftware.Common.Visuals.Panel panel = new DravoVanSoftware.Common.Visuals.Panel { Size = new Size(200, 40), Border = ControlBorder.Style.SmallRoundShadow };
            DravoVanSoftware.Common.Visuals.ProgressBar progress = new DravoVanSoftware.Common.Visuals.ProgressBar { Size = new Size(200, 16), Percent = 0.6f };
            // The two frames are resource images that are shown in turn once Start is called.
            Animation animation = new Animation { Size = new Size(16, 16), Images = new Image[] { CommonResources.Images.Hourglass16, CommonResources.Images.Refresh16 } };
            animation.Start();
            flow.Controls.AddRange(new Control[] { banner, text, button, panel, progress, animation });
            return flow;
        }

        /// <summary>Shows a control in a window of its own.</summary>
        private static void ShowIn(string title, Control control, Size size)
        {
            Form form = new Form { Text = title, ClientSize = size };
            // Fill makes the control take the whole client area of the new form, so the size
            // passed in sets the visible area.
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            // Show is non-modal, so several sample windows can stay open next to the launcher.
            form.Show();
        }

        /// <summary>Opens a popup below a button of the main window, or at the top left of the screen.</summary>
        private static void Popup(PopupFormBase popup, Control anchor)
        {
            // The anchor's client rectangle is turned into screen coordinates; with no anchor, as
            // when opened from the command line, a fixed rectangle near the top left is used.
            popup.Popup(anchor != null ? anchor.RectangleToScreen(anchor.ClientRectangle) : new Rectangle(20, 20, 200, 20));
        }

        /// <summary>
        /// Each entry is both a button caption and a case label in Open, so the two must match
        /// exactly; adding a control needs both. The count also sets the launcher's height.
        /// </summary>
        private static readonly string[] Names = { "TreeList", "TreeListPopup", "ListColumnsArranger", "Calendar", "CalendarPopup",
            "LineChart", "DirectoryTree", "DirectoryTreePopup", "ColorSelector", "ColorSelectorPopup", "Themed", "MessageDialog", "Wizard", "SaveImageDialog" };

        private static void Open(string name, Control anchor)
        {
            // A name that matches no case, such as a mistyped command-line argument, opens
            // nothing.
            switch (name)
            {
                case "TreeList": ShowIn(name, MakeTreeList(), new Size(320, 120)); break;
                case "TreeListPopup":
                    TreeListPopup treePopup = new TreeListPopup();
                    treePopup.Tree.Columns.Add(new TreeList.Column("Name", "Name", 150, StringAlignment.Near));
                    // Only the Name column is added, so the popup shows just the workout names.
                    treePopup.Tree.RowData = Workouts();
                    Popup(treePopup, anchor); break;
                case "ListColumnsArranger":
                    ListColumnsArranger arranger = new ListColumnsArranger();
                    arranger.AvailableColumns = new List<IListColumnDefinition> { new ColumnDefinition("Name", "General"), new ColumnDefinition("Date", "General"),
                        new ColumnDefinition("Distance", "Distance"), new ColumnDefinition("Avg HR", "Heart rate"), new ColumnDefinition("Max HR", "Heart rate") };
                    arranger.SelectedColumns = new List<string> { "Name", "Distance" };
                    ShowIn(name, arranger, new Size(480, 300)); break;
                case "Calendar":
                    DravoVanSoftware.Common.Visuals.Calendar calendar = new DravoVanSoftware.Common.Visuals.Calendar();
                    calendar.SetSelected(new DateTime(2024, 5, 3));
                    calendar.AddMarkedDate(new DateTime(2024, 5, 1));
                    // The handler makes a clicked day the selected one.
                    calendar.DayClick += delegate(object sender, DravoVanSoftware.Common.Visuals.Calendar.DayClickEventArgs e) { calendar.SetSelected(e.DateClicked); };
                    ShowIn(name, calendar, new Size(420, 200)); break;
                case "CalendarPopup": Popup(new CalendarPopup(), anchor); break;
                case "LineChart": ShowIn(name, MakeChart(), new Size(500, 300)); break;
                case "DirectoryTree": ShowIn(name, new DirectoryTree { SelectedPath = Path.GetTempPath() }, new Size(300, 300)); break;
                case "DirectoryTreePopup": Popup(new DirectoryTreePopup(), anchor); break;
                case "ColorSelector": ShowIn(name, new ColorSelector { Selected = Color.SteelBlue, ButtonImage = CommonResources.Images.Edit16, Dock = DockStyle.Top }, new Size(200, 40)); break;
                case "ColorSelectorPopup": Popup(new ColorSelectorPopup { Selected = Color.Red }, anchor); break;
                // The window title lists the controls, but the switch key is still "Themed".
                case "Themed": ShowIn("TextBox, Button, Panel, ProgressBar, Animation, ActionBanner", MakeThemed(), new Size(320, 260)); break;
                case "MessageDialog": MessageDialog.Show("The workout was saved.", "MessageDialog", MessageBoxButtons.OKCancel, MessageBoxIcon.Information); break;
                case "Wizard":
                    Wizard wizard = new Wizard { Text = "Wizard" };
                    wizard.Pages = new List<IWizardPage> { new Page("First page", false), new Page("Second page", true) };
                    // ShowDialog blocks until the wizard is closed.
                    wizard.ShowDialog(); break;
                case "SaveImageDialog":
                    SaveImageDialog save = new SaveImageDialog();
                    save.FileName = Path.Combine(Path.GetTempPath(), "chart.png");
                    save.ShowDialog(); break;
            }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // With 14 names the client height is 30 × 14 + 10 = 430.
            Form main = new Form { Text = "CommonVisuals example", ClientSize = new Size(200, 30 * Names.Length + 10) };
            for (int i = 0; i < Names.Length; i++)
            {
                // Buttons are 30 pixels apart and 26 high; the last one (i = 13) starts at 395 and
                // ends at 421, inside the 430-pixel height.
                System.Windows.Forms.Button button = new System.Windows.Forms.Button { Text = Names[i], Bounds = new Rectangle(10, 5 + 30 * i, 180, 26) };
                // The sender is both the name source (its Text) and the popup anchor.
                button.Click += delegate(object sender, EventArgs e) { Open(((Control)sender).Text, (Control)sender); };
                main.Controls.Add(button);
            }
            if (args.Length > 0)
                main.Shown += delegate { Open(args[0], null); };
            Application.Run(main);
        }
    }
}
