namespace UniversalPMBusGUI
{
    /// <summary>
    /// The SMBus packet error code: CRC-8 with polynomial x^8+x^2+x+1 (0x07), starting from 0.
    /// Addresses are 8-bit with the R/W bit clear.
    /// </summary>
    public static class CRC8
    {
        public static byte GetCRC(byte data)
        {
            return GetCRC(data, 0);
        }

        /// <summary>
        /// Continues crc over data.
        /// </summary>
        public static byte GetCRC(byte data, byte crc)
        {
            crc ^= data;
            for (int i = 0; i < 8; i++)
                crc = (byte)((crc & 0x80) != 0 ? (crc << 1) ^ 0x07 : crc << 1);
            return crc;
        }

        public static byte GetCRCForWriteData(byte address, byte command, byte[] data)
        {
            byte crc = GetCRC(command, GetCRC(address));
            foreach (byte value in data)
                crc = GetCRC(value, crc);
            return crc;
        }

        /// <summary>
        /// Covers the address, the command, the address with the read bit, and every received
        /// byte but the last, which is the PEC itself.
        /// </summary>
        public static byte GetCRCForReadData(byte address, byte command, byte[] received)
        {
            byte crc = GetCRC((byte)(address | 1), GetCRC(command, GetCRC(address)));
            for (int i = 0; i < received.Length - 1; i++)
                crc = GetCRC(received[i], crc);
            return crc;
        }
    }
}
