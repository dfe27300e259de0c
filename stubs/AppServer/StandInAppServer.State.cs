// Part of the app server stand-in: its users kept in a file between runs (the player's start loads it before
// Start and saves it after Stop), so that a second run of the game logs the saved player in.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace AppServerStandIn
{
	public partial class StandInAppServer
	{
		private static readonly JsonSerializerOptions StateOptions = new JsonSerializerOptions { IncludeFields = true };

		private class State
		{
			public int nextUserId;
			public List<User> users;
			public List<string> rewardedPreregistIds;
		}

		/// <summary>Reads the users a SaveState wrote; a missing file leaves the server empty.</summary>
		public void LoadState(string path)
		{
			if (!File.Exists(path))
			{
				return;
			}
			State state = JsonSerializer.Deserialize<State>(File.ReadAllText(path), StateOptions);
			lock (gate)
			{
				nextUserId = state.nextUserId;
				users.Clear();
				foreach (User user in state.users)
				{
					users[user.userId] = user;
				}
				rewardedPreregistIds.Clear();
				rewardedPreregistIds.UnionWith(state.rewardedPreregistIds ?? new List<string>());
			}
		}

		public void SaveState(string path)
		{
			lock (gate)
			{
				File.WriteAllText(path, JsonSerializer.Serialize(new State { nextUserId = nextUserId, users = new List<User>(users.Values), rewardedPreregistIds = new List<string>(rewardedPreregistIds) }, StateOptions));
			}
		}
	}
}
