/*
 * Models the device-communication-control confirmed service, whose request carries an optional
 * time duration, a required enable/disable state and an optional password. A missing duration is
 * kept as -1 and a missing password as null; the decoding constructor and AsnSerialize both map
 * these to omitted context tags 0 and 2, while tag 1 is always present. The public constructors
 * validate through the private set overloads, and the decoder applies the same 1 to 20 character
 * password limit.
 */
using System;
using TeldeTor.Services;

namespace TeldeTor.Types
{
    public abstract class DeviceCommunicationControl : ConfService<DeviceCommunicationControl.Request, Services.SimpleAck, Error>
    {
        protected DeviceCommunicationControl() { }

        [Asn.AsnName("DeviceCommunicationControl-Request")]
        public sealed class Request : ConfService<Request, Services.SimpleAck, Error>.Request
        {
            /// <summary>
            /// -1 means no duration. Otherwise the value is 0 to 65535, the range of the ushort it
            /// is encoded as.
            /// </summary>
            int timeDuration;
            State state;
            CharString password;

            internal override Ipc.OutBuffer GetAsn(RemoteDevice device)
            {
                return device.NewConfReq(ConfServiceChoice.DeviceCommunicationControl, 28, this);
            }

            public int TimeDuration { get { return timeDuration;  } }
            public State State { get { return state; } }
            public CharString Password { get { return password; } }

            // No Default constructor

            Request(Asn.AsnDecoder decoder)
            {
                decoder.CurrentField = "timeDuration";
                // Tag 0 is optional, so its absence yields -1. A present value is read as a
                // ushort, so it always lands in 0..65535.
                if (decoder.IsCtxTag(0))
                {
                    ushort _timeDuration; decoder.Read(0, out _timeDuration);
                    timeDuration = _timeDuration;
                }
                else
                    timeDuration = -1;
                decoder.CurrentField = "enable-disable";
                decoder.Read(1, out state);
                // A present password outside 1..20 characters makes decoding fail with
                // ValueOutOfRangeException instead of being accepted or cut short.
                if (decoder.IsCtxTag(2))
                {
                    decoder.CurrentField = "password";
                    decoder.Read(2, out password);
                    int passwordLength = password.Length;
                    if (passwordLength < 1 || passwordLength > 20)
                        throw new Asn.ValueOutOfRangeException(decoder, password);
                }
            }

            /// <summary>
            /// Matches the two tags a request can start with: 0 when a duration is present,
            /// otherwise 1 for the state.
            /// </summary>
            static bool MatchTag(Asn.AsnTag tag)
            {
                return (tag == 0) || (tag == 1);
            }

            void AsnSerialize(Asn.AsnEncoder encoder)
            {
                // A negative value (only -1 gets past set) means tag 0 is left out; for example,
                // 300 is written as ushort 300.
                if (timeDuration >= 0)
                    encoder.Write(0, (ushort)timeDuration);
                encoder.Write(1, state);
                if (password != null)
                    encoder.Write(2, password);
            }

            void set(int timeDuration)
            {
                // Accepts -1 as no duration, plus 0..65535; for example, 70000 or -2 throws.
                if (timeDuration < -1 || timeDuration > ushort.MaxValue)
                    throw new ArgumentOutOfRangeException("timeDuration", timeDuration, "TimeDuration must be a 16-bit unsigned value.");
                this.timeDuration = timeDuration;
            }

            void set(CharString password)
            {
                // Null passes as no password, but an empty CharString fails because its length is
                // 0.
                if (password != null)
                {
                    int passwordLength = password.Length;
                    if (passwordLength < 1 || passwordLength > 20)
                        throw new ArgumentOutOfRangeException("password", password, "Password must be from 1 up 20 characters in length.");
                }
                this.password = password;
            }

            public Request(State state)
            {
                // -1 marks the duration as absent, so AsnSerialize leaves out tag 0.
                this.timeDuration = -1;
                this.state = state;
            }

            public Request(State state, CharString password)
            {
                this.timeDuration = -1;
                this.state = state;
                set(password);
            }

            public Request(int timeDuration, State state)
            {
                set(timeDuration);
                this.state = state;
            }

            public Request(int timeDuration, State state, CharString password)
            {
                set(timeDuration);
                this.state = state;
                set(password);
            }
        }

        public sealed class Indication : ConfService<Request, Services.SimpleAck, Error>.Indication
        {
            internal Indication(ServicePoint servicePoint, Ipc.ConfRequest request) : base(servicePoint, request) { }

            public void Response()
            {
                Response(Services.SimpleAck.Value);
            }
        }

        [Asn.AsnName("enable-disable")]
        public enum State : int
        {
            [Asn.AsnName("enable")]
            Enable,
            [Asn.AsnName("disable")]
            Disable,
            [Asn.AsnName("disable-initiation")]
            InitiationDisable
        }
    }
}
