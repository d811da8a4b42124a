/*
 * Holds a BACnet error as a pair of raw 16-bit numbers, an error class and an error code, and
 * turns them into ASN.1 encoding, text, equality and hashing. There are four ways to build one: a
 * private constructor that reads both parts from an AsnDecoder, a public constructor taking the
 * two enums, and two constructors that turn an abort reason or a reject reason into a
 * Communication-class error. Encoding writes the class and then the code, the same order the
 * decoding constructor reads them. Nested static classes hold ready-made instances grouped by
 * error class. Equality and the hash code both depend only on the two stored numbers.
 */
using System;

using TeldeTor.Asn;


namespace TeldeTor.Types
{
   /// <summary>
   ///    Represents a structured BACnet error with class and code specified.
   /// </summary>
   [AsnName("Error")]
   public struct Error : IErrorType, IAsnSerializable, IEquatable<Error>
   {
      /// <summary>
      /// Both parts are stored as ushort rather than as the enum types and are cast back to
      /// ErrorClass and ErrorCode only when read through Class and Code. Being readonly, they are
      /// set once by a constructor and never change, so an Error is a fixed value that can be
      /// copied freely.
      /// </summary>
      private readonly ushort cls;  // class
      private readonly ushort code;  // code


      /// <summary>
      ///    Deserialization constructor.
      /// </summary>
      private Error(AsnDecoder decoder)
      {
         // CurrentField names the member the decoder is about to read, before each Read call. The
         // class must be read before the code, because AsnSerialize writes them in that order and
         // the decoder takes items one after another.
         decoder.CurrentField = "class";
         decoder.Read(out ErrorClass errorClass);

         decoder.CurrentField = "code";
         decoder.Read(out ErrorCode errorCode);

         // Both fields are assigned only after both reads have finished, so the struct keeps
         // whatever the two enum values narrow to as ushort.
         this.cls = (ushort)errorClass;
         this.code = (ushort)errorCode;
      }

      /// <summary>
      ///    Initializes a new instance of the <see cref="Error"/> struct with the specified ErrorClass and ErrorCode.
      /// </summary>
      public Error(ErrorClass errClass, ErrorCode errCode)
      {
         // The enum values are cast to ushort as they are. No check ties the code to the class, so
         // any pairing of class and code is accepted.
         this.cls = (ushort)errClass;
         this.code = (ushort)errCode;
      }

      /// <summary>
      ///    Initialize a new instance of the <see cref="Error"/> struct from a given abort code,
      ///    using the <b>Communication</b> ErrorClass.
      /// </summary>
      public Error(AbortReason reason)
      {
         // The class is fixed before the switch, so only the code depends on the reason. For
         // example, AbortReason.TsmTimeout gives the pair (Communication, AbortTsmTimeout).
         this.cls = (ushort)ErrorClass.Communication;
         // Each case assigns the code and returns at once. The readonly field is therefore set
         // exactly once on every path, as a struct constructor needs before it ends.
         switch (reason)
         {
            case AbortReason.BufferOverflow:
               // Each reason maps to the ErrorCode member of the same name with an Abort prefix.
               this.code = (ushort)ErrorCode.AbortBufferOverflow;
               return;
            case AbortReason.InvalidApduInThisState:
               this.code = (ushort)ErrorCode.AbortInvalidApduInThisState;
               return;
            case AbortReason.PreemptedByHigherPriorityTask:
               this.code = (ushort)ErrorCode.AbortPreemptedByHigherPriorityTask;
               return;
            case AbortReason.SegmentationNotSupported:
               this.code = (ushort)ErrorCode.AbortSegmentationNotSupported;
               return;
            
            // The reasons from here to ApduTooLong follow the same one-to-one naming as the cases
            // above, each with its own Abort-prefixed code.
            case AbortReason.SecurityError:
               this.code = (ushort)ErrorCode.AbortSecurityError;
               return;
            case AbortReason.InsufficientSecurity:
               this.code = (ushort)ErrorCode.AbortInsufficientSecurity;
               return;
            case AbortReason.WindowSizeOutOfRange:
               this.code = (ushort)ErrorCode.AbortWindowSizeOutOfRange;
               return;
            case AbortReason.ApplicationExceededReplyTime:
               this.code = (ushort)ErrorCode.AbortApplicationExceededReplyTime;
               return;
            case AbortReason.OutOfResources:
               this.code = (ushort)ErrorCode.AbortOutOfResources;
               return;
            case AbortReason.TsmTimeout:
               this.code = (ushort)ErrorCode.AbortTsmTimeout;
               return;
            case AbortReason.ApduTooLong:
               this.code = (ushort)ErrorCode.AbortApduTooLong;
               return;
            
            // Other shares its branch with default. Any AbortReason value not named above,
            // including a number cast to the enum with no member, becomes AbortOther instead of
            // failing.
            case AbortReason.Other:
            default:
               this.code = (ushort)ErrorCode.AbortOther;
               return;
         }
      }

