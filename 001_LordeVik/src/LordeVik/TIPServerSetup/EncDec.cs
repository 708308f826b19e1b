using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace LordeVik.TIPServerSetup
{
    /// <summary>
    /// Encrypts and decrypts strings with a symmetric encryption algorithm.
    /// </summary>
    public class EncDec
    {

        /// <summary>
        /// Encrypting and Decrypting set Key, and outside ECB also IV, on this one instance on
        /// every call.
        /// </summary>
        private SymmetricAlgorithm mobjCryptoService;

        /// <summary>
        /// Symmetric Crypto Service Provider Enumeration
        /// </summary>
        /// <remarks>
        /// Set the C# using directive to include System.Security.Cryptography.
        /// Add a reference to System.Security.
        /// </remarks>
        public enum SymmProvEnum : int
        {
            DES,
            RC2,
            Rijndael,
            DES3
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="NetSelected">The Symmetric service provider desired to instantiate.</param>
        public EncDec(SymmProvEnum NetSelected)
        {
            // Any value other than these four leaves no algorithm set.
            switch (NetSelected)
            {
                case SymmProvEnum.DES:
                    mobjCryptoService = new DESCryptoServiceProvider();
                    break;

                case SymmProvEnum.RC2:
                    mobjCryptoService = new RC2CryptoServiceProvider();
                    break;

                case SymmProvEnum.Rijndael:
                    mobjCryptoService = new RijndaelManaged();
                    break;
                case SymmProvEnum.DES3:
                {
                    mobjCryptoService = new TripleDESCryptoServiceProvider();
                    // DES3 alone uses ECB, so its output carries no IV. The other three keep their
                    // default CBC mode and take the IV path.
                    mobjCryptoService.Mode = CipherMode.ECB;
                    mobjCryptoService.Padding = PaddingMode.PKCS7;
                    break;
                }
            }
        }

        /// <summary>
        /// Constructor, overloaded
        /// </summary>
        /// <param name="ServiceProvider">The Symmetric Crypto Service Provider to use.</param>
        public EncDec(SymmetricAlgorithm ServiceProvider)
        {
            // The caller's instance is used as given, with its own mode and padding.
            mobjCryptoService = ServiceProvider;
        }

        /// <summary>
        /// This function takes a key as a string and, depending 
        /// on the Symmetric Crypto Service Provider (mobjCryptoService),
        /// increases it (with blanks) to the size supported by the given algorithm.
        /// </summary>
        /// <param name="Key">The key to pad with spaces to increase size.</param>
        /// <returns>A byte array of the Key padded with spaces to increase size.</returns>
        private byte[] GetLegalKey(string Key)
        {
            string sTemp;

            if (mobjCryptoService.LegalKeySizes.Length > 0)
            {
                //Key needs to match one of the legal sizes for the algorithm.
                int moreSize = mobjCryptoService.LegalKeySizes[0].MinSize;
                // Padding the key with space chars, up to the largest legal size, where a single
                // size (DES) has a step of 0; a longer key is then refused when it is set.
                while (Key.Length * 8 > moreSize && moreSize < mobjCryptoService.LegalKeySizes[0].MaxSize)
                {
                    moreSize += mobjCryptoService.LegalKeySizes[0].SkipSize;
                }
                // For Rijndael (128 to 256 bits, step 64), a 5-character key is padded to 16
                // characters. A 20-character key (160 bits) grows the size to 192, giving 24
                // bytes.
                sTemp = Key.PadRight(moreSize / 8, ' ');
            }
            else
            {
                // With no legal sizes the key is used as given. Either way each character becomes
                // one ASCII byte, and characters outside ASCII become '?'.
                sTemp = Key;
            }
            //Convert the string to an array of bytes.
            return System.Text.Encoding.ASCII.GetBytes(sTemp);
        }

        /// <summary>
        /// How to encrypt a value using the Symmetric Crypto Service Provider
        /// (mobjCryptoService) that has been instantiated.
        /// - Add using directives System.IO and System.Security.Cryptography.
        /// </summary>
        /// <param name="Source">The value to encrypt.</param>
        /// <param name="Key">The key used to encrypt.</param>
        /// <returns></returns>
        public string Encrypting(string Source, string Key)
        {
            //Create byte array of source.
            byte[] bytIn = System.Text.Encoding.UTF8.GetBytes(Source);
            //Create a MemoryStream.
            MemoryStream ms = new System.IO.MemoryStream();
            // The key is rebuilt from the string on each call, so Decrypting needs the same string
            // and algorithm.
            byte[] ArrKey = GetLegalKey(Key);
            //Set the secret key.
            mobjCryptoService.Key = ArrKey;
            //Every mode but ECB needs the IV to decrypt, so a new one is written ahead of the data.
            if (mobjCryptoService.Mode != CipherMode.ECB)
            {
                mobjCryptoService.GenerateIV();
                // The output is laid out as IV then ciphertext, in Base64. For Rijndael the IV is
                // the first 16 bytes.
                ms.Write(mobjCryptoService.IV, 0, mobjCryptoService.IV.Length);
            }

            //Create a CryptoStream using the MemoryStream and the passed key.
            ICryptoTransform ct = mobjCryptoService.CreateEncryptor();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            //Write the byte array to the crypto stream and flush it.
            cs.Write(bytIn, 0, bytIn.Length);
            // This writes the final padded block. With PKCS7 and 3DES's 8-byte block, a 5-byte
            // input becomes 8 bytes.
            cs.FlushFinalBlock();

            //Get an array of bytes from the MemoryStream that holds the encrypted data.
            byte[] ret = ms.GetBuffer();

            // Only the written part of the buffer holds encrypted data
            int i = (int)ms.Length;

            //Return the encrypted buffer.
            return System.Convert.ToBase64String(ret,0,i);  
        }

        /// <summary>
        /// How to decrypt a value using the Symmetric Crypto Service Provider
        /// (mobjCryptoService) that has been instantiated.
        /// - Add using directives System.IO and System.Security.Cryptography.
        /// </summary>
        /// <param name="Source">The value to decrypt.</param>
        /// <param name="Key">The key used to decrypt.</param>
        /// <returns></returns>
        public string Decrypting(string Source, string Key)
        {
            // Source must be Encrypting output made with the same algorithm and key. Otherwise
            // Base64 parsing or decryption throws.
            byte[] bytIn = System.Convert.FromBase64String(Source);
            //Create a Memory stream that is the length of the source.
            System.IO.MemoryStream ms = new System.IO.MemoryStream(bytIn, 0, bytIn.Length);
            byte[] ArrKey = GetLegalKey(Key);
            //Set the secret key.
            mobjCryptoService.Key = ArrKey;
            if (mobjCryptoService.Mode != CipherMode.ECB)
            {
                // The IV is one block long: 16 bytes for Rijndael's default block, 8 for DES, RC2
                // and 3DES.
                byte[] iv = new byte[mobjCryptoService.BlockSize / 8];
                // Reading the IV moves the stream past it, so decryption starts at the ciphertext.
                ms.Read(iv, 0, iv.Length);
                mobjCryptoService.IV = iv;
            }

            //Create a CryptoStream using the MemoryStream and the passed key.
            ICryptoTransform ct = mobjCryptoService.CreateDecryptor();
            // StreamReader defaults to UTF-8, matching the encoding Encrypting used.
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Read);
            //Read the CryptoStream using a StreaReader.
            StreamReader sr = new StreamReader(cs);
            //Return the string version of the decrypted buffer.
            return sr.ReadToEnd();
        }
    }
}
