/*
 * Wraps one native skin object in a component that forwards skinning calls to Module1 and returns
 * their integer results unchanged. The constructor allocates the native object, initializes it,
 * and then sets up decoration. Outside design mode, that setup also hooks application exit so
 * decoration is torn down when the application ends. Every wrapper passes scSkin as its first
 * argument, so all calls depend on the constructor having finished.
 */
namespace NorbeRel
{
   using System;
   using ATL;
   using System.Runtime.CompilerServices;
   using System.Windows.Forms;
   using System.Collections;
   using System.ComponentModel;
   using Microsoft.VisualC;
   using System.Drawing;
   using System.Runtime.InteropServices;
   
   [ToolboxBitmap(typeof(SkinCrafterLight))]
   public partial class SkinCrafterLight : Component
   {
      // Fields
      public static readonly Hashtable SCWndToSCNWMap = new Hashtable();
      /// <summary>
      /// Set once in the constructor; no method here checks it for null before passing it on.
      /// </summary>
      private unsafe CSCSkin3* scSkin;
      /// <summary>
      /// Defaults to zero, which is Skinset.None.
      /// </summary>
      private Skinset m_SkinId;
      
      // Methods
      public unsafe SkinCrafterLight()
      {
         // Stays false if any step below throws, so the outer finally disposes the partly built
         // component.
         bool constructed = false;
         try
         {
            CSCSkin3* skin;
            // Raw native allocation; ownership moves to scSkin once the pointer has been copied.
            CSCSkin3* allocated = (CSCSkin3*) Module1.@new(1);
            bool assigned = false;
            try
            {
               skin = allocated;
               assigned = true;
            }
            finally
            {
               // The flag is set right after the copy, so the allocation is deleted only if that
               // copy did not complete.
               if (!assigned)
               {
                  Module1.delete((void*) allocated);
               }
            }
            this.scSkin = skin;
            // Initializes the new native object with 1 before InitLimitedComponent starts
            // decoration on it.
            Module1.hz((CSCSkin3*) skin, 1);
            this.InitLimitedComponent();
            constructed = true;
         }
         finally
         {
            if (!constructed)
            {
               this.Dispose(true);
            }
         }
      }
      
      public unsafe int SetDecorationMode(int mode)
      {
         // Each public wrapper follows this pattern and returns the native status code as is.
         return Module1.ic(this.scSkin, mode);
      }
      
      public unsafe int ApplySkin()
      {
         return Module1.ik(this.scSkin);
      }
      
      public unsafe int RemoveSkin()
      {
         return Module1.il(this.scSkin);
      }
      
      public unsafe int UpdateWindow(int hWnd)
      {
         return Module1.jq(this.scSkin, hWnd);
      }
      
      public unsafe int UpdateControl(int nID)
      {
         return Module1.jl(this.scSkin, nID);
      }
      
      public unsafe int AddAdditionalThread()
      {
         return Module1.io(this.scSkin);
      }
      
      public unsafe int AddAdditionalThreadById(int threadId)
      {
         return Module1.ip(this.scSkin, threadId);
      }
      
      public unsafe int DeleteAdditionalThread()
      {
         return Module1.iq(this.scSkin);
      }
      
      public unsafe int DeleteAdditionalThreadById(int threadId)
      {
         return Module1.ir(this.scSkin, threadId);
      }
      
      public unsafe int DecorateAs(int hWnd, int type)
      {
         return Module1.iz(this.scSkin, hWnd, type);
      }
      
      public unsafe int ExcludeWnd(int hWnd, [MarshalAs(UnmanagedType.U1)] bool withchildren)
      {
         // The native call takes an int flag, so the bool becomes 1 or 0; the include, exclude and
         // clear methods do the same.
         return Module1.it(this.scSkin, hWnd, withchildren ? 1 : 0);
      }
      
      public unsafe int ExcludeThreadWindows(int threadId, [MarshalAs(UnmanagedType.U1)] bool withchildren)
      {
         return Module1.iu(this.scSkin, threadId, withchildren ? 1 : 0);
      }
      
