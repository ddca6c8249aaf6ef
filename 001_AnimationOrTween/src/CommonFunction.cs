using System;
using UnityEngine;

/// <summary>
/// Shared helpers: logging, Resources loaders, enum attributes and tick lengths.
/// </summary>
public static class CommonFunction
{
    public const long TICKS_PER_SECOND = TimeSpan.TicksPerSecond;
    public const long TICKS_PER_HOUR = TimeSpan.TicksPerHour;

    public static void DebugError(string msg)
    {
        Debug.LogError(msg);
    }

    public static void DebugMsgFormat(string format, params object[] args)
    {
        Debug.Log(string.Format(format, args));
    }

    /// <summary>
    /// Loads the prefab path/name from Resources; null when there is none.
    /// </summary>
    public static GameObject LoadGameObject(string path, string name)
    {
        return Resources.Load(path + "/" + name, typeof(GameObject)) as GameObject;
    }

    public static Material LoadMaterialAsset(string path)
    {
        return Resources.Load(path, typeof(Material)) as Material;
    }

    public static Texture LoadTextureAsset(string path)
    {
        return Resources.Load(path, typeof(Texture)) as Texture;
    }

    /// <summary>
    /// The T attribute on an enum member, or null when it has none.
    /// </summary>
    public static T RetrieveEnum<T>(Enum value) where T : Attribute
    {
        System.Reflection.FieldInfo field = value.GetType().GetField(value.ToString());
        if (field == null)
            return null;
        object[] attrs = field.GetCustomAttributes(typeof(T), false);
        return attrs.Length > 0 ? (T)attrs[0] : null;
    }
}
