/*
 * Drives the market, the lobby, the online room, recording and byte encoding through scripted
 * GameRun sessions and checks the singletons and UI they change. Each test builds a run with
 * commands such as "wait", "click" and "key", then reads state from BillingManager,
 * AccountManager, the real-time message lists or UI texts. A few tests open a second run on the
 * first run's DataDir, so their later asserts see only what the first run saved. Online tests rely
 * on Online clearing the sent-message list first, so the last sent message always belongs to the
 * current test.
 */
using System.Linq;
using GooglePlayGames;
using OnePF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Part = CustomizeItem.PlayerPartType;

public class MarketOnlineTests
{
	const string Crown = "head_market_crown", Belt = "tors_market_belt";

	/// <summary>
	/// Waits out the splash, opens the market and gives it 3 s; a non-null dataDir starts from what
	/// an earlier run saved.
	/// </summary>
	static GameRun Market(string dataDir = null)
	{
		return new GameRun(dataDir).Do("wait 8", "click MarketButton", "wait 3");
	}

	/// <summary>
	/// Single throws unless exactly one purchase item has this SKU, so a missing or duplicated SKU
	/// fails the test right here.
	/// </summary>
	static PurchaseItem Item(string sku)
	{
		return BillingManager.Instance.AllPurchaseItems.Single(p => p.SKU == sku);
	}

	static string Info(GameRun run) { return run.Get<Text>("InfoLeble").text; }

	static GameRun Online()
	{
		// Clearing first keeps messages from earlier tests out of SentMessages, so Last() in a
		// test returns this run's own message.
		PlayGamesPlatform.Instance.RealTime.SentMessages.Clear();
		return new GameRun().Do("wait 8", "click StartGameButton", "wait 1", "click PlayerWithGoogleButton", "wait 4");
	}

	static string Log(GameRun run) { return run.Get<Text>(DebugLogger.LogLebleName).text; }

	static Transform Fighter(int index) { return Engine.Find("Player" + index).transform; }

	/// <summary>
	/// Packs four vectors at offsets 0, 12, 24 and 36, and writes a vector only while its 12 bytes
	/// still fit. With length 47 the loop writes vectors 0 to 2 and stops at i = 3 (48 &gt; 47);
	/// with 48 all four fit; with the default 49 the last byte stays zero.
	/// </summary>
	static byte[] Message(Vector3 pos1, Vector3 scale1, Vector3 pos2, Vector3 scale2, int length = 49)
	{
		byte[] data = new byte[length];
		Vector3[] vectors = { pos1, scale1, pos2, scale2 };
		for (int i = 0; i < 4 && i * 12 + 12 <= length; i++)
			ByteManager.Instance.EncodeVector3(vectors[i]).CopyTo(data, i * 12);
		return data;
	}

	[Fact]
	public void PaidPurchaseReachesTheAccountAndTheLobbyPartChoices()
	{
		string dataDir;
		using (GameRun run = Market())
		{
			OpenIAB.MarkPaid(Crown);
			run.Do("click CrownPurchaseButton");
			// The info label records both steps, so a paid purchase is expected to be bought and
			// then consumed.
			Assert.Contains("PURCHASED:Purchase(" + Crown + ")", Info(run));
			Assert.Contains("CONSUMED: Purchase(" + Crown + ")", Info(run));
			Assert.True(Item(Crown).IsPurchase);
			PurchaseSaveData saved = AccountManager.Instance.PurchasedItemsNamesList[Crown];
			Assert.Equal("Head_Market_Crown", saved.PurchaseName);
			Assert.Equal(Part.Head_Layer2, saved.PurchasePartType);
			dataDir = run.DataDir;
		}
		// The second run reads the first run's saved purchases, so the crown only shows up in the
		// lobby if the account data was persisted.
		using (GameRun run = new GameRun(dataDir).Do("wait 8", "click StartGameButton", "wait 1", "click OnePlayerButton", "wait 3"))
		{
			// Checks both directions: every Head_Layer2 item holds the crown sprite, and no item
			// of another part type does.
			foreach (CustomizeItem item in PlayerCumtomizeManager.Instance.AllCustomizeItems)
				Assert.Equal(item.PartType == Part.Head_Layer2, item.PartSpritesList.Any(s => s.name == "Head_Market_Crown"));
			Image head = run.Get<Image>("Player1PreviewHead_Layer2");
			// Cycles the preview at most 30 times so the loop always ends; the assert below fails
			// if the crown never came up.
			for (int i = 0; i < 30 && head.sprite.name != "Head_Market_Crown"; i++) run.Do("click Player1PreviewButton");
			Assert.Equal("Head_Market_Crown", head.sprite.name);
		}
	}

