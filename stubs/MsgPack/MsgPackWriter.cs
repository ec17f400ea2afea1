// Stand-in for the MsgPack library's MsgPackWriter: writes values in the msgpack format.
using System;
using System.IO;
using System.Text;

namespace MsgPack
{
	public class MsgPackWriter
	{
		Stream strm;

		public MsgPackWriter(Stream strm)
		{
			this.strm = strm;
		}

		void WriteBE(TypePrefixes prefix, ulong x, int size)
		{
			strm.WriteByte((byte)prefix);
			for (int i = size - 1; i >= 0; i--)
			{
				strm.WriteByte((byte)(x >> (i * 8)));
			}
		}

		public void WriteNil() { strm.WriteByte((byte)TypePrefixes.Nil); }
		public void Write(bool x) { strm.WriteByte((byte)(x ? TypePrefixes.True : TypePrefixes.False)); }
		public void Write(byte x) { Write((uint)x); }
		public void Write(ushort x) { Write((uint)x); }
		public void Write(sbyte x) { Write((int)x); }
		public void Write(short x) { Write((int)x); }
		public void Write(float x) { WriteBE(TypePrefixes.Float, (uint)BitConverter.SingleToInt32Bits(x), 4); }
		public void Write(double x) { WriteBE(TypePrefixes.Double, (ulong)BitConverter.DoubleToInt64Bits(x), 8); }

		public void Write(int x)
		{
			if (x >= -32 && x <= 127) strm.WriteByte((byte)x);
			else if (x >= sbyte.MinValue && x <= sbyte.MaxValue) WriteBE(TypePrefixes.Int8, (ulong)x, 1);
			else if (x >= short.MinValue && x <= short.MaxValue) WriteBE(TypePrefixes.Int16, (ulong)x, 2);
			else WriteBE(TypePrefixes.Int32, (ulong)x, 4);
		}

		public void Write(long x)
		{
			if (x >= int.MinValue && x <= int.MaxValue) Write((int)x);
			else WriteBE(TypePrefixes.Int64, (ulong)x, 8);
		}

		public void Write(uint x)
		{
			if (x <= 127) strm.WriteByte((byte)x);
			else if (x <= byte.MaxValue) WriteBE(TypePrefixes.UInt8, x, 1);
			else if (x <= ushort.MaxValue) WriteBE(TypePrefixes.UInt16, x, 2);
			else WriteBE(TypePrefixes.UInt32, x, 4);
		}

		public void Write(ulong x)
		{
			if (x <= uint.MaxValue) Write((uint)x);
			else WriteBE(TypePrefixes.UInt64, x, 8);
		}

		void WriteHeader(int n, TypePrefixes fix, int fixMax, TypePrefixes p16, TypePrefixes p32)
		{
			if (n <= fixMax) strm.WriteByte((byte)((int)fix | n));
			else if (n <= ushort.MaxValue) WriteBE(p16, (ulong)n, 2);
			else WriteBE(p32, (ulong)n, 4);
		}

		public void WriteMapHeader(int n) { WriteHeader(n, TypePrefixes.FixMap, 15, TypePrefixes.Map16, TypePrefixes.Map32); }
		public void WriteArrayHeader(int n) { WriteHeader(n, TypePrefixes.FixArray, 15, TypePrefixes.Array16, TypePrefixes.Array32); }

		public void Write(string x)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(x);
			WriteHeader(bytes.Length, TypePrefixes.FixRaw, 31, TypePrefixes.Raw16, TypePrefixes.Raw32);
			strm.Write(bytes, 0, bytes.Length);
		}
	}
}
