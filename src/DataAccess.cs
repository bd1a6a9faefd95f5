/*
 * Serializes arrays of records to a binary stream and reads them back: a 4-byte record count, then
 * each record as written by a subclass's WriteData override and read by its matching ReadData
 * override. Subclasses build records from the primitive helpers here. The helpers reverse
 * BitConverter's byte order for ints, floats and ushorts, which gives most-significant-byte-first
 * data on little-endian machines. Strings are UTF-8 bytes after a 2-byte length. InitReader must
 * be called before any read and InitWriter before any write, because every helper uses the stored
 * stream directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// 数据库操作类
/// </summary>
/// <typeparam name="T"></typeparam>
public class DataAccess<T>
{
    /// <summary>
    /// 写入二进制数据流
    /// </summary>
    BinaryWriter _writer;
    /// <summary>
    /// 读入二进制数据流
    /// </summary>
    BinaryReader _reader;

    /// <summary>
    /// 初始化读入二进制数据流
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    public DataAccess<T> InitReader(BinaryReader reader)
    {
        // Returns the same instance so setup and reading can be chained, as in new
        // t_buff_templeteDao().InitReader(reader).ReadAll().
        _reader = reader;
        return this;
    }

    /// <summary>
    /// 初始化写入二进制数据流
    /// </summary>
    /// <param name="writer"></param>
    /// <returns></returns>
    public DataAccess<T> InitWriter(BinaryWriter writer)
    {
        _writer = writer;
        return this;
    }

    /// <summary>
    /// 读取所有数据
    /// </summary>
    public T[] ReadAll()
    {
        List<T> allT = new List<T>();

        // The count is the 4-byte value WriteAll puts first. A negative or zero count skips the
        // loop and yields an empty array.
        int len = ReadInt();

        for (int i = 0; i < len; i++)
        {
            T t = ReadData();
            allT.Add(t);
        }

        return allT.ToArray();
    }

    /// <summary>
    /// 把数据写为文件
    /// </summary>
    /// <param name="items"></param>
    public void WriteAll(T[] items)
    {
        // The length goes first so that ReadAll knows how many records to read back.
        Write(items.Length);
        for (int i = 0; i < items.Length; i++)
        {
            WriteData(items[i]);
        }
    }

    /// <summary>
    /// The base version reads nothing and returns default(T). A subclass must override it and
    /// consume exactly the bytes its WriteData produced, or every following record is misread.
    /// </summary>
    public virtual T ReadData()
    {
        T t = default(T);

        return t;
    }

    /// <summary>
    /// The base version writes nothing, so the overrides that call it at the end add no bytes.
    /// </summary>
    public virtual void WriteData(T t)
    {

    }

    //基本类型的写和读
    public string ReadString()
    {
        String v = String.Empty;
        // The prefix is an unsigned 2-byte value, so it can describe up to 65535 bytes. A prefix
        // of 0 yields an empty string.
        int len = ReadShort();
        byte[] a = new byte[len];
        a = _reader.ReadBytes(len);
        v = Encoding.UTF8.GetString(a);
        return v;
    }

    public float ReadFloat()
    {                     
        float v = 0;
        byte[] data = _reader.ReadBytes(4);
        byte[] c = new byte[4];
        // The bytes are reversed before decoding, so stored bytes 3F 80 00 00 become 1.0f on a
        // little-endian host.
        c[0] = data[3];
        c[1] = data[2];
        c[2] = data[1];
        c[3] = data[0];
        v = BitConverter.ToSingle(c, 0);
		return v;
    }

    public ushort ReadShort()
    {
        ushort v = 0;
        byte[] data = _reader.ReadBytes(2);

        byte[] c = new byte[2];
        // Stored bytes 01 02 are swapped to 02 01, which BitConverter on a little-endian host
        // reads as 258.
        c[0] = data[1];
        c[1] = data[0];
        v = BitConverter.ToUInt16(c, 0);
        return v;
    }

    public byte ReadByte()
    {
        byte b = _reader.ReadByte();
        return b;
    }

    public sbyte ReadSByte()
    {
        sbyte b = _reader.ReadSByte();
        return b;
    }

    public int ReadInt()
    {
        int v = 0;

        byte[] data = _reader.ReadBytes(4);
        byte[] c = new byte[4];
        // Stored bytes 00 00 01 00 are reversed to 00 01 00 00 and read as 256 on a little-endian
        // host.
        c[0] = data[3];
        c[1] = data[2];
        c[2] = data[1];
        c[3] = data[0];
        v = BitConverter.ToInt32(c, 0);
		return v;
    }

    public void Write(int i)
    {
        byte[] data = BitConverter.GetBytes(i);
        // The highest byte is written first, so 256 goes out as 00 00 01 00, which is the order
        // ReadInt reverses back.
        _writer.Write(data[3]);
        _writer.Write(data[2]);
        _writer.Write(data[1]);
        _writer.Write(data[0]);
    }

    public void Write(float f)
    {
        byte[] data = BitConverter.GetBytes(f);
        _writer.Write(data[3]);
        _writer.Write(data[2]);
        _writer.Write(data[1]);
        _writer.Write(data[0]);
    }

    public void Write(byte b)
    {
        _writer.Write(b);
    }

    public void Write(sbyte b)
    {
        _writer.Write(b);
    }

    public void Write(ushort u)
    {
        byte[] data = BitConverter.GetBytes(u);
        // This mirrors ReadShort: on a little-endian host the high byte goes out first, so 258 is
        // written as 01 02.
        _writer.Write(data[1]);
        _writer.Write(data[0]);
    }

    /// <summary>
    /// 写入字符串 
    /// </summary>
    /// <param name="str">字符串</param>
    public void Write(string str)
    {
        //向文件写入字符串
        if (!String.IsNullOrEmpty(str))
        {
            // The prefix counts UTF-8 bytes, not characters, so a single Chinese character gives a
            // length of 3. Null and empty strings both take the else branch, so both read back as
            // an empty string.
            byte[] data = Encoding.UTF8.GetBytes(str);
            //字符串长度
            ushort tempLen = (ushort)data.Length;
            //写入长度
            Write(tempLen);
            //写入数据
            _writer.Write(data);
        }
        else
        {
            //空字符串写入长度0
            Write((ushort)0);
        }
    }
}