      /// <summary>
      ///    Initialize a new instance of the <see cref="Error"/> struct from a given reject code,
      ///    using the <b>Communication</b> ErrorClass.
      /// </summary>
      public Error(RejectReason reason)
      {
         // As with aborts, every reject reason maps into the Communication class, and to the
         // ErrorCode member of the same name with a Reject prefix.
         this.cls = (ushort)ErrorClass.Communication;
         // Each case returns right after setting the code, so no case falls through into another.
         switch (reason)
         {
            case RejectReason.BufferOverflow:
               this.code = (ushort)ErrorCode.RejectBufferOverflow;
               return;
            case RejectReason.InconsistentParameters:
               this.code = (ushort)ErrorCode.RejectInconsistentParameters;
               return;
            case RejectReason.InvalidParameterDataType:
               this.code = (ushort)ErrorCode.RejectInvalidParameterDataType;
               return;
            case RejectReason.InvalidTag:
               this.code = (ushort)ErrorCode.RejectInvalidTag;
               return;
            case RejectReason.MissingRequiredParameter:
               this.code = (ushort)ErrorCode.RejectMissingRequiredParameter;
               return;
            case RejectReason.ParameterOutOfRange:
               this.code = (ushort)ErrorCode.RejectParameterOutOfRange;
               return;
            case RejectReason.TooManyArguments:
               this.code = (ushort)ErrorCode.RejectTooManyArguments;
               return;
            case RejectReason.UndefinedEnumeration:
               this.code = (ushort)ErrorCode.RejectUndefinedEnumeration;
               return;
            case RejectReason.UnrecognizedService:
               this.code = (ushort)ErrorCode.RejectUnrecognizedService;
               return;
            
            // As with aborts, RejectReason.Other and any value without a case both end up as
            // RejectOther, so this constructor never throws on an unknown reason.
            case RejectReason.Other:
            default:
               this.code = (ushort)ErrorCode.RejectOther;
               return;
         }
      }

      /// <summary>
      ///    Gets the ErrorClass component of this instance.
      /// </summary>
      public ErrorClass Class
      {
         // The stored number is cast back to ErrorClass as it is. A decoded class with no enum
         // member keeps its numeric value here and is not replaced by a default.
         get { return (ErrorClass)this.cls; }
      }

      /// <summary>
      ///    Gets the ErrorCode component of this instance.
      /// </summary>
      public ErrorCode Code
      {
         // Like Class, this returns the stored number as ErrorCode, whether or not the enum has a
         // member with that value.
         get { return (ErrorCode)this.code; }
      }

      /// <summary>
      ///    Gets the ASN.1 error class name for this instance.
      ///    This is the on-wire "BACnetErrorClass" name.
      /// </summary>
      public string AsnClassName
      {
         // The name is looked up on each call through AsnNameAttribute and is not cached. ToString
         // builds its text from this and AsnCodeName.
         get { return AsnNameAttribute.GetName(Class); }
      }

      /// <summary>
      ///    Gets the ASN.1 error code name for this instance.
      ///    This is the on-wire "BACnetErrorCode" name.
      /// </summary>
      public string AsnCodeName
      {
         get { return AsnNameAttribute.GetName(Code); }
      }


      // IAsnSerializable:  Error

      static bool MatchTag(AsnTag tag)
      {
         // Returns true only when the tag equals AppTag.Enum, and false for every other tag. Both
         // parts of an Error are enumerations, and this check looks only at the tag it is given.
         return (tag == AppTag.Enum);
      }

