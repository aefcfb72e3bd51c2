// Stand-in for the application that loads the plug-ins: the Sharing services menu.
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Host
{
    public partial class MainForm
    {
        /// <summary>
        /// One submenu per sharing service: the account it is signed in with, its settings dialog,
        /// and whether sharing to it is enabled.
        /// </summary>
        partial void JoinSharing()
        {
            ToolStripMenuItem sharing = AddMenu("S&haring services");
            foreach (IExtendSharingServiceConnectors extension in pluginHost.Extensions<IExtendSharingServiceConnectors>())
            {
                foreach (ISharingServiceConnector connector in extension.SharingServiceConnectors)
                {
                    ISharingServiceConnector service = connector;
                    ToolStripMenuItem item = new ToolStripMenuItem(service.Name);
                    ToolStripMenuItem account = new ToolStripMenuItem();
                    account.Enabled = false;
                    ToolStripMenuItem enabled = new ToolStripMenuItem("Enabled");
                    enabled.CheckOnClick = true;
                    enabled.CheckedChanged += delegate { service.SetEnabled(application.Logbook, enabled.Checked); };
                    item.DropDownItems.Add(account);
                    item.DropDownItems.Add("Settings...", null, delegate { service.OpenSettingsDialog(application.Logbook); });
                    item.DropDownItems.Add(enabled);
                    item.DropDownOpening += delegate
                    {
                        string username, profilename, profileurl;
                        service.GetUserInfo(application.Logbook, out username, out profilename, out profileurl);
                        account.Text = string.IsNullOrEmpty(username) ? "Not signed in" : "Signed in as " + username + " (" + profilename + ")";
                    };
                    sharing.DropDownItems.Add(item);
                }
            }
            if (sharing.DropDownItems.Count == 0)
            {
                sharing.DropDownItems.Add("(none)").Enabled = false;
            }
        }
    }
}
