/// <summary>
/// The build's platform, sent by name as the "ver" value of the score web service.
/// </summary>
public enum VersionName
{
    ANDROID,
    IOS
}
