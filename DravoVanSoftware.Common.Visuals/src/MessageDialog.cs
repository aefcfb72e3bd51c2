using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.Common.Visuals
{
   /// <summary>
   /// A themed dialog that matches the functionality of the MessageBox class.
   /// </summary>
   public class MessageDialog : System.Windows.Forms.Form
   {
      /// <summary>
      /// Bounds for the label width. The minimum applies to the measured text, and the maximum caps
      /// the wrap width before the image is subtracted.
      /// </summary>
      private const int minWidth = 260, maxWidth = 540;

      // Set according to current theme and applied to MessageDialog windows
      static private ITheme theme = null;

      // Padding for image, if used
      static private Size imagePadding = new Size(10, 10);

      // Padding for label, if used
      static private Size textPadding = new Size(10, 10);

      #region Class members 
      private System.ComponentModel.IContainer components = null;
      private DravoVanSoftware.Common.Visuals.Button btnOK;
      private DravoVanSoftware.Common.Visuals.Button btnCancel;
      private DravoVanSoftware.Common.Visuals.Button btnAbort;
      private DravoVanSoftware.Common.Visuals.Button btnRetry;
      private DravoVanSoftware.Common.Visuals.Button btnIgnore;
      private DravoVanSoftware.Common.Visuals.Button btnYes;
      private DravoVanSoftware.Common.Visuals.Button btnNo;
      private System.Windows.Forms.Label labelText;
      private System.Drawing.Image image;
      #endregion

      #region Private methods

      protected override void Dispose( bool disposing )
      {
         if(disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.btnOK = new DravoVanSoftware.Common.Visuals.Button();
         this.btnCancel = new DravoVanSoftware.Common.Visuals.Button();
         this.btnAbort = new DravoVanSoftware.Common.Visuals.Button();
         this.btnRetry = new DravoVanSoftware.Common.Visuals.Button();
         this.btnIgnore = new DravoVanSoftware.Common.Visuals.Button();
         this.btnYes = new DravoVanSoftware.Common.Visuals.Button();
         this.btnNo = new DravoVanSoftware.Common.Visuals.Button();
         this.labelText = new System.Windows.Forms.Label();
         this.SuspendLayout();
         // 
         // btnOK
         // 
         this.btnOK.BackColor = System.Drawing.Color.Transparent;
         this.btnOK.BorderColor = System.Drawing.Color.FromArgb(100, 40, 50, 120);
         this.btnOK.CenterImage = null;
         this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.btnOK.HyperlinkStyle = false;
         this.btnOK.ImageMargin = 2;
         this.btnOK.LeftImage = null;
         this.btnOK.Location = new System.Drawing.Point(12, 112);
         this.btnOK.Name = "btnOK";
         this.btnOK.PushStyle = true;
         this.btnOK.RightImage = null;
         this.btnOK.Size = new System.Drawing.Size(73, 23);
         this.btnOK.TabIndex = 0;
         this.btnOK.Text = "OK";
         this.btnOK.TextAlign = System.Drawing.StringAlignment.Center;
         this.btnOK.TextLeftMargin = 2;
         this.btnOK.TextRightMargin = 2;
         this.btnOK.Visible = false;
         // 
         // btnCancel
         // 
         this.btnCancel.BackColor = System.Drawing.Color.Transparent;
         this.btnCancel.BorderColor = System.Drawing.Color.FromArgb(100, 40, 50, 120);
         this.btnCancel.CenterImage = null;
         this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnCancel.HyperlinkStyle = false;
         this.btnCancel.ImageMargin = 2;
         this.btnCancel.LeftImage = null;
         this.btnCancel.Location = new System.Drawing.Point(91, 112);
         this.btnCancel.Name = "btnCancel";
         this.btnCancel.PushStyle = true;
         this.btnCancel.RightImage = null;
         this.btnCancel.Size = new System.Drawing.Size(73, 23);
         this.btnCancel.TabIndex = 1;
         this.btnCancel.Text = "Cancel";
         this.btnCancel.TextAlign = System.Drawing.StringAlignment.Center;
         this.btnCancel.TextLeftMargin = 2;
         this.btnCancel.TextRightMargin = 2;
         this.btnCancel.Visible = false;
         // 
         // btnAbort
         // 
         this.btnAbort.BackColor = System.Drawing.Color.Transparent;
         this.btnAbort.BorderColor = System.Drawing.Color.FromArgb(100, 40, 50, 120);
         this.btnAbort.CenterImage = null;
         this.btnAbort.DialogResult = System.Windows.Forms.DialogResult.Abort;
         this.btnAbort.HyperlinkStyle = false;
         this.btnAbort.ImageMargin = 2;
         this.btnAbort.LeftImage = null;
         this.btnAbort.Location = new System.Drawing.Point(170, 112);
         this.btnAbort.Name = "btnAbort";
         this.btnAbort.PushStyle = true;
         this.btnAbort.RightImage = null;
         this.btnAbort.Size = new System.Drawing.Size(73, 23);
         this.btnAbort.TabIndex = 2;
         this.btnAbort.Text = "Abort";
         this.btnAbort.TextAlign = System.Drawing.StringAlignment.Center;
         this.btnAbort.TextLeftMargin = 2;
         this.btnAbort.TextRightMargin = 2;
         this.btnAbort.Visible = false;
         // 
         // btnRetry
         // 
         this.btnRetry.BackColor = System.Drawing.Color.Transparent;
         this.btnRetry.BorderColor = System.Drawing.Color.FromArgb(100, 40, 50, 120);
         this.btnRetry.CenterImage = null;
         this.btnRetry.DialogResult = System.Windows.Forms.DialogResult.Retry;
         this.btnRetry.HyperlinkStyle = false;
         this.btnRetry.ImageMargin = 2;
         this.btnRetry.LeftImage = null;
         this.btnRetry.Location = new System.Drawing.Point(249, 112);
         this.btnRetry.Name = "btnRetry";
         this.btnRetry.PushStyle = true;
         this.btnRetry.RightImage = null;
         this.btnRetry.Size = new System.Drawing.Size(73, 23);
         this.btnRetry.TabIndex = 3;
         this.btnRetry.Text = "Retry";
         this.btnRetry.TextAlign = System.Drawing.StringAlignment.Center;
         this.btnRetry.TextLeftMargin = 2;
         this.btnRetry.TextRightMargin = 2;
         this.btnRetry.Visible = false;
         // 
         // btnIgnore
         // 
         this.btnIgnore.BackColor = System.Drawing.Color.Transparent;
         this.btnIgnore.BorderColor = System.Drawing.Color.FromArgb(100, 40, 50, 120);
         this.btnIgnore.CenterImage = null;
         this.btnIgnore.DialogResult = System.Windows.Forms.DialogResult.Ignore;
         this.btnIgnore.HyperlinkStyle = false;
         this.btnIgnore.ImageMargin = 2;
         this.btnIgnore.LeftImage = null;
         this.btnIgnore.Location = new System.Drawing.Point(328, 112);
         this.btnIgnore.Name = "btnIgnore";
         this.btnIgnore.PushStyle = true;
         this.btnIgnore.RightImage = null;
         this.btnIgnore.Size = new System.Drawing.Size(73, 23);
         this.btnIgnore.TabIndex = 4;
         this.btnIgnore.Text = "Ignore";
         this.btnIgnore.TextAlign = System.Drawing.StringAlignment.Center;
         this.btnIgnore.TextLeftMargin = 2;
         this.btnIgnore.TextRightMargin = 2;
         this.btnIgnore.Visible = false;
         // 
         // btnYes
         // 
         this.btnYes.BackColor = System.Drawing.Color.Transparent;
         this.btnYes.BorderColor = System.Drawing.Color.FromArgb(100, 40, 50, 120);
         this.btnYes.CenterImage = null;
         this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
         this.btnYes.HyperlinkStyle = false;
         this.btnYes.ImageMargin = 2;
         this.btnYes.LeftImage = null;
         this.btnYes.Location = new System.Drawing.Point(407, 112);
         this.btnYes.Name = "btnYes";
         this.btnYes.PushStyle = true;
         this.btnYes.RightImage = null;
         this.btnYes.Size = new System.Drawing.Size(73, 23);
         this.btnYes.TabIndex = 5;
         this.btnYes.Text = "Yes";
         this.btnYes.TextAlign = System.Drawing.StringAlignment.Center;
         this.btnYes.TextLeftMargin = 2;
         this.btnYes.TextRightMargin = 2;
         this.btnYes.Visible = false;
         // 
         // btnNo
         // 
         this.btnNo.BackColor = System.Drawing.Color.Transparent;
         this.btnNo.BorderColor = System.Drawing.Color.FromArgb(100, 40, 50, 120);
         this.btnNo.CenterImage = null;
         this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
         this.btnNo.HyperlinkStyle = false;
         this.btnNo.ImageMargin = 2;
         this.btnNo.LeftImage = null;
         this.btnNo.Location = new System.Drawing.Point(486, 112);
         this.btnNo.Name = "btnNo";
         this.btnNo.PushStyle = true;
         this.btnNo.RightImage = null;
         this.btnNo.Size = new System.Drawing.Size(73, 23);
         this.btnNo.TabIndex = 6;
         this.btnNo.Text = "No";
         this.btnNo.TextAlign = System.Drawing.StringAlignment.Center;
         this.btnNo.TextLeftMargin = 2;
         this.btnNo.TextRightMargin = 2;
         this.btnNo.Visible = false;
         // 
         // labelText
         // 
         this.labelText.Location = new System.Drawing.Point(12, 9);
         this.labelText.Name = "labelText";
         this.labelText.Size = new System.Drawing.Size(547, 72);
         this.labelText.TabIndex = 7;
         // 
         // MessageDialog
         // 
         this.AcceptButton = this.btnOK;
         this.CancelButton = this.btnCancel;
         this.ClientSize = new System.Drawing.Size(576, 149);
         this.Controls.Add(this.labelText);
         this.Controls.Add(this.btnNo);
         this.Controls.Add(this.btnYes);
         this.Controls.Add(this.btnIgnore);
         this.Controls.Add(this.btnRetry);
         this.Controls.Add(this.btnAbort);
         this.Controls.Add(this.btnCancel);
         this.Controls.Add(this.btnOK);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.KeyPreview = true;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "MessageDialog";
         this.RightToLeftLayout = true;
         this.ShowIcon = false;
         this.ShowInTaskbar = false;
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
         this.Text = "Message";
         this.TopMost = false; // Dialog does not appear on top.
         this.ResumeLayout(false);

      }
      #endregion


      /// <summary>
      /// Default (and only) constructor...
      /// </summary>
      public MessageDialog()
      {
         InitializeComponent();
         this.Icon = DravoVanSoftware.Common.Properties.Resources.Icon_Application;
            
         // Add a Click event handler for all of the buttons...
         btnOK.Click += new System.EventHandler(btn_Click);
         btnCancel.Click += new System.EventHandler(btn_Click);
         btnAbort.Click += new System.EventHandler(btn_Click);
         btnRetry.Click += new System.EventHandler(btn_Click);
         btnIgnore.Click += new EventHandler(this.btn_Click);
         btnYes.Click += new System.EventHandler(btn_Click);
         btnNo.Click += new System.EventHandler(btn_Click);

         // Set the text appropriately
         btnOK.Text = CommonResources.Text.ActionOk;
         btnCancel.Text = CommonResources.Text.ActionCancel;
         btnAbort.Text = CommonResources.Text.ActionAbort;
         btnRetry.Text = CommonResources.Text.ActionRetry;
         btnIgnore.Text = CommonResources.Text.ActionIgnore;
         btnYes.Text = CommonResources.Text.ActionYes;
         btnNo.Text = CommonResources.Text.ActionNo;

         // Together with RightToLeftLayout set in the designer, a right-to-left UI culture mirrors
         // the dialog.
         RightToLeft = System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;

         if (theme != null)
         {
            BackColor = theme.Control;
            labelText.ForeColor = theme.ControlText;
         }
      }

      /// <summary>
      /// Modify the object so that it changes appearance when the theme changes.
      /// </summary>
      /// <param name="visualTheme"></param>
      public static void ThemeChanged(ITheme visualTheme)
      {
         // Stored for dialogs created later. An open dialog keeps its colors, but its button row
         // reads the theme on every paint.
         theme = visualTheme;
      }

      #region Public methods

      /// <summary>
      /// Set the image for the left of the dialog...
      /// </summary>
      public Image Image
      {
         set
         {
            image = value;
            // Label size depends on both the image and the text, so each setter recalculates the
            // layout.
            PositionTextLabel();
         }
      }

      /// <summary>
      /// Set the text for the dialog (in the label control near the image, if any)...
      /// </summary>
      public string LabelText
      {
         set
         {
            labelText.Text = value;
            PositionTextLabel();
         }
      }

      /// <summary>
      /// Set the buttons for the dialog...
      /// </summary>
      public MessageBoxButtons Buttons
      {
         set
         {
            Button[] buttons = null;
            switch(value)
            {
               case MessageBoxButtons.AbortRetryIgnore:
                  buttons = new Button[]{ btnAbort, btnRetry, btnIgnore };
                  this.AcceptButton = btnAbort;
                  break;
               case MessageBoxButtons.OK:
                  buttons = new Button[]{ btnOK };
                  // With only OK, both Enter and Escape press OK.
                  this.AcceptButton = this.CancelButton = btnOK;
                  break;
               case MessageBoxButtons.OKCancel:
                  buttons = new Button[]{ btnOK, btnCancel };
                  this.AcceptButton = btnOK;
                  this.CancelButton = btnCancel;
                  break;
               case MessageBoxButtons.RetryCancel:
                  buttons = new Button[]{ btnRetry, btnCancel };
                  this.AcceptButton = btnRetry;
                  this.CancelButton = btnCancel;
                  break;
               case MessageBoxButtons.YesNo:
                  buttons = new Button[]{ btnYes, btnNo };
                  this.AcceptButton = btnYes;
                  break;
               case MessageBoxButtons.YesNoCancel:
                  buttons = new Button[]{ btnYes, btnNo, btnCancel };
                  this.AcceptButton = btnYes;
                  this.CancelButton = btnCancel;
                  break;
            }
            // A value outside these cases shows no buttons.
            if(buttons != null)
            {
               ShowAndCenterButtons(buttons);
            }
         }
      }
      #endregion

      #region Private event handlers
      /// <summary>
      /// For any click on a button in the dialog...
      /// </summary>
      /// <param name="sender">object that raised the event.</param>
      /// <param name="e">arguments associated with the event.</param>
      private void btn_Click(object sender, System.EventArgs e)
      {
         // The result comes from each button's DialogResult set in the designer.
         this.DialogResult = ((Button)sender).DialogResult;
         this.Close();
      }
      #endregion

      #region Protected methods
      /// <summary>
      /// Draw the button row background and the image each time.
      /// </summary>
      /// <param name="e">The paint event args.</param>
      protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
      {
         base.OnPaint(e);
         // Drawn after the base paint so the row lies over the form background.
         DrawButtonRowBackground(e.Graphics, this, theme);
         if (image != null)
            e.Graphics.DrawImage(image, MessageDialog.imagePadding.Width, MessageDialog.imagePadding.Height);
      }


      /// <summary>
      /// Process button key [unmodified] presses.  Empty textboxes will go through the text box 
      /// handling first -- nothing to do here there.  KeyDown does not receive the button char, only
      /// virtual key states, so key down will not process the button key properly in international 
      /// scenarios (e.g. "d" in German for "Nein" buttons would not work properly on a US QWERTY kbd.).
      /// KeyPress should get sys keys and not conflict with textbox processing (since those were handled
      /// already if there is an empty textbox). 
      /// </summary>
      /// <param name="e">Key press EventArgs.</param>
      protected override void OnKeyPress(KeyPressEventArgs e)
      {
         base.OnKeyPress(e);

         // Only lowercase letters match, and only visible buttons respond. The letters are fixed
         // regardless of the localized button text.
         if (e.KeyChar == 'o' && btnOK.Visible)
            btnOK.PerformClick();
         else if (e.KeyChar == 'c' && btnCancel.Visible)
            btnCancel.PerformClick();
         else if (e.KeyChar == 'a' && btnAbort.Visible)
            btnAbort.PerformClick();
         else if (e.KeyChar == 'r' && btnRetry.Visible)
            btnRetry.PerformClick();
         else if (e.KeyChar == 'i' && btnIgnore.Visible)
            btnIgnore.PerformClick();
         else if (e.KeyChar == 'y' && btnYes.Visible)
            btnYes.PerformClick();
         else if (e.KeyChar == 'n' && btnNo.Visible)
            btnNo.PerformClick();
      }
      #endregion

      #region Static Methods...
      /// <summary>
      /// A static version of Show()ing the dialog that matches the functionality of the MessageBox class.
      /// </summary>
      /// <param name="text">The message for the label control on the dialog.</param>
      /// <returns>The result of the ShowDialog() call, which should be the caption of the button that the user pressed, interpreted into a DialogResult.</returns>
      static public DialogResult Show(string text)
      {
         return(Show(text, "", MessageBoxButtons.OK, MessageBoxIcon.None));
      }

      /// <summary>
      /// A static version of Show()ing the dialog that matches the functionality of the MessageBox class.
      /// </summary>
      /// <param name="text">The message for the label control on the dialog.</param>
      /// <param name="caption">The text for the title bar for the dialog.</param>
      /// <returns>The result of the ShowDialog() call, which should be the caption of the button that the user pressed, interpreted into a DialogResult.</returns>
      static public DialogResult Show(string text, string caption)
      {
         return(Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None));
      }

      /// <summary>
      /// A static version of Show()ing the dialog that matches the functionality of the MessageBox class.
      /// </summary>
      /// <param name="text">The message for the label control on the dialog.</param>
      /// <param name="caption">The text for the title bar for the dialog.</param>
      /// <param name="buttons">The buttons to display on the dialog.</param>
      /// <returns>The result of the ShowDialog() call, which should be the caption of the button that the user pressed, interpreted into a DialogResult.</returns>
      static public DialogResult Show(string text, string caption, MessageBoxButtons buttons)
      {
         return(Show(text, caption, buttons, MessageBoxIcon.None));
      }

      /// <summary>
      /// A static version of Show()ing the dialog that matches the functionality of the MessageBox class.
      /// </summary>
      /// <param name="text">The message for the label control on the dialog.</param>
      /// <param name="caption">The text for the title bar for the dialog.</param>
      /// <param name="buttons">The buttons to display on the dialog.</param>
      /// <returns>The result of the ShowDialog() call, which should be the caption of the button that the user pressed, interpreted into a DialogResult.</returns>
      static public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
      {
         MessageDialog messageDialog = new MessageDialog();

         if (caption == null || caption.Length == 0)
            caption = " ";
         switch (icon)
         {
            // Error and Stop share this value. Question and None fall through with no image.
            case MessageBoxIcon.Hand: // same as Error/Stop
               messageDialog.Image = DravoVanSoftware.Common.Properties.Resources.Image_32_RedRoundError;
               break;
            case MessageBoxIcon.Exclamation:
               messageDialog.Image = DravoVanSoftware.Common.Properties.Resources.Image_32_Yield;
               break;
            case MessageBoxIcon.Asterisk:
               messageDialog.Image = DravoVanSoftware.Common.Properties.Resources.Image_32_Information;
               break;
         }
         messageDialog.Text = caption;
         messageDialog.LabelText = text;
         // Must come after LabelText, because centering uses the client width and label bottom
         // that PositionTextLabel sets.
         messageDialog.Buttons = buttons;
         if (theme != null)
         {
            messageDialog.BackColor = theme.Control;
            messageDialog.labelText.ForeColor = theme.ControlText;
         }

         // Closing from the title bar yields DialogResult.Cancel.
         return(messageDialog.ShowDialog());
      }

      /// <summary>
      /// Draw a panel on the bottom of the indicated graphics that paints the edge of a message dialog's 
      /// button row.  Colors chosen are based on the theme.  Should be painted onto the form's graphics 
      /// in onPaint.
      /// </summary>
      /// <param name="graphics">graphics to draw button row background to.</param>
      /// <param name="clientRect">client rectangle to draw button row background within.</param>
      /// <param name="theme">ITheme to use for colors.</param>
      [Obsolete("Use method which specifies autoScaleFactor instead.")]
      public static void DrawButtonRowBackground(Graphics graphics, Rectangle clientRect, ITheme theme)
      {
         // Assumes no scaling, so the row is always 35 pixels high.
         DrawButtonRowBackground(graphics, clientRect, new SizeF(1, 1), theme);
      }

      /// <summary>
      /// Draw a panel on the bottom of the indicated graphics that paints the edge of a message dialog's 
      /// button row.  Colors chosen are based on the theme.  Should be painted onto the form's graphics 
      /// in onPaint.
      /// </summary>
      /// <param name="graphics">graphics to draw button row background to.</param>
      /// <param name="form">form to draw button row background within.</param>
      /// <param name="theme">ITheme to use for colors.</param>
      public static void DrawButtonRowBackground(Graphics graphics, Form form, ITheme theme)
      {
         SizeF autoScaleFactor = new SizeF(1, 1);
         // Example: Dpi mode at 120 gives 1.25, a 43-pixel row. Font mode with 7x15 gives a height
         // factor of about 1.154, a 40-pixel row. Any other mode uses 1.
         if (form.AutoScaleMode == AutoScaleMode.Dpi)
         {
            SizeF dpi = form.AutoScaleDimensions;
            autoScaleFactor = new SizeF(dpi.Width / 96, form.AutoScaleDimensions.Height / 96);
         }
         else if (form.AutoScaleMode == AutoScaleMode.Font)
         {
            SizeF size = form.AutoScaleDimensions;
            autoScaleFactor = new SizeF(size.Width / 6, form.AutoScaleDimensions.Height / 13);
         }

         DrawButtonRowBackground(graphics, form.ClientRectangle, autoScaleFactor, theme);
      }

      /// <summary>
      /// Draw a panel on the bottom of the indicated graphics that paints the edge of a message dialog's 
      /// button row.  Colors chosen are based on the theme.  Should be painted onto the form's graphics 
      /// in onPaint.
      /// </summary>
      /// <param name="graphics">graphics to draw button row background to.</param>
      /// <param name="clientRect">client rectangle to draw button row background within.</param>
      /// <param name="autoScaleFactor">autoScaleFactor to use in painting row.</param>
      /// <param name="theme">ITheme to use for colors.</param>
      private static void DrawButtonRowBackground(Graphics graphics, Rectangle clientRect, SizeF autoScaleFactor, ITheme theme)
      {
         Color backgroundColor = Color.FromKnownColor(KnownColor.Window);
         Color borderColor = Color.FromKnownColor(KnownColor.ControlDark);
         if (theme != null)
         {
            backgroundColor = theme.Window;
            borderColor = theme.Border;
         }

         // Draw a button row panel
         int buttonRowHeight = (int)((35 * autoScaleFactor.Height));
         // The row is anchored to the bottom of the client area, whatever the form height.
         Rectangle rowRect = new Rectangle(0, clientRect.Height - buttonRowHeight, clientRect.Width, buttonRowHeight);
         using (Brush backgroundBrush = new SolidBrush(backgroundColor))
            graphics.FillRectangle(backgroundBrush, rowRect);

         // Draw a border
         using(Brush borderBrush = new SolidBrush(borderColor))
            graphics.FillRectangle(borderBrush, new Rectangle(rowRect.Left, rowRect.Top, rowRect.Width, 2));

         // Draw a gradient into the panel
         Rectangle strip = new Rectangle((int)(rowRect.Left + (rowRect.Width * 0.1)) + 1, rowRect.Top, (int)(rowRect.Width * 0.9), rowRect.Height);
         using (Brush gradientBrush = new LinearGradientBrush(strip, Color.Transparent, Color.FromArgb(25, 10, 0, 20), LinearGradientMode.Horizontal))
            graphics.FillRectangle(gradientBrush, new Rectangle(strip.Left+2, strip.Top, strip.Width-2, strip.Height));         
      }

      #endregion

      #region Helper methods

      /// <summary>
      /// Calculate the label size and positioning, including extra room for the image.  Size of the window 
      /// is increaseds to fit.
      /// </summary>
      private void PositionTextLabel()
      {
         // Starts at (10, 10). A 32-pixel image moves the label to x = 52 and cuts the wrap width
         // to 540 - 42 = 498.
         Point pt = new Point(MessageDialog.textPadding);
         int controlMaxWidth = maxWidth;
         if (image != null)
         {
            pt.X += image.Width + imagePadding.Width;
            controlMaxWidth -= image.Width + imagePadding.Width;
         }

         SizeF szLabel = System.Drawing.SizeF.Empty;
         using(Graphics g = this.CreateGraphics())
         {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;

            // Determine the best size for the label - measure string
            szLabel = g.MeasureString(labelText.Text, labelText.Font, controlMaxWidth, format);  
         }
         // Example: a measured 180.3 x 26.1 becomes 260 x 31.
         Size labelSize = new Size((int)Math.Max(minWidth, Math.Ceiling(szLabel.Width)), 
                                  (int)Math.Ceiling(szLabel.Height + 4));  // Extra for MONO needs

         // If image bigger than text, center text label vertically and enlarge label height
         if (image != null && image.Height > labelSize.Height)
         {
            // Example: a 32-pixel image and a 17-pixel label give y = 10 + 7 = 17, and the label
            // becomes 32 high.
            pt.Y = textPadding.Height + (image.Height - labelSize.Height) / 2;
            labelSize.Height = image.Height;
         }

         // Increase the dialog size to accommodate the image and text, if necessary...
         Rectangle r = this.Bounds;
         Size cs = this.ClientSize;
         // Adding the frame size (Bounds minus ClientSize) makes the client area, not the outer
         // window, fit the label plus the button row.
         this.Size = new Size(textPadding.Width*2 + pt.X + labelSize.Width + (r.Width - cs.Width),
            pt.Y + labelSize.Height + btnOK.Height + textPadding.Height + 16 + (r.Height - cs.Height));

         // Set up the label...
         labelText.Bounds = new Rectangle(pt.X, pt.Y, labelSize.Width, labelSize.Height);
      }

      /// <summary>
      /// Center and show the given buttons on the dialog for display.
      /// </summary>
      /// <param name="btns">The buttons to show.</param>
      private void ShowAndCenterButtons(Button[] btns)
      {
         // Buttons are spaced 8 pixels apart. Example: two 73-pixel buttons span 154, so in a
         // 400-wide client the first starts at 200 - 77 = 123.
         int startButtonFrom = this.ClientSize.Width/2 - (btns.Length * (btnOK.Width+8) - 8)/2;

         foreach (Button btn in btns)
         {
            // Placed 21 pixels below the label, so the label must already be positioned.
            btn.Location = new Point( startButtonFrom, labelText.Bottom + 21);
            if (MessageDialog.theme != null)
               btn.BackColor = MessageDialog.theme.Window;
            else
               btn.BackColor = Color.White;
            // Unlisted buttons stay hidden from the designer, which keeps their shortcut keys
            // inactive.
            btn.Visible = true;
            startButtonFrom += btnOK.Width + 8;
         }
      }
      #endregion
   }
}
