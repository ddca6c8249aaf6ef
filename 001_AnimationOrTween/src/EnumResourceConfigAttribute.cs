using System;

/// <summary>
/// Tags a ResourceFileKind with its folder prefix and file extension.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumResourceConfigAttribute : Attribute
{
    public string Folder { get; private set; }
    public string Extension { get; private set; }

    public EnumResourceConfigAttribute(string folder, string extension)
    {
        Folder = folder;
        Extension = extension;
    }
}
