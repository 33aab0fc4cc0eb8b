/*
 * Holds one integer adapter setting on a type derived from XDbBase, plus a nested byte-backed enum
 * that this class itself never reads.
 */
using System;
using UniversalPMBusGUI.XDb;

namespace UniversalPMBusGUI.Adapter
{
	public class USBAdapter : XDbBase
	{
        #region USB Adapter Type Enum
        public enum Type : byte
        {
            Standard, // default
            Hi_Speed,
            Reserved,
        };
        #endregion

        #region private variable
        /// <summary>
        /// Starts at 0 until the Adapter setter runs.
        /// </summary>
        private int m_adapter = 0;
        #endregion

        public USBAdapter()
		{
		}
        
		public int Adapter
        {
            get { return m_adapter; }
            set { m_adapter = value; }
        }
	}
}
