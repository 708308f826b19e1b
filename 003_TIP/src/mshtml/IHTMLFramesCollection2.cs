using System.Reflection;
using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// Windows derive from this interface, so a window can also be indexed as its own frame
    /// collection. The Guid and the member order must stay as they are. pvarIndex is passed by
    /// reference as a VARIANT, so box either an int or a string into an object variable before the
    /// call. The result may be one frame or a collection, so test its type before casting.
    /// </summary>
    [Guid("332C4426-26CB-11D0-B483-00C04FD90119"), DefaultMember("item"), ComImport]
    public interface IHTMLFramesCollection2
    {
        /// <summary>
        /// Retrieves a particular object from the collection by ordinal or by name.
        /// </summary>
        /// <param name="pvarIndex">
        /// Required. The ordinal or the name of the object to retrieve.
        /// </param>
        /// <returns>
        /// For frame and iframe/HTMLFrameElement objects, if there is only
        /// one frame or iframe/HTMLFrameElement object with that identifier,
        /// it returns this object. If there is more than one frame or iframe/
        /// HTMLFrameElement object with the given name, item returns a
        /// collection of frames or iframes/HTMLFrameElements objects with
        /// that identifier. Multiple HTML frames or iframes can have the same
        /// name.
        /// <para/>
        /// For divElement objects with a class attribute that matches the name,
        /// the collection consists of the divElement objects that match.
        /// However, it is easier to get the collection by looking up the
        /// classname property on the document.all object.
        /// </returns>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object item([In, MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);

        /// <summary>
        /// Retrieves the number of objects in the collection.
        /// </summary>
        int length { [DispId(1001)] get; }
    }
}
