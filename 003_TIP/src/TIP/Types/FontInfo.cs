using IfacesEnumsStructsClasses;

namespace TIP.Types
{
    /// <summary>
    /// The font a style or font box asks for, held until RunExecCommands applies it to the
    /// selection of the document.
    /// </summary>
    public class FontInfo
    {
        private IHTMLDocument2 doc;
        public string FontName;
        public double FontSize;
        public FontModifiers modifiers = new FontModifiers(FontModifiers.FontModifer.None);

        public FontInfo(IHTMLDocument2 doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// A null name leaves the family as it is when applied.
        /// </summary>
        public void AssignFonts(string name, double size, FontModifiers mods)
        {
            this.FontName = name;
            this.FontSize = size;
            this.modifiers = mods;
        }

        /// <summary>
        /// Reset switches bold, italic and underline off before the modifiers asked for are
        /// switched on; toggles already in the wanted state are left alone.
        /// </summary>
        public void RunExecCommands()
        {
            if (FontName != null)
                doc.execCommand("FontName", false, FontName);
            doc.execCommand("FontSize", false, FontSize);
            SetState("Bold", modifiers.Bold);
            SetState("Italic", modifiers.Italic);
            SetState("Underline", modifiers.Underline);
        }

        private void SetState(string command, bool on)
        {
            if ((on || modifiers.Reset) && doc.queryCommandState(command) != on)
                doc.execCommand(command, false, null);
        }
    }
}
