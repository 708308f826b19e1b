/*
 * Event view of ItemEvents_10: the COM Send callback becomes a .NET Send event whose handler may
 * set Cancel.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	[ComEventInterface(typeof(ItemEvents_10), typeof(ItemEvents_10))]
    [ComImport]
    [Guid("0006302B-0000-0000-C000-000000000046")]
	public interface ItemEvents_10_Event
	{
        event ItemEvents_10_SendEventHandler Send;
    }
}
