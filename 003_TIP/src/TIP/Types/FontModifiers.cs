/*
 * Turns one to five modifier enum values into boolean flags: each constructor passes every
 * argument, in order, to SetFlag, which sets the matching public field to true.
 */
namespace TIP.Types
{
    public class FontModifiers
	{
		/// <summary>
		/// Each flag starts false and is only ever set to true, so passing Bold twice leaves just
		/// Bold true.
		/// </summary>
		public bool Italic, Bold, Underline, Reset, None;

		public enum FontModifer
		{
			Italic, Bold, Underline, Reset, None
		}

		public FontModifiers(FontModifer first) {
			SetFlag(first);
		}
		public FontModifiers(FontModifer first, FontModifer second) {
			SetFlag(first);
			SetFlag(second);
		}
		public FontModifiers(FontModifer first, FontModifer second, FontModifer third) {
			SetFlag(first);
			SetFlag(second);
			SetFlag(third);
		}
		public FontModifiers(FontModifer first, FontModifer second, FontModifer third, FontModifer fourth) {
			SetFlag(first);
			SetFlag(second);
			SetFlag(third);
			SetFlag(fourth);
		}
		public FontModifiers(FontModifer first, FontModifer second, FontModifer third, FontModifer fourth, FontModifer fifth) {
			SetFlag(first);
			SetFlag(second);
			SetFlag(third);
			SetFlag(fourth);
			SetFlag(fifth);
		}

		/// <summary>
		/// A value cast from an integer outside the enum's members matches no case and sets
		/// nothing.
		/// </summary>
		private void SetFlag(FontModifer mod) {
			switch(mod) {
				case FontModifer.Bold:
					this.Bold = true;
					break;
				case FontModifer.Italic:
					this.Italic = true;
					break;
				case FontModifer.Reset:
					this.Reset = true;
					break;
				case FontModifer.None:
					this.None = true;
					break;
				case FontModifer.Underline:
					this.Underline = true;
					break;
			}
		}
	}
}
