/*
 * Chooses an activity category for an incoming sport and colon-separated category name, searching
 * only the category tree under the logbook root whose ReferenceId equals MyCategories_ID. On the
 * first public call the tree is walked once and three lookups are filled: each category's depth,
 * its root-less path, and, for each sport read from a category's sync info, the categories mapped
 * to that sport. A lookup narrows the candidates to the sport's categories when there are any. It
 * then tries an exact path match, then ever shorter parent paths, and finally the shallowest
 * candidate. The cache is never rebuilt for the life of the object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DravoVanSoftware.Common.Data.Fitness;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	/// <summary>
	/// This class is responsible for determining the best category for a given sport/name pair
	/// </summary>
	class CategoryPrefiller
	{
		/// <summary>
		/// May be null, in which case nothing is loaded and every lookup falls through to a null
		/// result.
		/// </summary>
		private ILogbook logbook;
		/// <summary>
		/// Holds only categories whose sync info names a sport, in the depth-first order of the
		/// walk.
		/// </summary>
		private IDictionary<string, IList<IActivityCategory>> sportCategories = new Dictionary<string, IList<IActivityCategory>>();
		/// <summary>
		/// Depth from the root, which is 0; its keys also act as the set of all loaded categories
		/// when a sport has no mapping.
		/// </summary>
		private IDictionary<IActivityCategory, int> categoryDepths = new Dictionary<IActivityCategory, int>();
		/// <summary>
		/// Paths come from CategoryPath with includeRoot false, so a child of the root is just its
		/// own name, and the root's entry is its own name too.
		/// </summary>
		private IDictionary<IActivityCategory, string> categoryPaths = new Dictionary<IActivityCategory, string>();
		/// <summary>
		/// Set before the logbook is read, so a load happens at most once, even when the logbook is
		/// null.
		/// </summary>
		private bool loaded = false;
		internal static string MyCategories_ID = "fa756214-cf71-11db-9705-005056c00008";

		public CategoryPrefiller(ILogbook logbook)
		{
			this.logbook = logbook;
		}

		/// <summary>
		/// When the sport has no mapped categories, every loaded category is a candidate, not none.
		/// </summary>
		public IActivityCategory GetPreferredCategory(string sport, string name)
		{
			LoadCategoryInfo();
			ICollection<IActivityCategory> categories = categoryDepths.Keys;
			if (sportCategories.ContainsKey(sport))
				categories = sportCategories[sport];
			return GetPreferredCategory(categories, name);
		}

		/// <summary>
		/// Keeps the activity's current category when it is already one of the sport's mapped
		/// categories; otherwise it is replaced, possibly with null.
		/// </summary>
		public void UpdateCategory(IActivity activity, string sport, string name)
		{
			LoadCategoryInfo();
			if (sportCategories.ContainsKey(sport))
			{
				// Check if current category is in list for sport
				foreach (IActivityCategory category in sportCategories[sport])
				{
					// Compares category objects by reference, not by name or path.
					if (category == activity.Category)
					{
						Trace.WriteLine("Update category to " + category.Name);
						return;
					}
				}
			}

			// Set to preferred options
			activity.Category = GetPreferredCategory(sport, name);
		}

		/// <summary>
		/// For a tree A &gt; B &gt; C, C yields "B: C" without the root and "A: B: C" with it; a
		/// null category yields an empty string.
		/// </summary>
		public static string CategoryPath(IActivityCategory category, bool includeRoot)
		{
			if (category == null)
				return "";

			// Create path
			string path = category.Name;
			IActivityCategory cat = category.Parent;
			while (cat != null)
			{
				if (includeRoot || cat.Parent != null)
					path = cat.Name + ": " + path;
				cat = cat.Parent;
			}
			return path.Trim();
		}

		/// <summary>
		/// Candidates whose path or depth was not loaded are skipped by every stage.
		/// </summary>
		private IActivityCategory GetPreferredCategory(ICollection<IActivityCategory> search, string name)
		{
			// Solution 1: Exact category matching full name
			foreach (IActivityCategory category in search)
			{
				if (categoryPaths.ContainsKey(category) && categoryPaths[category].Equals(name,
					StringComparison.InvariantCultureIgnoreCase))
				{
					Trace.WriteLine("Get preferred exact= " + category.Name + " equals " + name);
					return category;
				}
			}

			// Otherwise Solution 2: Closest parent category matching name
			string[] parts = name.Split(':');
			// Splitting on ':' and trimming each part lets "Running:Trail" and "Running : Trail"
			// both rebuild as "Running: Trail" for the parent search.
			List<string> currentName = new List<string>();
			foreach (string part in parts)
				currentName.Add(part.Trim());
			// The full name was already tried exactly, so the parent search starts with its
			// parent; an empty name leaves no parts and skips this stage.
			if (currentName.Count > 0)
				currentName.RemoveAt(currentName.Count - 1); // Start one back from the immediate category
			while (currentName.Count > 0)
			{
				// For "Running: Trail: Hills" this tries "Running: Trail" and then "Running".
				name = currentName[0];
				for (int i = 1; i < currentName.Count; i++)
					name = name + ": " + currentName[i];

				foreach (IActivityCategory category in search)
				{
					if (categoryPaths.ContainsKey(category) && categoryPaths[category].Equals(name,
						StringComparison.InvariantCultureIgnoreCase))
					{
						Trace.WriteLine("Get preferred sub= " + category.Name + " equals " + name);
						return category;
					}
				}
				currentName.RemoveAt(currentName.Count - 1);
			}

			// Otherwise Solution 3: Shallowest category
			// (generally attached to Unknown Sport entries)
			int minDepth = int.MaxValue;
			IActivityCategory preferred = null;
			foreach (IActivityCategory category in search)
			{
				// The strict comparison keeps the first candidate found at the smallest depth when
				// several tie; an empty candidate set leaves null and minDepth at int.MaxValue.
				if (categoryDepths.ContainsKey(category) && categoryDepths[category] < minDepth)
				{
					preferred = category;
					minDepth = categoryDepths[category];
				}
			}
			Trace.WriteLine("Get preferred found= " + (preferred != null ? preferred.Name : "") + " depth " + minDepth);
			return preferred;
		}

		private void LoadCategoryInfo()
		{
			if (loaded) return;
			loaded = true;
			if (logbook == null)
				return;
			foreach (IActivityCategory category in logbook.ActivityCategories)
				if (category.ReferenceId == MyCategories_ID)
					LoadCategoryInfo(category, 0);
		}

		/// <summary>
		/// Depth-first recursion adds each category before its subcategories, so parents precede
		/// children in the sport lists.
		/// </summary>
		private void LoadCategoryInfo(IActivityCategory category, int depth)
		{
			categoryDepths.Add(category, depth);
			categoryPaths.Add(category, CategoryPath(category, false));

			// A null sport means the category is not mapped and stays out of sportCategories.
			ActivityCategorySyncInfo info = new ActivityCategorySyncInfo(category);
			string sport = info.Sport;
			if (sport != null)
			{
				if (!sportCategories.ContainsKey(sport))
					sportCategories.Add(sport, new List<IActivityCategory>());
				sportCategories[sport].Add(category);
			}

			foreach (IActivityCategory subcategory in category.SubCategories)
				LoadCategoryInfo(subcategory, depth + 1);
		}
	}
}