	[Fact]
	public void UnpaidPurchasesAfterLoginLeaveEverythingUnbought()
	{
		// Login succeeds but neither SKU was marked paid, so both purchases fail and nothing may
		// reach the items or the account.
		using (GameRun run = Market().Do("click LoginButton", "click CrownPurchaseButton", "click BeltPurchaseButton"))
		{
			Assert.Contains("Login:True", Info(run));
			Assert.Contains("Purchase Failed: Purchase of " + Crown + " is unpaid", Info(run));
			Assert.Contains("Purchase Failed: Purchase of " + Belt + " is unpaid", Info(run));
			Assert.False(Item(Crown).IsPurchase || Item(Belt).IsPurchase);
			Assert.Empty(AccountManager.Instance.PurchasedItemsNamesList);
		}
	}

	[Fact]
	public void SubscriptionGoesThroughItsCallAndOwnedSkusAreBoughtAtBillingStart()
	{
		using (GameRun run = Market())
		{
			OpenIAB.MarkPaid(Belt);
			run.Do("click BeltPurchaseButton");
			Assert.Contains("OpenIAB: subscription purchase of " + Belt, run.Output);
			Assert.Equal(Part.Tors_Layer6, AccountManager.Instance.PurchasedItemsNamesList[Belt].PurchasePartType);

			// Reloading the scene restarts billing; the belt, already owned, is expected to show
			// as bought without any new purchase call.
			Engine.LoadScene("Market_Scene");
			run.Do("wait 1");
			Assert.True(Item(Belt).IsPurchase);
			Assert.False(Item(Crown).IsPurchase);
			run.Do("click BeltPurchaseButton");
			// A second click on an owned item must not start a purchase again.
			Assert.DoesNotContain("OpenIAB.purchase", Info(run));
		}
	}

	[Fact]
	public void PartSpriteIsSetWithAlphaKeepingTintAndPreviewImagesAreLookedUp()
	{
		using (GameRun run = new GameRun().Do("wait 8", "click StartGameButton", "wait 1", "click TwoPlayersButton", "wait 3"))
		{
			SpriteRenderer head = run.Get<SpriteRenderer>("Player1Head_Layer2");
			// The red tint is set first so the test can show that the new alpha replaces only the
			// alpha channel.
			head.color = new Color(1, 0, 0, 1);
			Sprite crown = new Sprite { name = "Head_Market_Crown" };
			run.Get<PlayerPartsController>("Player1").SetPlayerPartSprite(Part.Head_Layer2, MarketItem.MarketItemType.Purchased, crown, 0.5f);
			Assert.Same(crown, head.sprite);
			// Tint (1, 0, 0, 1) with alpha 0.5 must give (1, 0, 0, 0.5).
			Assert.Equal(new Color(1, 0, 0, 0.5f), head.color);
			// Parts that were not passed to SetPlayerPartSprite keep their sprite and their white
			// color.
			Assert.Equal("Face_Layer1_1", run.Get<SpriteRenderer>("Player1Face_Layer1").sprite.name);
			Assert.Equal(Color.white, run.Get<SpriteRenderer>("Player1Face_Layer1").color);

			PrepareToGameManager lobby = run.Get<PrepareToGameManager>("PrepareGUI");
			Assert.Equal("Player2PreviewTors_Layer6", lobby.GetPartImage(2, Part.Tors_Layer6).name);
			// Only players 1 and 2 have preview images, so player 3 gets null.
			Assert.Null(lobby.GetPartImage(3, Part.Tors_Layer6));
		}
	}

	[Fact]
	public void QuickRoomStreamsBothFightersAndTheOpponentMovesItsOwn()
	{
		using (GameRun run = Online().Do("click StartRandomRoomButton", "click Player1Button", "wait 0.5", "click GetMyIDButton", "click ShowAllParcipiansButton"))
		{
			// The last sent message is the local side's most recent state: 49 bytes holding both
			// fighters' positions and scales in the layout Message builds.
			byte[] sent = PlayGamesPlatform.Instance.RealTime.SentMessages.Last();
			Assert.Equal(49, sent.Length);
			// Shows that fighter 1 has moved off (-1.5, 0, 0), so the equality below compares real
			// positions and not two untouched spawn values.
			Assert.NotEqual(new Vector3(-1.5f, 0, 0), Fighter(1).position);
			Assert.Equal(Message(Fighter(1).position, Fighter(1).localScale, Fighter(2).position, Fighter(2).localScale), sent);

			Vector3 mine = Fighter(1).position, myScale = Fighter(1).localScale;
			// An unreliable message from the opponent moves only fighter 2, to its third and
			// fourth vectors; the first two vectors, fighter 1's, are ignored.
			PlayGamesPlatform.Instance.RealTime.OpponentSends(false, Message(new Vector3(1, 2, 0), new Vector3(-1, 1, 1), new Vector3(3, 4, 0), new Vector3(1, 2, 1)));
			Assert.True(Fighter(1).position == mine && Fighter(1).localScale == myScale);
			Assert.True(Fighter(2).position == new Vector3(3, 4, 0) && Fighter(2).localScale == new Vector3(1, 2, 1));

			run.Do("click LeaveGameButton");
			// The log lines must come in this order: the ID from GetMyIDButton, the two
			// participants, then the room leave.
			Assert.Contains("My participant ID is p_1\nparticipantLocal player\nparticipantOpponent\nOnLeftRoom p_1", Log(run));
			run.Do("key Escape", "wait 3");
			Assert.Equal("MainMenu_Scene", Application.loadedLevelName);
		}
	}

