/// <summary>
/// The host a DownloadInfo request is read from.
/// </summary>
public class FileHostInfo
{
}
