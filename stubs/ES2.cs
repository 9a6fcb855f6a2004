// Working replacement for Easy Save 2 (ES2), written from its callers: Exists, Save and Load of int
// and float values. A path is "file?tag=name&encrypt=true&password=P"; the file lives in
// Application.persistentDataPath and holds one "tag=value" line per tag (no tag: the untagged
// value). With encrypt=true the value is stored AES-encrypted under a key derived from the password.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ES2 {
	public static bool Exists (string path) {
		string file, tag;
		Parse(path, out file, out tag);
		return Read(file).ContainsKey(tag);
	}

	public static void Save<T> (T value, string path) {
		string file, tag;
		string password = Parse(path, out file, out tag);
		string text = Convert.ToString(value, CultureInfo.InvariantCulture);
		Dictionary<string, string> values = Read(file);
		values[tag] = password == null ? text : Encrypt(text, password);
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(file, values.Select(v => v.Key + "=" + v.Value));
	}

	public static T Load<T> (string path) {
		string file, tag, text;
		string password = Parse(path, out file, out tag);
		if (!Read(file).TryGetValue(tag, out text)) {
			return default(T);
		}
		if (password != null) {
			text = Decrypt(text, password);
		}
		return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Splits a path into its file and tag, and gives the password when the value is encrypted.
	/// </summary>
	static string Parse (string path, out string file, out string tag) {
		string[] parts = path.Split('?');
		file = Path.Combine(Application.persistentDataPath, parts[0]);
		Dictionary<string, string> settings = parts.Length < 2 ? new Dictionary<string, string>()
			: parts[1].Split('&').Select(s => s.Split('=')).ToDictionary(s => s[0], s => s[1]);
		tag = settings.ContainsKey("tag") ? settings["tag"] : string.Empty;
		return settings.ContainsKey("encrypt") && settings["encrypt"] == "true" ? settings["password"] : null;
	}

	static Dictionary<string, string> Read (string file) {
		if (!File.Exists(file)) {
			return new Dictionary<string, string>();
		}
		return File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
	}

	static Aes Cipher (string password) {
		Aes aes = Aes.Create();
		aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(password));
		return aes;
	}

	static string Encrypt (string text, string password) {
		using (Aes aes = Cipher(password)) {
			return Convert.ToBase64String(aes.IV.Concat(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV)).ToArray());
		}
	}

	static string Decrypt (string text, string password) {
		byte[] data = Convert.FromBase64String(text);
		using (Aes aes = Cipher(password)) {
			return Encoding.UTF8.GetString(aes.DecryptCbc(data.Skip(16).ToArray(), data.Take(16).ToArray()));
		}
	}
}
