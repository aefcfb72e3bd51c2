/*
 * Renders a themed button with a fixed fill colour and white wrapped text, layers state highlights
 * over that fill, and picks its border from the selection and hover state.
 */
using System.Drawing;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
    /// <summary>
    /// A special button with different rendering for the renewal button.
    /// </summary>
    class RenewButton : Button
    {
        public RenewButton()
        {
            ForeColor = Color.White;
            WrapText = true;
        }

        protected override void DrawBackground(Graphics graphics, Rectangle drawRect)
        {
            // The base fill is drawn in every state, so a button that is not hovered, focused or
            // selected shows only this fill.
            ControlBorder.DrawBorder(graphics, drawRect, ControlBorder.Style.SmallRoundShadow, this.BorderColor, Color.FromArgb(81, 195, 81));
            if (this.IsHovering || Focused || base.Selected)
            {
                // The order sets priority: pushed beats selected, selected without hover beats
                // hover, and the focused look is used only when none of the others apply.
                if (this.DrawPushed)
                {
                    OnDrawBackgroundPushed(graphics, drawRect);
                    return;
                }
                if ((base.Selected && !this.IsHovering))
                {
                    OnDrawBackgroundSelected(graphics, drawRect);
                    return;
                }
                if (this.IsHovering)
                {
                    OnDrawBackgroundHover(graphics, drawRect);
                    return;
                }
                else
                {
                    OnDrawBackgroundFocused(graphics, drawRect);
                    return;
                }
            }
        }

        protected override void DrawBorder(Graphics graphics, Rectangle drawRect)
        {
            Rectangle rect;
            // A selected button gets a solid outline on a rectangle one pixel narrower and shorter
            // than drawRect.
            if (this.Selected)
            {
                rect = new Rectangle(drawRect.Location, new Size(drawRect.Width - 1, drawRect.Height - 1));
                ControlBorder.DrawBorder(graphics, rect, ControlBorder.Style.SmallRound, this.BorderColor, Color.Transparent);
                return;
            }
            if (this.IsHovering)
            {
                ControlBorder.DrawBorder(graphics, drawRect, ControlBorder.Style.SmallRoundShadow, this.BorderColor, Color.Transparent);
                return;
            }
            // An idle button gets the same outline, but with the border colour at alpha 50 of 255,
            // so it is drawn faint.
            rect = new Rectangle(drawRect.Location, new Size(drawRect.Width - 1, drawRect.Height - 1));
            ControlBorder.DrawBorder(graphics, rect, ControlBorder.Style.SmallRound, Color.FromArgb(50, this.BorderColor), Color.Transparent);
        }
    }
}
