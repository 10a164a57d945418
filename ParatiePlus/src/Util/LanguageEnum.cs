/*
 * Selectable languages, EN and ITA; EN is the default zero value.
 */
namespace ParatiePlus.Util
{
    public enum LanguageEnum
    {
        EN
        , ITA
    }
}
