/*
 * Provides a detail page where the user picks the sport and the sharing level used for one
 * activity category. RefreshData runs when the view's selection changes or when the application
 * reports a new Logbook. It finds a single selected category and loads its
 * ActivityCategorySyncInfo into the sport selector and the sharing box. Edits made through the
 * selector or the sharing popup are written back with Save. When the effective value changes in a
 * way that matters, the activities under that category are stamped as modified. Selection changes
 * reach the page only after the View setter has been called.
 */
using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Visuals;
using System.ComponentModel;
using static DravoVanSoftware.Common.Visuals.TreeList;
using System.Drawing;
using Data = DravoVanSoftware.Common.Data;
using Fitness = DravoVanSoftware.Common.Visuals.Fitness;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	public class CategorySyncOptionsPage : System.Windows.Forms.UserControl, IDetailPage
	{
		#region Types
		/// <summary>
		/// Renders the image for a specific sport
		/// </summary>
		private class SportRenderer : ItemSelectorBase.IItemRenderer
		{
			/// <summary>
			/// Centres the sport image inside the item rectangle; a non-string item, an empty name
			/// or a missing image draws nothing. Example: a rectangle at Left 10 that is 100 wide,
			/// with an image 24 wide, gives x = 10 + (100 - 24) / 2 = 48.
			/// </summary>
			public void PaintItem(Graphics graphics, Rectangle itemRect, object item, DrawItemState itemState)
			{
				string sport = item as string;
				if (sport == null || sport == "") return;
				Bitmap image = Sports.SportImage(sport);
				if (image == null) return;
				Point point = new System.Drawing.Point(itemRect.Left + (itemRect.Width - image.Width) / 2, itemRect.Top + (itemRect.Height - image.Height) / 2);
				graphics.DrawImage(image, point);
			}
		}


		#endregion Types

		#region Member
		/// <summary>
		/// Backing store for the PropertyChanged event accessors.
		/// </summary>
		private PropertyChangedEventHandler propertyChangedDelegate;
		private Fitness.IActivityCategoryView view;
		private bool pageMaximized;
		/// <summary>
		/// The one selected category found by RefreshData, or null when none or several are
		/// selected; both edit handlers return early while it is null.
		/// </summary>
		Data.Fitness.IActivityCategory category;
		/// <summary>
		/// Last theme passed to ThemeChanged, kept so the sharing popup can be opened with it.
		/// </summary>
		ITheme theme;
		#endregion

		#region Constructors
		public CategorySyncOptionsPage()
		{
			InitializeComponent();
			// Create dropdowns for sport selection and sharing options
			Plugin.Instance.Application.PropertyChanged += new PropertyChangedEventHandler(OnApplicationPropertyChanged);
			this.sportSelector.PopupItems = Sports.AllSports;
			// Popup rows get a height of 26, and SportRenderer centres each sport image within the
			// row rectangle it is given.
			this.sportSelector.DefaultTreeRowHeight = 26;
			this.sportSelector.ItemRenderer = new SportRenderer();
			this.sportSelector.SelectedChanged += new EventHandler(OnSportSelectorSelectedChanged);
			this.sharingTextBox.ButtonClick += new EventHandler(OnSharingTextBoxButtonClick);
		}

		void OnSportSelectorSelectedChanged(object sender, EventArgs e)
		{
			// Update the cached data and mark activities as changed if necessary
			if (category == null) return;
			string sport = this.sportSelector.SelectedItem as string;
			if (sport == null) return;
			ActivityCategorySyncInfo syncInfo = new ActivityCategorySyncInfo(category);
			// The old sport is read through ApparentSport before the assignment, so an unset sport
			// compares as "Other". Choosing "Other" for a category with no stored sport therefore
			// saves but touches no activities.
			string oldSport = ApparentSport(syncInfo);
			syncInfo.Sport = sport;
			syncInfo.Save();
			if (oldSport != syncInfo.Sport) MarkActivitiesChanged(category);
		}

		/// <summary>
		/// Sets Metadata.Modified to the current UTC time on each logbook activity for which
		/// IsDecendant reports its category under the given one. The method returns quietly when
		/// there is no application or logbook.
		/// </summary>
		private void MarkActivitiesChanged(Data.Fitness.IActivityCategory category)
		{
			// Update every activity in (or under) this category
			if (category == null) return;
			Data.Fitness.ILogbook logbook = Plugin.Instance.Application != null ? Plugin.Instance.Application.Logbook : null;
			if (logbook == null) return;
			foreach (Data.Fitness.IActivity activity in logbook.Activities)
				if (ActivityCategorySyncInfo.IsDecendant(category, activity.Category))
					activity.Metadata.Modified = DateTime.Now.ToUniversalTime();
		}

		/// <summary>
		/// Maps a null Share to Default, so an unset value and an explicit Default compare as equal
		/// in the change checks.
		/// </summary>
		private ActivityCategorySyncInfo.Sharing ApparentSharing(ActivityCategorySyncInfo syncInfo)
		{
			// Get the actual sharing sent.  So default and null are the regular selection.
			return syncInfo.Share ?? ActivityCategorySyncInfo.Sharing.Default;
		}

		private string ApparentSport(ActivityCategorySyncInfo syncInfo)
		{
			// Get the actual sport sent.  Null or blank are "Other"
			string sport = syncInfo.Sport;
			if (sport == null || sport.Length == 0) sport = "Other";
			return sport;
		}

		/// <summary>
		/// Builds a popup of the five sharing levels and preselects the current one; the callback
		/// saves the pick, reloads the page and may mark activities.
		/// </summary>
		void OnSharingTextBoxButtonClick(object sender, EventArgs e)
		{
			// Load the current sharing information
			if (category == null) return;
			ActivityCategorySyncInfo syncInfo = new ActivityCategorySyncInfo(category);
			ActivityCategorySyncInfo.Sharing currentSharing = ApparentSharing(syncInfo);

			// Create all the possible sharing settings
			ActivityCategorySyncInfo.Sharing[] sharingOptions = {
																 ActivityCategorySyncInfo.Sharing.Default,
																 ActivityCategorySyncInfo.Sharing.None,
																 ActivityCategorySyncInfo.Sharing.Private,
																 ActivityCategorySyncInfo.Sharing.Friends,
																 ActivityCategorySyncInfo.Sharing.Public
															 };
			// Generate a list of items and the selected one
			LabeledItem<ActivityCategorySyncInfo.Sharing> currentItem = null;
			IList<LabeledItem<ActivityCategorySyncInfo.Sharing>> items = new List<LabeledItem<ActivityCategorySyncInfo.Sharing>>();
			foreach (ActivityCategorySyncInfo.Sharing sharing in sharingOptions)
			{
				LabeledItem<ActivityCategorySyncInfo.Sharing> item = new LabeledItem<ActivityCategorySyncInfo.Sharing>(sharing, ActivityCategorySyncInfo.GetSharingText(sharing));
				items.Add(item);
				// Matching uses ApparentSharing, so a category with no stored value has Default
				// highlighted.
				if (sharing == currentSharing) currentItem = item;
			}

			// Show the list popup and update sharing settings
			ControlUtils.OpenListPopup<LabeledItem<ActivityCategorySyncInfo.Sharing>>(theme, items, sharingTextBox, currentItem, delegate(LabeledItem<ActivityCategorySyncInfo.Sharing> selectedValue)
			{
				// The callback uses the syncInfo captured when the popup opened, and it reads the
				// previous value before overwriting it.
				ActivityCategorySyncInfo.Sharing prevSharing = ApparentSharing(syncInfo);
				syncInfo.Share = selectedValue.Item;
				syncInfo.Save();
				RefreshData();
				// Activities are marked only when the effective sharing moves into or out of None.
				// Private to Public saves without marking; Friends to None, or Default to None,
				// marks them.
				if (prevSharing != syncInfo.Share && (prevSharing == ActivityCategorySyncInfo.Sharing.None || syncInfo.Share == ActivityCategorySyncInfo.Sharing.None)) MarkActivitiesChanged(category);
			});
		}
		#endregion

		#region Event Handlers
		void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Logbook") RefreshData();
		}
		#endregion Conrol Event Functions

		#region UI EventHandlers
		void OnCategorySelectedItemsChanged(object sender, EventArgs e)
		{
			RefreshData();
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Gets the view reference for events listening
		/// </summary>
		public Fitness.IActivityCategoryView View
		{
			// Stores the view and subscribes to its selection changes, which are what drive
			// RefreshData for this page.
			set 
			{ 
				view = value; 
				view.SelectionProvider.SelectedItemsChanged += new EventHandler(OnCategorySelectedItemsChanged); 
			}
		}

		private void RefreshData()
		{
			// Load the distinct selected category
			category = null;
			// The loop counts the selected items. The category holds the first item only while the
			// count is 1; a second item resets it to null, and any later items keep it null.
			// Example: one selected gives that category, three give null.
			int selectedCount = 0;
			if (this.view != null)
				foreach (Data.Fitness.IActivityCategory selected in this.view.SelectionProvider.SelectedItems)
					category = ++selectedCount == 1 ? selected : null;

			// Enable/disable controls based on whether categories are selected (don't allow messup from multiple-selects)
			this.sportSelector.Enabled = category != null;
			this.sharingTextBox.Enabled = category != null;
			// With no single category, both controls are disabled and blanked so that a
			// multi-selection cannot be edited.
			if (category == null)
			{
				this.sportSelector.Text = "";
				this.sharingTextBox.Text = "";
				return;
			}

			ActivityCategorySyncInfo syncInfo = new ActivityCategorySyncInfo(category);
			// Shows the apparent sport, so a blank stored sport appears as "Other".
			this.sportSelector.SelectedItem = this.ApparentSport(syncInfo);
			// Passes the stored Share value as it is, null included, to GetSharingText.
			this.sharingTextBox.Text = ActivityCategorySyncInfo.GetSharingText(syncInfo.Share);
		}
		#endregion

		#region IDetailPage interface
		public System.Guid Id
		{
			// A fixed Guid identifies this page to the host, so it must stay the same across
			// builds.
			get { return new Guid("4e3324ea-0556-49aa-b072-55dd7c6cf14e"); }
		}

		public bool MenuEnabled
		{
			get { return true; }
		}

		public IList<string> MenuPath
		{
			get { return null; }
		}

		public bool MenuVisible
		{
			get { return true; }
		}

		public bool PageMaximized
		{
			get { return this.pageMaximized; }
			set { this.pageMaximized = value; }
		}

		public System.Windows.Forms.Control CreatePageControl()
		{
			// The page is its own control, so every call returns this same instance.
			return this;
		}

		public bool HidePage()
		{
			return true;
		}

		public string PageName
		{
			get { return ResourceLookup.Text_CloudSyncOptions; }
		}

		public void ShowPage(string bookmark) {}

		public IPageStatus Status
		{
			get { return null; }
		}

		public void ThemeChanged(ITheme visualTheme)
		{
			// The theme is cached for OnSharingTextBoxButtonClick before it is applied to the
			// labels and the two input controls.
			this.theme = visualTheme;
			this.sportLabel.ForeColor = visualTheme.ControlText;
			this.sharingLabel.ForeColor = visualTheme.ControlText;
			this.sportSelector.ThemeChanged(visualTheme);
			this.sharingTextBox.ThemeChanged(visualTheme);
		}

		public string Title
		{
			get { return this.PageName; }
		}

		public void UICultureChanged(System.Globalization.CultureInfo culture)
		{
			// The label text comes from resources with a colon appended, replacing the designer
			// defaults.
			this.sportLabel.Text = ResourceLookup.Text_Sport + ":";
			this.sharingLabel.Text = ResourceLookup.Text_Sharing + ":";
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			add { propertyChangedDelegate += value; }
			remove { propertyChangedDelegate -= value; }
		}
		#endregion IDetailPage interface

		#region Embedded controls

		/// <summary>
		/// Disposes the designer components container when it exists, then the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.Label sportLabel;
		private DravoVanSoftware.Common.Visuals.TextBox sharingTextBox;
		private System.Windows.Forms.Label sharingLabel;
		private DravoVanSoftware.Common.Visuals.ItemSelectorBase sportSelector;

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.sharingTextBox = new DravoVanSoftware.Common.Visuals.TextBox();
			this.sharingLabel = new System.Windows.Forms.Label();
			this.sportLabel = new System.Windows.Forms.Label();
			this.sportSelector = new DravoVanSoftware.Common.Visuals.ItemSelectorBase();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.tableLayoutPanel.ColumnCount = 3;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 123F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 177F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.sharingTextBox, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.sharingLabel, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.sportLabel, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.sportSelector, 1, 0);
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 2;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(484, 192);
			this.tableLayoutPanel.TabIndex = 0;
			// 
			// sharingTextBox
			// 
			this.sharingTextBox.AcceptsReturn = false;
			this.sharingTextBox.AcceptsTab = false;
			this.sharingTextBox.BackColor = System.Drawing.Color.White;
			this.sharingTextBox.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(114)))), ((int)(((byte)(108)))));
			this.sharingTextBox.ButtonImage = global::DravoVanSoftware.SportTracks.OnlineSyncPlugin.Properties.Resources.Image_12_MenuCascadeArrowDown;
			this.sharingTextBox.Location = new System.Drawing.Point(123, 36);
			this.sharingTextBox.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.sharingTextBox.MaxLength = 32767;
			this.sharingTextBox.Multiline = false;
			this.sharingTextBox.Name = "sharingTextBox";
			this.sharingTextBox.ReadOnly = false;
			this.sharingTextBox.ReadOnlyColor = System.Drawing.SystemColors.Control;
			this.sharingTextBox.ReadOnlyTextColor = System.Drawing.SystemColors.ControlLight;
			this.sharingTextBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.sharingTextBox.Size = new System.Drawing.Size(177, 19);
			this.sharingTextBox.TabIndex = 3;
			this.sharingTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			// 
			// sharingLabel
			// 
			this.sharingLabel.AutoSize = true;
			this.sharingLabel.Location = new System.Drawing.Point(0, 36);
			this.sharingLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.sharingLabel.Name = "sharingLabel";
			this.sharingLabel.Size = new System.Drawing.Size(46, 13);
			this.sharingLabel.TabIndex = 2;
			this.sharingLabel.Text = "Sharing:";
			// 
			// sportLabel
			// 
			this.sportLabel.AutoSize = true;
			this.sportLabel.Location = new System.Drawing.Point(0, 3);
			this.sportLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.sportLabel.Name = "sportLabel";
			this.sportLabel.Size = new System.Drawing.Size(35, 13);
			this.sportLabel.TabIndex = 0;
			this.sportLabel.Text = "Sport:";
			// 
			// sportSelector
			// 
			this.sportSelector.BackColor = System.Drawing.Color.Transparent;
			this.sportSelector.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(114)))), ((int)(((byte)(108)))));
			this.sportSelector.ButtonImage = global::DravoVanSoftware.SportTracks.OnlineSyncPlugin.Properties.Resources.Image_12_MenuCascadeArrowDown;
			this.sportSelector.Location = new System.Drawing.Point(123, 3);
			this.sportSelector.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.sportSelector.Name = "sportSelector";
			this.sportSelector.ReadOnlyColor = System.Drawing.SystemColors.Control;
			this.sportSelector.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.sportSelector.Size = new System.Drawing.Size(100, 30);
			this.sportSelector.TabIndex = 4;
			// 
			// CategorySyncOptionsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "CategorySyncOptionsPage";
			this.Size = new System.Drawing.Size(484, 192);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
		#endregion Embedded controls
	}
}
