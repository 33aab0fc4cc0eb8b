/*
 * Converts between integers, names and enum values for two small enums: four admin access
 * categories that an AccessSecurity instance holds, and PMBus transaction kinds; all conversions
 * are static.
 */
using System;

namespace UniversalPMBusGUI.AccessRights {
	public class AccessSecurity {
		public enum accessCategory : byte
		{
			CONFADMIN = 0,
			SCFADMIN,
			BOOTADMIN,
			GUIADMIN
		};
		public const accessCategory CONFADMIN = accessCategory.CONFADMIN;
		public const accessCategory SCFADMIN = accessCategory.SCFADMIN;
		public const accessCategory BOOTADMIN = accessCategory.BOOTADMIN;
		public const accessCategory GUIADMIN = accessCategory.GUIADMIN;

		accessCategory category;

	
		public AccessSecurity(accessCategory category){
			Category = category;
		}
		
		/// <summary>
		/// Values 0 to 3 map in declaration order; any other input, such as 7 or -1, falls back to
		/// CONFADMIN instead of throwing.
		/// </summary>
		public static accessCategory Parse(int value){
			switch (value)
			{
			case 0: return accessCategory.CONFADMIN;
			case 1: return accessCategory.SCFADMIN;
			case 2: return accessCategory.BOOTADMIN;
			case 3: return accessCategory.GUIADMIN;
			}
			return accessCategory.CONFADMIN;
		}

		public accessCategory Category {
			get { return this.category; }
			set { this.category = value; }
		}

		/// <summary>
		/// Enum.GetName returns null when the value matches no member, for example 4.
		/// </summary>
		public static String GetName(int value) {
			return System.Enum.GetName(typeof(accessCategory), value);
		}
		
		/// <summary>
		/// Enum.Parse here is case-sensitive and throws ArgumentException on unknown names; numeric
		/// text such as "9" is accepted even without a matching member.
		/// </summary>
		public static accessCategory Parse(String text){
			 return (accessCategory)System.Enum.Parse(typeof(accessCategory), text);
		}

		public static String GetName(accessCategory select) {
			return System.Enum.GetName(typeof(accessCategory), select);
		}
	}
}
namespace UniversalPMBusGUI {
	public class Transaction {
		public enum type : byte {
			NA = 0,
			SEND_BYTE,
			RW_BYTE,
			READ_BYTE,
			WRITE_BYTE,
			RW_WORD,
			READ_WORD,
			WRITE_WORD,
			RW_BLOCK,
			READ_BLOCK,
			WRITE_BLOCK,
			BWBR_PROCESS_CALL,
			MFR_DEFINED
		}
		
		public Transaction() {
		}
		
		/// <summary>
		/// Same case-sensitive Enum.Parse behaviour: unknown names throw rather than returning NA.
		/// </summary>
		public static type Parse(String text){
			return (type)System.Enum.Parse(typeof(type), text);
		}
	}
}
