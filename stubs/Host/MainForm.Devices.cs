// Stand-in for the application that loads the plug-ins: the Devices menu, importing from the plug-ins' fitness devices.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Host
{
    public partial class MainForm
    {
        private IDictionary<Guid, string> deviceConfigurations = new Dictionary<Guid, string>();

        /// <summary>
        /// The Devices menu lists the plug-ins' fitness devices, each with Import and Configure.
        /// </summary>
        partial void JoinDevices()
        {
            ToolStripMenuItem menuItem = AddMenu("&Devices");
            menuItem.DropDownItems.Add("(none)").Enabled = false;
            menuItem.DropDownOpening += delegate
            {
                menuItem.DropDownItems.Clear();
                foreach (IExtendFitnessDevices extension in pluginHost.Extensions<IExtendFitnessDevices>())
                {
                    foreach (IFitnessDevice device in extension.FitnessDevices)
                    {
                        IFitnessDevice chosen = device;
                        ToolStripMenuItem item = new ToolStripMenuItem(device.ConfiguredDescription(DeviceConfiguration(device)), device.Image);
                        item.DropDownItems.Add("&Import", null, delegate { ImportFromDevice(chosen, ShowDeviceImportResult); });
                        item.DropDownItems.Add("&Configure...", null, delegate { ConfigureDevice(chosen); });
                        menuItem.DropDownItems.Add(item);
                    }
                }
                if (menuItem.DropDownItems.Count == 0)
                {
                    menuItem.DropDownItems.Add("(none)").Enabled = false;
                }
            };
        }

        /// <summary>
        /// The device's configuration as last saved by its Configure; null until then.
        /// </summary>
        public string DeviceConfiguration(IFitnessDevice device)
        {
            string configuration;
            deviceConfigurations.TryGetValue(device.Id, out configuration);
            return configuration;
        }

        public void ConfigureDevice(IFitnessDevice device)
        {
            string configuration = device.Configure(DeviceConfiguration(device));
            if (configuration != null)
            {
                deviceConfigurations[device.Id] = configuration;
            }
        }

        private void ShowDeviceImportResult(DeviceImport import)
        {
            if (import.Error != null)
            {
                MessageBox.Show(this, import.Error, "Import from " + import.Device.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (import.Added.Count == 0)
            {
                MessageBox.Show(this, "No new activities were found on the device.", "Import from " + import.Device.Name);
            }
        }

        /// <summary>
        /// Starts importing from the device; finished is called on this window's thread when the
        /// import has ended, after its activities have been added to the logbook.
        /// </summary>
        public DeviceImport ImportFromDevice(IFitnessDevice device, Action<DeviceImport> finished)
        {
            DeviceImport import = new DeviceImport(this, device, finished);
            import.Start(DeviceConfiguration(device));
            return import;
        }

        /// <summary>
        /// One import from a device. A device's importer signals through PercentComplete: -1 asks
        /// for a second Import call on the same importer, -2 means done and -3 failed, each set
        /// after 0 or 1 so that the value changes. The second call returns at once; the outcome
        /// comes later, possibly from a worker thread.
        /// </summary>
        public class DeviceImport : IJobMonitor
        {
            private MainForm form;
            private IFitnessDevice device;
            private IDataImporter importer;
            private string configuration;
            private Action<DeviceImport> finished;
            private ImportResults results;
            private IList<IActivity> added = new List<IActivity>();
            private string statusText;
            private string errorText;
            private float percentComplete;
            private bool cancelled;
            private bool isFinished;
            private SynchronizationContext windowContext;
            private Thread windowThread;

            public DeviceImport(MainForm form, IFitnessDevice device, Action<DeviceImport> finished)
            {
                this.form = form;
                this.device = device;
                this.importer = device as IDataImporter;
                this.finished = finished;
                results = new ImportResults(form.application.Logbook);
                windowContext = SynchronizationContext.Current != null ? SynchronizationContext.Current : new SynchronizationContext();
                windowThread = Thread.CurrentThread;
            }

            public IFitnessDevice Device
            {
                get { return device; }
            }

            public bool Finished
            {
                get { return isFinished; }
            }

            /// <summary>
            /// Why the import failed; null when it did not.
            /// </summary>
            public string Error
            {
                get { return isFinished && (errorText != null || failed) ? (errorText != null ? errorText : statusText) : null; }
            }

            public IList<IActivity> Added
            {
                get { return added; }
            }

            private bool failed;

            public void Start(string configurationInfo)
            {
                configuration = configurationInfo;
                if (importer == null)
                {
                    errorText = device.Name + " cannot import.";
                    Finish(false);
                    return;
                }
                Call();
            }

            private void Call()
            {
                bool started;
                try
                {
                    started = importer.Import(configuration, this, results);
                }
                catch (Exception e)
                {
                    errorText = e.Message;
                    started = false;
                }
                if (!started && !isFinished)
                {
                    Finish(false);
                }
            }

            private void Finish(bool succeeded)
            {
                if (isFinished)
                    return;
                isFinished = true;
                failed = !succeeded;
                if (succeeded)
                {
                    results.AddTo(form.application.Logbook);
                    added = results.Added;
                    form.RefreshActivities();
                }
                form.Status.Text = Error != null ? device.Name + ": " + Error :
                    "Imported " + added.Count + " activities from " + device.Name;
                if (finished != null)
                    finished(this);
            }

            /// <summary>
            /// Runs on the window's thread (the one that started the import), at once when already there.
            /// </summary>
            private void OnWindowThread(MethodInvoker call)
            {
                if (Thread.CurrentThread != windowThread)
                    windowContext.Post(delegate { call(); }, null);
                else
                    call();
            }

            #region IJobMonitor Members

            public bool Cancelled
            {
                get { return cancelled; }
                set { cancelled = value; }
            }

            public string StatusText
            {
                set
                {
                    statusText = value;
                    OnWindowThread(delegate { if (!isFinished) form.Status.Text = device.Name + ": " + value; });
                }
            }

            public string ErrorText
            {
                set { errorText = value; }
            }

            public float PercentComplete
            {
                set
                {
                    float previous = percentComplete;
                    percentComplete = value;
                    if (value == -1 && previous == 0)
                        windowContext.Post(delegate { Call(); }, null);
                    else if (value == -2 && previous == 1)
                        OnWindowThread(delegate { Finish(true); });
                    else if (value == -3 && previous == 1)
                        OnWindowThread(delegate { Finish(false); });
                }
            }

            #endregion
        }
    }
}
