/// <summary>
/// Network manager held by GameMain; the code calls nothing on it.
/// </summary>
public class NetworkManager
{
}
