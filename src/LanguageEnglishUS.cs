/// <summary>
/// English (US) language definition, debug prefix "ENG_", adding no strings here.
/// </summary>
public class LanguageEnglishUS : Language
{
	public LanguageEnglishUS() : base("ENG_", "EnglishUS")
	{

	}
}
