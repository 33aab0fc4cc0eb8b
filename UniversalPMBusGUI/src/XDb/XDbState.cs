using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Serialization;

namespace UniversalPMBusGUI.XDb
{
    /// <summary>
    /// This is the XDb State.  Instanciate, use it, dispose it when you are done
    /// 
    /// XDb is an xml database engine that uses XPath 1.0 Expresions and Python Style sequence selectors
    /// 
    /// i.e. "/Project[Name='" + projectName + "']/BiosFiles[name='" + biosFileNodeName + "']/SISections[2:]/Instances[Type='P']/Name[Name='case']"
    /// </summary>
    public static class XDbState
    {
        private static XmlDocument xmlDocument;         // Main XML Document
        private static XmlNode rootNode;                // Root Node in XML Document (this is where Nodes are appended to)
        private static string filePath;                 // Path to the xml db file
        private static string rootNodeName;             // Root node name

        /// <summary>
        /// Opens an XDb file
        /// </summary>
        /// <param name="filePath">Path to an XDB file</param>
        /// <param name="rootNodeName">Name of the XDB file's root node</param>
        public static void OpenXDb(string filePath, string rootNodeName)
        {
            XDbState.filePath = filePath;
            XDbState.rootNodeName = rootNodeName;
            xmlDocument = new XmlDocument();            // Create new document first... no matter what

            if (File.Exists(filePath))
                xmlDocument.Load(filePath);             // If file exists, load it into the xmlDocument
            else
            {
                // If file does _NOT_ exist... let's go ahead and create it 
                XmlTextWriter xmlTextWriter = new XmlTextWriter(filePath, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.None;
                xmlTextWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                xmlTextWriter.WriteStartElement(rootNodeName);      // Writes out the Root Node 
                xmlTextWriter.Close();
                xmlDocument.Load(filePath);                         // Loads it into the XmlDocument
            }

            // Set the rootNode and, if it doesn't exist in the xmlDocument, then we'll append it
            rootNode = xmlDocument.ChildNodes.Count > 0 ? xmlDocument.SelectSingleNode(rootNodeName) : xmlDocument.CreateElement(rootNodeName);
            // Only the element returned by SelectSingleNode is already in the document, so this
            // check keeps a loaded root from being appended a second time.
            if (xmlDocument.SelectSingleNode(rootNodeName) == null) // rootNode doesn't exist ... no need to catch excpeiton node could possibly be NULL
                xmlDocument.AppendChild(rootNode);
        }
        
        /// <summary>
        /// Saves an XDbSerializable Object
        /// </summary>
        /// <param name="iXDbSerializable"></param>
        /// <param name="persistData"></param>
        public static void SaveObject(IXDbSerializable iXDbSerializable, bool persistData)
        {
            Type currentType = iXDbSerializable.GetType();                                                      // Get the type of the current object
            string typeString = currentType.ToString();                                                         // A String representation of the current Type
            PropertyInfo[] propertyInfoArray = currentType.GetProperties();                                     // Get all the properties for the type


            // Remove current object
            // Go out and remove the current object in the current db
            XmlNode xmlParentNode = RemoveCurrentObject(iXDbSerializable.GetType().ToString(), iXDbSerializable);

            
            // Iterate over each property info in the propertyInfoArray
            // If the propertyinfo object is of type IXDbSerializable, then call it's IXDbSerializable.Save() method 
            // otherwise, if it is a list of IXDbSerializable objects, call Save() on each of them
            foreach (PropertyInfo propertyInfo in propertyInfoArray)
            {
                object value = propertyInfo.GetValue(iXDbSerializable, null);   // Get the value for the current property
                // Child objects are saved before the parent is serialized, so each child updates
                // its own container node and its own XmlNode reference.
                if (value is IXDbSerializable)                                  // If value is direct node, then call .Save on it
                    (value as IXDbSerializable).Save(persistData);
                else if (value is System.Collections.ICollection)               // Else if it's a collection, then iterate the child nodes and call save on them
                { 
                    System.Collections.IList iList = value as System.Collections.IList;

                    // Only the first element is checked, so a list counts as stored children only
                    // when its first item implements IXDbSerializable. Empty lists and lists whose
                    // items are not IList-based are skipped.
                    if (iList != null && 
                        iList.Count > 0 && 
                        iList[0] is IXDbSerializable) 
                    {
                        foreach (object childValue in iList)                        // Iterate the IList and call .Save() on 'em
                            (childValue as IXDbSerializable).Save(persistData);
                    }

                }
            }



            // If the xmlParentNode returned NULL, then no node currently exists in db, create one!
            if (xmlParentNode == null) {
                // The container element is named by the type's full name and is created only on
                // the first save of that type.
                xmlParentNode = xmlDocument.CreateElement(typeString);  
                rootNode.AppendChild(xmlParentNode);
            }

            // Serialize the current object into an xmlnode object and then load it into a string
            XmlSerializer xmlSerializer = new XmlSerializer(currentType);
            StringWriter stringWriter = new StringWriter();
            XmlDocument tmpXmlDocument = new XmlDocument();
            xmlSerializer.Serialize(stringWriter, iXDbSerializable);
            tmpXmlDocument.InnerXml = stringWriter.ToString();

            // If the serialized document has content, import it into the db
            if (tmpXmlDocument.ChildNodes.Count > 0) {
                // ChildNodes[0] of the parsed serializer output is the XML declaration it writes,
                // so index 1 is the object's element. Without a declaration this index would pick
                // the wrong node or fail.
                iXDbSerializable.XmlNode = xmlDocument.ImportNode(tmpXmlDocument.ChildNodes[1], true);    // Set the XMLNode property on the IXDbSerializable obj
                xmlParentNode.AppendChild(iXDbSerializable.XmlNode);
            }

            // Saves the XML file out...
            if (persistData)
                xmlDocument.Save(filePath);                                     // Write out file

        }

        /// <summary>
        /// Deletes an IXDbSerializable object
        /// </summary>
        /// <param name="iXDbSerializable"></param>
        /// <param name="deep"></param>
        public static void Delete(IXDbSerializable iXDbSerializable, bool deep)
        {
            // A deep delete removes child objects before the parent, by the same property rules
            // that SaveObject uses.
            if (deep) {
                PropertyInfo[] propertyInfoArray = iXDbSerializable.GetType().GetProperties();                      // Get all the properties for the type
                foreach (PropertyInfo propertyInfo in propertyInfoArray)
                {
                    object value = propertyInfo.GetValue(iXDbSerializable, null);   // Get the value for the current property
                    if (value is IXDbSerializable)                                  // If value is direct node, then delete it
                        Delete(value as IXDbSerializable, deep);
                    else if (value is System.Collections.ICollection)               // Else if it's a collection, then iterate the child nodes and delete them
                    { 
                        System.Collections.IList iList = value as System.Collections.IList;

                        if (iList != null && 
                            iList.Count > 0 && 
                            iList[0] is IXDbSerializable) 
                        {
                            foreach (object childValue in iList)                        // Iterate the IList and delete 'em
                                Delete(childValue as IXDbSerializable, deep);
                        }

                    }
                }


            }

            // Go out and remove the current object in the current db
            RemoveCurrentObject(iXDbSerializable.GetType().ToString(), iXDbSerializable);
            iXDbSerializable.XmlNode = null;

            // Saves the XML file out...
            xmlDocument.Save(filePath);                                         // Write out file


        }


        /// <summary>
        /// Searches for IXDbSerializable objects
        /// </summary>
        /// <typeparam name="DynamicType"></typeparam>
        /// <param name="searchFunction"></param>
        /// <returns></returns>
        public static List<DynamicType> Search<DynamicType>(Predicate<DynamicType> searchFunction) where DynamicType : IXDbSerializable
        {
            Type typedObj = typeof(DynamicType); // Fetch the type of the object passed to us

            // Stored objects sit two levels below the root: one container element named by the
            // full type name, holding elements named by the short type name, e.g.
            // /Root/NS.Project/Project.
            XmlNodeList xmlNodes = xmlDocument.SelectNodes(string.Format("/" + rootNodeName + "/{0}/{1}", typedObj.FullName, typedObj.Name));     // This let's us get all stored objects of this type
            // Every stored object of the type is deserialized before the predicate runs, so the
            // cost grows with the number of stored objects, not with the number of matches.
            List<DynamicType> objList = ExtractObjectsFromNodes<DynamicType>(xmlNodes); // This way we can do LINQ Statements
            return objList.FindAll(searchFunction);
        }

        /// <summary>
        /// Extracts Objects found within XmlNodeList object
        /// </summary>
        /// <typeparam name="DynamicType"></typeparam>
        /// <param name="xmlNodeList"></param>
        /// <returns></returns>
        private static List<DynamicType> ExtractObjectsFromNodes<DynamicType>(XmlNodeList xmlNodeList)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(DynamicType));   // Create a xmlSerliazer
            List<DynamicType> resultList = new List<DynamicType>();                 // Create a results list
            foreach (XmlNode xmlNode in xmlNodeList)                                // Iterate XmlNodeList
            {
                StringReader sr = new StringReader(xmlNode.OuterXml);               // Create a reader over the node's xml
                DynamicType dynamicType = (DynamicType)xmlSerializer.Deserialize(sr); // Deserialize the string into an DynamicType Object
                ((IXDbSerializable)(object)dynamicType).XmlNode = xmlNode;          // Set the XMLNode property of the IXDbSerializable object
                resultList.Add(dynamicType);                                        // Add the object to our result list
            }

