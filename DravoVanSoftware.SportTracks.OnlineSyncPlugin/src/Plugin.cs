/*
 * Keeps the plugin's record of whether sync access is allowed and whether to offer cloud sync, and
 * shows that offer once the main window is up. ReadOptions loads the two flags from the plugin's
 * XML node, and WriteOptions saves them back. If access is not yet known to be allowed,
 * ReadOptions starts a background remote check. That check and the main-window-shown handler share
 * the flags under a lock. Whichever runs with the offer pending and the window shown posts
 * ShowCloudSyncOffer to the UI thread. ShowCloudSyncOffer chains the offer dialog and the connect
 * dialog into a login.
 */
using System;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals.Fitness;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin;
using DravoVanSoftware.SportTracks.OnlineSyncPlugin.Sync;
using System.Xml;
using System.Threading;
using System.Diagnostics;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
    class Plugin : IPlugin
    {
        /// <summary>
        /// Plugin instance
        /// </summary>
        private static Plugin instance;

        /// <summary>
        /// Plugin application
        /// </summary>
        private IApplication application;

        /// <summary>
        /// Flag indicating whether the license has sync access
        /// </summary>
        bool allowSync = false;

        /// <summary>
        /// Flag indicating we should show the cloud sync offer to the user
        /// </summary>
        bool showOffer = false;
        
        /// <summary>
        /// Flag incating whether the main window has been shown
        /// </summary>
        bool mainWindowShow = false;

        /// <summary>
        /// Construct the plugin
        /// </summary>
        public Plugin()
        {
            // Each construction overwrites the static field. ShowCloudSyncOffer reaches the
            // logbook through Instance, so it relies on this assignment.
            instance = this;
        }
        /// <summary>
        /// Plugin instance
        /// </summary>
        public static Plugin Instance
        {
            get { return instance; }
        }

        #region IPlugin Members

        /// <summary>
        /// Globally unique plugin id
        /// </summary>
        public Guid Id
        {
            // A new Guid is parsed on every read, but the text is fixed, so the value never
            // changes between reads.
            get { return new Guid("fe7e1057-325b-40ab-be5f-9303b8d07093"); }
        }

        /// <summary>
        /// Plugin accessor for the application
        /// </summary>
        public IApplication Application
        {
            get { return application; }
            set
            {
                // Unhooking the old application first stops OnMainWindowShown from being attached
                // twice, or from still firing for an application that has been replaced.
                if (application != null)
                    application.MainWindowShown -= new EventHandler(OnMainWindowShown);
                application = value;
                // The synchronizer is handed the same application, so both objects always follow
                // the same host.
                Synchronizer.Instance.Application = value;
                if (application != null)
                    application.MainWindowShown += new EventHandler(OnMainWindowShown);
            }
        }

        /// <summary>
        /// Plugin name retrieval
        /// </summary>
        public string Name
        {
            get { return "SportTracks Online Sync Plugin"; }
        }

        /// <summary>
        /// Plugin version retrieval
        /// </summary>
        public string Version
        {
            get { return GetType().Assembly.GetName().Version.ToString(3); }
        }

        /// <summary>
        /// Flag indicating whether we know this license supports sync access
        /// </summary>
        public bool AllowSync
        {
            get { return this.allowSync; }
        }
        #endregion

        public void ReadOptions(XmlDocument xmlDoc, XmlNamespaceManager nsmgr, XmlElement pluginNode)
        {
            try
            {
                // GetAttribute returns an empty string for a missing attribute, so an absent value
                // leaves the field unchanged.
                string strTemp = pluginNode.GetAttribute("allow");
                if (strTemp.Length > 0)
                    allowSync = XmlConvert.ToBoolean(strTemp);

                strTemp = pluginNode.GetAttribute("check");
                strTemp = pluginNode.GetAttribute("show");
                if (strTemp.Length > 0)
                    showOffer = XmlConvert.ToBoolean(strTemp);

                // The remote check runs only while sync is not known to be allowed and the
                // application is licensed. Once "allow" has been saved as true, later loads skip
                // the check.
                if (!allowSync && application.IsLicensed)
                {
                    // Launch the worker thread to verify sync access
                    ThreadPool.QueueUserWorkItem(DoCheckAllowAccess);
                }
            }
            catch
            {
                // Ignore
            }
        }

        public void WriteOptions(XmlDocument xmlDoc, XmlElement pluginNode)
        {
            // Only true values are written. ReadOptions treats a missing attribute as leaving the
            // default false, so the two methods match.
            if (allowSync)
            {
                pluginNode.SetAttribute("allow", XmlConvert.ToString(true));
            }
            if (showOffer)
            {
                pluginNode.SetAttribute("show", XmlConvert.ToString(showOffer));
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. The remote call happens outside the lock, so
        /// OnMainWindowShown on the UI thread is not held up by network time.
        /// </summary>
        void DoCheckAllowAccess(object state)
        {
            try
            {
                string licenseId = application.LicenseId;
                if (licenseId != null)
                {
                    bool canSync = RemoteService.CanSync(licenseId);
                    // The lock pairs with OnMainWindowShown. Whichever of the two runs later sees
                    // both the offer flag and the shown flag, and queues the dialog.
                    lock (this)
                    {
                        allowSync = canSync;
                        if (canSync)
                            showOffer = true;
                        if (showOffer && mainWindowShow)
                        {
                            showOffer = false;
                            // BeginInvoke moves the dialog onto the main window's UI thread.
                            // Clearing showOffer first stops the other handler from queuing it
                            // again.
                            application.MainWindow.BeginInvoke((MethodInvoker)delegate()
                            {
                                ShowCloudSyncOffer();
                            });
                        }
                    }
                }
            }
            catch { }
        }
        
        void OnMainWindowShown(object sender, EventArgs e)
        {
            lock (this)
            {
                mainWindowShow = true;
                // Before posting, checks that the window is not disposed or being disposed, since
                // BeginInvoke needs a live window handle.
                if (showOffer && !application.MainWindow.IsDisposed && !application.MainWindow.Disposing)
                {
                    showOffer = false;
                    application.MainWindow.BeginInvoke((MethodInvoker)delegate()
                    {
                        ShowCloudSyncOffer();
                    });
                }
            }
        }
        
        /// <summary>
        /// Runs on the UI thread. The connect dialog opens only after the offer dialog returns OK.
        /// FinishLogin runs only when the connect dialog also returns OK with non-null LoginInfo.
        /// Any other result simply ends the flow.
        /// </summary>
        private void ShowCloudSyncOffer()
        {
            try
            {
                ITheme theme = application.VisualTheme;
                AvailableNowDialog cloudSyncDialog = new AvailableNowDialog();
        
                cloudSyncDialog.ThemeChanged(theme);
                if (cloudSyncDialog.ShowDialog() == DialogResult.OK)
                {
                    ConnectDialog connectDialog = new ConnectDialog();
                    connectDialog.ThemeChanged(theme);
                    if (connectDialog.ShowDialog() == DialogResult.OK)
                    {
                        if (connectDialog.LoginInfo != null)
                        {
                            // Successfully logged in
                            LoginCompleteHandler.FinishLogin(Plugin.Instance.Application.Logbook, connectDialog.LoginInfo);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from either dialog or from the login step are written to the trace
                // and shown to the user, instead of escaping to the message loop.
                Trace.WriteLine(e.ToString());
                MessageDialog.Show(e.ToString());
            }
        }
    }
}
