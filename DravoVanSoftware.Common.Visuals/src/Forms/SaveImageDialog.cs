/*
 * Runs a modal WinForms dialog that collects a folder, file name, size preset or custom size, and
 * image format for saving a picture, then serves as the progress monitor while the image is
 * written. The constructor fills the format list and size table, builds the size labels and wires
 * the handlers. The popups and the width and height boxes write straight into imageSize,
 * imageFormat and the Custom entry of imageSizes. OK runs ProcessOkButton, which checks the folder
 * and name, swaps in the right extension and asks before overwriting. The IJobMonitor setters
 * marshal to the UI thread through Invoke, and the saving flag they set blocks closing and turns
 * Cancel into a cancel request.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;

using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Visuals;
using DravoVanSoftware.Common.Visuals.Util;

namespace DravoVanSoftware.Common.Visuals.Forms
{
    /// <summary>
    /// Save dialog that also acts as the job monitor while the image is written. Worker threads
    /// report status and progress through the IJobMonitor setters and poll Cancelled.
    /// </summary>
    public class SaveImageDialog : Form, IJobMonitor
    {
        /// <summary>
        /// RefreshImageSizeLabels walks this enum, so declaration order is the order shown in the
        /// size popup. Each member's name is also part of its resource key, such as
        /// "ImageSize_Medium_Text", so renaming a member changes which string is looked up.
        /// </summary>
        public enum ImageSizeType { Thumbnail, Small, Medium, Large, Huge, Custom }

        /// <summary>
        /// Passed to every popup and to the button-row painting in OnPaint, and replaced by
        /// ThemeChanged.
        /// </summary>
        private   ITheme                                    theme         = DefaultTheme.Instance();
        /// <summary>
        /// Nothing here copies this default into folderTextBox, so that box stays empty until
        /// FileName is assigned, while the FileName getter already returns "C:\image".
        /// </summary>
        private   string                                    folder        = @"C:\";
        private   string                                    filename      = "image";
        /// <summary>
        /// Maps each preset to its pixel size. The Custom entry is removed and re-added each time
        /// the width or height box is validated.
        /// </summary>
        private   IDictionary<ImageSizeType, Size>          imageSizes    = new Dictionary<ImageSizeType, Size>();
        /// <summary>
        /// Medium is the size selected when the dialog opens unless ImageSize is set.
        /// </summary>
        private   ImageSizeType                             imageSize     = ImageSizeType.Medium;
        /// <summary>
        /// Rebuilt by RefreshImageSizeLabels. The size popup is handed this list itself as its row
        /// data.
        /// </summary>
        private   IList<LabeledItem<ImageSizeType>>         imageSizeLabels   = new List<LabeledItem<ImageSizeType>>();
        /// <summary>
        /// Filled once in the constructor. The order of the Add calls is the order shown in the
        /// format popup.
        /// </summary>
        private   IList<LabeledItem<ImageFormat>>           imageFormatLabels = new List<LabeledItem<ImageFormat>>();
        private   bool                                      canChangeImageSize = true;
        /// <summary>
        /// Written only by SetSaving on the UI thread. While it is true, OnClosing refuses to close
        /// and Cancel only sets cancelled.
        /// </summary>
        private   bool                                      saving;
        /// <summary>
        /// Set only by the Cancel button during a save and read by the job through Cancelled.
        /// </summary>
        private   bool                                      cancelled;

        #region Constructors
        /// <summary>
        /// The steps rely on their order: controls must exist before any of them is touched, and
        /// the format labels and size table must be filled before the text boxes are labeled from
        /// them.
        /// </summary>
        public SaveImageDialog()
        {
            // Creates every control and the tooltip component used by the lines below.
            InitializeComponent();
            Icon = Common.Properties.Resources.Icon_16_Save;
            upFolderButton.CenterImage = CommonResources.Images.FolderUp16;

            // Each format gets a resource label. These four are the only ones the format popup can
            // offer.
            imageFormatLabels.Add(new LabeledItem<ImageFormat>(ImageFormat.Bmp, Common.Properties.Resources.ImageFormat_Bmp_Text));
            imageFormatLabels.Add(new LabeledItem<ImageFormat>(ImageFormat.Jpeg, Common.Properties.Resources.ImageFormat_Jpeg_Text));
            imageFormatLabels.Add(new LabeledItem<ImageFormat>(ImageFormat.Png, Common.Properties.Resources.ImageFormat_Png_Text));
            imageFormatLabels.Add(new LabeledItem<ImageFormat>(ImageFormat.Tiff, Common.Properties.Resources.ImageFormat_Tiff_Text));

            // All six sizes keep the same 5:3 shape, for example 800 x 480 and 2000 x 1200.
            imageSizes.Add(ImageSizeType.Thumbnail, new Size(200, 120));
            imageSizes.Add(ImageSizeType.Small, new Size(400, 240));
            imageSizes.Add(ImageSizeType.Medium, new Size(800, 480));
            imageSizes.Add(ImageSizeType.Large, new Size(1400, 840));
            imageSizes.Add(ImageSizeType.Huge, new Size(2000, 1200));
            // Starting Custom size. The width and height boxes are seeded from it in
            // RefreshImageSizeLabels.
            imageSizes.Add(ImageSizeType.Custom, new Size(1200, 720));

            // The up-folder button shows only an image, so the tooltip is its only text.
            this.toolTip.SetToolTip(upFolderButton, CommonResources.Text.ActionUpOneFolder);
            folderTextBox.ButtonImage = Common.Properties.Resources.Image_13_Folder;
            sizeTextBox.ButtonImage = Common.Properties.Resources.Image_12_MenuCascadeArrowDown;
            imageTypeTextBox.ButtonImage = Common.Properties.Resources.Image_12_MenuCascadeArrowDown;

            // Replaces the designer's English captions with resource strings.
            saveInLabel.Text                = Common.Properties.Resources.Forms_SaveImageDialog_saveInLabel_Text;
            fileNameLabel.Text              = CommonResources.Text.LabelFilename + ":";
            sizeLabel.Text                  = Common.Properties.Resources.Forms_SaveImageDialog_sizeLabel_Text;
            imageTypeLabel.Text             = CommonResources.Text.LabelFileType + ":";
            okButton.Text                   = CommonResources.Text.ActionOk;
            cancelButton.Text               = CommonResources.Text.ActionCancel;
            Text                            = CommonResources.Text.ActionSaveImage;

            // Setup event handlers
            folderTextBox.ButtonClick += new EventHandler(this.OnFolderTextBoxButtonClick);
            // Each popup button creates a fresh popup per click, so these are the only long-lived
            // subscriptions.
            upFolderButton.Click += new EventHandler(this.OnUpFolderButtonClick);
            sizeTextBox.ButtonClick += new EventHandler(this.OnSizeTextBoxButtonClick);
            // Validated fires only after focus leaves a box, so a typed width or height takes
            // effect when the user moves away, for example by clicking OK.
            widthTextBox.Validated += new EventHandler(this.OnWidthTextBoxValidated);
            heightTextBox.Validated += new EventHandler(this.OnHeightTextBoxValidated);
            imageTypeTextBox.ButtonClick += new EventHandler(this.OnImageTypeTextBoxButtonClick);
            okButton.Click += new EventHandler(this.OnOkButtonClick);
            cancelButton.Click += new EventHandler(this.OnCancelButtonClick);

            // Setup text
            RefreshImageSizeLabels();
            // Shows the label for the static format, which may come from an earlier dialog.
            imageTypeTextBox.Text = LabeledItem<ImageFormat>.LabelForItem(imageFormat, imageFormatLabels);

            // Setup form info
            Size = windowSize;

            // Setup text direction
            this.RightToLeft = (Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
                               ? RightToLeft.Yes : RightToLeft.No;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Get or set the already existing or desired file name with absolute
        /// path (e.g. C:\Images\myImage.png)
        /// </summary>
        public string FileName
        {
            // Before OK, filename has no extension. After a successful OK it includes the
            // extension of the chosen format.
            get { return Path.Combine(folder, filename); }
            // Writes both the fields and the boxes. The getter reads the fields, which only take
            // typed text when ProcessOkButton runs.
            set
            {
                // Only a known image extension is removed from the name, so an unlisted one stays
                // in the file name box.
                folder = Path.GetDirectoryName(value);
                // For example "C:\Images\chart.png" gives folder "C:\Images" and name "chart".
                filename = PathUtils.GetFileNameWithoutExtension(value, imageExtensions);
                folderTextBox.Text = folder;
                fileNameTextBox.Text = filename;
            }
        }
        /// <summary>
        /// Preset sizes shown in the size popup, keyed by type.
        /// </summary>
        public IDictionary<ImageSizeType, Size> ImageSizes
        {
            // Returns the live dictionary. The Custom entry is replaced whenever the width or
            // height box is validated.
            get { return imageSizes; }
            set
            {
                // Keeps the caller's dictionary by reference, so later Custom edits are written
                // into it.
                imageSizes = value;
                RefreshImageSizeLabels();
            }
        }
        public ImageSizeType ImageSize
        {
            get { return imageSize; }
            set
            {
                // Does the same work as choosing a size in the popup: stores the type, shows its
                // label and shows or hides the custom boxes.
                imageSize = value;
                sizeTextBox.Text = LabeledItem<ImageSizeType>.LabelForItem(imageSize, imageSizeLabels);
                RefreshCustomText();
            }
        }
        /// <summary>
        /// The backing field is static, so setting this on one dialog also changes the starting
        /// format of the next one.
        /// </summary>
        public ImageFormat ImageFormat
        {
            get { return imageFormat; }
            set
            {
                // Stored before the label is looked up, so the box always shows the format just
                // set.
                imageFormat = value;
                imageTypeTextBox.Text = LabeledItem<ImageFormat>.LabelForItem(imageFormat, imageFormatLabels);
            }
        }

        /// <summary>
        /// Retrieve the user defined "Custom" image size
        /// </summary>
        public Size CustomImageSize
        {
            // Scans the pairs for the Custom key. The result is the base that both validated
            // handlers change.
            get
            {
                foreach (KeyValuePair<ImageSizeType, Size> pair in imageSizes)
                    if (pair.Key == ImageSizeType.Custom)
                        return pair.Value;
                // Fallback when a caller-supplied ImageSizes has no Custom entry. It differs from
                // the 1200 x 720 default set in the constructor.
                return new Size(1000,600);
            }
        }

        /// <summary>
        /// When false, the size cannot be changed from the dialog because its selector and custom
        /// boxes are disabled.
        /// </summary>
        public bool CanChangeImageSize
        {
            get { return canChangeImageSize; }
            set
            {
                canChangeImageSize = value;
                // Enables or disables the size selector together with the custom width and height
                // boxes.
                sizeTextBox.Enabled = canChangeImageSize;
                widthTextBox.Enabled = canChangeImageSize;
                heightTextBox.Enabled = canChangeImageSize;
            }
        }
        #endregion

        #region IJobMonitor Members
        /// <summary>
        /// Marshalled to the UI thread by SetSaving, which also locks the form controls.
        /// </summary>
        public bool Saving
        {
            set { SetSaving(value); }
        }

        /// <summary>
        /// The job polls this to see whether the user pressed Cancel during the save.
        /// </summary>
        public bool Cancelled
        {
            get { return this.cancelled; }
        }

        /// <summary>
        /// Goes through StatusText, so the message reaches the label on the UI thread.
        /// </summary>
        public string ErrorText
        {
            set
            {
                StatusText = value;
                // An error ends the job, so the bar is driven to full.
                PercentComplete = 1.0f;
            }
        }

        /// <summary>
        /// Safe to set from a worker thread, because SetStatusText switches to the UI thread.
        /// </summary>
        public string StatusText
        {
            set { SetStatusText(value); }
        }

        /// <summary>
        /// Expects a fraction from 0 to 1, not a number out of 100.
        /// </summary>
        public float PercentComplete
        {
            set { SetPercentComplete(value); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The field keeps the DefaultTheme.Instance result for later popups and OnPaint. The lines
        /// after it use the parameter, which shadows the field.
        /// </summary>
        public virtual void ThemeChanged(ITheme theme)
        {
            this.theme = DefaultTheme.Instance(theme);
            this.BackColor  = theme.Control;

            saveInLabel.ForeColor      = theme.ControlText;
            folderTextBox.ThemeChanged(theme);
            fileNameLabel.ForeColor    = theme.ControlText;
            fileNameTextBox.ThemeChanged(theme);
            sizeLabel.ForeColor        = theme.ControlText;
            sizeTextBox.ThemeChanged(theme);
            widthTextBox.ThemeChanged(theme);
            heightTextBox.ThemeChanged(theme);
            imageTypeLabel.ForeColor   = theme.ControlText;
            imageTypeTextBox.ThemeChanged(theme);

            // The status label and progress bar are themed even while hidden, so they match once a
            // save shows them.
            labelStatus.ForeColor = theme.ControlText;
            progressStatus.ThemeChanged(theme);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Checks run in order, and the first failure shows a message, focuses the offending box
        /// and returns false. On true, folder and filename hold what FileName will return,
        /// extension included.
        /// </summary>
        protected virtual bool ProcessOkButton()
        {
            // Trimmed values are stored even when validation fails below.
            folder   = folderTextBox.Text.Trim();
            filename = fileNameTextBox.Text.Trim();

            // Also rejects a blank folder, since Directory.Exists is false for an empty path.
            if (!Directory.Exists(folder))
            {
                // The message quotes the box text as typed, before trimming.
                MessageDialog.Show(CommonResources.Text.ErrorText_FolderDoesntExist(folderTextBox.Text),
                                   CommonResources.Text.ActionSaveImage,
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Selecting all lets the user type a new folder straight over the old one.
                folderTextBox.Focus();
                folderTextBox.SelectAll();
                return false;
            }

            // Checked after trimming, so a name of only spaces is blank.
            if (filename.Length == 0)
            {
                // Name is blank after trimming, for example "   ".
                MessageDialog.Show(CommonResources.Text.ErrorText_FilenameCannotBeBlank,
                                   CommonResources.Text.ActionSaveImage,
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                fileNameTextBox.Focus();
                return false;
            }

            // Rejects a name containing any character PathUtils reports as not allowed in a file
            // name.
            if (PathUtils.HasAnyIllegalChars(filename))
            {
                MessageDialog.Show(CommonResources.Text.ErrorText_InvalidFileNameCharacters,
                                   CommonResources.Text.ActionSaveImage,
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                fileNameTextBox.Focus();
                return false;
            }

            // Swaps any known image extension for the one matching the chosen format. With Png
            // selected, "chart.jpg" becomes "chart.png" and "chart" becomes "chart.png". An
            // unlisted extension stays, so "chart.gif" becomes "chart.gif.png".
            filename = PathUtils.GetFileNameWithoutExtension(filename, imageExtensions) + ImageExtension;

            // Answering No keeps the dialog open so the user can change the name.
            if (File.Exists(Path.Combine(folder, filename)))
                if (MessageDialog.Show(CommonResources.Text.ErrorText_FileExists(filename),
                                       CommonResources.Text.ActionSaveImage,
                                       MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return false;

            // Reached only when the folder exists, the name is valid and any existing file may be
            // overwritten.
            return true;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Runs for every close request, including the Close calls from the OK and Cancel handlers.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Blocks every close path, including the title bar and Alt+F4, while a save runs.
            if (saving)
                e.Cancel = true; // Do not allow the user to close while currently saving.
        }

        /// <summary>
        /// Paints the themed strip behind the OK and Cancel buttons after the normal background.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            MessageDialog.DrawButtonRowBackground(e.Graphics, this, theme);
        }

        /// <summary>
        /// Builds a new folder-tree popup on each click and drops it under the folder box.
        /// </summary>
        private void OnFolderTextBoxButtonClick(object sender, EventArgs e)
        {
            // Create Popup
            DirectoryTreePopup popupFolder = new DirectoryTreePopup();
            popupFolder.RightToLeft = folderTextBox.RightToLeft;
            popupFolder.ThemeChanged(theme);
            // A fixed height, since the tree needs more room than a single text row.
            popupFolder.Height = 240;
            if (folderTextBox.Text.Trim().Length > 0)
            {
                // Opens the tree already expanded to the current text, which may not be a real
                // folder.
                popupFolder.Tree.ExpandedPaths = new string[] { folderTextBox.Text };
                popupFolder.Tree.SelectedPath = folderTextBox.Text;
            }
            popupFolder.ItemSelected += new DirectoryTreePopup.ItemSelectedEventHandler(popupFolder_ItemSelected);
            // Bounds is relative to the parent, so the parent converts it to screen coordinates
            // for placing the popup.
            popupFolder.Popup(folderTextBox.Parent.RectangleToScreen(folderTextBox.Bounds));
        }

        /// <summary>
        /// Only changes the box text. The folder field is updated when OK is processed.
        /// </summary>
        private void popupFolder_ItemSelected(object sender, DirectoryTreePopup.ItemSelectedEventArgs e)
        {
            // An empty selection leaves the folder text unchanged.
            if (e.Path != null && e.Path.Length > 0)
                folderTextBox.Text = e.Path;
        }

        /// <summary>
        /// For example "C:\Images\Charts" becomes "C:\Images". Text naming no existing folder is
        /// left as is.
        /// </summary>
        private void OnUpFolderButtonClick(object sender, EventArgs e)
        {
            try
            {
                // Directory.GetParent returns null for a drive root, so FullName throws there. The
                // catch leaves the text unchanged.
                if (Directory.Exists(folderTextBox.Text))
                    folderTextBox.Text = Directory.GetParent(folderTextBox.Text).FullName;
            }
            catch { }
        }

        /// <summary>
        /// Builds a one-column list popup of the size labels, opened under the size box.
        /// </summary>
        private void OnSizeTextBoxButtonClick(object sender, EventArgs e)
        {
            TreeListPopup popupImageSize = new TreeListPopup();
            popupImageSize.RightToLeft = sizeTextBox.RightToLeft;
            popupImageSize.ThemeChanged(theme);
            // One column is enough, because each row shows only a LabeledItem's text.
            popupImageSize.Tree.Columns.Add(new TreeList.Column());
            LabeledItem<ImageSizeType> selected = null;
            // Finds the current size so the popup opens with it highlighted.
            foreach (LabeledItem<ImageSizeType> item in imageSizeLabels)
            {
                if (imageSize == item.Item)
                {
                    selected = item;
                    break;
                }
            }
            popupImageSize.Tree.RowData = imageSizeLabels;
            if (selected != null)
                popupImageSize.Tree.Selected = new object[] { selected };
            popupImageSize.ItemSelected += new TreeListPopup.ItemSelectedEventHandler(popupImageSize_ItemSelected);
            popupImageSize.Popup(sizeTextBox.Parent.RectangleToScreen(sizeTextBox.Bounds));
        }

        /// <summary>
        /// Runs when the user picks a row, replacing the current size type.
        /// </summary>
        private void popupImageSize_ItemSelected(object sender, TreeListPopup.ItemSelectedEventArgs e)
        {
            // RowData holds the LabeledItem objects themselves, so the selected row casts back
            // directly.
            LabeledItem<ImageSizeType> labeledItem = (LabeledItem<ImageSizeType>)e.Item;

            imageSize = labeledItem.Item;
            sizeTextBox.Text = labeledItem.ToString();
            // Shows the width and height boxes only if Custom was picked.
            RefreshCustomText();
        }

        /// <summary>
        /// Reads the current Custom size first so the height survives. With 1200 x 720 and "640"
        /// typed, the entry becomes 640 x 720.
        /// </summary>
        private void OnWidthTextBoxValidated(object sender, EventArgs e)
        {
            // If the dictionary has no Custom entry, this starts from the 1000 x 600 fallback.
            Size current = CustomImageSize;
            int updatedWidth = current.Width;
            try
            {
                // Clamps to 10..6000 pixels and truncates decimals, so "12.7" gives 12 and "8000"
                // gives 6000. Double.Parse follows the current culture, and text it rejects keeps
                // the previous width.
                updatedWidth = Math.Min(6000, Math.Max(10, (int)(Double.Parse(widthTextBox.Text))));
            }
            catch { }
            // Remove before Add, because Add throws when the key already exists. This also
            // recreates the entry when a caller's dictionary lacks Custom.
            imageSizes.Remove(ImageSizeType.Custom);
            // Only the Custom entry is replaced. The presets are never edited here.
            imageSizes.Add(ImageSizeType.Custom, new Size(updatedWidth, current.Height));
            // Writes the clamped value back so the box shows the size that will be used.
            widthTextBox.Text = updatedWidth.ToString();
        }

        /// <summary>
        /// Mirrors the width handler. With 640 x 720 and "0" typed, the clamp gives 640 x 10.
        /// </summary>
        private void OnHeightTextBoxValidated(object sender, EventArgs e)
        {
            Size current = CustomImageSize;
            int updatedHeight = current.Height;
            try
            {
                // Same 10..6000 clamp and fallback as the width box.
                updatedHeight = Math.Min(6000, Math.Max(10, (int)(Double.Parse(heightTextBox.Text))));
            }
            catch { }
            // Same remove-then-add as the width handler, keeping the current width.
            imageSizes.Remove(ImageSizeType.Custom);
            imageSizes.Add(ImageSizeType.Custom, new Size(current.Width, updatedHeight));
            heightTextBox.Text = updatedHeight.ToString();
        }

        /// <summary>
        /// Same popup pattern as the size box, listing the four formats with the current one
        /// highlighted.
        /// </summary>
        private void OnImageTypeTextBoxButtonClick(object sender, EventArgs e)
        {
            TreeListPopup popupImageFormat = new TreeListPopup();
            popupImageFormat.RightToLeft = imageTypeTextBox.RightToLeft;
            popupImageFormat.ThemeChanged(theme);
            popupImageFormat.Tree.Columns.Add(new TreeList.Column());
            LabeledItem<ImageFormat> selected = null;
            foreach (LabeledItem<ImageFormat> item in imageFormatLabels)
            {
                if (imageFormat == item.Item)
                {
                    selected = item;
                    break;
                }
            }
            popupImageFormat.Tree.RowData = imageFormatLabels;
            if (selected != null)
                popupImageFormat.Tree.Selected = new object[] { selected };
            popupImageFormat.ItemSelected += new TreeListPopup.ItemSelectedEventHandler(OnPopupImageFormatItemSelected);
            popupImageFormat.Popup(imageTypeTextBox.Parent.RectangleToScreen(imageTypeTextBox.Bounds));
        }

        /// <summary>
        /// Writes the static field at once, so the picked format carries over to the next dialog
        /// even if this one is cancelled.
        /// </summary>
        private void OnPopupImageFormatItemSelected(object sender, TreeListPopup.ItemSelectedEventArgs e)
        {
            LabeledItem<ImageFormat> labeledItem = (LabeledItem<ImageFormat>)e.Item;

            imageFormat = labeledItem.Item;
            imageTypeTextBox.Text = labeledItem.ToString();
        }

        /// <summary>
        /// The saving check prevents OK from closing the window during a save, even after
        /// validation passes.
        /// </summary>
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            if (ProcessOkButton() && !saving)
            {
                // Remembered only when the dialog actually closes; failed validation leaves
                // windowSize alone.
                windowSize = Size;
                // Copies the button's designer DialogResult of OK so ShowDialog returns it.
                DialogResult = okButton.DialogResult;
                Close();
            }
        }

        /// <summary>
        /// Bound to the Cancel button and, through CancelButton, to the Escape key.
        /// </summary>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            // During a save Cancel only raises the flag the job reads through Cancelled. The
            // window stays open until the job sets Saving to false.
            if (saving)
            {
                cancelled = true;
            }
            else
            {
                // Cancel also remembers the window size, so the next dialog opens the same size
                // either way.
                windowSize = Size;
                DialogResult = cancelButton.DialogResult;
                Close();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Called from the constructor and the ImageSizes setter. Each label is the resource text
        /// plus pixels, for example Medium becomes its text followed by " (800 x 480)".
        /// </summary>
        private void RefreshImageSizeLabels()
        {
            imageSizeLabels.Clear();
            // Walks the enum rather than the dictionary so the list always follows declaration
            // order. Types missing from ImageSizes get no label.
            foreach (ImageSizeType sizeType in Enum.GetValues(typeof(ImageSizeType)))
            {
                if (imageSizes.ContainsKey(sizeType))
                {
                    // Stays empty for Custom, whose label is the resource text alone.
                    string extraText = "";
                    Size size = imageSizes[sizeType];

                    // Presets show their pixels in the label. Custom instead fills the width and
                    // height boxes, because its size is edited there.
                    if (sizeType != ImageSizeType.Custom)
                    {
                        extraText = " (" + size.Width + " x " + size.Height + ")";
                    }
                    else
                    {
                        widthTextBox.Text = size.Width.ToString();
                        heightTextBox.Text = size.Height.ToString();
                    }
                    // ResourceManager.GetString returns null for a missing key, and null
                    // concatenated with a string gives just the string, so such a label shows only
                    // the pixel part.
                    imageSizeLabels.Add(new LabeledItem<ImageSizeType>(sizeType,
                        Common.Properties.Resources.ResourceManager.GetString("ImageSize_" + sizeType.ToString() + "_Text") + extraText));
                }
            }

            // Relabels the size box, since the list it was chosen from has just been rebuilt.
            sizeTextBox.Text = LabeledItem<ImageSizeType>.LabelForItem(imageSize, imageSizeLabels);
        }

        /// <summary>
        /// Called whenever imageSize changes so the custom boxes appear only with Custom.
        /// </summary>
        private void RefreshCustomText()
        {
            // The width, "x" and height controls share one row and appear only for Custom.
            widthTextBox.Visible = imageSize == ImageSizeType.Custom;
            byLabel.Visible = imageSize == ImageSizeType.Custom;
            heightTextBox.Visible = imageSize == ImageSizeType.Custom;
        }

        /// <summary>
        /// Extension appended to the file name in ProcessOkButton. It must stay in step with
        /// imageExtensions.
        /// </summary>
        private string ImageExtension
        {
            get
            {
                // ImageFormat is compared by reference against the static instances. Any format
                // other than Bmp, Jpeg or Tiff is saved as ".png".
                if (imageFormat == ImageFormat.Bmp)
                    return ".bmp";
                if (imageFormat == ImageFormat.Jpeg)
                    return ".jpg";
                if (imageFormat == ImageFormat.Tiff)
                    return ".tif";
                return ".png";
            }
        }

        /// <summary>
        /// Callable from any thread. Any exception, for example from Invoke once the window is
        /// gone, is swallowed so the worker keeps running.
        /// </summary>
        private void SetStatusText(string text)
        {
            try
            {
                // Invoke blocks the worker thread until the UI thread has run this method again.
                // On that second pass InvokeRequired is false and the label is set.
                if (labelStatus.InvokeRequired)
                    this.Invoke(new SetStatusTextCallback(this.SetStatusText), new object[] { text });
                else
                    labelStatus.Text = text;
            }
            catch { }
        }

        private delegate void SetStatusTextCallback(string text);

        /// <summary>
        /// Updates the percent complete safely.  This is thread-safe.
        /// </summary>
        private void SetPercentComplete(float percent)
        {
            // The clamp runs before Invoke, so the UI-thread pass gets a value already in range.
            try
            {
                // Progress is a fraction of 0..1, so 1.5 shows as 1 and -0.2 as 0.
                percent = Math.Max(0, Math.Min(1, percent));

                // Updates made before the form is shown are dropped, not queued.
                if (this.Visible)   // Don't do the following unless it's visible
                {
                    // The check is on the progress bar, but Invoke runs on the form, which shares
                    // the UI thread.
                    if (progressStatus.InvokeRequired)
                        this.Invoke(new SetPercentCompleteCallback(this.SetPercentComplete), new object[] { percent });
                    else
                        progressStatus.Percent = percent;
                }
            }
            catch { }
        }

        private delegate void SetPercentCompleteCallback(float percent);




        /// <summary>
        /// Callable from any thread. True disables every input and OK and shows the status row, and
        /// false reverses it.
        /// </summary>
        private void SetSaving(bool bSaving)
        {
            try
            {
                // While the form is hidden the call is ignored and saving stays unchanged.
                if (this.Visible)
                {
                    // Like the other setters, the call goes back through Invoke and completes on
                    // the UI thread.
                    if (progressStatus.InvokeRequired)
                        this.Invoke(new SetSavingCallback(this.SetSaving), new object[] { bSaving });
                    else
                    {
                        // Only written on the UI thread. OnClosing and the Cancel button read it
                        // there.
                        saving = bSaving;

                        // The labels are disabled too, so the whole form looks greyed out.
                        saveInLabel.Enabled = !saving;
                        folderTextBox.Enabled = !saving;
                        fileNameLabel.Enabled = !saving;
                        fileNameTextBox.Enabled = !saving;
                        upFolderButton.Enabled = !saving;
                        sizeLabel.Enabled = !saving;
                        sizeTextBox.Enabled = !saving;
                        widthTextBox.Enabled = !saving;
                        byLabel.Enabled = !saving;
                        heightTextBox.Enabled = !saving;
                        imageTypeLabel.Enabled = !saving;
                        imageTypeTextBox.Enabled = !saving;
                        // The Cancel button is left enabled on purpose so the user can still
                        // request cancellation during a save.
                        okButton.Enabled = !saving;

                        // The status label and progress bar occupy the otherwise empty fifth table
                        // row and appear only during a save.
                        labelStatus.Visible = saving;
                        progressStatus.Visible = saving;
                        // Moves focus off the controls that were just disabled.
                        progressStatus.Focus();
                    }
                }
            }
            catch { }
        }

        private delegate void SetSavingCallback(bool bSaving);
        #endregion

        #region Toolstrip designer code
        /// <summary>
        /// Holds the tooltip, so it is disposed together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Static, so every dialog opens at the size the previous one had when it closed with OK or
        /// Cancel.
        /// </summary>
        private static Size windowSize = new System.Drawing.Size(515, 230);
        /// <summary>
        /// Static, so the last format picked carries over to the next dialog opened in this
        /// process, and the constructor shows it instead of always Png.
        /// </summary>
        private static System.Drawing.Imaging.ImageFormat imageFormat = ImageFormat.Png;
        /// <summary>
        /// Known extensions stripped from typed or assigned names so the chosen format's extension
        /// is not appended twice. It must cover every value ImageExtension can return.
        /// </summary>
        private static string[] imageExtensions = new string[] { ".bmp", ".jpg", ".tif", ".png" };

        /// <summary>
        /// Disposes the components container before the base form releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the controls in a 6-column, 5-row table. The 106 px label column, a stretching
        /// middle column, and 54, 20, 54 and 24 px columns fit the width box, "x", height box and
        /// up-folder button.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.okButton = new DravoVanSoftware.Common.Visuals.Button();
            this.cancelButton = new DravoVanSoftware.Common.Visuals.Button();
            this.upFolderButton = new DravoVanSoftware.Common.Visuals.Button();
            this.folderTextBox = new DravoVanSoftware.Common.Visuals.TextBox();
            this.saveInLabel = new System.Windows.Forms.Label();
            this.fileNameLabel = new System.Windows.Forms.Label();
            this.fileNameTextBox = new DravoVanSoftware.Common.Visuals.TextBox();
            this.sizeLabel = new System.Windows.Forms.Label();
            this.sizeTextBox = new DravoVanSoftware.Common.Visuals.TextBox();
            this.heightTextBox = new DravoVanSoftware.Common.Visuals.TextBox();
            this.widthTextBox = new DravoVanSoftware.Common.Visuals.TextBox();
            this.byLabel = new System.Windows.Forms.Label();
            this.imageTypeLabel = new System.Windows.Forms.Label();
            this.imageTypeTextBox = new DravoVanSoftware.Common.Visuals.TextBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.progressStatus = new DravoVanSoftware.Common.Visuals.ProgressBar();
            this.labelStatus = new System.Windows.Forms.Label();
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
            this.okButton.BackColor = Color.Transparent;
            this.okButton.BorderColor = Color.FromArgb(100, 40, 50, 120);
            this.okButton.CenterImage = null;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.HyperlinkStyle = false;
            this.okButton.ImageMargin = 2;
            this.okButton.LeftImage = null;
            this.okButton.Location = new System.Drawing.Point(461, 170);
            this.okButton.Name = "okButton";
            this.okButton.PushStyle = true;
            this.okButton.RightImage = null;
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 9;
            this.okButton.Text = "Ok";
            this.okButton.TextAlign = System.Drawing.StringAlignment.Center;
            this.okButton.TextLeftMargin = 2;
            this.okButton.TextRightMargin = 2;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
            this.cancelButton.BackColor = Color.Transparent;
            this.cancelButton.BorderColor = Color.FromArgb(100, 40, 50, 120);
            this.cancelButton.CenterImage = null;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.HyperlinkStyle = false;
            this.cancelButton.ImageMargin = 2;
            this.cancelButton.LeftImage = null;
            this.cancelButton.Location = new System.Drawing.Point(542, 170);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.PushStyle = true;
            this.cancelButton.RightImage = null;
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 10;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.TextAlign = System.Drawing.StringAlignment.Center;
            this.cancelButton.TextLeftMargin = 2;
            this.cancelButton.TextRightMargin = 2;
            // 
            // upFolderButton
            // 
            this.upFolderButton.BackColor = Color.Transparent;
            this.upFolderButton.BorderColor = Color.FromArgb(100, 40, 50, 120);
            this.upFolderButton.CenterImage = null;
            this.upFolderButton.DialogResult = DialogResult.None;
            this.upFolderButton.HyperlinkStyle = false;
            this.upFolderButton.ImageMargin = 2;
            this.upFolderButton.LeftImage = null;
            this.upFolderButton.Location = new System.Drawing.Point(584, 0);
            this.upFolderButton.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.upFolderButton.Name = "upFolderButton";
            this.upFolderButton.PushStyle = true;
            this.upFolderButton.RightImage = null;
            this.upFolderButton.Size = new System.Drawing.Size(21, 23);
            this.upFolderButton.TabIndex = 13;
            this.upFolderButton.TextAlign = System.Drawing.StringAlignment.Center;
            this.upFolderButton.TextLeftMargin = 2;
            this.upFolderButton.TextRightMargin = 2;
            // 
            // folderTextBox
            // 
            this.folderTextBox.AcceptsReturn = false;
            this.folderTextBox.AcceptsTab = false;
            this.folderTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.folderTextBox.BackColor = Color.White;
            this.folderTextBox.BorderColor = Color.FromArgb(123, 114, 108);
            this.tableLayoutPanelMain.SetColumnSpan(this.folderTextBox, 4);
            this.folderTextBox.Location = new System.Drawing.Point(106, 2);
            this.folderTextBox.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.folderTextBox.Multiline = false;
            this.folderTextBox.Name = "folderTextBox";
            this.folderTextBox.ReadOnly = false;
            this.folderTextBox.ReadOnlyColor = Color.FromKnownColor(KnownColor.Control);
            this.folderTextBox.ReadOnlyTextColor = Color.FromKnownColor(KnownColor.ControlLight);
            this.folderTextBox.Size = new System.Drawing.Size(475, 19);
            this.folderTextBox.TabIndex = 12;
            this.folderTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // saveInLabel
            // 
            this.saveInLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.saveInLabel.Location = new System.Drawing.Point(0, 5);
            this.saveInLabel.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.saveInLabel.Name = "saveInLabel";
            this.saveInLabel.Size = new System.Drawing.Size(106, 16);
            this.saveInLabel.TabIndex = 11;
            this.saveInLabel.Text = "Save in:";
            // 
            // fileNameLabel
            // 
            this.fileNameLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.fileNameLabel.Location = new System.Drawing.Point(0, 29);
            this.fileNameLabel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.fileNameLabel.Name = "fileNameLabel";
            this.fileNameLabel.Size = new System.Drawing.Size(106, 16);
            this.fileNameLabel.TabIndex = 0;
            this.fileNameLabel.Text = "File name:";
            // 
            // fileNameTextBox
            // 
            this.fileNameTextBox.AcceptsReturn = false;
            this.fileNameTextBox.AcceptsTab = false;
            this.fileNameTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.fileNameTextBox.BackColor = Color.White;
            this.fileNameTextBox.BorderColor = Color.FromArgb(123, 114, 108);
            this.fileNameTextBox.ButtonImage = null;
            this.tableLayoutPanelMain.SetColumnSpan(this.fileNameTextBox, 4);
            this.fileNameTextBox.Location = new System.Drawing.Point(106, 26);
            this.fileNameTextBox.Margin = new System.Windows.Forms.Padding(0);
            this.fileNameTextBox.Multiline = false;
            this.fileNameTextBox.Name = "fileNameTextBox";
            this.fileNameTextBox.ReadOnly = false;
            this.fileNameTextBox.ReadOnlyColor = Color.FromKnownColor(KnownColor.Control);
            this.fileNameTextBox.ReadOnlyTextColor = Color.FromKnownColor(KnownColor.ControlLight);
            this.fileNameTextBox.Size = new System.Drawing.Size(475, 19);
            this.fileNameTextBox.TabIndex = 1;
            this.fileNameTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // sizeLabel
            // 
            this.sizeLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.sizeLabel.Location = new System.Drawing.Point(0, 53);
            this.sizeLabel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sizeLabel.Name = "sizeLabel";
            this.sizeLabel.Size = new System.Drawing.Size(106, 16);
            this.sizeLabel.TabIndex = 2;
            this.sizeLabel.Text = "Size:";
            // 
            // sizeTextBox
            // 
            this.sizeTextBox.AcceptsReturn = false;
            this.sizeTextBox.AcceptsTab = false;
            this.sizeTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.sizeTextBox.BackColor = Color.White;
            this.sizeTextBox.BorderColor = Color.FromArgb(123, 114, 108);
            this.sizeTextBox.Location = new System.Drawing.Point(106, 50);
            this.sizeTextBox.Margin = new System.Windows.Forms.Padding(0);
            this.sizeTextBox.Multiline = false;
            this.sizeTextBox.Name = "sizeTextBox";
            this.sizeTextBox.ReadOnly = true;
            this.sizeTextBox.ReadOnlyColor = Color.FromKnownColor(KnownColor.Control);
            this.sizeTextBox.ReadOnlyTextColor = Color.FromKnownColor(KnownColor.ControlLight);
            this.sizeTextBox.Size = new System.Drawing.Size(347, 19);
            this.sizeTextBox.TabIndex = 3;
            this.sizeTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // heightTextBox
            // 
            this.heightTextBox.AcceptsReturn = false;
            this.heightTextBox.AcceptsTab = false;
            this.heightTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.heightTextBox.BackColor = Color.White;
            this.heightTextBox.BorderColor = Color.FromArgb(123, 114, 108);
            this.heightTextBox.ButtonImage = null;
            this.heightTextBox.Location = new System.Drawing.Point(527, 50);
            this.heightTextBox.Margin = new System.Windows.Forms.Padding(0);
            this.heightTextBox.Multiline = false;
            this.heightTextBox.Name = "heightTextBox";
            this.heightTextBox.ReadOnly = false;
            this.heightTextBox.ReadOnlyColor = Color.FromKnownColor(KnownColor.Control);
            this.heightTextBox.ReadOnlyTextColor = Color.FromKnownColor(KnownColor.ControlLight);
            this.heightTextBox.Size = new System.Drawing.Size(54, 19);
            this.heightTextBox.TabIndex = 6;
            this.heightTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.heightTextBox.Visible = false;
            // 
            // widthTextBox
            // 
            this.widthTextBox.AcceptsReturn = false;
            this.widthTextBox.AcceptsTab = false;
            this.widthTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.widthTextBox.BackColor = Color.White;
            this.widthTextBox.BorderColor = Color.FromArgb(123, 114, 108);
            this.widthTextBox.ButtonImage = null;
            this.widthTextBox.Location = new System.Drawing.Point(456, 50);
            this.widthTextBox.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.widthTextBox.Multiline = false;
            this.widthTextBox.Name = "widthTextBox";
            this.widthTextBox.ReadOnly = false;
            this.widthTextBox.ReadOnlyColor = Color.FromKnownColor(KnownColor.Control);
            this.widthTextBox.ReadOnlyTextColor = Color.FromKnownColor(KnownColor.ControlLight);
            this.widthTextBox.Size = new System.Drawing.Size(51, 19);
            this.widthTextBox.TabIndex = 4;
            this.widthTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.widthTextBox.Visible = false;
            // 
            // byLabel
            // 
            this.byLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.byLabel.Location = new System.Drawing.Point(507, 53);
            this.byLabel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.byLabel.Name = "byLabel";
            this.byLabel.Size = new System.Drawing.Size(20, 16);
            this.byLabel.TabIndex = 5;
            this.byLabel.Text = "x";
            this.byLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.byLabel.Visible = false;
            // 
            // imageTypeLabel
            // 
            this.imageTypeLabel.Location = new System.Drawing.Point(0, 77);
            this.imageTypeLabel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.imageTypeLabel.Name = "imageTypeLabel";
            this.imageTypeLabel.Size = new System.Drawing.Size(100, 16);
            this.imageTypeLabel.TabIndex = 7;
            this.imageTypeLabel.Text = "Type:";
            // 
            // imageTypeTextBox
            // 
            this.imageTypeTextBox.AcceptsReturn = false;
            this.imageTypeTextBox.AcceptsTab = false;
            this.imageTypeTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.imageTypeTextBox.BackColor = Color.White;
            this.imageTypeTextBox.BorderColor = Color.FromArgb(123, 114, 108);
            this.imageTypeTextBox.Location = new System.Drawing.Point(106, 74);
            this.imageTypeTextBox.Margin = new System.Windows.Forms.Padding(0);
            this.imageTypeTextBox.Multiline = false;
            this.imageTypeTextBox.Name = "imageTypeTextBox";
            this.imageTypeTextBox.ReadOnly = true;
            this.imageTypeTextBox.ReadOnlyColor = Color.FromKnownColor(KnownColor.Control);
            this.imageTypeTextBox.ReadOnlyTextColor = Color.FromKnownColor(KnownColor.ControlLight);
            this.imageTypeTextBox.Size = new System.Drawing.Size(347, 19);
            this.imageTypeTextBox.TabIndex = 8;
            this.imageTypeTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // progressStatus
            // 
            this.progressStatus.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.progressStatus.AnimateSpeedMs = 200;
            this.progressStatus.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanelMain.SetColumnSpan(this.progressStatus, 4);
            this.progressStatus.Location = new System.Drawing.Point(456, 104);
            this.progressStatus.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.progressStatus.Name = "progressStatus";
            this.progressStatus.Percent = 0;
            this.progressStatus.Size = new System.Drawing.Size(149, 20);
            this.progressStatus.TabIndex = 14;
            this.progressStatus.Visible = false;
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.tableLayoutPanelMain.SetColumnSpan(this.labelStatus, 2);
            this.labelStatus.Location = new System.Drawing.Point(0, 107);
            this.labelStatus.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(453, 16);
            this.labelStatus.TabIndex = 15;
            this.labelStatus.Visible = false;
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            this.tableLayoutPanelMain.ColumnCount = 6;
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 106F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 54F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 54F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanelMain.Controls.Add(this.saveInLabel, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.progressStatus, 2, 4);
            this.tableLayoutPanelMain.Controls.Add(this.labelStatus, 0, 4);
            this.tableLayoutPanelMain.Controls.Add(this.folderTextBox, 1, 0);
            this.tableLayoutPanelMain.Controls.Add(this.upFolderButton, 5, 0);
            this.tableLayoutPanelMain.Controls.Add(this.imageTypeTextBox, 1, 3);
            this.tableLayoutPanelMain.Controls.Add(this.imageTypeLabel, 0, 3);
            this.tableLayoutPanelMain.Controls.Add(this.fileNameLabel, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.fileNameTextBox, 1, 1);
            this.tableLayoutPanelMain.Controls.Add(this.heightTextBox, 4, 2);
            this.tableLayoutPanelMain.Controls.Add(this.byLabel, 3, 2);
            this.tableLayoutPanelMain.Controls.Add(this.sizeLabel, 0, 2);
            this.tableLayoutPanelMain.Controls.Add(this.widthTextBox, 2, 2);
            this.tableLayoutPanelMain.Controls.Add(this.sizeTextBox, 1, 2);
            this.tableLayoutPanelMain.Location = new System.Drawing.Point(12, 11);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            this.tableLayoutPanelMain.RowCount = 5;
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanelMain.Size = new System.Drawing.Size(605, 139);
            this.tableLayoutPanelMain.TabIndex = 16;
            // 
            // SaveImageDialog
            // 
            AcceptButton = this.okButton;
            CancelButton = this.cancelButton;
            ClientSize = new System.Drawing.Size(629, 198);
            Controls.Add(this.tableLayoutPanelMain);
            Controls.Add(this.okButton);
            Controls.Add(this.cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SaveImageDialog";
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Save Image";
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Designer code
        private TextBox folderTextBox;
        private System.Windows.Forms.Label saveInLabel;
        private System.Windows.Forms.Label fileNameLabel;
        private TextBox fileNameTextBox;
        private System.Windows.Forms.Label sizeLabel;
        /// <summary>
        /// Read-only, so a size is chosen only through its popup button.
        /// </summary>
        private TextBox sizeTextBox;
        private TextBox heightTextBox;
        private TextBox widthTextBox;
        private System.Windows.Forms.Label byLabel;
        private System.Windows.Forms.Label imageTypeLabel;
        /// <summary>
        /// Read-only, so a format is chosen only through its popup button.
        /// </summary>
        private TextBox imageTypeTextBox;
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Protected, so derived dialogs that override ProcessOkButton can also reach the OK and
        /// Cancel buttons.
        /// </summary>
        protected Button okButton;
        protected Button cancelButton;
        /// <summary>
        /// Hidden until SetSaving shows it, and filled by SetPercentComplete.
        /// </summary>
        private ProgressBar progressStatus;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private Button upFolderButton;
        #endregion
    }
}
