using System.Collections.Generic;

namespace DravoVanSoftware.Common.Data.Fitness
{
    /// <summary>
    /// Keeps one <see cref="ActivityInfo"/> per activity, so that its figures are worked out once.
    /// The host hands in the <see cref="Options"/> that new infos are made with.
    /// </summary>
    public class ActivityInfoCache
    {
        private static ActivityInfoCache instance = new ActivityInfoCache();
        private IDictionary<IActivity, ActivityInfo> infos = new Dictionary<IActivity, ActivityInfo>();
        private IActivityInfoOptions options;

        public static ActivityInfoCache Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The options that infos are made with; setting them drops every cached info.
        /// </summary>
        public IActivityInfoOptions Options
        {
            get { return options; }
            set
            {
                lock (this)
                {
                    options = value;
                    infos.Clear();
                }
            }
        }

        public ActivityInfo GetInfo(IActivity activity)
        {
            lock (this)
            {
                ActivityInfo info;
                if (!infos.TryGetValue(activity, out info))
                {
                    info = new ActivityInfo(activity, options);
                    infos[activity] = info;
                }
                return info;
            }
        }

        /// <summary>
        /// Forgets the activity's info, so that the next GetInfo works it out again.
        /// </summary>
        public void ClearInfo(IActivity activity)
        {
            lock (this)
            {
                infos.Remove(activity);
            }
        }
    }
}
