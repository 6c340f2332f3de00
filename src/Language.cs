/*
 * The game's languages. None means "the current one" in GameLanguage.GetInfo; En is 1, the
 * stored default.
 */
public enum Language
{
    None,
    En,
    Cn,
    TW,
    NL,
    FR,
    DE,
    IT,
    ML,
    PT,
    XB,
}
