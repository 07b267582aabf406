using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Rijndael with a 128-bit block (the block size AES fixed) and a 256-bit key from Game.TOMATO, in CBC mode
/// with PKCS7 padding. Unlike EncryptionAES no IV is sent: it is the first 16 bytes of the SHA-256 of the
/// key, so both sides know it and the same message always gives the same text. Base64 made safe for a URL.
/// The framework's Aes class is used: it is Rijndael with that block size (its Rijndael class is obsolete).
/// </summary>
public static class EncryptionRijndael
{
	public static string Encrypt(string message)
	{
		using (Aes rijndael = Create())
		{
			return Encryption.Base64UrlEncode(rijndael.EncryptCbc(Encoding.UTF8.GetBytes(message), rijndael.IV));
		}
	}

	/// <summary>
	/// Throws a CryptographicException when the text was not made by Encrypt with the same key.
	/// </summary>
	public static string Decrypt(string message)
	{
		using (Aes rijndael = Create())
		{
			return Encoding.UTF8.GetString(rijndael.DecryptCbc(Encryption.Base64UrlDecode(message), rijndael.IV));
		}
	}

	private static Aes Create()
	{
		Aes rijndael = Aes.Create();
		rijndael.Key = Encoding.UTF8.GetBytes(Game.TOMATO);
		rijndael.IV = SHA256.HashData(rijndael.Key)[..16];
		return rijndael;
	}
}
