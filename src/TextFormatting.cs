/// <summary>
/// Marks of the game texts turned into shown text: '#' is a line break and text between '{' and
/// '}' is highlighted orange.
/// </summary>
public static class TextFormatting
{
    public static string FormatGameText(string text)
    {
        return text.Replace('#', '\n').Replace("{", "<color=#ff6400ff>").Replace("}", "</color>");
    }
}
