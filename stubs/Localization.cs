// Stand-in for Captain of Industry's localization: not the game, only what the mod calls.
namespace Mafi.Localization
{
    public sealed record LangInfo(string CultureInfoId);

    public readonly record struct LocStr(string Id, string TranslatedString);

    public readonly record struct LocStrFormatted(string Value);

    public static class LocalizationManager
    {
        /// <summary>The game's language; the game sets it from its settings.</summary>
        public static LangInfo CurrentLangInfo { get; set; } = new LangInfo("en-US");

        public static LocStr CreateAlreadyLocalizedStr(string id, string translatedString) => new LocStr(id, translatedString);

        public static LocStr GetLocalizedString0Arg(string id, string enUs, string comment, bool isSingleUse, bool isNotTranslated) =>
            new LocStr(id, enUs);
    }

    public static class LocStrExtensions
    {
        public static LocStrFormatted AsLoc(this string text) => new LocStrFormatted(text);
    }
}

namespace Mafi.Core.Tr
{
    public static class Tr
    {
        public static readonly Localization.LocStr GlobalEffect = new Localization.LocStr("GlobalEffect", "Global effect");
    }
}