      /// <summary>
      /// Writes Class and then Code, with no wrapper of its own. This order mirrors the private
      /// decoding constructor, so changing one of the two means changing the other.
      /// </summary>
      public void AsnSerialize(AsnEncoder encoder)
      {
         encoder.Write(Class);
         encoder.Write(Code);
      }


      /// <summary>
      ///    Returns a <see cref="System.String"/> that represents the current <see cref="Error"/>.
      /// </summary>
      public override string ToString()
      {
         // The doubled braces are literal braces in the format string. For example, a class named
         // a and a code named b produce "{a, b}", using the ASN.1 names rather than the C# enum
         // names.
         return string.Format("{{{0}, {1}}}", AsnClassName, AsnCodeName);
      }


      #region Default Instances

      /// <summary>
      ///    Error instances relating to <see cref="ErrorClass.Device"/>.
      /// </summary>
      public static class Device
      {
         /// <summary>
         /// Each field is a static readonly instance, built once when the Device class is first
         /// used, so callers can share it and compare against it with ==.
         /// </summary>
         public static readonly Error ConfigurationInProgress = new Error(ErrorClass.Device, ErrorCode.ConfigurationInProgress);
         public static readonly Error DeviceBusy = new Error(ErrorClass.Device, ErrorCode.DeviceBusy);
         public static readonly Error InconsistentConfiguration = new Error(ErrorClass.Device, ErrorCode.InconsistentConfiguration);
         public static readonly Error InternalError = new Error(ErrorClass.Device, ErrorCode.InternalError);
         public static readonly Error NotConfigured = new Error(ErrorClass.Device, ErrorCode.NotConfigured);
         public static readonly Error OperationalProblem = new Error(ErrorClass.Device, ErrorCode.OperationalProblem);
         public static readonly Error Other = new Error(ErrorClass.Device, ErrorCode.Other);
      }

      /// <summary>
      ///    Error instances relating to <see cref="ErrorClass.Object"/>.
      /// </summary>
      public static class Object
      {
         /// <summary>
         /// These instances all use ErrorClass.Object. Names that also appear in other groups, such
         /// as ReadAccessDenied or Other, are different values here, because equality compares the
         /// class as well as the code.
         /// </summary>
         public static readonly Error Busy = new Error(ErrorClass.Object, ErrorCode.Busy);
         public static readonly Error DynamicCreationNotSupported = new Error(ErrorClass.Object, ErrorCode.DynamicCreationNotSupported);
         public static readonly Error FileFull = new Error(ErrorClass.Object, ErrorCode.FileFull);
         public static readonly Error LogBufferFull = new Error(ErrorClass.Object, ErrorCode.LogBufferFull);
         public static readonly Error NoAlarmConfigured = new Error(ErrorClass.Object, ErrorCode.NoAlarmConfigured);
         public static readonly Error NoObjectsOfSpecifiedType = new Error(ErrorClass.Object, ErrorCode.NoObjectsOfSpecifiedType);
         public static readonly Error ObjectDeletionNotPermitted = new Error(ErrorClass.Object, ErrorCode.ObjectDeletionNotPermitted);
         public static readonly Error ObjectIdAlreadyExists = new Error(ErrorClass.Object, ErrorCode.ObjectIdAlreadyExists);
         public static readonly Error OptionalFunctionalityNotSupported = new Error(ErrorClass.Object, ErrorCode.OptionalFunctionalityNotSupported);
         /// <summary>
         /// This is not equal to Property.ReadAccessDenied or Security.ReadAccessDenied, even
         /// though all three hold the same ErrorCode.
         /// </summary>
         public static readonly Error ReadAccessDenied = new Error(ErrorClass.Object, ErrorCode.ReadAccessDenied);
         public static readonly Error UnknownObject = new Error(ErrorClass.Object, ErrorCode.UnknownObject);
         public static readonly Error UnsupportedObjectType = new Error(ErrorClass.Object, ErrorCode.UnsupportedObjectType);
         public static readonly Error Other = new Error(ErrorClass.Object, ErrorCode.Other);
      }

