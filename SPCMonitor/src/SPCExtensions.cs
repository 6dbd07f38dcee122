/*
 * Extension methods store and read an Item's string Properties under the SPCSettingsKey's ToString
 * name; typed readers return null or the caller's default when the entry is missing or unparsable.
 */
using TORDABEX.SPC.Common.Config.Settings;
using VideoOS.Platform;

namespace SPCMonitor
{
    internal static class SPCExtensions
    {

        public static void SetProperty(this Item item, SPCSettingsKey key, string value)
        {
            // The indexer adds the entry or overwrites an existing value.
            item.Properties[key.ToString()] = value;
        }

        public static string GetProperty(this Item item, SPCSettingsKey key)
        {
            if (item == null) return null;
            if (item.Properties.ContainsKey(key.ToString()))
            { 
                return item.Properties[key.ToString()];
            }
            return null;
        }

        public static E GetProperty<E>(this Item item,  SPCSettingsKey key, E defaultValue) where E : struct
        {
            string value = GetProperty(item, key);
            if (string.IsNullOrEmpty(value)) return defaultValue;
            E enumOut;
            // TryParse also accepts numeric text, so "2" yields value 2 even without a named
            // member.
            if (System.Enum.TryParse<E>(value, out enumOut))
                return enumOut;
            return defaultValue;
        }

        public static int? GetPropertyAsInt(this Item item, SPCSettingsKey key)
        {
            if (item == null) return null;
            int value;
            // A missing key, "12a" or out-of-range "9999999999" all give null.
            if (item.Properties.ContainsKey(key.ToString()) && int.TryParse(item.Properties[key.ToString()], out value))
            { 
                return value;
            }
            return null;
        }

    }
}
