/*
 * Factory extensions that turn typed client API enums into the method strings packets carry and
 * set the kind and id that each packet kind needs.
 */
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Util;
using Newtonsoft.Json.Linq;
using System;

namespace Com.Lego.Flipper.Windows.Rpc
{
    static class IJsonRpcPacketFactoryExtensions
    {
        public static IJsonRpcPacket CreateRequest(this IJsonRpcPacketFactory self, string id, ClientApiRequestEnum method, JToken payload)
        {
            // The enum is converted to its JSON form and then back to a plain string, so the
            // packet stores the bare method name. The string overload wraps the id in a JValue.
            return self.Create(JsonRpcPacketKind.Request, new JValue(id), method.ToJson().StringFromJsonString(), payload);
        }

        public static IJsonRpcPacket CreateRequest(this IJsonRpcPacketFactory self, JValue id, ClientApiRequestEnum method, JToken payload)
        {
            return self.Create(JsonRpcPacketKind.Request, id, method.ToJson().StringFromJsonString(), payload);
        }

        public static IJsonRpcPacket CreateNotification(this IJsonRpcPacketFactory self, ClientApiNotificationEnum method, JToken payload)
        {
            // Notifications get a null id. The deserializers' Kind logic relies on this, reporting
            // a packet with a method and no id as a Notification.
            return self.Create(JsonRpcPacketKind.Notification, null, method.ToJson().StringFromJsonString(), payload);
        }

        public static IJsonRpcPacket CreateResponse(this IJsonRpcPacketFactory self, IJsonRpcPacket request, JToken result)
        {
            // For a Response request the method is copied as it is. Otherwise the request's method
            // is parsed as a ClientApiRequestEnum and its ToJson form is stored directly, without
            // passing through StringFromJsonString.
            return self.Create(JsonRpcPacketKind.Response, request.Id, request.Kind == JsonRpcPacketKind.Response ? request.Method : Enum.Parse<ClientApiRequestEnum>(request.Method).ToJson(), result);
        }

        public static IJsonRpcPacket CreateError(this IJsonRpcPacketFactory self, IJsonRpcPacket request, int code, string message, JToken result)
        {
            // The error packet reuses the request's id and method. Its error object comes from the
            // factory's own CreateError overload.
            return self.Create(JsonRpcPacketKind.Error, request.Id, request.Method, result, self.CreateError(code, message));
        }
    }
}
