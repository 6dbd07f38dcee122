// Stand-in for the DamienG CRC-32 library that the FleXML header needs: it hands the work on to
// System.IO.Hashing (the standard CRC-32 of ISO 3309 / ITU-T V.42).
namespace DamienG.Security.Cryptography
{
    public static class Crc32
    {
        public static uint Compute(byte[] buffer)
        {
            return System.IO.Hashing.Crc32.HashToUInt32(buffer);
        }
    }
}
