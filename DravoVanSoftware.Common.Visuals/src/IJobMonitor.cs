namespace DravoVanSoftware.Common.Visuals
{
    /// <summary>
    /// Receives the progress of a long job and tells it whether the user cancelled it.
    /// </summary>
    public interface IJobMonitor
    {
        /// <summary>
        /// True once the user asked to stop the job; the job checks it and stops.
        /// </summary>
        bool Cancelled { get; }
        /// <summary>
        /// Reports an error that ended the job.
        /// </summary>
        string ErrorText { set; }
        /// <summary>
        /// Reports what the job is doing now.
        /// </summary>
        string StatusText { set; }
        /// <summary>
        /// Reports progress, from 0 (started) to 1 (done).
        /// </summary>
        float PercentComplete { set; }
    }
}
