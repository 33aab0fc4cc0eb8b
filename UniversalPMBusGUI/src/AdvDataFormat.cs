using System;

namespace UniversalPMBusGUI
{
    /// <summary>
    /// The underlying data format of the Advanced Tuning command.
    /// </summary>
    public class AdvDataFormat
    {
        /// <summary>
        /// Common reference to decimal values.
        /// </summary>
        public const AdvDataFormat.dataFormat DECIMAL = AdvDataFormat.dataFormat.DECIMAL;
        /// <summary>
        /// Common reference to bitmap values.
        /// </summary>
        public const AdvDataFormat.dataFormat BITMAP = AdvDataFormat.dataFormat.BITMAP;
        /// <summary>
        /// Common reference to boolean values.
        /// </summary>
        public const AdvDataFormat.dataFormat BOOLEAN = AdvDataFormat.dataFormat.BOOLEAN;
        /// <summary>
        /// Common reference to select-based values.
        /// </summary>
        public const AdvDataFormat.dataFormat SELECT = AdvDataFormat.dataFormat.SELECT;

        /// <summary>
        /// The enumeration that defines the different data formats.
        /// </summary>
        public enum dataFormat
        {
            /// <summary>
            /// Parse(int) compares against these numbers, so changing them alters how saved
            /// integers map back to formats. The SELECT name here is a separate enum from the
            /// SELECT in AdvGroup.
            /// </summary>
            DECIMAL = 0, BITMAP = 1, BOOLEAN = 2, SELECT = 3
        }
        /// <summary>
        /// Reserved space for the backing store.
        /// </summary>
        private dataFormat currentDataFormat;

        /// <summary>
        /// Defualt constructor.
        /// </summary>
        public AdvDataFormat()
            : this(DECIMAL)
        {
        }

        /// <summary>
        /// Constructor that begins with a value preset value assigned.
        /// </summary>
        /// <param name="dataformat">The preset value for this object.</param>
        public AdvDataFormat(dataFormat dataformat)
        {
            // No range check is made, so an integer cast to dataFormat outside 0 to 3 is stored as
            // given.
            this.DataFormat = dataformat;
        }
        /// <summary>
        /// Parse an integer value into its corresponding dataFormat.
        /// </summary>
        /// <param name="value">Integer value to lookup (valid values: 0, 1, 2 and 3 which correspond to the defined values.</param>
        /// <returns>The dataFormat which matches the given value.</returns>
        public static dataFormat Parse(int value)
        {
            // Only 0, 1 and 2 are checked explicitly. Any other integer, such as 3, 7 or -1,
            // returns SELECT, so invalid input is never rejected.
            if (value == (int)dataFormat.DECIMAL) return dataFormat.DECIMAL;
            else if (value == (int)dataFormat.BITMAP) return dataFormat.BITMAP;
            else if (value == (int)dataFormat.BOOLEAN) return dataFormat.BOOLEAN;
            return dataFormat.SELECT;
        }
        /// <summary>
        /// Gets or sets the current data format associated with this object.
        /// </summary>
        public dataFormat DataFormat
        {
            get { return this.currentDataFormat; }
            set { this.currentDataFormat = value; }
        }
        /// <summary>
        /// Performs a lookup of the string value associated with the dataFormat.  This method assumes the int value is a valid dataFormat value.
        /// </summary>
        /// <param name="value">The integer value to lookup.  This conforms to the defined values of dataFormat.</param>
        /// <returns>The string value associated with that dataFormat value.</returns>
        public static string GetName(int value)
        {
            // Despite the summary's assumption, Enum.GetName does not throw for an unknown value
            // such as 9. It returns null, so callers should expect null.
            return Enum.GetName(typeof(dataFormat), value);
        }
        /// <summary>
        /// Performs a lookup of the string value associated with the dataFormat.  This method assumes the int value is a valid dataFormat value.
        /// </summary>
        /// <param name="value">The integer value to lookup.  This conforms to the defined values of dataFormat.</param>
        /// <returns>The string value associated with that dataFormat value.</returns>
        public static string GetName(dataFormat value)
        {
            // A dataFormat holding an undefined number also produces null here.
            return Enum.GetName(typeof(dataFormat), value);
        }
        /// <summary>
        /// Peforms a reverse naming lookup.  The text given is the string value of the dataformat.
        /// </summary>
        /// <param name="text">The string value of the dataformat to lookup.  This conforms to the values associated with the XML "names" of the dataFormat.</param>
        /// <returns>The dataFormat described by the given value.</returns>
        public static dataFormat Parse(string text)
        {
            // The text is matched case-sensitively against DECIMAL, BITMAP, BOOLEAN or SELECT.
            // Unknown text throws ArgumentException, and a numeric string is converted directly.
            return (dataFormat)Enum.Parse(typeof(dataFormat), text);
        }
    }
}
