/// <summary>
/// Four load states, from Unload as 0 to HaveLoad as 3.
/// </summary>
public enum ReadDataState
{
	Unload,
	Loading,
	ReadError,
	HaveLoad
}
