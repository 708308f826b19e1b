/*
 * Pairs display text with a separate value; ToString returns DisplayText, so list controls show it
 * while code reads value.
 */
namespace TIP.Widget
{
    class WidgetComboItem
    {
        public string DisplayText;
        public string value;

        public WidgetComboItem(string Display, string val)
        {
            DisplayText = Display;
            value = val;
        }

        public override string ToString()
        {
            return this.DisplayText;
        }
    }

   
}
