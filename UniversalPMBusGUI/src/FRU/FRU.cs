/*
 * Decodes a raw IPMI FRU information image into typed objects for display. FRU holds the byte
 * image in Buffer, filled by Read or by assignment, and Decode turns it into area objects. Decode
 * reads the eight-byte common header first and uses its offsets to build the chassis, board,
 * product, multi-record and internal-use areas. Each area creates NumberField, BinaryFlag and
 * Field objects at absolute buffer positions, and each one decodes itself when the buffer is
 * assigned to its Bytes property. Text fields have no fixed position: each takes its offset from
 * the field before it, so they must be decoded in order. The multi-record list and its running
 * offset are static, so every FRU instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace UniversalPMBusGUI.FRU
{
    /// <summary>
    /// Owns the raw image in Buffer and the area objects that Decode builds from it. Only
    /// CommonHeader exists after construction. The other area properties stay null until Decode
    /// runs, and Decode sets an area back to null whenever the header marks it absent.
    /// </summary>
    public class FRU
    {
        /// <summary>
        /// A variable-length field that follows a type/length byte. Offset is the position of the
        /// first data byte, so the type/length byte always sits at Offset - 1. Type takes the top
        /// two bits of that byte and Length takes the low six bits.
        /// </summary>
        public class Field
        {
            /// <summary>
            /// Holds only the low six bits of the type/length byte, so it ranges from 0 to 63.
            /// </summary>
            byte len;
            string name;
            byte offset;
            /// <summary>
            /// Holds only the top two bits of the type/length byte. It stays binary until Bytes or
            /// the Type setter replaces it.
            /// </summary>
            type typ = type.binary;
            /// <summary>
            /// Stays null until the Bytes setter runs, or until Text is written on an ascii field.
            /// </summary>
            byte[] bytes = null;
            /// <summary>
            /// Filled only when the field decodes as ascii or when Text is written on an ascii
            /// field. It stays null otherwise, and the Text getter then reports "Not Used".
            /// </summary>
            string text;

            /// <summary>
            /// Leaves Offset at 0. Use it for fields whose position is only known once the previous
            /// field is decoded, through Decode(Field, byte[]) or Decode(byte, byte[]).
            /// </summary>
            public Field(string name)
            {
                this.Name = name;
            }

            /// <summary>
            /// The offset is the first data byte, not the type/length byte. For example, chassis
            /// part number data is at area + 4 because its type/length byte is at area + 3.
            /// </summary>
            public Field(string name, byte offset)
            {
                this.Name = name;
                this.Offset = offset;
            }

            public string Name
            {
                get { return this.name; }
                set { this.name = value; }
            }

            public byte Offset
            {
                get { return this.offset; }
                set { this.offset = value; }
            }

            public type Type
            {
                get
                {
                    return this.typ;
                }
                set
                {
                    // Masks to the top two bits, so the raw type/length byte can be cast and
                    // assigned as it is. For example, 0xC5 stores ascii (0xC0) and drops the
                    // length bits.
                    this.typ = (type)(0b1100_0000 & (byte)value);
                }
            }

            public byte Length
            {
                get
                {
                    return this.len;
                }
                set
                {
                    // Keeps the low six bits. For example, 0xC5 gives a length of 5, and any value
                    // above 63 loses its top bits.
                    this.len = (byte)(0b0011_1111 & value);
                }
            }

            public byte[] Bytes
            {
                get
                {
                    return this.bytes;
                }
                set
                {
                    // Reads the type/length byte at Offset - 1 for both Length and Type, so Offset
                    // must be at least 1. If Offset - 1 or Offset + Length - 1 falls outside the
                    // array, indexing throws IndexOutOfRangeException.
                    this.Length = value[this.Offset - 1];
                    this.Type = (type)value[this.Offset - 1];
                    // Allocates a fresh array sized by the decoded length. A length of 0 yields an
                    // empty array and the copy loop does not run.
                    this.bytes = new byte[this.Length];
                    int j = 0;
                    // Copies Length bytes starting at Offset. For example, with Offset 12 and
                    // value[11] = 0xC3, it copies value[12], value[13] and value[14].
                    for (int i = this.Offset; i < this.Offset + this.Length; i++, j++)
                    {
                        this.bytes[j] = value[i];
                    }
                    // Only the ascii type refreshes text. Binary, bcd and 6-bit fields leave text
                    // as it was, so a newly built field keeps text null.
                    if (this.Type == type.ascii)
                    {
                        // Encoding.Default depends on the runtime and the system. Bytes above 0x7F
                        // can therefore decode to different characters on different machines.
                        this.text = Encoding.Default.GetString(this.bytes);
                    }
                }
            }

            public string Text
            {
                get
                {
                    // A zero length, a null or empty string, or a single NUL character all return
                    // the placeholder. This getter therefore never returns null, but a caller
                    // cannot tell "Not Used" stored as real text apart from an unused field.
                    if (this.Length == 0 || this.text == null || this.text == String.Empty || this.text == "\0")
                    {
                        return "Not Used";
                    }
                    else
                    {
                        return this.text;
                    }
                }
                set
                {
                    // Writes are ignored unless the field is already typed ascii. Only text and
                    // bytes are replaced; Length and Offset keep the values from the last decode.
                    if (this.Type == type.ascii)
                    {
                        this.text = value;
                        // Uses the same Encoding.Default as decoding, so the new bytes match the
                        // text only for characters that code page can represent.
                        this.bytes = Encoding.Default.GetBytes(this.text);
                    }
                }
            }

            /// <summary>
            /// Write-only. It sets this field's data offset just past the previous field: previous
            /// data start, plus previous length, plus one for this field's own type/length byte.
            /// For example, previous Offset 18 with Length 6 gives type/length at 24 and data at
            /// 25. The byte cast wraps past 255.
            /// </summary>
            public FRU.Field PreviousField
            {
                set
                {
                    this.Offset = (byte)(value.Offset + value.Length + 1);
                }
            }

            /// <summary>
            /// The previous field must already be decoded, because its Length feeds the offset
            /// here. That requirement is why FRU.Decode walks each area's text fields strictly in
            /// order.
            /// </summary>
            public void Decode(FRU.Field field, byte[] buffer)
            {
                this.PreviousField = field;
                this.Bytes = buffer;
            }

            /// <summary>
            /// Same as the other overload, but with an explicit data offset. The type/length byte
            /// is still read from offset - 1.
            /// </summary>
            public void Decode(byte offset, byte[] buffer)
            {
                this.Offset = offset;
                this.Bytes = buffer;
            }

            /// <summary>
            /// Values of the top two bits of the type/length byte, left unshifted so they compare
            /// directly with Type.
            /// </summary>
            public enum type : byte
            {
                binary = 0,
                bcd = 0b0100_0000,
                ascii_6bit = 0b1000_0000,
                ascii = 0b1100_0000
            }
        }

        /// <summary>
        /// A fixed-position number of 1 to 3 bytes, read from Offset into Data.
        /// </summary>
        public class NumberField
        {
            /// <summary>
            /// Label shown for the value. It is not used in decoding.
            /// </summary>
            string name;
            /// <summary>
            /// Unit text such as "mV" or "Watts". It is null when the two- or three-argument
            /// constructor is used.
            /// </summary>
            string unit;
            /// <summary>
            /// Absolute position of the first byte in the whole buffer, not relative to an area.
            /// </summary>
            byte offset;
            /// <summary>
            /// Byte width. Only 1, 2 and 3 change Data when Bytes is set.
            /// </summary>
            byte length;
            /// <summary>
            /// Unsigned, so values of up to three bytes fit without a sign. FRU.Decode also writes
            /// the common header values here directly.
            /// </summary>
            UInt32 data;
            byte[] bytes = null;
            /// <summary>
            /// Full form, used for values that carry a unit.
            /// </summary>
            public NumberField(string name, string unit, byte offset, byte length)
            {
                this.Name = name;
                this.Unit = unit;
                this.Offset = offset;
                this.Length = length;
            }

            public NumberField(string name, byte offset, byte length)
            {
                this.Name = name;
                this.Offset = offset;
                this.Length = length;
            }

            /// <summary>
            /// Offset stays 0. Used for checksums, whose position depends on the area length and is
            /// set by FRU.Decode before Bytes is assigned.
            /// </summary>
            public NumberField(string name, byte length)
            {
                this.Name = name;
                this.Length = length;
            }
            public string Name
            {
                get { return this.name; }
                set { this.name = value; }
            }

            public byte Offset
            {
                get { return this.offset; }
                set { this.offset = value; }
            }

            public byte Length
            {
                get { return this.length; }
                // Code outside this assembly cannot change the width, so it stays what the
                // constructor gave.
                internal set { this.length = value; }
            }

            public byte[] Bytes
            {
                get
                {
                    return this.bytes;
                }
                // Copies Length bytes starting at Offset. Two or three bytes are read least
                // significant first: bytes 0x2C, 0x01 give 300. Any other width leaves Data
                // unchanged. The Bytes getter returns a field that this setter does not assign.
                set
                {
                    byte[] tmp_buffer = new byte[this.Length];
                    // Runs Length times. If Offset + Length passes the end of value, indexing
                    // throws IndexOutOfRangeException and Data keeps its old value.
                    for (int i = this.Offset, j = 0; i <= this.Offset + (Length - 1); i++, j++)
                        tmp_buffer[j] = value[i];

                    // BitConverter.ToUInt16 follows the machine byte order reported by
                    // BitConverter.IsLittleEndian. The three-byte branch shifts explicitly and
                    // does not depend on it.
                    if (tmp_buffer.Length == 2)
                        this.Data = BitConverter.ToUInt16(tmp_buffer, 0);
                    else if (tmp_buffer.Length == 1)
                        this.Data = tmp_buffer[0];
                    else if (tmp_buffer.Length == 3)
                        this.Data = (UInt32)(tmp_buffer[0] | tmp_buffer[1] << 8 | tmp_buffer[2] << 16);
                }
            }

            /// <summary>
            /// Can be assigned directly, as FRU.Decode does for the common header, with no buffer
            /// or bounds involved.
            /// </summary>
            public UInt32 Data
            {
                get { return this.data; }
                set { this.data = value; }
            }

            public string Unit
            {
                get { return this.unit; }
                set { this.unit = value; }
            }
        }

        /// <summary>
        /// A NumberField whose value is the bits LSB through MSB of a one- or two-byte number. The
        /// bits are masked in place and not shifted down, so a value read from the upper bits keeps
        /// its weight.
        /// </summary>
        public class BinaryFlag : NumberField
        {
            /// <summary>
            /// Raw bytes copied by the last Bytes assignment. It is null before the first
            /// assignment.
            /// </summary>
            List<byte> byteList;
            /// <summary>
            /// Lowest bit of the range, inclusive, from 0 to 15.
            /// </summary>
            byte lsb;
            /// <summary>
            /// Highest bit of the range, inclusive. If it is below LSB, the mask is 0 and Data is
            /// always 0.
            /// </summary>
            byte msb;
            public BinaryFlag(string name, string unit, byte offset, byte length, byte lsb, byte msb)
                : base(name, unit, offset, length)
            {
                this.LSB = lsb;
                this.MSB = msb;
            }

            public BinaryFlag(string name, byte offset, byte length, byte lsb, byte msb)
                : base(name, offset, length)
            {
                this.LSB = lsb;
                this.MSB = msb;
            }

            public byte LSB
            {
                get { return this.lsb; }
                set { this.lsb = value; }
            }

            public byte MSB
            {
                get { return this.msb; }
                set { this.msb = value; }
            }

            /// <summary>
            /// Hides NumberField.Bytes with 'new' instead of overriding it. Through a
            /// NumberField-typed reference the base setter runs and no mask is applied, so keep
            /// BinaryFlag-typed references when decoding. The getter returns a copy of byteList and
            /// throws NullReferenceException before the first assignment.
            /// </summary>
            public new byte[] Bytes
            {
                get
                {
                    byte[] listeItems = new byte[this.byteList.Count];
                    int count = 0;
                    foreach (byte item in this.byteList)
                        listeItems[count++] = item;
                    return listeItems;
                }
                set
                {
                    this.byteList = new List<byte>();
                    int i;
                    // Copies Length bytes from Offset, the same range the base class reads.
                    for (i = this.Offset; i <= this.Offset + (Length - 1); i++)
                        this.byteList.Add(value[i]);

                    ushort iBuffer = 0;
                    ushort mask = 0;
                    // Only a two-byte flag uses its second byte as the high half. With three or
                    // more bytes, the extra bytes are kept in byteList but do not reach Data.
                    if (this.byteList.Count == 2)
                    {
                        iBuffer = this.byteList[1];
                        iBuffer <<= 8;
                    }
                    // The first byte is always the low half. A zero Length leaves the list empty,
                    // and this index then throws ArgumentOutOfRangeException.
                    iBuffer |= this.byteList[0];
                    // Sets each bit from LSB to MSB inclusive. For example, LSB 4 and MSB 7 give
                    // 0x00F0, and LSB 0 and MSB 11 give 0x0FFF.
                    for (i = this.LSB; i <= this.MSB; i++)
                    {
                        mask |= (ushort)(Math.Pow(2.0, i));
                    }
                    // The result is not shifted. For example, byte 0xA5 gives 5 with bits 0 to 3
                    // and 0xA0 with bits 4 to 7.
                    this.Data = ((uint)iBuffer & (uint)mask);
                }
            }
        }

        /// <summary>
        /// Raised by FRU.Decode when a multi-record type is outside the accepted ranges.
        /// </summary>
        public class FRUException : Exception
        {
            string message;

            /// <summary>
            /// The base constructor gets no message. Exception.Message read through an
            /// Exception-typed reference therefore returns the default text; this class's text
            /// appears only through a FRUException reference.
            /// </summary>
            public FRUException(String msg)
            {
                this.Message = msg;
            }

            /// <summary>
            /// Returns a fixed string, with no message or stack trace.
            /// </summary>
            public override string ToString()
            {
                return "FRUException";
            }

            /// <summary>
            /// Hides Exception.Message rather than overriding it, so which text a caller sees
            /// depends on the static type of its reference.
            /// </summary>
            public string Message
            {
                get
                {
                    // Puts a fixed heading in front of the stored text on every read.
                    return "IPMI Platform Management FRU Information Storage Definition v1.0\nDocument Revision v1.1\n\nMessage: " + this.message;
                }
                set
                {
                    this.message = value;
                }
            }
        }

        /// <summary>
        /// Layout classes, one per FRU area. Each takes its area start offset and builds its fields
        /// at absolute positions computed from it.
        /// </summary>
        public class Areas
        {
            /// <summary>
            /// The fixed eight-byte header at the start of the image. FRU.Decode writes each Data
            /// value directly. The five offset fields end up holding byte positions, which are the
            /// raw values multiplied by 8.
            /// </summary>
            public class CommonHeader
            {
                string name;
                NumberField formatVersion;
                NumberField internalUseInfoAreaOffset;
                NumberField chassisInfoAreaOffset;
                NumberField boardInfoAreaOffset;
                NumberField productInfoAreaOffset;
                NumberField multiRecordAreaOffset;
                NumberField pad;
                NumberField checksum;

                /// <summary>
                /// Positions 0 through 7, one byte each. Only Data is used for this header, since
                /// FRU.Decode never assigns Bytes here.
                /// </summary>
                public CommonHeader()
                {
                    this.Name = "Common Header";
                    this.FormatVersion = new NumberField("Format Version", 0, 1);
                    this.InternalUseInfoAreaOffset = new NumberField("Internal Use Info Area Offset", 1, 1);
                    this.ChassisInfoAreaOffset = new NumberField("Chassis Info Area Offset", 2, 1);
                    this.BoardInfoAreaOffset = new NumberField("Board Info Area Offset", 3, 1);
                    this.ProductInfoAreaOffset = new NumberField("Product Info Area Offset", 4, 1);
                    this.MultiRecordAreaOffset = new NumberField("Multi Record Area Offset", 5, 1);
                    this.PAD = new NumberField("PAD", 6, 1);
                    this.Checksum = new NumberField("Checksum", 7, 1);
                }

                public string Name
                {
                    get { return this.name; }
                    set { this.name = value; }
                }

                public NumberField FormatVersion
                {
                    get { return this.formatVersion; }
                    set { this.formatVersion = value; }
                }

                public NumberField InternalUseInfoAreaOffset
                {
                    get { return this.internalUseInfoAreaOffset; }
                    set { this.internalUseInfoAreaOffset = value; }
                }

                public NumberField ChassisInfoAreaOffset
                {
                    get { return this.chassisInfoAreaOffset; }
                    set { this.chassisInfoAreaOffset = value; }
                }

                public NumberField BoardInfoAreaOffset
                {
                    get { return this.boardInfoAreaOffset; }
                    set { this.boardInfoAreaOffset = value; }
                }

                public NumberField ProductInfoAreaOffset
                {
                    get { return this.productInfoAreaOffset; }
                    set { this.productInfoAreaOffset = value; }
                }

                public NumberField MultiRecordAreaOffset
                {
                    get { return this.multiRecordAreaOffset; }
                    set { this.multiRecordAreaOffset = value; }
                }

                public NumberField PAD
                {
                    get { return this.pad; }
                    set { this.pad = value; }
                }

                public NumberField Checksum
                {
                    get { return this.checksum; }
                    set { this.checksum = value; }
                }
            }

            /// <summary>
            /// Internal use area. It has a format version and a length, which is counted in
            /// eight-byte units. FRU.Decode sets the checksum position once the length is known.
            /// </summary>
            public class InternalUse
            {
                string name;
                byte offset;
                BinaryFlag formatVersion;
                NumberField length;
                NumberField checksum;
                public InternalUse(byte offset)
                {
                    this.Name = "Internal Use Area";
                    this.Offset = offset;
                    // Bits 0 to 3 of the first area byte, so the high nibble does not affect the
                    // version.
                    this.FormatVersion = new BinaryFlag("Format Version", this.Offset, 1, 0, 3);
                    // The raw value is in eight-byte units. Decode multiplies it by 8 to find
                    // where the area ends.
                    this.Length = new NumberField("Area Length", (byte)(this.Offset + 1), 1);
                    // Built with no offset, because the position depends on Length and is filled
                    // in by FRU.Decode.
                    this.Checksum = new NumberField("Checksum", 1);
                }

                public string Name
                {
                    get { return this.name; }
                    set { this.name = value; }
                }

                public byte Offset
                {
                    get { return this.offset; }
                    set { this.offset = value; }
                }

                public BinaryFlag FormatVersion
                {
                    get { return this.formatVersion; }
                    set { this.formatVersion = value; }
                }

                public NumberField Length
                {
                    get { return this.length; }
                    set { this.length = value; }
                }

                public NumberField Checksum
                {
                    get { return this.checksum; }
                    set { this.checksum = value; }
                }
            }

            /// <summary>
            /// Chassis area: format version, length, chassis type, then text fields starting with
            /// the part number.
            /// </summary>
            public class ChassisInfo
            {
                string name;
                byte offset;
                BinaryFlag formatVersion;
                NumberField length;
                NumberField chassisType;
                Field partNumber;
                Field serialNumber;
                NumberField checksum;

                /// <summary>
                /// Values of the chassis type byte.
                /// </summary>
                public enum type : byte
                {
                    other = 0x01,
                    unknown = 0x02,
                    desktop = 0x03,
                    low_profile_desktop = 0x04,
                    pizza_box = 0x05,
                    mini_tower = 0x06,
                    tower = 0x07,
                    portable = 0x08,
                    laptop = 0x09,
                    notebook = 0x0A,
                    handheld = 0x0B,
                    docking_station = 0x0C,
                    all_in_one = 0x0D,
                    sub_notebook = 0x0E,
                    space_saving = 0x0F,
                    lunch_box = 0x10,
                    main_server_chassis = 0x11,
                    expansion_chassis = 0x12,
                    sub_chasis = 0x13,
                    bus_expansion = 0x14,
                    peripheral_chassis = 0x15,
                    raid_chassis = 0x16,
                    rack_mount_chassis = 0x17
                }
                /// <summary>
                /// Only the part number has a fixed position. The serial number is positioned later
                /// from the part number's decoded length.
                /// </summary>
                public ChassisInfo(byte offset)
                {
                    this.Name = "Chassis Info Area";
                    this.Offset = offset;

                    // Low nibble of the area's first byte. The high nibble is masked off.
                    this.FormatVersion = new BinaryFlag("Format Version", this.Offset, 1, 0, 3);
                    // Area size in eight-byte units. FRU.Decode uses it to find the checksum,
                    // which is the last byte of the area.
                    this.Length = new NumberField("Area Length", (byte)(this.Offset + 1), 1);
                    this.ChassisType = new NumberField("Chassis Type", (byte)(this.Offset + 2), 1);
                    // Data starts at + 4 because + 3 holds the part number's type/length byte.
                    this.PartNumber = new Field("Part Number", (byte)(this.Offset + 4));
                    // No offset here. FRU.Decode chains it after PartNumber.
                    this.SerialNumber = new Field("Serial Number");
                    // Offset is set by FRU.Decode to area start + Length × 8 - 1.
                    this.Checksum = new NumberField("Checksum", 1);
                }

                public string Name
                {
                    get { return this.name; }
                    set { this.name = value; }
                }

                public byte Offset
                {
                    get { return this.offset; }
                    set { this.offset = value; }
                }

                public BinaryFlag FormatVersion
                {
                    get { return this.formatVersion; }
                    set { this.formatVersion = value; }
                }

                public NumberField Length
                {
                    get { return this.length; }
                    set { this.length = value; }
                }

                public NumberField ChassisType
                {
                    get { return this.chassisType; }
                    set { this.chassisType = value; }
                }

                public Field PartNumber
                {
                    get { return this.partNumber; }
                    set { this.partNumber = value; }
                }

                public Field SerialNumber
                {
                    get { return this.serialNumber; }
                    set { this.serialNumber = value; }
                }

                public NumberField Checksum
                {
                    get { return this.checksum; }
                    set { this.checksum = value; }
                }
            }

            /// <summary>
            /// Board area: version, length, language, a three-byte manufacturing time, then five
            /// chained text fields.
            /// </summary>
            public class BoardInfo
            {
                string name;
                byte offset;
                BinaryFlag formatVersion;
                NumberField length;
                NumberField language;
                NumberField mfgDateTime;
                Field manufacturer;
                Field productName;
                Field serialNumber;
                Field partNumber;
                Field fruFileId;
                NumberField checksum;

                public BoardInfo(byte offset)
                {
                    this.Name = "Board Info Area";
                    this.Offset = offset;
                    this.FormatVersion = new BinaryFlag("Format Version", this.Offset, 1, 0, 3);
                    this.Length = new NumberField("Area Length", (byte)(this.Offset + 1), 1);
                    // Read as a plain number. Compare it with Areas.language for a name.
                    this.Language = new NumberField("Language", (byte)(this.Offset + 2), 1);
                    // Occupies + 3 through + 5, so the manufacturer's type/length byte falls at +
                    // 6.
                    this.MfgDateTime = new NumberField("Mfg. Date/Time", (byte)(this.Offset + 3), 3);
                    // Data at + 7, after the type/length byte at + 6.
                    this.Manufacturer = new Field("Manufacturer", (byte)(this.Offset + 7));
                    // These four have no offset until FRU.Decode chains them in the order
                    // ProductName, SerialNumber, PartNumber, FRUFileID. That order must match the
                    // byte layout.
                    this.ProductName = new Field("Product Name");
                    this.SerialNumber = new Field("Serial Number");
                    this.PartNumber = new Field("Part Number");
                    this.FRUFileID = new Field("FRU File ID");
                    // Position is set later from Length, as in the other areas.
                    this.Checksum = new NumberField("Checksum", 1);
                }

                public string Name
                {
                    get { return this.name; }
                    set { this.name = value; }
                }

                public byte Offset
                {
                    get { return this.offset; }
                    set { this.offset = value; }
                }

                public BinaryFlag FormatVersion
                {
                    get { return this.formatVersion; }
                    set { this.formatVersion = value; }
                }

                public NumberField Length
                {
                    get { return this.length; }
                    set { this.length = value; }
                }

                public NumberField Language
                {
                    get { return this.language; }
                    set { this.language = value; }
                }

                public NumberField MfgDateTime
                {
                    get { return this.mfgDateTime; }
                    set { this.mfgDateTime = value; }
                }

                public Field Manufacturer
                {
                    get { return this.manufacturer; }
                    set { this.manufacturer = value; }
                }

                public Field ProductName
                {
                    get { return this.productName; }
                    set { this.productName = value; }
                }

                public Field SerialNumber
                {
                    get { return this.serialNumber; }
                    set { this.serialNumber = value; }
                }

                public Field PartNumber
                {
                    get { return this.partNumber; }
                    set { this.partNumber = value; }
                }

                public Field FRUFileID
                {
                    get { return this.fruFileId; }
                    set { this.fruFileId = value; }
                }

                public NumberField Checksum
                {
                    get { return this.checksum; }
                    set { this.checksum = value; }
                }
            }

            /// <summary>
            /// Product area: version, length, language, then seven text fields chained one after
            /// another.
            /// </summary>
            public class ProductInfo
            {
                string name;
                byte offset;
                BinaryFlag formatVersion;
                NumberField length;
                NumberField language;
                Field manufacturer;
                Field productName;
                Field partNumber;
                Field version;
                Field serialNumber;
                Field assetTag;
                Field fruFileId;
                NumberField checksum;

                public ProductInfo(byte offset)
                {
                    this.Name = "Product Info Area";
                    this.Offset = offset;
                    this.FormatVersion = new BinaryFlag("Format Version", this.Offset, 1, 0, 3);
                    this.Length = new NumberField("Area Length", (byte)(this.Offset + 1), 1);
                    this.Language = new NumberField("Language", (byte)(this.Offset + 2), 1);
                    // Data at + 4 because + 3 holds its type/length byte. There is no date field
                    // in this area, unlike the board area.
                    this.Manufacturer = new Field("Manufacturer", (byte)(this.Offset + 4));
                    // Chained by FRU.Decode in the declared order, from ProductName through
                    // FRUFileID.
                    this.ProductName = new Field("Product Name");
                    this.PartNumber = new Field("Part Number");
                    this.Version = new Field("Version");
                    this.SerialNumber = new Field("Serial Number");
                    this.AssetTag = new Field("Asset Tag");
                    this.FRUFileID = new Field("FRU File ID");
                    this.Checksum = new NumberField("Checksum", 1);
                }

                public string Name
                {
                    get { return this.name; }
                    set { this.name = value; }
                }

                public byte Offset
                {
                    get { return this.offset; }
                    set { this.offset = value; }
                }

                public BinaryFlag FormatVersion
                {
                    get { return this.formatVersion; }
                    set { this.formatVersion = value; }
                }

                public NumberField Length
                {
                    get { return this.length; }
                    set { this.length = value; }
                }

                public NumberField Language
                {
                    get { return this.language; }
                    set { this.language = value; }
                }

                public Field Manufacturer
                {
                    get { return this.manufacturer; }
                    set { this.manufacturer = value; }
                }

                public Field ProductName
                {
                    get { return this.productName; }
                    set { this.productName = value; }
                }

                public Field PartNumber
                {
                    get { return this.partNumber; }
                    set { this.partNumber = value; }
                }

                public Field Version
                {
                    get { return this.version; }
                    set { this.version = value; }
                }

                public Field SerialNumber
                {
                    get { return this.serialNumber; }
                    set { this.serialNumber = value; }
                }

                public Field AssetTag
                {
                    get { return this.assetTag; }
                    set { this.assetTag = value; }
                }

                public Field FRUFileID
                {
                    get { return this.fruFileId; }
                    set { this.fruFileId = value; }
                }

                public NumberField Checksum
                {
                    get { return this.checksum; }
                    set { this.checksum = value; }
                }
            }

            /// <summary>
            /// Multi-record area. Both fields are static, so all FRU instances share one record
            /// list and one cursor. Decode resets them each time it runs.
            /// </summary>
            public class MultiRecord
            {
                /// <summary>
                /// Cursor to the record being decoded. After Decode it points just past the last
                /// record.
                /// </summary>
                static byte offset = 0;
                /// <summary>
                /// Null before any Decode, and set back to null when the header has no multi-record
                /// area.
                /// </summary>
                static List<Record> records;
                /// <summary>
                /// Generic record with its five-byte header. Decode replaces it with a typed
                /// subclass for the power supply, DC output and DC load types.
                /// </summary>
                public class Record
                {
                    string name;
                    byte offset;
                    NumberField recordType;
                    BinaryFlag endOfList;
                    BinaryFlag recordVersion;
                    NumberField recordLength;
                    NumberField recordChecksum;
                    NumberField headerChecksum;

                    /// <summary>
                    /// Decode passes an empty name, which the switch or a subclass replaces. Every
                    /// header field position is relative to offset, and the record body starts at
                    /// offset + 5.
                    /// </summary>
                    public Record(string name, byte offset)
                    {
                        this.Name = name;
                        this.Offset = offset;
                        this.RecordType = new NumberField("Record Type", this.Offset, 1);
                        // Bit 7 of header byte + 1, unshifted, so Data is 0x80 on the last record
                        // and 0 otherwise.
                        this.EndOfList = new BinaryFlag("End of List", (byte)(this.Offset + 1), 1, 7, 7);
                        // Low nibble of the same byte that holds EndOfList.
                        this.RecordVersion = new BinaryFlag("Record Revision", (byte)(this.Offset + 1), 1, 0, 3);
                        // Body length in bytes, not counting the five header bytes. Decode adds 5
                        // to it to move to the next record.
                        this.RecordLength = new NumberField("Record Length", (byte)(this.Offset + 2), 1);
                        this.RecordChecksum = new NumberField("Record Checksum", (byte)(this.Offset + 3), 1);
                        this.HeaderChecksum = new NumberField("Header Checksum", (byte)(this.Offset + 4), 1);
                    }

                    public string Name
                    {
                        get { return this.name; }
                        set { this.name = value; }
                    }

                    public byte Offset
                    {
                        get { return this.offset; }
                        set { this.offset = value; }
                    }

                    public NumberField RecordType
                    {
                        get { return this.recordType; }
                        set { this.recordType = value; }
                    }

                    public BinaryFlag EndOfList
                    {
                        get { return this.endOfList; }
                        set { this.endOfList = value; }
                    }

                    public BinaryFlag RecordVersion
                    {
                        get { return this.recordVersion; }
                        set { this.recordVersion = value; }
                    }

                    public NumberField RecordLength
                    {
                        get { return this.recordLength; }
                        set { this.recordLength = value; }
                    }

                    public NumberField RecordChecksum
                    {
                        get { return this.recordChecksum; }
                        set { this.recordChecksum = value; }
                    }

                    public NumberField HeaderChecksum
                    {
                        get { return this.headerChecksum; }
                        set { this.headerChecksum = value; }
                    }

                    /// <summary>
                    /// Yes is 0x80, matching EndOfList.Data because BinaryFlag does not shift.
                    /// </summary>
                    public enum end_of_list : byte
                    {
                        No = 0x00,
                        Yes = 0x80
                    }

                    /// <summary>
                    /// Decode handles 0x00 to 0x05 by name. OEM marks the start of the range 0xC0
                    /// to 0xFE, which Decode also accepts.
                    /// </summary>
                    public enum type_id : byte
                    {
                        Power_Supply_Info = 0x00,
                        DC_Output = 0x01,
                        DC_Load = 0x02,
                        Management_Access = 0x03,
                        Base_Compatibility = 0x04,
                        Extended_Compatibility = 0x05,
                        OEM = 0xC0
                    }
                }

                /// <summary>
                /// Static cursor, reset by Decode from the common header.
                /// </summary>
                public static byte Offset
                {
                    get { return offset; }
                    set { offset = value; }
                }
                /// <summary>
                /// Static list shared by every FRU instance.
                /// </summary>
                public static List<Record> Records
                {
                    get { return records; }
                    set { records = value; }
                }

                /// <summary>
                /// Power supply record. Its body fields start at Offset + 5, right after the
                /// header.
                /// </summary>
                public class PowerSupplyInfo : Record
                {
                    BinaryFlag overAllCapacity;
                    NumberField peakVA;
                    NumberField inrushCurrent;
                    NumberField inrushInterval;
                    NumberField lowEndInputVoltageRange1;
                    NumberField highEndInputVoltageRange1;
                    NumberField lowEndInputVoltageRange2;
                    NumberField highEndInputVoltageRange2;
                    NumberField lowEndInputFrequencyRange;
                    NumberField highEndInputFrequencyRange;
                    NumberField aCDroopTolerance;
                    BinaryFlag tachoPulsePerRotation;
                    BinaryFlag predectiveFailSignal;
                    BinaryFlag hotSwapSupport;
                    BinaryFlag autoSwitch;
                    BinaryFlag pFCSupport;
                    BinaryFlag pFPinSupport;
                    BinaryFlag holdupTime;
                    BinaryFlag peakCapacity;
                    BinaryFlag voltage1;
                    BinaryFlag voltage2;
                    NumberField totalCombinedWattage;
                    NumberField lowerThreshold;

                    public PowerSupplyInfo(byte offset)
                        : base("Power Supply Info", offset)
                    {
                        // Bits 0 to 11 of two bytes. For example, 0xE8 and 0x03 give 0x03E8, which
                        // is 1000.
                        this.OverAllCapacity = new BinaryFlag("Over All Capacity", "Watts", (byte)(this.Offset + 5), 2, 0, 11);
                        this.PeakVA = new NumberField("Peak VA", "VA", (byte)(this.Offset + 7), 2);
                        this.InrushCurrent = new NumberField("Inrush Current", "A", (byte)(this.Offset + 9), 1);
                        this.InrushInterval = new NumberField("Inrush Interval", "msec", (byte)(this.Offset + 10), 1);
                        this.LowEndInputVoltageRange1 = new NumberField("Low End Input Voltage Range 1", "10 mV", (byte)(this.Offset + 11), 2);
                        this.HighEndInputVoltageRange1 = new NumberField("High End Input Voltage Range 1", "10 mV", (byte)(this.Offset + 13), 2);
                        this.LowEndInputVoltageRange2 = new NumberField("Low End Input Voltage Range 2", "10 mV", (byte)(this.Offset + 15), 2);
                        this.HighEndInputVoltageRange2 = new NumberField("High End Input Voltage Range 2", "10 mV", (byte)(this.Offset + 17), 2);
                        this.LowEndInputFrequencyRange = new NumberField("Low End Input Frequency Range", "Hz", (byte)(this.Offset + 19), 1);
                        this.HighEndInputFrequencyRange = new NumberField("High End Input Frequency Range", "Hz", (byte)(this.Offset + 20), 1);
                        this.ACDroopTolerance = new NumberField("AC Droop Out Tolerance", "msec", (byte)(this.Offset + 21), 1);
                        // Reads bit 4 of byte + 22, the same bit as PredictiveFailSignal below.
                        // Compare it with tacho_pulse, whose values are unshifted.
                        this.TachoPulsePerRotation = new BinaryFlag("Tachometer Pulse Per Rotation", "pulse", (byte)(this.Offset + 22), 1, 4, 4);
                        this.PredictiveFailSignal = new BinaryFlag("Predictive Fail Signal", (byte)(this.Offset + 22), 1, 4, 4);
                        // Bits 3, 2, 1 and 0 of byte + 22 come out as 0x08, 0x04, 0x02 and 0x01
                        // when set, which matches the Yes values of the enums below.
                        this.HotSwapSupport = new BinaryFlag("Hot Swap Supported", (byte)(this.Offset + 22), 1, 3, 3);
                        this.AutoSwitch = new BinaryFlag("Auto-Switch Supported", (byte)(this.Offset + 22), 1, 2, 2);
                        this.PFCSupport = new BinaryFlag("PFC Support", (byte)(this.Offset + 22), 1, 1, 1);
                        this.PFPinSupport = new BinaryFlag("Predictive-Fail-Pin Supported", (byte)(this.Offset + 22), 1, 0, 0);
                        // Bytes + 23 and + 24 form one 16-bit value. HoldupTime keeps bits 12 to
                        // 15 in place, so a raw 3 appears as 0x3000. PeakCapacity uses bits 0 to
                        // 11 of the same value.
                        this.HoldupTime = new BinaryFlag("Peak Wattage Holdup Time", "sec", (byte)(this.Offset + 23), 2, 12, 15);
                        this.PeakCapacity = new BinaryFlag("Peak Wattage Capacity", "Watts", (byte)(this.Offset + 23), 2, 0, 11);
                        // Voltage1 and Voltage2 split byte Offset + 25 into its high and low
                        // nibbles. Voltage1 keeps its position, so its values are multiples of 16.
                        this.Voltage1 = new BinaryFlag("Combined Wattage Voltage 1", (byte)(this.Offset + 25), 1, 4, 7);
                        this.Voltage2 = new BinaryFlag("Combined Wattage Voltage 2", (byte)(this.Offset + 25), 1, 0, 3);
                        // Two bytes at + 26 and + 27, so the threshold byte follows at + 28.
                        this.TotalCombinedWattage = new NumberField("Total Combined Wattage", "Watts", (byte)(this.Offset + 26), 2);
                        this.LowerThreshold = new NumberField("Predictive Fail Tachometer Lower Treshold", "RPS", (byte)(this.Offset + 28), 1);
                    }

                    public BinaryFlag OverAllCapacity
                    {
                        get { return this.overAllCapacity; }
                        set { this.overAllCapacity = value; }
                    }
                    public NumberField PeakVA
                    {
                        get { return this.peakVA; }
                        set { this.peakVA = value; }
                    }

                    public NumberField InrushCurrent
                    {
                        get { return this.inrushCurrent; }
                        set { this.inrushCurrent = value; }
                    }

                    public NumberField InrushInterval
                    {
                        get { return this.inrushInterval; }
                        set { this.inrushInterval = value; }
                    }

                    public NumberField LowEndInputVoltageRange1
                    {
                        get { return this.lowEndInputVoltageRange1; }
                        set { this.lowEndInputVoltageRange1 = value; }
                    }

                    public NumberField LowEndInputVoltageRange2
                    {
                        get { return this.lowEndInputVoltageRange2; }
                        set { this.lowEndInputVoltageRange2 = value; }
                    }

                    public NumberField HighEndInputVoltageRange1
                    {
                        get { return this.highEndInputVoltageRange1; }
                        set { this.highEndInputVoltageRange1 = value; }
                    }

                    public NumberField HighEndInputVoltageRange2
                    {
                        get { return this.highEndInputVoltageRange2; }
                        set { this.highEndInputVoltageRange2 = value; }
                    }

                    public NumberField LowEndInputFrequencyRange
                    {
                        get { return this.lowEndInputFrequencyRange; }
                        set { this.lowEndInputFrequencyRange = value; }
                    }

                    public NumberField HighEndInputFrequencyRange
                    {
                        get { return this.highEndInputFrequencyRange; }
                        set { this.highEndInputFrequencyRange = value; }
                    }

                    public NumberField ACDroopTolerance
                    {
                        get { return this.aCDroopTolerance; }
                        set { this.aCDroopTolerance = value; }
                    }

                    public BinaryFlag TachoPulsePerRotation
                    {
                        get { return this.tachoPulsePerRotation; }
                        set { this.tachoPulsePerRotation = value; }
                    }

                    public BinaryFlag PredictiveFailSignal
                    {
                        get { return this.predectiveFailSignal; }
                        set { this.predectiveFailSignal = value; }
                    }

                    public BinaryFlag HotSwapSupport
                    {
                        get { return this.hotSwapSupport; }
                        set { this.hotSwapSupport = value; }
                    }

                    public BinaryFlag AutoSwitch
                    {
                        get { return this.autoSwitch; }
                        set { this.autoSwitch = value; }
                    }

                    public BinaryFlag PFCSupport
                    {
                        get { return this.pFCSupport; }
                        set { this.pFCSupport = value; }
                    }

                    public BinaryFlag PFPinSupport
                    {
                        get { return this.pFPinSupport; }
                        set { this.pFPinSupport = value; }
                    }

                    public BinaryFlag HoldupTime
                    {
                        get { return this.holdupTime; }
                        set { this.holdupTime = value; }
                    }

                    public BinaryFlag PeakCapacity
                    {
                        get { return this.peakCapacity; }
                        set { this.peakCapacity = value; }
                    }

                    public BinaryFlag Voltage1
                    {
                        get { return this.voltage1; }
                        set { this.voltage1 = value; }
                    }

                    public BinaryFlag Voltage2
                    {
                        get { return this.voltage2; }
                        set { this.voltage2 = value; }
                    }

                    public NumberField TotalCombinedWattage
                    {
                        get { return this.totalCombinedWattage; }
                        set { this.totalCombinedWattage = value; }
                    }

                    public NumberField LowerThreshold
                    {
                        get { return this.lowerThreshold; }
                        set { this.lowerThreshold = value; }
                    }

                    /// <summary>
                    /// Yes equals the masked bit as BinaryFlag leaves it, so Data compares directly
                    /// without shifting.
                    /// </summary>
                    public enum auto_switch : byte
                    {
                        No = 0x00,
                        Yes = 0x04
                    }

                    public enum hot_swap : byte
                    {
                        No = 0x00,
                        Yes = 0x08
                    }

                    public enum pfc : byte
                    {
                        No = 0x00,
                        Yes = 0x02
                    }

                    public enum predictive_fail_pin : byte
                    {
                        No = 0x00,
                        Yes = 0x01
                    }

                    /// <summary>
                    /// Uses the unshifted bit 4 value, the same as tacho_pulse.
                    /// </summary>
                    public enum predictive_fail_signal : byte
                    {
                        Asserted = 0x00,
                        De_asserted = 0x10
                    }

                    /// <summary>
                    /// Values 0 to 3 compare directly with Voltage2.Data. Voltage1.Data must first
                    /// be shifted right by 4.
                    /// </summary>
                    public static class CombinedVoltage
                    {
                        public enum combined_voltage : byte
                        {
                            _12 = 0x00,
                            _neg_12 = 0x01,
                            _5 = 0x02,
                            _3_point_3 = 0x03
                        }
                    }

                    public enum tacho_pulse : byte
                    {
                        One = 0x00,
                        Two = 0x10
                    }

                    /// <summary>
                    /// Creates the typed record at the same offset, then reuses the base record's
                    /// header objects by reference. The '{ Bytes = buffer }' entries assign Bytes
                    /// on the objects the constructor already made, and the initializer runs after
                    /// the constructor, so their offsets are already set.
                    /// </summary>
                    public static PowerSupplyInfo Mutate(Record record, byte[] buffer)
                    {
                        PowerSupplyInfo m = new PowerSupplyInfo(record.Offset)
                        {

                            EndOfList = record.EndOfList,
                            RecordType = record.RecordType,
                            RecordVersion = record.RecordVersion,
                            RecordLength = record.RecordLength,
                            RecordChecksum = record.RecordChecksum,
                            HeaderChecksum = record.HeaderChecksum,

                            OverAllCapacity = { Bytes = buffer },
                            PeakVA = { Bytes = buffer },
                            InrushCurrent = { Bytes = buffer },
                            InrushInterval = { Bytes = buffer },
                            LowEndInputVoltageRange1 = { Bytes = buffer },
                            LowEndInputVoltageRange2 = { Bytes = buffer },
                            HighEndInputVoltageRange1 = { Bytes = buffer },
                            HighEndInputVoltageRange2 = { Bytes = buffer },
                            LowEndInputFrequencyRange = { Bytes = buffer },
                            HighEndInputFrequencyRange = { Bytes = buffer },
                            ACDroopTolerance = { Bytes = buffer },
                            TachoPulsePerRotation = { Bytes = buffer },
                            PredictiveFailSignal = { Bytes = buffer },
                            HotSwapSupport = { Bytes = buffer },
                            AutoSwitch = { Bytes = buffer },
                            PFCSupport = { Bytes = buffer },
                            PFPinSupport = { Bytes = buffer },
                            HoldupTime = { Bytes = buffer },
                            PeakCapacity = { Bytes = buffer },
                            Voltage1 = { Bytes = buffer },
                            Voltage2 = { Bytes = buffer },
                            TotalCombinedWattage = { Bytes = buffer },
                            LowerThreshold = { Bytes = buffer }
                        };
                        // The caller replaces its generic Record with this object. EndOfList is
                        // shared with the generic record, so it still reports the decoded bit.
                        return m;
                    }
                }

                /// <summary>
                /// DC output record. Its body starts at Offset + 5.
                /// </summary>
                public class DCOutput : Record
                {
                    BinaryFlag standbyFlag;
                    BinaryFlag outputNumber;
                    NumberField nominalVoltage;
                    NumberField maxNegVoltageDeviation;
                    NumberField maxPosVoltageDeviation;
                    NumberField rippleAndNoise;
                    NumberField minCurrentDraw;
                    NumberField maxCurrentDraw;

                    public DCOutput(byte offset)
                        : base("DC Output Info", offset)
                    {
                        // Standby is bit 7 and reads 0x80 when set; the output number is in bits 0
                        // to 3.
                        this.Standby = new BinaryFlag("Standby", (byte)(this.Offset + 5), 1, 7, 7);
                        this.OutputNumber = new BinaryFlag("Output Number", (byte)(this.Offset + 5), 1, 0, 3);
                        // Two-byte values from + 6 to + 17, each with a unit string. The bytes are
                        // read as plain unsigned numbers.
                        this.NominalVoltage = new NumberField("Nominal Voltage", "10 mV", (byte)(this.Offset + 6), 2);
                        this.MaxNegVoltageDeviation = new NumberField("Maximum Negative Voltage Deviation", "10 mV", (byte)(this.Offset + 8), 2);
                        this.MaxPosVoltageDeviation = new NumberField("Maximum Positive Voltage Deviation", "10 mV", (byte)(this.Offset + 10), 2);
                        this.RippleAndNoise = new NumberField("Ripple And Noise Pk-Pk", "mV", (byte)(this.Offset + 12), 2);
                        this.MinCurrentDraw = new NumberField("Minimum Current Draw", "mA", (byte)(this.Offset + 14), 2);
                        this.MaxCurrentDraw = new NumberField("Maximum Current Draw", "mA", (byte)(this.Offset + 16), 2);
                    }

                    public BinaryFlag Standby
                    {
                        get { return this.standbyFlag; }
                        set { this.standbyFlag = value; }
                    }

                    public BinaryFlag OutputNumber
                    {
                        get { return this.outputNumber; }
                        set { this.outputNumber = value; }
                    }

                    public NumberField NominalVoltage
                    {
                        get { return this.nominalVoltage; }
                        set { this.nominalVoltage = value; }
                    }

                    public NumberField MaxNegVoltageDeviation
                    {
                        get { return this.maxNegVoltageDeviation; }
                        set { this.maxNegVoltageDeviation = value; }
                    }

                    public NumberField MaxPosVoltageDeviation
                    {
                        get { return this.maxPosVoltageDeviation; }
                        set { this.maxPosVoltageDeviation = value; }
                    }

                    public NumberField RippleAndNoise
                    {
                        get { return this.rippleAndNoise; }
                        set { this.rippleAndNoise = value; }
                    }

                    public NumberField MinCurrentDraw
                    {
                        get { return this.minCurrentDraw; }
                        set { this.minCurrentDraw = value; }
                    }

                    public NumberField MaxCurrentDraw
                    {
                        get { return this.maxCurrentDraw; }
                        set { this.maxCurrentDraw = value; }
                    }

                    /// <summary>
                    /// Yes is 0x80, matching the unshifted Standby.Data.
                    /// </summary>
                    public enum standby : byte
                    {
                        No = 0x00,
                        Yes = 0x80
                    }

                    /// <summary>
                    /// Same result as the initializer style in the sibling classes. EndOfList and
                    /// RecordType are shared by reference, and the other four header fields are
                    /// read again from the buffer at the same offsets, giving the values already
                    /// decoded.
                    /// </summary>
                    public static DCOutput Mutate(Record record, byte[] buffer)
                    {
                        DCOutput m = new DCOutput(record.Offset);

                        m.EndOfList = record.EndOfList;
                        m.RecordType = record.RecordType;
                        // RecordVersion is a BinaryFlag, so its mask applies here as well.
                        m.RecordVersion.Bytes = buffer;
                        m.RecordLength.Bytes = buffer;
                        m.RecordChecksum.Bytes = buffer;
                        m.HeaderChecksum.Bytes = buffer;
                        // Each body field reads its own offset from the whole buffer. The order of
                        // these lines does not matter.
                        m.Standby.Bytes = buffer;
                        m.OutputNumber.Bytes = buffer;
                        m.NominalVoltage.Bytes = buffer;
                        m.MaxNegVoltageDeviation.Bytes = buffer;
                        m.MaxPosVoltageDeviation.Bytes = buffer;
                        m.RippleAndNoise.Bytes = buffer;
                        m.MinCurrentDraw.Bytes = buffer;
                        m.MaxCurrentDraw.Bytes = buffer;
                        return m;
                    }
                }

                /// <summary>
                /// DC load record. Its layout mirrors DCOutput, without the standby bit.
                /// </summary>
                public class DCLoad : Record
                {
                    BinaryFlag outputNumber;
                    NumberField nominalVoltage;
                    NumberField minVoltage;
                    NumberField maxVoltage;
                    NumberField rippleAndNoise;
                    NumberField minLoad;
                    NumberField maxLoad;

                    /// <summary>
                    /// Same body offsets as DCOutput, but + 5 holds only the output number.
                    /// </summary>
                    public DCLoad(byte offset)
                        : base("DC Load Info", offset)
                    {
                        this.OutputNumber = new BinaryFlag("Output Number", (byte)(this.Offset + 5), 1, 0, 3);
                        this.NominalVoltage = new NumberField("Nominal Voltage", "10 mV", (byte)(this.Offset + 6), 2);
                        this.MinVoltage = new NumberField("Minimum Voltage", "10 mV", (byte)(this.Offset + 8), 2);
                        this.MaxVoltage = new NumberField("Maximum Voltage", "10 mV", (byte)(this.Offset + 10), 2);
                        this.RippleAndNoise = new NumberField("Ripple And Noise", "mV", (byte)(this.Offset + 12), 2);
                        this.MinLoad = new NumberField("Minimum Load", "mA", (byte)(this.Offset + 14), 2);
                        this.MaxLoad = new NumberField("Maximum Load", "mA", (byte)(this.Offset + 16), 2);
                    }

                    public BinaryFlag OutputNumber
                    {
                        get { return this.outputNumber; }
                        set { this.outputNumber = value; }
                    }

                    public NumberField NominalVoltage
                    {
                        get { return this.nominalVoltage; }
                        set { this.nominalVoltage = value; }
                    }

                    public NumberField MinVoltage
                    {
                        get { return this.minVoltage; }
                        set { this.minVoltage = value; }
                    }

                    public NumberField MaxVoltage
                    {
                        get { return this.maxVoltage; }
                        set { this.maxVoltage = value; }
                    }

                    public NumberField RippleAndNoise
                    {
                        get { return this.rippleAndNoise; }
                        set { this.rippleAndNoise = value; }
                    }

                    public NumberField MinLoad
                    {
                        get { return this.minLoad; }
                        set { this.minLoad = value; }
                    }

                    public NumberField MaxLoad
                    {
                        get { return this.maxLoad; }
                        set { this.maxLoad = value; }
                    }

                    /// <summary>
                    /// Header objects for the end bit and type are shared with the given record.
                    /// The rest are filled by nested initializers that assign Bytes on the
                    /// constructor-made objects.
                    /// </summary>
                    public static DCLoad Mutate(Record record, byte[] buffer)
                    {
                        DCLoad m = new DCLoad(record.Offset)
                        {
                            EndOfList = record.EndOfList,
                            RecordType = record.RecordType,
                            RecordVersion = { Bytes = buffer },
                            RecordLength = { Bytes = buffer },
                            RecordChecksum = { Bytes = buffer },
                            HeaderChecksum = { Bytes = buffer },
                            OutputNumber = { Bytes = buffer },
                            NominalVoltage = { Bytes = buffer },
                            MinVoltage = { Bytes = buffer },
                            MaxVoltage = { Bytes = buffer },
                            RippleAndNoise = { Bytes = buffer },
                            MinLoad = { Bytes = buffer },
                            MaxLoad = { Bytes = buffer }
                        };
                        return m;
                    }
                }
            }

            /// <summary>
            /// Values of the language byte read into BoardInfo.Language and ProductInfo.Language.
            /// </summary>
            public enum language : byte
            {
                German = 22,
                English = 25,
                Spanish = 27,
                Finnish = 31,
                French = 34,
                Italian = 51,
                Tagalog = 120
            }
        }

        /// <summary>
        /// A separate enum with a single value.
        /// </summary>
        public enum lang : byte
        {
            eng = 25
        }

        /// <summary>
        /// All null except commonHeader until Decode runs. Decode sets each one to a new object, or
        /// to null when the header marks that area absent.
        /// </summary>
        Areas.CommonHeader commonHeader;
        Areas.ChassisInfo chassisInfo;
        Areas.BoardInfo boardInfo;
        Areas.ProductInfo productInfo;
        Areas.InternalUse internalUse;

        /// <summary>
        /// The whole FRU image that every Bytes setter and Decode read from.
        /// </summary>
        byte[] buffer;
        /// <summary>
        /// A readonly instance field rather than a constant. Read asks for this many bytes.
        /// </summary>
        public readonly int BUFFER_LENGTH = 256;

        /// <summary>
        /// Only the header layout is made here. The areas depend on header values and are built in
        /// Decode.
        /// </summary>
        public FRU()
        {
            this.CommonHeader = new Areas.CommonHeader();
        }

        public Areas.CommonHeader CommonHeader
        {
            get { return this.commonHeader; }
            set { this.commonHeader = value; }
        }

        public Areas.ChassisInfo ChassisInfo
        {
            get { return this.chassisInfo; }
            set { this.chassisInfo = value; }
        }

        public Areas.BoardInfo BoardInfo
        {
            get { return this.boardInfo; }
            set { this.boardInfo = value; }
        }

        public Areas.ProductInfo ProductInfo
        {
            get { return this.productInfo; }
            set { this.productInfo = value; }
        }

        public Areas.InternalUse InternalUse
        {
            get { return this.internalUse; }
            set { this.internalUse = value; }
        }

        /// <summary>
        /// Must hold the full image before Decode runs. A shorter array makes some field reads
        /// throw IndexOutOfRangeException.
        /// </summary>
        public byte[] Buffer
        {
            get { return this.buffer; }
            set { this.buffer = value; }
        }

        /// <summary>
        /// Replaces Buffer with what Communication.Read returns for this address, starting at 0,
        /// for BUFFER_LENGTH bytes. It does not decode.
        /// </summary>
        public void Read(byte fru_address)
        {
            this.Buffer = Communication.Read(fru_address, 0, this.BUFFER_LENGTH);
        }

        /// <summary>
        /// Sends the whole Buffer to Communication.Write at start 0. Edits made only on decoded
        /// objects are not part of it.
        /// </summary>
        public void Write(byte fru_address)
        {
            Communication.Write(fru_address, 0, this.Buffer);
        }

        /// <summary>
        /// Rebuilds every area from Buffer, header first, because each area's position comes from
        /// it. Within each area, Length is decoded before the checksum position is computed, and
        /// text fields are chained in layout order. The areas are decoded in the order chassis,
        /// board, product, multi-record, internal use. Each area is decoded independently, so
        /// changing this order does not change the results.
        /// </summary>
        public void Decode()
        {
            // The header is read straight into Data, without NumberField bounds checks.
            this.CommonHeader.FormatVersion.Data = this.Buffer[0];
            // Header offsets are in eight-byte units. For example, 1 gives 8 and 3 gives 24. The
            // byte cast keeps the low 8 bits, so raw values up to 31 give offsets up to 248.
            this.CommonHeader.InternalUseInfoAreaOffset.Data = (byte)(this.Buffer[1] * 8);
            this.CommonHeader.ChassisInfoAreaOffset.Data = (byte)(this.Buffer[2] * 8);
            this.CommonHeader.BoardInfoAreaOffset.Data = (byte)(this.Buffer[3] * 8);
            this.CommonHeader.ProductInfoAreaOffset.Data = (byte)(this.Buffer[4] * 8);
            this.CommonHeader.MultiRecordAreaOffset.Data = (byte)(this.Buffer[5] * 8);
            this.CommonHeader.PAD.Data = this.Buffer[6];
            this.CommonHeader.Checksum.Data = this.Buffer[7];

            // An offset of 0 means the area is absent. Byte 0 is the header itself, so no area can
            // start there.
            if (this.CommonHeader.ChassisInfoAreaOffset.Data != 0)
            {
                this.ChassisInfo = new Areas.ChassisInfo((byte)this.CommonHeader.ChassisInfoAreaOffset.Data);
                // Each field reads its own absolute position. Length must be decoded here, before
                // the checksum line uses it.
                this.ChassisInfo.FormatVersion.Bytes = this.Buffer;
                this.ChassisInfo.Length.Bytes = this.Buffer;
                this.ChassisInfo.ChassisType.Bytes = this.Buffer;
                // Reads the type/length byte at + 3 and the data after it.
                this.ChassisInfo.PartNumber.Bytes = this.Buffer;
                // Needs PartNumber's decoded Length to place its own type/length byte.
                this.ChassisInfo.SerialNumber.Decode(this.ChassisInfo.PartNumber, this.Buffer);
                // Points at the last byte of the area. For example, an area at 8 with Length 2
                // spans 16 bytes, so the checksum is at 8 + 16 - 1 = 23.
                this.ChassisInfo.Checksum.Offset = (byte)(this.ChassisInfo.Offset + (this.ChassisInfo.Length.Data * 8) - 1);
                this.ChassisInfo.Checksum.Bytes = this.Buffer;
            }
            else
            {
                // Cleared so a previous decode's area does not remain when this image has none.
                this.ChassisInfo = null;
            }

            if (this.CommonHeader.BoardInfoAreaOffset.Data != 0)
            {
                this.BoardInfo = new Areas.BoardInfo((byte)this.CommonHeader.BoardInfoAreaOffset.Data);
                this.BoardInfo.FormatVersion.Bytes = this.Buffer;
                this.BoardInfo.Length.Bytes = this.Buffer;
                this.BoardInfo.Language.Bytes = this.Buffer;
                // Three bytes: minutes since 0:00 on 1996-01-01, least significant first.
                this.BoardInfo.MfgDateTime.Bytes = this.Buffer;
                // Type/length byte at + 6, after the three date bytes.
                this.BoardInfo.Manufacturer.Bytes = this.Buffer;
                // Each line depends on the one before it: a field's offset is the previous field's
                // offset plus its length plus one.
                this.BoardInfo.ProductName.Decode(this.BoardInfo.Manufacturer, this.Buffer);
                this.BoardInfo.SerialNumber.Decode(this.BoardInfo.ProductName, this.Buffer);
                this.BoardInfo.PartNumber.Decode(this.BoardInfo.SerialNumber, this.Buffer);
                this.BoardInfo.FRUFileID.Decode(this.BoardInfo.PartNumber, this.Buffer);
                // Same end-of-area rule as the chassis: start + Length × 8 - 1.
                this.BoardInfo.Checksum.Offset = (byte)(this.BoardInfo.Offset + (this.BoardInfo.Length.Data * 8) - 1);
                this.BoardInfo.Checksum.Bytes = this.Buffer;
            }
            else
            {
                this.BoardInfo = null;
            }

            if (this.CommonHeader.ProductInfoAreaOffset.Data != 0)
            {
                this.ProductInfo = new Areas.ProductInfo((byte)this.CommonHeader.ProductInfoAreaOffset.Data);
                this.ProductInfo.FormatVersion.Bytes = this.Buffer;
                this.ProductInfo.Length.Bytes = this.Buffer;
                this.ProductInfo.Language.Bytes = this.Buffer;
                this.ProductInfo.Manufacturer.Bytes = this.Buffer;
                // Chained in layout order. Reordering these lines would place fields at the wrong
                // offsets.
                this.ProductInfo.ProductName.Decode(this.ProductInfo.Manufacturer, this.Buffer);
                this.ProductInfo.PartNumber.Decode(this.ProductInfo.ProductName, this.Buffer);
                this.ProductInfo.Version.Decode(this.ProductInfo.PartNumber, this.Buffer);
                this.ProductInfo.SerialNumber.Decode(this.ProductInfo.Version, this.Buffer);
                this.ProductInfo.AssetTag.Decode(this.ProductInfo.SerialNumber, this.Buffer);
                this.ProductInfo.FRUFileID.Decode(this.ProductInfo.AssetTag, this.Buffer);
                // Only this area skips the checksum when Length is 0. Checksum.Data then keeps its
                // initial 0.
                if (this.ProductInfo.Length.Data != 0)
                {
                    this.ProductInfo.Checksum.Offset = (byte)(this.ProductInfo.Offset + (this.ProductInfo.Length.Data * 8) - 1);
                    this.ProductInfo.Checksum.Bytes = this.Buffer;
                }
            }
            else
            {
                this.ProductInfo = null;
            }

            // Decoding the list resets the shared static cursor and list, which affects every FRU
            // instance.
            if (this.CommonHeader.MultiRecordAreaOffset.Data != 0)
            {
                Areas.MultiRecord.Offset = (byte)this.CommonHeader.MultiRecordAreaOffset.Data;
                // A fresh list each time, so records from an earlier image do not remain. Records
                // added before an exception stay in it.
                Areas.MultiRecord.Records = new List<Areas.MultiRecord.Record>();
                Areas.MultiRecord.Record record = null;

                // Reads at least one record. It continues until a header has the end-of-list bit
                // set.
                do
                {
                    // The generic record decodes the header before the type is known. The switch
                    // then may swap it for a typed subclass.
                    record = new Areas.MultiRecord.Record(String.Empty, Areas.MultiRecord.Offset);
                    record.RecordType.Bytes = this.Buffer;
                    // EndOfList and RecordVersion read the same byte, each through its own mask.
                    record.EndOfList.Bytes = this.Buffer;
                    record.RecordVersion.Bytes = this.Buffer;
                    record.RecordLength.Bytes = this.Buffer;
                    record.RecordChecksum.Bytes = this.Buffer;
                    record.HeaderChecksum.Bytes = this.Buffer;

                    // The cast to byte takes the one-byte type value as it is.
                    switch ((Areas.MultiRecord.Record.type_id)(byte)record.RecordType.Data)
                    {
                        case Areas.MultiRecord.Record.type_id.Power_Supply_Info:
                            // Replaced by a typed record that reuses these header objects and
                            // decodes the body from the same buffer.
                            record = Areas.MultiRecord.PowerSupplyInfo.Mutate(record, this.Buffer);
                            break;
                        case Areas.MultiRecord.Record.type_id.DC_Output:
                            record = Areas.MultiRecord.DCOutput.Mutate(record, this.Buffer);
                            break;
                        case Areas.MultiRecord.Record.type_id.DC_Load:
                            record = Areas.MultiRecord.DCLoad.Mutate(record, this.Buffer);
                            break;
                        case Areas.MultiRecord.Record.type_id.Management_Access:
                            // These types get a name only. Their bodies stay undecoded.
                            record.Name = "Management Access";
                            break;
                        case Areas.MultiRecord.Record.type_id.Base_Compatibility:
                            record.Name = "Base Compatibility";
                            break;
                        case Areas.MultiRecord.Record.type_id.Extended_Compatibility:
                            record.Name = "Extended Compatibility";
                            break;
                        default:
                            // Accepts 0xC0 through 0xFE as OEM. 0xFF and 0x06 through 0xBF fall to
                            // the exception.
                            if ((byte)record.RecordType.Data >= (byte)Areas.MultiRecord.Record.type_id.OEM && (byte)record.RecordType.Data < 0xFF)
                            {
                                record.Name = "OEM";
                            }
                            else
                            {
                                // Stops decoding. Records already in the shared list stay there,
                                // and the internal use area is not decoded.
                                throw new FRUException("FRU v1.1 Reserved or invalid record type");
                            }
                            break;
                    }
                    // Stores the final object, which may be a typed subclass.
                    Areas.MultiRecord.Records.Add(record);
                    // Moves past the five header bytes plus the body. For example, a record at
                    // 0x40 with length 24 moves the cursor to 0x5D. The byte cast wraps past 255.
                    Areas.MultiRecord.Offset += (byte)(record.RecordLength.Data + 5);
                } while (record.EndOfList.Data == 0);
            }
            else
            {
                // Null, not empty, when the header has no multi-record area.
                Areas.MultiRecord.Records = null;
            }

            // Decoded last, with the same length-then-checksum order as the other areas.
            if (this.CommonHeader.InternalUseInfoAreaOffset.Data != 0)
            {
                this.InternalUse = new Areas.InternalUse((byte)this.CommonHeader.InternalUseInfoAreaOffset.Data);
                // The high nibble is masked off, so only bits 0 to 3 give the version.
                this.InternalUse.FormatVersion.Bytes = this.Buffer;
                this.InternalUse.Length.Bytes = this.Buffer;
                // Length counts eight-byte units, so the checksum is the last byte: start + Length
                // × 8 - 1.
                this.InternalUse.Checksum.Offset = (byte)(this.InternalUse.Offset + (this.InternalUse.Length.Data * 8) - 1);
                this.InternalUse.Checksum.Bytes = this.Buffer;
            }
            else
            {
                // Cleared so an internal use area from an earlier image does not remain.
                this.InternalUse = null;
            }
        }
    }
}
