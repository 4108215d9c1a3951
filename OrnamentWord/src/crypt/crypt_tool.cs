/*
 * Encrypts and decrypts strings with Rijndael in CBC mode, using PKCS7 padding and a 128-bit key
 * and block, and turns the ciphertext into Base64 and back. Both methods derive the same 16-byte
 * array from the password and use it as both key and IV. Text from EncryptString therefore comes
 * back only through DecryptString with the same password.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace OrnamentWord.crypt
{
    public class crypt_tool
    {
        // 加密
        public static String EncryptString(String sourceString, String password)
        {
            using (RijndaelManaged rDel = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7, KeySize = 128, BlockSize = 128 })
            {
                // The password's UTF-8 bytes fill the 16-byte array from the start. For example,
                // "abc" copies 3 bytes and leaves 13 zero bytes, while a 20-byte password keeps
                // only its first 16 bytes.
                byte[] key = Encoding.UTF8.GetBytes(password);
                byte[] keyArray = new byte[16];
                int pwdLength = key.Length;
                if (pwdLength > keyArray.Length)
                {
                    pwdLength = keyArray.Length;
                }
                Array.Copy(key, keyArray, pwdLength);
                rDel.Key = keyArray;
                rDel.IV = keyArray;
                ICryptoTransform cTransform = rDel.CreateEncryptor();
                byte[] toEncryptArray = Encoding.UTF8.GetBytes(sourceString);

                // PKCS7 always adds padding, so 5 input bytes become one 16-byte block, which is
                // 24 Base64 characters.
                return Convert.ToBase64String(cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length));
            }
        }

        // 解密
        public static String DecryptString(String sourceString, String password)
        {
            using (RijndaelManaged rDel = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7, KeySize = 128, BlockSize = 128 })
            {
                byte[] toEncryptArray = Convert.FromBase64String(sourceString);
                byte[] key = Encoding.UTF8.GetBytes(password);
                byte[] keyArray = new byte[16];
                int pwdLength = key.Length;
                if (pwdLength > keyArray.Length)
                {
                    pwdLength = keyArray.Length;
                }
                Array.Copy(key, keyArray, pwdLength);
                rDel.Key = keyArray;
                rDel.IV = keyArray;
                ICryptoTransform cTransform = rDel.CreateDecryptor();

                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                return Encoding.UTF8.GetString(resultArray);
            }
        }
    }
}
