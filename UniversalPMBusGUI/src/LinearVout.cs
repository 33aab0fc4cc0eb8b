using System.Linq;

namespace UniversalPMBusGUI
{
    /// <summary>
    /// Class to parse data from Vout format
    /// </summary>
    public class LinearVout : Linear
    {
        public LinearVout() : this(mode.LINEAR_VOUT) { }
        public LinearVout(mode m)
        {
            // The base constructor runs first and sets LINEAR; this assignment then replaces it.
            this.Mode = m;
        }

        /// <summary>
        /// Signed exponent from -128 to 127, stored as given without a range check.
        /// </summary>
        private sbyte exponent;

        /// <summary>
        /// Gets or Sets Vout exponent
        /// </summary>
        public sbyte Exponent
        {
            get { return exponent; }
            set { exponent = value; }
        }
    }
}
