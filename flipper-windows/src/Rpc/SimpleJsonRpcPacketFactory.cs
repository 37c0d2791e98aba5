/*
 * Builds packets and errors as immutable value holders. Each packet's kind is stored exactly as
 * given, unlike the deserialized packets, which infer their kind from the members present. The
 * serializers read Error only for Error-kind packets, so other kinds normally leave it at its
 * default of null.
 */
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Rpc
{
    class SimpleJsonRpcPacketFactory : IJsonRpcPacketFactory
    {
        public IJsonRpcPacket Create(JsonRpcPacketKind kind, JValue id, string method, JToken payload, IJsonRpcError error = null)
        {
            return new SimpleJsonRpcPacket(kind, id, method, payload, error);
        }

        public IJsonRpcError CreateError(int code, string message)
        {
            return new SimpleJsonRpcError(code, message);
        }

        class SimpleJsonRpcPacket : IJsonRpcPacket
        {
            public SimpleJsonRpcPacket(JsonRpcPacketKind kind, JValue id, string method, JToken payload, IJsonRpcError error)
            {
                Kind = kind;
                Id = id;
                Method = method;
                Payload = payload;
                Error = error;
            }

            public JsonRpcPacketKind Kind { get; }
            public JValue Id { get; }
            public string Method { get; }
            public JToken Payload { get; }
            public IJsonRpcError Error { get; }

            public override string ToString()
            {
                // The output puts a blank between payload and id when there is no error. For
                // example, method "m", payload [1] and id 3 give "m: [1]  (3)". With error code 1
                // and message "x", the output is "m: [1] Error: code=1, msg=x (3)".
                return $"{Method}: {Payload.ToString(Newtonsoft.Json.Formatting.None)} {Error?.ToString() ?? ""} ({Id})";
            }
        }

        class SimpleJsonRpcError : IJsonRpcError
        {
            public SimpleJsonRpcError(int code, string message)
            {
                Code = code;
                Message = message;
            }

            public int Code { get; }
            public string Message { get; }

            public override string ToString()
            {
                return $"Error: code={Code}, msg={Message}";
            }
        }
    }
}
