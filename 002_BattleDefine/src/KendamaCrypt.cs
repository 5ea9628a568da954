/*
 * Encrypts and decrypts text for server exchange with AES-128 in CBC mode and PKCS7 padding,
 * carried as uppercase hex. GetCryptedKey picks a constant by SVO.server_define_type, and
 * DecryptKey turns it into the key string, which is UTF-8 encoded; it must yield 16 bytes to fit
 * the 128-bit key size. EnCrypt draws a fresh random IV on every call. Decrypt returns text
 * starting with "{" unchanged and otherwise takes the IV from the first 16 decoded bytes.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class KendamaCrypt
{
	// ★本番コンシューマキー
	private const string ProdAesKey = "PROD_AES_KEY_PLACEHOLDER";
	// ★検証コンシューマキー
	private const string DevAesKey = "DEV_AES_KEY_PLACEHOLDER";
    private const string Passcode = "PASSCODE_PLACEHOLDER";
    private const int IV_LENGTH = 16;

    /// <summary>
    /// Live gets one constant; every other type, listed or not, falls through to the other.
    /// </summary>
    private string GetCryptedKey()
    {
        switch (SVO.server_define_type)
        {
            case ServerDefineType.Live:
                return ProdAesKey;
            case ServerDefineType.Dev3:
            case ServerDefineType.Dev4:
            case ServerDefineType.Stage:
            case ServerDefineType.Stage2:
            case ServerDefineType.Stage3:
            case ServerDefineType.Stage4:
            case ServerDefineType.Stage5:
            case ServerDefineType.Stage6:
            case ServerDefineType.Stage7:
            case ServerDefineType.Stage8:
            case ServerDefineType.Stage9:
            case ServerDefineType.Stage10:
            case ServerDefineType.Staging2:
                return DevAesKey;
            default:
                return DevAesKey;
        }
    }

    /// <summary>
    /// The input is read as 3-digit decimal groups, one byte each, so a 6-character input gives 2
    /// bytes; leftover characters past a multiple of 3 are ignored, and a group above 255 makes
    /// byte.Parse throw.
    /// </summary>
    private string DecryptKey(string cryptKey)
    {
        byte[] pass = Encoding.ASCII.GetBytes(Passcode);
        byte[] tmp = new byte[cryptKey.Length / 3];

        for (int i = 0; i < cryptKey.Length / 3; i++) {
            tmp[i] = byte.Parse(cryptKey.Substring(i * 3, 3));
        }

        // j runs 1..pass.Length and wraps to 1, so the passcode repeats; with a 4-byte passcode,
        // bytes 0..5 are XORed with pass[0], pass[1], pass[2], pass[3], pass[0], pass[1].
        int j = 0;
        for (int i = 0; i < tmp.Length; i++) {
            if (j < pass.Length) {
                j++;
            }
            else {
                j = 1;
            }
            tmp[i] = (byte)(tmp[i] ^ pass[j - 1]);
        }
        return Encoding.ASCII.GetString(tmp);
    }
    /// <summary>
    /// 暗号化
    /// </summary>
    /// <param name="plainText">平文(レスポンス)</param>
    public string EnCrypt(string plainText)
    {
        var rij = new RijndaelManaged();
        rij.BlockSize = 128;
        rij.KeySize = 128;
        rij.Padding = PaddingMode.PKCS7;
        rij.Mode = CipherMode.CBC;
        rij.Key = System.Text.Encoding.UTF8.GetBytes(DecryptKey(GetCryptedKey()));

        byte[] orig_plaintext = System.Text.Encoding.UTF8.GetBytes(plainText);
        //IVに使用するランダムな文字列
        byte[] pseudo_iv = new byte[IV_LENGTH];
        using (var rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(pseudo_iv);
        }
        rij.IV = pseudo_iv;

        var encryptor = rij.CreateEncryptor();

        var ms = new System.IO.MemoryStream();
        var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);

        // The random IV is written in front of the plaintext and encrypted with it; 10 plaintext
        // bytes become 26 bytes, padded to 32, giving 64 hex characters.
        byte[] output_text = new byte[IV_LENGTH + orig_plaintext.Length];

        Array.Copy(pseudo_iv, output_text, IV_LENGTH);
        Array.Copy(orig_plaintext, 0, output_text, IV_LENGTH, orig_plaintext.Length);

        cs.Write(output_text, 0, output_text.Length);
        cs.FlushFinalBlock();

        byte[] cryptBinary = ms.ToArray();

        // BitConverter gives dash-separated pairs such as "AB-CD"; removing the dashes leaves two
        // uppercase hex digits per byte.
        string cryptText = System.BitConverter.ToString(cryptBinary).Replace("-", string.Empty);

        return cryptText;
    }
    /// <summary>
    /// 復号化
    /// </summary>
    /// <param name="cryptText">暗号文(リクエスト)</param>
    public string Decrypt(string cryptText)
    {
        // Text that already starts like a JSON object is passed through undecrypted.
        if (cryptText.StartsWith("{")) {
            return cryptText;
        }

        // Two hex characters make one byte, and an odd trailing character is dropped; the input
        // must decode to at least 16 bytes for the IV copy below.
        int length = cryptText.Length / 2;
        byte[] tmp = new byte[length];
        int j = 0;

        for (int i = 0; i < length; i++)
        {
            tmp[i] = Convert.ToByte(cryptText.Substring(j, 2), 16);
            j = j + 2;
        }

        var rij = new RijndaelManaged();
        rij.BlockSize = 128;
        rij.KeySize = 128;
        rij.Padding = PaddingMode.PKCS7;
        rij.Mode = CipherMode.CBC;
        rij.Key = Encoding.UTF8.GetBytes(DecryptKey(GetCryptedKey()));

        byte[] pseudo_iv = new byte[IV_LENGTH];
        Array.Copy(tmp, pseudo_iv, IV_LENGTH);
        rij.IV = pseudo_iv;

        byte[] encryptedBinary = new byte[tmp.Length - IV_LENGTH];
        Array.Copy(tmp, IV_LENGTH, encryptedBinary, 0, tmp.Length - IV_LENGTH);

        var decryptor = rij.CreateDecryptor();
        // Decrypted output is never longer than its ciphertext, so this buffer is big enough; the
        // loop reads until the stream ends, and total is the length left after padding is removed.
        byte[] plain = new byte[encryptedBinary.Length];
        var ms = new MemoryStream(encryptedBinary);
        var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);

        int total = 0;
        int read;
        while (total < plain.Length && (read = cs.Read(plain, total, plain.Length - total)) > 0) { total += read; }
        return Encoding.UTF8.GetString(plain, 0, total);
    }
}
