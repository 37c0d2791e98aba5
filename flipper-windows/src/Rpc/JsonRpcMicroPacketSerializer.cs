/*
 * Same packet model as the JSON-RPC 2.0 serializer, with single-letter member names and no version
 * member. "i" is the id, "m" the method, "p" the params, "r" the result and "e" the error, and the
 * error holds "c" (code) and "m" (message). The kind is inferred from the members present, and
 * Serialize writes only the members each kind uses, on a single line. Unlike the 2.0 serializer,
 * "m" is a plain string, so any method name deserializes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Com.Lego.Flipper.Windows.Rpc
{
    class JsonRpcMicroPacketSerializer : IJsonRpcMicroPacketSerializer
    {
        /// <summary>
        /// The "c" and "m" properties are the compact names for the error's code and message.
        /// </summary>
        class Error : IJsonRpcError
        {
            public int c { get; set; }
            public String m { get; set; }

            public int Code => c;
            public string Message => m;
        }

        class Request : IJsonRpcPacket
        {
            public JsonRpcPacketKind Kind
            {
                get
                {
                    // Same inference rules as the 2.0 format. For example, {"m":"x","p":[1]} has a
                    // method but no "i", so it is a Notification.
                    if (m != null)
                    {
                        return i == null ? JsonRpcPacketKind.Notification : JsonRpcPacketKind.Request;
                    }
                    else if (e != null)
                    {
                        return JsonRpcPacketKind.Error;
                    }
                    else
                    {
                        return JsonRpcPacketKind.Response;
                    }
                }
            }

            public JValue i { get; set; }
            public String m { get; set; }
            public JToken p { get; set; }
            public JToken r { get; set; }
            public Error e { get; set; }

            public JValue Id => this.i;
            public string Method => this.m;
            /// <summary>
            /// "p" takes precedence over "r". A packet carrying both reports only the params.
            /// </summary>
            public JToken Payload => this.p ?? this.r;
            public IJsonRpcError Error => this.e;

            public override string ToString()
            {
                return $"{Method}: {Payload?.ToString(Formatting.None)} ({Id})";
            }
        }

        public IJsonRpcPacket Deserialize(string reqJson)
        {
            return JsonConvert.DeserializeObject<Request>(reqJson);
        }

        object BuildRpcObject(IJsonRpcPacket pkg)
        {
            switch (pkg.Kind)
            {
                case JsonRpcPacketKind.Request:
                    return new
                    {
                        i = pkg.Id,
                        m = pkg.Method,
                        p = pkg.Payload,
                    };
                case JsonRpcPacketKind.Notification:
                    return new
                    {
                        m = pkg.Method,
                        p = pkg.Payload
                    };
                case JsonRpcPacketKind.Response:
                    return new
                    {
                        i = pkg.Id,
                        r = pkg.Payload,
                    };
                // Error-kind packets must carry a non-null Error, because its Code and Message are
                // read here.
                case JsonRpcPacketKind.Error:
                    return new
                    {
                        i = pkg.Id,
                        e = new
                        {
                            c = pkg.Error.Code,
                            m = pkg.Error.Message
                        },
                    };
                default:
                    throw new ApplicationException("Invalid kind");
            }
        }

        /// <summary>
        /// For example, a Response with id 3 and payload true is written as {"i":3,"r":true}.
        /// </summary>
        public string Serialize(IJsonRpcPacket resp)
        {
            return JObject.FromObject(BuildRpcObject(resp)).ToString(Formatting.None);
        }
    }
}
