using System;

namespace UniversalPMBusGUI
{
    /// <summary>
    /// A group that is able to be assigned to a specific Advanced Tuning command.
    /// </summary>
    public class AdvGroup
    {
        /// <summary>
        /// Common Basic group setting.
        /// </summary>
        public const AdvGroup.group BASIC = AdvGroup.group.BASIC;
        /// <summary>
        /// Common Advanced group setting.
        /// </summary>
        public const AdvGroup.group ADVANCE = AdvGroup.group.ADVANCE;
        /// <summary>
        /// Common Select group setting.
        /// </summary>
        public const AdvGroup.group SELECT = AdvGroup.group.SELECT;

        /// <summary>
        /// Reserved memory space for the backing store.
        /// </summary>
        private group selectedGroup;
        /// <summary>
        /// Common non-instantiated object (assumes BASIC).
        /// </summary>
        public AdvGroup()
            : this(BASIC)
        {
        }
        /// <summary>
        /// Common instantiated object.
        /// </summary>
        /// <param name="group">The starting group assigned to this object.</param>
        public AdvGroup(group group)
        {
            // Any value can be assigned here, including one outside the three defined groups.
            this.Group = group;
        }

        /// <summary>
        /// Enumeration of the values for groups.
        /// </summary>
        public enum group
        {
            /// <summary>
            /// These numeric values are the ones Parse(int) compares against. Renumbering them
            /// changes how stored integers are read back.
            /// </summary>
            BASIC = 0, ADVANCE = 1, SELECT = 2
        }

        /// <summary>
        /// Common method to parse an integer value into the intended group setting.
        /// </summary>
        /// <param name="value">Integer value (0,1 or 2 are valid values which correspond to the defined groups).</param>
        /// <returns>The group setting corresponding to the value.</returns>
        public static group Parse(int value)
        {
            // Only 0 and 1 are checked explicitly. Every other integer, including negatives and
            // values above 2, falls through to SELECT.
            if (value == (int)group.BASIC) return group.BASIC;
            else if (value == (int)group.ADVANCE) return group.ADVANCE;
            return group.SELECT;
        }
        /// <summary>
        /// Common method to retrieve the string name of a group setting.  This utilizes the underlying XML variable names
        /// of the different groups, i.e. BASIC, ADVANCE and SELECT.
        /// </summary>
        /// <param name="value">Integer value to lookup (0,1 and 2 are valid values since they correspond to the defined groups).</param>
        /// <returns>The associated string value.</returns>
        public static string GetName(int value)
        {
            // Enum.GetName returns null for an integer that matches no group, for example 5.
            return Enum.GetName(typeof(group), value);
        }
        /// <summary>
        /// Common method to retrieve the string name of a group setting.  This utilizes the underlying XML variable names
        /// of the different groups, i.e. BASIC, ADVANCE and SELECT.
        /// </summary>
        /// <param name="value">Integer value to lookup (0, 1 and 2 are valid values since they correspond to the defined groups).</param>
        /// <returns>The associated string value.</returns>
        public static string GetName(group value)
        {
            // For a value cast from an out-of-range integer, this also returns null.
            return Enum.GetName(typeof(group), value);
        }
        /// <summary>
        /// Gets or sets the selected group for this Advanced Tuning command.
        /// </summary>
        public group Group
        {
            get { return this.selectedGroup; }
            set { this.selectedGroup = value; }
        }
        /// <summary>
        /// Common methed to perform a reverse lookup (from the string value).
        /// </summary>
        /// <param name="text">The string value to lookup.  This value should correspond to the underlying XML "names" of the groups.</param>
        /// <returns>The results of the lookup.</returns>
        public static group Parse(string text)
        {
            // The name must match BASIC, ADVANCE or SELECT with exact case. Enum.Parse throws
            // ArgumentException for any other text. A numeric string such as "1" is also accepted
            // and converted to its value.
            return (group)Enum.Parse(typeof(group), text);
        }
    }
}
