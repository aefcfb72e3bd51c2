using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DravoVanSoftware.Common.Properties;

namespace DravoVanSoftware.Common.Visuals
{

	/// <summary>
	/// A coloured banner on which any message can be displayed.
	/// The banner has an optional clickable menu, which is useful for 'intelligent' information banners etc. The click event has to be handled outside the banner.
	/// </summary>
	public class ActionBanner : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Disposed in Dispose only when it has been assigned.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method - don't modify
		/// the contents of this method with the Code Editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			BackColor = System.Drawing.Color.Transparent;
			this.Name = "ActionBanner";
			this.Size = new System.Drawing.Size(270, 31);
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// Replaced by ThemeChanged. Every draw call receives the theme held at paint time.
		/// </summary>
		private ITheme theme = DefaultTheme.Instance();
		private Color backColor = Color.Transparent;
		private BannerStyle style = BannerStyle.Header1;
		private bool useStyleFont = true;
		private bool hasMenuButton = false;
		private Button menuButton;
		/// <summary>
		/// Shared by all banners. It sets both the button width and the button's distance from the
		/// right edge.
		/// </summary>
		private static int menuButtonWidth = 25;

		/// <summary>
		/// Action Banner constructor
		/// </summary>
		public ActionBanner()
		{
			// SupportsTransparentBackColor must be enabled before base.BackColor is set to
			// Transparent below. Windows Forms rejects a transparent back colour on a control
			// without this style.
			this.TabStop = false;
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// The two styles together make painting a single buffered pass, which prevents flicker
			// from separate background and foreground paints.
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			base.BackColor = Color.Transparent;
            // The gradients, tab shape and text position all depend on the width, so any resize
            // must repaint the whole control.
            ResizeRedraw = true;

            // This is not stored in a field. It stays alive through the ParentChanged handler it
            // attaches to this control.
            new UserControlRightToLeftManager(this);
        }

        public virtual void ThemeChanged(ITheme visualTheme)
        {
            theme = DefaultTheme.Instance(visualTheme);
            Invalidate();
        }

        /// <summary>
        /// Gets or sets the background color of the banner.
        /// </summary>
        public Color BackColor
        {
            get { return backColor; }
            set
            {
                backColor = value;
            }
        }

