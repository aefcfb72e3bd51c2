/*
 * Finds activity categories that belong to one of seven fixed sport kinds by matching category
 * names against name prefixes. FindCategories picks the prefixes for the requested kind and passes
 * them to AddCategories. AddCategories walks the given categories and all their nested
 * subcategories, collecting every case-insensitive prefix match into one list, so the result can
 * hold the same category more than once.
 */
namespace DravoVanSoftware.Common.Data.Fitness
{
    using System.Collections.Generic;
    using System;

    using DravoVanSoftware.Common.Properties;

    public class ActivityCategories
    {
        /// <summary>
        /// The standard activity categories.
        /// </summary>
        public enum StandardCategory
        {
            /// <summary>
            /// Run
            /// </summary>
            Run,
            /// <summary>
            /// Bike
            /// </summary>
            Bike,
            /// <summary>
            /// Swim
            /// </summary>
            Swim,
            /// <summary>
            /// Walk
            /// </summary>
            Walk,
            /// <summary>
            /// Row
            /// </summary>
            Row,
            /// <summary>
            /// XCSki
            /// </summary>
            XCSki,
            /// <summary>
            /// Other
            /// </summary>
            Other,
        }

        /// <summary>
        /// Returns a label for the category.
        /// </summary>
        public static string Label(StandardCategory category)
        {
            // The resource key is built from the enum member name, e.g. XCSki gives
            // ActivityCategories_Standard_XCSki, and ResourceManager.GetString returns null for a
            // key it lacks.
            return Resources.ResourceManager.GetString("ActivityCategories_Standard_" + category.ToString());
        }

        /// <summary>
        /// Returns a new list that is empty when nothing matches; the prefix table is rebuilt on
        /// each call, so the labels follow the current UI culture at call time.
        /// </summary>
        static public IList<IActivityCategory> FindCategories(IEnumerable<IActivityCategory> categories, StandardCategory category)
        {
            // Each kind has three prefixes, two fixed English words then the localized label,
            // tried in that order; a category named Running matches both Running and Run under Run
            // and is added twice.
            IDictionary<StandardCategory, string[]> standardCategories = new Dictionary<StandardCategory, string[]> {
                { StandardCategory.Run, new string[] { "Running", "Run", ActivityCategories.Label(ActivityCategories.StandardCategory.Run) } },
                { StandardCategory.Bike, new string[] { "Cycling", "Bike", ActivityCategories.Label(ActivityCategories.StandardCategory.Bike) } },
                { StandardCategory.Swim, new string[] { "Swimming", "Swim", ActivityCategories.Label(ActivityCategories.StandardCategory.Swim) } },
                { StandardCategory.Walk, new string[] { "Walking", "Walk", ActivityCategories.Label(ActivityCategories.StandardCategory.Walk) } },
                { StandardCategory.Row, new string[] { "Rowing", "Row", ActivityCategories.Label(ActivityCategories.StandardCategory.Row) } },
                { StandardCategory.XCSki, new string[] { "Skiing", "Ski", ActivityCategories.Label(ActivityCategories.StandardCategory.XCSki) } },
                { StandardCategory.Other, new string[] { "Other", "Misc", ActivityCategories.Label(ActivityCategories.StandardCategory.Other) } },
            };

            IList<IActivityCategory> found = new List<IActivityCategory>();

            // This is false only for a value cast to StandardCategory outside its declared
            // members, which yields an empty list.
            if (standardCategories.ContainsKey(category))
            {
                ActivityCategories.AddCategories(categories, standardCategories[category], found);
            }

            return found;
        }

        /// <summary>
        /// Appends to the caller's list instead of returning one, so the recursive calls fill a
        /// single result, ordered by prefix first and then depth-first through the category tree.
        /// </summary>
        private static void AddCategories(IEnumerable<IActivityCategory> categories, string[] categoryNamePrefills, IList<IActivityCategory> found)
        {
            foreach (string current in categoryNamePrefills)
            {
                foreach (IActivityCategory category in categories)
                {
                    // ignoreCase is true and a null culture means the current culture, so Run, RUN
                    // and run all match.
                    if (category.Name.StartsWith(current, true, null))
                    {
                        found.Add(category);
                    }
                    if (category.SubCategories.Count > 0)
                    {
                        // The recursion searches the subtree for the current prefix only, so a
                        // nested match is added once per matching prefix.
                        ActivityCategories.AddCategories(category.SubCategories, new string[] { current }, found);
                    }
                }
            }
        }
    }
}