      /// <summary>
      ///    Error instances relating to <see cref="ErrorClass.Property"/>.
      /// </summary>
      public static class Property
      {
         /// <summary>
         /// These instances all use ErrorClass.Property, built the same way as in the other groups.
         /// Adding an entry only needs a new field with that class and the wanted code.
         /// </summary>
         public static readonly Error CharSetNotSupported = new Error(ErrorClass.Property, ErrorCode.CharSetNotSupported);
         public static readonly Error DataTypeNotSupported = new Error(ErrorClass.Property, ErrorCode.DataTypeNotSupported);
         public static readonly Error DuplicateName = new Error(ErrorClass.Property, ErrorCode.DuplicateName);
         public static readonly Error DuplicateObjectId = new Error(ErrorClass.Property, ErrorCode.DuplicateObjectId);
         public static readonly Error InconsistentSelectionCriterion = new Error(ErrorClass.Property, ErrorCode.InconsistentSelectionCriterion); 
         public static readonly Error InvalidArrayIndex = new Error(ErrorClass.Property, ErrorCode.InvalidArrayIndex);
         public static readonly Error InvalidDataType = new Error(ErrorClass.Property, ErrorCode.InvalidDataType);
         public static readonly Error LoggedValuePurged = new Error(ErrorClass.Property, ErrorCode.LoggedValuePurged);
         public static readonly Error NoPropertySpecified = new Error(ErrorClass.Property, ErrorCode.NoPropertySpecified);
         public static readonly Error NotConfiguredForTriggeredLogging = new Error(ErrorClass.Property, ErrorCode.NotConfiguredForTriggeredLogging);
         public static readonly Error NotCovProperty = new Error(ErrorClass.Property, ErrorCode.NotCovProperty);
         public static readonly Error OptionalFunctionalityNotSupported = new Error(ErrorClass.Property, ErrorCode.OptionalFunctionalityNotSupported);
         public static readonly Error PropertyIsNotAnArray = new Error(ErrorClass.Property, ErrorCode.PropertyIsNotAnArray);
         public static readonly Error ReadAccessDenied = new Error(ErrorClass.Property, ErrorCode.ReadAccessDenied);
         public static readonly Error UnknownProperty = new Error(ErrorClass.Property, ErrorCode.UnknownProperty);
         public static readonly Error UnknownFileSize = new Error(ErrorClass.Property, ErrorCode.UnknownFileSize);
         public static readonly Error ValueNotInitialized = new Error(ErrorClass.Property, ErrorCode.ValueNotInitialized);
         public static readonly Error ValueOutOfRange = new Error(ErrorClass.Property, ErrorCode.ValueOutOfRange);
         public static readonly Error ValueTooLong = new Error(ErrorClass.Property, ErrorCode.ValueTooLong);
         public static readonly Error WriteAccessDenied = new Error(ErrorClass.Property, ErrorCode.WriteAccessDenied);
         public static readonly Error Other = new Error(ErrorClass.Property, ErrorCode.Other);
      }

      /// <summary>
      ///    Error instances relating to <see cref="ErrorClass.Resources"/>.
      /// </summary>
      public static class Resources
      {
         /// <summary>
         /// These instances all use ErrorClass.Resources.
         /// </summary>
         public static readonly Error NoSpaceForObject = new Error(ErrorClass.Resources, ErrorCode.NoSpaceForObject);
         public static readonly Error NoSpaceToAddListElement = new Error(ErrorClass.Resources, ErrorCode.NoSpaceToAddListElement);
         public static readonly Error NoSpaceToWriteProperty = new Error(ErrorClass.Resources, ErrorCode.NoSpaceToWriteProperty);
         public static readonly Error OutOfMemory = new Error(ErrorClass.Resources, ErrorCode.OutOfMemory);
         public static readonly Error Other = new Error(ErrorClass.Resources, ErrorCode.Other);
      }

