/// <summary>
/// The cipher Encryption uses (Game.ENCRYPTION_MODE): AES with a random IV sent along, or Rijndael with an IV
/// taken from the key.
/// </summary>
public enum EncryptionMode {
	AES,
	Rijndael,
}
