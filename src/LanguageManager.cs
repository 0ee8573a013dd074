
/*
 * Holds the current language and reapplies the game's strings through GameString.Apply each time a
 * language is set.
 */
namespace President
{
    public class LanguageManager : Singleton<LanguageManager>
    {
        public Language currentLanguage { get; private set; }

        public void SetCurrentLanguage(Language language)
        {
            currentLanguage = language;
            // Runs after the field is assigned, so GameString sees the new language when it
            // applies the strings.
            GameString.Apply();
        }
    }
}
