/*
 * Tests SCNativeWindow. SCControlRemoved should record the removed control's handle with a
 * controls manager and ignore a null control, and Dispose should clear a handle given through
 * AssignHandle. ThreadManager gets that manager from Module1.hx for the current thread, and the
 * tests read its LastRemoved and RemovedCount fields.
 */
namespace NorbeRel.Tests
{
   using System;
   using System.Windows.Forms;
   using Xunit;
   
   public class SCNativeWindowTests
   {
      private static unsafe CSCControlsManager* ThreadManager()
      {
         // Passes hx a CListOfCtrlManagers pointer 4 bytes past gl_SkfManager and the current
         // thread's id, so each test reads the manager for the thread it runs on.
         return Module1.hx((CListOfCtrlManagers*)((byte*)Module1.gl_SkfManager + 4), Module1.GetCurrentThreadId(), 0);
      }
      
      [Fact]
      public unsafe void ControlRemovedHandsTheControlToTheThreadsManager()
      {
         using (Control parent = new Control())
         using (Control child = new Control())
         {
            parent.Controls.Add(child);
            // The handler is attached after Add, so only the Remove below can raise it.
            parent.ControlRemoved += SCNativeWindow.SCControlRemoved;
            parent.Controls.Remove(child);
            Assert.Equal(child.Handle.ToInt32(), ThreadManager()->LastRemoved);
         }
      }
      
      [Fact]
      public unsafe void ControlRemovedSkipsANullControl()
      {
         // The count is read first, so the check holds whatever earlier tests on this thread
         // already removed.
         int before = ThreadManager()->RemovedCount;
         SCNativeWindow.SCControlRemoved(null, new ControlEventArgs(null));
         Assert.Equal(before, ThreadManager()->RemovedCount);
      }
      
      [Fact]
      public void DisposeReleasesTheHandle()
      {
         using (Control control = new Control())
         {
            SCNativeWindow window = new SCNativeWindow();
            window.AssignHandle(control.Handle);
            window.Dispose();
            Assert.Equal(IntPtr.Zero, window.Handle);
         }
      }
   }
}
