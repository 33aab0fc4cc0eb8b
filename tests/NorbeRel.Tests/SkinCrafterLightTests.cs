/*
 * Setting SkinCrafterLight.Skin to a built-in skinset should load it from this assembly's module,
 * using the skinset's value as the resource id, and apply it. Setting Skinset.None should leave it
 * unapplied, as recorded in Module1's fields.
 */
namespace NorbeRel.Tests
{
   using System.Runtime.InteropServices;
   using Xunit;
   
   public class SkinCrafterLightTests
   {
      [Fact]
      public void SkinLoadsAndAppliesTheBuiltInSkinAndNoneRemovesIt()
      {
         using (SkinCrafterLight component = new SkinCrafterLight())
         {
            component.Skin = Skinset.Elegant;
            // The loaded module must be the instance handle of the module that holds
            // SkinCrafterLight.
            Assert.Equal(Marshal.GetHINSTANCE(typeof(SkinCrafterLight).Module).ToInt32(), Module1.LoadedModule);
            Assert.Equal((int) Skinset.Elegant, Module1.LoadedResource);
            Assert.True(Module1.Applied);
            
            component.Skin = Skinset.None;
            Assert.False(Module1.Applied);
         }
      }
   }
}
