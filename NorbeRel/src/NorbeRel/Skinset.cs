/*
 * Lists skin identifiers as unsigned values; None is zero and each _st member is four above its
 * base.
 */
namespace NorbeRel
{
   using System.Runtime.Remoting.Messaging;
   using System.Security;
   
   public enum Skinset : uint
   {
      Black_Pearl = 1,
      Black_Pearl_st = 5,
      Elegant = 2,
      Elegant_st = 6,
      Exact = 3,
      Exact_st = 7,
      None = 0,
      Zolder = 4,
      Zolder_st = 8
   }
}
