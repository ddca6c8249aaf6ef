/// <summary>
/// Each attribute pairs a kind with a folder prefix and a file extension.
/// </summary>
public enum ResourceFileKind
{
	[EnumResourceConfig("assetbundles/ui/", ".unity3d")]
	UI,
	[EnumResourceConfig("xml/", ".xml")]
	XMLData,
	[EnumResourceConfig("json/", ".json")]
	JSONData,
	[EnumResourceConfig("", "")]
	Common
}
