using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DravoVanSoftware.Common.Visuals
{
	/// <summary>
	/// A utility class to draw Markers
	/// </summary>
	public class Marker
	{
		/// <summary>
		/// Only static members are used, so the private constructor keeps the class from being
		/// instantiated.
		/// </summary>
		private Marker() {}

		/// <summary>
		/// Used to specify the type of marker to use
		/// </summary>
		public enum Type
		{
			/// <summary>
			/// No symbol
			/// </summary>
			None,
			/// <summary>
			/// Circular symbol
			/// </summary>
			Circle,
			/// <summary>
			/// Square symbol
			/// </summary>
			Square
		};

		/// <summary>
		/// Draws a symbol onto a Graphics object with specified attributes
		/// </summary>
		/// <param name="graphics">The Graphics object to draw on</param>
		/// <param name="type">Type of symbol</param>
		/// <param name="outline">Outline Pen to use when drawing the symbol.  If null, no outline will be drawn.</param>
		/// <param name="fill">Fill Brush to use when drawing the symbol.  If null, no fill will be drawn.</param>
		/// <param name="location">Location of the symbol in graphics coordinates.  This is the center of the symbol.</param>
		/// <param name="size">Size of the symbol</param>
		public static void Draw(Graphics graphics, Marker.Type type, Pen outline, Brush fill, Point location, int size)
		{
			// If Type is none, no symbol, so just return
			if (type == Marker.Type.None)
				return;
		
			// Save current smoothing mode
			SmoothingMode saveMode = graphics.SmoothingMode;

			// Nothing to draw if the size is zero
			if (size != 0 ) 
			{
				// The finally block restores the caller's smoothing mode even if a draw call
				// throws, so later drawing on the same Graphics is not left anti-aliased.
				try
				{
					// Turn on smoothing if the marker is a circle
					// Don't use smoothing for squares (which is faster)
					if (type == Marker.Type.Circle)
						graphics.SmoothingMode = SmoothingMode.AntiAlias;

					// If we have a fill, draw the marker with the fill first
					if (fill != null)
					{
						switch(type)
						{
							case Marker.Type.Circle:
								// Integer division rounds the half size down, so an odd size sits
								// one pixel right and below center; size 5 at (10,10) gives a box
								// from (8,8) to (13,13).
								graphics.FillEllipse(fill, location.X - size/2, location.Y - size/2, size, size);
								break;
							case Marker.Type.Square:
								graphics.FillRectangle(fill, location.X - size/2, location.Y - size/2, size, size);
								break;
						}
					}
				
					// If we have an outline, draw the border afterwards so it covers up bad edges
					// Increase size of the border by the width of the pen minus 1, since by default
					// the drawn pen is one pixel wide outside of the size specified
					if (outline != null)
					{
						// The pen width is truncated to an int before growing the size: a 3.0 pen
						// adds 2, and a 1.5 pen adds 0.
						size += (int) (outline.Width - 1);
						switch(type)
						{
							case Marker.Type.Circle:
								// The center is recomputed from the enlarged size, so the outline
								// stays centered over the fill.
								graphics.DrawEllipse(outline, location.X - size/2, location.Y - size/2, size, size);
								break;
							case Marker.Type.Square:
								graphics.DrawRectangle(outline, location.X - size/2, location.Y - size/2, size, size);
								break;
						}
					}
				}
				finally
				{
					// Reset the smoothing mode
					graphics.SmoothingMode = saveMode;
				}
			}
		}
	}
}
