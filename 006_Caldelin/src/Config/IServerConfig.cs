/*
 * Declares the callbacks, the enum and the interfaces through which the client reads a server's
 * stored configuration and calls the server. IServerConfig holds one server's settings and label
 * lookups, and hands out an IServerAPI for the calls themselves. Each method that can answer later
 * takes one of the delegates above, which receives the server and what arrived.
 */
using System;
using Caldelin.Types;

namespace Caldelin.Config
{
	public delegate void ServersChangedHandler(System.Collections.IList configs);
	public delegate void DefaultServerChangedHandler(Server defaultServer);
	public delegate void OfflineStatusChangedHandler(bool offline);
	public delegate void ProjectsRefreshed(Server server, Project[] projects);
	public delegate void LabelsRefreshed(Server server);
	public delegate void LabelGroupsRefreshed(Server server, ILabelGroup[] groups);

	/// <summary>
	/// How the client logs on to a server; stored in the registry as its int value.
	/// </summary>
	public enum AuthenticationMethod
	{
		/// <summary>
		/// These numbers are what gets stored, so renumbering a member would make settings already
		/// stored read back as the other method.
		/// </summary>
		COOKIES = 0,
		NTLM = 1
	}

	/// <summary>
	/// The label groups and labels of a server's projects.
	/// </summary>
	public interface ILabelCollection
	{
		ILabelGroup[] GetLabelGroups(Project project);
		Label[] GetLabels(ILabelGroup group);
		/// <summary>
		/// With RefreshMode.ASYNC the labels arrive later, and notify is how the caller learns that
		/// they have.
		/// </summary>
		bool RefreshLabels(RefreshMode refresh, LabelsRefreshed notify);
	}

	/// <summary>
	/// The stored configuration of one server.
	/// </summary>
	public interface IServerConfig : ILabelCollection
	{
		event OfflineStatusChangedHandler OfflineStatusChanged;
		bool Offline { get; set; }
		Server Server { get; }
		Project DefaultProject { get; set; }
		string Name { get; set; }
		string Protocol { get; set; }
		string Address { get; set; }
		int Port { get; set; }
		string Username { get; set; }
		string Password { get; set; }
		bool OSCEnabled { get; set; }
		int SoapVersion { get; set; }
		string Url { get; }
		string AdvancedMapping { get; set; }
		AuthenticationMethod Authentication { get; set; }
		string userpw { get; }
		IServerAPI ServerAPI { get; }
		ServerConfig GetCopy();
		/// <summary>
		/// Unlike IServerAPI.GetProjects, which takes only a bool for async, this takes a
		/// RefreshMode, so callers can also ask for CACHED projects here.
		/// </summary>
		Project[] GetProjects(ProjectPermission permission, RefreshMode refresh, ProjectsRefreshed notify);
		bool Matches(string servername, int port, string user, string auth);
	}

	/// <summary>
	/// The calls a client makes on a server.
	/// </summary>
	public interface IServerAPI
	{
		int GetVersion();
		string GetStoredData(string datakey);
		string GetTitle(string caldelinid);
		Caldelin.Net.PublishResponse Publish(Entry entry);
		Entry GetEntryForEdit(string editTarget, EditFormat format);
		Caldelin.Net.ContentForEmail GetContentForEmail(string entries, Caldelin.Net.EmailOptions options);
		Caldelin.Net.PublishResponse RecordEmail(Caldelin.Net.EmailRecord record, Caldelin.Net.EmailOptions options);
		Project[] GetProjects(ProjectPermission permission, bool async, ProjectsRefreshed notify);
		Project[] GetProjectsForComment(string target);
		ILabelGroup[] GetLabelGroups(bool async, LabelGroupsRefreshed notify);
		void VerifyLogin();
	}
}