      /// <summary>
      ///    Error instances relating to <see cref="ErrorClass.Security"/>.
      /// </summary>
      public static class Security
      {
         /// <summary>
         /// These instances all use ErrorClass.Security. This group also includes a Success entry,
         /// which is built and compared like any other Error.
         /// </summary>
         public static readonly Error AccessDenied = new Error(ErrorClass.Security, ErrorCode.AccessDenied);
         public static readonly Error BadDestinationAddress = new Error(ErrorClass.Security, ErrorCode.BadDestinationAddress);
         public static readonly Error BadDestinationDeviceId = new Error(ErrorClass.Security, ErrorCode.BadDestinationDeviceId);
         public static readonly Error BadSignature = new Error(ErrorClass.Security, ErrorCode.BadSignature);
         public static readonly Error BadSourceAddress = new Error(ErrorClass.Security, ErrorCode.BadSourceAddress);
         public static readonly Error BadTimestamp = new Error(ErrorClass.Security, ErrorCode.BadTimestamp);
         public static readonly Error CannotUseKey = new Error(ErrorClass.Security, ErrorCode.CannotUseKey);
         public static readonly Error CannotVerifyMessageId = new Error(ErrorClass.Security, ErrorCode.CannotVerifyMessageId);
         public static readonly Error CorrectKeyRevision = new Error(ErrorClass.Security, ErrorCode.CorrectKeyRevision);
         public static readonly Error DestinationDeviceIdRequired = new Error(ErrorClass.Security, ErrorCode.DestinationDeviceIdRequired);
         public static readonly Error DuplicateMessage = new Error(ErrorClass.Security, ErrorCode.DuplicateMessage);
         public static readonly Error EncryptionNotConfigured = new Error(ErrorClass.Security, ErrorCode.EncryptionNotConfigured);
         public static readonly Error EncryptionRequired = new Error(ErrorClass.Security, ErrorCode.EncryptionRequired);
         public static readonly Error IncorrectKey = new Error(ErrorClass.Security, ErrorCode.IncorrectKey);
         public static readonly Error InvalidKeyData = new Error(ErrorClass.Security, ErrorCode.InvalidKeyData);
         public static readonly Error KeyUpdateInProgress = new Error(ErrorClass.Security, ErrorCode.KeyUpdateInProgress);
         public static readonly Error MalformedMessage = new Error(ErrorClass.Security, ErrorCode.MalformedMessage);
         public static readonly Error NotKeyServer = new Error(ErrorClass.Security, ErrorCode.NotKeyServer);
         public static readonly Error PasswordFailure = new Error(ErrorClass.Security, ErrorCode.PasswordFailure);
         public static readonly Error ReadAccessDenied = new Error(ErrorClass.Security, ErrorCode.ReadAccessDenied);
         public static readonly Error SecurityNotConfigured = new Error(ErrorClass.Security, ErrorCode.SecurityNotConfigured);
         public static readonly Error SourceSecurityRequired = new Error(ErrorClass.Security, ErrorCode.SourceSecurityRequired);
         public static readonly Error Success = new Error(ErrorClass.Security, ErrorCode.Success);
         public static readonly Error TooManyKeys = new Error(ErrorClass.Security, ErrorCode.TooManyKeys);
         public static readonly Error UnknownAuthenticationType = new Error(ErrorClass.Security, ErrorCode.UnknownAuthenticationType);
         public static readonly Error UnknownKey = new Error(ErrorClass.Security, ErrorCode.UnknownKey);
         public static readonly Error UnknownKeyRevision = new Error(ErrorClass.Security, ErrorCode.UnknownKeyRevision);
         public static readonly Error UnknownSourceMessage = new Error(ErrorClass.Security, ErrorCode.UnknownSourceMessage);
         public static readonly Error WriteAccessDenied = new Error(ErrorClass.Security, ErrorCode.WriteAccessDenied);
         public static readonly Error Other = new Error(ErrorClass.Security, ErrorCode.Other);
      }

