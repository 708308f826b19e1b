using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	/// <summary>
	/// Lets .NET code subscribe to Send with += through the ComEventInterface attribute.
	/// </summary>
	[ComEventInterface(typeof(ItemEvents_10), typeof(ItemEvents_10))]
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ItemEvents_10_Event")]
    [ComImport]
	public interface ItemEvents_10_Event
	{
        event ItemEvents_10_SendEventHandler Send;
    }
}
