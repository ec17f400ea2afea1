/*
 * Saves an object with BinaryFormatter to a file under Application.persistentDataPath, optionally
 * AES-encrypted with the fixed file key and IV, and Load reverses the steps. EncryptPublic uses a
 * separate fixed key with a random IV made once per process and exposed in hex as HexIV.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

public static class GrSerializer {
	private const string FILE_KEY = "k7Qm2Xw9Lp4Rt8Zc3Vb6Nh1Js5Fd0Gae";
	private const string FILE_IV = "Tq3Wm8Xe1Rk6Zp4L";
	private const string PUBLIC_KEY = "Hs4Ny7Bd2Kq9Uv5Ew1Mc8Tf3Lg6Pz0Ra";

	private static byte[] publicIV;
	public static string HexIV;

	private static string FilePath(string key, string path){
		// Path and key are joined with nothing between them: path "save/" with key "data" gives
		// ".../save/data", but path "save" gives ".../savedata".
		return Application.persistentDataPath + "/" + path + key;
	}

	public static void CheckPath(string path){
		Directory.CreateDirectory(Application.persistentDataPath + "/" + path);
	}

	public static bool ExistsFile(string key, string path){
		return File.Exists(FilePath(key, path));
	}

	public static DateTime GetLastWriteTimeUtc(string key, string path){
		return File.GetLastWriteTimeUtc(FilePath(key, path));
	}

	public static void Save(string key, string path, object obj, bool encrypt){
		CheckPath(path);
		MemoryStream ms = new MemoryStream();
		new BinaryFormatter().Serialize(ms, obj);
		byte[] data = ms.ToArray();
		if (encrypt){
			data = Crypt(data, Encoding.ASCII.GetBytes(FILE_KEY), Encoding.ASCII.GetBytes(FILE_IV), true);
		}
		File.WriteAllBytes(FilePath(key, path), data);
	}

	public static T Load<T>(string key, string path, bool encrypt){
		// A missing file yields default(T), which is null for a class. The encrypt flag must match
		// the one used when saving.
		if (!ExistsFile(key, path)){
			return default(T);
		}
		byte[] data = File.ReadAllBytes(FilePath(key, path));
		if (encrypt){
			data = Crypt(data, Encoding.ASCII.GetBytes(FILE_KEY), Encoding.ASCII.GetBytes(FILE_IV), false);
		}
		return (T)new BinaryFormatter().Deserialize(new MemoryStream(data));
	}

	public static string GetMD5String(string str){
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(str)));
	}

	public static void CheckKeyIV(){
		if (publicIV == null){
			// Made only on the first call, so every later EncryptPublic shares one IV. HexIV holds
			// it as 32 lower-case hex digits.
			publicIV = RandomNumberGenerator.GetBytes(16);
			HexIV = Convert.ToHexStringLower(publicIV);
		}
	}

	public static byte[] EncryptPublic(byte[] data){
		CheckKeyIV();
		return Crypt(data, Encoding.ASCII.GetBytes(PUBLIC_KEY), publicIV, true);
	}

	private static byte[] Crypt(byte[] data, byte[] key, byte[] iv, bool encrypt){
		using (Aes aes = Aes.Create()){
			// Aes.Create defaults to CBC with PKCS7 padding, so encrypted output is padded to
			// whole 16-byte blocks.
			ICryptoTransform t = encrypt ? aes.CreateEncryptor(key, iv) : aes.CreateDecryptor(key, iv);
			return t.TransformFinalBlock(data, 0, data.Length);
		}
	}
}
