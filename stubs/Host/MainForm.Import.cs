// Stand-in for the application that loads the plug-ins: File > Import, through the plug-ins' file importers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.Host
{
    public partial class MainForm
    {
        /// <summary>
        /// File > Import offers every file importer of the plug-ins; the file's extension chooses
        /// the importer.
        /// </summary>
        partial void JoinImporters()
        {
            ToolStripMenuItem file = (ToolStripMenuItem)menu.Items[0];
            file.DropDownItems.Insert(3, new ToolStripMenuItem("&Import...", null, delegate { ChooseAndImportFile(); }));
        }

        private void ChooseAndImportFile()
        {
            StringBuilder filter = new StringBuilder();
            StringBuilder all = new StringBuilder();
            foreach (IExtendDataImporters extension in pluginHost.Extensions<IExtendDataImporters>())
            {
                foreach (IFileImporter importer in extension.FileImporters)
                {
                    filter.Append("|" + importer.Name + " (*." + importer.FileExtension + ")|*." + importer.FileExtension);
                    all.Append((all.Length > 0 ? ";" : "") + "*." + importer.FileExtension);
                }
            }
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "All importable files|" + all + filter + "|All files|*.*";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                string error;
                ImportFile(dialog.FileName, out error);
                if (error != null)
                {
                    MessageBox.Show(this, error, "Import", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Imports a file with the importer for its extension and adds the activities it makes to
        /// the logbook. Returns them; on failure returns null with the importer's error.
        /// </summary>
        public IList<IActivity> ImportFile(string path, out string error)
        {
            error = null;
            string extension = Path.GetExtension(path).TrimStart('.');
            foreach (IExtendDataImporters extend in pluginHost.Extensions<IExtendDataImporters>())
            {
                foreach (IFileImporter importer in extend.FileImporters)
                {
                    if (!string.Equals(importer.FileExtension, extension, StringComparison.OrdinalIgnoreCase))
                        continue;
                    JobMonitor monitor = new JobMonitor(Status);
                    ImportResults results = new ImportResults(application.Logbook);
                    int weightEntries = WeightEntryCount();
                    extend.BeforeImport(new List<IActivity>(application.Logbook.Activities));
                    bool imported;
                    try
                    {
                        imported = importer.Import(path, monitor, results);
                    }
                    catch (Exception e)
                    {
                        imported = false;
                        monitor.ErrorText = e.Message;
                    }
                    if (!imported)
                    {
                        error = Path.GetFileName(path) + ": " + (monitor.ErrorText != null ? monitor.ErrorText : "the import failed.");
                        Status.Text = error;
                        return null;
                    }
                    results.AddTo(application.Logbook);
                    IList<IActivity> added = results.Added;
                    extend.AfterImport((System.Collections.IList)added, new List<IActivity>());
                    RefreshActivities();
                    Status.Text = "Imported " + added.Count + " activities from " + Path.GetFileName(path) +
                        (WeightEntryCount() != weightEntries ? "; athlete weight entries: " + WeightEntryCount() : "");
                    return added;
                }
            }
            error = "No importer reads ." + extension + " files.";
            Status.Text = error;
            return null;
        }

        private int WeightEntryCount()
        {
            int count = 0;
            foreach (AthleteInfoEntry entry in ((AthleteInfo)application.Logbook.Athlete.InfoEntries).Values)
            {
                if (!float.IsNaN(entry.WeightKilograms))
                    count++;
            }
            return count;
        }
    }
}
