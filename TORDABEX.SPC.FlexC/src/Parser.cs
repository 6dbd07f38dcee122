using TORDABEX.SPC.Common;
using TORDABEX.SPC.Common.Definitions;
using System;

namespace TORDABEX.SPC.FlexC
{
    /// <summary>
    /// Reads a received FlexC frame, laid out as FlexCMessage.ToPlainByteArray writes it: the first
    /// 16 bytes in clear, the rest encrypted; data from byte 64.
    /// </summary>
    public static class Parser
    {
        public static byte GetProtocolId(byte[] frame) { return frame[0]; }
        public static byte GetFrameVersionMajor(byte[] frame) { return (byte)(frame[1] >> 4); }
        public static byte GetFrameVersionMinor(byte[] frame) { return (byte)(frame[1] & 0x0F); }

        /// <summary>Data length in bytes (the frame holds it in 16-byte blocks).</summary>
        public static int GetDataLength(byte[] frame) { return Tools.GetUInt16(frame, 2) * 16; }
        public static UInt32 GetConnectionId(byte[] frame) { return Tools.GetUInt32(frame, 4); }

        /// <summary>The frame with its first 16 bytes as received and the rest decrypted with the key.</summary>
        public static byte[] GetDecryptedArray(byte[] frame, byte[] key)
        {
            byte[] result = new byte[frame.Length];
            Buffer.BlockCopy(frame, 0, result, 0, Math.Min(16, frame.Length));
            int outLen;
            if (frame.Length > 16)
                EncryptionWrapper.DecryptMessage(key, EncryptionWrapper.DefaultEncIV, frame, 16, frame.Length - 16, result, 16, out outLen);
            return result;
        }

        public static UInt32 GetSptSequence(byte[] decrypted) { return Tools.GetUInt32(decrypted, 16); }
        public static UInt32 GetRctSequence(byte[] decrypted) { return Tools.GetUInt32(decrypted, 20); }
        public static UInt32 GetSptAccountCode(byte[] decrypted) { return Tools.GetUInt32(decrypted, 24); }
        public static UInt32 GetRctIdentifier(byte[] decrypted) { return Tools.GetUInt32(decrypted, 28); }
        public static MessageTypes GetMessageId(byte[] decrypted) { return (MessageTypes)decrypted[34]; }
        public static byte[] GetDataHeader(byte[] decrypted) { return Copy(decrypted, 36, 8); }
        public static byte[] GetSha1(byte[] decrypted) { return Copy(decrypted, 44, 20); }
        public static byte[] GetData(byte[] decrypted, int dataLength) { return Copy(decrypted, 64, Math.Min(dataLength, decrypted.Length - 64)); }

        /// <summary>The first four bytes of the data header: application data length, or offset of a continuation block.</summary>
        public static UInt32 GetApplicationDataLength(byte[] decrypted) { return Tools.GetUInt32(decrypted, 36); }

        private static byte[] Copy(byte[] source, int offset, int length)
        {
            byte[] result = new byte[Math.Max(length, 0)];
            Buffer.BlockCopy(source, offset, result, 0, result.Length);
            return result;
        }
    }
}
