using System;
using System.Runtime.CompilerServices;

namespace DravoVanSoftware.Common.Visuals
{
   class RuntimeEnvironment
   {
      /// <summary>
      /// Determine if Mono is running via the "Mono.Runtime" type existing.
      /// </summary>
      public static bool IsMonoRunning
      {
         // Evaluated on every access. The Mono.Runtime type resolves only under Mono.
         get { return System.Type.GetType("Mono.Runtime") != null; }
      }
   }
}
