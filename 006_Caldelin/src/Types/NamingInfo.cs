/*
 * Holds three independent boolean naming flags (whether names can be managed, whether items are
 * named by default, and whether an article requires a name) as plain read/write properties with no
 * checks, all false until set.
 */
namespace Caldelin.Types
{
	public class NamingInfo
	{
		private bool canManageNamesField;

		private bool namedByDefaultField;

		private bool articleRequiresNameField;

		/// <remarks/>
		public bool canManageNames
		{
			get
			{
				return this.canManageNamesField;
			}
			set
			{
				this.canManageNamesField = value;
			}
		}

		/// <remarks/>
		public bool namedByDefault
		{
			get
			{
				return this.namedByDefaultField;
			}
			set
			{
				this.namedByDefaultField = value;
			}
		}

		/// <remarks/>
		public bool articleRequiresName
		{
			get
			{
				return this.articleRequiresNameField;
			}
			set
			{
				this.articleRequiresNameField = value;
			}
		}
	}
}
