using System;

using TeldeTor.Asn;


namespace TeldeTor.Types
{
   /// <summary>
   ///    By value type encapsulating device and object identifiers.
   /// </summary>
   [AsnName("BACnetDeviceObjectReference")]
   public struct DeviceObjectRef : IEquatable<DeviceObjectRef>
   {
      /// <summary>
      /// Device comes first here, at position 0, and is optional; null means no device is named.
      /// </summary>
      [AsnField(0, "deviceIdentifier", Optional=true)]
      private DeviceId? _deviceId;

      [AsnField(1, "objectIdentifier")]
      private ObjectId _objectId;


      /// <summary>
      ///    Gets the BACnetDeviceId of this object.
      /// </summary>
      public DeviceId? DeviceId
      {
         get { return _deviceId; }
      }

      /// <summary>
      ///    Gets the BACnetObjectId of this object.
      /// </summary>
      public ObjectId ObjectId
      {
         get { return _objectId; }
      }


      /// <summary>
      ///    Initializes a new instance of the <see cref="DeviceObjectRef"/> struct with the specified ObjectId.
      ///    Device reference is left unspecified.
      /// </summary>
      public DeviceObjectRef(ObjectId obj)
      {
         // Left null, so this reference only equals other references that name no device.
         _deviceId = null;
         _objectId = obj;
      }

      /// <summary>
      ///    Initializes a new instance of the <see cref="DeviceObjectRef"/> struct with the specified ObjectId and DeviceId.
      /// </summary>
      public DeviceObjectRef(DeviceId? dev, ObjectId obj)
      {
         _deviceId = dev;
         _objectId = obj;
      }


      /// <summary>
      ///    Returns a string that represents the current object.
      /// </summary>
      public override string ToString()
      {
         // The doubled braces are literal braces in string.Format. With no device the first slot
         // is left empty so the object stays second: "{, obj}" versus "{dev, obj}".
         if (_deviceId.HasValue)
            return string.Format("{{{0}, {1}}}", _deviceId, _objectId);
         else
            return string.Format("{{, {0}}}", _objectId);
      }


      #region Equality Members

      /// <summary>
      ///    Determines whether the specified object is equal to the current object.
      /// </summary>
      public override bool Equals(object obj)
      {
         if (!(obj is DeviceObjectRef))
            return false;

         return Equals((DeviceObjectRef)obj);
      }

      /// <summary>
      ///    Determines whether two specified instances of <see cref="DeviceObjectRef"/> are equal.
      /// </summary>
      public static bool operator == (DeviceObjectRef a, DeviceObjectRef b)
      {
         return a.Equals(b);
      }

      /// <summary>
      ///    Determines whether two specified instances of <see cref="DeviceObjectRef"/> are not equal.
      /// </summary>
      public static bool operator != (DeviceObjectRef a, DeviceObjectRef b)
      {
         return a.Equals(b) == false;
      }

      /// <summary>
      ///    Returns the hash code for this instance.
      /// </summary>
      public override int GetHashCode()
      {
         // A null device hashes to 0, so a reference with no device hashes the same as its
         // ObjectId alone.
         return this.DeviceId.GetHashCode() ^ this.ObjectId.GetHashCode();
      }

      /// <summary>
      ///    Determines whether the specified <see cref="DeviceObjectRef"/> is equal to this instance.
      /// </summary>
      public bool Equals(DeviceObjectRef other)
      {
         // Nullable Equals makes two absent devices equal, and an absent device unequal to any
         // present one.
         return other.DeviceId.Equals(this.DeviceId) && other.ObjectId == this.ObjectId;
      }

      #endregion
   }
}
