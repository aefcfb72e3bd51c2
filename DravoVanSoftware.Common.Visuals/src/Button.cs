/*
 * A custom-drawn WinForms button that implements IButtonControl, so it can be used where a form
 * expects a button, such as an accept button. Mouse, keyboard and focus handlers set shared flags
 * (hover, space held, selected, focus) and call Invalidate. OnPaint then goes through DrawControl,
 * which paints background, images, text and border in that order, and each layer reads those
 * flags. Property setters repaint only when the value changes. Setters that change measured
 * content also clear the cached preferred size, so the next GetPreferredSize call measures again.
 * Hyperlink style skips the background and border and instead tints and underlines the text on
 * hover.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.Common.Visuals {
	/// <summary>
	/// Makes Click the event the designer wires up when the control is double-clicked.
	/// </summary>
	[DefaultEvent("Click")]
	public class Button : UserControl, IButtonControl {
		#region Members
		/// <summary>
		/// Static, so every instance shares it. Changing it affects all hyperlink-style buttons on
		/// their next repaint.
		/// </summary>
		public static Color HyperlinkHoverColor = Color.FromArgb(80, 146, 218);
		private DialogResult dialogResult;
		private Color backColor = Color.Transparent;
		/// <summary>
		/// Alpha 100, so the border is drawn semi-transparent over whatever lies behind.
		/// </summary>
		private Color borderColor = Color.FromArgb(100, 40, 50, 120);
		private bool bHoverBorderShadow = true;
		private bool bDefault;
		private bool bHyperlinkStyle;
		private bool bPushStyle = true;
		private StringAlignment textAlign = StringAlignment.Center;
		private int textLeftMargin = 2;
		private int textRightMargin = 2;
		private Image leftImage;
		private Image rightImage;
		private Image centerImage;
		private int imageMargin = 2;
		private bool wrapText;
		/// <summary>
		/// Cached result of GetPreferredSize. An empty Size (0,0) means it has not been computed
		/// yet.
		/// </summary>
		private Size preferredSize = new Size();
		/// <summary>
		/// Becomes true only in OnMouseEnter, and only when push or hyperlink style is on.
		/// </summary>
		private bool bHovering;
		/// <summary>
		/// True from a Space key-down until the next key-up or focus change. DrawPushed reads it.
		/// </summary>
		private bool bSpaceDown;
		private bool selected;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// IButtonControl Interface
		/// </summary>
		#region IButtonControl Interface
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DialogResult DialogResult
		{
			get {return dialogResult;}
			set {dialogResult = value;}
		}
		/// <summary>
		/// Stores the default-button state and repaints only when it actually changes.
		/// </summary>
		public void NotifyDefault(bool value)
		{
			if (bDefault != value)
			{
				bDefault = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Raises Click directly, without a mouse event. OnKeyUp uses it for Space.
		/// </summary>
		public void PerformClick()
		{
			OnClick(new EventArgs());
		}
		#endregion //IButtonControl Interface
		#endregion //Members
		#region Properties
		public Color BackColor {
			get { return backColor; }
			set { backColor = value; }
		}
		public Color BorderColor {
			get { return borderColor; }
			set
			{
				if (borderColor != value)
				{
					borderColor = value;
					Invalidate();
				}
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool HoverBorderShadow {
			get { return bHoverBorderShadow; }
			set
			{
				if (bHoverBorderShadow != value)
				{
					bHoverBorderShadow = value;
					Invalidate();
				}
			}
		}
		public bool PushStyle {
			get { return bPushStyle; }
			set
			{
				if (PushStyle != value)
				{
					bPushStyle = value;
					Invalidate();
				}
			}
		}
		public bool HyperlinkStyle {
			get { return bHyperlinkStyle; }
			set
			{
				if (HyperlinkStyle != value)
				{
					// Hyperlink style uses different padding (5 instead of 8, and no extra 5
					// pixels of width), so the cached size must be cleared.
					preferredSize = new Size();
					bHyperlinkStyle = value;
					Invalidate();
				}
			}
		}
		#region Text Properties
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text {
			get { return base.Text; }
			set
			{
				// The cache is cleared before assigning, so the AutoSize branch below measures the
				// new text rather than returning the old size.
				preferredSize = new Size();
				base.Text = value;

				// if autosizing, then resize
				if (AutoSize)
					Size = this.GetPreferredSize(Size.Empty);
			}
		}
		public StringAlignment TextAlign {
			get { return textAlign; }
			set { if (TextAlign != value) { textAlign = value; Invalidate(); } }
		}
		public int TextLeftMargin
		{
			get { return textLeftMargin; }
			set { if (TextLeftMargin != value) { textLeftMargin = value; Invalidate(); } }
		}
		public int TextRightMargin
		{
			get { return textRightMargin; }
			set { if (TextRightMargin != value) { textRightMargin = value; Invalidate(); } }
		}
		#endregion //Text Properties
		#region Image Properties
		public Image LeftImage
		{
			get { return leftImage; }
			set
			{
				if (LeftImage != value)
				{
					// Left and right images add width in GetPreferredSize, so changing them clears
					// the cache. The center image and ImageMargin are not measured there, so their
					// setters leave it alone.
					preferredSize = new Size();
					leftImage = value;
					Invalidate();
				}
			}
		}
		public Image RightImage
		{
			get { return rightImage; }
			set
			{
				if (RightImage != value)
				{
					preferredSize = new Size();
					rightImage = value;
					Invalidate();
				}
			}
		}
		public Image CenterImage
		{
			get { return centerImage; }
			set
			{
				if (CenterImage != value)
				{
					centerImage = value;
					Invalidate();
				}
			}
		}
		public int ImageMargin
		{
			get { return imageMargin; }
			set { if (ImageMargin != value) { imageMargin = value; Invalidate(); } }
		}
		#endregion //Image Properties
		#region Selected 
		/// <summary>
		/// Allows buttons to be toggled
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
		{
			get { return selected; }
			set
			{
				if (selected != value)
				{
					selected = value;
					this.Invalidate();
				}
			}
		}
		#endregion
		#region Wrap Properties
		/// <summary>
		/// Allows the button text to wrap, thus making adjustable height buttons
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool WrapText
		{
			get { return wrapText; }
			set
			{
				if (wrapText != value)
				{
					wrapText = value;
					this.Invalidate();
				}
			}
		}
		#endregion 
		#endregion //Properties

		#region Constructors
		/// <summary>
		/// Supporting a transparent back colour and double buffering lets the partly transparent
		/// gradients paint without flicker. ResizeRedraw repaints the whole control on resize,
		/// because every layer's layout depends on the size.
		/// </summary>
		public Button()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			base.BackColor = Color.Transparent;
			ResizeRedraw = true;
		}
		#endregion //Constructors

		#region Methods
		#region Drawing Methods
		#region Background Drawing Methods
		/// <summary>
		/// Fills the top 80% with a vertical gradient that fades from alpha 80 to 0. For a 75x23
		/// rect the fill is (1,1,72,18).
		/// </summary>
		public static void DrawBackground_Pushed(Graphics graphics, Rectangle rect)
		{
			Rectangle rectangle = new Rectangle(1, 1, rect.Width - 3, (int)(rect.Height * 0.8));
			using (Brush brush = new LinearGradientBrush(rectangle, Color.FromArgb(80, 40, 50, 120), Color.FromArgb(0, 40, 50, 120), LinearGradientMode.Vertical))
			{
				graphics.FillRectangle(brush, rectangle);
			}
		}
		/// <summary>
		/// A flat alpha-30 fill, inset by one pixel on the left and top and two on the right and
		/// bottom.
		/// </summary>
		public static void DrawBackground_Selected(Graphics graphics, Rectangle rect)
		{
			Rectangle r2 = new Rectangle(1, 1, rect.Width - 3, rect.Height - 2);
			using (Brush b2 = new SolidBrush(Color.FromArgb(30, 40, 50, 120)))
			{
				graphics.FillRectangle(b2, r2);
			}
		}
		/// <summary>
		/// Draws a full-height white gradient, then a tinted highlight over the top 30%, then the
		/// lower shadow. The caller's clip is saved and restored in finally, so later layers are
		/// not clipped to the highlight polygon.
		/// </summary>
		public static void DrawBackground_Hover(Graphics graphics, Rectangle rect)
		{
			Region clip = graphics.Clip;
			try
			{
				Rectangle rectangle = new Rectangle(1, 1, rect.Width - 3, rect.Height - 2);
				using (Brush brush = new LinearGradientBrush(rectangle, Color.FromArgb(120, Color.White), Color.FromArgb(20, Color.White), LinearGradientMode.Vertical))
				{
					graphics.FillRectangle(brush, rectangle);
				}
				// Shrinks the band to the top 30%, for example 23 * 0.3 = 6 pixels.
				rectangle.Height = (int)(rect.Height * 0.3);
				// At widths of 14 or less the highlight is not clipped to the polygon, so it fills
				// the whole band.
				if (rect.Width > 14)
				{
					using (GraphicsPath path = new GraphicsPath())
					{
						path.AddPolygon(new Point[] {
						new Point(3, 2),
						new Point(rect.Width - 6, 2),
						new Point(rect.Width - 4, rect.Height / 2),
						new Point(rect.Width - 10, rect.Height / 4),
						new Point(10, rect.Height / 4),
						new Point(1, rect.Height / 2),
						new Point(3, 3)
					  });
						graphics.SetClip(path);
					}
				}
				using (Brush brush2 = new LinearGradientBrush(rectangle, Color.FromArgb(200, 220, 255, 235), Color.Transparent, LinearGradientMode.Vertical))
				{
					graphics.FillRectangle(brush2, rectangle);
				}
				DrawBackgroundLowerShadow(graphics, rect);
			}
			finally
			{
				graphics.Clip = clip;
			}
		}
		#endregion //Background Drawing Methods

		#region DrawControl
		/// <summary>
		/// Ignores proposedSize and returns the cached size once computed. For example, text
		/// measuring 50x15 in normal style gives 58x23. A 16-wide left image adds 18 and the
		/// non-hyperlink extra adds 5, giving width 81. Padding is then added, values are rounded
		/// up, and MinimumSize acts as a floor. If the result is still 0x0 (hyperlink style, no
		/// text, no images, no padding or minimum), nothing is cached and measuring repeats on
		/// every call.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize)
		{
			if (preferredSize == new Size())
			{
				float ptsWidth = 0;
				float ptsHeight = 0;
				if (Text.Length > 0)
				{
					int pad = (bHyperlinkStyle ? 5 : 8);
					using (Graphics g = this.CreateGraphics())
					{
						SizeF sz = g.MeasureString(Text, this.Font);
						ptsWidth += sz.Width + pad;
						ptsHeight += sz.Height + pad;
					}
				}
				if (LeftImage != null)
					ptsWidth += LeftImage.Width + 2;
				if (RightImage != null)
					ptsWidth += RightImage.Width + 2;
				if (!HyperlinkStyle)
					ptsWidth += 5;
				preferredSize = new Size(
					Math.Max(this.MinimumSize.Width, Padding.Left + Padding.Right + (int)Math.Ceiling(ptsWidth)),
					Math.Max(this.MinimumSize.Height, Padding.Top + Padding.Bottom + (int)Math.Ceiling(ptsHeight)));
			}
			return preferredSize;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawControl(e.Graphics, ClientRectangle);
		}
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			Invalidate();
		}
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			Invalidate();
		}
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}
		/// <summary>
		/// Hover is tracked only for push or hyperlink style. With both off, no hover background,
		/// border or colour is ever shown.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			if (!bHovering && (bPushStyle || bHyperlinkStyle))
			{
				bHovering = true;
				Invalidate();
			}
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (bHovering)
			{
				bHovering = false;
				Invalidate();
			}
		}
		/// <summary>
		/// DrawPushed checks the live mouse-button state, so a repaint is needed for the pressed
		/// look to appear.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (bHovering && bPushStyle)
				Invalidate();	// Need to move pushed image to new location
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (bHovering && bPushStyle)
				Invalidate();	// Move it back
		}
		protected override void OnMove(EventArgs e)
		{
			base.OnMove(e);
			Invalidate();	// It is possible for the button to be moved without us seeing the MouseEnter or Leave messages
			// and consequently getting in the wrong state.  Invalidating here allows the button to be rendered in the
			// correct state after movement.
		}
		/// <summary>
		/// Base is not called, so no DoubleClick event is raised. The second click of a double
		/// click raises Click instead.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			// Double clicking should be the same as clicking
			OnClick(new EventArgs());
		}
		/// <summary>
		/// Any key-up clears the space flag, but only Space clicks. The click therefore fires on
		/// release.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			bSpaceDown = false;
			if (e.KeyCode == Keys.Space)
			{
				PerformClick();
			}
		}
		/// <summary>
		/// Sets the flag and repaints so DrawPushed shows the pressed look while Space is held.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Space)
			{
				bSpaceDown = true;
				Invalidate();
			}
		}
		/// <summary>
		/// Clears the flag so a Space press from before the focus change cannot leave the button
		/// drawn pushed.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			bSpaceDown = false;
			Invalidate();
		}
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			bSpaceDown = false;
			Invalidate();
		}
		/// <summary>
		/// Virtual hooks let subclasses replace each background look. The defaults call the static
		/// drawing methods.
		/// </summary>
		protected virtual void OnDrawBackgroundPushed(Graphics graphics, Rectangle rect)
		{
			DrawBackground_Pushed(graphics, rect);
		}
		protected virtual void OnDrawBackgroundSelected(Graphics graphics, Rectangle rect)
		{
			DrawBackground_Selected(graphics, rect);
		}
		protected virtual void OnDrawBackgroundHover(Graphics graphics, Rectangle rect)
		{
			DrawBackground_Hover(graphics, rect);
		}
		protected virtual void OnDrawBackgroundFocused(Graphics graphics, Rectangle rect)
		{
			DrawBackgroundLowerShadow(graphics, rect);
		}
		/// <summary>
		/// Fills the bottom half with a gradient from transparent to alpha 20. For height 23 the
		/// rectangle is y=11, height 10. When wider than 14, it is clipped to a polygon along the
		/// lower edge. The clip is restored in finally.
		/// </summary>
		private static void DrawBackgroundLowerShadow(Graphics graphics, Rectangle rect)
		{
			Region clip = graphics.Clip;
			try
			{
				Rectangle rectangle = new Rectangle(1, (int)(rect.Height * 0.5), rect.Width - 3, (rect.Height - 2) / 2);
				if (rect.Width > 14)
				{
					using (GraphicsPath path = new GraphicsPath())
					{
						path.AddPolygon(new Point[] {
						new Point(3, rect.Height - 3),
						new Point(rect.Width - 6, rect.Height - 3),
						new Point(rect.Width - 4, rect.Height / 2),
						new Point(rect.Width - 8, (int)(rect.Height * 0.85 - 1)),
						new Point(8, (int)(rect.Height * 0.85 - 1)),
						new Point(1, rect.Height / 2),
						new Point(3, rect.Height - 6)
					  });
						graphics.SetClip(path);
					}
				}
				using (Brush brush = new LinearGradientBrush(rectangle, Color.Transparent, Color.FromArgb(20, 40, 50, 120), LinearGradientMode.Vertical))
				{
					graphics.FillRectangle(brush, rectangle);
				}
			}
			finally
			{
				graphics.Clip = clip;
			}
		}
		/// <summary>
		/// Priority is pushed, then selected without hover, then hover, then focus only. An idle
		/// button that is not selected or focused draws no background, so the transparent
		/// background shows the parent.
		/// </summary>
		protected virtual void DrawBackground(Graphics graphics, Rectangle drawRect)
		{
			if (bHyperlinkStyle)
				return;

			if (bHovering || Focused || Selected)
			{
				if (DrawPushed)
				{
					// Draw the pressed state
					OnDrawBackgroundPushed(graphics, drawRect);
				}
				else if (Selected && !bHovering)
				{
					OnDrawBackgroundSelected(graphics, drawRect);
				}
				else
				{
					if (bHovering)
					{
						OnDrawBackgroundHover(graphics, drawRect);
					}
					else
					{
						OnDrawBackgroundFocused(graphics, drawRect);
					}
				}
			}
		}

		/// <summary>
		/// The center image is centred in the control. Left and right images swap under RightToLeft
		/// so they mirror. For width 75, margin 2 and a 16-wide image, the right image's x is
		/// 75-2-2-16 = 55.
		/// </summary>
		protected virtual void DrawImages(Graphics graphics, Rectangle drawRect)
		{
			if (centerImage != null)
				DrawImage(graphics, centerImage, new Rectangle((drawRect.Width - 1 - centerImage.Width) / 2, (drawRect.Height - 1 - centerImage.Height) / 2, centerImage.Width, centerImage.Height));
			Image leftimg = (this.RightToLeft == RightToLeft.No) ? leftImage : rightImage;
			Image rightimg = (this.RightToLeft == RightToLeft.No) ? rightImage : leftImage;
			if (leftimg != null)
				DrawImage(graphics, leftimg, new Rectangle(imageMargin + 1, (drawRect.Height - leftimg.Height) / 2, leftimg.Width, leftimg.Height));
			if (rightimg != null)
				DrawImage(graphics, rightimg, new Rectangle(drawRect.Width - imageMargin - 2 - rightimg.Width, (drawRect.Height - rightimg.Height) / 2, rightimg.Width, rightimg.Height));
		}

		/// <summary>
		/// Text colour is ForeColor, or the static hover colour for hovered hyperlinks. Disabled
		/// buttons draw it at alpha 100. The underline font is created only for that hover case and
		/// disposed in finally.
		/// </summary>
		protected virtual void DrawText(Graphics graphics, Rectangle drawRect)
		{
			Color clr = ForeColor;
			if (bHyperlinkStyle && bHovering)
				clr = HyperlinkHoverColor;
			if (!Enabled)
				clr = Color.FromArgb(100, clr);
			using (Brush brush = new SolidBrush(clr))
			{
				Font underlineFont = null;
				Font font = Font;
				try
				{
					if (bHyperlinkStyle && bHovering)
					{
						underlineFont = new Font(font, FontStyle.Underline);
						font = underlineFont;
					}
					// Figure out where text will draw
					SizeF sizeText = graphics.MeasureString(Text, font);
					Image leftimg = (this.RightToLeft == RightToLeft.No) ? leftImage : rightImage;
					Image rightimg = (this.RightToLeft == RightToLeft.No) ? rightImage : leftImage;
					// When wrapping, the text is measured against the width left after margins and
					// images, so its height grows with the number of lines.
					if (wrapText)
					{
						int availableWidth = Width - TextLeftMargin - TextRightMargin;
						if (leftimg != null)
							availableWidth -= leftimg.Width;
						if (rightimg != null)
							availableWidth -= rightimg.Width;
						sizeText = graphics.MeasureString(Text, font, availableWidth);
					}
					// The text box is centred vertically using the measured height, then narrowed
					// for each image plus ImageMargin.
					Rectangle r = new Rectangle(
						TextLeftMargin,
						(int)((Height - sizeText.Height) / 2),
						Width - TextLeftMargin - TextRightMargin, (int)sizeText.Height + 1);
					if (leftimg != null)
					{
						r.Offset(imageMargin + leftimg.Width, 0);
						r.Width -= imageMargin + leftimg.Width;
					}
					if (rightimg != null)
						r.Width -= imageMargin + rightimg.Width;
					// Shifts the text by the same 1,1 as DrawImage, so text and images move
					// together when pushed.
					if (DrawPushed)
						r.Offset(1, 1);
					// Left-to-right text gets NoWrap, right-to-left text gets
					// DirectionRightToLeft, and both get NoClip. WrapText replaces the format so
					// the text can wrap.
					StringFormat sf = new StringFormat(((this.RightToLeft == RightToLeft.No) ? StringFormatFlags.NoWrap : StringFormatFlags.DirectionRightToLeft) | StringFormatFlags.NoClip);
					if (wrapText)
					{
						if (this.RightToLeft == RightToLeft.No)
							sf = new StringFormat();
						else
							sf = new StringFormat(StringFormatFlags.DirectionRightToLeft);
					}
					sf.Alignment = textAlign;

					DrawText(graphics, Text, font, brush, r, sf);
				}
				finally
				{
					if (underlineFont != null)
						underlineFont.Dispose();
				}
			}
		}

		/// <summary>
		/// Virtual so subclasses can change how the final string is rendered.
		/// </summary>
		protected virtual void DrawText(Graphics graphics, string text, Font font, Brush brush, Rectangle rect,
			StringFormat format)
		{
			graphics.DrawString(text, font, brush, rect, format);
		}

		/// <summary>
		/// Priority is selected, then hover, then focus. The shadow style uses the full rectangle,
		/// while the other styles shrink it by one pixel so the right and bottom edges stay inside.
		/// The focus border swaps the border colour's alpha for 50.
		/// </summary>
		protected virtual void DrawBorder(Graphics graphics, Rectangle drawRect)
		{
			if (bHyperlinkStyle)
				return;

			if (Selected)
			{
				// A round rectangle
				Rectangle rectangle = new Rectangle(drawRect.Location, new Size(drawRect.Width - 1, drawRect.Height - 1));
				ControlBorder.DrawBorder(graphics, rectangle, ControlBorder.Style.SmallRound, BorderColor, Color.Transparent);
			}
			else if (bHovering)
			{
				// A round rectangle
				if (bHoverBorderShadow)
					ControlBorder.DrawBorder(graphics, drawRect, ControlBorder.Style.SmallRoundShadow, borderColor, Color.Transparent);
				else
				{
					Rectangle rectangle = new Rectangle(drawRect.Location, new Size(drawRect.Width - 1, drawRect.Height - 1));
					ControlBorder.DrawBorder(graphics, rectangle, ControlBorder.Style.SmallRound, borderColor, Color.Transparent);
				}
			}
			else if (Focused)
			{
				Rectangle outerRect = new Rectangle(drawRect.Location, new Size(drawRect.Width - 1, drawRect.Height - 1));
				ControlBorder.DrawBorder(graphics, outerRect, ControlBorder.Style.SmallRound, Color.FromArgb(50, borderColor), Color.Transparent);
			}
		}
		#endregion //DrawControl
		#endregion //Drawing Methods

		#region Private Drawing Helpers
		protected bool IsHovering { get { return bHovering; } }
		/// <summary>
		/// False for hyperlink style. Otherwise it is true while hovering with the left button down
		/// and the pointer inside, or while focused with Space held. Global mouse state is read at
		/// paint time.
		/// </summary>
		protected bool DrawPushed
		{
			get
			{
				if (bHyperlinkStyle)
					return false;	// Flat style

				return
					((bHovering && ClientRectangle.Contains(PointToClient(MousePosition)) &&
					((Control.MouseButtons & MouseButtons.Left) != 0)) ||
					(Focused && bSpaceDown));					// Simulate a little while a space is being processed
																// (Similar to how Button works when spacebar activated)
			}
		}
		/// <summary>
		/// Later layers paint over earlier ones, so the border ends up on top of the text and
		/// images.
		/// </summary>
		private void DrawControl(Graphics graphics, Rectangle drawRect)
		{
			DrawBackground(graphics, drawRect);
			DrawImages(graphics, drawRect);
			DrawText(graphics, drawRect);
			DrawBorder(graphics, drawRect);
		}
		/// <summary>
		/// Disabled images keep their RGB channels and have their alpha scaled to 0.35 through the
		/// colour matrix.
		/// </summary>
		private void DrawImage(Graphics graphics, Image image, Rectangle rect)
		{
			if (DrawPushed)
				rect.Offset(1, 1);

			if (Enabled)
				graphics.DrawImageUnscaled(image, rect);
			else
			{
				ColorMatrix matrix = new ColorMatrix();
				matrix.Matrix00 = matrix.Matrix11 = matrix.Matrix22 = matrix.Matrix44 = 1.0f;
				matrix.Matrix33 = 0.35f;

				ImageAttributes attr = new ImageAttributes();
				attr.SetColorMatrix(matrix);
				graphics.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attr);
			}
		}

		#endregion //Private Drawing Helpers
		#endregion //Methods

		#region Dispose
		/// <summary>
		/// Disposes designer components only when disposing is true, and the base class always runs
		/// afterwards.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// Button
			// 
			this.SuspendLayout();
			// 
			// Button
			// 
			BackColor = System.Drawing.Color.Transparent;
			this.Name = "Button";
			this.Size = new System.Drawing.Size(75, 23);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
