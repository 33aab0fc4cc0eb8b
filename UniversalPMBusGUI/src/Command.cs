namespace UniversalPMBusGUI
{
    using System;
    using System.Text;

    /// <summary>
    /// A PMBus command read by its transaction type into Data. Page and length are taken as AutoDetect
    /// gives them; the read takes its length from the transaction type.
    /// </summary>
    public class Command
    {
        private byte code;
        private string name;
        private Transaction.type transaction;
        private DataFormat dataFormat;
        private bool isPecSupported;
        private byte[] data = new byte[0];

        public Command(byte page, byte code, string name, Transaction.type transaction, DataFormat dataFormat, byte length, bool isPecSupported)
        {
            this.code = code;
            this.name = name;
            this.transaction = transaction;
            this.dataFormat = dataFormat;
            this.isPecSupported = isPecSupported;
        }

        public byte[] Data
        {
            get { return data; }
        }

        public string Text
        {
            get { return Encoding.ASCII.GetString(data); }
        }

        public DataFormat DataFormat
        {
            get { return dataFormat; }
        }

        public void Read(Device d)
        {
            Read(d.Address);
        }

        /// <summary>
        /// Block reads return the data without count and PEC; word and byte reads drop the PEC.
        /// </summary>
        public void Read(byte address)
        {
            Communication.CommandNameStorage = name;

            switch (transaction)
            {
                case Transaction.type.READ_BLOCK:
                case Transaction.type.RW_BLOCK:
                    data = Communication.BlockRead(address, code, isPecSupported);
                    break;
                case Transaction.type.READ_WORD:
                case Transaction.type.RW_WORD:
                    data = Communication.Receive(address, code, 2, isPecSupported);
                    Array.Resize(ref data, 2);
                    break;
                case Transaction.type.READ_BYTE:
                case Transaction.type.RW_BYTE:
                    data = Communication.Receive(address, code, 1, isPecSupported);
                    Array.Resize(ref data, 1);
                    break;
            }
        }
    }
}
