/// <summary>
/// Two encryption modes with fixed, non-consecutive values 0 and 10.
/// </summary>
public enum EncryptionMode
{
	PayloadEncryption = 0,
	DatagramEncryption = 10
}
