/*
 * Decrypts Base64 DES ciphertext into UTF-8 text by two routes. Decrypt uses the first eight
 * characters of the given key and a fixed IV, and returns the exception message on any failure;
 * DecryptText calls it with the static key. DESDecrypt first strips eight characters from its
 * input, pads or cuts key and IV to eight characters, and returns an empty string on failure.
 * UserAuthorize runs DESDecrypt and passes its output to DecryptText.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Web;

namespace Mitevia.DesEncrypt
{
    public class DesEncrypt
    {
        private static string EncrKey = "ENCRYPTION_KEY_PLACEHOLDER";


        public DesEncrypt()
        {

        }

        /// <summary>
        /// 解密基于EncrKey的值。
        /// </summary>
        /// <param name="strText">加密字符。</param>
        /// <returns></returns>
        public static string DecryptText(string strText)
        {
            return new DesEncrypt().Decrypt(strText, DesEncrypt.EncrKey);
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="strText">加密字符</param>
        /// <param name="sDecrKey">密码字符</param>
        /// <returns></returns>
        public  string Decrypt(string strText, string sDecrKey)
        {
            byte[] byKey = { };
            byte[] IV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
            // strText is read here, before the try block, so a null input throws instead of
            // returning a message.
            byte[] inputByteArray = new byte[strText.Length];
            try
            {
                // A key shorter than eight characters makes Substring throw, and the catch returns
                // that exception's message as the result.
                byKey = System.Text.Encoding.UTF8.GetBytes(sDecrKey.Substring(0, 8));
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                inputByteArray = Convert.FromBase64String(strText);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(byKey, IV), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                System.Text.Encoding encoding = System.Text.Encoding.UTF8;
                return encoding.GetString(ms.ToArray());
             }
             catch ( Exception e)       
             {
                return e.Message; 
             }

        }
    
        public  static string DESDecrypt(string encryptedValue, string key, string IV)
        {
            string strtemp =encryptedValue;
            if (strtemp.Length < 16) return "";
            // Each pass keeps the first i+1 characters and drops the next one; because the string
            // shrinks as it goes, this removes original positions 1, 3, 5 through 15, so
            // "abcdefghijklmnop" becomes "acegikmo".
            for(int i=0;i<8;i++)
            {
                strtemp = strtemp.Substring(0, i + 1) + strtemp.Substring(i + 2);
            }

            encryptedValue = strtemp;
            // Appending digits and then taking eight characters pads short values and cuts long
            // ones, e.g. "ab" becomes "ab123456".
            key = key + "12345678";
            IV = IV + "12345678";
            key = key.Substring(0, 8);
            IV = IV.Substring(0, 8);
            try
            {
                SymmetricAlgorithm des = new DESCryptoServiceProvider();
                des.Key = System.Text.Encoding.UTF8.GetBytes(key);
                des.IV = System.Text.Encoding.UTF8.GetBytes(IV);
                ICryptoTransform desdecrypt = des.CreateDecryptor();

                byte[] buffer = Convert.FromBase64String(encryptedValue);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, desdecrypt, CryptoStreamMode.Write);

                cs.Write(buffer, 0, buffer.Length);
                cs.FlushFinalBlock();
                cs.Close();

                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
            catch (Exception)
            {
                return "";
            }
        }
    }

}
