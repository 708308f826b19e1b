using System;
using System.Collections;

namespace TIP
{
	/// <summary>
	/// Create a series of uniquified filenames in different temporary
	/// directories.
	/// </summary>
	public class TempFileSet
	{
		private ArrayList dirs = new ArrayList();

		public TempFileSet()
		{
		}

		/// <summary>
		/// Finalizer cleanup runs only if DeleteFiles was not called first.
		/// </summary>
		~TempFileSet()
		{
			DeleteFiles();
		}

		/// <summary>
		/// Create a uniquified pathname in a temporary directory.
		/// </summary>
		public string CreatePath(string filename)
		{
			// GetTempFileName creates an empty file under a unique name; deleting it and making a
			// directory at that name reuses the unique name for a private folder.
			string path = System.IO.Path.GetTempFileName();

			System.IO.File.Delete(path);
			System.IO.Directory.CreateDirectory(path);
			lock (dirs)
				dirs.Add(path);

			return path + "\\" + filename;
		}

		/// <summary>
		/// Expunge the directories held by this set.
		/// </summary>
		public void DeleteFiles()
		{
			lock (dirs)
			{
				foreach(string path in dirs)
				{
					try
					{
						// Recursive delete removes any files handed out in the folder; failures
						// are swallowed so one locked folder does not stop the rest.
						System.IO.Directory.Delete(path, true);
					}
					catch(Exception)
					{
					}
				}
				dirs.Clear();
			}
		}

		public static void Test()
		{
			try
			{
				TempFileSet tf = new TempFileSet();
				tf.DeleteFiles();
			}
			catch(Exception e)
			{
				Caldelin.RuntimeContext.ReportException(e);
			}
		}

		private string TestTempFile(string name)
		{
			string path = CreatePath(name);
			System.IO.StreamWriter file = System.IO.File.CreateText(path);
			file.WriteLine("Test temp file");
			file.Close();
			return path;
		}
	}
}
