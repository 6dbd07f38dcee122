namespace TORDABEX.SPC.Common.Entities
{
    /// <summary>
    /// The identification text a panel sends in its CONNECT message.
    /// </summary>
    public class SPCConnectionInfo
    {
        public string Identification { get; set; }

        /// <summary>Reads the text up to its first NUL (the message data is padded with zeros).</summary>
        public static SPCConnectionInfo Parse(string text)
        {
            return new SPCConnectionInfo { Identification = (text ?? "").Split('\0')[0].Trim() };
        }
    }
}
