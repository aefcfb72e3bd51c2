/*
 * Builds a Windows Forms Cursor from raw bytes by wrapping them in a MemoryStream, which is closed
 * and disposed after the Cursor constructor returns or throws.
 */
using System.IO;
using System.Windows.Forms;

namespace DravoVanSoftware.SportTracks.MapServer.Google.Util {
  class ResourceUtils {
    public static Cursor Cursor(byte[] btyes) {
      Stream s = null;
      try {
        s = new MemoryStream(btyes);
        return new Cursor(s);
      }
      finally {
        if (s != null) {
          s.Close();
          s.Dispose();
        }
      }
    }
  }
}
