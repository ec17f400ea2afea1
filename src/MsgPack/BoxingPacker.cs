/*
 * Converts boxed .NET values to and from MessagePack without a schema. Pack checks the type of the
 * value and writes a nil, a primitive, a map for an IDictionary or a KeyValuePair array, or an
 * array, and recurses into the elements. Unpack reads one token and rebuilds it as boxed numbers,
 * bools, null, byte[] for raw data, object[] for arrays and Dictionary<object, object> for maps.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;


namespace MsgPack
{
	public class BoxingPacker
	{
		/// <summary>
		/// The open generic KeyValuePair&lt;,&gt;; it is compared with array element types so that
		/// pair arrays of any key and value type can be found.
		/// </summary>
		static readonly Type KeyValuePairDefinitionType;

		static BoxingPacker()
		{
			KeyValuePairDefinitionType = typeof(KeyValuePair<object, object>).GetGenericTypeDefinition();
		}

		public void Pack(Stream strm, object o)
		{
			MsgPackWriter writer = new MsgPackWriter(strm);
			this.Pack(writer, o);
		}

		public byte[] Pack(object o)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				this.Pack(ms, o);

				return ms.ToArray();
			}
		}

		private void Pack(MsgPackWriter writer, object o)
		{
			if (o == null)
			{
				writer.WriteNil();
				return;
			}

			Type type = o.GetType();

			// Only the listed primitive types are supported; others, such as char, throw
			// NotSupportedException.
			if (type.IsPrimitive)
			{
				if (type.Equals(typeof(int)))
				{
					writer.Write((int)o);
				}
				else if (type.Equals(typeof(uint)))
				{
					writer.Write((uint)o);
				}
				else if (type.Equals(typeof(float)))
				{
					writer.Write((float)o);
				}
				else if (type.Equals(typeof(double)))
				{
					writer.Write((double)o);
				}
				else if (type.Equals(typeof(long)))
				{
					writer.Write((long)o);
				}
				else if (type.Equals(typeof(ulong)))
				{
					writer.Write((ulong)o);
				}
				else if (type.Equals(typeof(bool)))
				{
					writer.Write((bool)o);
				}
				else if (type.Equals(typeof(byte)))
				{
					writer.Write((byte)o);
				}
				else if (type.Equals(typeof(sbyte)))
				{
					writer.Write((sbyte)o);
				}
				else if (type.Equals(typeof(short)))
				{
					writer.Write((short)o);
				}
				else if (type.Equals(typeof(ushort)))
				{
					writer.Write((ushort)o);
				}
				else
				{
					throw new NotSupportedException();
				}

				return;
			}

			// Checked before arrays, and each entry is written as a key followed by its value,
			// which matches the map layout that Unpack reads.
			if (o is IDictionary)
			{
				IDictionary dic = (IDictionary)o;

				writer.WriteMapHeader(dic.Count);

				foreach (DictionaryEntry pair in dic)
				{
					this.Pack(writer, pair.Key);
					this.Pack(writer, pair.Value);
				}

				return;
			}

			if (type.IsArray)
			{
				Array array = (Array)o;

				Type elementType = type.GetElementType();

				// An array of KeyValuePair is written as a map, with Key and Value read through
				// reflection, so it unpacks as a dictionary and not as an array.
				if (elementType.IsGenericType && elementType.GetGenericTypeDefinition().Equals(KeyValuePairDefinitionType))
				{
					PropertyInfo key = elementType.GetProperty("Key");
					PropertyInfo value = elementType.GetProperty("Value");

					writer.WriteMapHeader(array.Length);

					for (int i = 0; i < array.Length; i++)
					{
						object entry = array.GetValue(i);

						this.Pack(writer, key.GetValue(entry, null));
						this.Pack(writer, value.GetValue(entry, null));
					}

					return;
				}

				writer.WriteArrayHeader(array.Length);

				for (int i = 0; i < array.Length; i++)
				{
					this.Pack(writer, array.GetValue(i));
				}

				return;
			}
		}

		public object Unpack(Stream strm)
		{
			MsgPackReader reader = new MsgPackReader(strm);
			return this.Unpack(reader);
		}

		public object Unpack(byte[] buf, int offset, int size)
		{
			using (MemoryStream ms = new MemoryStream(buf, offset, size))
			{
				return this.Unpack(ms);
			}
		}

		public object Unpack(byte[] buf)
		{
			return this.Unpack(buf, 0, buf.Length);
		}

		private object Unpack(MsgPackReader reader)
		{
			// Read returning false means the stream ended before a token was complete, and that is
			// reported as a format error.
			if (!reader.Read())
			{
				throw new FormatException();
			}

			switch (reader.Type)
			{
				case TypePrefixes.Int8:
				case TypePrefixes.Int16:
				case TypePrefixes.Int32:
				case TypePrefixes.NegativeFixNum:
				case TypePrefixes.PositiveFixNum:
					// All of these signed encodings unpack to the same ValueSigned type, so the
					// original width, for example short, is not kept.
					return reader.ValueSigned;

				case TypePrefixes.Int64:
					return reader.ValueSigned64;

				case TypePrefixes.UInt8:
				case TypePrefixes.UInt16:
				case TypePrefixes.UInt32:
					return reader.ValueUnsigned;

				case TypePrefixes.UInt64:
					return reader.ValueUnsigned64;

				case TypePrefixes.True:
					return true;

				case TypePrefixes.False:
					return false;

				case TypePrefixes.Float:
					return reader.ValueFloat;

				case TypePrefixes.Double:
					return reader.ValueDouble;

				case TypePrefixes.Nil:
					return null;

				case TypePrefixes.Raw16:
				case TypePrefixes.Raw32:
				case TypePrefixes.FixRaw:
					{
						// Raw data comes back as bytes and is never decoded to a string; the
						// caller must decode it.
						byte[] buf = new byte[reader.Length];
						reader.ReadValueRaw(buf, 0, buf.Length);
						return buf;
					}

				case TypePrefixes.Array16:
				case TypePrefixes.Array32:
				case TypePrefixes.FixArray:
					{
						object[] array = new object[reader.Length];

						for (int i = 0; i < array.Length; i++)
						{
							array[i] = this.Unpack(reader);
						}

						return array;
					}

				case TypePrefixes.Map16:
				case TypePrefixes.Map32:
				case TypePrefixes.FixMap:
					{
						// Add throws ArgumentException when a key appears twice in the map; a null
						// key makes it throw as well.
						IDictionary<object, object> dic = new Dictionary<object, object>((int)reader.Length);

						int count = (int)reader.Length;

						for (int i = 0; i < count; i++)
						{
							object key = this.Unpack(reader);
							object value = this.Unpack(reader);

							dic.Add(key, value);
						}

						return dic;
					}
			}

			// Reached for any type prefix that is not listed above.
			throw new FormatException();
		}
	}
}
