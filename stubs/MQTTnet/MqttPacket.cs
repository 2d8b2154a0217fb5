// Stand-in for the MQTTnet v3 library: MQTT 3.1.1 control packets (fixed header, remaining length, UTF-8 strings),
// read from and written to any stream, shared by the client and the broker of this stub.
using System;
using System.IO;
using System.Text;

namespace MQTTnet
{
    internal enum PacketType
    {
        Connect = 1, ConnAck = 2, Publish = 3, PubAck = 4, PubRec = 5, PubRel = 6, PubComp = 7,
        Subscribe = 8, SubAck = 9, Unsubscribe = 10, UnsubAck = 11, PingReq = 12, PingResp = 13, Disconnect = 14
    }

    internal class MqttPacket
    {
        public PacketType Type;
        public int Flags;
        public byte[] Body;
        private int _pos;

        public MqttPacket(PacketType type, int flags = 0)
        {
            Type = type;
            Flags = flags;
        }

        /// <summary>Reads one packet; null when the stream ends.</summary>
        public static MqttPacket Read(Stream stream)
        {
            int first = stream.ReadByte();
            if (first < 0) return null;
            int length = 0, shift = 0, b;
            do
            {
                b = stream.ReadByte();
                if (b < 0) return null;
                length |= (b & 0x7F) << shift;
                shift += 7;
                if (shift > 21 && (b & 0x80) != 0) throw new InvalidDataException("Malformed remaining length.");
            } while ((b & 0x80) != 0);
            var body = new byte[length];
            for (int read = 0; read < length;)
            {
                int n = stream.Read(body, read, length - read);
                if (n <= 0) return null;
                read += n;
            }
            return new MqttPacket((PacketType)(first >> 4), first & 0x0F) { Body = body };
        }

        public static void Write(Stream stream, object writeLock, PacketType type, int flags, byte[] body)
        {
            var frame = new MemoryStream();
            frame.WriteByte((byte)(((int)type << 4) | flags));
            int length = body.Length;
            do
            {
                int digit = length % 128;
                length /= 128;
                frame.WriteByte((byte)(length > 0 ? digit | 0x80 : digit));
            } while (length > 0);
            frame.Write(body, 0, body.Length);
            byte[] data = frame.ToArray();
            lock (writeLock)
            {
                stream.Write(data, 0, data.Length);
                stream.Flush();
            }
        }

        public bool More { get { return _pos < Body.Length; } }
        public int ReadByte() { return Body[_pos++]; }
        public ushort ReadUInt16() { int v = (Body[_pos] << 8) | Body[_pos + 1]; _pos += 2; return (ushort)v; }
        public byte[] ReadBinary()
        {
            int n = ReadUInt16();
            var v = new byte[n];
            Array.Copy(Body, _pos, v, 0, n);
            _pos += n;
            return v;
        }
        public string ReadString() { return Encoding.UTF8.GetString(ReadBinary()); }
        public byte[] ReadRest()
        {
            var v = new byte[Body.Length - _pos];
            Array.Copy(Body, _pos, v, 0, v.Length);
            _pos = Body.Length;
            return v;
        }

        public static void WriteUInt16(Stream s, int v) { s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        public static void WriteBinary(Stream s, byte[] v)
        {
            v = v ?? new byte[0];
            WriteUInt16(s, v.Length);
            s.Write(v, 0, v.Length);
        }
        public static void WriteString(Stream s, string v) { WriteBinary(s, Encoding.UTF8.GetBytes(v ?? "")); }

        /// <summary>Body of a PUBLISH packet: topic, packet id when QoS &gt; 0, payload.</summary>
        public static byte[] PublishBody(MqttApplicationMessage message, int packetId)
        {
            var body = new MemoryStream();
            WriteString(body, message.Topic);
            if (message.QualityOfServiceLevel != Protocol.MqttQualityOfServiceLevel.AtMostOnce) WriteUInt16(body, packetId);
            byte[] payload = message.Payload ?? new byte[0];
            body.Write(payload, 0, payload.Length);
            return body.ToArray();
        }

        public static int PublishFlags(MqttApplicationMessage message, bool retain)
        {
            return ((int)message.QualityOfServiceLevel << 1) | (retain ? 1 : 0);
        }

        /// <summary>Reads a PUBLISH packet into a message; packetId is 0 for QoS 0.</summary>
        public MqttApplicationMessage ReadPublish(out int packetId)
        {
            var message = new MqttApplicationMessage
            {
                Retain = (Flags & 1) != 0,
                QualityOfServiceLevel = (Protocol.MqttQualityOfServiceLevel)((Flags >> 1) & 3),
                Topic = ReadString()
            };
            packetId = message.QualityOfServiceLevel == Protocol.MqttQualityOfServiceLevel.AtMostOnce ? 0 : ReadUInt16();
            message.Payload = ReadRest();
            return message;
        }

        public static byte[] IdBody(int packetId)
        {
            return new[] { (byte)(packetId >> 8), (byte)packetId };
        }
    }
}
