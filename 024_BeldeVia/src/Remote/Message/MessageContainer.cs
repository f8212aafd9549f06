/*
 * Turns messages into bytes and back. MessageSerializer fixes one set of Json.NET settings with
 * type names, which OperatingSystemConverter and TypedValue rely on to keep run-time types across
 * the wire. MessageContainer wraps one message. SerializeMessage chooses clear text or AES from
 * the message's RequiresSession and the session key for its target. DeserializeMessage reverses
 * this with the sender's session key, then resets the message's keys from the receiver's side.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BeldeVia.Remote.Connection;
using BeldeVia.Remote.CustomPropertiesSerialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BeldeVia.Remote.CustomPropertiesSerialization
{
    /// <summary>
    /// JSON settings of the messages: type names for polymorphic members (image contexts, streams,
    /// exceptions' types), private [JsonProperty] members included.
    /// </summary>
    internal static class MessageSerializer
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        /// <summary>
        /// A serializer instance with the same settings, so TypedValue's JToken conversion writes
        /// and reads type names the same way as the whole message.
        /// </summary>
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

        /// <summary>
        /// Passing typeof(object) as the declared type makes TypeNameHandling.Auto write the root's
        /// $type, which Deserialize needs to rebuild the concrete message class.
        /// </summary>
        internal static byte[] Serialize(object o) => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o, typeof(object), Settings));

        internal static object Deserialize(byte[] data) => JsonConvert.DeserializeObject(Encoding.UTF8.GetString(data), Settings);
    }

    /// <summary>OperatingSystem as platform and version (its ISerializable form is not portable).</summary>
    internal class OperatingSystemConverter : JsonConverter<OperatingSystem>
    {
        public override void WriteJson(JsonWriter writer, OperatingSystem value, JsonSerializer serializer)
        {
            // Writes [platform, version text]; with default settings the platform enum goes out as
            // its number.
            serializer.Serialize(writer, value == null ? null : new object[] { value.Platform, value.Version.ToString() });
        }

        public override OperatingSystem ReadJson(JsonReader reader, Type objectType, OperatingSystem existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var parts = serializer.Deserialize<JArray>(reader);
            // Reads the two-element array back; a JSON null gives a null OperatingSystem.
            return parts == null ? null : new OperatingSystem(parts[0].ToObject<PlatformID>(), new System.Version(parts[1].ToObject<string>()));
        }
    }

    /// <summary>
    /// An object-typed value with its run-time type, so an int stays an int (plain JSON would give
    /// a long) and an image context keeps its class.
    /// </summary>
    internal class TypedValue
    {
        public Type ValueType { get; set; }
        public Type DeclaredType { get; set; }
        public JToken Value { get; set; }

        internal static TypedValue From(object value, Type declaredType)
        {
            // ValueType records the run-time class, and the JToken is written with type names for
            // nested polymorphic members. Example: a boxed int 5 gives ValueType Int32 and token
            // 5, which reads back as int rather than long.
            return new TypedValue { ValueType = value?.GetType(), DeclaredType = declaredType, Value = value == null ? null : JToken.FromObject(value, MessageSerializer.Serializer) };
        }

        internal object GetValue()
        {
            // Returns null when the value was null, so a null argument or result survives the
            // round trip.
            return ValueType == null || Value == null ? null : Value.ToObject(ValueType, MessageSerializer.Serializer);
        }
    }
}

namespace BeldeVia.Remote.Message
{
    /// <summary>
    /// The serialized form of a message: a flag byte (0 clear, 1 encrypted with the session key
    /// shared with the other side), then the JSON text, encrypted as IV + AES-CBC cipher text.
    /// </summary>
    internal class MessageContainer : IMessageContainer
    {
        private readonly MessageBase message;

        public MessageContainer(MessageBase message)
        {
            this.message = message;
        }

        public MessageContainer(byte[] serializedMessage, PublicKey senderPublicKey)
        {
            SerializedMessage = serializedMessage;
            SenderPublicKey = senderPublicKey;
        }

        public byte[] SerializedMessage { get; set; }

        internal PublicKey SenderPublicKey { get; }

        /// <summary>
        /// False for an empty array, which is then treated as clear text.
        /// </summary>
        internal bool IsEncrypted => SerializedMessage.Length > 0 && SerializedMessage[0] == 1;

        public void SerializeMessage(ISessionKeyManager sessionKeyLookup)
        {
            var json = MessageSerializer.Serialize(message);
            // Without a target key no session is looked up; a missing session gives a SessionKey
            // whose Key is null.
            var key = message.TargetPublicKey == null ? default(SessionKey) : sessionKeyLookup.GetSessionKey(message.TargetPublicKey);
            // Example: an ExceptionMessage to a peer with a session is encrypted, while the same
            // message to a peer without one goes in clear. Messages that require a session are
            // either encrypted or refused.
            bool encrypt = message.RequiresSession || (message is IExceptionMessage && key.Key != null);
            if (!encrypt)
            {
                SerializedMessage = new byte[] { 0 }.Concat(json).ToArray();
                return;
            }
            // A session-requiring message with no key for its target is refused here rather than
            // sent in clear.
            if (key.Key == null)
                throw new NetworkException(RalteFen.NET.Remote.Properties.Resources.CouldNotAuthenticateWithService);
            using (var aes = Aes.Create())
            using (var ms = new MemoryStream())
            {
                // The SHA-256 session key is 32 bytes, so this is AES-256; Aes.Create defaults to
                // CBC with PKCS7 padding.
                aes.Key = key.Key;
                aes.GenerateIV();
                ms.WriteByte(1);
                // Layout: byte 0 is the flag, bytes 1–16 the IV (one AES block), and the cipher
                // text starts at byte 17.
                ms.Write(aes.IV, 0, aes.IV.Length);
                using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    cs.Write(json, 0, json.Length);
                // Read only after the CryptoStream is disposed, because disposing writes the final
                // padded block. MemoryStream.ToArray still works after the stream is closed.
                SerializedMessage = ms.ToArray();
            }
        }

        public IMessage DeserializeMessage(ISessionKeyManager sessionKeyLookup)
        {
            byte[] json;
            if (!IsEncrypted)
                json = SerializedMessage.Skip(1).ToArray();
            else
            {
                var key = sessionKeyLookup.GetSessionKey(SenderPublicKey);
                // Without a session with the sender the message cannot be decrypted, so null is
                // returned.
                if (key.Key == null)
                    return null;
                using (var aes = Aes.Create())
                using (var output = new MemoryStream())
                {
                    aes.Key = key.Key;
                    aes.IV = SerializedMessage.Skip(1).Take(16).ToArray();
                    using (var cs = new CryptoStream(new MemoryStream(SerializedMessage, 17, SerializedMessage.Length - 17), aes.CreateDecryptor(), CryptoStreamMode.Read))
                        cs.CopyTo(output);
                    json = output.ToArray();
                }
            }
            // The $type written during serialization selects the concrete MessageBase subclass.
            var message = (MessageBase)MessageSerializer.Deserialize(json);
            // Keys are set from the receiver's point of view: LocalPublicKey is the remote sender
            // and TargetPublicKey is this side. GenerateReply and ExceptionMessage.For then swap
            // them back.
            message.LocalPublicKey = SenderPublicKey;
            message.TargetPublicKey = sessionKeyLookup.LocalPublicKey;
            return message;
        }
    }
}
