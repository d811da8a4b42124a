using System;
using System.ComponentModel;

namespace TeldeTor.Ipc
{
    /// <summary> Driver requests and user events. </summary>
    enum RequestType : ushort
    {
        /// <summary>
        /// The high byte groups the codes. 0x08 marks driver control, 0x0C to 0x0E mark requests
        /// sent to the driver, and 0x04 to 0x07 mark events coming from it.
        /// </summary>
        Bind = 0x0800,
        SetSrvTsmProps = 0x0801,
        SetProcessId = 0x0802,
        UnsetProcessId = 0x0803,
        SetNewProcessId = 0x0804,
        SetDccValue = 0x0805,
        GetDccValue = 0x0806,
        Ioctl = 0x0807,
        SetDccValueGtw = 0x0808,
        GetDccValueGtw = 0x0809,

        CliAbort = 0x0C00,
        CliConfReq = 0x0D00,
        CliUncReq = 0x0D01,
        ConfSrvTsmFree = 0x0E00,
        UncSrvTsmFree = 0x0E01,
        SrvResponse = 0x0E02,
        SrvError = 0x0E03,
        SrvReject = 0x0E04,
        SrvAbort = 0x0E05,

        CliConfirm = 0x0400,
        CliAbortInd = 0x0600,
        ConfSrvInd = 0x0700,
        UncSrvInd = 0x0701
    }

    enum RequestResult : ushort
    {
        /// <summary>
        /// These are result codes from the driver, so the values must match the driver exactly.
        /// </summary>
        [Description("Successful operation")]
        OK = 0x0000,
        [Description("Port already in use")]
        Reject = 0x0001,
        [Description("Unexpected internal error")]
        UnknownError = 0x0002,
        [Description("ServicePoint is not bound")]
        NotBound = 0x0003,
        [Description("Invalid parameter")]
        InvalidParameter = 0x0004,
        [Description("Out Of Resources")]
        OutOfResources = 0x0006,
        [Description("Already exists")]
        AlreadyExists = 0x0008,
        [Description("ServicePoint is already bound")]
        AlreadyBound = 0x0009,

        /// <summary>
        /// The 0x01xx codes are transaction state failures.
        /// </summary>
        [Description("Unexpected TSM state")]
        UnexpectedTsmState = 0x0100,
        [Description("Confirmed request is already aborted")]
        RequestIsAborted = 0x0102,
        [Description("APDU Length is too large")]
        ApduTooLong = 0x0104,
        [Description("Confirmed request is too to fit into one APDU and segmentation is not supported")]
        SegNotSupp = 0x0107,
        [Description("Request cannot be sent because device communication is disabled")]
        DevCommDisabled = 0x0108,
        [Description("Incompatible version of the TeldeTor service")]
        IncompatibleVersion = 0x010A,

        /// <summary>
        /// The 0x02xx codes are port and network layer failures.
        /// </summary>
        [Description("Cannot send a request because the source port is disabled")]
        PortDisabled = 0x0201,
        [Description("Invalid PortID")]
        UnknownPort = 0x0202,
        [Description("Cannot bind to a PTP port")]
        PortIsPtp = 0x0203,
        [Description("Cannot bind to port because it is disabled")]
        CannotBindToPort = 0x0204,
        [Description("Destination net is unreachable")]
        DnetUnreachable = 0x0205,
        [Description("Destination remote network number has changed to local network")]
        DnetIsLocal = 0x0206,
        [Description("Destination network is busy for longer than the Delay-On-Busy time")]
        DnetBusy = 0x0207,

        /// <summary>
        /// The 0x03xx codes are datalink failures.
        /// </summary>
        [Description("Invalid BACnet address")]
        InvalidAddress = 0x0301,
        [Description("Driver cannot send")]
        CantSend = 0x0304,
        [Description("BACnet/IP Foreign Device is not registered with BBMD")]
        FdNotRegistered = 0x0307
    }

    /// <summary> Transaction state data of a confirmed request. </summary>
    struct ConfTsm
    {
        /// <summary> Max segments accepted not set. </summary>
        public const uint MAX_SEG_ACCEPTED_VOID = 0x00000000;
        /// <summary> Large segmented response accepted. </summary>
        public const uint MAX_SEG_ACCEPTED_LARGE = 0xFFFFFFFF;

        public byte Priority;
        public byte ServiceChoice;
        internal ushort reserved1;
        public Address MyAddress;
        public Address PeerAddress;
        public int Timeout;
        public uint MaxRetries;
        public int MaxApduLength;
        internal byte reserved2;
        public byte WindowSize;
        public ushort Segmentation;
        public int MaxSegAccepted;
        public int SegTimeout;
    }

    /// <summary> This struct contains information about a confirmed request. </summary>
    struct ConfRequest
    {
        public TsmIdent TsmId;
        public ConfTsm Tsm;
    }

    /// <summary> Transaction state data of an unconfirmed request. </summary>
    struct UnconfTsm
    {
        public byte Priority;
        public byte ServiceChoice;
        internal ushort reserved1;
        public Address MyAddress;
        public Address PeerAddress;
    }

    /// <summary> This struct contains information about an unconfirmed request. </summary>
    struct UnconfRequest
    {
        public TsmIdent TsmId;
        public UnconfTsm Tsm;
    }

    /// <summary> This struct contains information about the client abort event. </summary>
    struct ClientAbort
    {
        public TsmIdent TsmId;
        public byte Priority;
    }

    /// <summary> This struct contains information about the client confirmation event. </summary>
    struct ClientConfirmation
    {
        public TsmIdent TsmId;
        public ushort TermCode;
        public byte Priority;
    }

    /// <summary> This struct contains information about the server response event. </summary>
    struct ServerResponse
    {
        public TsmIdent TsmId;
        public byte Priority;
    }

    struct InitResult
    {
        /// <summary>
        /// The version bytes can be checked against RequestResult.IncompatibleVersion.
        /// </summary>
        public byte VerMajor;
        public byte VerMinor;
        public byte VerRelease;
        internal byte reserved;
        public uint MaxApduLength;
        public Address Address;
        public uint UserId;
    }

    /// <summary> Device address together with its Device Communication Control value. </summary>
    struct DccGtw
    {
        /// <summary> Processed device address. </summary>
        public Address address;
        /// <summary> User defined DCC value. </summary>
        public ushort dccValue;
    }

    [Flags]
    enum InitParamFlags : byte
    {
        /// <summary>
        /// This is a bit flag; further flags must use separate bits.
        /// </summary>
        NoUncTsmPool = 0x01
    }
}
