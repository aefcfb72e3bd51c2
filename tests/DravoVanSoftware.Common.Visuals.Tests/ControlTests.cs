/*
 * Exercises the Visuals controls through their public members and through a few protected hooks
 * reached by small subclasses. The tests cover tree-list selection events, calendar keyboard
 * moves, chart zoom and axis labels, the Mercator projection, the directory tree, the color
 * selector, the message dialog, wizard paging and the save-image dialog. Tests in this assembly
 * run one at a time. The message-dialog test answers its blocking dialog from a timer that
 * searches all open forms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.GPS;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Chart;
using DravoVanSoftware.Common.Visuals.Forms;
using DravoVanSoftware.Common.Visuals.Mapping;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DravoVanSoftware.Common.Visuals.Tests
{
    public class ControlTests
    {
        private class KeyCalendar : Calendar
        {
            /// <summary>
            /// Exposes the protected OnKeyDown so a test can press keys without a focused window.
            /// </summary>
            public void Press(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
        }

        private class OkDialog : SaveImageDialog
        {
            /// <summary>
            /// Exposes ProcessOkButton so the OK path runs without showing the dialog.
            /// </summary>
            public bool Ok() { return ProcessOkButton(); }
        }

        /// <summary>
        /// A wizard page whose CanNext and HidePage answers come from the public fields. Set also
        /// raises PropertyChanged for CanNext, which is how the wizard sees the change.
        /// </summary>
        private class Page : IWizardPage
        {
            public bool Next = true, Hide = true;
            public event PropertyChangedEventHandler PropertyChanged;
            public string Title { get { return "Page"; } }
            public bool CanPrev { get { return true; } }
            public bool CanNext { get { return Next; } }
            public bool CanFinish { get { return false; } }
            public Control CreatePageControl() { return new Label(); }
            public void ShowPage(string bookmark) { }
            public bool HidePage() { return Hide; }
            public void ThemeChanged(ITheme visualTheme) { }
            public void UICultureChanged(CultureInfo culture) { }
            public void Set(bool next) { Next = next; PropertyChanged(this, new PropertyChangedEventArgs("CanNext")); }
        }

        /// <summary>
        /// Searches the control tree depth first: each child is tested before its own children, the
        /// first match in that order is returned, and null is returned if nothing matches.
        /// </summary>
        private static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c as T;
                if (found != null && match(found)) return found;
                found = Find(c, match);
                if (found != null) return found;
            }
            return null;
        }

        [Fact]
        public void TreeListSelectionRaisesSelectedItemsChangedOnlyOnChange()
        {
            TreeList tree = new TreeList();
            tree.Columns.Add(new TreeList.Column("Major", "Major", 50, StringAlignment.Near));
            Version a = new Version(1, 0), b = new Version(2, 5), c = new Version(3, 1);
            tree.RowData = new[] { a, b, c };
            ISelectionProvider provider = tree;
            int changes = 0;
            provider.SelectedItemsChanged += delegate { changes++; };
            // Selecting two rows raises exactly one change event.
            provider.SelectedItems = new object[] { b, c };
            Assert.Equal(1, changes);
            Assert.Equal(2, provider.SelectedItems.Count);
            // The same rows in a different order raise no event, so order alone does not count as
            // a change.
            tree.Selected = new object[] { c, b };
            Assert.Equal(1, changes);
            tree.SelectNone();
            // Clearing a non-empty selection raises the event once more.
            Assert.Equal(2, changes);
            Assert.Empty(tree.Selected);
            // For version 2.5 the default label under the column named Major is expected to be
            // "2".
            Assert.Equal("2", new TreeList.DefaultLabelProvider().GetText(b, tree.Columns[0]));
        }

        [Fact]
        public void CalendarKeysMoveThePickedDate()
        {
            KeyCalendar calendar = new KeyCalendar();
            List<DateTime> clicked = new List<DateTime>();
            calendar.DayClick += delegate(object sender, Calendar.DayClickEventArgs e) { clicked.Add(e.DateClicked); };
            // With nothing selected yet, a key moves from the first day of the month shown.
            calendar.Press(Keys.Up);
            // Even with nothing selected, one key press raises exactly one DayClick.
            Assert.Single(clicked);
            clicked.Clear();
            // Starting on a month's last day: Right steps over the month end, Down moves one week,
            // and PageDown moves one month. The letter key moves nothing, which gives three
            // clicks.
            calendar.SetSelected(new DateTime(2024, 1, 31));
            calendar.Press(Keys.Right);
            calendar.Press(Keys.Down);
            calendar.Press(Keys.PageDown);
            calendar.Press(Keys.A);
            Assert.Equal(new[] { new DateTime(2024, 2, 1), new DateTime(2024, 2, 8), new DateTime(2024, 3, 8) }, clicked);
            // EndSelection follows the last date moved to.
            Assert.Equal(new DateTime(2024, 3, 8), calendar.EndSelection);
        }

        [Fact]
        public void ChartZoomsToDataAndFormatsLabels()
        {
            LineChart chart = new LineChart();
            chart.Size = new Size(400, 300);
            ChartDataSeries series = new ChartDataSeries(chart, chart.YAxis);
            series.Points.Add(0, new PointF(0, 100));
            series.Points.Add(1800, new PointF(1800, 160));
            chart.DataSeries.Add(series);
            using (Bitmap bitmap = new Bitmap(400, 300))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // Both axes are laid out with a Graphics from an off-screen bitmap before the
                // zoom, so the chart is never shown.
                chart.XAxis.Layout(g);
                chart.YAxis.Layout(g);
                chart.AutozoomToData(true);
                Assert.True(chart.XAxis.OriginValue <= 0);
                // The Y origin is at or below the lowest value, 100, but above 50, so the zoom
                // does not drop to zero.
                Assert.True(chart.YAxis.OriginValue <= 100 && chart.YAxis.OriginValue > 50);
                Assert.True(chart.XAxis.ValueToPixel(1800) > chart.XAxis.ValueToPixel(0));
                IAxisFormatter time = new Formatter.SecondsToTime();
                // With these arguments the time formatter picks ticks 600 s, or 10 minutes, apart.
                Assert.Equal(600, time.TickValueSpacing(50, 50 / 400.0));
                Assert.Equal("1:30", time.TickLabel(90, g));
                // 90 s is shown as m:ss and 3600 s as h:mm:ss.
                Assert.Equal("1:00:00", time.TickLabel(3600, g));
                IAxisFormatter general = new Formatter.General();
                Assert.Equal(0.25, general.TickValueSpacing(50, 200));
                // The expected text is built with the current culture's N2, so the check holds
                // under any culture.
                Assert.Equal((1.5).ToString("N2"), general.TickLabel(1.5, g));
                Assert.Equal("50 %", new Formatter.Percent().TickLabel(50, g));
            }
        }

        [Fact]
        public void MercatorProjectionRoundTrips()
        {
            GPSLocation origin = new GPSLocation(47.6f, -122.3f);
            GPSLocation point = new GPSLocation(47.61f, -122.28f);
            Point pixel = MercatorMapProjection.GPSToPixel(256, origin, 15, point);
            // The point lies north-east of the origin. X grows to the east and Y grows downward,
            // so a point to the north has a negative Y.
            Assert.True(pixel.X > 0 && pixel.Y < 0);
            IGPSLocation back = MercatorMapProjection.PixelToGPS(256, origin, 15, pixel);
            Assert.Equal(point.LatitudeDegrees, back.LatitudeDegrees, 3);
            Assert.Equal(point.LongitudeDegrees, back.LongitudeDegrees, 3);
            // The origin itself maps to pixel (0, 0).
            Assert.Equal(Point.Empty, MercatorMapProjection.GPSToPixel(256, origin, 15, origin));
            // Across the antimeridian the nearer copy of the world is taken.
            Point east = MercatorMapProjection.GPSToPixel(256, new GPSLocation(0, 179.9f), 2, new GPSLocation(0, -179.9f));
            // From 179.9° to -179.9° is 0.2° east across the line, only a few pixels at zoom 2
            // instead of nearly a world's width to the west.
            Assert.InRange(east.X, 0, 5);
        }

        [Fact]
        public void DirectoryTreeSelectsAPath()
        {
            // A fresh folder name on each run avoids clashes, and the finally block deletes the
            // folder with its contents.
            string dir = Path.Combine(Path.GetTempPath(), "dvtree" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            try
            {
                DirectoryTree tree = new DirectoryTree();
                string sub = Path.Combine(dir, "sub");
                tree.SelectedPath = sub;
                // A trailing separator on the selected path is trimmed before comparing.
                Assert.Equal(sub, tree.SelectedPath.TrimEnd(Path.DirectorySeparatorChar));
                // A missing folder falls back to its nearest existing ancestor.
                tree.SelectedPath = Path.Combine(sub, "missing");
                Assert.Equal(sub, tree.SelectedPath.TrimEnd(Path.DirectorySeparatorChar));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ColorSelectorPopupPicksAColor()
        {
            ColorSelectorPopup popup = new ColorSelectorPopup();
            // The first TreeList found inside the popup holds its color rows.
            TreeList tree = Find<TreeList>(popup, t => true);
            Color picked = Color.Empty;
            popup.ItemSelected += delegate(object sender, ColorSelectorPopup.ItemSelectedEventArgs e) { picked = e.Item; };
            object red = null;
            foreach (object row in (IList)tree.RowData)
                if (row.ToString() == "Red") red = row;
            tree.Selected = new object[] { red };
            // Selecting the row in the tree raises ItemSelected with its color.
            Assert.Equal(Color.Red, picked);
            Assert.Equal(Color.Red, popup.Selected);
            ColorSelector selector = new ColorSelector();
            int changes = 0;
            selector.SelectedChanged += delegate { changes++; };
            selector.Selected = picked;
            Assert.Equal(Color.Red, selector.Selected);
            // Setting Selected raises SelectedChanged exactly once.
            Assert.Equal(1, changes);
        }

        [Fact]
        public void MessageDialogReturnsTheButtonPressed()
        {
            // MessageDialog.Show blocks while the dialog runs. The timer ticks on the dialog's
            // message loop, finds the open MessageDialog, records which buttons are visible and
            // clicks No, which makes Show return No.
            Timer timer = new Timer { Interval = 200 };
            List<string> shown = new List<string>();
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (!(form is MessageDialog)) continue;
                    // Stopping the timer first makes it act on the dialog only once.
                    timer.Stop();
                    foreach (string text in new[] { "Yes", "No", "OK", "Cancel" })
                        if (Find<DravoVanSoftware.Common.Visuals.Button>(form, x => x.Text == text && x.Visible) != null) shown.Add(text);
                    Find<DravoVanSoftware.Common.Visuals.Button>(form, x => x.Text == "No").PerformClick();
                    return;
                }
            };
            timer.Start();
            Assert.Equal(DialogResult.No, MessageDialog.Show("Replace?", "Test", MessageBoxButtons.YesNo, MessageBoxIcon.Question));
            Assert.Equal(new[] { "Yes", "No" }, shown);
        }

        [Fact]
        public void WizardFollowsItsPages()
        {
            Page first = new Page(), second = new Page();
            using (Wizard wizard = new Wizard())
            {
                wizard.Show();
                wizard.Pages = new List<IWizardPage> { first, second };
                Assert.Same(first, wizard.ActivePage);
                DravoVanSoftware.Common.Visuals.Button next = Find<DravoVanSoftware.Common.Visuals.Button>(wizard, b => b.Text == CommonResources.Text.ActionNext);
                // Once the page reports that it cannot go on, Next is disabled and GoNext leaves
                // the page unchanged.
                first.Set(false);
                Assert.False(next.Enabled);
                wizard.GoNext();
                Assert.Same(first, wizard.ActivePage);
                first.Set(true);
                Assert.True(next.Enabled);
                // A page that refuses to hide keeps the wizard on it even when Next is allowed.
                first.Hide = false;
                wizard.GoNext();
                Assert.Same(first, wizard.ActivePage);
                first.Hide = true;
                wizard.GoNext();
                Assert.Same(second, wizard.ActivePage);
                // On the last page Next is disabled, even though that page's CanNext is true.
                Assert.False(next.Enabled);
                wizard.GoPrev();
                Assert.Same(first, wizard.ActivePage);
            }
        }

        [Fact]
        public void SaveImageDialogGivesFormatAndSize()
        {
            using (OkDialog dialog = new OkDialog())
            {
                dialog.FileName = Path.Combine(Path.GetTempPath(), "dvchart" + Guid.NewGuid().ToString("N") + ".png");
                string stem = Path.GetFileNameWithoutExtension(dialog.FileName);
                // With JPEG chosen, OK replaces the .png extension with .jpg.
                dialog.ImageFormat = ImageFormat.Jpeg;
                dialog.ImageSize = SaveImageDialog.ImageSizeType.Large;
                Assert.True(dialog.Ok());
                Assert.Equal(stem + ".jpg", Path.GetFileName(dialog.FileName));
                // The Large size is 1400 × 840, and the custom size is expected to be 1200 × 720.
                Assert.Equal(new Size(1400, 840), dialog.ImageSizes[dialog.ImageSize]);
                Assert.Equal(new Size(1200, 720), dialog.CustomImageSize);
                // The dialog also serves as an IJobMonitor, and reporting progress does not set
                // Cancelled.
                IJobMonitor monitor = dialog;
                monitor.PercentComplete = 0.5f;
                Assert.False(monitor.Cancelled);
            }
        }
    }
}
