namespace GooglePlayGames
{
    /// <summary>
    /// Describes the Version number.
    /// Increment VersionInt for major releases, then divide by 100 
    /// to find the actual version number/release (integer).
    /// The Version string is appended to the Version number.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// This version number is divided by 100 to find the actual version number.
        /// When we do a new release, we increment this number.
        /// </summary>
        public const int VersionInt = 2306;

        /// <summary>
        /// The version string.
        /// </summary>
        public const string VersionString = "0.9.02";

        /// <summary>
        /// The minimum Play games build.
        /// The plug in will work against any newer build which is backwards compatible.
        /// Previous versions will not have some key methods, and error out.
        /// </summary>
        public const long MinGmsCoreVersionCode = 4452000L;
    }
}
