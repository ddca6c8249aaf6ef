// Stand-in for the Unity engine: the UnityEngine.Networking namespace. Not Unity's code.
namespace UnityEngine.Networking
{
    // Empty: DBControlManager.cs names this namespace only in a using line, which needs one type in it; nothing here is called.
    public class UnityWebRequest { }
}
