/*
 * Wraps Triple DES in ECB mode with no padding for byte arrays. encryptMode and decryptMode set
 * the key through the provider's public Key property and transform exactly one 8-byte block.
 * DESEncode and DESDecode instead get a transform from the provider's non-public _NewEncryptor
 * method by reflection and transform the whole input. No state is kept between calls.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;

namespace NORLABEX
{
    public class TripleDES
    {
        /**
        *根据key加密data
        *
        *@param key: 密匙
        *@param data: 要加密的数据
        *@return 加密过的数据
        */

        public static byte[] encryptMode(byte[] keybyte, byte[] src)
        {

            TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
            DES.KeySize = 192;
            DES.Key = keybyte;
            // ECB mode does not use an IV, so this zero IV does not affect the output.
            DES.IV = new byte[8];
            DES.Mode = CipherMode.ECB;
            DES.Padding = PaddingMode.None;

            ICryptoTransform DESEncrypt = DES.CreateEncryptor();

            // Only the first 8 bytes of src are transformed and 8 bytes come back; a src shorter
            // than 8 bytes throws.
            return DESEncrypt.TransformFinalBlock(src, 0, 8);
        }

        /**
        *解密函数
        *
        *@param key 密匙
        *@param src 要解密的数据
        *@return  解密后的数据
        */
        public static byte[] decryptMode(byte[] keybyte, byte[] src)
        {

            TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
            DES.KeySize = 192;
            DES.Key = keybyte;
            DES.Mode = CipherMode.ECB;
            DES.Padding = PaddingMode.None;

            ICryptoTransform DESDecrypt = DES.CreateDecryptor();

            // Like encryptMode: one 8-byte block in and one out, with no IV set, since ECB does
            // not use one.
            return DESDecrypt.TransformFinalBlock(src, 0, 8);
        }

        public static byte[] DESEncode(byte[] key, byte[] str)
        {
            TripleDESCryptoServiceProvider DESProvider = new TripleDESCryptoServiceProvider();
            DESProvider.Padding = PaddingMode.None;
            DESProvider.KeySize = 192;

            // Type.GetType returns null if this internal framework type is not found, and then
            // t.GetField throws NullReferenceException; the key reaches the transform as an
            // argument, not through the Key property.
            Type t = System.Type.GetType("System.Security.Cryptography.CryptoAPITransformMode");
            FieldInfo encrypt = t.GetField("Encrypt", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            object encryptValue = encrypt.GetValue(t);
            MethodInfo newEncryptor = DESProvider.GetType().GetMethod("_NewEncryptor", BindingFlags.NonPublic | BindingFlags.Instance);
            ICryptoTransform DESEncrypt = (ICryptoTransform)newEncryptor.Invoke(DESProvider, new object[] { key, CipherMode.ECB, null, 0, encryptValue});
            // The whole array is transformed, so with no padding its length must be a multiple of
            // 8.
            return DESEncrypt.TransformFinalBlock(str, 0, str.Length);
        }

        //解密数据
        public static byte[] DESDecode(byte[] key, byte[] str)
        {
            TripleDESCryptoServiceProvider DESProvider = new TripleDESCryptoServiceProvider();
            DESProvider.Padding = PaddingMode.None;
            DESProvider.KeySize = 192;

            Type t = System.Type.GetType("System.Security.Cryptography.CryptoAPITransformMode");
            FieldInfo decrypt = t.GetField("Decrypt", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            object decryptValue = decrypt.GetValue(t);
            // The same _NewEncryptor method also decrypts; the Decrypt value passed last sets the
            // direction.
            MethodInfo newEncryptor = DESProvider.GetType().GetMethod("_NewEncryptor", BindingFlags.NonPublic | BindingFlags.Instance);
            ICryptoTransform DESDecrypt = (ICryptoTransform)newEncryptor.Invoke(DESProvider, new object[] { key, CipherMode.ECB, null, 0, decryptValue });
            return DESDecrypt.TransformFinalBlock(str, 0, str.Length);
        }

    }
}
