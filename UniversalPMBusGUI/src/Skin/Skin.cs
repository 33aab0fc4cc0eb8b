/*
 * Empty class with only a default constructor and no state.
 */
namespace UniversalPMBusGUI.Skin
{
    using System.Windows.Forms;
    using System.Resources;
    using ChartFX.WinForms;

    internal class Skin
    {
        public Skin()
        {
        }
    }
}
