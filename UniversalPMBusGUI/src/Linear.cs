using System.Linq;

namespace UniversalPMBusGUI
{
    /// <summary>
    /// Class to parse data from linear format
    /// </summary>
    public class Linear : DataFormat
    {
        /// <summary>
        /// Parameterless form uses LINEAR; derived classes pass their own mode.
        /// </summary>
        public Linear() : this(mode.LINEAR) { }
        public Linear(mode m)
        {
            this.Mode = m;
        }
    }
}
