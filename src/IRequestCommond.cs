/*
 * Write overloads for seven types, int, long, float, byte, ushort, string and bool, each also
 * accepting an IList of that type.
 */
using System.Collections.Generic;

public interface IRequestCommond
{
	void Write(int i);

	void Write(IList<int> list);

	void Write(long l);

	void Write(IList<long> list);

	void Write(float f);

	void Write(IList<float> list);

	void Write(byte b);

	void Write(IList<byte> list);

	void Write(ushort u);

	void Write(IList<ushort> list);

	void Write(string str);

	void Write(IList<string> list);

	void Write(bool b);

	void Write(IList<bool> list);
}
