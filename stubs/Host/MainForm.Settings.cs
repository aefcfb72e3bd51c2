// Stand-in for the application that loads the plug-ins: the Settings menu with the plug-ins' settings pages and category pages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Host
{
    public partial class MainForm
    {
        /// <summary>
        /// One entry per settings page that IExtendSettingsPages gives (and its sub-pages), each
        /// shown in a window of its own; and "Categories...", the category tree beside the plug-ins'
        /// detail pages for a category.
        /// </summary>
        partial void JoinSettings()
        {
            ToolStripMenuItem settings = AddMenu("Se&ttings");
            foreach (IExtendSettingsPages extension in pluginHost.Extensions<IExtendSettingsPages>())
            {
                foreach (ISettingsPage page in extension.SettingsPages)
                {
                    AddSettingsPage(settings, page);
                }
            }
            settings.DropDownItems.Add("&Categories...", null, delegate { ShowCategoryPages(); });
        }

        private void AddSettingsPage(ToolStripMenuItem menu, ISettingsPage page)
        {
            menu.DropDownItems.Add(page.PageName + "...", null, delegate { ShowPage(page, new Size(620, 440)); });
            if (page.SubPages != null)
            {
                foreach (ISettingsPage subPage in page.SubPages)
                {
                    AddSettingsPage(menu, subPage);
                }
            }
        }

        /// <summary>
        /// Shows a page in a window until it is closed; the page itself (and its control) is kept
        /// by the plug-in for the next time.
        /// </summary>
        public void ShowPage(IDialogPage page, Size size)
        {
            using (Form window = new Form())
            {
                window.Text = page.Title;
                window.ClientSize = size;
                window.StartPosition = FormStartPosition.CenterParent;
                CloseOnEscape(window);
                page.ThemeChanged(application.VisualTheme);
                page.UICultureChanged(CultureInfo.CurrentUICulture);
                Control control = page.CreatePageControl();
                control.Dock = DockStyle.Fill;
                window.Controls.Add(control);
                page.ShowPage("");
                window.FormClosing += delegate(object sender, FormClosingEventArgs e) { e.Cancel = !page.HidePage(); };
                window.ShowDialog(this);
                window.Controls.Remove(control);
            }
        }

        /// <summary>
        /// The logbook's categories, as the selection the category pages work on.
        /// </summary>
        public class CategoryView : IActivityCategoryView, IContentProvider
        {
            private TreeList tree = new TreeList();

            public CategoryView(ILogbook logbook)
            {
                tree.Columns.Add(new TreeList.Column("Name", "Category", 200, StringAlignment.Near));
                tree.ContentProvider = this;
                tree.RowData = logbook.ActivityCategories;
                foreach (IActivityCategory category in logbook.ActivityCategories)
                    tree.SetExpanded(category, true, true);
            }

            public TreeList Tree
            {
                get { return tree; }
            }

            public ISelectionProvider SelectionProvider
            {
                get { return tree; }
            }

            public void InputChanged(object oldInput, object newInput) { }
            public IList GetElements(object input) { return (IList)input; }
            public IList GetChildren(object parent) { return (IList)((IActivityCategory)parent).SubCategories; }
            public object GetParent(object element) { return ((IActivityCategory)element).Parent; }
            public bool HasChildren(object element) { return ((IActivityCategory)element).SubCategories.Count > 0; }
        }

        /// <summary>
        /// Each plug-in's detail page for a category: an IDetailPage with a settable View that takes
        /// the category view.
        /// </summary>
        public IList<IDetailPage> CategoryPages(IActivityCategoryView view)
        {
            List<IDetailPage> pages = new List<IDetailPage>();
            foreach (IPlugin plugin in pluginHost.Plugins)
            {
                foreach (Type type in plugin.GetType().Assembly.GetTypes())
                {
                    PropertyInfo viewProperty = type.GetProperty("View", typeof(IActivityCategoryView));
                    if (typeof(IDetailPage).IsAssignableFrom(type) && !type.IsAbstract && viewProperty != null && viewProperty.CanWrite)
                    {
                        IDetailPage page = (IDetailPage)Activator.CreateInstance(type, true);
                        viewProperty.SetValue(page, view, null);
                        pages.Add(page);
                    }
                }
            }
            return pages;
        }

        private static void CloseOnEscape(Form window)
        {
            window.KeyPreview = true;
            window.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Escape) window.Close(); };
        }

        private void ShowCategoryPages()
        {
            CategoryView view = new CategoryView(application.Logbook);
            using (Form window = new Form())
            {
                window.Text = "Categories";
                window.ClientSize = new Size(760, 360);
                window.StartPosition = FormStartPosition.CenterParent;
                CloseOnEscape(window);
                view.Tree.Dock = DockStyle.Left;
                view.Tree.Width = 220;
                view.Tree.ThemeChanged(application.VisualTheme);
                TabControl tabs = new TabControl();
                tabs.Dock = DockStyle.Fill;
                foreach (IDetailPage page in CategoryPages(view))
                {
                    page.ThemeChanged(application.VisualTheme);
                    page.UICultureChanged(CultureInfo.CurrentUICulture);
                    TabPage tab = new TabPage(page.PageName);
                    Control control = page.CreatePageControl();
                    control.Dock = DockStyle.Fill;
                    tab.Controls.Add(control);
                    tabs.TabPages.Add(tab);
                    page.ShowPage("");
                }
                window.Controls.Add(tabs);
                window.Controls.Add(view.Tree);
                window.ShowDialog(this);
            }
        }
    }
}
