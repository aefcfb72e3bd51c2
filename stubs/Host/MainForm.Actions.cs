// Stand-in for the application that loads the plug-ins: the plug-ins' actions on the Edit, Export and Analyze menus.
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Host
{
    public partial class MainForm
    {
        /// <summary>
        /// Each location's menu lists, when opened, the actions that the plug-ins give for the
        /// activity list's selection.
        /// </summary>
        partial void JoinActions()
        {
            AddActionMenu("&Edit", ExtendViewActions.Location.EditMenu);
            AddActionMenu("E&xport", ExtendViewActions.Location.ExportMenu);
            AddActionMenu("&Analyze", ExtendViewActions.Location.AnalyzeMenu);
        }

        private void AddActionMenu(string text, ExtendViewActions.Location location)
        {
            ToolStripMenuItem menuItem = AddMenu(text);
            menuItem.DropDownItems.Add("(none)").Enabled = false;
            menuItem.DropDownOpening += delegate
            {
                menuItem.DropDownItems.Clear();
                foreach (IExtendViewActions extension in pluginHost.Extensions<IExtendViewActions>())
                {
                    foreach (IAction action in extension.GetActions(location, activityList))
                    {
                        action.Refresh();
                        if (!action.Visible)
                            continue;
                        IAction run = action;
                        ToolStripItem item = menuItem.DropDownItems.Add(action.Title, action.Image, delegate { run.Run(Bounds); });
                        item.Enabled = action.Enabled;
                    }
                }
                if (menuItem.DropDownItems.Count == 0)
                {
                    menuItem.DropDownItems.Add("(none)").Enabled = false;
                }
            };
        }
    }
}
