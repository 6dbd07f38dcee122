// Stand-in for the panel maker's licensed FlexC encryption library. Encrypt and decrypt do the
// real work (AES-256-CBC, no padding); activation of the licence always refuses.
using System;
using System.Security.Cryptography;

namespace TORDABEX.SPC.Common
{
    public static class EncryptionWrapper
    {
        /// <summary>Default key used when a connection is given no key of its own (all zeros here).</summary>
        public static readonly byte[] EncryptionKey = new byte[32];
        /// <summary>Initialisation vector of every FlexC message (all zeros here).</summary>
        public static readonly byte[] DefaultEncIV = new byte[16];
        /// <summary>Licence user and password passed to the activation; this stand-in holds none.</summary>
        public static string Username = string.Empty;
        public static string Password = string.Empty;

        /// <summary>The licensed library is not here: activation always refuses.</summary>
        public static SpcRet ActivateFlexcEncryptionDll(string user, string licenceKey)
        {
            return SpcRet.RET_ERROR_AUTH_FAIL;
        }

        /// <summary>Never activated.</summary>
        public static SpcRet CheckFlexcEncryptionDllActivated()
        {
            return SpcRet.RET_ERROR_NOT_READY;
        }

        public static SpcRet EncryptMessage(byte[] key, byte[] iv, byte[] input, int inOffset, int inLength, byte[] output, int outOffset, out int outLength)
        {
            return Transform(true, key, iv, input, inOffset, inLength, output, outOffset, out outLength);
        }

        public static SpcRet DecryptMessage(byte[] key, byte[] iv, byte[] input, int inOffset, int inLength, byte[] output, int outOffset, out int outLength)
        {
            return Transform(false, key, iv, input, inOffset, inLength, output, outOffset, out outLength);
        }

        private static SpcRet Transform(bool encrypt, byte[] key, byte[] iv, byte[] input, int inOffset, int inLength, byte[] output, int outOffset, out int outLength)
        {
            outLength = 0;
            if (key == null || key.Length != 32 || iv == null || iv.Length != 16 || inLength % 16 != 0
                || inOffset < 0 || inOffset + inLength > input.Length || outOffset < 0 || outOffset + inLength > output.Length)
                return SpcRet.RET_ERROR_INVALID_DATA;
            if (inLength == 0)
                return SpcRet.RET_OK;
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                using (ICryptoTransform t = encrypt ? aes.CreateEncryptor(key, iv) : aes.CreateDecryptor(key, iv))
                {
                    byte[] result = t.TransformFinalBlock(input, inOffset, inLength);
                    Buffer.BlockCopy(result, 0, output, outOffset, result.Length);
                    outLength = result.Length;
                }
            }
            return SpcRet.RET_OK;
        }
    }
}
