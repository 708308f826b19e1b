/*
 * Gets the text range of a document's current selection and the element containing it, storing
 * both in static fields shared by every caller.
 */
using IfacesEnumsStructsClasses;

namespace TIP.UI
{
    class ParentElementAndRange
    {
        public static IHTMLTxtRange range;
        public static IHTMLElement parEl;

        /// <summary>
        /// Both fields are cleared first. The method returns false at the first missing piece, and
        /// range can stay set when parEl is null.
        /// </summary>
        public static bool GetParentElementAndRange(IHTMLDocument2 Doc)
        {
            range = null;
            parEl = null;
            IHTMLSelectionObject selection = Doc.selection as IHTMLSelectionObject;
            if (selection == null)
                return false;
            range = selection.createRange() as IHTMLTxtRange;
            if (range == null)
                return false;
            parEl = range.parentElement();
            if (parEl == null)
                return false;

            return true;
        }
    }
}
