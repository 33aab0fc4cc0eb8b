/*
 * Holds one device library record, with its bus address, model and auto-detect ID, as get/set
 * properties with no checks.
 */
namespace UniversalPMBusGUI
{
    using UniversalPMBusGUI.XDb;

    /// <summary>
    /// A record of the device library upg.libx. AutoDetectID is stored encrypted.
    /// </summary>
    public class Device : XDbBase
    {
        private byte address;
        private string model;
        /// <summary>
        /// Kept as the stored text; neither this field nor its property encrypts or decrypts it.
        /// </summary>
        private string autoDetectID;

        /// <summary>
        /// Leaves the address at 0 and both strings null until they are set.
        /// </summary>
        public Device()
        { }

        public byte Address
        {
            get { return address; }
            set { address = value; }
        }

        public string Model
        {
            get { return model; }
            set { model = value; }
        }

        public string AutoDetectID
        {
            get { return autoDetectID; }
            set { autoDetectID = value; }
        }
    }
}
