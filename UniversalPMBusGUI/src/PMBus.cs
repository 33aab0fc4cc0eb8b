/*
 * Names the one-byte PMBus command codes that the main window lists in codeBox. Each value is sent
 * as the command byte itself.
 */
namespace UniversalPMBusGUI
{
    /// <summary>
    /// The PMBus command codes the program names.
    /// </summary>
    public static class PMBus
    {
        /// <summary>
        /// The byte base type makes the (byte) casts used when sending exact.
        /// </summary>
        public enum code : byte
        {
            /// <summary>
            /// Read by MainForm.Format to get the exponent for VOUT commands.
            /// </summary>
            VOUT_MODE = 0x20,
            VOUT_COMMAND = 0x21,
            VOUT_TRIM = 0x22,
            VOUT_CAL_OFFSET = 0x23,
            VOUT_MAX = 0x24,
            VOUT_MARGIN_HIGH = 0x25,
            VOUT_MARGIN_LOW = 0x26,
            VOUT_OV_FAULT_LIMIT = 0x40,
            VOUT_OV_WARN_LIMIT = 0x42,
            VOUT_UV_WARN_LIMIT = 0x43,
            VOUT_UV_FAULT_LIMIT = 0x44,
            POWER_GOOD_ON = 0x5E,
            POWER_GOOD_OFF = 0x5F,
            STATUS_WORD = 0x79,
            READ_VIN = 0x88,
            READ_IIN = 0x89,
            READ_VOUT = 0x8B,
            READ_IOUT = 0x8C,
            READ_TEMPERATURE_1 = 0x8D,
            READ_POUT = 0x96,
            MFR_ID = 0x99,
            MFR_MODEL = 0x9A,
            USER_DATA_BF = 0xBF,
            USER_DATA_CF = 0xCF
        }
    }
}
