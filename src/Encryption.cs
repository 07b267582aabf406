/*
 * Routes string encryption and decryption to the AES or Rijndael helper chosen by
 * Game.ENCRYPTION_MODE, and wraps standard Base64 conversion with optional URL escaping.
 */
using UnityEngine;
using System;

public static class Encryption
{
  public static string Encrypt(string message)
  {
    switch(Game.ENCRYPTION_MODE)
    {
      case EncryptionMode.AES:
        return EncryptionAES.Encrypt(message);
      case EncryptionMode.Rijndael:
        return EncryptionRijndael.Encrypt(message);
      // An unknown mode logs an error and returns an empty string instead of throwing.
      default:
        Debug.LogError("(Encryption) - Error: Unknown Encryption mode: " + Game.ENCRYPTION_MODE);
        return string.Empty;
    }
  }

  public static string Decrypt(string message)
  {
    switch (Game.ENCRYPTION_MODE)
    {
      case EncryptionMode.AES:
        return EncryptionAES.Decrypt(message);
      case EncryptionMode.Rijndael:
        return EncryptionRijndael.Decrypt(message);
      default:
        Debug.LogError("(Encryption) - Error: Unknown Encryption mode: " + Game.ENCRYPTION_MODE);
        return string.Empty;
    }
  }

  /// <summary>
  /// URL-escapes the Base64 text so '+', '/' and '=' survive in a URL; Base64UrlDecode undoes the
  /// two steps in reverse order.
  /// </summary>
  public static string Base64UrlEncode(byte[] text)
  {
    return WWW.EscapeURL(Base64Encode(text));
  }

  public static byte[] Base64UrlDecode(string text)
  {
    return Base64Decode(WWW.UnEscapeURL(text));
  }

  public static byte[] Base64Decode(string text)
  {
    return Convert.FromBase64String(text);
  }

  public static string Base64Encode(byte[] text)
  {
    return Convert.ToBase64String(text);
  }
}
