using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using NorbeRel;

public class SCNativeWindow : NativeWindow, IDisposable
{
	//
	//	Constructor
	//
	
	public SCNativeWindow() : base()
	{
	}

	//
	// Fields
	//

	protected unsafe HWND__* m_hWnd;
	protected Control m_pParent;
	
	private void ReleaseHandler()
	{
        DeinitSCNW();
	}

	//
	//	Methods
	//
	public void DeinitSCNW()
	{
            ReleaseHandle();
	}

  public static void SCResize(object sender, EventArgs e)
  {
  }
  
  public static unsafe void SCControlRemoved(object sender, ControlEventArgs e)
  {
        // The manager is looked up for the calling thread, so this handler must run on the thread
        // that owns the removed control.
        CSCControlsManager* pManager = Module1.hx((CListOfCtrlManagers*)((byte*)Module1.gl_SkfManager + 4), Module1.GetCurrentThreadId(), 0);
        // A null control is skipped, so no handle is read from it.
        if (e.Control != null)
        {
            Module1.js(pManager, e.Control.Handle.ToInt32());
        }
    }

	/// <summary>
	/// Only the disposing path releases the handle; with no finalizer, a false argument does
	/// nothing.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if(disposing)
		{
		  ReleaseHandler();
		}
	}
	
	// Implementing IDisposable
	public void Dispose()
	{
		Dispose(true);
		// Take yourself off the Finalization queue 
		// to prevent finalization code for this object
		// from executing a second time.
		GC.SuppressFinalize(this);
	}
}
