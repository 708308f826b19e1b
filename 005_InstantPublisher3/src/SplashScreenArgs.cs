using System;
using Caldelin.Util;

namespace InstantPublisher3
{
	/// <summary>
	/// The tray program's command line: -nosplash starts it without showing the splash.
	/// </summary>
	public class SplashScreenArgs : CommandArgs
	{
		private bool noSplash_;

		public SplashScreenArgs(string[] args) : base(args)
		{
		}

		public override void Parse(int argc)
		{
			for (int i = 0; i < argc; i++)
			{
				if (Matches(i, "-nosplash"))
				{
					noSplash_ = true;
				}
			}
		}

		public bool NoSplash
		{
			get { return noSplash_; }
		}
	}
}
