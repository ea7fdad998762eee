/*
 * The supported languages, each named by a short code.
 */
namespace Mimenia.SDK.Tools
{
    public enum LanguageCode
    {
        EN,
        RU,
        ES,
        DE,
        KO,
        FR,
        JA,
        PT,
        ZH,
        IT,
        TH,
        NL,
        TW
    }
}
