// The TCP frames of the game protocol, both ways: one tag byte, a big-endian ushort total length
// that counts the 5-byte header, a big-endian ushort message id, then the body. Numbers are
// big-endian, a bool is one byte, a string is a big-endian ushort UTF-8 byte length and the bytes.
using System;
using System.IO;
using System.Text;

namespace GameServerStandIn
{
    /// <summary>Reads a request body as the client's NetMessageWriter wrote it.</summary>
    public class RequestReader
    {
        private readonly byte[] _body;
        private int _position;

        public RequestReader(byte[] body)
        {
            _body = body;
        }

        public int Remaining
        {
            get { return _body.Length - _position; }
        }

        public byte ReadByte()
        {
            if (_position >= _body.Length)
            {
                throw new EndOfStreamException("request body too short");
            }
            return _body[_position++];
        }

        public bool ReadBool()
        {
            return ReadByte() != 0;
        }

        public ushort ReadUShort()
        {
            return (ushort)readBigEndian(2);
        }

        public short ReadShort()
        {
            return (short)readBigEndian(2);
        }

        public int ReadInt()
        {
            return (int)readBigEndian(4);
        }

        public long ReadLong()
        {
            return (long)readBigEndian(8);
        }

        public float ReadFloat()
        {
            return BitConverter.Int32BitsToSingle(ReadInt());
        }

        public string ReadString()
        {
            int length = ReadUShort();
            if (_position + length > _body.Length)
            {
                throw new EndOfStreamException("request string too long");
            }
            string value = Encoding.UTF8.GetString(_body, _position, length);
            _position += length;
            return value;
        }

        private ulong readBigEndian(int count)
        {
            ulong value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | ReadByte();
            }
            return value;
        }
    }

    /// <summary>
    /// Writes a reply body in the order the client's NetMessageCommand readers take it; the body
    /// starts with the UserID, as every server body does.
    /// </summary>
    public class ReplyWriter
    {
        private readonly MemoryStream _stream = new MemoryStream();

        public ReplyWriter(long userID)
        {
            WriteLong(userID);
        }

        public ReplyWriter WriteByte(byte value)
        {
            _stream.WriteByte(value);
            return this;
        }

        public ReplyWriter WriteBool(bool value)
        {
            return WriteByte(value ? (byte)1 : (byte)0);
        }

        public ReplyWriter WriteShort(ushort value)
        {
            return writeBigEndian(value, 2);
        }

        public ReplyWriter WriteInt(int value)
        {
            return writeBigEndian((uint)value, 4);
        }

        public ReplyWriter WriteLong(long value)
        {
            return writeBigEndian((ulong)value, 8);
        }

        public ReplyWriter WriteFloat(float value)
        {
            return WriteInt(BitConverter.SingleToInt32Bits(value));
        }

        public ReplyWriter WriteString(string value)
        {
            byte[] data = Encoding.UTF8.GetBytes(value ?? string.Empty);
            WriteShort((ushort)data.Length);
            _stream.Write(data, 0, data.Length);
            return this;
        }

        public byte[] ToArray()
        {
            return _stream.ToArray();
        }

        private ReplyWriter writeBigEndian(ulong value, int count)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                _stream.WriteByte((byte)(value >> (8 * i)));
            }
            return this;
        }
    }

    /// <summary>Frame building and reading.</summary>
    public static class Frames
    {
        public const int HeaderLength = 5;

        public static byte[] Build(ushort messageID, byte[] body)
        {
            int total = HeaderLength + body.Length;
            if (total > ushort.MaxValue)
            {
                throw new InvalidOperationException("frame " + messageID + " too long: " + total);
            }
            byte[] frame = new byte[total];
            frame[0] = 0;
            frame[1] = (byte)(total >> 8);
            frame[2] = (byte)total;
            frame[3] = (byte)(messageID >> 8);
            frame[4] = (byte)messageID;
            Buffer.BlockCopy(body, 0, frame, HeaderLength, body.Length);
            return frame;
        }

        /// <summary>Reads one frame; false at the end of the stream.</summary>
        public static bool Read(Stream stream, out ushort messageID, out byte[] body)
        {
            messageID = 0;
            body = null;
            byte[] header = new byte[HeaderLength];
            if (!readFully(stream, header))
            {
                return false;
            }
            int total = (header[1] << 8) | header[2];
            if (total < HeaderLength)
            {
                throw new InvalidDataException("invalid frame length " + total);
            }
            messageID = (ushort)((header[3] << 8) | header[4]);
            body = new byte[total - HeaderLength];
            return readFully(stream, body);
        }

        private static bool readFully(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }
    }
}
