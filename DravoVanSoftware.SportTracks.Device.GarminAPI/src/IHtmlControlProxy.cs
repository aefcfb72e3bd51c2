using System;
using System.Runtime.InteropServices;

namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
   /// <summary>
   /// This is an interface between the COM dll GarminDeviceStatus and the wxf dll GarminAPI.
   /// Using this interface we can call back into the GarminAPI dll from the status dll.
   /// The benefit to this is finding out when the user is done viewing the status HTML.
   /// This interface is tied into GarminDeviceStatus, through the COM registration.
   /// </summary>
   [Guid("b70699ac-4f9c-49d9-8487-e8aeae087014")]
   [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
   public interface IHtmlControlProxy
   {
      /// <summary>
      /// Used to hold the owner of this class
      /// </summary>
      object ProxyOwner
      {
         set;
      }

      /// <summary>
      /// Call to some method in the specified owner object with the specified activity id.
      /// </summary>
      void InvokeMethod(string method, string data);
   }
}
