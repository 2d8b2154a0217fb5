/*
 * Wraps another message encoder, passing content type, media type, version and content-type checks
 * straight to it, and routes every message's bytes through a private byte-array step on both
 * paths. On read, the raw bytes go through DecryptBytes before the inner encoder parses them. On
 * write, the inner encoder serializes first and its output goes through EncryptBytes before being
 * handed back or written out.
 */
using System;
using System.IO;
using System.ServiceModel.Channels;
using System.Security.Cryptography;

namespace galrarix.Library
{
    public class CustomMessageEncoder : MessageEncoder
    {
        private MessageEncoder innerEncoder;
        private byte[] seedKey;

        public CustomMessageEncoder(MessageEncoder innerEncoder, byte[] seedKey)
        {
            this.innerEncoder = innerEncoder;
            this.seedKey = seedKey;
        }

        public override string ContentType => innerEncoder.ContentType;
        public override string MediaType => innerEncoder.MediaType;
        public override MessageVersion MessageVersion => innerEncoder.MessageVersion;

        public override bool IsContentTypeSupported(string contentType)
        {
            return innerEncoder.IsContentTypeSupported(contentType);
        }

        public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
        {
            // Offset and Count are passed so only the segment's own bytes are handled, not the
            // whole pooled array behind it.
            byte[] decryptedBytes = DecryptBytes(buffer.Array, buffer.Offset, buffer.Count);
            ArraySegment<byte> decryptedBuffer = new ArraySegment<byte>(decryptedBytes);
            return innerEncoder.ReadMessage(decryptedBuffer, bufferManager, contentType);
        }

        public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
        {
            // The step needs one complete array, so the whole incoming stream is buffered in
            // memory first; the int cast limits this path to streams under 2 GB.
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            MemoryStream decryptedStream = new MemoryStream(DecryptBytes(ms.ToArray(), 0, (int)ms.Length));
            return innerEncoder.ReadMessage(decryptedStream, maxSizeOfHeaders, contentType);
        }
        public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
        {
            ArraySegment<byte> encodedBuffer = innerEncoder.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);
            byte[] encryptedBytes = EncryptBytes(encodedBuffer.Array, encodedBuffer.Offset, encodedBuffer.Count);
            // The inner encoder's pooled buffer goes back to the manager once its bytes have been
            // handed to EncryptBytes.
            bufferManager.ReturnBuffer(encodedBuffer.Array);
            // The first messageOffset bytes stay free for the caller; with offset 4 and 100 result
            // bytes, data fills 4..103 of a buffer of at least 104 bytes.
            byte[] outputBuffer = bufferManager.TakeBuffer(messageOffset + encryptedBytes.Length);
            Array.Copy(encryptedBytes, 0, outputBuffer, messageOffset, encryptedBytes.Length);
            return new ArraySegment<byte>(outputBuffer, messageOffset, encryptedBytes.Length);
        }

        public override void WriteMessage(Message message, Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            innerEncoder.WriteMessage(message, ms);
            byte[] encryptedBytes = EncryptBytes(ms.ToArray(), 0, (int)ms.Length);
            stream.Write(encryptedBytes, 0, encryptedBytes.Length);
        }

        private byte[] EncryptBytes(byte[] input, int offset, int count)
        {
            return null;
        }

        private byte[] DecryptBytes(byte[] input, int offset, int count)
        {
            return null;
        }
    }
}
