/*
 * Outcome of an MHTML operation: success, cancellation or failure.
 */
namespace TIP.Mhtml
{
	public enum MhtmlResult { SUCCESS, CANCELLED, FAILED };
}
