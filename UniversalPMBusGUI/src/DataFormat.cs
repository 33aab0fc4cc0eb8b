/*
 * Describes how a PMBus value is encoded: a mode, plus read and write coefficients in Direct. The
 * XmlInclude attributes let XmlSerializer handle these subclasses wherever a DataFormat is
 * declared.
 */
using System;
using System.Xml.Serialization;

namespace UniversalPMBusGUI {
	[XmlInclude(typeof(LinearVout))]
	[XmlInclude(typeof(Direct))]
	[XmlInclude(typeof(Linear))]
	public class DataFormat {
		public enum mode {
			NA,DIRECT,LINEAR, LINEAR_VOUT
		};
		/// <summary>
		/// These aliases let callers write DataFormat.DIRECT instead of DataFormat.mode.DIRECT.
		/// </summary>
		public const mode NA = mode.NA;
		public const mode DIRECT = mode.DIRECT;
		public const mode LINEAR = mode.LINEAR;
		public const mode LINEAR_VOUT = mode.LINEAR_VOUT;

		private mode myMode = mode.NA;
		public DataFormat() : this(mode.NA){}
		public DataFormat(mode mode) {
			Mode = mode;
		}

		public mode Mode { get { return myMode; } set { myMode = value; } }

		/// <summary>
		/// The enum name must match exactly, including case, and an unknown name throws
		/// ArgumentException.
		/// </summary>
		public static DataFormat.mode Parse(string text) {
			return (DataFormat.mode)Enum.Parse(typeof(DataFormat.mode), text);
		}
	}

	public class Direct : DataFormat {
		private Coefficients myReadCoefficients;
		private Coefficients myWriteCoefficients;

		/// <summary>
		/// XmlSerializer needs this parameterless constructor; it sets the same (1, 0, 2)
		/// coefficients for reading and writing.
		/// </summary>
		public Direct() :this(mode.DIRECT, new Coefficients(1,0,2), new Coefficients(1, 0, 2)){}
		public Direct(mode m, Coefficients r, Coefficients w) {
			Mode = m;
			ReadCoefficients = r;
			WriteCoefficients = w;
		}
		public Coefficients ReadCoefficients {
			get { return myReadCoefficients; }
			set { myReadCoefficients = value; }
		}
		public Coefficients WriteCoefficients {
			get { return myWriteCoefficients; }
			set { myWriteCoefficients = value; }
		}
	}
}