            return resultList;
        }

        /// <summary>
        /// Searches for IXDbSerializable objects, this uses XPath 1.0 style search terms
        /// </summary>
        /// <typeparam name="DynamicType"></typeparam>
        /// <param name="queryString"></param>
        /// <returns></returns>
        public static List<DynamicType> Search<DynamicType>(string queryString) where DynamicType : IXDbSerializable
        {
            Type typedObj = typeof(DynamicType);
            List<DynamicType> returnValue = new List<DynamicType>();

            // Just a short-cut
            queryString = queryString.Replace("'", "\"");

            // Generate query
            string fullQueryString = rootNodeName + "/" + typedObj.FullName + "/" + typedObj.Name + "[" + queryString + "]";

            try
            {
                // Now query, load into NodeList, extract into objects, return object list
                XmlNodeList nodeList = xmlDocument.SelectNodes(fullQueryString);
                if (nodeList != null)
                    returnValue = ExtractObjectsFromNodes<DynamicType>(nodeList);
            }
            catch (Exception ex)
            {
                // A malformed expression is reported to the user and an empty list is returned
                // instead of throwing to the caller.
                Program.ShowException(ex);
            }

            return returnValue;

        }

        /// <summary>
        /// Removes the current object from the database and returns its parent type node
        /// </summary>
        /// <param name="typeString"></param>
        /// <param name="iXDbSerializable"></param>
        /// <returns></returns>
        public static XmlNode RemoveCurrentObject(string typeString, IXDbSerializable iXDbSerializable)
        {
            // Try to find the currentNode with ThisType ("Project", i.e.) repository
            XmlNode xmlParentNode = rootNode.SelectSingleNode(typeString);
            // An object with no XmlNode has never been saved or loaded, so nothing is removed. The
            // container is still returned so the caller can append to it.
            if (iXDbSerializable.XmlNode != null && xmlParentNode != null) // This will be null if it's the first time it's saved
            {
                try
                {
                    // Remove it
                    xmlParentNode.RemoveChild(iXDbSerializable.XmlNode);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return xmlParentNode;
        }

        /// <summary>
        /// Closes the XDb and releases the in-memory document
        /// </summary>
        public static void CloseXDb()
        {
            xmlDocument = null;
        }

        /// <summary>
        /// Tells whether or not there are objects to deal with
        /// </summary>
        public static bool IsEmpty
        {
            get
            {
                // No object under any type container. This reads DocumentElement, so it fails once
                // CloseXDb has cleared the document or when no database is open.
                return xmlDocument.DocumentElement.SelectSingleNode("*/*") == null;
            }                
        }

    }
}
