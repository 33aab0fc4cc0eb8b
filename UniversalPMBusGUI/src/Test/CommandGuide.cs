/*
 * Pairs a one-byte command code with a text description, each exposed through a plain get/set
 * property.
 */
namespace UniversalPMBusGUI.Test
{
    class CommandGuide
    {
        private byte code;
        public byte Code
        {
            get { return code; }
            set { code = value; }
        }
        private string info;
        public string Info
        {
            get { return info; }
            set { info = value; }
        }
    }
}
