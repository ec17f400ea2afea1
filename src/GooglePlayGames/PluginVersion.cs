namespace GooglePlayGames {
/// <summary>
/// Constants that identify the plugin build and the oldest Google Play Services build it accepts;
/// nothing in these files reads them.
/// </summary>
public class PluginVersion
{
    /// <summary>
    /// Version code of this version of plugin.
    /// </summary>
    public const int VersionInt = 2306;

    /// <summary>
    /// Version name of this version of this plugin, which is like 0.9.02.
    /// </summary>
    public const string VersionString = "0.9.02";

    /// <summary>
    /// Minimum version of Google Play Services this plugin supports.
    /// </summary>
    public const long MinGmsCoreVersionCode = 4452000;
}
}
