using System;
using System.Text;

using TeldeTor.Asn;


namespace TeldeTor.Types
{
   /// <summary>
   ///    By value type encapsulating device, object, and property identifiers for a particular (Schedule) object's property.
   /// </summary>
   [AsnName("BACnetDeviceObjectPropertyReference")]
   public struct DeviceObjectPropertyRef : IEquatable<DeviceObjectPropertyRef>
   {
      /// <summary>
      /// The AsnField numbers and names tie each field to the ASN.1 sequence named on the struct.
      /// The device comes last here, at position 3, whereas DeviceObjectRef puts it first.
      /// </summary>
      [AsnField(0, "objectIdentifier")]
      private ObjectId _objectId;

      [AsnField(1, "propertyIdentifier")]
      private PropertyId _propertyId;

      [AsnField(2, "propertyArrayIndex")]
      private ArrayIndex _arrayIndex;

      /// <summary>
      /// Nullable because the field is optional. Null means no device is given, and the reference
      /// is to the local device.
      /// </summary>
      [AsnField(3, "deviceIdentifier", Optional=true)]
      private DeviceId? _deviceId;



      /// <summary>
      ///    Gets the BACnetObjectId of this property.
      /// </summary>
      public ObjectId ObjectId
      {
         get { return _objectId; }
      }

      /// <summary>
      ///    Gets the BACnetPropertyId of this property.
      /// </summary>
      public PropertyId PropertyId
      {
         get { return _propertyId; }
      }


      /// <summary>
      ///    Returns the property identifier name as defined by ASN.1.
      /// </summary>
      private string AsnPropIdName
      {
         get { return AsnNameAttribute.GetName(_propertyId); }
      }

      /// <summary>
      ///    Gets the array index of this property.
      /// </summary>
      public ArrayIndex ArrayIndex
      {
         get { return _arrayIndex; }
      }

      /// <summary>
      ///    Gets the object Device Id of the referenced property or NULL (not present) if the Device Id 
      ///    of the referenced object resides within the same Device as the property data.
      /// </summary>
      public DeviceId? DeviceId
      {
         get { return _deviceId; }
      }




      /// <summary>
      ///    Initializes a new instance of the <see cref="DeviceObjectPropertyRef"/> struct with 
      ///    the specified ObjectId and PropertyId values.  The DeviceId is expected to be the local device.
      /// </summary>
      public DeviceObjectPropertyRef(ObjectId obj, PropertyId prop)
      {
         // The two constructors without a device leave it null, so the reference points into the
         // local device.
         _deviceId = null;

         _objectId = obj;
         _propertyId = prop;
         // Without an index the whole array is meant, marked by ArrayIndex.None.
         _arrayIndex = ArrayIndex.None;
      }

      /// <summary>
      ///    Initializes a new instance of the <see cref="DeviceObjectPropertyRef"/> struct with 
      ///    the specified ObjectId, PropertyId, and ArrayIndex values.  The DeviceId is expected to be the local device.
      /// </summary>
      public DeviceObjectPropertyRef(ObjectId obj, PropertyId prop, ArrayIndex index)
      {
         _deviceId = null;

         _objectId = obj;
         _propertyId = prop;
         _arrayIndex = index;
      }


      /// <summary>
      ///    Initializes a new instance of the <see cref="DeviceObjectPropertyRef"/> struct with 
      ///    the specified DeviceId, ObjectId and PropertyId.
      /// </summary>
      public DeviceObjectPropertyRef(DeviceId? dev, ObjectId obj, PropertyId prop)
      {
         _deviceId = dev;

         _objectId = obj;
         _propertyId = prop;
         _arrayIndex = ArrayIndex.None;
      }

      /// <summary>
      ///    Initializes a new instance of the <see cref="DeviceObjectPropertyRef"/> struct with 
      ///    the specified DeviceId, ObjectId, PropertyId, and ArrayIndex.
      /// </summary>
      public DeviceObjectPropertyRef(DeviceId? dev, ObjectId obj, PropertyId prop, ArrayIndex index)
      {
         _deviceId = dev;

         _objectId = obj;
         _propertyId = prop;
         _arrayIndex = index;
      }


      /// <summary>
      ///    Returns a string that represents the current object.
      /// </summary>
      public override string ToString()
      {
         StringBuilder buf = new StringBuilder(64);
         buf.Append("{");
         buf.AppendFormat("{0}, {1}", _objectId, AsnPropIdName);

         if (_deviceId.HasValue)
         {
            // With a device present, the index slot is always written, left empty when the whole
            // array is meant, so the device stays fourth: "{obj, prop,, dev}" versus "{obj, prop,
            // 2, dev}".
            if (_arrayIndex == ArrayIndex.None)
               buf.Append(",");
            else
               buf.AppendFormat(", {0}", _arrayIndex);
            buf.AppendFormat(", {0}", _deviceId);
         }
         else
         {
            // With no device, a full-array index is left out entirely, giving "{obj, prop}".
            if (_arrayIndex != ArrayIndex.None)
               buf.AppendFormat(", {0}", _arrayIndex);
         }

         buf.Append("}");
         return buf.ToString();
      }


      #region Equality Members

      /// <summary>
      ///    Determines whether the specified object is equal to the current object.
      /// </summary>
      public override bool Equals(object obj)
      {
         if (!(obj is DeviceObjectPropertyRef))
            return false;

         return Equals((DeviceObjectPropertyRef)obj);
      }

      /// <summary>
      ///    Determines whether two specified instances of <see cref="DeviceObjectPropertyRef"/> are equal.
      /// </summary>
      public static bool operator == (DeviceObjectPropertyRef a, DeviceObjectPropertyRef b)
      {
         return a.Equals(b);
      }

      /// <summary>
      ///    Determines whether two specified instances of <see cref="DeviceObjectPropertyRef"/> are not equal.
      /// </summary>
      public static bool operator != (DeviceObjectPropertyRef a, DeviceObjectPropertyRef b)
      {
         return a.Equals(b) == false;
      }

      /// <summary>
      ///    Returns the hash code for this instance.
      /// </summary>
      public override int GetHashCode()
      {
         // XOR of the four hashes. A null device hashes to 0 and so adds nothing. Equal references
         // always give equal hashes.
         return this.DeviceId.GetHashCode() ^ this.ObjectId.GetHashCode() ^ this.PropertyId.GetHashCode() ^ this.ArrayIndex.GetHashCode();
      }

      /// <summary>
      ///    Determines whether the specified <see cref="DeviceObjectPropertyRef"/> is equal to this instance.
      /// </summary>
      public bool Equals(DeviceObjectPropertyRef other)
      {
         // Nullable Equals treats two absent devices as equal, and an absent device as unequal to
         // any present one. A local reference therefore never matches one that names a device
         // explicitly.
         return
            other.DeviceId.Equals(this.DeviceId) &&
            other.ObjectId == this.ObjectId &&
            other.PropertyId == this.PropertyId &&
            other.ArrayIndex == this.ArrayIndex;
      }

      #endregion
   }
}
