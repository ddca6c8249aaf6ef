/// <summary>
/// Implementers return a uint key through GetDictionaryKey.
/// </summary>
public interface DataIDInterFace
{
	uint GetDictionaryKey();
}
