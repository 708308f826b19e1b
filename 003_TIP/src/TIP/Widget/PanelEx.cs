using System.Windows.Forms;

namespace TIP.Widget
{
    /// <summary>
    /// One panel of the widget editor, with what its template Panel said (Type, caldelin_RS,
    /// NeedForSubmit, InQuotes, MainSource) and the input controls OkayButton_Click reads.
    /// </summary>
    public class PanelEx : Panel
    {
        public string Type;
        public string caldelin_RS;
        public bool NeedForSubmit;
        public bool InQuotes;
        public bool MainSource;
        /// <summary>
        /// Never set by the templates, so quotes in typed values are always escaped.
        /// </summary>
        public bool IsURL;

        public TextBoxEx RegText;
        public ComboBox ComboRegular;
        public CheckBox CheckBox;
        public TextBoxEx WidthDim;
        public TextBoxEx HeightDim;
        public ComboBox ComboSrcChoice;
        public ComboBox ComboAttachChoice;
        public Label Label1;
    }
}
