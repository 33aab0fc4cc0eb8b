using System;

namespace UniversalPMBusGUI
{
    //Enum for the category of the device so we can set up some generic walls to hide attributes not yet available
    public class AdvCategory
    {
        public enum category : byte
        {
            /// <summary>
            /// The switch in Parse(int) hardcodes these positions; reordering or inserting a member
            /// here needs a matching change there.
            /// </summary>
            INPUT,
            EMI,
            PFC,
            DCDC,
            OUTPUT,
            PRI_CONTROL,
            SEC_CONTROL,
            FANTEMP_CONTROL,
            SELECT
        }


        //Constructors
        public AdvCategory(category category)
        {
            Category = category;
        }

        //Constants for easier comparison, use const so they cannot be modified ever
        public const category INPUT = category.INPUT;
        public const category EMI = category.EMI;
        public const category PFC = category.PFC;
        public const category DCDC = category.DCDC;
        public const category OUTPUT = category.OUTPUT;
        public const category PRI_CONTROL = category.PRI_CONTROL;
        public const category SEC_CONTROL = category.SEC_CONTROL;
        public const category FANTEMP_CONTROL = category.FANTEMP_CONTROL;
        public const category SELECT = category.SELECT;

        //Initialize category
        private category Category_;
        //Object for comparison
        public category Category { get => Category_; set => Category_ = value; }


        //Get name from the current category if needed in the class
        public static string GetName(int value)
        {
            // Returns null for a number with no member, unlike Parse(int) which maps it to SELECT.
            return Enum.GetName(typeof(category), value);
        }

        //Routine to parse a number into the enum type, can be used for adding categories
        public static category Parse(int value)
        {
            // Any value outside 0 to 7, including negatives, falls back to SELECT instead of
            // throwing, so SELECT doubles as the "no category" result.
            switch (value)
            {
                case 0:
                    return category.INPUT;
                case 1:
                    return category.EMI;
                case 2:
                    return category.PFC;
                case 3:
                    return category.DCDC;
                case 4:
                    return category.OUTPUT;
                case 5:
                    return category.PRI_CONTROL;
                case 6:
                    return category.SEC_CONTROL;
                case 7:
                    return category.FANTEMP_CONTROL;
                default:
                    return category.SELECT;
            }
        }

        //Allows us to convert an enum string into an enum so it can be used in wall framework
        public static category Parse(string text)
        {
            // Throws on null, empty or unrecognised names, while a numeric string converts even if
            // out of range.
            return (category)Enum.Parse(typeof(category), text);
        }

        //returns a string from an enum
        public static string GetName(category select)
        {
            return Enum.GetName(typeof(category), select);
        }
    }
}
