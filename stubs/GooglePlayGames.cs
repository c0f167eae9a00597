// Stand-in for the Google Play Games plug-in (real-time multiplayer rooms), no network.
// A quick, invited or inbox game seats the local player "p_1" with one stand-in opponent "p_2"
// and calls the listener; sent bytes are kept in SentMessages; OpponentSends delivers bytes from
// the opponent; LeaveRoom calls OnLeftRoom. Sign-in is UnityEngine.Social (engine stand-in).
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		public RealTimeClient RealTime { get; } = new RealTimeClient();

		public static void Activate()
		{
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public interface RealTimeMultiplayerListener
	{
		void OnRoomSetupProgress(float percent);
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnPeersConnected(string[] participantIds);
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	public class Participant
	{
		public string ParticipantId { get; }
		public string DisplayName { get; }

		public Participant(string participantId, string displayName)
		{
			ParticipantId = participantId;
			DisplayName = displayName;
		}
	}

	public class RealTimeClient
	{
		private readonly Participant self = new Participant("p_1", "Local player");
		private readonly Participant opponent = new Participant("p_2", "Opponent");
		private readonly List<Participant> connected = new List<Participant>();
		private RealTimeMultiplayerListener listener;

		// Every message the game sent to the room, in order.
		public List<byte[]> SentMessages = new List<byte[]>();

		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			Seat(listener);
		}

		public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			Seat(listener);
		}

		public void AcceptFromInbox(RealTimeMultiplayerListener listener)
		{
			Seat(listener);
		}

		private void Seat(RealTimeMultiplayerListener roomListener)
		{
			listener = roomListener;
			connected.Clear();
			connected.Add(self);
			connected.Add(opponent);
			listener.OnRoomSetupProgress(100f);
			listener.OnPeersConnected(new[] { opponent.ParticipantId });
			listener.OnRoomConnected(true);
		}

		public void SendMessageToAll(bool reliable, byte[] data)
		{
			SentMessages.Add(data);
		}

		// Test hook: the opponent sends these bytes to the local player.
		public void OpponentSends(bool reliable, byte[] data)
		{
			listener.OnRealTimeMessageReceived(reliable, opponent.ParticipantId, data);
		}

		public void LeaveRoom()
		{
			if (listener == null)
				return;
			RealTimeMultiplayerListener left = listener;
			listener = null;
			connected.Clear();
			left.OnLeftRoom();
		}

		public List<Participant> GetConnectedParticipants()
		{
			return new List<Participant>(connected);
		}

		public Participant GetSelf()
		{
			return self;
		}
	}
}
