// Stand-in for FileEncodingLib: the XOR the game stores its settings, notice and resource-list
// files with. The same call encodes and decodes.
namespace FileEncodingLib
{
    public static class EncodeFile
    {
        static readonly byte[] Key = { 0x54, 0x61, 0x6E, 0x6B, 0x21, 0x3F };

        /// <summary>XORs every byte with the repeating key; applying it twice gives the input back.</summary>
        public static byte[] EncryptXORAll(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = (byte)(data[i] ^ Key[i % Key.Length]);
            }
            return result;
        }
    }
}
