/*
 * Forwards native link and unlink calls for a four-byte handle structure straight to Module1
 * routines, passing raw pointers through without any managed checks.
 */
namespace ATL
{
   using System.Runtime.InteropServices;
   using System.Runtime.CompilerServices;
   using Microsoft.VisualC;
   
   [StructLayout(LayoutKind.Sequential, Size = 4), MiscellaneousBits(64), DebugInfoInPDB, NativeCppClass]
   internal struct NativeHandle
   {
      // Methods
      [SpecialName]
      public static unsafe void Unlink(NativeHandle* handle)
      {
          Module1.hq(handle);
      }
      
      [SpecialName]
      public static unsafe void Link(NativeHandle* handle, NativeHandle* target)
      {
          Module1.hp(handle, target);
      }
   }
}