		/// <summary>
		/// Gets or sets the style of the banner.
		/// </summary>
		public BannerStyle Style
		{
			get { return style; }
			set
			{
				if ( style != value )
				{
					style = value;
					// Header2 uses a taller button than the other styles, so the button is resized
					// whenever the style changes.
					SetMenuButtonSize();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets whether to use the style font.
		/// </summary>
		public bool UseStyleFont
		{
			get { return useStyleFont; }
			set
			{
				if ( useStyleFont != value )
				{
					useStyleFont = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether a right-pointing menu 'button' is displayed
		/// to the right of the message. If this flag is set and the
		/// <see cref="MenuClicked"/> event is hooked, then the event will
		/// be called whenever the menu button is clicked on
		/// </summary>
		public bool HasMenuButton
		{
			get
			{
				return hasMenuButton;
			}
			set
			{
				if ( hasMenuButton != value )
				{
					hasMenuButton = value;
					if ( hasMenuButton )
					{
						// The button is built once per enable. Position and size are computed from
						// the current Width, Height and RightToLeft, and OnResize and
						// OnRightToLeftChanged keep them current afterwards. The click handler is
						// attached once per button instance, so toggling never duplicates it.
						if ( menuButton == null )
						{
							menuButton = this.CreateMenuButton();
							SetMenuButtonAnchorAndLocation();
							SetMenuButtonSize();
							menuButton.Click += ( sender, e ) => OnMenuClicked();
							this.Controls.Add( menuButton );
							this.ResumeLayout( true );
						}
					}
					else
					{
						// Disabling disposes the button and clears the field. GetTextRectangle
						// then stops reserving room for the icon.
						if ( menuButton != null )
						{
							this.Controls.Remove( menuButton );
							menuButton.Dispose();
							menuButton = null;
						}
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the text associated with the banner.
		/// </summary>
		[System.ComponentModel.Bindable( true ), System.ComponentModel.Localizable( true )]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		private EventHandler menuClicked = null;
        /// <summary>
        /// A menu button, if <see cref="HasMenuButton"/> is set will be
        /// displayed on the right side of the banner. This event will be
        /// called whenever that menu button is clicked
        /// </summary>
        public event EventHandler MenuClicked
		{
			add
			{
				menuClicked += value;
			}
			remove
			{
				menuClicked -= value;
			}
		}

		/// <summary>
		/// Shared by every banner, so assigning DefaultRenderer changes how all banners draw at
		/// their next paint. The setter swaps null for a fresh default renderer, so drawing never
		/// sees null.
		/// </summary>
		private static IActionBannerRenderer defaultRenderer = new DefaultRendererImpl();

		/// <summary>
		/// Provides an interface for specified derived class implementations
		/// to perform rendering of the action banner
		/// </summary>
		public static IActionBannerRenderer DefaultRenderer
		{
			get { return defaultRenderer; }
			set
			{
				if ( value == null )
					value = new DefaultRendererImpl();
				defaultRenderer = value;
			}
		}

		/// <summary>
		/// Creates the current font according to the <see cref="Style">style</see>
		/// </summary>
		/// <returns>font for current style</returns>
		public Font CreateStyleFont()
		{
			// Returns a new Font on every call, and the caller owns and must dispose it. Header1,
			// Header2 and Header3 give bold Arial at 12, 11 and 10 points.
			switch ( Style )
			{
				case BannerStyle.Header1 :
					return new Font("Arial",12f, FontStyle.Bold);
				case BannerStyle.Header2 :
					return new Font("Arial",11f, FontStyle.Bold);
				case BannerStyle.Header3 :
					return new Font("Arial",10f, FontStyle.Bold);
				default :
					return new Font(Font, FontStyle.Regular);
			}
		}

		/// <summary>
		/// Called when the panel needs to be refreshed.
		/// </summary>
		/// <param name="e">Paint event.</param>
		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );
			// A style value outside the three defined ones paints nothing.
			DrawControl( e.Graphics, ClientRectangle );
		}

		/// <summary>
		/// Called when the panel has been resized.
		/// </summary>
		/// <param name="eventargs">Resize event arguments</param>
		protected override void OnResize( EventArgs eventargs )
		{
			base.OnResize( eventargs );
			// The button height follows the banner height. Its horizontal position is kept by its
			// anchor.
			SetMenuButtonSize();
			ResumeLayout( true );
		}

		/// <summary>
		/// Called when the RightToLeft property changes.
		/// </summary>
		/// <param name="e">Arguments to the event.</param>
		protected override void OnRightToLeftChanged( EventArgs e )
		{
			base.OnRightToLeftChanged( e );
			// The anchor side and x position flip together, so the button sits at the right in
			// left-to-right layout and at the left in right-to-left layout.
			SetMenuButtonAnchorAndLocation();
		}

		/// <summary>
		/// Called when the text for this ActionBanner changes.
		/// Updates the display.
		/// </summary>
		/// <param name="e">Arguments to the event.</param>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged (e);
			Invalidate();
		}

		/// <summary>
		/// Called by the base implementation to use to create the class's menu button.
		/// </summary>
		protected virtual Button CreateMenuButton()
		{
			// A replacement button must have a CenterImage, because GetTextRectangle reads its
			// width whenever a menu button exists.
			return new Button
			{
				BorderColor = Color.FromArgb( 50, ControlBorder.Border ),
				CenterImage = Resources.Image_16_ActionMenu,
				HoverBorderShadow = false
			};
		}

		/// <summary>
		/// Overridden by derived class implementations to perform
		/// default processing of the <see cref="MenuClicked"/> event.
		/// </summary>
		/// <remarks>
		/// If overriden, the derived implementation may optionally call the
		/// base implementation to generate any notifications.
		/// </remarks>
		protected virtual void OnMenuClicked()
		{
			// Handlers receive null rather than EventArgs.Empty, so they must not dereference the
			// event arguments.
			if ( menuClicked != null )
				menuClicked(this, null);
		}

		/// <summary>
		/// The base implementations delegate to the shared static renderer. Overrides can draw
		/// without it.
		/// </summary>
		protected virtual void OnDrawHeader1(Graphics graphics, Rectangle drawRect)
		{
			defaultRenderer.DrawHeader1(this, graphics, theme, drawRect);
		}

		protected virtual void OnDrawHeader2(Graphics graphics, Rectangle drawRect)
		{
			defaultRenderer.DrawHeader2(this, graphics, theme, drawRect);
		}

		protected virtual void OnDrawHeader3(Graphics graphics, Rectangle drawRect)
		{
			defaultRenderer.DrawHeader3(this, graphics, theme, drawRect);
		}

		protected Button MenuButton
		{
			get { return menuButton; }
		}

		protected virtual void SetMenuButtonAnchorAndLocation()
		{
			if (menuButton == null)
				return;

			AnchorStyles anchorSide = AnchorStyles.Right;
			// Example: Width 270 gives xPos 270 - 25 - 1 = 244, so the 25-pixel button spans 244
			// to 268.
			int xPos = Width - menuButtonWidth - 1;
			if (RightToLeft == RightToLeft.Yes)
			{
				anchorSide = AnchorStyles.Left;
				xPos = 0;
			}
			menuButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | anchorSide;
			menuButton.Location = new System.Drawing.Point(xPos, 0);
		}

		protected virtual void SetMenuButtonSize()
		{
			if (menuButton == null)
				return;
			// Example: with Height 31, Header1 and Header3 get a 25x30 button and Header2 gets
			// 25x32.
			switch (style)
			{
				default:
					return;
				case BannerStyle.Header1:
				case BannerStyle.Header3:
					menuButton.Size = new Size(menuButtonWidth, Height - 1);
					break;
				case BannerStyle.Header2:
					menuButton.Size = new Size(menuButtonWidth, Height + 1);
					break;
			}
		}

		private void DrawControl(Graphics graphics, Rectangle drawRect)
		{
			switch ( style )
			{
				case BannerStyle.Header1:
					OnDrawHeader1(graphics, drawRect);
					break;
				case BannerStyle.Header2:
					OnDrawHeader2(graphics, drawRect);
					break;
				case BannerStyle.Header3:
					OnDrawHeader3(graphics, drawRect);
					break;
			}
		}

		internal class DefaultRendererImpl : IActionBannerRenderer
		{
			/// <summary>
			/// Owns the font only when it created it. The banner's own Font belongs to the control
			/// and must not be disposed here.
			/// </summary>
			private class BannerFont : IDisposable
			{
				private Font font;
				private bool disposeFont;
				public BannerFont(ActionBanner banner)
				{
					font = banner.Font;
					if ( banner.UseStyleFont )
					{
						font = banner.CreateStyleFont();
						disposeFont = true;
					}
				}

				public Font Font
				{
					get { return font; }
				}

				public void Dispose()
				{
					if ( disposeFont && font != null)
					{
						font.Dispose();
						font = null;
					}
				}
			}

			public void DrawHeader1(ActionBanner banner, Graphics graphics, ITheme theme, Rectangle drawRect)
			{
                ControlBorder.Style borderStyle = ControlBorder.Style.RoundShadow;

                // Clipping to the border polygon keeps the fill inside the rounded corners. With
                // no border points the fill covers the whole rectangle.
                Point[] borderPoints = ControlBorder.GetBorderPoints(drawRect, borderStyle);
                GraphicsPath path = null;
                try
                {
                    if (borderPoints.Length > 0)
                    {
                        path = new GraphicsPath();
                        path.AddPolygon(borderPoints);
                        graphics.SetClip(path);
                    }

                    using (Brush backBrush = new SolidBrush(theme.MainHeader))
                        graphics.FillRectangle(backBrush, drawRect);

                    // The reflection covers the top half and the glow the top quarter. Example:
                    // height 31 gives 15 and 7 pixels. A LinearGradientBrush cannot be built from
                    // a zero-height rectangle, hence the height checks.
                    Rectangle innerRect = new Rectangle(drawRect.Left, drawRect.Top, drawRect.Width, drawRect.Height / 2);
                    if (innerRect.Height > 0)
                    {
                        using (Brush reflectionBrush =
                            new LinearGradientBrush(innerRect,
                            Color.FromArgb(150, 255, 255, 255),
                            Color.Transparent,
                            LinearGradientMode.Vertical))
                            graphics.FillRectangle(reflectionBrush, innerRect);
                        innerRect.Height /= 2;
                        if (innerRect.Height > 0)
                        {
                            using (Brush glowBrush = new LinearGradientBrush(innerRect, Color.FromArgb(100, 255, 255, 255), Color.Transparent,
                                    LinearGradientMode.Vertical))
                                graphics.FillRectangle(glowBrush, innerRect);
                        }
                    }
                }
                finally
                {
                    if (path != null)
                        path.Dispose();
                    // Runs even if filling throws, so the text and border that follow are never
                    // clipped to the polygon.
                    graphics.SetClip(drawRect);
                }
                using (BannerFont bannerFont = new BannerFont(banner))
					using (Brush fontBrush = new SolidBrush(theme.MainHeaderText))
					{
						// Centres the text vertically, one pixel high. Example: height 31 and text
						// height 19 give a top of (31 - 19) / 2 - 1 = 5.
						int textHeight = (int)graphics.MeasureString(banner.Text, bannerFont.Font).Height + 1;
						Rectangle textRect = new Rectangle( drawRect.Left + 3,
							(drawRect.Height - textHeight) / 2 - 1, drawRect.Width - 3, textHeight);
						graphics.DrawString(banner.Text, bannerFont.Font, fontBrush, 
							GetTextRectangle(banner, textRect), GetTextDrawStringFormat(banner));
					}
                graphics.SetClip(drawRect);
                ControlBorder.DrawBorder(graphics, drawRect, borderStyle, Color.Gray, Color.Transparent);
            }

			public void DrawHeader2(ActionBanner banner, Graphics graphics, ITheme theme, Rectangle drawRect)
			{
				using (BannerFont bannerFont = new BannerFont(banner))
				{
					Color defaultPenColor = Color.FromArgb(200, ControlBorder.BorderColor(theme));
					Size size = graphics.MeasureString(banner.Text, bannerFont.Font).ToSize();
					// The tab is the text width plus 10 pixels wide and spans the full banner
					// height.
					Rectangle innerRect = new Rectangle(drawRect.Left, drawRect.Top, size.Width + 10, drawRect.Height);
					if (innerRect.Height > 0)
					{
						Matrix saveTransform = graphics.Transform;
						// The tab, fade and outline are drawn in mirrored coordinates so they sit
						// at the right in right-to-left layout. The transform is restored before
						// the text, which is mirrored by GetTextRectangle and the string format
						// instead.
						graphics.Transform = UserControlRightToLeftManager.RTLTransformMatrix(banner);

						// An open outline: along the bottom from 3 pixels short of the right edge,
						// up the left side, across a 2-pixel bevel, then along the top to the
						// tab's right end.
						Point[] points = new Point[] 
						{
							new Point(drawRect.Right - 3, innerRect.Bottom - 1),
							new Point(innerRect.Left, innerRect.Bottom - 1),
							new Point(innerRect.Left, innerRect.Top + 2),
							new Point(innerRect.Left + 2, innerRect.Top),
							new Point(innerRect.Right, innerRect.Top)
						};
						using (GraphicsPath path = new GraphicsPath())
						{
							path.AddPolygon(points);
							graphics.SetClip(path);
							using (Brush backBrush = new SolidBrush(Color.FromArgb(180, theme.SubHeader)))
							{
								graphics.FillRectangle(backBrush, innerRect);
							}
						}
						if (banner.RightToLeft == RightToLeft.Yes)
							drawRect.Offset(-1, 0);
						graphics.SetClip(drawRect);
						// The fade takes half the width left of the tab, capped at 300. Example:
						// width 270 with a 80-pixel tab gives 95.
						int pointDim = Math.Min(300, (int)((drawRect.Width - innerRect.Width) * .5));
						if (pointDim > 0)
						{
							Rectangle edge = new Rectangle(innerRect.Right, innerRect.Top, pointDim, innerRect.Height);
							// The brush rectangle starts one pixel left of the filled edge. The
							// gradient therefore spans the whole fill, with the first column at
							// full colour.
							Rectangle rect = new Rectangle(edge.Left - 1, edge.Top, edge.Width + 1, edge.Height);
							if (banner.RightToLeft == RightToLeft.Yes)
								rect.Width += 1;

							if (edge.Width > 0)
							{
								using (Brush backBrush = new LinearGradientBrush(rect, Color.FromArgb(180, theme.SubHeader), Color.Transparent, LinearGradientMode.Horizontal))
								{
									graphics.FillRectangle(backBrush, edge);
								}
								using (Brush glowBrush = new LinearGradientBrush(rect, defaultPenColor, Color.Transparent, LinearGradientMode.Horizontal))
								{
									// The shape fill above uses the full height. The glow reuses
									// the rectangle reduced to its top row.
									edge.Height = 1;
									graphics.FillRectangle(glowBrush, edge);
								}
							}
						}
						using (Pen pen = new Pen(defaultPenColor))
						{
							graphics.DrawLines(pen, points);
							graphics.DrawLine(pen, drawRect.Left, drawRect.Bottom, drawRect.Right - 3, drawRect.Bottom);
                        }
						graphics.Transform = saveTransform;

						using (Brush fontBrush = new SolidBrush(theme.SubHeaderText))
						{
							Rectangle textRect = new Rectangle( innerRect.Left + 3, innerRect.Top + 2, drawRect.Width - 3, innerRect.Height);
							graphics.DrawString(banner.Text, bannerFont.Font, fontBrush, 
								GetTextRectangle(banner, textRect), GetTextDrawStringFormat(banner));
						}
					}
				}
			}

			public void DrawHeader3(ActionBanner banner, Graphics graphics, ITheme theme, Rectangle drawRect)
			{
				using (BannerFont bannerFont = new BannerFont(banner))
				{
					Size size = graphics.MeasureString(banner.Text, bannerFont.Font).ToSize();
					Rectangle innerRect = new Rectangle(drawRect.Left, drawRect.Bottom - size.Height, size.Width + 10, size.Height);

					using (Pen pen = new Pen(Color.FromArgb(60, theme.ControlText)))
						graphics.DrawLine(pen, drawRect.Left, drawRect.Bottom - 1, drawRect.Right, drawRect.Bottom - 1);
					if ( innerRect.Height > 0 )
					{
						Matrix saveTransform = graphics.Transform;
						graphics.Transform = UserControlRightToLeftManager.RTLTransformMatrix(banner);

						Point[] colorExtremes =new Point[] 
						{
							new Point(innerRect.Left, innerRect.Bottom),
							new Point(innerRect.Left, (int)(innerRect.Top + innerRect.Height * .4)),
							new Point((int)(innerRect.Left + innerRect.Width * .2), (int)(innerRect.Top + innerRect.Height * .2)),
							new Point(innerRect.Right, innerRect.Top),
							new Point(drawRect.Right, (int)(innerRect.Top + innerRect.Height * .5)),
							new Point(drawRect.Right, innerRect.Bottom)
						};

						// The colour is strongest just above the bottom, one fifth into the tab.
						// It fades to transparent at every boundary point, and there is one
						// transparent colour per point.
						using (PathGradientBrush gb = new PathGradientBrush(colorExtremes))
						{
							gb.CenterColor = Color.FromArgb(120, theme.SubHeader);
							gb.CenterPoint = new Point((int)(innerRect.Left + innerRect.Width * .2), innerRect.Bottom - 2);
							Color[] colors = new Color[colorExtremes.Length];
							for (int i = 0; i < colors.Length; ++i)
								colors[i] = Color.Transparent;
							gb.SurroundColors = colors;
							graphics.FillRectangle(gb, drawRect);
						}

						graphics.Transform = saveTransform;

						using (Brush fontBrush = new SolidBrush(theme.ControlText))
						{
							Rectangle textRect = new Rectangle( innerRect.Left + 3, innerRect.Top, drawRect.Width - 3, innerRect.Height);
							graphics.DrawString(banner.Text, bannerFont.Font, fontBrush, 
								GetTextRectangle(banner, textRect), GetTextDrawStringFormat(banner));
						}
					}
				}
			}

			private StringFormat GetTextDrawStringFormat(ActionBanner banner)
			{
				StringFormat stringFormat = new StringFormat();

				// Right-to-left text also sets the reading direction. Overflow is always trimmed
				// with an ellipsis.
				if (banner.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
					stringFormat = new StringFormat(StringFormatFlags.DirectionRightToLeft);
				stringFormat.Trimming = StringTrimming.EllipsisCharacter;
				return stringFormat;
			}

			/// <summary>
			/// Reserves room for the menu icon's image width, not the 25-pixel button width, and
			/// never shrinks below 2 pixels. In right-to-left layout the x position is mirrored.
			/// Example: banner width 270, rect x 3, width 267 and a 16-pixel icon give x 16 and
			/// width 251.
			/// </summary>
			private Rectangle GetTextRectangle(ActionBanner banner, Rectangle rect)
			{
				int xPos = rect.X;
				int width = rect.Width;

				Button menuButton = banner.MenuButton;
				if (menuButton != null)
					width = Math.Max(2, width - menuButton.CenterImage.Width);
				if (banner.RightToLeft == RightToLeft.Yes)
				{
					xPos = banner.Width - (rect.Left + rect.Width);
					if (menuButton != null)
						xPos += menuButton.CenterImage.Width;
				}

				return new Rectangle(xPos, rect.Y, width, rect.Height);
			}

		}

		/// <summary>
		/// Used to set and query the style property, which determines the type of banner
		/// </summary>
		public enum BannerStyle
		{
			/// <summary>
			/// Main header style
			/// </summary>
			Header1 = 0,
			/// <summary>
			/// Sub header style
			/// </summary>
			Header2 = 1,
			/// <summary>
			/// Smallest header style
			/// </summary>
			Header3 = 2,
		}
	}
}
