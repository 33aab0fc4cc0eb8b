using System;

namespace UniversalPMBusGUI
{
    class AdvConfigFilter
    {
            /*
            Filters for Configuration pages specific to Advanced user
            */
        public enum ConfigFilter : byte
        {
            /// <summary>
            /// Members take implicit values from 0 upward, so inserting one renumbers every later
            /// filter.
            /// </summary>
            MODE,
            OVERRIDE,
            POLARITY,
            TIMING,
            COUNT,
            CONVERSION_FACTOR,
            LEVEL,
            FEATURE_ENABLE,
            PWM,
            DIGITAL_CONTROL,
            REGULATION
        }

        //Constructor and Helper Method for Category selection
        public AdvConfigFilter() { }

        //Converts a enum string into an enum for use in checking the category type
        public static ConfigFilter Parse(string text)
        {
            // Enum.Parse is case-sensitive here and throws on null, empty or unknown text; a
            // numeric string is accepted even when it names no member.
            return (ConfigFilter)Enum.Parse(typeof(ConfigFilter), text);
        }
    }
}
