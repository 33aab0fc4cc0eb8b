using System;
using System.Xml;

namespace UniversalPMBusGUI.XDb
{
    /// <summary>
    /// Defines the methods to implement to make an object XDb serializable.
    /// </summary>
    public interface IXDbSerializable
    {
        /// <summary>
        /// The globally unique identifier of the class. This can be used to find
        /// the object in the XDb database and also to validate that the restored
        /// xml data refers to the correct class instance.
        /// </summary>
        Guid Guid { get; set; }

        /// <summary>
        /// An xml element that contains the serialized data for this class.
        /// </summary>
        XmlNode XmlNode { get; set; }

        /// <summary>
        /// Saves the object to the XDb database by giving the database a request. The
        /// object is "promised" to be saved but the caller should not assume the data
        /// is actually saved when this method returns.
        /// </summary>
        /// <param name="persistData">If <c>true</c> the data will be forced saved to persistent memory before the function completes. If <c>false</c> it will block until all data is saved in the data store, but not necessary be persisted.</param>
        void Save(bool persistData);
    }
}
