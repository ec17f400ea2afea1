/*
 * Drives the game through the Play harness with xUnit facts: most tests start the "trans" scene,
 * tap, drag or wait through Play.Do, then check the knight's transform, its Move component,
 * ZentaNia's static counters and the lines Play.Screen reports. K and M look up "/Player" on every
 * read, Put spawns a prefab relative to the knight, and Late brings a run past the moment enemies
 * attack. The last fact feeds pattern lines straight to LevelGenerator without any Play.
 */
using System.Linq;
using BelriDor;
using PlayLevel;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RunTests {
	/// <summary>
	/// Found again on each read, so it still points at the live player after Engine.Load builds the
	/// scene anew.
	/// </summary>
	static Transform K { get { return GameObject.Find("/Player").transform; } }
	static Move M { get { return Play.Get<Move>("/Player"); } }

	/// <summary>
	/// dz is ahead along the run and dx sideways, both from the knight's current spot; with the
	/// knight at (0, 0, 150), Put(p, 6, 8) lands at (8, 0, 156) using the prefab's own rotation.
	/// </summary>
	static GameObject Put(string prefab, float dz, float dx = 0) {
		GameObject g = Resources.Load<GameObject>(prefab);
		return (GameObject)Object.Instantiate(g, K.position + new Vector3(dx, 0, dz), g.transform.rotation);
	}

	static T[] All<T>() where T : Object {
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	/// <summary>
	/// Steps in 0.1 s waits, so the knight can overshoot z by one step; stopping on death keeps the
	/// loop from spinning once the run has ended.
	/// </summary>
	static void RunTo(Play p, float z) {
		while (K.position.z < z && !M.Die) p.Do("wait 0.1");
	}

	// Enemies first attack 12 s into the run: play, then carry the knight over the falling block and
	// the gap to z 152 and run on to about z 185.
	static void Late(Play p) {
		p.Do("tap /Message/button0", "wait 9");
		K.position = new Vector3(0, 0, 152);
		// The 9 s and 3.5 s waits add up to 12.5 s of play, just past the first attack time.
		p.Do("wait 3.5");
	}

	[Fact]
	public void KnightRunsStepsJumpsSlidesAndLayoutsCycle() {
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button0", "tap /GUI/right");
			// The third argument is the number of decimal places both values are rounded to before
			// comparing.
			Assert.Equal(3, K.position.x, 1);
			p.Do("drag /GUI/left 0 60");
			Assert.Equal(-3, K.position.x, 1);
			p.Do("tap /GUI/jump");
			Assert.True(K.position.y > 1);
			p.Do("wait 1.5", "tap /GUI/down");
			Assert.Equal(0, K.position.y, 1);
			// Sliding halves the controller height from 2 to 1, and the next assertion shows it
			// returns to 2 after one second.
			Assert.Equal(1, Play.Get<CharacterController>("/Player").height);
			p.Do("wait 1");
			Assert.Equal(2, Play.Get<CharacterController>("/Player").height);
			Assert.True(K.position.z > 25);
			p.Do("tap /GUI/control");
			Assert.Equal(0.65f, GameObject.Find("/GUI/left").transform.position.x);
			// Reading the save again and loading the scene shows that the layout picked at the
			// previous line was stored, not just held in memory.
			Play.Restart();
			Engine.Load("trans");
			Engine.Run(0.5f);
			Assert.Equal(0.65f, GameObject.Find("/GUI/left").transform.position.x);
			Assert.Equal(0.3f, GameObject.Find("/GUI/jump").transform.position.x);
			p.Do("tap /GUI/control");
			Assert.Equal(0.35f, GameObject.Find("/GUI/right").transform.position.x);
			// Two more taps move the right button from 0.35 to 0.85, so the layouts cycle.
			p.Do("tap /GUI/control");
			Assert.Equal(0.85f, GameObject.Find("/GUI/right").transform.position.x);
		}
	}

	[Fact]
	public void CourseComesFromThePatternData() {
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button0", "wait 3.5");
			Assert.Equal(90, All<Block>().Length);
			Assert.Equal(3, All<BlockDown>().Length);
			Assert.Equal(new[]{225f, 525, 845}, All<BlockSide>().Select(b => b.transform.position.z).OrderBy(z => z));
			Assert.Equal(1005, GameObject.FindGameObjectsWithTag("Finish").Single().transform.position.z);
			Assert.Contains("World Coin at -4 1 65", p.Screen());
			// This side block starts near the middle, is past x 4 after 4.5 s and back under 2
			// later, so it sweeps across the lanes.
			Transform side = All<BlockSide>().First(b => b.transform.position.z == 225).transform;
			Assert.True(side.position.x < 1.5f);
			p.Do("wait 4.5");
			Assert.True(side.position.x > 4);
			// Blocks the knight has passed are gone by now.
			Assert.DoesNotContain(All<Block>(), b => b.transform.position.z < 10);
			RunTo(p, 101);
			p.Do("wait 0.2");
			// Only the falling block near the knight has dropped; the one at z 405 is still at
			// height 0.
			Assert.True(All<BlockDown>().First(b => b.transform.position.z == 105).transform.position.y < -0.1f);
			Assert.True(All<BlockDown>().First(b => b.transform.position.z == 405).transform.position.y == 0);
			p.Do("tap /GUI/jump", "wait 1.5");
			Assert.False(M.Die);
			Assert.Equal(0, K.position.y, 1);
			Assert.True(side.position.x < 2);
		}
	}

	[Fact]
	public void EnemiesMoveAttackAndFallToASwing() {
		using (Play p = new Play("trans")) {
			Late(p);
			Enemy.Halloween h = All<Enemy.Halloween>().First(e => e.transform.position.z == 185);
			Assert.NotEqual(0, h.transform.eulerAngles.z);
			Assert.False(h.AttackStat);
			Enemy.Simple s = Put("enemy/Simple", 6).GetComponent<Enemy.Simple>();
			p.Do("tap /GUI/attack", "wait 0.3");
			Assert.True(s.Die);
			Assert.True(p.Logged("Sound simple_beated"));
			Assert.Equal(100, ZentaNia.PointStage);
			// The score line is stage points plus one per 10 units of z, so at z 190 it reads 119;
			// the spaces are part of the shown text.
			Assert.Contains("Score      " + (100 + (int)(K.position.z / 10)), p.Screen());
			p.Do("wait 5");
			Assert.DoesNotContain(All<Enemy.Simple>(), e => e.transform.position.z < 300);
			int hearts = ZentaNia.Heart;
			// Spawned 10 ahead, the Shinigami closes to within 2 of the knight and attacks within
			// 0.6 s, costing exactly one heart.
			Enemy.Shinigami g = Put("enemy/Shinigami", 10).GetComponent<Enemy.Shinigami>();
			p.Do("wait 0.6");
			Assert.True(g.AttackStat);
			Assert.True(g.transform.position.z < K.position.z + 2);
			Assert.Equal(hearts - 1, ZentaNia.Heart);
		}
	}

	[Fact]
	public void SwingWeaponCycleAndPickup() {
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button0", "tap /GUI/attack");
			Assert.True(M.attack);
			Assert.True(p.Logged("Sound attackClip"));
			// Switching weapons ends a running attack; the cycle goes ken, ax, hammer.
			p.Do("wait 0.5", "tap /GUI/weapon");
			Assert.False(M.attack);
			Assert.Equal(WEAPON_TYPE.AX, M.weaponType);
			Assert.True(K.Find("ax").gameObject.activeSelf);
			Assert.False(K.Find("ken").gameObject.activeSelf);
			Assert.Contains("Weapon changed", p.Screen());
			p.Do("tap /GUI/weapon");
			Assert.Equal(WEAPON_TYPE.HAMMER, M.weaponType);
			Put("item/Weapon", 2);
			p.Do("wait 0.5");
			Assert.Equal(WEAPON_TYPE.AX, M.weaponType);
			Assert.Contains("Texture /GUI/attack [ax]", p.Screen());
			Play.Restart();
			// Init after Restart reads the weapon back from the save, proving the pickup was
			// stored.
			ZentaNia.Init();
			Assert.Equal(WEAPON_TYPE.AX, ZentaNia.GetWeapon());
		}
	}

	[Fact]
	public void CoinHeartAndClock() {
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button0");
			Put("item/Coin", 2);
			Put("item/Heart", 2, 1);
			Put("item/Clock", 2, -1);
			p.Do("wait 0.5");
			string s = p.Screen();
			Assert.Contains("Coin     1", s);
			Assert.Equal(2, ZentaNia.Heart);
			Assert.Contains("/GUI/heart1", s);
			Assert.True(p.Logged("Sound clockClip"));
			Assert.Empty(All<Item.Clock>());
		}
	}

	[Fact]
	public void StarCountsDownMakesInvincibleCostsPointsAndDims() {
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button0", "wait 3");
			string score = Score(p);
			p.Do("tap /GUI/star", "wait 2");
			Assert.Contains("Text \"     2\"", p.Screen());
			// The score line is unchanged across the 2 s under a star.
			Assert.Equal(score, Score(p));
			p.Do("tap /GUI/star", "tap /GUI/star", "tap /GUI/star");
			Assert.Equal(0, ZentaNia.GetStar());
			// Four taps in total give three starClip sounds and leave no stars, and the button is
			// then drawn at alpha 0.1.
			Assert.Equal(3, p.log.Count(l => l == "Sound starClip"));
			Assert.Equal(0.1f, Play.Get<GUITexture>("/GUI/star").color.a, 3);
		}
	}

	static string Score(Play p) {
		return p.Screen().Split('\n').First(l => l.StartsWith("Text \"Score"));
	}

	[Fact]
	public void NoHeartLostWhileInvincible() {
		using (Play p = new Play("trans")) {
			Late(p);
			int hearts = ZentaNia.Heart;
			p.Do("tap /GUI/star");
			Put("enemy/Simple", 4);
			p.Do("wait 1");
			// The enemy still attacks, as the logged sound shows, but the heart count stays the
			// same.
			Assert.True(p.Logged("Sound simple_attack"));
			Assert.Equal(hearts, ZentaNia.Heart);
		}
	}

	[Fact]
	public void TheLastHeartEndsTheRun() {
		using (Play p = new Play("trans")) {
			Late(p);
			Assert.Equal(2, ZentaNia.Heart);
			Put("enemy/Simple", 4);
			p.Do("wait 1.5");
			string s = p.Screen();
			// The first hit leaves one heart icon and the run going; the second hit ends it and
			// removes that icon.
			Assert.False(M.Die);
			Assert.Contains("/GUI/heart0", s);
			Assert.DoesNotContain("/GUI/heart1", s);
			Put("enemy/Simple", 4);
			p.Do("wait 1.5");
			Assert.True(M.Die);
			s = p.Screen();
			Assert.Contains("GAME OVER", s);
			Assert.DoesNotContain("/GUI/heart0", s);
		}
	}

	[Fact]
	public void SimpleEnemyAttacksWithinRange() {
		using (Play p = new Play("trans")) {
			Late(p);
			// Both enemies are 7 ahead, but the second is also 8 to the side; only the one in the
			// knight's lane attacks and moves.
			Transform near = Put("enemy/Simple", 7).transform, off = Put("enemy/Simple", 7, 8).transform;
			float z = near.position.z;
			p.Do("wait 0.3");
			Assert.True(near.GetComponent<Enemy.Simple>().AttackStat);
			Assert.True(near.position.z < z - 0.5f);
			Assert.False(off.GetComponent<Enemy.Simple>().AttackStat);
			Assert.Equal(z, off.position.z);
		}
	}

	static Vector2 At(Play p, string path) {
		// Takes the last two space-separated fields of the texture's screen line as its x and y.
		string[] a = p.Screen().Split('\n').First(l => l.StartsWith("Texture " + path + " ")).Split(' ');
		return new Vector2(float.Parse(a[a.Length - 2]), float.Parse(a[a.Length - 1]));
	}

	static void Touch(Vector2 at, TouchPhase phase) {
		// Queued touches are read by the next Engine.Frame.
		Engine.touches.Add(new Touch { position = at, phase = phase });
	}

	[Fact]
	public void NoInputWhileTheCameraTurns() {
		using (Play p = new Play("trans")) {
			p.Do("tap /Message/button0");
			Vector2 cam = At(p, "/GUI/camera");
			Touch(cam, TouchPhase.Began);
			Engine.Frame();
			foreach (string b in new[]{"right", "jump", "down", "attack"}) {
				// The camera touch is held with Stationary on every frame while each button is
				// pressed, so control stays with the camera and none of the buttons acts.
				Touch(cam, TouchPhase.Stationary);
				Touch(At(p, "/GUI/" + b), TouchPhase.Began);
				Engine.Frame();
			}
			Assert.Equal(CONTROLLER.CAMERA, Move.controller);
			Assert.Equal(0, K.position.x);
			Assert.Equal(0, K.position.y, 2);
			Assert.Equal(2, Play.Get<CharacterController>("/Player").height);
			Assert.False(M.attack);
			Touch(cam, TouchPhase.Ended);
			Engine.Frame();
			p.Do("tap /GUI/jump");
			Assert.True(K.position.y > 1);
		}
	}

	static string Items(string line) {
		// Each resulting item becomes "prefab position", joined by "|".
		return string.Join("|", LevelGenerator.Items(new PatternData(line)).Select(i => i.PrefabName + " " + i.Position));
	}

	[Fact]
	public void PatternLinesBecomeItemsAndBadLinesNothing() {
		// The fields are level, slot, type and a list of x values; slot 12 gives z 125 (12 × 10 +
		// 5), type 5 gives a coin, and "-4,0,4" gives three of them.
		Assert.Equal("item/Coin (-4.0, 1.0, 125.0)|item/Coin (0.0, 1.0, 125.0)|item/Coin (4.0, 1.0, 125.0)", Items("1\t12\t5\t-4,0,4"));
		Assert.Equal("block/BlockDown (0.0, 0.0, 105.0)", Items("1\t10\t2\t0"));
		Assert.Equal("enemy/Shinigami (2.0, 0.0, 805.0)", Items("2\t80\t11\t2"));
		Assert.Equal(2, new PatternData("2\t80\t11\t2").level);
		// A line starting with "#" gets level -1.
		Assert.Equal(-1, new PatternData("#1\t6\t5\t0").level);
		// These lines yield no items: slot 14 with type 4, a line marked "#", an empty line, too
		// few fields, too many fields and type 99.
		foreach (string line in new[]{"1\t14\t4\t0", "#1\t6\t5\t0", "", "1\t6\t5", "1\t6\t5\t0\t0", "1\t6\t99\t0"}) {
			Assert.Equal("", Items(line));
		}
	}
}
