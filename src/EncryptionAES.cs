using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-256 in CBC mode with PKCS7 padding, keyed by Game.TOMATO (32 characters, so 32 bytes of UTF-8).
/// Every message gets a fresh random 16-byte IV, which goes in front of the cipher text; the whole is
/// Base64 made safe for a URL. The same message therefore encrypts differently each time.
/// </summary>
public static class EncryptionAES
{
	private const int IV_SIZE = 16;

	public static string Encrypt(string message)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = Encoding.UTF8.GetBytes(Game.TOMATO);
			byte[] iv = RandomNumberGenerator.GetBytes(IV_SIZE);
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(message), iv);

			byte[] result = new byte[IV_SIZE + cipher.Length];
			Buffer.BlockCopy(iv, 0, result, 0, IV_SIZE);
			Buffer.BlockCopy(cipher, 0, result, IV_SIZE, cipher.Length);
			return Encryption.Base64UrlEncode(result);
		}
	}

	/// <summary>
	/// Gives back what Encrypt was given. Only the padding is checked: another key or a change near the
	/// end mostly throws a CryptographicException, while a change elsewhere, such as to the first byte
	/// (the IV), gives wrong text and no exception.
	/// </summary>
	public static string Decrypt(string message)
	{
		byte[] data = Encryption.Base64UrlDecode(message);

		using (Aes aes = Aes.Create())
		{
			aes.Key = Encoding.UTF8.GetBytes(Game.TOMATO);
			byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, IV_SIZE, data.Length - IV_SIZE), new ReadOnlySpan<byte>(data, 0, IV_SIZE));
			return Encoding.UTF8.GetString(plain);
		}
	}
}
