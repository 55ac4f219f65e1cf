// The code hides some of its strings with SERT(text, key); here it hands each text back as it is given.
public static class Module1
{
    public static string SERT(string text, int key) => text;
}
