/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace UniversalPMBusGUI
{
    class AdvDataBase
    {
        public AdvDataBase()
        {
        }
    }
}
