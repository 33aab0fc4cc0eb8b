// Stands in for the native skin engine, a renderer that can't be had here. It draws nothing: it
// holds exactly the members NorbeRel calls, records what it is told (the skin loaded, applied or
// not, decoration on or off, what the control manager of each thread was told) and answers from
// that. It refuses every licence key, always.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// The native skin object: one byte, as the component allocates it; the engine keeps the state.
/// </summary>
internal struct CSCSkin3
{
}

public struct HWND__
{
}

internal struct CListOfCtrlManagers
{
}

/// <summary>
/// One per thread: counts the controls it was told are removed and keeps the last handle.
/// </summary>
internal struct CSCControlsManager
{
   public int RemovedCount;
   public int LastRemoved;
}

internal static unsafe class Module1
{
   // Results: 1 done, 0 refused or failed.
   internal const int Done = 1;
   internal const int Failed = 0;
   
   // What the engine was told. LoadedResource 0 means no skin is loaded.
   internal static int LoadedModule;
   internal static int LoadedResource;
   internal static bool Applied;
   internal static bool Decorating;
   
   // The skin manager; its list of control managers is 4 bytes in.
   internal static readonly void* gl_SkfManager = (void*) Marshal.AllocHGlobal(4 + sizeof(CListOfCtrlManagers));
   private static readonly Dictionary<int, IntPtr> managers = new Dictionary<int, IntPtr>();
   
   internal static void* @new(uint size) { return (void*) Marshal.AllocHGlobal((int) size); }
   internal static void delete(void* p) { Marshal.FreeHGlobal((IntPtr) p); }
   internal static int GetCurrentThreadId() { return Thread.CurrentThread.ManagedThreadId; }
   
   // The skin object's set-up; there is nothing in it to set.
   internal static void hz(CSCSkin3* skin, int mode) { }
   
   // The licence check: no key passes.
   internal static int id(CSCSkin3* skin, string key1, string key2, string key3, string key4) { return Failed; }
   
   internal static int ia(CSCSkin3* skin, int mode) { Decorating = true; return Done; }
   internal static int ib(CSCSkin3* skin) { Decorating = false; return Done; }
   
   internal static int ie(CSCSkin3* skin, int hModule, int resource)
   {
      LoadedModule = hModule;
      LoadedResource = resource;
      return Done;
   }
   
   internal static int ik(CSCSkin3* skin)
   {
      Applied = LoadedResource != 0;
      return Applied ? Done : Failed;
   }
   
   internal static int il(CSCSkin3* skin) { Applied = false; return Done; }
   
   internal static int ja(CSCSkin3* skin)
   {
      LoadedResource = 0;
      Applied = false;
      return Done;
   }
   
   // The rest draw, so on the stand-in they only answer.
   internal static int ic(CSCSkin3* skin, int mode) { return Done; }
   internal static int ii(CSCSkin3* skin, short sID) { return Done; }
   internal static int ij(CSCSkin3* skin, short sID) { return Done; }
   internal static int im(CSCSkin3* skin, int hWnd, short sID) { return Done; }
   internal static int io(CSCSkin3* skin) { return Done; }
   internal static int ip(CSCSkin3* skin, int threadId) { return Done; }
   internal static int iq(CSCSkin3* skin) { return Done; }
   internal static int ir(CSCSkin3* skin, int threadId) { return Done; }
   internal static int it(CSCSkin3* skin, int hWnd, int withchildren) { return Done; }
   internal static int iu(CSCSkin3* skin, int threadId, int withchildren) { return Done; }
   internal static int iv(CSCSkin3* skin, int hWnd, int withchildren) { return Done; }
   internal static int iw(CSCSkin3* skin, int threadId, int withchildren) { return Done; }
   internal static int ix(CSCSkin3* skin, int hWnd) { return Done; }
   internal static int iy(CSCSkin3* skin, int hWnd) { return Done; }
   internal static int iz(CSCSkin3* skin, int hWnd, int type) { return Done; }
   internal static int jb(CSCSkin3* skin, int hWnd, int withchildren) { return Done; }
   internal static int jl(CSCSkin3* skin, int nID) { return Done; }
   internal static int jm(CSCSkin3* skin, int type, int hslID) { return Done; }
   internal static int jo(CSCSkin3* skin, int hslID, double hue, double saturation, double lightness, double opacity) { return Done; }
   internal static int jp(CSCSkin3* skin, int hslID) { return Done; }
   internal static int jq(CSCSkin3* skin, int hWnd) { return Done; }
   
   /// <summary>
   /// The control manager of a thread, made the first time the thread is asked about.
   /// </summary>
   internal static CSCControlsManager* hx(CListOfCtrlManagers* list, int threadId, int flags)
   {
      lock (managers)
      {
         IntPtr manager;
         if (!managers.TryGetValue(threadId, out manager))
         {
            manager = Marshal.AllocHGlobal(sizeof(CSCControlsManager));
            *(CSCControlsManager*) manager = new CSCControlsManager();
            managers.Add(threadId, manager);
         }
         return (CSCControlsManager*) manager;
      }
   }
   
   internal static void js(CSCControlsManager* manager, int hWnd)
   {
      manager->RemovedCount++;
      manager->LastRemoved = hWnd;
   }
   
   // ATL handle links: nothing in the part links a handle, so there is nothing to record.
   internal static void hq(ATL.NativeHandle* handle) { }
   internal static void hp(ATL.NativeHandle* handle, ATL.NativeHandle* target) { }
}
