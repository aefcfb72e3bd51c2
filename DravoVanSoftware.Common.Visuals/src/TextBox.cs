using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DravoVanSoftware.Common.Visuals
{
	/// <summary>
	/// Draws an edit box with an optional image-based combo box button.  The control is different than the regular .NET text box
	/// in that it gives you the chance to draw a control border (such as a gradient) to the regular Windows TextBox and to be
	/// able to draw other objects in the combo box button.
	/// </summary>
	[DefaultEvent("ButtonClick")]
	public class TextBox : System.Windows.Forms.UserControl
	{
		#region Members
		private System.Windows.Forms.TextBox editBox;

		private Color backColor = SystemColors.Window;
		private Color borderColor = ControlBorder.Border;
		private Color readOnlyColor = SystemColors.Control;
		private Color readOnlyTextColor = SystemColors.ControlLight;
		private Button buttonCombo;
		private bool bEnabled = true;
		private bool bReadOnly = false;
		private bool bRedraw = true;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// These events replace the inherited ones. Subscribers receive the inner box's events with
		/// this control as sender.
		/// </summary>
		private EventHandler evButtonClick;
		private EventHandler evTextChanged;
		private KeyEventHandler evKeyDown;
		private MouseEventHandler evMouseDown;
		private MouseEventHandler evMouseUp;
		private ITheme theme;
		#endregion

		#region Constructor
		/// <summary>
		/// Creates a new combo box.
		/// </summary>
		public TextBox()
		{
			// Without this style, setting base.BackColor to Color.Transparent in the constructor
			// throws ArgumentException.
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			InitializeComponent();

			// InitializeComponent sets BackColor through the new property, which only updates the
			// field and the inner box. The control surface itself stays transparent, so the parent
			// shows around the rounded border.
			base.BackColor = Color.Transparent;
			this.ResizeRedraw = true; // We must do this because we cache the state of the BackgroundColor for efficiency

			// Set the location of the child controls
			SetChildControlLocations();

			// Set events
			buttonCombo.Click += new EventHandler(buttonCombo_Click);
			editBox.TextChanged += new EventHandler(editBox_TextChanged);
			editBox.GotFocus += new EventHandler(editBox_GotFocus);
			editBox.LostFocus += new EventHandler(editBox_LostFocus);
			editBox.KeyDown += new KeyEventHandler(editBox_KeyDown);
			editBox.MouseDown += new MouseEventHandler(editBox_MouseDown);
			editBox.MouseUp += new MouseEventHandler(editBox_MouseUp);
			editBox.PreviewKeyDown += new PreviewKeyDownEventHandler(editBox_PreviewKeyDown);

			new UserControlRightToLeftManager(this);
		}
		#endregion

		#region Controls and Painting
		/// <summary>
		/// Gets or sets whether to accept returns in the control
		/// </summary>
		public bool AcceptsReturn
		{
			get { return editBox.AcceptsReturn; }
			set { editBox.AcceptsReturn = value; }
		}

		/// <summary>
		/// Gets or sets whether the editor accepts tabs in the control
		/// </summary>
		public bool AcceptsTab
		{
			get { return editBox.AcceptsTab; }
			set { editBox.AcceptsTab = value; }
		}

		/// <summary>
		/// Gets or sets the color of the internal control
		/// </summary>
		/// <exception cref="ArgumentException">The BackColor is set to a semi-transparent color.</exception>
		public new Color BackColor
		{
			get { return backColor; }
			set
			{
				if (backColor != value)
				{
					backColor = value;

					// Only update background color if we are not disabled (else it's our edit control's ReadOnly color)
					if (Enabled)
					{
						// While disabled, the inner box shows ReadOnlyColor, so the new value
						// reaches it only when Enabled becomes true.
						editBox.BackColor = value;
					}

					// Must redraw our background
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the text
		/// </summary>
		/// <exception cref="ArgumentException">The ForeColor is set to a semi-transparent color.</exception>
		public new Color ForeColor
		{
			get { return base.ForeColor; }
			set
			{
				base.ForeColor = value;

				if (Enabled)
				{
					editBox.ForeColor = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the border around the control.  Accepts transparent colors.
		/// </summary>
		public Color BorderColor
		{
			get { return borderColor; }
			set
			{
				if (borderColor != value)
				{
					borderColor = value;

					// Must redraw our background
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the password character of the internal control
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		[DefaultValue('\0')]
		public char PasswordChar
		{
			get { return editBox.PasswordChar; }
			set { editBox.PasswordChar = value; }
		}

		/// <summary>
		/// Gets or sets the color to display when the control is set to read-only
		/// </summary>
		/// <exception cref="ArgumentException">The ReadOnlyColor is set to a semi-transparent color.</exception>
		public Color ReadOnlyColor
		{
			get { return readOnlyColor; }
			set
			{
				if (readOnlyColor != value)
				{
					readOnlyColor = value;
					if (!Enabled)
					{
						editBox.BackColor = readOnlyColor;
					}

					// Must redraw our background
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color to display for the text when the control is set to read-only
		/// </summary>
		/// <exception cref="ArgumentException">The ReadOnlyTextColor is set to a semi-transparent color.</exception>
		public Color ReadOnlyTextColor
		{
			get { return readOnlyTextColor; }
			set
			{
				if (readOnlyTextColor != value)
				{
					readOnlyTextColor = value;
					if (!Enabled)
					{
						editBox.ForeColor = readOnlyTextColor;
					}

					// Must redraw our background
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the text
		/// </summary>
		public HorizontalAlignment TextAlign
		{
			get { return editBox.TextAlign; }
			set { editBox.TextAlign = value; }
		}

		/// <summary>
		/// Gets or sets whether the text box is read only or not
		/// </summary>
		public bool ReadOnly
		{
			get { return bReadOnly; }
			set
			{
				if (bReadOnly != value)
				{
					bReadOnly = value;
					// While disabled, the value is only stored; Enabled applies it when the
					// control is enabled again.
					if (Enabled)
					{
						editBox.ReadOnly = value;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether this control supports multiple lines or not
		/// </summary>
		public bool Multiline
		{
			get { return editBox.Multiline; }
			set
			{
				// Single-line and multiline boxes are placed differently, so layout is redone on a
				// change.
				if (editBox.Multiline != value)
				{
					editBox.Multiline = value;
					SetChildControlLocations();
				}
			}
		}

		/// <summary>
		/// Gets or sets the optional image to draw for the button.
		/// </summary>
		public Image ButtonImage
		{
			get { return buttonCombo.CenterImage; }
			set
			{
				// Button visibility and the text width both depend on the image, so layout must be
				// redone.
				if (buttonCombo.CenterImage != value)
				{
					buttonCombo.CenterImage = value;

					// Must layout our controls
					SetChildControlLocations();

					// Must redraw our control
					this.Invalidate();
				}
			}
		}
		#endregion

		#region Misc Events
		/// <summary>
		/// Gets or sets whether the control is enabled or not
		/// </summary>
		public bool Enabled
		{
			get { return bEnabled; }
			set
			{
				// The base Control.Enabled is never changed here. Disabling only makes the inner
				// box read-only and swaps in the read-only colors, and enabling restores the
				// stored ReadOnly value and normal colors.
				if (Enabled != value)
				{
					bEnabled = value;
					if (Enabled)
					{
						editBox.ReadOnly = bReadOnly;
					}
					else
					{
						editBox.ReadOnly = !bEnabled;
					}
					if (!bEnabled)
					{
						editBox.ForeColor = readOnlyTextColor;
						editBox.BackColor = ReadOnlyColor;
					}
					else
					{
						editBox.BackColor = backColor;
						editBox.ForeColor = ForeColor;
					}

					// Don't allow the button to get focus either when disabled
					buttonCombo.Enabled = bEnabled;

					// Redraw the border so we look disabled
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text associated with the control. (The text in the internal text box control)
		/// </summary>
		public override string Text
		{
			get { return editBox.Text; }
			set
			{
				if (editBox.Text != value)
				{
					editBox.Text = value;
					if (ReadOnly)
					{
						this.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Gets whether the control has focus or not
		/// </summary>
		public override bool Focused { get { return base.Focused || editBox.Focused; } }

		/// <summary>
		/// Gets or sets the maximum number of characters that can be entered
		/// </summary>
		public int MaxLength
		{
			get { return editBox.MaxLength; }
			set { editBox.MaxLength = value; }
		}

		/// <summary>
		/// See .NET TextBox documentation
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public string SelectedText
		{
			get { return editBox.SelectedText; }
			set { editBox.SelectedText = value; }
		}

		/// <summary>
		/// See .NET TextBox documentation
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public int SelectionStart
		{
			get { return editBox.SelectionStart; }
			set { editBox.SelectionStart = value; }
		}

		/// <summary>
		/// See .NET TextBox documentation
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public int SelectionLength
		{
			get { return editBox.SelectionLength; }
			set { editBox.SelectionLength = value; }
		}

		/// <summary>
		/// Occurs when the drop down button is clicked
		/// </summary>
		public event System.EventHandler ButtonClick
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { evButtonClick += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { evButtonClick -= value; }
		}

		/// <summary>
		/// See .NET TextBox documentation
		/// </summary>
		public event EventHandler TextChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { evTextChanged += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { evTextChanged -= value; }
		}
		/// <summary>
		/// See .NET TextBox documentation
		/// </summary>
		public event KeyEventHandler KeyDown
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { evKeyDown += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { evKeyDown -= value; }
		}

		/// <summary>
		/// See .NET TextBox documentation
		/// </summary>
		public event MouseEventHandler MouseDown
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { evMouseDown += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { evMouseDown -= value; }
		}

		/// <summary>
		/// See .NET TextBox documentation
		/// </summary>
		public event MouseEventHandler MouseUp
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { evMouseUp += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { evMouseUp -= value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Allows the combo box to keep track of the current theme and repaint using the new theme values
		/// </summary>
		/// <param name="visualTheme">Interface to the visual theme.</param>
		public virtual void ThemeChanged(ITheme visualTheme)
		{
			theme = visualTheme;
			if (theme != null)
			{
				// Captures the redraw state before BeginUpdate so EndUpdate runs only if redraw
				// was on. An outer BeginUpdate held by a caller is not ended here.
				bool bRedrawChildControls = bRedraw;
				try
				{
					BeginUpdate();

					// Assigned to the fields rather than the properties, so no Invalidate is
					// issued per color.
					borderColor = theme.Border;
					backColor = theme.Window;
					ReadOnlyTextColor = theme.ControlText;
					ReadOnlyColor = theme.Control;

					if (!bEnabled)
					{
						editBox.ForeColor = readOnlyTextColor;
						editBox.BackColor = ReadOnlyColor;
					}
					else
					{
						editBox.BackColor = backColor;
						editBox.ForeColor = ForeColor;
					}
				}
				finally
				{
					if (bRedrawChildControls)
						EndUpdate();
				}
			}
		}

		/// <summary>
		/// Selects all text included in the text box
		/// </summary>
		public void SelectAll() { editBox.SelectAll(); }

		/// <summary>
		/// Focuses on an internal control
		/// </summary>
		public new void Focus() { editBox.Focus(); }

		/// <summary>
		/// Begins the process of updating the control
		/// </summary>
		/// <returns>True if we were previously redrawing, false otherwise.</returns>
		public bool BeginUpdate() { bool b = bRedraw; bRedraw = false; return b; }

		/// <summary>
		/// Ends the process of updating the control
		/// </summary>
		public void EndUpdate()
		{
			// Calls are not counted, so one EndUpdate resumes painting after any number of
			// BeginUpdate calls. Nested callers must keep the value BeginUpdate returned.
			if (!bRedraw)
			{
				bRedraw = true;
				this.Invalidate();
			}
		}
		#endregion

		#region Paint Events
		/// <summary>
		/// Draws the background of the combo box and also the border.
		/// </summary>
		/// <param name="e">Descibes the paint event.</param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			// The base background is still painted while updates are suspended; only the border is
			// skipped.
			if (!bRedraw)
				return;

			// Draw the border around the entire control.
			Rectangle rectBorder = this.ClientRectangle;

			// Make the left border draw over the button
			rectBorder.X -= 1;
			// Shifting X left by one while widening by one keeps the right edge in place. The left
			// side of the rounded border falls outside the client area, and the straight line
			// drawn below replaces it.
			rectBorder.Width += 1;

			Color clrBorder = borderColor;
			if (!Focused)
			{
				// Alpha 160 of 255 draws the border at about 63% opacity when neither this control
				// nor the inner box has focus.
				clrBorder = Color.FromArgb(160, borderColor);
			}

			if (Enabled)
			{
				ControlBorder.DrawBorder(e.Graphics, rectBorder, ControlBorder.Style.SmallRound, clrBorder, backColor);
			}
			else
			{
				// When disabled, the border is always dimmed, whatever the focus state.
				ControlBorder.DrawBorder(e.Graphics, rectBorder, ControlBorder.Style.SmallRound, Color.FromArgb(160, borderColor),
					readOnlyColor);
			}

			// Draw the left edge line if the border is visible
			if (borderColor != Color.Transparent)
			{
				using (Pen p = new Pen(clrBorder))
				{
					e.Graphics.DrawLine(p, 0, 1, 0, Height - 2);
				}
			}
		}

		/// <summary>
		/// Draws the combo box button.
		/// </summary>
		/// <param name="e">Provides extra info about the painting event for the control to use.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (!bRedraw)
				return;

			// Draw line around button if having image
			if ((buttonCombo.CenterImage != null))
			{
				Color c = borderColor;
				if (!Focused)
				{
					c = Color.FromArgb(160, borderColor);
				}
				using (Pen p = new Pen(c))
				{
					// This is the same x as the button's left edge in the layout. For example,
					// Width 100 and a 16 px image give 100 - 16 - 6 = 78, mirrored under
					// right-to-left to 100 - 78 - 1 = 21.
					int nX = Width - buttonCombo.CenterImage.Width - 6;
					if (RightToLeft == RightToLeft.Yes)
					{
						nX = Width - nX - 1;
					}

					e.Graphics.DrawLine(p, nX, 1, nX, Height - 2);
				}
			}
		}
		#endregion

		#region Event Handling
		/// <summary>
		/// Allows the combo box to resize our child controls when we are resized
		/// </summary>
		/// <param name="e">Provides extra info about the event</param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// Update child controls after the resize
			SetChildControlLocations();
		}

		/// <summary>
		/// Allows the combo box to redraw itself when it obtains focus
		/// </summary>
		/// <param name="e">Provides extra info about the event</param>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			this.Invalidate();
		}

		/// <summary>
		/// Allows the combo box to redraw itself when it loses focus
		/// </summary>
		/// <param name="e">Provides extra info about the event</param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			this.Invalidate();
		}

		/// <summary>
		/// Allows the comob box to respond if it receives keyboard shortcuts to hide/show itself
		/// </summary>
		/// <param name="e">Provides extra info about the event</param>
		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
			{
				if ((e.Modifiers & Keys.Alt) == Keys.Alt)
				{
					// Marking Alt+Up/Down as input keys keeps them from being consumed as
					// navigation, so they reach KeyDown and can open the button.
					e.IsInputKey = true;
					return;
				}
			}
			base.OnPreviewKeyDown(e);
		}

		/// <summary>
		/// Handles keyboard shortcuts to hide/show drop down menu
		/// </summary>
		/// <param name="e">Provides extra info about the event</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
			{
				if ((e.Modifiers & Keys.Alt) == Keys.Alt)
				{
					buttonCombo.PerformClick();
				}
			}
		}

		/// <summary>
		/// Updates children when right to left setting has been changed
		/// </summary>
		/// <param name="e">Provides extra info about the event</param>
		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged (e);

			editBox.RightToLeft = RightToLeft;
			SetChildControlLocations();
		}

		private void editBox_TextChanged(object sender, System.EventArgs e)
		{
			if (evTextChanged != null)
				evTextChanged(this, e);
		}

		private void editBox_LostFocus(object sender, System.EventArgs e)
		{
			// Focus changes of the inner box repaint this control, so the border switches between
			// full and dimmed color.
			OnLostFocus(e);
		}

		private void editBox_GotFocus(object sender, System.EventArgs e)
		{
			OnGotFocus(e);
		}

		private void editBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
			{
				if ((e.Modifiers & Keys.Alt) == Keys.Alt)
				{
					// Alt+Up/Down opens the button and is not passed on to KeyDown subscribers.
					buttonCombo.PerformClick();
					return;
				}
			}
			if (evKeyDown != null)
				evKeyDown(this, e);
		}

		private void editBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (evMouseDown != null)
				evMouseDown(this, e);
		}

		private void editBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (evMouseUp != null)
				evMouseUp(this, e);
		}

		private void editBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Routes the inner box's preview through this control so the Alt+Up/Down input-key
			// rule applies to it as well.
			OnPreviewKeyDown(e);
		}

		private void buttonCombo_Click(object sender, System.EventArgs e)
		{
			if (evButtonClick != null)
				evButtonClick(this, e);
		}

		private void SetChildControlLocations()
		{
			// Since this is an aggregate control, we also need to lay it out at runtime to handle BeginUpdate and EndUpdate redraw the controls correctly and to
			// handle RightToLeft together with the UserControlRightToLeftManager.

			int buttonWidth = Width - 7;
			// This leaves 3 px on the left and 4 px on the right of the text. With Width 100 and a
			// 16 px image, the text width drops to 100 - 7 - 21 = 72.
			int textXOffset = 3;
			if (buttonCombo.CenterImage != null)
			{
				buttonWidth -= buttonCombo.CenterImage.Width + 5;
				// The button is the image width plus 7 and one pixel taller than the control, so
				// it covers the border on the right.
				Rectangle r = new Rectangle(Width - buttonCombo.CenterImage.Width - 6, 0, buttonCombo.CenterImage.Width + 7, Height + 1);
				if (RightToLeft == RightToLeft.Yes)
				{
					r.X = Width - r.Right + 1;
					// Under right-to-left the button moves to the left edge, so the text starts
					// after it (3 + 16 + 5 = 24 for a 16 px image).
					textXOffset += buttonCombo.CenterImage.Width + 5;
				}
				buttonCombo.Bounds = r;
			}
			// Without an image, the button is hidden and the text takes the full width.
			buttonCombo.Visible = !(buttonCombo.CenterImage == null);

			if (!editBox.Multiline)
			{
				// Height -1 is ignored because only location and width are specified, so a
				// single-line box keeps its own height and is centered. For example, (19 - 13) / 2
				// = 3.
				editBox.SetBounds(textXOffset, (Height - editBox.Height) / 2, buttonWidth, -1,
					BoundsSpecified.Location | BoundsSpecified.Width);
			}
			else
			{
				// A multiline box fills the control height, minus 2 px at the top and bottom.
				editBox.Bounds = new Rectangle(textXOffset, 2, buttonWidth, Height - 4);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The positions and sizes set here are replaced by SetChildControlLocations, which the
		/// constructor calls afterwards.
		/// </summary>
		private void InitializeComponent()
		{
			this.editBox = new System.Windows.Forms.TextBox();
			this.buttonCombo = new Button();
			this.SuspendLayout();
			//
			// editBox
			//
			this.editBox.AutoSize = false;
			this.editBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.editBox.Location = new System.Drawing.Point(32, 42);
			this.editBox.Name = "editBox";
			this.editBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.editBox.Size = new System.Drawing.Size(137, 13);
			this.editBox.TabIndex = 9;
			//
			// buttonCombo
			//
			this.buttonCombo.BackColor = System.Drawing.Color.Transparent;
			this.buttonCombo.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(40)), ((System.Byte)(50)), ((System.Byte)(120)));
			this.buttonCombo.CenterImage = null;
			this.buttonCombo.DialogResult = System.Windows.Forms.DialogResult.None;
			this.buttonCombo.HyperlinkStyle = false;
			this.buttonCombo.ImageMargin = 2;
			this.buttonCombo.LeftImage = null;
			this.buttonCombo.Location = new System.Drawing.Point(200, 31);
			this.buttonCombo.Name = "buttonCombo";
			this.buttonCombo.PushStyle = true;
			this.buttonCombo.RightImage = null;
			this.buttonCombo.Size = new System.Drawing.Size(30, 32);
			this.buttonCombo.TabIndex = 10;
			this.buttonCombo.TabStop = false;
			this.buttonCombo.TextAlign = System.Drawing.StringAlignment.Center;
			this.buttonCombo.TextLeftMargin = 2;
			this.buttonCombo.TextRightMargin = 2;
			//
			// TextBox
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.buttonCombo);
			this.Controls.Add(this.editBox);
			this.Name = "TextBox";
			this.Size = new System.Drawing.Size(100, 19);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
