/*
 * Exception that stores an acquired and a computed CRC8 byte; ToString reports both as decimal
 * numbers in a data integrity message.
 */
namespace UniversalPMBusGUI
{
    using System;

    internal class PecException :Exception
    {
        private byte acquired_crc8;
        private byte computed_crc8;        

        public PecException(byte acquired_crc8, byte computed_crc8)
        {
            this.acquired_crc8 = acquired_crc8;
            this.computed_crc8 = computed_crc8;
        }

        /// <summary>
        /// No message is passed to the base constructor, so these values appear only here.
        /// </summary>
        public override string ToString()
        {
            return "Data Integrity Error: Acquired CRC8 is " + acquired_crc8 + " vs. Computed CRC8 is " + computed_crc8 + ".";
        }
    }
}
