using System.Windows.Forms;

namespace DravoVanSoftware.Common.Visuals.Fitness
{
   /// <summary>
   /// Allowed locations for a custom plugin view
   /// </summary>
   public class ExtendViewActions
   {
      /// <summary>
      /// Location where the action appears
      /// </summary>
      public enum Location
      {
         /// <summary>
         /// On the Edit menu
         /// </summary>
         EditMenu,
         /// <summary>
         /// On the Export Menu
         /// </summary>
         ExportMenu,
         /// <summary>
         /// On the Analyze menu
         /// </summary>
         AnalyzeMenu
      }
   }
}
