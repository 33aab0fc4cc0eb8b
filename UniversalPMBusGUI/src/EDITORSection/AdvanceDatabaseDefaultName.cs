namespace UniversalPMBusGUI.EDITORSection
{
    using UniversalPMBusGUI.XDb;

    /// <summary>
    /// Project record stored in the XML database, and every field is a free string with no format
    /// checked here.
    /// </summary>
    public class AdvanceDatabaseDefaultName : XDbBase
    {
        private string defaultNameValue;
        private string dateTimeUpdated;
        private string priScfVersion;
        private string secScfVersion;
        private string history;

        public AdvanceDatabaseDefaultName()
        { }

        /// <summary>
        /// This lowercase name is the serialized element name, so renaming it may stop old records
        /// from loading or matching queries.
        /// </summary>
        public string defaultName
        {
            get{return defaultNameValue;}
            set{defaultNameValue = value;}
        }
        /// <summary>
        /// Held as text rather than DateTime, so sorting or comparing it is by string, not by time.
        /// </summary>
        public string DateTimeUpdated
        {
            get{return dateTimeUpdated;}
            set{dateTimeUpdated = value;}
        }
        /*this is for the Versions of PRICFG_TOOL
        this will serve as reference for all the users*/
        public string PRISCFVersion
        {
            get { return priScfVersion; }
            set { priScfVersion = value; }
        }
        /*this is for the Versions of SECCFG_TOOL
        this will serve as reference for all the users*/
        public string SECSCFVersion
        {
            get {return secScfVersion;}
            set {secScfVersion = value;}
        }

        public string History
        {
            get { return history; }
            set { history = value; }
        }
    }
}
