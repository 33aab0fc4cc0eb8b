using System;

namespace UniversalPMBusGUI
{
    /// <summary>
    /// Used to describe the relationship between the linear representation of a PMBus-compatible device's response and the
    /// actual value being measured.  The devices return a value within 2 bytes as well as an extra exponent.  Although the
    /// data itself can represent decimal values, there is no decimal (or binary) point.  The exponent is used to shift that
    /// point.  The M value is the value used to directly described any drift resulting from the exponent.  The B value is
    /// an offset.
    /// </summary>
    public class Coefficients
    {
        /// <summary>
        /// Reserved space for backing property.
        /// </summary>
        private short mValue;
        /// <summary>
        /// Reserved space for backing property.
        /// </summary>
        private short bValue;
        /// <summary>
        /// Reserved space for backing property.
        /// </summary>
        private sbyte rValue;
        /// <summary>
        /// Cached byte value of the entire Coefficients grouping (shared memory space).
        /// </summary>
        private byte[] bytes = new byte[5];

        /// <summary>
        /// Common constructor instantiates all the component parts to zero.
        /// </summary>
        public Coefficients()
        {
        }
        /// <summary>
        /// Instantiate all the component parts using separate parameters.
        /// </summary>
        /// <param name="m">The M value.</param>
        /// <param name="b">The B value.</param>
        /// <param name="r">The R value.</param>
        public Coefficients(short m, short b, sbyte r)
        {
            this.M = m;
            this.B = b;
            this.R = r;
            // M and B are stored low byte first. For example, M = 0x1234 gives bytes[0] = 0x34 and
            // bytes[1] = 0x12.
            this.bytes[0] = (byte)(m);
            // The cast keeps only the low 8 bits of the shifted value. A negative M such as -2
            // (0xFFFE) therefore yields 0xFE, 0xFF.
            this.bytes[1] = (byte)(m >>= 8);
            this.bytes[2] = (byte)(b);
            this.bytes[3] = (byte)(b >>= 8);
            // R is stored as its two's-complement byte, so R = -3 becomes 0xFD.
            this.bytes[4] = (byte)r;
        }
        /// <summary>
        /// Instantiate all the component parts using the raw data.
        /// </summary>
        /// <param name="bytes_">Array of 5 bytes ordered in accordance with the PMBus.</param>
        public Coefficients(byte[] bytes_)
        {
            // This reassembles M from low byte bytes_[0] and high byte bytes_[1]. For example,
            // 0x34, 0x12 gives 0x1234. The array needs at least 5 entries, or indexing throws.
            UInt16 m = bytes_[1];
            m <<= 8;
            m |= bytes_[0];
            // Casting the 16-bit pattern to short restores the sign, so 0xFFFE reads back as -2.
            this.M = (short)m;
            UInt16 b = bytes_[3];
            b <<= 8;
            b |= bytes_[2];
            this.B = (short)b;
            // Reading byte 4 as sbyte makes values 0x80 and above negative, so 0xFD becomes -3.
            this.R = (sbyte)bytes_[4];
        }
        /// <summary>
        /// Gets or sets the M value.
        /// </summary>
        public short M
        {
            get { return this.mValue; }
            set { this.mValue = value; }
        }
        /// <summary>
        /// Gets or sets the B value.
        /// </summary>
        public short B
        {
            get { return this.bValue; }
            set { this.bValue = value; }
        }
        /// <summary>
        /// Gets or sets the R value.
        /// </summary>
        public sbyte R
        {
            get { return this.rValue; }
            set { this.rValue = value; }
        }
        /// <summary>
        /// Gets or sets the raw byte values of all the component parts.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public byte[] Bytes
        {
            get
            {
                // The cache is rebuilt from M, B and R on every read, so it always reflects the
                // current properties. The same array instance is returned each time.
                short m = this.M, b = this.B;
                sbyte r = this.R;
                this.bytes[0] = (byte)(m);
                this.bytes[1] = (byte)(m >>= 8);
                this.bytes[2] = (byte)(b);
                this.bytes[3] = (byte)(b >>= 8);
                this.bytes[4] = (byte)r;
                return this.bytes;
            }
            set
            {
                // The setter keeps the caller's array rather than a copy, then decodes M, B and R
                // from it. It needs at least 5 entries.
                this.bytes = value;
                UInt16 m = this.bytes[1];
                m <<= 8;
                m |= this.bytes[0];
                this.M = (short)m;
                UInt16 b = this.bytes[3];
                b <<= 8;
                b |= this.bytes[2];
                this.B = (short)b;
                this.R = (sbyte)this.bytes[4];
            }
        }

        /// <summary>
        /// Static common constructor.
        /// </summary>
        /// <param name="coeff_bytes">See Coefficients.Coefficients().</param>
        /// <returns>The new Coefficients objects.</returns>
        public static Coefficients Get(byte[] coeff_bytes)
        {
            // This is the same as the byte-array constructor, so the same 5-byte layout and length
            // requirement apply.
            return new Coefficients(coeff_bytes);
        }
    }
}
