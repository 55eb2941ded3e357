using System;
using System.Security.Cryptography;
using System.Text;

// Signs what is sent to the game server and checks what comes back: the hash is the HMAC-SHA256
// of the json text (UTF-8) under the game's key, as lowercase hex.
public static class Hasher
{
	private const string key = "game-stand-in-signing-key";

	public static string HashWWW(string json) {
		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key))) {
			byte[] digest = hmac.ComputeHash(Encoding.UTF8.GetBytes(json));
			return Convert.ToHexString(digest).ToLowerInvariant();
		}
	}

	// A reply without its json or its hash is not signed
	public static bool IsHashOf(string json, string hash) {
		if (json == null || hash == null) {
			return false;
		}
		return string.Equals(HashWWW(json), hash, StringComparison.OrdinalIgnoreCase);
	}
}
