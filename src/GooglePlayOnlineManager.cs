/*
 * Connects to Google Play Games real-time multiplayer and mirrors the two fighters between two
 * devices. Buttons drive sign-in, quick-match or invitation rooms, and leaving, and each step is
 * logged through DebugLogger. Once OnRoomConnected sees two participants, a per-frame coroutine
 * broadcasts a fixed byte layout, and OnRealTimeMessageReceived decodes the same layout from the
 * peer. The leave and disconnect callbacks stop all coroutines, which ends the broadcast.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using System.Collections.Generic;
using UnityEngine.UI;
using Game;

	/// <summary>
	/// Experimental room sync: every frame it broadcasts both fighters' position and scale and
	/// applies the peer's own fighter from the data it receives (the server plays Player1).
	/// </summary>
	public class GooglePlayOnlineManager : MonoBehaviour, RealTimeMultiplayerListener
	{
		/// <summary>
		/// Codes for the final byte of each broadcast.
		/// </summary>
		public enum ByteMessageActivateFunctionType
		{
			None = 0,
			Player1Win = 1,
			Player2Win = 2,
			PauseWindow = 3
		}

		public Player Player1;
		public Player Player2;

		#region button
		public Button StartAuthenticateButton;
		public Button StartRandomRoomButton;
		public Button StartInvitationRoomButton;
		public Button StartAcceptInvitationRoomButton;
		public Button ShowAllParcipiansButton;
		public Button GetMyIDButton;
		public Button LeaveGameButton;

		Participant participant;
		string myId;
		byte[] targetMessage;
		/// <summary>
		/// Result of the latest sign-in callback; every room action except ShowAllParcipians
		/// returns early while it is false.
		/// </summary>
		bool authenticateState;
		int ReadyPlayers;
		/// <summary>
		/// The first connected participant's id; comparing it with myId decides which fighter this
		/// device takes from incoming messages.
		/// </summary>
		string serverId;
		bool serverFinded;

		public ByteMessageActivateFunctionType FunctionType;
		List<Participant> participants;
		#endregion

		void Start()
		{
			StartAuthenticateButton.onClick.AddListener (AuthenticateGP);
			StartRandomRoomButton.onClick.AddListener(CreateRandomRoom);
			StartInvitationRoomButton.onClick.AddListener(ShowInvitationScreen);
			StartAcceptInvitationRoomButton.onClick.AddListener(ShowAcceptInvitationScreen);
			ShowAllParcipiansButton.onClick.AddListener(ShowAllParcipians);	
			LeaveGameButton.onClick.AddListener(LeaveGame);	
			GetMyIDButton.onClick.AddListener (() => {
				participant = GetMyId();
			});

			// Activate makes Play Games the Social platform, so it has to come before this
			// Authenticate call.
			GooglePlayGames.PlayGamesPlatform.Activate ();
			Social.localUser.Authenticate ((bool success) => {
				DebugLogger.AddTextToLog("Authenticate:"+success);
				authenticateState = success;
			});
		}

		/// <summary>
		/// Sends one unreliable message per frame until a leave or disconnect callback stops all
		/// coroutines.
		/// </summary>
		IEnumerator WaitAndStartPlayerMessage () {

			while (true) {
				Debug.LogWarning ("message");
				byte[] player1PosBytes = ByteManager.Instance.EncodeVector3 (Player1.transform.position);
				byte[] player1ScaleBytes = ByteManager.Instance.EncodeVector3 (Player1.transform.localScale);
				byte[] player2PosBytes = ByteManager.Instance.EncodeVector3 (Player2.transform.position);
				byte[] player2ScaleBytes = ByteManager.Instance.EncodeVector3 (Player2.transform.localScale);
				// Four encoded vectors followed by one type byte; with the 12-byte vectors the
				// receiver reads, this is 49 bytes.
				byte[] message = new byte[player1PosBytes.Length + player1ScaleBytes.Length + player2PosBytes.Length + player2ScaleBytes.Length + 1];
				Debug.LogWarning ("message.Length:" + message.Length);
				message [message.Length - 1] = (byte)FunctionType;
				// Cleared right after being written, so a type set from outside goes out in only
				// one message.
				FunctionType = ByteMessageActivateFunctionType.None;
				player1PosBytes.CopyTo (message, 0);
				player1ScaleBytes.CopyTo (message, player1PosBytes.Length);
				// Fixed offsets that match the receiver's 12-byte slots.
				player2PosBytes.CopyTo (message, 24);
				player2ScaleBytes.CopyTo (message, 36);
				Debug.LogWarning ("message length:" + (ByteMessageActivateFunctionType)message [message.Length - 1]);

				bool reliable = false;
				PlayGamesPlatform.Instance.RealTime.SendMessageToAll (reliable, message);

				yield return new WaitForEndOfFrame ();
			}
		}
	
		#region Real Time
		public void OnRealTimeMessageReceived (bool isReliable, string senderId, byte[] data)
		{
			// Shorter or reliable messages are dropped.
			if (!isReliable && data != null && data.Length >= 48) {
				byte[] player1PosBytes = new byte[12];
				byte[] player1ScaleBytes = new byte[12];
				System.Array.Copy (data, 0, player1PosBytes, 0, 12);
				System.Array.Copy (data, 12, player1ScaleBytes, 0, 12);
				Vector3 player1PosVector = ByteManager.Instance.DecodeVector3(player1PosBytes);
				Vector3 player1ScaleVector = ByteManager.Instance.DecodeVector3(player1ScaleBytes);
				// A client takes the server's Player1 from the message; the server keeps its own.
				if (serverId != myId) {
					Player1.transform.position = player1PosVector;
					Player1.transform.localScale = player1ScaleVector;
				}

				byte[] player2PosBytes = new byte[12];
				byte[] player2ScaleBytes = new byte[12];
				System.Array.Copy (data, 24, player2PosBytes, 0, 12);
				System.Array.Copy (data, 36, player2ScaleBytes, 0, 12);
				Vector3 player2PosVector = ByteManager.Instance.DecodeVector3(player2PosBytes);
				Vector3 player2ScaleVector = ByteManager.Instance.DecodeVector3(player2ScaleBytes);
				// The server in turn takes the client's Player2.
				if (serverId == myId) {
					Player2.transform.position = player2PosVector;
					Player2.transform.localScale = player2ScaleVector;
				}
			}
		}
			
		void AuthenticateGP()
		{
			Social.localUser.Authenticate ((bool success) => {
				DebugLogger.AddTextToLog("AuthenticateButton:"+success);
				authenticateState = success;
			});

		}

		void LeaveGame () {
			if (!authenticateState)
				return;
			
			PlayGamesPlatform.Instance.RealTime.LeaveRoom ();
		}

		public void CreateRandomRoom()
		{
			if (!authenticateState)
				return;
			DebugLogger.AddTextToLog ("CreateRandomRoom");

			// CreateQuickGame takes opponent counts, so this asks for exactly one opponent.
			uint MinNumberOfPlayersInGame = 1;
			uint MaximumNumberOfPlayersInGame = 1;
			uint VariantForGameMode = 0; //используеться для того, чтобы создавать разные режимы игры
			PlayGamesPlatform.Instance.RealTime.CreateQuickGame(MinNumberOfPlayersInGame,MaximumNumberOfPlayersInGame,VariantForGameMode,this);
         

		}

		public void ShowInvitationScreen()
		{

			if (!authenticateState)
				return;
			DebugLogger.AddTextToLog ("ShowInvitationScreen");

			uint MinNumberOfPlayersInGame = 1;
			uint MaximumNumberOfPlayersInGame = 1;
			uint VariantForGameMode = 0; //используеться для того, чтобы создавать разные режимы игры
			PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(MinNumberOfPlayersInGame,MaximumNumberOfPlayersInGame,VariantForGameMode,this);
		}

		public void ShowAllParcipians()
		{
			participants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
			foreach (var connectedParticipant in participants)
			{
				DebugLogger.AddTextToLog("participant"+connectedParticipant.DisplayName);
			}
		}

		public void ShowAcceptInvitationScreen()
		{
			if (!authenticateState)
				return;
			DebugLogger.AddTextToLog ("ShowAcceptInvitationScreen");


			// Lets the player accept a pending invitation; results come back through the listener
			// callbacks here.
			PlayGamesPlatform.Instance.RealTime.AcceptFromInbox(this);
		}

		public void OnRoomSetupProgress(float percent)
		{
			DebugLogger.AddTextToLog("lo:"+percent);
		}

		public void OnRoomConnected(bool success)
		{
			if (success)
			{
				// Copied into a new list; each device takes the first entry as server.
				participants = new List<Participant>(PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants());
				myId = GetMyId().ParticipantId;
				serverId = participants[0].ParticipantId;
				if (serverId == myId)
				{
					DebugLogger.AddTextToLog("sel server:"+serverId);
				}
				// Broadcasting starts only once two participants are connected.
				if (participants.Count >= 2)
				{
					DebugLogger.AddTextToLog("participants.Count >= 2");
					StartCoroutine (WaitAndStartPlayerMessage ());
				}
			}
			// participants stays null if no room has connected and ShowAllParcipians was never
			// used.
			DebugLogger.AddTextToLog("RoomConnected"+success+"participants:"+(participants != null ? participants.Count : 0));
		}

		public Participant GetMyId()
		{
			// Returns null when not signed in.
			if (!authenticateState)
				return null;
			Participant p = PlayGamesPlatform.Instance.RealTime.GetSelf();
			DebugLogger.AddTextToLog("My participant ID is " + p.ParticipantId);
			return p;
		}

		public void OnLeftRoom()
		{
			DebugLogger.AddTextToLog("OnLeftRoom "+myId);
			StopAllCoroutines ();
		}

		public void OnPeersConnected(string[] participantIds)
		{
			DebugLogger.AddTextToLog("OnPeersConnected");
			if (participantIds.Length >= 2)
			{
				DebugLogger.AddTextToLog("Max participant Connected");
			}
		}

		public void OnPeersDisconnected(string[] participantIds)
		{
			DebugLogger.AddTextToLog("OnPeersDisconnected");
			// Stops the broadcast loop.
			StopAllCoroutines ();
		}

		#endregion

		void Update () {
			// Leaves the room if signed in, then returns to the main menu.
			if (Input.GetKeyDown (KeyCode.Escape)) {
				LeaveGame ();
				Application.LoadLevel ("MainMenu_Scene");
			}
		}
	}
