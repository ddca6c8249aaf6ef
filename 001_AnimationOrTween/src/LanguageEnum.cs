/// <summary>
/// Three languages: Chinese is 0, Japan 1 and English 2.
/// </summary>
public enum LanguageEnum
{
	Chinese,
	Japan,
	English
}
