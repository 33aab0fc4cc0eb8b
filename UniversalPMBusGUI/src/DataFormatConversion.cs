/*
 * Converts between raw two-byte PMBus words and real numbers in three encodings: DIRECT (count =
 * (m·x + b)·10^R), LINEAR (5-bit exponent and 11-bit mantissa packed into one word) and
 * LINEAR_VOUT (a 16-bit mantissa with a separately supplied exponent). The Convert overloads
 * choose an encoding from a DataFormat's Mode and pass the work to the nested LinearConversion and
 * DirectConversion classes. The overloads that take an exponent go straight to the LINEAR_VOUT
 * form. Every word is little-endian, with the low byte at index 0.
 */
using System;
using System.Text;

namespace UniversalPMBusGUI
{
    public static class DataFormatConversion
    {
        public static double Convert(byte[] bytes, DataFormat dataFormat)
        {
            double returnedValue = 0;
            // Reads use the read coefficients, while writes use the write coefficients. A mode
            // other than these three leaves the result at 0.
            if (dataFormat.Mode == DataFormat.mode.DIRECT)
                returnedValue = DirectConversion.GetReal(bytes, (dataFormat as Direct).ReadCoefficients.M, (dataFormat as Direct).ReadCoefficients.B, (dataFormat as Direct).ReadCoefficients.R);
            else if (dataFormat.Mode == DataFormat.mode.LINEAR)
                returnedValue = LinearConversion.GetReal(bytes);
            else if (dataFormat.Mode == DataFormat.mode.LINEAR_VOUT)
                returnedValue = LinearConversion.GetReal(bytes, (dataFormat as LinearVout).Exponent);
            return returnedValue;
        }
        public static byte[] Convert(double x, DataFormat dataFormat)
        {
            // Any mode other than DIRECT or LINEAR_VOUT is encoded in the 11-bit linear form, not
            // only LINEAR.
            if (dataFormat.Mode == DataFormat.mode.DIRECT)
                return DirectConversion.GetBytes(x, (dataFormat as Direct).WriteCoefficients);
            else if (dataFormat.Mode == DataFormat.mode.LINEAR_VOUT)
                return LinearConversion.GetBytes(x, (dataFormat as LinearVout).Exponent);
            else
                return LinearConversion.GetBytes(x);
        }
        public static double Convert(byte[] bytes, sbyte exponent)
        {
            return LinearConversion.GetReal(bytes, exponent);
        }
        public static byte[] Convert(double x, byte exponent)
        {
            return LinearConversion.GetBytes(x, exponent);
        }
        /// <summary>
        /// Output-voltage settings and READ_VOUT, plus the command range 0xD0-0xFE, are read with
        /// the output-voltage format.
        /// </summary>
        public static bool IsAVoutCommand(PMBus.code code)
        {
            return (code.Equals(PMBus.code.VOUT_COMMAND) || code.Equals(PMBus.code.VOUT_TRIM) || code.Equals(PMBus.code.READ_VOUT) ||
                code.Equals(PMBus.code.VOUT_CAL_OFFSET) || code.Equals(PMBus.code.VOUT_MAX) ||
                code.Equals(PMBus.code.VOUT_MARGIN_HIGH) || code.Equals(PMBus.code.VOUT_MARGIN_LOW) ||
                code.Equals(PMBus.code.POWER_GOOD_ON) || code.Equals(PMBus.code.POWER_GOOD_OFF) ||
                code.Equals(PMBus.code.VOUT_OV_FAULT_LIMIT) || code.Equals(PMBus.code.VOUT_OV_WARN_LIMIT) ||
                code.Equals(PMBus.code.VOUT_UV_WARN_LIMIT) || code.Equals(PMBus.code.VOUT_UV_FAULT_LIMIT) ||
                ((byte)code >= 0xD0) && ((byte)code <= 0xFE));
        }
        public static class LinearConversion
        {
            /// <summary>
            /// Bits 15-11 hold a two's-complement exponent and bits 10-0 a two's-complement
            /// mantissa. A null array reads as 0.
            /// </summary>
            public static double GetReal(byte[] Y_bytes)
            {
                if (Y_bytes == null)
                    return 0;

                ushort N16_Unsigned = Y_bytes[1];
                N16_Unsigned <<= 8;
                N16_Unsigned |= Y_bytes[0];
                N16_Unsigned &= 0x7FF;
                // Bit 10 is the mantissa's sign, so setting bits 15-10 sign-extends it to a 16-bit
                // short.
                if (N16_Unsigned >= 0x400)
                    N16_Unsigned = (ushort)(0xFC00 | N16_Unsigned);
                short Mantissa = (short)(N16_Unsigned);
                byte N5_Unsigned = Y_bytes[1];
                N5_Unsigned >>= 3;
                // After the shift, the exponent sits in bits 4-0, and bit 4 marks it negative.
                // Example: {0x01, 0xF8} gives mantissa 1 and exponent 0x1F, which is -1, so the
                // value is 0.5.
                if (N5_Unsigned >= 0x10)
                    N5_Unsigned = (byte)(0xE0 | N5_Unsigned);
                sbyte Exponent = (sbyte)(N5_Unsigned);
                return Mantissa * Math.Pow(2, Exponent);
            }
            public static byte[] GetBytes(double X)
            {
                // The first guess scales |X| close to the 1023 mantissa limit, and the loop raises
                // the exponent until the rounded mantissa fits within ±1023. Example: X = 100
                // gives log2(0.0977) ≈ -3.36, so the exponent is -3 and the mantissa is 800.
                short Exponent = (short)Math.Round(Math.Log(Math.Abs(X) / 1023.0) / Math.Log(2));
                short Mantissa = (short)Math.Round(X * Math.Pow(2, -Exponent));
                while (Mantissa > 1023 || Mantissa < -1023)
                {
                    Exponent++;
                    Mantissa = (short)Math.Round(X * Math.Pow(2, -Exponent));
                }
                // The mask keeps the mantissa's 11 low bits, and the 11-bit shift of the short
                // leaves only the exponent's 5 low bits, in bits 15-11. For X = 100 the word is
                // 0xEB20, sent as {0x20, 0xEB}.
                Mantissa &= 0x07FF;
                Exponent <<= 11;
                short Temp = (short)(Exponent | Mantissa);

                byte[] returnedArray = { (byte)(0xFF & Temp), (byte)(Temp >> 8) };
                return returnedArray;
            }
            /// <summary>
            /// The whole word is a signed mantissa scaled by 2^exponent. Example: {0x00, 0x0C} with
            /// exponent -9 gives 3072/512 = 6.0.
            /// </summary>
            public static double GetReal(byte[] bytes, sbyte exponent)
            {
                ushort MSByte = bytes[1];
                MSByte <<= 8;
                ushort LSByte = bytes[0];
                short mantissa = (short)(MSByte | LSByte);
                return mantissa * Math.Pow(2, exponent);
            }
            public static byte[] GetBytes(double X, sbyte exponent)
            {
                // Only the low 16 bits of the rounded count are stored. Example: 6.0 with exponent
                // -9 gives 3072, stored as {0x00, 0x0C}.
                int TempVariableToHandleRoundingErrors = (int)Math.Round(X * Math.Pow(2, -exponent));
                byte[] returnedArray = { (byte)(0xFF & TempVariableToHandleRoundingErrors), (byte)(TempVariableToHandleRoundingErrors >> 8) };
                return returnedArray;
            }
            public static byte[] GetBytes(double X, byte exponent)
            {
                // Only the low 5 bits are used, read as a two's-complement exponent. Example: 0x17
                // becomes 0xF7, which is -9.
                exponent &= 0x1F;
                if (exponent >= 0x10)
                    exponent |= 0xF0;
                return GetBytes(X, (sbyte)exponent);
            }
        }
        public static class DirectConversion
        {
            public static double GetReal(byte[] Y_bytes, short m, short b, sbyte r)
            {
                if (Y_bytes == null)
                    return 0;
                // Y is the signed little-endian word, and the result is x = (Y·10^-R − b) / m.
                // Example: Y = 250, m = 1, b = 0, R = 1 gives 25.
                ushort MSByte = Y_bytes[1];
                MSByte <<= 8;
                ushort LSByte = (ushort)(0xFF & Y_bytes[0]);
                ushort N16_Unsigned = (ushort)(MSByte | LSByte);
                short Y = (short)N16_Unsigned;
                return ((Y / (Math.Pow(10, r))) - b) / m;
            }
            public static byte[] GetBytes(double x, Coefficients coeff)
            {
                byte[] returnedArray = new byte[2];
                // The same formula forward, rounded to the nearest count.
                int TempInt = (int)Math.Round(((coeff.M * x) + coeff.B) * Math.Pow(10, coeff.R));
                // Counts above 0x7FFF, the largest positive 16-bit value, throw. Example: x = 25
                // with m = 1, b = 0, R = 1 gives 250, stored as {0xFA, 0x00}.
                if (TempInt > 0x7FFF)
                    throw new System.OverflowException();

                ushort TempUShort = (ushort)TempInt;

                returnedArray[0] = (byte)(0xFF & TempUShort);
                TempUShort >>= 8;
                returnedArray[1] = (byte)TempUShort;
                return returnedArray;
            }
        }
    }
}
