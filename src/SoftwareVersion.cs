using System;

namespace Security
{
    /// <summary>
    /// The game's own version, as the About panel shows it: major.minor.build of this assembly.
    /// </summary>
    public static class SoftwareVersion
    {
        public static string ShortVersion
        {
            get
            {
                Version version = typeof(SoftwareVersion).Assembly.GetName().Version;
                return version.ToString(3);
            }
        }
    }
}
