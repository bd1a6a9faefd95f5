/*
 * Base for server-to-client messages: it decodes a big-endian binary payload from a BinaryReader
 * and then acts on it. ReadBaseData must run first, because it stores the reader that every Read
 * helper uses and consumes the leading 8-byte user ID. Subclasses override ReadData to pull their
 * own fields in a fixed wire order, and Execut to hand the decoded values to game systems.
 * Multi-byte numbers are byte-reversed before BitConverter, and strings carry a 2-byte length
 * prefix followed by UTF-8 bytes.
 */
using System;
using System.Text;
using System.IO;

public abstract class NetMessageCommand
{
    #region 属性
    public long UserID;

    /// <summary>
    /// Set only by ReadBaseData and null until then, so any Read helper called earlier throws.
    /// </summary>
    private BinaryReader _reader;
    #endregion

    public abstract bool Execut();

    #region 函数

    public void ReadBaseData( BinaryReader reader )
    {
        _reader = reader;
        UserID = ReadLong();
    }


    public virtual void ReadData()
    {

    }

    public string ReadString()
    {
        string str = string.Empty;
        // The length prefix is unsigned 16-bit, so a string spans 0 to 65535 bytes, and a prefix
        // of 0 yields an empty string.
        int length = ReadShort();
        byte[] buffer = new byte[length];
        buffer = _reader.ReadBytes( length );
        str = UTF8Encoding.UTF8.GetString( buffer );
        return str;
    }

     public string[] ReadStringArray(int length)
    {
        string[] str = new string[length];
        for (int i = 0; i < length; i++)
        {
            int arraylength = ReadShort();
            byte[] buffer = new byte[arraylength];
            buffer = _reader.ReadBytes(arraylength);
            string str1 = UTF8Encoding.UTF8.GetString(buffer);
            str[i] = str1;
        }
        return str;
    }
    public long ReadLong()
    {
        long t = 0;

        byte[] tempBytes = new byte[8];
        byte[] byteBuffer = _reader.ReadBytes( 8 );
        // Reversing the eight bytes turns the big-endian wire order into the little-endian order
        // that BitConverter reads on little-endian hosts.
        tempBytes[0] = byteBuffer[7];
        tempBytes[1] = byteBuffer[6];
        tempBytes[2] = byteBuffer[5];
        tempBytes[3] = byteBuffer[4];
        tempBytes[4] = byteBuffer[3];
        tempBytes[5] = byteBuffer[2];
        tempBytes[6] = byteBuffer[1];
        tempBytes[7] = byteBuffer[0];

        t = BitConverter.ToInt64( tempBytes, 0 );

        return t;
    }

    public float ReadFloat()
    {
        float t = 0;

        byte[] tempBytes = new byte[4];
        byte[] byteBuffer = _reader.ReadBytes( 4 );
        tempBytes[0] = byteBuffer[3];
        tempBytes[1] = byteBuffer[2];
        tempBytes[2] = byteBuffer[1];
        tempBytes[3] = byteBuffer[0];

        t = BitConverter.ToSingle( tempBytes, 0 );

        return t;
    }

    public bool ReadBool()
    {
        bool t = false;

        // BinaryReader consumes one byte here, and any nonzero value reads as true.
        t = _reader.ReadBoolean();

        return t;
    }

    public UInt16 ReadShort()
    {
        UInt16 t = 0;

        byte[] tempBytes = new byte[2];
        byte[] byteBuffer = _reader.ReadBytes( 2 );
        tempBytes[0] = byteBuffer[1];
        tempBytes[1] = byteBuffer[0];

        t = BitConverter.ToUInt16( tempBytes, 0 );

        return t;
    }

    public byte ReadByte()
    {
        return _reader.ReadByte();
    }

    public Int32 ReadInt()
    {
        Int32 t = 0;

        byte[] tempBytes = new byte[4];
        byte[] byteBuffer = _reader.ReadBytes( 4 );
        // Example: wire bytes 00 00 01 02 become 02 01 00 00, which decodes to 258.
        tempBytes[0] = byteBuffer[3];
        tempBytes[1] = byteBuffer[2];
        tempBytes[2] = byteBuffer[1];
        tempBytes[3] = byteBuffer[0];

        t = BitConverter.ToInt32( tempBytes, 0 );

        return t;
    }
    public int[] ReadIntArray(int length)
    {
        int[] iArray = new int[length];
        for (int i = 0; i < iArray.Length; i++)
        {
            iArray[i] = ReadInt();
        }
        return iArray;
    }


    #endregion
}
