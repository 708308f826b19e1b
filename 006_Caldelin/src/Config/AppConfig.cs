using System;
using System.IO;
using Caldelin.Props;

namespace Caldelin.Config
{
	/// <summary>
	/// The application's own settings, read through IGetProperty and stored through
	/// IPutProperty.
	/// </summary>
	public interface IAppConfig : IGetProperty, IPutProperty
	{
		int RemotePort { get; }
		string tip3EXE { get; }
		string InstallPath { get; }
		AppConfig GetCopy();
	}

	/// <summary>
	/// Application settings, kept in the registry under ConfigurationManager.TIP3Key. Values
	/// that were never stored fall back to defaults next to this assembly.
	/// </summary>
	public class AppConfig : IAppConfig
	{
		private const int DEFAULT_REMOTE_PORT = 8702;
		private UserRegistryPropStore store_ = new UserRegistryPropStore(ConfigurationManager.TIP3Key);
		private string tip3EXE_;
		private string publishEXE_;

		public AppConfig()
		{
			tip3EXE_ = store_.GetProperty("tip3EXE");
			publishEXE_ = store_.GetProperty("publishEXE");
		}

		public string GetProperty(string name)
		{
			return store_.GetProperty(name);
		}

		public void PutProperty(string name, string val)
		{
			store_.PutProperty(name, val);
		}

		public int RemotePort
		{
			get { return SimpleProperties.LoadInt(this, "RemotePort", DEFAULT_REMOTE_PORT); }
		}

		/// <summary>
		/// The folder that holds the program's files.
		/// </summary>
		public string InstallPath
		{
			get { return Path.GetDirectoryName(typeof(AppConfig).Assembly.Location) + Path.DirectorySeparatorChar; }
		}

		/// <summary>
		/// The tray program, which the launcher starts when it is not running.
		/// </summary>
		public string tip3EXE
		{
			get { return (tip3EXE_ != null) ? tip3EXE_ : InstallPath + "InstantPublisher3.exe"; }
			set { tip3EXE_ = value; }
		}

		/// <summary>
		/// The launcher, which the caldelinpublish: URL scheme runs.
		/// </summary>
		public string publishEXE
		{
			get { return (publishEXE_ != null) ? publishEXE_ : InstallPath + "NewCaldelinArticle.exe"; }
			set { publishEXE_ = value; }
		}

		public AppConfig GetCopy()
		{
			return (AppConfig) this.MemberwiseClone();
		}

		public void Save()
		{
			store_.PutProperty("tip3EXE", tip3EXE);
			store_.PutProperty("publishEXE", publishEXE);
		}
	}
}
