/// <summary>
/// Grab bag of util static functions.
/// </summary>
public static class Util
{
    /// <summary>
    /// Helper swap function.
    /// </summary>
    /// <typeparam name="T">The type of variables to swap.</typeparam>
    /// <param name="a">The first parameter.</param>
    /// <param name="b">The second parameter.</param>
    public static void Swap<T>(ref T a, ref T b)
    {
        // Temporary copy needed so a's value survives the first assignment.
        T c = a;
        a = b;
        b = c;
    }
}
