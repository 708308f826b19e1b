/*
 * List actions, and the three ways of composing: new, edit, comment.
 */
namespace TIP
{
	public enum ListAction { SELECT, CREATE, DEFAULT, NONE };
}

namespace TIP.UI
{
	public enum ComposeType { NEW, EDIT, COMMENT };
}