      public unsafe int IncludeWnd(int hWnd, [MarshalAs(UnmanagedType.U1)] bool withchildren)
      {
         return Module1.iv(this.scSkin, hWnd, withchildren ? 1 : 0);
      }
      
      public unsafe int IncludeThreadWindows(int threadId, [MarshalAs(UnmanagedType.U1)] bool withchildren)
      {
         return Module1.iw(this.scSkin, threadId, withchildren ? 1 : 0);
      }
      
      public unsafe int DoDecorate(int hWnd)
      {
         return Module1.ix(this.scSkin, hWnd);
      }
      
      public unsafe int DoNotDecorate(int hWnd)
      {
         return Module1.iy(this.scSkin, hWnd);
      }
      
      private unsafe int DeInitDecoration()
      {
         return Module1.ib(this.scSkin);
      }
      
      private unsafe int InitDecoration([MarshalAs(UnmanagedType.U1)] bool mode)
      {
         // Called with true from InitLimitedComponent and undone by DeInitDecoration on
         // application exit.
         return Module1.ia(this.scSkin, mode ? 1 : 0);
      }
      
      private unsafe int LoadSkinFromResource(int hModule, int hrsrcResInfo)
      {
         return Module1.ie(this.scSkin, hModule, hrsrcResInfo);
      }
      
      private unsafe int RemoveAddedSkin(short sID)
      {
         return Module1.ii(this.scSkin, sID);
      }
      
      private unsafe int DeleteAddedSkin(short sID)
      {
         return Module1.ij(this.scSkin, sID);
      }
      
      private unsafe int ApplyAddedSkin(int hWnd, short sID)
      {
         return Module1.im(this.scSkin, hWnd, sID);
      }
      
      private unsafe int ClearSkin()
      {
         return Module1.ja(this.scSkin);
      }
      
      private unsafe int ClearWnd(int hWnd, [MarshalAs(UnmanagedType.U1)] bool withchildren)
      {
         return Module1.jb(this.scSkin, hWnd, withchildren ? 1 : 0);
      }
      
      private unsafe int BeginHSL(int type, int hslID)
      {
         // Takes the same hslID that ModifyHSL and EndHSL accept.
         return Module1.jm(this.scSkin, type, hslID);
      }
      
      private unsafe int ModifyHSL(int hslID, double hue, double saturation, double lightness, double opacity)
      {
         // The four doubles are passed through with no range checks here.
         return Module1.jo(this.scSkin, hslID, hue, saturation, lightness, opacity);
      }
      
      private unsafe int EndHSL(int hslID)
      {
         return Module1.jp(this.scSkin, hslID);
      }
      
      private static int Init()
      {
         // Init and Terminate do nothing and always return 0.
         return 0;
      }
      
      private static int Terminate()
      {
         return 0;
      }
      
      private void OnApplicationExit(object sender, EventArgs e)
      {
         // The status returned by the native teardown is ignored.
         this.DeInitDecoration();
      }
      
      private void InitLimitedComponent()
      {
         // In the designer, no exit hook, key setup or decoration takes place.
         if (!base.DesignMode)
         {
            // The static event holds a reference to this component until it is unsubscribed, which
            // does not happen here.
            Application.ApplicationExit += new EventHandler(this.OnApplicationExit);
            string empty = "";
            // The same empty string is passed for all four key arguments.
            this.InitLicenKeys(empty, empty, empty, empty);
            // Decoration starts only after the key call has run.
            this.InitDecoration(true);
         }
      }
      
      // Properties
      [Category("SkinCrafter"), Description("The skin to be applied"), DefaultValue(0)]
      public Skinset Skin
      {
         get
         {
            return this.m_SkinId;
         }
         
         set
         {
            // The value is stored even in design mode, so the designer keeps it while the native
            // skin changes only at run time.
            m_SkinId = value;
            if (!DesignMode)
            {
               ChengeSkinForLimitedComponent(m_SkinId);
            }
         }
      }
   }
}
