/*
 * Plays runs of the trans level through Play scripts and checks the HUD, pause, sound, camera,
 * game over, goal, ranking, share, scoring and ads. Runs are ended or driven by moving the Player
 * directly (Fall) or by placing prefabs ahead of it (Put), and Score reads the HUD's score text
 * back as a number. Fall is also used by the menu tests. Log lines are counted from a saved
 * position so that only lines written after a step are checked.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class EndTests {
	/// <summary>
	/// Looked up by path on each use, so it still finds the Player after a level reload.
	/// </summary>
	static Transform Knight { get { return GameObject.Find("/Player").transform; } }

	static int Score() {
		// Drops the first 6 characters ("Score ") and parses the rest; int.Parse accepts the
		// padding spaces, so "Score       42" gives 42.
		return int.Parse(GameObject.Find("/GUI/Score").guiText.text.Substring(6));
	}

	// Ends the run by a fall off the side of the course.
	internal static void Fall(Play p, float dz = 0) {
		// 50 sideways takes the knight off the course; a nonzero dz also moves it forward, which
		// changes the score.
		Knight.position += new Vector3(50, 0, dz);
		p.Do("wait 2");
	}

	static void Put(string prefab, float dz) {
		// The prefab is placed dz ahead of the knight and turned 180 degrees about y, so it faces
		// back along -z toward the knight.
		Object.Instantiate(Resources.Load(prefab), Knight.position + new Vector3(0, 0, dz), Quaternion.Euler(0, 180, 0));
	}

	[Fact]
	public void HudShowsScoreTimeCoinsStarsAndAHint() {
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button0", "wait 7");
			string s = p.Screen();
			// The expected score is the knight's z divided by 10 and truncated, padded to 8
			// characters; for example z 73.4 gives "       7".
			Assert.Contains("Text \"Score " + ((int)(Knight.position.z / 10)).ToString().PadLeft(8) + "\"", s);
			Assert.Contains("Text \"Time 00:07\"", s);
			Assert.Contains("Text \"Coin     1\"", s);
			// The star count, 3 at the start, padded to six characters.
			Assert.Contains("Text \"     3\"", s);
			p.Do("tap /GUI/camera");
			Assert.Contains("Text \"Drag to turn the camera\"", p.Screen());
			// The hint must be gone 3.5 s after it appeared.
			p.Do("wait 3.5");
			Assert.DoesNotContain("Drag to turn", p.Screen());
			Fall(p);
			// Retrying after the fall starts a new run with the timer back at zero.
			p.Do("tap /Message/button0", "wait 0.5");
			Assert.Contains("Text \"Time 00:00\"", p.Screen());
		}
	}

	[Fact]
	public void PauseStopsTheRunWithTheBannerAndPlayResumesWithoutIt() {
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button0", "wait 1");
			// Only log lines written after this point are looked at below.
			int n = p.log.Count;
			p.Do("tap /GUI/pause");
			float z = Knight.position.z;
			p.Do("wait 2");
			Assert.True(ButtonPause.pausing);
			// While paused the knight must not move and the timer must stay at 00:01.
			Assert.Equal(z, Knight.position.z);
			Assert.Contains("/GUI/pause [play]", p.Screen());
			Assert.Contains("Text \"Time 00:01\"", p.Screen());
			Assert.Equal("Ad banner shown", p.log.Skip(n).Last(l => l.StartsWith("Ad ")));
			p.Do("tap /GUI/pause", "wait 1");
			Assert.False(ButtonPause.pausing);
			// After resuming, the knight must move more than 5 along z within a second.
			Assert.True(Knight.position.z > z + 5);
			Assert.Contains("/GUI/pause [pause]", p.Screen());
			Assert.Equal("Ad banner hidden", p.log.Skip(n).Last(l => l.StartsWith("Ad ")));
		}
	}

	[Fact]
	public void SoundButtonMutesTheKnightAndTheSettingIsKept() {
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button0", "wait 0.5", "tap /GUI/sound");
			int n = p.log.Count;
			p.Do("tap /GUI/jump", "wait 1");
			Assert.Contains("/GUI/sound [off]", p.Screen());
			// No jump sound may be logged while the sound is off.
			Assert.DoesNotContain("Sound jumpClip", p.log.Skip(n));
			// After the restart the off setting must come back and mute the Player's AudioSource.
			Play.Restart();
			Engine.Load("trans");
			p.Do("wait 0.5", "tap /Message/button0");
			Assert.Contains("/GUI/sound [off]", p.Screen());
			Assert.True(Play.Get<AudioSource>("/Player").mute);
			p.Do("tap /GUI/sound", "tap /GUI/jump");
			Assert.Contains("/GUI/sound [on]", p.Screen());
			Assert.True(p.Logged("Sound jumpClip"));
		}
	}

	[Fact]
	public void DragOnTheCameraButtonTurnsTheCameraAndTheSkyboxFollows() {
		using (Play p = new Play("trans")) {
			Transform cam = Camera.main.transform, sky = GameObject.Find("/Skybox Camera").transform;
			p.Do("tap /Message/button0", "wait 2");
			float yaw = cam.eulerAngles.y, behind = Knight.position.z - cam.position.z;
			// Dragging from the joystick 80 pixels to the right must turn the camera by more than
			// 10 degrees of yaw and change its distance behind the knight.
			p.Do("drag /GUI/joystick 80 0", "wait 1");
			Assert.True(Mathf.Abs(yaw - cam.eulerAngles.y) > 10);
			Assert.NotEqual(behind, Knight.position.z - cam.position.z, 1);
			// The skybox camera must share the main camera's yaw and sit 20 degrees lower in
			// pitch, compared to one decimal place.
			Assert.Equal(cam.eulerAngles.y, sky.eulerAngles.y, 1);
			Assert.Equal(cam.eulerAngles.x - 20, sky.eulerAngles.x, 1);
			// Once the drag ends, the distance along z must stay the same over the next second.
			behind = Knight.position.z - cam.position.z;
			p.Do("wait 1");
			Assert.Equal(behind, Knight.position.z - cam.position.z, 1);
		}
	}

	[Fact]
	public void AnAttackingEnemyTakesTheLastLifeAndRetryStartsANewRun() {
		using (Play p = new Play("trans")) {
			// Enemies attack only after 12 s; the jump clears the sinking block at z 100.
			p.Do("tap /Message/button0", "wait 10", "tap /GUI/jump", "wait 2.2");
			// An enemy is placed 8 ahead of the knight, facing it.
			Put("enemy/Simple", 8);
			p.Do("wait 1");
			string s = p.Screen();
			// Score and best must be equal and marked New, and the run must have lasted 12 s.
			Assert.Matches("GAME OVER /  / Score " + Score() + "  / Best " + Score() + " New ! / Time 12 sec\\.", s);
			Assert.DoesNotContain("/GUI/heart0", s);
			Assert.True(Play.Get<BelriDor.Move>("/Player").Die);
			// The knight died from the attack, not from a fall, so it is still above y -1.
			Assert.True(Knight.position.y > -1);
			// Retry must give back the hearts, clear Die and put the knight back near z 0.
			p.Do("tap /Message/button0", "wait 0.5");
			Assert.Contains("Tap to Start", p.Screen());
			Assert.Contains("/GUI/heart0", p.Screen());
			Assert.False(Play.Get<BelriDor.Move>("/Player").Die);
			Assert.True(Knight.position.z < 1);
		}
	}

	[Fact]
	public void GoalShowsYouWinSavesSendsAndReportsTheRecordAndMenuOpensTheMenu() {
		Server.GameServer server = Play.Server();
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button1", "wait 1.1", "tap /Message/button0", "wait 2");
			// Moved on by 100, so the score passes the first achievement's 10 points.
			Knight.position += new Vector3(0, 0, 100);
			// A goal block is placed 3 ahead of the knight, so it is reached within the next
			// second.
			Put("block/Goal", 3);
			p.Do("wait 1");
			int score = Score();
			Assert.Contains("You Win /  / Score " + score + "  / Best " + score + " New ! / Time 2 sec.", p.Screen());
			Assert.True(p.Logged("Achievement ACHIEVEMENT_ID_PLACEHOLDER_1 "));
			Assert.True(p.Logged("Score " + score + " reported to LEADERBOARD_ID_PLACEHOLDER"));
			Assert.Contains("/Message/button2/Image [menu]", p.Screen());
			p.Do("tap /Message/button2", "wait 1");
			Assert.Equal("menu", Application.loadedLevelName);
			Assert.Contains("Text \"Menu\"", p.Screen());
			// The server's list is read under the same lock as in the other tests.
			lock (server) {
				// The (int) casts unbox, so st and sc must be stored as int exactly.
				Assert.Contains(server.records, d => (string)d["ui"] == ZentaNia.GetOriginIdForPublic() && (int)d["st"] == 1 && (int)d["sc"] == score);
			}
			// After Play.Restart and ZentaNia.Init the best score must still equal the run's
			// score, so it was saved.
			Play.Restart();
			ZentaNia.Init();
			Assert.Equal(score, ZentaNia.GetRecordScore(1));
		}
	}

	[Fact]
	public void RankingSignsInAndShowsTheBoardWithTheScoreJustReported() {
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button1");
			Assert.True(p.Logged("Leaderboards"));
			p.Do("wait 1.1", "tap /Message/button0", "wait 3");
			// A score no other test reports.
			Fall(p, 4321);
			int n = p.log.Count;
			p.Do("tap /Message/button1");
			// Keeps the log from the board's header line on.
			string[] board = p.log.Skip(n).SkipWhile(l => l != "Leaderboard LEADERBOARD_ID_PLACEHOLDER").ToArray();
			// A board line is two spaces, a rank, a dot, a space and the score, for example "  3.
			// 432".
			Assert.Contains(board, l => Regex.IsMatch(l, "^  \\d+\\. " + Score() + "$"));
		}
	}

	[Fact]
	public void ShareSendsTheTitleTheStoreLinkAndAScreenshotThatExists() {
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button0", "wait 1");
			Fall(p);
			// The title is the text before " / GAME OVER" on the same line, with no slash or line
			// break in it.
			string title = Regex.Match(p.Screen(), "Text \"([^/\n]+) / GAME OVER").Groups[1].Value;
			p.Do("tap /Message/button3", "wait 0.2");
			string shot = Application.persistentDataPath + "/screenShot.png";
			Assert.True(File.Exists(shot));
			// One log line must start with the title, contain the store link and end with the
			// screenshot's path marked as existing.
			Assert.Contains(p.log, l => l.StartsWith("Share \"" + title) && l.Contains("\" https://play.google.com/store/apps/details?id=") && l.EndsWith(" image " + shot + " (exists)"));
		}
	}

	[Fact]
	public void ScoreAddsDistanceAndAStarsPenaltyNeverLowersIt() {
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button0", "wait 5");
			int before = Score();
			// The score is the knight's z divided by 10 and truncated.
			Assert.Equal((int)(Knight.position.z / 10), before);
			// Using a star takes the count from 3 to 2, and the score shown must not drop.
			p.Do("tap /GUI/star", "wait 2");
			Assert.Contains("Text \"     2\"", p.Screen());
			Assert.Equal(before, Score());
			// After a 2000 jump the score must be z/10 less 125; for example z 2060 gives 206 -
			// 125 = 81.
			float z = (Knight.position += new Vector3(0, 0, 2000)).z;
			p.Do("wait 0.03");
			Assert.Equal((int)(z / 10) - 125, Score());
		}
	}

	[Fact]
	public void InterstitialAfterEveryThirdFinishedRunAndNoneWithNoAds() {
		using (Play p = new Play("trans")) {
			int paid = 0;
			for (int run = 0; run < 6; run++) {
				p.Do("tap /Message/button0", "wait 0.5");
				Fall(p);
				// No interstitial after the first two runs, one after the third, and still only
				// one after runs 4 to 6 because No Ads is bought after run 3.
				Assert.Equal(run < 2 ? 0 : 1, p.log.Count(l => l == "Ad interstitial shown"));
				if (run == 2) {
					p.Do("tap /Message/button2", "wait 0.5", "tap /MainMenu/Shop");
					Soomla.Store.SoomlaStore.PayForTest(true);
					p.Do("tap /ButtonNoAds/ShopButton", "tap /MenuShop/ButtonPrevious", "tap /MainMenu/Stage");
					// Log lines from here on come after the purchase.
					paid = p.log.Count;
					// Stage 1 is tapped at the screen position read from the screen dump.
					Match m = Regex.Match(p.Screen(), "Text \"Stage 1\" at (\\d+ \\d+)");
					p.Do("tap " + m.Groups[1].Value, "wait 0.5");
				} else {
					p.Do("tap /Message/button0", "wait 0.5");
				}
			}
			// No banner may be shown after No Ads was bought.
			Assert.DoesNotContain("Ad banner shown", p.log.Skip(paid));
		}
	}
}
