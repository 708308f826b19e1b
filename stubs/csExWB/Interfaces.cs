// Stand-in for the IfacesEnumsStructsClasses namespace of csExWB (the Internet Explorer browser
// control): the MSHTML interfaces, enums and structs the project calls, as plain managed
// interfaces implemented by this stand-in's in-memory document. Only called members are declared.
using System;
using System.Collections;

namespace IfacesEnumsStructsClasses
{
    public enum TextSizeWB { Smallest, Smaller, Medium, Larger, Largest }

    public enum DOCHOSTUIDBLCLK { DEFAULT, SHOWPROPERTIES, SHOWCODE }

    public struct tagPOINT
    {
        public int X;
        public int Y;
    }

    public static class Iid_Clsids
    {
        public static Guid IID_IDataObject = new Guid("0000010e-0000-0000-C000-000000000046");
    }

    public interface IServiceProvider
    {
        int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject);
    }

    public interface IWebBrowser2
    {
        object Document { get; }
    }

    /// <summary>
    /// Declares no members, unlike MSHTML's IHTMLLocation, which carries href and the other address
    /// parts; here the type can only be held or passed on, not read.
    /// </summary>
    public interface IHTMLLocation
    {
    }

    public interface IHTMLDocument2
    {
        IHTMLElement body { get; }
        IHTMLSelectionObject selection { get; }
        string charset { get; set; }
        string defaultCharset { get; set; }
        IHTMLLocation location { get; }
        IHTMLElement createElement(string eTag);
        IHTMLElement elementFromPoint(int x, int y);
        IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex);
        bool execCommand(string cmdID, bool showUI, object value);
        bool queryCommandState(string cmdID);
        bool queryCommandEnabled(string cmdID);
        object queryCommandValue(string cmdID);
    }

    public interface IHTMLDocument3
    {
        IHTMLElement documentElement { get; }
    }

    /// <summary>
    /// Empty here, whereas MSHTML's IHTMLDocument4 has members such as focus, hasFocus and
    /// createEventObject; nothing can be called through this version.
    /// </summary>
    public interface IHTMLDocument4
    {
    }

    public interface IHTMLStyleSheet
    {
        string cssText { get; set; }
    }

    public interface IHTMLSelectionObject
    {
        object createRange();
        /// <summary>"None" or "Text".</summary>
        string EventType { get; }
    }

    public interface IHTMLTxtRange
    {
        string text { get; }
        string htmlText { get; }
        IHTMLElement parentElement();
        void pasteHTML(string html);
        void collapse(bool Start);
        void select();
        int move(string Unit, int Count);
        int moveStart(string Unit, int Count);
        int moveEnd(string Unit, int Count);
        void moveToElementText(IHTMLElement element);
        void moveToPoint(int x, int y);
        bool inRange(IHTMLTxtRange Range);
    }

    public interface IHTMLControlRange
    {
        int length { get; }
        IHTMLElement item(int index);
    }

    public interface IHTMLElement
    {
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1);
        object getAttribute(string strAttributeName, int lFlags = 0);
        bool removeAttribute(string strAttributeName, int lFlags = 1);
        string className { get; set; }
        string id { get; set; }
        string tagName { get; }
        IHTMLElement parentElement { get; }
        IHTMLStyle style { get; }
        IHTMLElement offsetParent { get; }
        string innerHTML { get; set; }
        string innerText { get; set; }
        string outerHTML { get; set; }
        string outerText { set; }
        void insertAdjacentHTML(string where, string html);
        void insertAdjacentText(string where, string text);
        object children { get; }
    }

    public interface IHTMLElement2
    {
        short tabIndex { get; set; }
        string tagUrn { get; }
        IHTMLElementCollection getElementsByTagName(string v);
    }

    /// <summary>
    /// Empty, unlike MSHTML's IHTMLElement3, which exposes members such as contentEditable and
    /// isContentEditable; nothing can be called through it here.
    /// </summary>
    public interface IHTMLElement3
    {
    }

    public interface IHTMLDOMNode
    {
        IHTMLDOMNode appendChild(IHTMLDOMNode newChild);
        IHTMLDOMNode removeNode(bool fDeep);
        IHTMLDOMNode swapNode(IHTMLDOMNode otherNode);
        IHTMLDOMChildrenCollection childNodes { get; }
        IHTMLDOMNode nextSibling { get; }
        IHTMLDOMNode previousSibling { get; }
    }

    /// <summary>
    /// Offers only enumeration; MSHTML's IHTMLDOMChildrenCollection also has length and item.
    /// </summary>
    public interface IHTMLDOMChildrenCollection : IEnumerable
    {
    }

    public interface IHTMLElementCollection : IEnumerable
    {
        int length { get; }
        object item(object name, object index);
    }

    public interface IHTMLStyle
    {
        string cssText { get; set; }
        object color { get; set; }
        object backgroundColor { get; set; }
        string borderColor { get; set; }
        string borderStyle { get; set; }
        string borderWidth { get; set; }
        object paddingTop { get; set; }
        object paddingRight { get; set; }
        object paddingBottom { get; set; }
        object paddingLeft { get; set; }
        object height { get; set; }
        object width { get; set; }
        object getAttribute(string strAttributeName, int lFlags = 0);
    }

    public interface IHTMLBodyElement
    {
        IHTMLTxtRange createTextRange();
    }

    public interface IHTMLTable
    {
        int cols { get; set; }
        object border { get; set; }
        string align { get; set; }
        object cellPadding { get; set; }
        object cellSpacing { get; set; }
        object width { get; set; }
        IHTMLElementCollection rows { get; }
        object insertRow(int index = -1);
        void deleteRow(int index = -1);
    }

    public interface IHTMLTableRow
    {
        int rowIndex { get; }
        IHTMLElementCollection cells { get; }
        string align { get; set; }
        string vAlign { get; set; }
        object insertCell(int index = -1);
    }

    public interface IHTMLTableCell
    {
        int colSpan { get; set; }
        int rowSpan { get; set; }
        int cellIndex { get; }
        object width { get; set; }
        object borderColor { get; set; }
        string align { get; set; }
        string vAlign { get; set; }
    }

    public interface IHTMLImgElement
    {
        string src { get; set; }
        string name { get; set; }
        string nameProp { get; }
        int height { get; set; }
        int width { get; set; }
    }

    public interface IHTMLAnchorElement
    {
        string href { get; set; }
    }

    public interface IHTMLBaseElement
    {
        string href { get; set; }
    }

    public interface IHTMLEventObj
    {
        IHTMLElement SrcElement { get; }
        IHTMLElement ToElement { get; }
        int keyCode { get; }
        bool CtrlKey { get; }
        bool ShiftKey { get; }
        int Button { get; }
        int X { get; }
        int Y { get; }
        int ClientX { get; }
        int ClientY { get; }
        int ScreenX { get; }
        int ScreenY { get; }
    }

    public interface IHTMLEventObj2
    {
        object dataTransfer { get; }
    }

    // The display and markup services give caret pixels and line layout; this stand-in has no
    // layout, so its document does not offer them and the editor's callers see null.
    public interface IDisplayServices
    {
        void CreateDisplayPointer(out IDisplayPointer ppDispPointer);
        void GetCaret(out IHTMLCaret ppCaret);
    }

    public interface IMarkupServices
    {
        void CreateMarkupPointer(out IMarkupPointer ppPointer);
    }

    public interface IMarkupPointer
    {
        void MoveAdjacentToElement(IHTMLElement pElement, int eAdj);
        void MoveUnit(int muAction);
    }

    public interface IDisplayPointer
    {
        void MoveToMarkupPointer(IMarkupPointer pMarkupPointer, IDisplayPointer pDispLineContext);
        void GetLineInfo(out ILineInfo ppLineInfo);
    }

    public interface ILineInfo
    {
        int x { get; }
        int baseLine { get; }
    }

    public interface IHTMLCaret
    {
        void GetLocation(out tagPOINT pPoint, bool fTranslate);
    }
}
