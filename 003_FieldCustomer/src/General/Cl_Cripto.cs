/*
 * Encrypts strings with DES into Base64 text and decrypts them back; the same ASCII key string is
 * used as both key and IV, so both methods need the same key.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace FieldCustomer.General
{
    public class Cl_Cripto
    {
        public Cl_Cripto() { }
        /// <summary>
        /// The key must encode to exactly 8 ASCII bytes or setting Key or IV throws; empty input
        /// returns empty.
        /// </summary>
        public static string EncryptString(string data, string sKey)
        {
            if (data == "") return "";

            MemoryStream oMemoryStream = new MemoryStream();
            DESCryptoServiceProvider oCryptograph = new DESCryptoServiceProvider()
            {
                Key = Encoding.ASCII.GetBytes(sKey),
                IV = Encoding.ASCII.GetBytes(sKey)
            };
            ICryptoTransform oCryptoTransform = oCryptograph.CreateEncryptor();
            CryptoStream oCryptoStream = new CryptoStream(oMemoryStream, oCryptoTransform, CryptoStreamMode.Write);
            StreamWriter oStreamWriter = new StreamWriter(oCryptoStream);
            oStreamWriter.WriteLine(data);
            // Closing the writer also closes the crypto stream, flushing the final padded block
            // before ToArray.
            oStreamWriter.Close();
            oCryptoStream.Close();
            return Convert.ToBase64String(oMemoryStream.ToArray());
        }

        public static string DecryptString(string data, string sKey)
        {
            if (data == "") return "";

            DESCryptoServiceProvider oCryptograph = new DESCryptoServiceProvider();
            oCryptograph.Key = Encoding.ASCII.GetBytes(sKey);
            oCryptograph.IV = Encoding.ASCII.GetBytes(sKey);
            MemoryStream oMemoryStream = new MemoryStream(Convert.FromBase64String(data));
            CryptoStream oCryptoStream = new CryptoStream(oMemoryStream, oCryptograph.CreateDecryptor(), CryptoStreamMode.Read);
            StreamReader oStreamReader = new StreamReader(oCryptoStream);
            // ReadLine strips the line break EncryptString appended, but returns only the first
            // line, so text with line breaks loses the rest.
            string sInfo = oStreamReader.ReadLine();
            oStreamReader.Close();
            oCryptoStream.Close();
            oMemoryStream.Close();
            return sInfo;
        } 
    }

}