	[Fact]
	public void ShortOrReliableMessagesAreNotAppliedAndARoomIsLeftWithoutAskingMyId()
	{
		// No GetMyIDButton click in this run, so the leave is logged even when the ID was never
		// asked for.
		using (GameRun run = Online().Do("click StartRandomRoomButton", "wait 0.1"))
		{
			Vector3 start1 = Fighter(1).position, start2 = Fighter(2).position;
			// A reliable message and a 47-byte message both have to leave both fighters where they
			// were.
			PlayGamesPlatform.Instance.RealTime.OpponentSends(true, Message(Vector3.one, Vector3.one, Vector3.one, Vector3.one));
			PlayGamesPlatform.Instance.RealTime.OpponentSends(false, Message(Vector3.one, Vector3.one, Vector3.one, Vector3.one, 47));
			Assert.True(Fighter(1).position == start1 && Fighter(2).position == start2);
			// 48 bytes are enough: fighter 2 takes the third vector while fighter 1 stays put.
			PlayGamesPlatform.Instance.RealTime.OpponentSends(false, Message(Vector3.one, Vector3.one, new Vector3(0, 1, 0), Vector3.one, 48));
			Assert.True(Fighter(1).position == start1 && Fighter(2).position == new Vector3(0, 1, 0));

			run.Do("click LeaveGameButton");
			Assert.Contains("OnLeftRoom p_1", Log(run));
		}
	}

	[Fact]
	public void RecordingIsPausedResumedAndStoppedWithItsTitle()
	{
		// Holding for 6 s after the splash opens the record panel while the share button stays
		// hidden.
		using (GameRun run = new GameRun().Do("wait 8", "hold 6 100 200"))
		{
			Assert.True(Engine.Find("RectPanel").activeInHierarchy);
			Assert.False(Engine.Find("ShowWievButton").activeSelf);
			run.Do("click StartRecordButton", "hold 6", "click PauseRecordButton");
			Assert.True(Kamcord.IsRecording() && Kamcord.IsPaused());
			run.Do("hold 6", "click StartRecordButton");
			Assert.True(Kamcord.IsRecording() && !Kamcord.IsPaused());
			run.Do("hold 6", "click StopRecordButton");
			Assert.False(Kamcord.IsRecording());
			// The decimal mark may be a dot or a comma, so the title check holds under any number
			// culture.
			Assert.Matches(@"^SumoKing - \d+[.,]\d\d sec$", Kamcord.VideoTitle);
			Assert.Equal("Share", run.Get<Text>("ShowWievLeble").text);
			run.Do("click ShowWievButton");
			Assert.Contains("share view opened for \"" + Kamcord.VideoTitle + "\"", run.Output);
		}
	}

	[Fact]
	public void ClosingTheRecordPanelStopsARecording()
	{
		// A recording is started and kept going before the panel's own button is clicked.
		using (GameRun run = new GameRun().Do("wait 8", "hold 6", "click StartRecordButton", "hold 6"))
		{
			Assert.True(Kamcord.IsRecording());
			// Closing the record panel has to stop the running recording and hide the panel.
			run.Do("click RecordButton");
			Assert.False(Kamcord.IsRecording());
			Assert.False(Engine.Find("RectPanel").activeInHierarchy);
		}
	}

	[Fact]
	public void EachByteManagerPairDecodesWhatItEncoded()
	{
		using (GameRun run = Online())
		{
			ByteManager bytes = ByteManager.Instance;
			// Each pair must give back exactly what it took: negative ints, negative floats,
			// Cyrillic text and every vector and color type.
			Assert.Equal(-123456789, bytes.DecodeInteger(bytes.EncodeInteger(-123456789)));
			Assert.Equal(-2.75f, bytes.DecodeSingle(bytes.EncodeFloat(-2.75f)));
			Assert.Equal("Сумо duel!", bytes.DecodeString(bytes.EncodeString("Сумо duel!")));
			// An empty string encodes to no bytes at all.
			Assert.Empty(bytes.EncodeString(""));
			Assert.Equal(new Vector2(1.5f, -2), bytes.DecodeVector2(bytes.EncodeVector2(new Vector2(1.5f, -2))));
			Assert.True(new Vector3(1.5f, -2, 3.25f) == bytes.DecodeVector3(bytes.EncodeVector3(new Vector3(1.5f, -2, 3.25f))));
			Assert.Equal(new Vector4(1, 2, 3, 4), bytes.DecodeVector4(bytes.EncodeVector4(new Vector4(1, 2, 3, 4))));
			Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.4f), bytes.DecodeColor(bytes.EncodeColor(new Color(0.1f, 0.2f, 0.3f, 0.4f))));
		}
	}
}
