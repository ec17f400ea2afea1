// Stand-in for the MsgPack library's MsgPackReader: reads msgpack values one at a time.
using System;
using System.IO;

namespace MsgPack
{
	public class MsgPackReader
	{
		Stream strm;

		public TypePrefixes Type { get; private set; }
		public int ValueSigned { get; private set; }
		public long ValueSigned64 { get; private set; }
		public uint ValueUnsigned { get; private set; }
		public ulong ValueUnsigned64 { get; private set; }
		public float ValueFloat { get; private set; }
		public double ValueDouble { get; private set; }
		public uint Length { get; private set; }

		public MsgPackReader(Stream strm)
		{
			this.strm = strm;
		}

		ulong ReadBE(int size)
		{
			ulong x = 0;
			for (int i = 0; i < size; i++)
			{
				int b = strm.ReadByte();
				if (b < 0) throw new FormatException();
				x = (x << 8) | (uint)b;
			}
			return x;
		}

		public bool Read()
		{
			int b = strm.ReadByte();
			if (b < 0) return false;
			if (b <= 0x7f) { Type = TypePrefixes.PositiveFixNum; ValueSigned = b; }
			else if (b >= 0xe0) { Type = TypePrefixes.NegativeFixNum; ValueSigned = (sbyte)b; }
			else if (b <= 0x8f) { Type = TypePrefixes.FixMap; Length = (uint)(b & 0x0f); }
			else if (b <= 0x9f) { Type = TypePrefixes.FixArray; Length = (uint)(b & 0x0f); }
			else if (b <= 0xbf) { Type = TypePrefixes.FixRaw; Length = (uint)(b & 0x1f); }
			else
			{
				Type = (TypePrefixes)b;
				switch (Type)
				{
					case TypePrefixes.Float: ValueFloat = BitConverter.Int32BitsToSingle((int)ReadBE(4)); break;
					case TypePrefixes.Double: ValueDouble = BitConverter.Int64BitsToDouble((long)ReadBE(8)); break;
					case TypePrefixes.UInt8: ValueUnsigned = (uint)ReadBE(1); break;
					case TypePrefixes.UInt16: ValueUnsigned = (uint)ReadBE(2); break;
					case TypePrefixes.UInt32: ValueUnsigned = (uint)ReadBE(4); break;
					case TypePrefixes.UInt64: ValueUnsigned64 = ReadBE(8); break;
					case TypePrefixes.Int8: ValueSigned = (sbyte)ReadBE(1); break;
					case TypePrefixes.Int16: ValueSigned = (short)ReadBE(2); break;
					case TypePrefixes.Int32: ValueSigned = (int)ReadBE(4); break;
					case TypePrefixes.Int64: ValueSigned64 = (long)ReadBE(8); break;
					case TypePrefixes.Raw16:
					case TypePrefixes.Array16:
					case TypePrefixes.Map16: Length = (uint)ReadBE(2); break;
					case TypePrefixes.Raw32:
					case TypePrefixes.Array32:
					case TypePrefixes.Map32: Length = (uint)ReadBE(4); break;
				}
			}
			return true;
		}

		public int ReadValueRaw(byte[] buf, int offset, int count)
		{
			int done = 0;
			while (done < count)
			{
				int n = strm.Read(buf, offset + done, count - done);
				if (n <= 0) throw new FormatException();
				done += n;
			}
			return done;
		}
	}
}
