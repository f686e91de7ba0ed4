/*
 * Provides AES string encryption and decryption plus a hex MD5 helper. Encrypt and Decrypt use
 * Rijndael in CBC mode with PKCS7 padding, the same fixed IV string, and a key supplied by the
 * caller. Encrypt returns Base64, and Decrypt expects that Base64 form, so text round-trips only
 * when both calls get the same key. MD5 hashes text as bytes from Encoding.Default and returns "0"
 * if hashing throws.
 */
using System;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

public class JHCodeUtil
{

    /// <summary>
    /// The string has 16 characters, so it gives the 16 UTF-8 bytes that the 128-bit block IV
    /// requires; Encrypt and Decrypt must both use it.
    /// </summary>
    private static string iv = "1567864564688787";//向量

    #region AES

    /// <summary>
    /// 加密字符串
    /// </summary>
    /// <param name="toEncrypt">待加密的字符串</param>
    /// <param name="key">加密密钥</param>
    /// <returns>一个经过Base64编码的加密字符串</returns>
    public static string Encrypt(string toEncrypt, string key)
    {
        // The key's UTF-8 byte length must be 16, 24 or 32, or setting rijndael.Key throws;
        // multi-byte characters count as several bytes.
        byte[] _key = Encoding.UTF8.GetBytes(key);
        byte[] _iv = Encoding.UTF8.GetBytes(iv);
        byte[] _toEncrypt = Encoding.UTF8.GetBytes(toEncrypt);
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.Key = _key;
        rijndael.IV = _iv;
        rijndael.Mode = CipherMode.CBC;
        rijndael.Padding = PaddingMode.PKCS7;
        ICryptoTransform ict = rijndael.CreateEncryptor();
        // TransformFinalBlock pads and encrypts the whole input in one call; an empty string still
        // produces one 16-byte block.
        byte[] resultArray = ict.TransformFinalBlock(_toEncrypt, 0, _toEncrypt.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    /// <summary>
    /// 解密字符串
    /// </summary>
    /// <param name="toDecrypt">待解密的字符串</param>
    /// <param name="key">解密密钥，与加密密钥相等</param>
    /// <returns>解密后的字符串</returns>
    public static string Decrypt(string toDecrypt, string key)
    {
        byte[] _key = UTF8Encoding.UTF8.GetBytes(key);
        byte[] _iv = UTF8Encoding.UTF8.GetBytes(iv);
        // A string that is not valid Base64 throws FormatException here, and nothing in this
        // method catches it.
        byte[] _toDecrypt = Convert.FromBase64String(toDecrypt);
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.Key = _key;
        rijndael.IV = _iv;
        rijndael.Mode = CipherMode.CBC;
        rijndael.Padding = PaddingMode.PKCS7;
        ICryptoTransform ict = rijndael.CreateDecryptor();
        byte[] resultArray = ict.TransformFinalBlock(_toDecrypt, 0, _toDecrypt.Length);
        return UTF8Encoding.UTF8.GetString(resultArray);
    }

    #endregion

    #region MD5


    /// <summary>
    /// MD5
    /// </summary>
    public static string MD5(string password)
    {
        // Encoding.Default depends on the runtime and platform, unlike the UTF-8 used by
        // HtppUtil.md5, so the two hashes can differ for non-ASCII text.
        byte[] pw = System.Text.Encoding.Default.GetBytes(password);
        try
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(pw);
            string md5s = "";
            foreach (byte b in hash)
            {
                // Pads single-digit bytes, so 0x07 becomes "07" and the result is always 32
                // lowercase hex characters.
                if (b < 16)
                {
                    md5s = md5s + "0" + b.ToString("x");
                }
                else
                {
                    md5s = md5s + b.ToString("x");
                }
            }
            return md5s;
        }
        catch
        {
            Debug.Log("MD5加密错误");
            // "0" is returned in place of a hash, so callers cannot tell a failure from a real
            // digest except by its length.
            return "0";
        }
    }
    #endregion
}
