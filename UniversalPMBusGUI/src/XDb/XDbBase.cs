namespace UniversalPMBusGUI.XDb
{
    using System;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Xml;
    using System.Collections.Generic;

    /// <summary>
    /// Main Inheritance for database writing.
    /// </summary>
    public class XDbBase : IXDbSerializable
    {
        private System.Xml.XmlNode xmlNode;

        public XDbBase()
        {
        }

        /// <summary>
        /// Opens the database
        /// </summary>
        /// <param name="fileName">Database filename</param>
        public static void OpenDb(string fileName)
        {
            // String Buildup
            string[] pathParts = fileName.Split(new char[] { '\\' });
            // Only backslash separates path parts here, so "C:\\db\\proj.xml" gives "proj.xml" as
            // the second argument, while a name with no backslash is passed whole as both
            // arguments.
            XDbState.OpenXDb(fileName, pathParts[pathParts.Length - 1]);
        }

        /// <summary>
        /// Calls shutdown
        /// </summary>
        public static void CloseDb()
        {
            XDbState.CloseXDb();
        }

        /// <summary>
        /// Deletes an object
        /// </summary>
        public void Delete()
        {
            // Defaults to a shallow delete, and Delete(true) is needed for the deep wipe.
            Delete(false);
        }

        /// <summary>
        /// Deletes an object, allowing for a deep wipe
        /// </summary>
        public void Delete(bool deep)
        {
            XDbState.Delete(this, deep);
        }

        /// <summary>
        /// Saves an object
        /// </summary>
        public void Save()
        {
            // Plain Save always persists, so use Save(false) when the record must not be written
            // to the database.
            Save(true);
        }

        /// <summary>
        /// Saving the already existing object, also updates it into db
        /// </summary>
        /// <param name="persistData">Saving the object in a database</param>
        public void Save(bool persistData)
        {
            XDbState.SaveObject(this, persistData);
        }

        /// <summary>
        /// Search method where the user can use an overriden search function where they can deploy complex queries.
        /// </summary>
        /// <typeparam name="DynamicType">Type of derieved object</typeparam>
        /// <param name="searchFunction">Search method</param>
        /// <returns>Generic List of deserialized objects</returns>
        public static List<DynamicType> Search<DynamicType>(Predicate<DynamicType> searchFunction) where DynamicType : IXDbSerializable
        {
            return XDbState.Search<DynamicType>(searchFunction);
        }


        /// <summary>
        /// Search Method using SQL syntax Query Language (use this as metadata)
        /// </summary>
        /// <typeparam name="DynamicType">Type of derieved object</typeparam>
        /// <param name="query">SQL Query string aimed towards the object to be deserialized - Supports "AND" ONLY</param>
        /// <returns>Generic List of deserialized objects</returns>
        public static List<DynamicType> Search<DynamicType>(string query) where DynamicType : IXDbSerializable
        {
            return XDbState.Search<DynamicType>(query);

        }


        /// <summary>
        /// Avoid using this.
        /// </summary>
        /// <typeparam name="DynamicType">Can only be used by objects that are derieved from XDbBase.</typeparam>
        /// <param name="searchFunction">Override search function</param>
        public static DynamicType GetSingle<DynamicType>(Predicate<DynamicType> searchFunction) where DynamicType : IXDbSerializable
        {
            // Runs the full search and keeps only the first hit, so cost does not shrink when one
            // match is enough.
            List<DynamicType> results = XDbState.Search<DynamicType>(searchFunction);
            if (results.Count != 0)
            {
                return results[0];
            }
            // Returns null for reference types when nothing matches, so callers must check before
            // use.
            return default(DynamicType);
        }



        /// <summary>
        /// This method gets the FIRST (NOTE IMPORTANT) instance of the derieved XDbObject from the database. Avoid using Guid for searches as it will slow down
        /// your queries in a database.
        /// </summary>
        /// <typeparam name="DynamicType">The type of the derieved object.</typeparam>
        /// <param name="query">Example Query String "Value1='1' AND Value2='2' AND Value3='3'" is supported. Avoid doing random queries.</param>
        /// <returns>The first matching object, or the default value if none matches.</returns>
        public static DynamicType GetSingle<DynamicType>(string query) where DynamicType : IXDbSerializable
        {
            // Which match counts as first depends on the order XDbState returns, so several
            // matches make the result depend on stored order.
            List<DynamicType> results = XDbState.Search<DynamicType>(query);
            if (results.Count != 0)
            {
                return results[0];
            }
            return default(DynamicType);

        }

        /// <summary>
        /// Each new instance gets a fresh Guid, and a deserialized object overwrites it through the
        /// setter.
        /// </summary>
        private System.Guid guid = System.Guid.NewGuid();
        /// <summary>
        /// Getter and setter of a global identifier for this object
        /// </summary>
        public System.Guid Guid
        {
            get { return guid; }
            set { guid = value; }
        }
        
        /// <summary>
        /// The xml representation of this object
        /// </summary>
        [XmlIgnore]
        public XmlNode XmlNode
        {
            get => xmlNode;
            set => xmlNode = value;
        }


        /// <summary>
        /// Checks if the database is empty. Useful for firstruns or checks
        /// </summary>
        public static bool DbIsEmpty
        {
            get { return XDbState.IsEmpty; }
        }
    }
}
