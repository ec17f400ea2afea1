/*
 * Tests the menu level through Play scripts: moving between screens, locked and open stages,
 * scrolling and swipes, best scores and weekly ranking, the shop's buy and restore, the name form
 * and layout sizes. At, Y and Tap find a line in the screen dump by its text and tap its position,
 * so these tests do not depend on fixed coordinates. RecordThenMenu saves a record for a stage
 * during a run and then opens the records screen for the tests that read it back.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests {
	// Where the screen shows a line starting with text (a GUIText, a texture path or an OnGUI control).
	static string At(Play p, string text) {
		// The escaped text may be followed by anything up to " at X Y", where either number may be
		// negative; for "Text \"Stage 1\" at 540 255" it returns "540 255", and the first matching
		// line wins.
		Match m = Regex.Match(p.Screen(), Regex.Escape(text) + "[^\n]* at (-?\\d+ -?\\d+)");
		Assert.True(m.Success, text + " not on screen");
		return m.Groups[1].Value;
	}

	static int Y(string at) {
		// The second number of an "X Y" position.
		return int.Parse(at.Split(' ')[1]);
	}

	static void Tap(Play p, string text) {
		p.Do("tap " + At(p, text));
	}

	static string[] Texts() {
		// The raw text of every GUIText, rich-text colour tags included.
		return UnityEngine.Object.FindObjectsOfType(typeof(GUIText)).Select(t => ((GUIText)t).text).ToArray();
	}

	[Fact]
	public void MainMenuOpensEachScreenAndEachLeadsBack() {
		using (Play p = new Play()) {
			// Each screen must have a back button at /Menu<name>/ButtonPrevious that returns to
			// the main menu.
			foreach (string s in new[] { "Stage", "Record", "Shop" }) {
				p.Do("tap /MainMenu/" + s);
				string back = "/Menu" + s + "/ButtonPrevious";
				Assert.Contains(back, p.Screen());
				Assert.DoesNotContain("Text \"Menu\"", p.Screen());
				p.Do("tap " + back);
				Assert.Contains("Text \"Menu\"", p.Screen());
				Assert.DoesNotContain(back, p.Screen());
			}
		}
	}

	[Fact]
	public void StageListShakesALockedStageAndStartsAnOpenOne() {
		using (Play p = new Play()) {
			p.Do("tap /MainMenu/Stage");
			// The stage list holds 20 stage buttons.
			Assert.Equal(20, UnityEngine.Object.FindObjectsOfType(typeof(Menu.ButtonStage)).Length);
			// Tapping a locked stage plays the lock sound and shows the lock2 image, which is gone
			// after 0.6 s.
			Tap(p, "Text \"Locked Stage");
			Assert.True(p.Logged("Sound lockedClip"));
			Assert.Contains("[lock2]", p.Screen());
			p.Do("wait 0.6");
			Assert.DoesNotContain("[lock2]", p.Screen());
			Tap(p, "Text \"Stage 1\"");
			p.Do("wait 0.5");
			Assert.Equal("trans", Application.loadedLevelName);
			Assert.Contains("Tap to Start", p.Screen());
			// After a run the menu's time runs again: the lock shakes back.
			p.Do("tap /Message/button0");
			EndTests.Fall(p);
			p.Do("tap /Message/button2", "wait 1", "tap /MainMenu/Stage");
			Tap(p, "Text \"Locked Stage");
			p.Do("wait 0.6");
			Assert.DoesNotContain("[lock2]", p.Screen());
		}
	}

	[Fact]
	public void ScrollButtonsAndSwipesMoveTheListAndASwipeStartsNoStage() {
		using (Play p = new Play()) {
			p.Do("tap /MainMenu/Stage", "wait 1");
			string first = At(p, "Text \"Stage 1\"");
			p.Do("tap /MenuStage/ScrollUp", "wait 1");
			Assert.DoesNotContain("Text \"Stage 1\"", p.Screen());
			p.Do("tap /MenuStage/ScrollDown", "wait 1");
			Assert.Equal(first, At(p, "Text \"Stage 1\""));
			// A 300-pixel drag that starts on a stage button must move the list by 300 within 2
			// pixels and stay in the menu.
			p.Do("drag /MenuStage/Scroll/ButtonStage(Clone) 0 300", "wait 1");
			Assert.Equal("menu", Application.loadedLevelName);
			Assert.InRange(Y(At(p, "Text \"Stage 1\"")) - Y(first), 298, 302);
			// Dragging the background back by 300 must return the list to its first position
			// within 2 pixels.
			p.Do("drag /MenuStage/background 0 -300", "wait 1");
			Assert.InRange(Y(At(p, "Text \"Stage 1\"")) - Y(first), -2, 2);
		}
	}

	// A run's record, saved and sent to the server, then the records screen.
	static Play RecordThenMenu(int stage, int score) {
		// The server is started before the Play, so the record made in the run is sent to it.
		Play.Server();
		Play p = new Play("trans");
		// The stage is set first, so the score below is recorded for that stage.
		ZentaNia.Set(ZentaNia.STAGE_CURRENT, stage);
		ZentaNia.SetRecordStagePoint(score);
		// The wait gives the record time to be saved and sent before the menu loads.
		p.Do("wait 1");
		Engine.Load("menu");
		p.Do("wait 1", "tap /MainMenu/Record", "wait 1");
		return p;
	}

	[Fact]
	public void RecordsShowBestAndWeeklyTopAndAStageOpensItsRanking() {
		using (Play p = RecordThenMenu(3, 97531)) {
			Assert.Contains("Text \"Stage 2  Best 0\"", p.Screen());
			// Tapping a stage with best 0 must leave the records screen open.
			Tap(p, "Text \"Stage 2 ");
			Assert.Contains("/MenuRecord/ButtonPrevious", p.Screen());
			Tap(p, "Text \"Stage 3  Best 97531 / Weekly Top 97531\"");
			Assert.Contains("/MenuRecordRanking/ButtonPrevious", p.Screen());
			// Rank 30 shows 0, and the player's own entry is coloured in the rich text.
			Assert.Contains("Text \"30.   0\"", p.Screen());
			Assert.Contains("<color=#4444aaff>1.   97531</color>", Texts());
			// Ten drags of 600 up scroll the ranking until the first entry is on screen.
			for (int i = 0; i < 10; i++) {
				p.Do("drag /MenuRecordRanking/background 0 -600", "wait 0.5");
			}
			Assert.Contains("Text \"1.   97531\" at", p.Screen());
			Assert.False(p.Logged("Exception"));
			p.Do("tap /MenuRecordRanking/ButtonPrevious");
			Assert.Contains("/MenuRecord/ButtonPrevious", p.Screen());
		}
	}

	[Fact]
	public void WeeklyRankingIsTakenFromTheSaveFolderFor12Hours() {
		using (Play p = RecordThenMenu(4, 500)) {
			// The new best of 800 is saved, but the weekly top must stay 500 while the cached
			// ranking files are under 12 hours old.
			ZentaNia.SetRecordStagePoint(800);
			p.Do("wait 1");
			Engine.Load("menu");
			p.Do("wait 1", "tap /MainMenu/Record", "wait 1");
			Assert.Contains("Stage 4  Best 800 / Weekly Top 500", p.Screen());
			// Ageing every cached file to 13 hours makes the reload fetch the ranking again, now
			// with 800.
			foreach (string f in Directory.GetFiles(Path.Combine(p.data, "www"))) {
				File.SetLastWriteTimeUtc(f, DateTime.UtcNow.AddHours(-13));
			}
			Engine.Load("menu");
			p.Do("wait 1", "tap /MainMenu/Record", "wait 1");
			Assert.Contains("Stage 4  Best 800 / Weekly Top 800", p.Screen());
		}
	}

	[Fact]
	public void ShopBuyEndsUnpaidAndTheButtonAnswersAgainAfterLeaving() {
		using (Play p = new Play()) {
			p.Do("tap /MainMenu/Shop");
			Assert.Contains("Text \"No Ads / Buy\"", p.Screen());
			// Without PayForTest the purchase ends cancelled and the button still offers Buy.
			p.Do("tap /ButtonNoAds/ShopButton");
			Assert.Contains("Text \"Purchase cancelled\"", p.Screen());
			Assert.Contains("Text \"No Ads / Buy\"", p.Screen());
			p.Do("tap /MenuShop/ButtonPrevious", "tap /MainMenu/Shop", "tap /ButtonNoAds/ShopButton");
			// After leaving and re-entering the shop and buying again, two banner-shown lines must
			// be in the log.
			Assert.Equal(2, p.log.Count(l => l == "Ad banner shown"));
		}
	}

	[Fact]
	public void PaidNoAdsIsLoggedToTheServerShowsPurchasedAndStopsTheAds() {
		Server.GameServer server = Play.Server();
		using (Play p = new Play()) {
			p.Do("tap /MainMenu/Shop");
			// The next purchase is set to succeed before the button is tapped.
			Soomla.Store.SoomlaStore.PayForTest(true);
			p.Do("tap /ButtonNoAds/ShopButton", "wait 1");
			Assert.Contains("Text \"No Ads / Purchased\"", p.Screen());
			Assert.Contains("Text \"Purchase completed\"", p.Screen());
			Assert.Contains(server.purchases, d => (string)d["ui"] == ZentaNia.GetOriginIdForPublic() && (string)d["id"] == Payment.PaymentAssets.NO_ADS);
			Assert.True(p.Logged("Ad banner hidden"));
			Assert.False(p.Logged("Ad banner shown"));
			// Restore after a paid purchase finishes with a message.
			p.Do("tap /ButtonRestore/Base");
			Assert.Contains("Text \"Restored finished\"", p.Screen());
		}
	}

	[Fact]
	public void UnpaidRestoreTimesOutAfter15sAndTheShopAnswersAgain() {
		using (Play p = new Play()) {
			// At 14 s no timeout is shown; at 16 s the 15 s timeout message is, and the buy button
			// answers again.
			p.Do("tap /MainMenu/Shop", "tap /ButtonRestore/Base", "wait 14");
			Assert.DoesNotContain("Restore timeout", p.Screen());
			p.Do("wait 2");
			Assert.Contains("Restore timeout 15sec", p.Screen());
			p.Do("tap /ButtonNoAds/ShopButton");
			Assert.Contains("Text \"Purchase cancelled\"", p.Screen());
		}
	}

	[Fact]
	public void NameFormSavesTheNameAndTheSoundSetting() {
		using (Play p = new Play()) {
			// "Sir Knight" is saved as "SirKnight", without the space.
			p.Do("tap /ButtonUsername", "type Sir Knight");
			// Tapping ON turns the sound off and the button then reads OFF.
			Tap(p, "Button \"ON\"");
			Assert.Contains("Button \"OFF\"", p.Screen());
			Tap(p, "Button \"Close\"");
			Assert.DoesNotContain("TextField", p.Screen());
			Assert.Contains("/ButtonUsername", p.Screen());
			// Both values are read back from storage after the restart.
			Play.Restart();
			ZentaNia.Init();
			Assert.Equal("SirKnight", ZentaNia.PlayerName);
			Assert.Equal(0, ZentaNia.SoundSwitch());
		}
	}

	[Fact]
	public void NameUnder3CharactersIsKeptOutAndOver12IsCut() {
		using (Play p = new Play()) {
			p.Do("tap /ButtonUsername", "type ab");
			Tap(p, "Button \"Close\"");
			// A 2-character name is not saved, so the name stays empty.
			Assert.Equal("", ZentaNia.PlayerName);
			// The field still holds "ab", so typing makes 16 characters and only the first 12,
			// "abcdefghijkl", are kept.
			p.Do("tap /ButtonUsername", "type cdefghijklmnop");
			Tap(p, "Button \"Close\"");
			Assert.Equal("abcdefghijkl", ZentaNia.PlayerName);
		}
	}

	[Fact]
	public void LockSoundFollowsTheSoundSetting() {
		using (Play p = new Play()) {
			// The first pass taps ON and turns the sound off, so no lock sound may be logged; the
			// second taps OFF and turns it on, so the sound is logged.
			foreach (string toggle in new[] { "ON", "OFF" }) {
				p.Do("tap /ButtonUsername");
				Tap(p, "Button \"" + toggle);
				Tap(p, "Button \"Close");
				p.Do("tap /MainMenu/Stage");
				Tap(p, "Text \"Locked Stage");
				Assert.Equal(toggle == "OFF", p.Logged("Sound lockedClip"));
				p.Do("wait 1", "tap /MenuStage/ButtonPrevious");
			}
		}
	}

	[Fact]
	public void LoadingOverlayAndTitlesAreSizedFromTheScreen() {
		using (Play p = new Play()) {
			// The screen size is set before the reload, so the sizes below come from 1080 by 1920.
			Screen.width = 1080;
			Screen.height = 1920;
			Engine.Load("menu");
			p.Do("wait 0.5");
			Assert.Equal(106, Play.Get<GUIText>("/MainMenu/Title").fontSize);
			// The overlay covers the whole screen centred on its anchor: -540 and -960 are half of
			// 1080 and 1920.
			Assert.Equal(new Rect(-540, -960, 1080, 1920), Play.Get<GUITexture>("/Loading").pixelInset);
			Assert.Equal(-192, Play.Get<GUIText>("/Loading/Text").pixelOffset.y, 3);
			Assert.Equal(192, Play.Get<GUIText>("/Loading/Bar").pixelOffset.y, 3);
			Assert.Equal(106, Play.Get<GUIText>("/Loading/Text").fontSize);
		}
	}
}
