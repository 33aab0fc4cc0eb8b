namespace NorbeRel
{
   using System.Runtime.InteropServices;
   
   public partial class SkinCrafterLight
   {
      // Methods
      /// <summary>
      /// Hands the keys to the engine's licence check and returns its answer; while it refuses, the
      /// component stays the limited one.
      /// </summary>
      private unsafe int InitLicenKeys(string key1, string key2, string key3, string key4)
      {
         return Module1.id(this.scSkin, key1, key2, key3, key4);
      }
      
      /// <summary>
      /// None removes the skin; any other value loads the built-in skin whose resource is that
      /// Skinset number from this component's module and applies it.
      /// </summary>
      private void ChengeSkinForLimitedComponent(Skinset skin)
      {
         if (skin == Skinset.None)
         {
            this.RemoveSkin();
         }
         else
         {
            int hModule = Marshal.GetHINSTANCE(typeof(SkinCrafterLight).Module).ToInt32();
            this.LoadSkinFromResource(hModule, (int) skin);
            this.ApplySkin();
         }
      }
   }
}
