using System.IO;
using System.Text;
using Xunit;

/// <summary>
/// The server's message bodies as the client reads them: big-endian numbers, length-prefixed UTF-8
/// strings, and the UserID that leads every body.
/// </summary>
public class NetMessageCommandTests
{
    private class Message : NetMessageCommand
    {
        public override bool Execut()
        {
            return true;
        }
    }

    private static Message read(params byte[] body)
    {
        Message message = new Message();
        message.ReadBaseData(new BinaryReader(new MemoryStream(body)));
        return message;
    }

    [Fact]
    public void ReadsBigEndianFieldsAfterTheUserID()
    {
        byte[] name = Encoding.UTF8.GetBytes("坦克");
        MemoryStream body = new MemoryStream();
        body.Write(new byte[] { 0, 0, 0, 0, 0, 0, 1, 2 }, 0, 8);        // UserID 258
        body.Write(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE }, 0, 4);        // int -2
        body.Write(new byte[] { 0x01, 0x2C }, 0, 2);                    // ushort 300
        body.Write(new byte[] { 0, (byte)name.Length }, 0, 2);          // string length
        body.Write(name, 0, name.Length);
        body.Write(new byte[] { 0x3F, 0xC0, 0, 0, 2 }, 0, 5);           // float 1.5, bool

        Message message = read(body.ToArray());

        Assert.Equal(258L, message.UserID);
        Assert.Equal(-2, message.ReadInt());
        Assert.Equal(300, message.ReadShort());
        Assert.Equal("坦克", message.ReadString());
        Assert.Equal(1.5f, message.ReadFloat());
        Assert.True(message.ReadBool());
    }
}
