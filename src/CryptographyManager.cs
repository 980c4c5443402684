/*
 * Generates random passwords and encrypts strings. EncryptString hashes the password with SHA-256
 * into a 32-byte AES key, encrypts the UTF-8 text in CBC mode and returns URL-safe Base64.
 * DecryptString reverses each step with the same key derivation and 16-byte IV, so text only
 * decrypts with the password used to encrypt it.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;

public class CryptographyManager
{
    private const string _passwordDictionary = "ABCDEFGHIJKLMOPQRSTUVWXYZabcdefjhijklmnopqrstuvwxyz0123456789";
    private const string _dictBase64 = "abcdefghijklmnopqrstuvwxyz1234567890/+=";

    /// <summary>
    /// Returns the 16-byte MD5 of the ASCII bytes as 32 upper-case hex characters, built by
    /// StringComposer.
    /// </summary>
    private string CalculateMD5Hash(string input)
    {

        MD5 md5 = System.Security.Cryptography.MD5.Create();
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);
        return StringComposer(hash);
    }

    private string StringComposer(byte[] hash)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString();
    }

    public string GeneratePassword()
    {
        string password = string.Empty;
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
        {
            byte[] buffer = new byte[4];
            // Eight characters, each chosen by a random 32-bit value modulo the dictionary length;
            // for example 125 % 61 = 3 selects 'D'.
            for (int i = 0; i < 8; i++)
            {
                rng.GetBytes(buffer);
                uint value = BitConverter.ToUInt32(buffer, 0);
                password += _passwordDictionary[(int)(value % (uint)_passwordDictionary.Length)];
            }
        }
        return password;
    }

    public string EncryptString(string plainText, string password)
    {
        SHA256 mySHA256 = SHA256Managed.Create();

        byte[] key = mySHA256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(password));
        // DecryptString builds the same 16-byte IV, so ciphertext made here decrypts there with
        // the same password.
        byte[] iv = new byte[16];

        Aes aes_encryption = Aes.Create();
        aes_encryption.Mode = CipherMode.CBC;
        aes_encryption.Key = key;
        aes_encryption.IV = iv;

        MemoryStream memoryStream = new MemoryStream();

        // создаем поток шифрования
        ICryptoTransform transform = aes_encryption.CreateEncryptor();
        CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
        byte[] secretBytes = System.Text.Encoding.UTF8.GetBytes(plainText);

        cryptoStream.Write(secretBytes, 0, secretBytes.Length); // шифруем строку

        // FlushFinalBlock writes the padded last block: a 5-byte plaintext becomes one 16-byte
        // block, which is 24 Base64 characters.
        cryptoStream.FlushFinalBlock();

        byte[] encryptedBytes = memoryStream.ToArray();

        memoryStream.Close();
        cryptoStream.Close();

        string encrypted = Convert.ToBase64String(encryptedBytes, 0, encryptedBytes.Length);
        // Swapping '+' and '/' for '-' and '_' keeps the result usable in URLs and file names, and
        // DecryptString maps them back.
        encrypted = encrypted.Replace('+', '-');
        encrypted = encrypted.Replace('/', '_');

        return encrypted;
    }



    /// <summary>
    /// Walks from the end so that a removal never shifts characters still to be checked, and drops
    /// anything other than letters, digits, '/', '+' and '='.
    /// </summary>
    private string RemoveCrapBase64(string s)
    {
        for (int i = s.Length - 1; i >= 0; i--)
        {
            if (!isBase64Symbol(s[i]))
                s = s.Remove(i, 1);
        }
        return s;
    }

    private bool isBase64Symbol(char c)
    {
        return _dictBase64.Contains(c.ToString().ToLower());
    }



 

    // Расшифровка строки

    public string DecryptString(string cipherText, string password)
    {
        SHA256 mySHA256 = SHA256Managed.Create();
        byte[] key = mySHA256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(password));

        byte[] iv = new byte[16];
       

        Aes aes_encryption = Aes.Create();
        aes_encryption.Mode = CipherMode.CBC;
        aes_encryption.Key = key;
        aes_encryption.IV = iv;

        MemoryStream memoryStream = new MemoryStream();

        // создаем поток дешифрования
        ICryptoTransform transform = aes_encryption.CreateDecryptor();
        CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);


        string plainText = string.Empty;
        // The reverse mapping has to run before RemoveCrapBase64, which would otherwise strip '-'
        // and '_'.
        cipherText = cipherText.Replace('_', '/');
        cipherText = cipherText.Replace('-', '+');

        cipherText = RemoveCrapBase64(cipherText);

        // Malformed Base64 makes FromBase64String throw, and a wrong password usually makes
        // FlushFinalBlock throw on bad padding.
        byte[] cipherBytes = Convert.FromBase64String(cipherText);

        cryptoStream.Write(cipherBytes, 0, cipherBytes.Length); // дешифруем строку

        cryptoStream.FlushFinalBlock();

        byte[] plainBytes = memoryStream.ToArray();

        plainText = Encoding.UTF8.GetString(plainBytes, 0, plainBytes.Length);
        
        return plainText;
    }

}
