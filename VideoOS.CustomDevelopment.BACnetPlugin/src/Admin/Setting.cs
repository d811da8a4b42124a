/*
 * Holds one generic key and value pair, serialized to XML under the type name Setting.
 */
using System;
using System.Configuration;
using System.Xml.Serialization;


namespace VideoOS.CustomDevelopment.BACnetPlugin.Admin
{
    [Serializable]
    [XmlType(TypeName = "Setting")]
    public struct Setting<K, V>
    {
        #region Public properties

        /// <summary>
        /// Public getters and setters let XmlSerializer read and write both values; a default
        /// instance holds default K and V.
        /// </summary>
        public K Key { get; set; }
        public V Value { get; set; }

        #endregion
    }
}
