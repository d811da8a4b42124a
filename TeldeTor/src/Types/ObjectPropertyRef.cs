using System.Text;

using TeldeTor.Asn;


namespace TeldeTor.Types
{
   /// <summary>
   ///    By value type encapsulating object and property identifiers.
   /// </summary>
   [AsnName("BACnetObjectPropertyReference")]
   public struct ObjectPropertyRef : System.IEquatable<ObjectPropertyRef>
   {
      /// <summary>
      /// Unlike DeviceObjectPropertyRef there is no device field, so this reference names no
      /// device.
      /// </summary>
      [AsnField(0, "objectIdentifier")]
      private ObjectId objectId;

      [AsnField(1, "propertyIdentifier")]
      private PropertyId propertyId;

      /// <summary>
      /// Not optional here; ArrayIndex.None stands for the whole array.
      /// </summary>
      [AsnField(2, "propertyArrayIndex")]
      private ArrayIndex arrayIndex;


      /// <summary>
      ///    Gets the BACnetObjectId of this property.
      /// </summary>
      public ObjectId ObjectId
      {
         get { return objectId; }
      }

      /// <summary>
      ///    Gets the BACnetPropertyId of this property.
      /// </summary>
      public PropertyId PropertyId
      {
         get { return propertyId; }
      }

      /// <summary>
      ///    Gets the BACnetPropertyReference of this property.
      /// </summary>
      public PropertyRef PropertyRef
      {
         // Built fresh on each read from the stored id and index, so changing the returned value
         // does not change this reference.
         get { return new PropertyRef(propertyId, arrayIndex); }
      }


      /// <summary>
      ///    Returns the property identifier name as defined by ASN.1.
      /// </summary>
      private string AsnPropIdName
      {
         get { return AsnNameAttribute.GetName(propertyId); }
      }

      /// <summary>
      ///    Gets the array index of this property.
      /// </summary>
      public ArrayIndex ArrayIndex
      {
         get { return arrayIndex; }
      }


      /// <summary>
      ///    Initializes a new instance of the <see cref="ObjectPropertyRef"/> struct.
      /// </summary>
      public ObjectPropertyRef(ObjectId objectId, PropertyId propertyId)
      {
         this.objectId = objectId;
         this.propertyId = propertyId;
         // Without an index, the whole array is meant.
         this.arrayIndex = ArrayIndex.None;
      }

      /// <summary>
      ///    Initializes a new instance of the <see cref="ObjectPropertyRef"/> struct.
      /// </summary>
      public ObjectPropertyRef(ObjectId objectId, PropertyId propertyId, ArrayIndex index)
      {
         this.objectId = objectId;
         this.propertyId = propertyId;
         this.arrayIndex = index;
      }

      /// <summary>
      ///    Initializes a new instance of the <see cref="ObjectPropertyRef"/> struct.
      /// </summary>
      public ObjectPropertyRef(ObjectId objectId, PropertyRef propertyRef)
      {
         // Takes both the id and the index from the PropertyRef, so the PropertyRef read back from
         // the result matches it in both.
         this.objectId = objectId;
         this.propertyId = propertyRef.PropertyId;
         this.arrayIndex = propertyRef.ArrayIndex;
      }


      /// <summary>
      ///    Returns a string that represents the current object.
      /// </summary>
      public override string ToString()
      {
         var buf = new StringBuilder(128);
         buf.AppendFormat("{{{0}, {1}", objectId, AsnPropIdName);
         // A full-array index is left out: "{obj, prop}" versus "{obj, prop, 2}".
         if (arrayIndex != ArrayIndex.None)
            buf.AppendFormat(", {0}", arrayIndex);
         buf.Append("}");

         return buf.ToString();
      }


      #region Equality Members

      /// <summary>
      ///    Determines whether the specified object is equal to the current object.
      /// </summary>
      public override bool Equals(object obj)
      {
         if (!(obj is ObjectPropertyRef))
            return false;

         return Equals((ObjectPropertyRef)obj);
      }

      /// <summary>
      ///    Determines whether two specified instances of <see cref="ObjectPropertyRef"/> are equal.
      /// </summary>
      public static bool operator == (ObjectPropertyRef a, ObjectPropertyRef b)
      {
         return a.Equals(b);
      }

      /// <summary>
      ///    Determines whether two specified instances of <see cref="ObjectPropertyRef"/> are not equal.
      /// </summary>
      public static bool operator != (ObjectPropertyRef a, ObjectPropertyRef b)
      {
         return a.Equals(b) == false;
      }

      /// <summary>
      ///    Returns the hash code for this instance.
      /// </summary>
      public override int GetHashCode()
      {
         // XOR of the three hashes, so equal references always hash alike.
         return this.ObjectId.GetHashCode() ^ this.PropertyId.GetHashCode() ^ this.ArrayIndex.GetHashCode();
      }

      /// <summary>
      ///    Determines whether the specified <see cref="ObjectPropertyRef"/> is equal to this instance.
      /// </summary>
      public bool Equals(ObjectPropertyRef other)
      {
         // All three parts must match. A full-array reference never equals one with a specific
         // index of the same property.
         return other.ObjectId == this.ObjectId && other.PropertyId == this.PropertyId && other.ArrayIndex == this.ArrayIndex;
      }

      #endregion
   }
}
