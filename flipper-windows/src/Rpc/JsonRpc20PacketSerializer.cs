/*
 * Reads and writes standard JSON-RPC 2.0 text. Deserialize maps the JSON directly onto the nested
 * Request class, which infers its kind from the members that are present. Serialize builds an
 * anonymous object for each kind that holds only the members that kind uses, plus "jsonrpc":"2.0",
 * and writes it on a single line.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Com.Lego.Flipper.Windows.Rpc
{
    using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

    class JsonRpc20PacketSerializer : IJsonRpcPacketSerializer
    {
        /// <summary>
        /// The lowercase properties match the JSON member names. Code and Message expose them
        /// through IJsonRpcError.
        /// </summary>
        class Error : IJsonRpcError
        {
            public int code { get; set; }
            public String message { get; set; }

            public int Code => code;
            public string Message => message;
        }

        class Request : IJsonRpcPacket
        {
            public JsonRpcPacketKind Kind
            {
                get
                {
                    // When a method is present, the packet is a Request if it has an id and a
                    // Notification if it does not. Without a method, it is an Error if "error" is
                    // present and a Response otherwise. For example, {"id":1,"result":true} is a
                    // Response.
                    if (method != null)
                    {
                        return id == null ? JsonRpcPacketKind.Notification : JsonRpcPacketKind.Request;
                    }
                    else if (error != null)
                    {
                        return JsonRpcPacketKind.Error;
                    }
                    else
                    {
                        return JsonRpcPacketKind.Response;
                    }
                }
            }

            public JValue id { get; set; }

            /// <summary>
            /// The converter maps the wire name to ClientApiRequestEnum. Method then returns the
            /// enum's ToString name, not the raw JSON text.
            /// </summary>
            [JsonConverter(typeof(ClientApiRequestEnumConverter))]
            public ClientApiRequestEnum? method { get; set; }
            public JToken @params { get; set; }
            public JToken result { get; set; }
            public Error error { get; set; }
            public String jsonrpc { get; set; }

            public JValue Id => this.id;
            public string Method => this.method?.ToString();
            /// <summary>
            /// Payload is the params if they are present and the result otherwise, so one property
            /// serves both requests and responses.
            /// </summary>
            public JToken Payload => this.@params ?? this.result;
            public IJsonRpcError Error => this.error;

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
                        id = pkg.Id,
                        method = pkg.Method,
                        @params = pkg.Payload,
                        jsonrpc = "2.0"
                    };
                case JsonRpcPacketKind.Notification:
                    return new
                    {
                        method = pkg.Method,
                        @params = pkg.Payload,
                        jsonrpc = "2.0"
                    };
                case JsonRpcPacketKind.Response:
                    return new
                    {
                        id = pkg.Id,
                        result = pkg.Payload,
                        jsonrpc = "2.0"
                    };
                // This branch reads pkg.Error.Code and pkg.Error.Message, so an Error-kind packet
                // must carry a non-null Error.
                case JsonRpcPacketKind.Error:
                    return new
                    {
                        id = pkg.Id,
                        error = new
                        {
                            code = pkg.Error.Code,
                            message = pkg.Error.Message
                        },
                        jsonrpc = "2.0"
                    };
                default:
                    throw new ApplicationException("Invalid kind");
            }
        }

        public string Serialize(IJsonRpcPacket resp)
        {
            // JObject.FromObject serializes the anonymous object with default settings, so a null
            // payload is written as an explicit null member, for example "result":null.
            return JObject.FromObject(BuildRpcObject(resp)).ToString(Formatting.None);
        }
    }
}
