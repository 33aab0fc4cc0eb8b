/*
 * Carries a bootloader configuration as a flat set of independent values: addresses and sizes as
 * Int32, protocol options as bool, single command and status codes as byte, and two model strings.
 * Each property reads and writes its own backing field directly, with no validation, conversion or
 * side effects, so callers own any consistency between related values. A new instance starts with
 * every number at 0, every flag false and every string null until callers assign them.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using UniversalPMBusGUI;

namespace UniversalPMBusGUI.Bootloader
{
    public class BootloaderConfigSetup
    {
        #region member variable
        /// <summary>
        /// Kept apart from m_ispKey; setting one does not update the other.
        /// </summary>
        string ispKeyString;
        Int32 m_startAddress;
        Int32 m_endAddress;
        Int32 m_tailByte;
        /// <summary>
        /// Stored independently of StartAddress and EndAddress; nothing here derives or checks it,
        /// so setting start 0x100 and end 0x1FF leaves Length at whatever was last assigned.
        /// </summary>
        Int32 m_length;
        bool m_isPECEnabled;
        bool m_isBlockReadEnabled;
        bool m_isWriteAbleModeCode;
        bool m_isCharModel;
        
        /// <summary>
        /// Byte form of the model code; m_modelCodeString is a separate value that is not kept in
        /// step with it.
        /// </summary>
        byte m_modelCode;
        byte m_ispKey;
        byte m_ispCmd;
        byte m_ispStatus;
        /// <summary>
        /// Int32 unlike the byte status code beside it, so it can hold values above 255.
        /// </summary>
        Int32 m_ispStatusSize;
        
        /// <summary>
        /// Holds one byte; the AllowFlashAddRead flag next to it is a separate setting with no link
        /// enforced here.
        /// </summary>
        byte m_flashAddress;
        bool m_allowFlashAddRead;
        byte m_flashData;
        byte m_fwVersion;
        byte m_enterISPCmdCode;
        
        /// <summary>
        /// Exposed through the EnterPMOSMode property, not a property with a matching name.
        /// </summary>
        byte m_enterPMBusMode;
        byte m_resetSeqCmdCode;
        byte m_resetStatus;
        byte m_bootISPModeAddress;
        
        /// <summary>
        /// Both strings start as null, so readers must handle null before an assignment.
        /// </summary>
        string m_deviceModel;
        string m_modelCodeString;
        #endregion
        
        /// <summary>
        /// Does nothing; all state comes from property setters afterwards.
        /// </summary>
        public BootloaderConfigSetup()
        {
        }
        
        public string ISPKeyString
        {
            get { return ispKeyString; }
            set { ispKeyString = value; }
        }
        
        public Int32 StartAddress
        {
            get { return m_startAddress; }
            set { m_startAddress = value; }
        }
        
        public Int32 EndAddress
        {
            get { return m_endAddress; }
            set { m_endAddress = value; }
        }
        
        public Int32 TailByte
        {
            get { return m_tailByte; }
            set { m_tailByte = value; }
        }
        
        public Int32 Length
        {
            get { return m_length; }
            set { m_length = value; }
        }
        
        /// <summary>
        /// Flags default to false, so each option is off until set.
        /// </summary>
        public bool IsPECEnabled
        {
            get { return m_isPECEnabled; }
            set { m_isPECEnabled = value; }
        }
        
        public bool IsBlockReadEnabled
        {
            get { return m_isBlockReadEnabled; }
            set { m_isBlockReadEnabled = value; }
        }
        
        public bool IsWriteAbleModeCode
        {
            get { return m_isWriteAbleModeCode; }
            set { m_isWriteAbleModeCode = value; }
        }
        
        public bool IsCharModel
        {
            get { return m_isCharModel; }
            set { m_isCharModel = value; }
        }
        
        public byte ModelCode
        {
            get { return m_modelCode; }
            set { m_modelCode = value; }
        }
        
        public byte ISPKey
        {
            get { return m_ispKey; }
            set { m_ispKey = value; }
        }
        
        public byte ISPCmd
        {
            get { return m_ispCmd; }
            set { m_ispCmd = value; }
        }
        
        public byte ISPStatus
        {
            get { return m_ispStatus; }
            set { m_ispStatus = value; }
        }
        
        public Int32 ISPStatusSize
        {
            get { return m_ispStatusSize; }
            set { m_ispStatusSize = value; }
        }
        
        public byte FlashAddress
        {
            get { return m_flashAddress; }
            set { m_flashAddress = value; }
        }
        
        public bool AllowFlashAddRead
        {
            get { return m_allowFlashAddRead; }
            set { m_allowFlashAddRead = value; }
        }
        
        public byte FlashData
        {
            get { return m_flashData; }
            set { m_flashData = value; }
        }
        
        public byte FWVersion
        {
            get { return m_fwVersion; }
            set { m_fwVersion = value; }
        }
        
        public byte EnterISPCmdCode
        {
            get { return m_enterISPCmdCode; }
            set { m_enterISPCmdCode = value; }
        }
        
        public byte EnterPMOSMode
        {
            get { return m_enterPMBusMode; }
            set { m_enterPMBusMode = value; }
        }
        
        public byte ResetSeqCmdCode
        {
            get { return m_resetSeqCmdCode; }
            set { m_resetSeqCmdCode = value; }
        }
        
        public byte ResetStatus
        {
            get { return m_resetStatus; }
            set { m_resetStatus = value; }
        }
        
        public byte BootISPModeAddress
        {
            get { return m_bootISPModeAddress; }
            set { m_bootISPModeAddress = value; }
        }
        
        public string DeviceModel
        {
            get { return m_deviceModel; }
            set { m_deviceModel = value; }
        }
        
        public string ModelCodeString
        {
            get { return m_modelCodeString; }
            set { m_modelCodeString = value; }
        }
    }
}
