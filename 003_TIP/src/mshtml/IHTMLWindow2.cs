namespace mshtml
{
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid must stay as written, because COM matches this interface to the COM type
    /// by that identifier. Keep the members in their declared order.
    /// </summary>
    [ComImport, DefaultMember("item"), Guid("332C4427-26CB-11D0-B483-00C04FD90119")]
    public interface IHTMLWindow2 : IHTMLFramesCollection2
    {
        #region Properties

        #region document
        /// <summary>
        /// A Document object that represents the current active document.
        /// </summary>
        /// <remarks>
        /// Get: Returns the document object for the specified window.
        /// </remarks>
        IHTMLDocument2 document { [DispId(1151)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        #endregion document

        #endregion Properties
    }
}
