using System;
using System.Collections.Generic;
using DravoVanSoftware.Common.Data.GPS;
using System.Windows.Forms;
using System.Drawing;

namespace DravoVanSoftware.Common.Visuals.Mapping
{
   /// <summary>
   /// Create a polyline overlay for the IMapControl to draw
   /// </summary>
   public class MapPolyline : IMapOverlay
   {
      private IList<IGPSPoint> locations;
      private int lineWidth;
      private Color lineColor;

      /// <summary>
      /// Width and colour are fixed once the polyline is built; there are no setters.
      /// </summary>
      public MapPolyline(IList<IGPSPoint> locations, int lineWidth, Color lineColor)
      {
         // The caller's list is copied, so later changes to it do not affect the line. A null list
         // throws here.
         this.locations = new List<IGPSPoint>(locations);
         this.lineWidth = lineWidth;
         this.lineColor = lineColor;
      }

      #region Data
      /// <summary>
      /// Can be used for hiding or show the polyline.  Also raises events for IMapControl to update itself.
      /// </summary>
      private bool visible = true;
      public bool Visible
      {
         get { return visible; }
         set 
         {
            // VisibleChanged is raised only on an actual change, and only from this setter.
            if (visible != value)
            {
               visible = value;
               if (VisibleChanged != null)
                  VisibleChanged(this, new EventArgs());
            }
         }
      }

      /// <summary>
      /// Returns the internal copy itself, so changes made through it raise no event.
      /// </summary>
      public IList<IGPSPoint> Locations
      {
         get { return locations; }
      }

      public int LineWidth
      {
         get { return lineWidth; }
      }

      public Color LineColor
      {
         get { return lineColor; }
      }
      #endregion

      #region Events
      public event EventHandler VisibleChanged;
      public event EventHandler MouseEnter;
      public event EventHandler MouseLeave;
      public event MouseEventHandler Click;

      /// <summary>
      /// Required as event cannot be inherited and called from another class
      /// </summary>
      public void OnMouseEnter()
      {
         // Public raisers let the map control fire these events, since an event can only be
         // invoked from inside its own class.
         if (MouseEnter != null)
            MouseEnter(this, new EventArgs());
      }

      /// <summary>
      /// Required as event cannot be inherited and called from another class
      /// </summary>
      public void OnMouseLeave()
      {
         if (MouseLeave != null)
            MouseLeave(this, new EventArgs());
      }

      /// <summary>
      /// Required as event cannot be inherited and called from another class
      /// </summary>
      /// <param name="e"></param>
      public void OnClick(MouseEventArgs e)
      {
         if (Click != null)
            Click(this, e);
      }

      /// <summary>
      /// Nothing to do for base class
      /// </summary>
      /// <param name="e"></param>
      public void OnDblClick(MouseEventArgs e)
      {
      }

      /// <summary>
      /// Nothing to do for base class
      /// </summary>
      /// <param name="e"></param>
      public void OnMouseDown(MouseEventArgs e)
      {
      }

      /// <summary>
      /// Nothing to do for base class
      /// </summary>
      /// <param name="e"></param>
      public void OnMouseUp(MouseEventArgs e)
      {
      }
      #endregion
   }
}
