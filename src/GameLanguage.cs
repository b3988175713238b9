/// <summary>
/// The language of the texts; saved in the settings as its int.
/// </summary>
public enum GameLanguage
{
    Russian = 0,
    English = 1,
    French = 2,
    German = 3,
    Chinese = 4,
}
