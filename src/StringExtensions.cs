/// <summary>
/// Tests for a substring using a chosen comparison; an empty toCheck always matches.
/// </summary>
public static class StringExtensions
{
    public static bool Contains(this string source, string toCheck, System.StringComparison comp)
    {
        return source.IndexOf(toCheck, comp) >= 0;
    }
}
