namespace Garvibex
{
    /// <summary>
    /// The version of this build: major version (the app's release, which also names the update folder on the
    /// update server and the saves), resource version and version code. The game shows them as "major.res-R-code".
    /// </summary>
    public static class BuildUtility
    {
        private const string MAJOR_VERSION = "1.0";
        private const string RES_VERSION = "0";
        private const int VERSION_CODE = 1;

        public static string GetMajorVersion()
        {
            return MAJOR_VERSION;
        }

        public static string GetResVersion()
        {
            return RES_VERSION;
        }

        public static int GetVersionCode()
        {
            return VERSION_CODE;
        }

        /// <summary>
        /// The full version, "major.res", as sent to the server.
        /// </summary>
        public static string GetGameVersion()
        {
            // e.g. major "1.0" and res "0" give "1.0.0".
            return string.Format("{0}.{1}", MAJOR_VERSION, RES_VERSION);
        }

        /// <summary>
        /// True if version is newer than other. Versions are dot-separated; numeric parts compare as numbers,
        /// other parts as text, and a missing part counts as 0.
        /// </summary>
        public static bool CompareVersion(string version, string other)
        {
            // Null or blank reads as "", which splits into one empty part. That part compares as
            // text, so "" is older than "1".
            string[] parts = (version ?? string.Empty).Trim().Split('.');
            string[] otherParts = (other ?? string.Empty).Trim().Split('.');
            int count = System.Math.Max(parts.Length, otherParts.Length);
            for (int i = 0; i < count; i++)
            {
                // The shorter version is padded with "0", so "1" and "1.0" are equal and neither
                // is newer.
                string part = i < parts.Length ? parts[i] : "0";
                string otherPart = i < otherParts.Length ? otherParts[i] : "0";
                int result = ComparePart(part, otherPart);
                if (result != 0)
                {
                    return result > 0;
                }
            }
            // Equal versions do not count as newer.
            return false;
        }

        private static int ComparePart(string part, string otherPart)
        {
            long number;
            long otherNumber;
            // Numeric only when both parts parse, so "1.10" is newer than "1.9". A part such as
            // "10a" falls back to ordinal text, where "10a" sorts before "9".
            if (long.TryParse(part, out number) && long.TryParse(otherPart, out otherNumber))
            {
                return number.CompareTo(otherNumber);
            }
            return string.CompareOrdinal(part, otherPart);
        }
    }
}
