using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using IndependentStream;
using mrs;
using quanovel.STREAM.Extensions;

namespace PelnoTia
{
public class QuanovelVersion
{
	public static string MRS_VERSION_KEY = Mrs.MRS_VERSION_KEY;
	public static string QUANOVEL_VERSION_KEY = "quanovel";
	public static uint QUANOVEL_VERSION       = 0x00010001u;

	protected static IntPtr s_RemoteConnection = IntPtr.Zero;

	/// <summary>
	/// Registers the library version with the native layer when the class is first used.
	/// </summary>
	static QuanovelVersion()
	{
		Mrs.mrs_set_version(QUANOVEL_VERSION_KEY, QUANOVEL_VERSION);
	}

	public static IntPtr RemoteConnection
	{
		set { s_RemoteConnection = value; }
	}

	/// <summary>
	/// Forgets the published handle when it is the one being closed, so that GetRemoteVersion
	/// never reads a closed connection; another session's handle stays.
	/// </summary>
	public static void ForgetRemoteConnection(IntPtr connection)
	{
		if (s_RemoteConnection == connection)
		{
			s_RemoteConnection = IntPtr.Zero;
		}
	}

	public static uint GetVersion(string key)
	{
		return Mrs.mrs_get_version(key);
	}

	public static uint GetRemoteVersion(string key)
	{
		// Uses the last connection handle set through RemoteConnection, which starts as
		// IntPtr.Zero.
		return Mrs.mrs_connection_get_remote_version(s_RemoteConnection, key);
	}
}

}
