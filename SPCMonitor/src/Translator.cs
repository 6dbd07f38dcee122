namespace SPCMonitor
{
    /// <summary>
    /// Looks texts up in the plug-in's resources.
    /// </summary>
    internal static class Translator
    {
        /// <summary>
        /// The resource string named key, or key itself when the resources hold no such string.
        /// </summary>
        public static string Translate(string key)
        {
            return Properties.Resources.ResourceManager.GetString(key, Properties.Resources.Culture) ?? key;
        }
    }
}
