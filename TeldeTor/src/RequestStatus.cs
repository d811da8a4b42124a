/*
 * Lists the outcomes that a finished asynchronous request can report, each tagged with a
 * Description text that reflection can read as a message. The numbers fall into three bands: 0 to
 * 3 for answers from the server, 10 to 12 for endings on the client side, and 67 to 87 for local,
 * driver and network failures.
 */
using System.ComponentModel;

namespace TeldeTor
{
    /// <summary>
    /// This enum defines a status from which was completed last asynchronous request.
    /// </summary>
    public enum RequestStatus
    {
        /// <summary>
        /// Because OK is 0, it is also the value that an unassigned RequestStatus field holds.
        /// </summary>
        [Description("Confirmation received from the server")]
        OK                        = 0,
        [Description("Error-PDU received from the server")]
        ServerError               = 1,
        [Description("Reject-PDU received from the server")]
        ServerReject              = 2,
        [Description("Abort-PDU received from the server")]
        ServerAbort               = 3,
        /// <summary>
        /// The gap after 3 leaves 4 to 9 unassigned. Values from 10 describe endings decided on the
        /// client side rather than by a server PDU.
        /// </summary>
        [Description("Request aborted by user by sending a client abort")]
        ClientAbort               = 10,
        [Description("Final timeout during awaiting confirmation")]
        AwaitConfTimeout          = 11,
        [Description("Invalid format of the response")]
        FormatError               = 12,
        /// <summary>
        /// From here the values run without gaps from 67 to 87. Several descriptions, such as
        /// DnetUnreachable, CantSend, DnetBusy, InvalidAddress, FdNotRegistered and PortDisabled,
        /// parallel RequestResult codes, but their numbers differ from those codes.
        /// </summary>
        [Description("ServicePoint is closed")]
        ServicePointIsClosed      = 67,
        [Description("Request is too long")]
        RequestTooLong            = 68,
        [Description("Segmentation is not supported")]
        SegmentationNotSupported  = 69,
        [Description("Out Of Resources")]
        OutOfResources            = 70,
        [Description("Final timeout occurred during receiving the segmented response")]
        SegmentedResponseTimeout  = 71,
        [Description("Final timeout occurred during sending the segmented request")]
        SegmentedRequestTimeout   = 72,
        [Description("Unexpected PDU received during transmission of the segmented " +
                     "request or response")]
        SegmentationError         = 73,
        [Description("Unexpected segmented response was received from the server")]
        UnexpectedSegmentedResponse  = 74,
        [Description("The response exceeds the maximum length determined by " +
                     "MaxApduLengthAccepted and MaxSegmentsAccepted")]
        ResponseTooLong           = 75,
        [Description("Received APDU length is greater than allowed by APDU settings")]
        RcvApduIsTooLong          = 76,
        [Description("Unexpected internal error")]
        UnknownError              = 77,
        [Description("The message cannot be routed by the network layer, because " +
                     "its APDU-Length is too large.")]
        ApduTooLong               = 78,
        [Description("Request cannot be sent because device communication is disabled")]
        DeviceCommunicationDisabled = 79,
        [Description("Destination net is unreachable")]
        DnetUnreachable           = 80,
        [Description("Destination remote network number has become a local network")]
        DnetIsLocal               = 81,
        [Description("Driver cannot send")]
        CantSend                  = 82,
        [Description("Destination network is busy for longer than the Delay-On-Busy timeout")]
        DnetBusy                  = 83,
        [Description("Invalid BACnet address")]
        InvalidAddress            = 84,
        [Description("BACnet/IP Foreign Device is not registered with BBMD")]
        FdNotRegistered           = 85,
        [Description("Invalid Window_Size field in the segmented request or response")]
        WindowSizeOutOfRange      = 86,
        /// <summary>
        /// C# allows the trailing comma after the last member, so adding a member changes only one
        /// line.
        /// </summary>
        [Description("Port is disabled")]
        PortDisabled              = 87,
    }
}
