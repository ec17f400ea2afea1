// Stand-in for the MsgPack library's ObjectPacker: packs null, primitives, strings, maps and arrays (other objects write nothing).
using System;
using System.IO;
using System.Collections;

namespace MsgPack
{
	public class ObjectPacker
	{
		public byte[] Pack(object o)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Pack(new MsgPackWriter(ms), o);
				return ms.ToArray();
			}
		}

		void Pack(MsgPackWriter writer, object o)
		{
			switch (o)
			{
				case null: writer.WriteNil(); break;
				case string x: writer.Write(x); break;
				case int x: writer.Write(x); break;
				case uint x: writer.Write(x); break;
				case float x: writer.Write(x); break;
				case double x: writer.Write(x); break;
				case long x: writer.Write(x); break;
				case ulong x: writer.Write(x); break;
				case bool x: writer.Write(x); break;
				case byte x: writer.Write(x); break;
				case sbyte x: writer.Write(x); break;
				case short x: writer.Write(x); break;
				case ushort x: writer.Write(x); break;
				case IDictionary dic:
					writer.WriteMapHeader(dic.Count);
					foreach (DictionaryEntry pair in dic)
					{
						Pack(writer, pair.Key);
						Pack(writer, pair.Value);
					}
					break;
				case Array array:
					writer.WriteArrayHeader(array.Length);
					foreach (object item in array)
					{
						Pack(writer, item);
					}
					break;
			}
		}
	}
}
