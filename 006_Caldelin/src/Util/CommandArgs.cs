/*
 * Base for argument parsers: the constructor stores the arguments, then calls Parse before the
 * subclass constructor body runs.
 */
using System;

namespace Caldelin.Util
{
	/// <summary>
	/// Summary description for CommandArgs.
	/// </summary>
	public abstract class CommandArgs
	{
		protected string[] args;
		
		public abstract void Parse(int argc);

		public CommandArgs(string[] args)
		{
			this.args = args;
			Parse(args.Length);
		}

		protected bool Matches(int i, string name)
		{
			return Matches(i, name, 0);
		}

		protected bool Matches(int i, string name, int more) 
		{
			string arg = args[i];
			// The argument is lowercased, so name must be lowercase; more demands that many
			// following arguments, e.g. i=2, more=1 needs Length at least 4.
			return arg != null && arg.ToLower().Equals(name) && i+more < args.Length;
		}
	}
}
