using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.SportTracks.Host;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;
using DravoVanSoftware.Stubs.Servers;
using Servers = DravoVanSoftware.Stubs.Servers.Program;
using Xunit;

// The Synchronizer is one per process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Tests
{
    /// <summary>
    /// The sync service stand-in on a free port, and the plug-in loaded the way the host loads it
    /// (unlicensed). Each test starts behind the licence check: it hands the Synchronizer a logbook
    /// itself, with a window of its own for the plug-in to post to.
    /// </summary>
    public class SyncService : IDisposable
    {
        public const string Email = "runner@example.com";
        public const string Password = "pw";
        public static readonly SyncHandler Handler = new SyncHandler();
        public static readonly HostApplication Application = new HostApplication();

        static SyncService()
        {
            Handler.AddAccount(Email, Password, "Robin Runner");
            RemoteService.baseUrl = Servers.BaseAddress(Servers.Serve(0, new IHandler[] { Handler })) + "sync/";
            ActivityInfoCache.Instance.Options = new ActivityInfoOptions();
            new PluginHost().LoadAssembly(typeof(Plugin).Assembly, Application);
        }

        private Form window = new Form();
        private System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Notices the plug-in put up (SubscriptionExpiredDialog), closed again by the test.
        /// </summary>
        public readonly List<Form> Notices = new List<Form>();

        public SyncService()
        {
            IntPtr handle = window.Handle;
            Application.MainWindow = window;
            RemoteService.FetchSize = 25;
            closer.Interval = 100;
            closer.Tick += delegate
            {
                foreach (Form form in new List<Form>(System.Windows.Forms.Application.OpenForms.Cast<Form>()))
                {
                    if (form is SubscriptionExpiredDialog)
                    {
                        Notices.Add(form);
                        form.Close();
                    }
                }
            };
            closer.Start();
        }

        public void Dispose()
        {
            closer.Dispose();
            Synchronizer.Instance.Logbook = null;
            window.Dispose();
        }

        /// <summary>
        /// A logbook with the synced root category ("My Activities") and Running and Cycling under it.
        /// </summary>
        public static Logbook NewLogbook()
        {
            Logbook logbook = new Logbook();
            logbook.FileName = Path.Combine(Path.GetTempPath(), "sync-" + Guid.NewGuid().ToString("N") + ".xml");
            ActivityCategory root = new ActivityCategory("My Activities");
            root.ReferenceId = CategoryPrefiller.MyCategories_ID;
            root.AddSubCategory(new ActivityCategory("Running"));
            root.AddSubCategory(new ActivityCategory("Cycling"));
            logbook.ActivityCategories.Add(root);
            // As registration fills them in from the category names.
            foreach (IActivityCategory category in root.SubCategories)
            {
                ActivityCategorySyncInfo info = new ActivityCategorySyncInfo(category);
                info.Sport = category.Name;
                info.Save();
            }
            return logbook;
        }

        public static IActivityCategory Category(ILogbook logbook, int index)
        {
            return logbook.ActivityCategories[0].SubCategories[index];
        }

        public static Activity AddActivity(Logbook logbook, DateTime start, string name, float meters, int seconds)
        {
            Activity activity = (Activity)logbook.Activities.Add(start);
            activity.Name = name;
            activity.Category = Category(logbook, 0);
            activity.UseEnteredData = true;
            activity.TotalDistanceMetersEntered = meters;
            activity.TotalTimeEntered = TimeSpan.FromSeconds(seconds);
            activity.TotalCalories = 500;
            return activity;
        }

        /// <summary>
        /// Opens the logbook in the Synchronizer and signs it in on the stand-in.
        /// </summary>
        public static void SignIn(ILogbook logbook)
        {
            Synchronizer.Instance.Logbook = logbook;
            Synchronizer.Instance.Login(Synchronizer.Signin(Email, Password));
        }

        /// <summary>
        /// Lets the worker finish while this thread handles what the plug-in posts to the window.
        /// </summary>
        public static void WaitIdle()
        {
            DateTime until = DateTime.Now.AddSeconds(30);
            while (Synchronizer.Instance.IsWorking && DateTime.Now < until)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
            for (int i = 0; i < 5; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.False(Synchronizer.Instance.IsWorking);
        }

        /// <summary>
        /// Saves the logbook, which pushes it.
        /// </summary>
        public static void Push(Logbook logbook)
        {
            logbook.Save();
            WaitIdle();
        }

        public static void Pull()
        {
            Synchronizer.Instance.QueueSyncPull();
            WaitIdle();
        }
    }
}
