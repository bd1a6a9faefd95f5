using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Writes the body of a client request in the byte order NetMessageCommand reads server bodies:
/// big-endian numbers, a bool as one byte 0/1, a string as a big-endian ushort UTF-8 byte length
/// followed by the bytes (null or empty gives length 0), a Vector3 as three floats x, y, z.
/// </summary>
public class NetMessageWriter
{
    private MemoryStream _stream = new MemoryStream();

    public void Write(int value)
    {
        writeReversed(BitConverter.GetBytes(value));
    }

    public void Write(long value)
    {
        writeReversed(BitConverter.GetBytes(value));
    }

    public void Write(short value)
    {
        writeReversed(BitConverter.GetBytes(value));
    }

    public void Write(ushort value)
    {
        writeReversed(BitConverter.GetBytes(value));
    }

    public void Write(float value)
    {
        writeReversed(BitConverter.GetBytes(value));
    }

    public void Write(byte value)
    {
        _stream.WriteByte(value);
    }

    public void Write(bool value)
    {
        _stream.WriteByte(value ? (byte)1 : (byte)0);
    }

    public void Write(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            Write((ushort)0);
        }
        else
        {
            byte[] data = Encoding.UTF8.GetBytes(value);
            Write((ushort)data.Length);
            _stream.Write(data, 0, data.Length);
        }
    }

    public void Write(Vector3 value)
    {
        Write(value.x);
        Write(value.y);
        Write(value.z);
    }

    public byte[] ToArray()
    {
        return _stream.ToArray();
    }

    /// <summary>
    /// BitConverter gives the host order, which is little-endian on every target of the game, so
    /// the bytes are written last to first.
    /// </summary>
    private void writeReversed(byte[] data)
    {
        for (int i = data.Length - 1; i >= 0; i--)
        {
            _stream.WriteByte(data[i]);
        }
    }
}
