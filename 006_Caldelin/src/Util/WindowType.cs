namespace Caldelin.Util
{
    /// <summary>
    /// The kind of program a window belongs to. NONE means there is no window at all.
    /// </summary>
    public enum WindowType
    {
        NONE,
        UNKNOWN,
        IE,
        WORD,
        OUTLOOK
    }
}