      /// <summary>
      ///    Error instances relating to <see cref="ErrorClass.Services"/>.
      /// </summary>
      public static class Services
      {
         /// <summary>
         /// These instances all use ErrorClass.Services. Several codes here, such as
         /// InconsistentParameters and ParameterOutOfRange, have similarly named reject reasons,
         /// but those reasons map to Communication-class codes in the reject constructor, not to
         /// these instances.
         /// </summary>
         public static readonly Error CharSetNotSupported = new Error(ErrorClass.Services, ErrorCode.CharSetNotSupported);
         public static readonly Error CommunicationDisabled = new Error(ErrorClass.Services, ErrorCode.CommunicationDisabled);
         public static readonly Error CovSubscriptionFailed = new Error(ErrorClass.Services, ErrorCode.CovSubscriptionFailed);
         public static readonly Error FileAccessDenied = new Error(ErrorClass.Services, ErrorCode.FileAccessDenied);
         public static readonly Error InconsistentObjectType = new Error(ErrorClass.Services, ErrorCode.InconsistentObjectType);
         public static readonly Error InconsistentParameters = new Error(ErrorClass.Services, ErrorCode.InconsistentParameters);
         public static readonly Error InvalidConfigurationData = new Error(ErrorClass.Services, ErrorCode.InvalidConfigurationData);
         public static readonly Error InvalidEventState = new Error(ErrorClass.Services, ErrorCode.InvalidEventState);
         public static readonly Error InvalidFileAccessMethod = new Error(ErrorClass.Services, ErrorCode.InvalidFileAccessMethod);
         public static readonly Error InvalidFileStartPosition = new Error(ErrorClass.Services, ErrorCode.InvalidFileStartPosition);
         public static readonly Error InvalidParameterDataType = new Error(ErrorClass.Services, ErrorCode.InvalidParameterDataType);
         public static readonly Error InvalidTag = new Error(ErrorClass.Services, ErrorCode.InvalidTag);
         public static readonly Error InvalidTimeStamp = new Error(ErrorClass.Services, ErrorCode.InvalidTimeStamp);
         public static readonly Error ListElementNotFound = new Error(ErrorClass.Services, ErrorCode.ListElementNotFound);
         public static readonly Error MissingRequiredParameter = new Error(ErrorClass.Services, ErrorCode.MissingRequiredParameter);
         public static readonly Error OptionalFunctionalityNotSupported = new Error(ErrorClass.Services, ErrorCode.OptionalFunctionalityNotSupported);
         public static readonly Error ParameterOutOfRange = new Error(ErrorClass.Services, ErrorCode.ParameterOutOfRange);
         public static readonly Error PropertyIsNotAList = new Error(ErrorClass.Services, ErrorCode.PropertyIsNotAList);
         public static readonly Error PropertyIsNotAnArray = new Error(ErrorClass.Services, ErrorCode.PropertyIsNotAnArray);
         public static readonly Error ServiceRequestDenied = new Error(ErrorClass.Services, ErrorCode.ServiceRequestDenied);
         public static readonly Error UnknownSubscription = new Error(ErrorClass.Services, ErrorCode.UnknownSubscription);
         public static readonly Error ValueOutOfRange = new Error(ErrorClass.Services, ErrorCode.ValueOutOfRange);
         public static readonly Error Other = new Error(ErrorClass.Services, ErrorCode.Other);
      }

      #endregion



      #region Equality Members

      /// <summary>
      /// Meets the IErrorType member by returning the instance itself. Since Error is a struct, the
      /// caller gets a copy.
      /// </summary>
      public Error ErrorType => this;


      /// <summary>
      /// Both operators delegate to Equals(Error), so == and != always agree with Equals and with
      /// GetHashCode.
      /// </summary>
      public static bool operator == (Error a, Error b)
         => a.Equals(b);

      public static bool operator != (Error a, Error b)
         => a.Equals(b) == false;

      /// <summary>
      /// Compares the two raw ushort fields directly, so two errors are equal only when both class
      /// and code match. The same fields feed GetHashCode, so equal errors always hash alike.
      /// </summary>
      public bool Equals(Error other)
         => cls == other.cls && code == other.code;

      /// <summary>
      ///    Determines whether the specified object is equal to the current object.
      /// </summary>
      public override bool Equals(object obj)
         => (obj is Error) && Equals((Error)obj);

      /// <summary>
      /// Packs the class into the high 16 bits and the code into the low 16 bits, then mixes them.
      /// For example, class 1 and code 2 give 0x00010002. Adding the value shifted left by 10 gives
      /// 0x04010802. XOR with that value shifted right by 6 (0x00100420) gives 0x04110C22.
      /// </summary>
      public override int GetHashCode()
      {
         // The shift and add can overflow the uint, and unchecked lets them wrap even if the
         // project enables overflow checks. The final cast to int can give a negative hash when
         // the top bit is set.
         unchecked
         {
            // Jenkins hash
            uint hash = (((uint) cls) << 16) | (((uint) code) & 0xFFFF);
            hash += (hash << 10);
            hash ^= (hash >> 6);
            return (int)hash;
         }
      }

      #endregion
   }
}
