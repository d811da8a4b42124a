/*
 * Models a confirmed reinitialize-device service: a request carries a target state and an optional
 * password, and the reply is either a simple acknowledgement or an Error. The Request hands itself
 * to the remote device's NewConfReq to build the outgoing buffer. It decodes context field 0 and
 * then field 1 only if that tag is present, and it serializes in the same tag order. The password
 * is held to 1 to 20 characters both when decoded and when constructed. On the receiving side, the
 * Indication replies with a simple acknowledgement.
 */
using System;

namespace TeldeTor.Types
{
    public abstract class ReinitializeDevice
        : Services.ConfService<
            ReinitializeDevice.Request, Services.SimpleAck, Error>
    {

        #region Service Types


        [Asn.AsnName("ReinitializeDevice-Request")]
        public sealed class Request
            : Services.ConfService<
                ReinitializeDevice.Request, Services.SimpleAck, Error>.
                Request
        {

            #region ASN.1 related implementation

            internal override Ipc.OutBuffer GetAsn(RemoteDevice device)
            {
                return device.NewConfReq(ConfServiceChoice.ReinitializeDevice,
                                         25, this);
            }


            public State State { get { return state; } }

            public CharString Password { get { return password; } }


            /// <summary>
            /// Field 0 is required. Field 1 is read only when the next tag is context tag 1, so a
            /// request without a password keeps password null. A decoded password of 0 or 21
            /// characters raises ValueOutOfRangeException.
            /// </summary>
            private Request(Asn.AsnDecoder decoder)
            {
                decoder.CurrentField = "reinitializedStateOfDevice";
                decoder.Read(0, out state);
                if (decoder.IsCtxTag(1))
                {
                    decoder.CurrentField = "password";
                    decoder.Read(1, out password);
                    int length = password.Length;
                    if (length < 1 || length > 20)
                        throw new Asn.ValueOutOfRangeException(decoder,
                                                               password);
                }
            }


            /// <summary>
            /// The state field is read first, so the request is recognised by a leading tag equal
            /// to 0.
            /// </summary>
            private static bool MatchTag(Asn.AsnTag tag)
            {
                return tag == 0;
            }


            /// <summary>
            /// Mirrors the decoder: state goes under tag 0, and tag 1 is written only when a
            /// password exists, so a null password is still null after decoding.
            /// </summary>
            private void AsnSerialize(Asn.AsnEncoder encoder)
            {
                encoder.Write(0, state);
                if (password != null)
                    encoder.Write(1, password);
            }

            #endregion


            private ReinitializeDevice.State state;


            private CharString password;


            /// <summary>
            /// A null password is accepted and means no password. Otherwise the length must be
            /// 1..20, so a 21-character or empty string throws ArgumentOutOfRangeException before
            /// anything is stored.
            /// </summary>
            private void set(CharString password)
            {
                if (password != null)
                {
                    int length = password.Length;
                    if (length < 1 || length > 20)
                        throw new ArgumentOutOfRangeException("password",
                                                              password,
                                                              "Password must be from 1 up 20 characters in length.");
                }
                this.password = password;
            }


            /// <summary>
            /// Leaves password null, so AsnSerialize writes only the state.
            /// </summary>
            public Request(ReinitializeDevice.State state)
            {
                this.state = state;
            }


            public Request(ReinitializeDevice.State state,
                           CharString password)
            {
                this.state = state;
                set(password);
            }

        }


        /// <summary>
        /// Without explicit values, members are numbered by declaration order, ColdStart = 0
        /// through AbortRestore = 6, so reordering them changes their numeric values.
        /// </summary>
        [Asn.AsnName("reinitializedStateOfDevice")]
        public enum State
        {
            [Asn.AsnName("coldstart")]      ColdStart,
            [Asn.AsnName("warmstart")]      WarmStart,
            [Asn.AsnName("startbackup")]    StartBackup,
            [Asn.AsnName("endbackup")]      EndBackup,
            [Asn.AsnName("startrestore")]   StartRestore,
            [Asn.AsnName("endrestore")]     EndRestore,
            [Asn.AsnName("abortrestore")]   AbortRestore
        }


        public sealed class Indication
            : Services.ConfService<
                Request, Services.SimpleAck, Error>.
                Indication
        {

            internal Indication(ServicePoint servicePoint,
                                Ipc.ConfRequest request)
                : base(servicePoint, request) {}


            /// <summary>
            /// Replies with the SimpleAck.Value acknowledgement, which carries no result data.
            /// </summary>
            public void Response()
            {
                base.Response(Services.SimpleAck.Value);
            }

        }

        #endregion

        protected ReinitializeDevice() {}

    }
}
