// Stand-in for the application that loads the plug-ins: the progress of a job, shown in the status bar.
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.Host
{
    /// <summary>
    /// Shows a job's status, error and progress in a status label.
    /// </summary>
    public class JobMonitor : IJobMonitor
    {
        private ToolStripStatusLabel label;
        private bool cancelled;
        private string statusText;
        private string errorText;
        private float percentComplete;

        public JobMonitor(ToolStripStatusLabel label)
        {
            this.label = label;
        }

        public bool Cancelled
        {
            get { return cancelled; }
            set { cancelled = value; }
        }

        public string StatusText
        {
            get { return statusText; }
            set { statusText = value; Show(); }
        }

        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value; Show(); }
        }

        public float PercentComplete
        {
            get { return percentComplete; }
            set { percentComplete = value; Show(); }
        }

        private void Show()
        {
            if (label != null)
            {
                label.Text = errorText != null ? errorText : statusText + (percentComplete > 0 && percentComplete <= 1 ? " " + (int)(percentComplete * 100) + "%" : "");
            }
        }
    }
}
