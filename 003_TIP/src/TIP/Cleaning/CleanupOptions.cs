namespace TIP.Cleaning
{
    /// <summary>
    /// Choices for CleanupHtml. KeepColors keeps colour attributes and the colour, background and
    /// border styles of FONT and SPAN; by default they are removed.
    /// </summary>
    public class CleanupOptions
    {
        public bool KeepColors = false;
    }
}
