/*
 * Encrypts and decrypts strings with a symmetric algorithm, chosen by enum or supplied directly,
 * and uses Base64 text for the ciphertext. Each call turns the text key into a legal-length byte
 * key and sets it on the shared algorithm instance. Outside ECB mode, Encrypting puts a fresh IV
 * before the ciphertext and Decrypting reads it back, so both sides need the same algorithm, mode
 * and key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Caldelin.Util {
	public class EncDec {
        public enum SymmProvEnum : int {
            DES = 0,
            RC2 = 1,
            Rijndael = 2,
            DES3 = 3,
        }

        private SymmetricAlgorithm mobjCryptoService;

        /// <summary>
        /// Only DES3 changes mode and padding; the others keep the provider default (CBC), so their
        /// output carries an IV. An unlisted value leaves the algorithm null.
        /// </summary>
        public EncDec(SymmProvEnum NetSelected) {
            switch (NetSelected) {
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
                    mobjCryptoService = new TripleDESCryptoServiceProvider();
                    mobjCryptoService.Mode = CipherMode.ECB;
                    mobjCryptoService.Padding = PaddingMode.PKCS7;
                    break;
            }
        }

        public EncDec(SymmetricAlgorithm ServiceProvider) {
            mobjCryptoService = ServiceProvider;
        }

        private byte[] GetLegalKey(string Key) {
            string paddedKey;
            if (mobjCryptoService.LegalKeySizes.Length > 0) {
                // For Rijndael, whose first range is 128 to 256 bits in steps of 64, a
                // 20-character key is 160 bits, so size goes from 128 to 192 and the key is padded
                // with spaces to 24 characters.
                int size = mobjCryptoService.LegalKeySizes[0].MinSize;
                // The size stops at the largest legal one, where a single size (DES) has a step of 0;
                // a longer key is then refused when it is set.
                while (Key.Length * 8 > size && size < mobjCryptoService.LegalKeySizes[0].MaxSize) {
                    size += mobjCryptoService.LegalKeySizes[0].SkipSize;
                }
                paddedKey = Key.PadRight(size / 8, ' ');
            } else {
                paddedKey = Key;
            }
            // ASCII maps each non-ASCII character to '?', so keys that differ only in such
            // characters give the same bytes.
            return Encoding.ASCII.GetBytes(paddedKey);
        }

        public string Encrypting(string Source, string Key) {
            byte[] input = Encoding.UTF8.GetBytes(Source);
            MemoryStream memStream = new MemoryStream();
            mobjCryptoService.Key = GetLegalKey(Key);
            // Every mode but ECB needs the IV to decrypt, so a new one is written ahead of the data.
            if (mobjCryptoService.Mode != CipherMode.ECB) {
                mobjCryptoService.GenerateIV();
                memStream.Write(mobjCryptoService.IV, 0, mobjCryptoService.IV.Length);
            }
            ICryptoTransform encryptor = mobjCryptoService.CreateEncryptor();
            CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(input, 0, input.Length);
            cryptoStream.FlushFinalBlock();
            // Before Base64 the layout is the IV bytes, if any, then the ciphertext, whose last
            // block FlushFinalBlock pads.
            return Convert.ToBase64String(memStream.ToArray());
        }

        public string Decrypting(string Source, string Key) {
            byte[] input = Convert.FromBase64String(Source);
            MemoryStream memStream = new MemoryStream(input, 0, input.Length);
            mobjCryptoService.Key = GetLegalKey(Key);
            if (mobjCryptoService.Mode != CipherMode.ECB) {
                // The IV is one block long, e.g. 16 bytes for Rijndael's default 128-bit block,
                // matching what Encrypting wrote.
                byte[] iv = new byte[mobjCryptoService.BlockSize / 8];
                memStream.Read(iv, 0, iv.Length);
                mobjCryptoService.IV = iv;
            }
            ICryptoTransform decryptor = mobjCryptoService.CreateDecryptor();
            CryptoStream cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read);
            // StreamReader defaults to UTF-8, the encoding Encrypting used.
            StreamReader reader = new StreamReader(cryptoStream);
            return reader.ReadToEnd();
        }
	}
}
