/*
 * Builds the menu scene and the run scene in code with placeholder art, opens one of them, then
 * drives it from console lines. Taps and drags become synthetic touches: each is added to
 * Engine.touches and followed by one Engine.Frame. "wait" runs time, and "screen" logs what the
 * main camera would show. Register has to run before Start, because Engine.Load opens a scene by a
 * name that Engine.Scene was given. PrintScreen prints texture paths and pixel centres in the form
 * that "tap" and "drag" accept, so a dump can be fed back as commands.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The host: builds the menu and run scenes in code, runs frames and takes a player's commands.
/// </summary>
public static class Host {
	// Gui's LAYER_ID values.
	const int L_DEFAULT = 0, L_GUI = 8, L_BASE = 9, L_MESSAGE = 10, L_MENU = 11, L_PLAY = 12, L_STAGE = 13, L_LOADING = 14;

	/// <summary>
	/// With no argument the menu opens. The loop ends at end of input or on a line that trims to
	/// "quit".
	/// </summary>
	public static void Main(string[] args) {
		Register();
		Start(args.Length > 0 ? args[0] : "menu");
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
			Command(line);
		}
	}

	/// <summary>
	/// The sizes are set before any scene is built, because Link reads Screen.width and
	/// Screen.height while building and GrUtil.Init scales fonts from the height.
	/// </summary>
	public static void Register() {
		// The game is laid out for a portrait phone screen.
		Screen.width = 720;
		Screen.height = 1280;
		Engine.Scene("menu", BuildMenu);
		Engine.Scene("trans", BuildRun);
	}

	/// <summary>Opens the first scene; a run opened directly gets stage 1 as the stage list sets it.</summary>
	public static void Start(string scene) {
		if (scene == "trans") {
			ZentaNia.Init();
			ZentaNia.StartStage(1, 1);
		}
		// Runs the opened scene for 0.5, in the same measure as the argument of "wait", before the
		// first command is read.
		Engine.Load(scene);
		Engine.Run(0.5f);
	}

	public static void Command(string line) {
		// RemoveEmptyEntries drops the gaps between repeated spaces, so "tap  360   640" still
		// yields three words.
		string[] a = line.Trim().Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) {
			return;
		}
		switch (a[0]) {
			case "tap":
				Vector2 p;
				// Exactly three words are read as pixel coordinates, so "tap 360 640" touches
				// (360, 640). Any other count takes the text after "tap " as a GameObject.Find
				// path, so "tap /GUI/jump" touches the centre of the jump button.
				if (a.Length == 3) {
					p = new Vector2(F(a[1]), F(a[2]));
				} else if (!Centre(line.Trim().Substring(4).Trim(), out p)) {
					return;
				}
				// Began and Ended each get a frame of their own, so a script such as
				// JoystickCamera sees the Began touch before the release.
				Touch(p, TouchPhase.Began);
				Touch(p, TouchPhase.Ended);
				break;
			case "drag":
				// The start is an object's centre and the offset is in pixels. "drag /GUI/joystick
				// 50 0" sends Moved at +10, +20, +30, +40 and +50 along x, then Ended at +50.
				Vector2 from, d = new Vector2(F(a[2]), F(a[3]));
				if (!Centre(a[1], out from)) {
					return;
				}
				Touch(from, TouchPhase.Began);
				for (int i = 1; i <= 5; i++) {
					Touch(from + d * (i / 5f), TouchPhase.Moved);
				}
				Touch(from + d, TouchPhase.Ended);
				break;
			case "type":
				// Taking the trimmed line after "type " keeps inner spaces, so "type Sir Knight"
				// sets Engine.typed to "Sir Knight".
				Engine.typed = line.Trim().Substring(4).Trim();
				break;
			case "wait":
				// wait returns before the trailing 0.1 run, so only the given time passes.
				Engine.Run(F(a[1]));
				return;
			case "screen":
				PrintScreen();
				return;
			case "quit":
				return;
			default:
				Engine.log("Unknown command: " + line);
				return;
		}
		// Only tap, drag and type reach this line. The extra 0.1 lets the scene react to them
		// before the next command is read.
		Engine.Run(0.1f);
	}

	static float F(string s) {
		// The invariant culture makes "0.5" parse with a dot whatever the machine's locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Touch(Vector2 p, TouchPhase phase) {
		// Each touch gets its own frame, so a drag (Began, five Moved, Ended) spans seven frames
		// before the closing 0.1 run.
		Engine.touches.Add(new Touch { position = p, phase = phase });
		Engine.Frame();
	}

	static bool Centre(string path, out Vector2 p) {
		// When Find returns nothing, the point is left at zero, the miss is logged, and false
		// tells the command to stop.
		GameObject g = GameObject.Find(path);
		p = g ? Centre(g) : Vector2.zero;
		if (!g) {
			Engine.log("No object " + path);
		}
		return g;
	}

	static Vector2 Centre(GameObject g) {
		// A GUITexture reports its own screen rect. Other objects turn their viewport position
		// into pixels: the Title label at (0.5, 0.95) on 720x1280 gives (360, 1216), shifted by
		// any GUIText pixelOffset.
		if (g.guiTexture) {
			return g.guiTexture.GetScreenRect().center;
		}
		Vector3 p = g.transform.position;
		Vector2 o = g.guiText ? g.guiText.pixelOffset : Vector2.zero;
		return new Vector2(p.x * Screen.width + o.x, p.y * Screen.height + o.y);
	}

	// Prints what the main camera shows: texts, then the textures one may tap, then what OnGUI drew.
	static void PrintScreen() {
		// With no main camera the mask is -1, every bit set, so no layer is filtered out.
		int mask = Camera.main ? Camera.main.cullingMask : -1;
		foreach (GUIText t in Object.FindObjectsOfType(typeof(GUIText))) {
			// 1 << layer picks the object's bit in the culling mask. Rich-text tags are stripped,
			// carriage returns dropped and line breaks printed as " / ", so a record entry reads
			// Stage 3  Best 120 / Weekly Top 400.
			if (t.enabled && t.text.Length > 0 && (mask & 1 << t.gameObject.layer) != 0) {
				Line("Text \"" + Regex.Replace(t.text, "<[^>]*>", "").Replace("\r", "").Replace("\n", " / ") + "\"", Centre(t.gameObject));
			}
		}
		foreach (GUITexture t in Object.FindObjectsOfType(typeof(GUITexture))) {
			if (t.enabled && (mask & 1 << t.gameObject.layer) != 0) {
				// Path gives the full hierarchy path, for example /GUI/jump, which "tap" accepts.
				// Empty brackets mean no texture is set.
				Line("Texture " + Path(t.transform) + " [" + (t.texture ? t.texture.name : "") + "]", Centre(t.gameObject));
			}
		}
		foreach (string s in Engine.drawn) {
			Engine.log(s);
		}
		// The 3D view in short: the knight, the camera and what lies near the knight.
		GameObject player = GameObject.Find("/Player");
		if (player && Camera.main) {
			Vector3 z = player.transform.position;
			Engine.log("World Player at " + V(z) + ", camera at " + V(Camera.main.transform.position) + " turned " + V(Camera.main.transform.eulerAngles));
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) {
				Vector3 p = c.transform.position;
				// Lists only root objects whose names end in "(Clone)", the suffix Unity gives
				// instantiated copies. They must also lie between 10 units behind and 50 ahead of
				// the knight along z. The GetComponent test lists an object with two colliders,
				// such as BlockDown, once, under its first collider.
				if (c.transform.parent == null && c.GetComponent<Collider>() == c && c.name.EndsWith("(Clone)") && p.z > z.z - 10 && p.z < z.z + 50) {
					Engine.log("World " + c.name.Replace("(Clone)", "") + " at " + V(p));
				}
			}
		}
	}

	static string V(Vector3 v) {
		// "0.#" keeps at most one decimal, so 12.34 prints as 12.3 and 40 as 40.
		return string.Format(CultureInfo.InvariantCulture, "{0:0.#} {1:0.#} {2:0.#}", v.x, v.y, v.z);
	}

	static void Line(string s, Vector2 p) {
		// Points off the 720x1280 screen are skipped, with the edges counted as on screen.
		// Coordinates are cut to whole pixels.
		if (p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height) {
			Engine.log(s + " at " + (int)p.x + " " + (int)p.y);
		}
	}

	static string Path(Transform t) {
		// Recurses up to the root, so a root gives "/GUI" and its child "/GUI/jump", the absolute
		// form GameObject.Find takes.
		return (t.parent == null ? "" : Path(t.parent)) + "/" + t.name;
	}

	// Scene building helpers

	static GameObject Obj(string name, Transform parent, int layer, float x, float y) {
		GameObject g = new GameObject(name);
		g.layer = layer;
		// The parent is set before localPosition, so x and y count from the parent. Children
		// placed at 0, 0 share their parent's position, and root GUI elements read x and y as
		// viewport fractions.
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	// A GUITexture at a viewport position; w and h give pixelInset where no script sets it.
	static GameObject Tex(string name, Transform parent, int layer, float x, float y, float w, float h) {
		GameObject g = Obj(name, parent, layer, x, y);
		GUITexture t = g.AddComponent<GUITexture>();
		t.texture = Art<Texture2D>(name);
		// The inset is centred on the position: 200 by 200 gives Rect(-100, -100, 200, 200). A
		// zero size leaves an empty rect for a script's Start to fill.
		t.pixelInset = new Rect(-w / 2, -h / 2, w, h);
		return g;
	}

	static GUIText Label(string name, Transform parent, int layer, float x, float y, string text) {
		GUIText t = Obj(name, parent, layer, x, y).AddComponent<GUIText>();
		t.text = text;
		return t;
	}

	static void Title(string text, Transform parent, int layer) {
		Label("Title", parent, layer, 0.5f, 0.95f, text).gameObject.AddComponent<MenuTitle>().f = MenuTitle.FONTSIZE.F40;
	}

	static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger) {
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.center = center;
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	// Blank placeholder art named after what it stands for.
	static T Art<T>(string name) where T : Object, new() {
		T o = new T();
		o.name = name;
		return o;
	}

	// Adds a component with every public texture, sound and material field given placeholder art.
	static T Add<T>(GameObject g) where T : Component {
		T c = g.AddComponent<T>();
		// The type test is exact, so only fields declared as Texture or AudioClip get art, named
		// after the field. A field of type Texture2D or Material keeps its value.
		foreach (FieldInfo f in typeof(T).GetFields()) {
			if (f.FieldType == typeof(Texture)) f.SetValue(c, Art<Texture2D>(f.Name));
			if (f.FieldType == typeof(AudioClip)) f.SetValue(c, Art<AudioClip>(f.Name));
		}
		return c;
	}

	static Transform[] Roots(params GameObject[] g) {
		return Array.ConvertAll(g, o => o.transform);
	}

	static void Loading() {
		// The loading overlay sits on L_LOADING, a layer that neither scene's main camera mask
		// takes in.
		GameObject g = Tex("Loading", null, L_LOADING, 0.5f, 0.5f, 0, 0);
		g.AddComponent<Menu.Loading>();
		Label("Text", g.transform, L_LOADING, 0, 0, "Loading");
		Label("Bar", g.transform, L_LOADING, 0, 0, "");
	}

	static GameObject MainCamera(int mask) {
		GameObject g = Obj("Main Camera", null, L_DEFAULT, 0, 0);
		// The tag is what lets Camera.main, and so PrintScreen, find this camera.
		g.tag = "MainCamera";
		g.AddComponent<Camera>().cullingMask = mask;
		return g;
	}

	// The run ("trans")

	static GameObject Floor(string path) {
		// Named after the last part of the path, so "block/Goal" makes "Goal". The solid box is 20
		// wide, 10 deep and 1 thick, with its top at y 0.
		GameObject g = new GameObject(System.IO.Path.GetFileName(path));
		Box(g, new Vector3(0, -0.5f, 0), new Vector3(20, 1, 10), false);
		return g;
	}

	static GameObject Pickup(string path) {
		GameObject g = new GameObject(System.IO.Path.GetFileName(path));
		// A pickup is a 1.5-unit trigger cube centred on the object.
		Box(g, Vector3.zero, new Vector3(1.5f, 1.5f, 1.5f), true);
		return g;
	}

	// Enemies face the oncoming knight.
	static GameObject Foe(string path) {
		GameObject g = new GameObject(System.IO.Path.GetFileName(path));
		g.tag = "Enemy";
		// Turned 180 degrees about y. The trigger box spans y 0 to 2, and a child "model" carries
		// the Animator.
		g.transform.localRotation = Quaternion.Euler(0, 180, 0);
		Box(g, new Vector3(0, 1, 0), new Vector3(2, 2, 2), true);
		Obj("model", g.transform, L_DEFAULT, 0, 0).AddComponent<Animator>();
		return g;
	}

	static void RunPrefabs() {
		// Each template goes to Engine.Resource under the path it was named from: blocks first,
		// then items, then enemies.
		GameObject g = Floor("block/Block");
		g.AddComponent<Block>();
		Engine.Resource("block/Block", g);
		g = Floor("block/BlockDown");
		g.AddComponent<BlockDown>();
		// BlockDown adds a trigger box above its solid one, spanning y 0 to 1.
		Box(g, new Vector3(0, 0.5f, 0), new Vector3(20, 1, 10), true);
		Engine.Resource("block/BlockDown", g);
		g = Floor("block/BlockSide");
		g.AddComponent<BlockSide>();
		Engine.Resource("block/BlockSide", g);
		g = Floor("block/Goal");
		g.tag = "Finish";
		// The goal is tagged Finish and carries a 2-high trigger over its floor.
		Box(g, new Vector3(0, 1, 0), new Vector3(20, 2, 10), true);
		Engine.Resource("block/Goal", g);

		g = Pickup("item/Coin");
		g.AddComponent<Item.Coin>();
		Engine.Resource("item/Coin", g);
		g = Pickup("item/Heart");
		g.AddComponent<Renderer>();
		g.AddComponent<Halo>();
		g.AddComponent<Item.Heart>();
		Obj("hartParticle", g.transform, L_DEFAULT, 0, 0).AddComponent<ParticleSystem>();
		Engine.Resource("item/Heart", g);
		g = Pickup("item/Clock");
		g.AddComponent<Item.Clock>();
		Engine.Resource("item/Clock", g);
		g = Pickup("item/Weapon");
		g.AddComponent<ItemWeapon>().w = BelriDor.WEAPON_TYPE.AX;
		Engine.Resource("item/Weapon", g);

		g = Foe("enemy/Simple");
		g.AddComponent<Enemy.Simple>();
		Engine.Resource("enemy/Simple", g);
		g = Foe("enemy/Halloween");
		g.AddComponent<Enemy.Halloween>();
		Engine.Resource("enemy/Halloween", g);
		g = Foe("enemy/Shinigami");
		g.AddComponent<Enemy.Shinigami>().powerType = Enemy.POWER_TYPE.HIGH;
		// The Shinigami gets a trigger on a child "e_weapon_kama" and a nested
		// ORG-spine/ORG-palm_02_R pair of children.
		Box(Obj("e_weapon_kama", g.transform, L_DEFAULT, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 2, 1), true);
		Obj("ORG-palm_02_R", Obj("ORG-spine", g.transform, L_DEFAULT, 0, 0).transform, L_DEFAULT, 0, 0);
		Engine.Resource("enemy/Shinigami", g);
		g = new GameObject("Stream");
		g.AddComponent<ParticleSystem>();
		Engine.Resource("enemy/Particle/Stream", g);
	}

	static void BuildRun() {
		RunPrefabs();
		// The main camera takes in the default, GUI and message layers. While this mask holds,
		// PrintScreen leaves out objects on L_BASE, where the run's buttons sit.
		GameObject cam = MainCamera(1 << L_DEFAULT | 1 << L_GUI | 1 << L_MESSAGE);
		cam.AddComponent<MyCamera.Main>();
		GameObject sky = Obj("Skybox Camera", null, L_DEFAULT, 0, 0);
		sky.AddComponent<Camera>();
		sky.AddComponent<Skybox>().material = Art<Material>("sky5X1");
		sky.AddComponent<MyCamera.SkyboxCamera>();

		GameObject player = Obj("Player", null, L_DEFAULT, 0, 0);
		player.tag = "Player";
		player.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
		player.AddComponent<AudioSource>().clip = Art<AudioClip>("bgm");
		BelriDor.Gui gui = Add<BelriDor.Gui>(player);
		BelriDor.Move move = Add<BelriDor.Move>(player);
		// One clip per ENEMY_CLIP name, in enum order, each named in lower case.
		move.enemyClips = Array.ConvertAll(Enum.GetNames(typeof(BelriDor.ENEMY_CLIP)), n => Art<AudioClip>(n.ToLower()));
		// Four weapon children tagged SWORD, each with a 1-unit trigger raised to y 1. Only "ken"
		// gets a Ken script, pointed back at the player.
		foreach (string w in new string[]{"ken", "ax", "hammer", "spear"}) {
			GameObject weapon = Obj(w, player.transform, L_DEFAULT, 0, 0);
			weapon.tag = "SWORD";
			Box(weapon, new Vector3(0, 1, 0), Vector3.one, true);
		}
		player.transform.Find("ken").gameObject.AddComponent<BelriDor.Ken>().player = player.transform;

		// The HUD root is named "GUI", so its children have paths such as /GUI/camera, the one
		// JoystickCamera sends to.
		Transform hud = Obj("GUI", null, L_GUI, 0, 0).transform;
		GameObject pause = Tex("pause", hud, L_BASE, 0.08f, 0.95f, 0, 0);
		Add<ButtonPause>(pause);
		Add<ButtonStar>(Tex("star", hud, L_BASE, 0.75f, 0.95f, 0, 0));
		Label("Time", hud, L_GUI, 0.3f, 0.97f, "Time 00:00");
		Label("Score", hud, L_GUI, 0.03f, 0.9f, "");
		Label("Coin", hud, L_GUI, 0.55f, 0.9f, "");
		Tex("StarIcon", hud, L_GUI, 0.75f, 0.85f, 0, 0);
		Label("StarText", hud, L_GUI, 0.75f, 0.85f, "");
		Tex("HintBox", hud, L_GUI, 0.5f, 0.78f, 600, 60).guiTexture.enabled = false;
		Label("HintText", hud, L_GUI, 0.5f, 0.78f, "").enabled = false;
		GameObject left = Tex("left", hud, L_BASE, 0.15f, 0.2f, 0, 0);
		left.AddComponent<ButtonSide>().witch = -1;
		GameObject right = Tex("right", hud, L_BASE, 0.85f, 0.2f, 0, 0);
		right.AddComponent<ButtonSide>().witch = 1;
		GameObject jump = Tex("jump", hud, L_BASE, 0.5f, 0.24f, 0, 0);
		jump.AddComponent<ButtonJump>();
		GameObject down = Tex("down", hud, L_BASE, 0.5f, 0.14f, 0, 0);
		down.AddComponent<ButtonSliding>();
		GameObject attack = Tex("attack", hud, L_BASE, 0.5f, 0.05f, 0, 0);
		Add<ButtonKen>(attack);
		GameObject weaponButton = Tex("weapon", hud, L_BASE, 0.9f, 0.6f, 0, 0);
		Add<ButtonWeapon>(weaponButton);
		Add<ButtonControl>(Tex("control", hud, L_BASE, 0.9f, 0.75f, 0, 0));
		Add<ButtonSound>(Tex("sound", hud, L_BASE, 0.9f, 0.68f, 0, 0));
		GameObject camButton = Tex("camera", hud, L_BASE, 0.1f, 0.6f, 0, 0);
		Add<ButtonCamera>(camButton);
		// The joystick lies over the camera button, so a drag from it turns the camera.
		GameObject joystick = Tex("joystick", hud, L_BASE, 0.1f, 0.6f, 200, 200);
		joystick.AddComponent<BelriDor.JoystickCamera>();

		Transform message = Obj("Message", null, L_MESSAGE, 0, 0).transform;
		GameObject box = Tex("Box", message, L_MESSAGE, 0.5f, 0.5f, 0, 0);
		MyGui.MessageBox messageBox = Add<MyGui.MessageBox>(box);
		GUIText messageText = Label("Text", message, L_MESSAGE, 0.5f, 0.75f, "");
		string[] labels = {"", "ranking", "menu", "share"};
		messageBox.buttons = new Transform[4];
		for (int i = 0; i < 4; i++) {
			// Four buttons in a 2 by 2 grid: 0 at (0.3, 0.35), 1 at (0.7, 0.35), 2 at (0.3, 0.14),
			// 3 at (0.7, 0.14). Button 0 has no label, and its image is named "play".
			GameObject b = Tex("button" + i, message, L_MESSAGE, i % 2 == 0 ? 0.3f : 0.7f, i < 2 ? 0.35f : 0.14f, 0, 0);
			Tex("Image", b.transform, L_MESSAGE, 0, 0, 0, 0).guiTexture.texture = Art<Texture2D>(i == 0 ? "play" : labels[i]);
			Label("Text", b.transform, L_MESSAGE, 0, 0, labels[i]);
			messageBox.buttons[i] = b.transform;
		}

		gui.hearts = new Transform[5];
		for (int i = 0; i < 5; i++) {
			// Five 40-pixel hearts step 0.07 from x 0.05, so the last sits at 0.33.
			gui.hearts[i] = Tex("heart" + i, hud, L_GUI, 0.05f + 0.07f * i, 0.85f, 40, 40).transform;
		}
		gui.guiScoreBase = Tex("ScoreBase", hud, L_GUI, 0, 0.9f, 0, 0).transform;
		gui.messageTextBox = box.transform;
		gui.messageText = messageText.transform;
		// Gui receives its buttons array in this order.
		gui.buttons = Roots(left, right, camButton, jump, down, attack, weaponButton);
		gui.joystickCamera = joystick.transform;
		gui.buttonPause = pause.transform;
		// Both hold the same array, so a change through one is seen through the other.
		gui.menuButtons = messageBox.buttons;

		GameObject level = new GameObject("Level");
		level.AddComponent<BlockLoad>();
		level.AddComponent<PlayLevel.LevelGenerator>();
		// The start platform: z -20..40, x -10..10, top at y 0.
		Box(new GameObject("StartPlatform"), new Vector3(0, -0.5f, 10), new Vector3(20, 1, 60), false);
		new GameObject("PaymentBase").AddComponent<Payment.PaymentBase>();
		new GameObject("GrWww").AddComponent<GrWww>();
		Loading();
	}

	// The menu ("menu")

	static GameObject ListButton(string name, int layer) {
		GameObject g = Tex(name, null, layer, 0, 0, 0, 0);
		Label("Text", g.transform, layer, 0, 0, "");
		return g;
	}

	static GameObject ScrollMenu(string name, int layer, string title) {
		GameObject g = Obj(name, null, layer, 0, 0);
		Obj("Scroll", g.transform, layer, 0, 0);
		Tex("ScrollUp", g.transform, layer, 0.35f, 0.65f, 0, 0);
		Tex("ScrollDown", g.transform, layer, 0.35f, 0.35f, 0, 0);
		Tex("ButtonPrevious", g.transform, layer, 0.1f, 0.92f, 0, 0);
		Tex("background", g.transform, layer, 0.75f, 0.5f, 0, 0);
		Title(title, g.transform, layer);
		return g;
	}

	// A button that opens the screen MenuBase's method show names.
	static void Link(string name, Transform parent, int layer, float x, float y, string show, string text) {
		// The inset is 40% of the screen wide and 8% high, 288 by 102.4 on 720x1280. The label
		// text sits on the same object.
		GameObject g = Tex(name, parent, layer, x, y, Screen.width * 0.4f, Screen.height * 0.08f);
		g.AddComponent<GUIText>().text = text;
		g.AddComponent<Menu.ButtonShow>().show = show;
	}

	static void BuildMenu() {
		// The menu camera takes every layer but L_LOADING.
		MainCamera(~(1 << L_LOADING));

		GameObject main = Obj("MainMenu", null, L_MENU, 0, 0);
		Title("Menu", main.transform, L_MENU);
		// Left of the name form, which InputUserName draws on the right half.
		Link("Stage", main.transform, L_MENU, 0.25f, 0.6f, "ShowStage", "Stages");
		Link("Record", main.transform, L_MENU, 0.25f, 0.45f, "ShowRecord", "Records");
		Link("Shop", main.transform, L_MENU, 0.25f, 0.3f, "ShowShop", "Shop");
		GameObject user = Tex("ButtonUsername", null, L_MENU, 0.1f, 0.1f, 0, 0);
		// localPosition is set again to raise z to 2, which in the legacy GUI layering draws it
		// above the z-0 elements.
		user.transform.localPosition = new Vector3(0.1f, 0.1f, 2f);
		user.AddComponent<Menu.ButtonUsername>();
		Label("Text", user.transform, L_MENU, 0, 0, "Name");
		GameObject input = Obj("InputUserName", null, L_MENU, 0, 0);
		input.AddComponent<InputUserName>();
		Tex("back", input.transform, L_MENU, 0.5f, 0.5f, 0, 0);

		// The list screens come before MenuBase, so they start before it hides them.
		GameObject stageButton = ListButton("ButtonStage", L_STAGE);
		Menu.ButtonStage bs = Add<Menu.ButtonStage>(stageButton);
		// lock1 is read after Add, so it carries whatever Add put there.
		Tex("Locked", stageButton.transform, L_STAGE, 0.1f, 0, 0, 0).guiTexture.texture = bs.lock1;
		GameObject stage = ScrollMenu("MenuStage", L_STAGE, "Stages");
		stage.AddComponent<Menu.MenuStage>().btnStageBase = Engine.Prefab(stageButton).transform;

		GameObject recordButton = ListButton("ButtonRecord", L_PLAY);
		recordButton.AddComponent<Menu.ButtonRecord>();
		GameObject record = ScrollMenu("MenuRecord", L_PLAY, "Records");
		record.AddComponent<Menu.MenuRecord>().btnRecordBase = Engine.Prefab(recordButton).transform;

		GameObject rankingButton = ListButton("ButtonRecordRanking", L_PLAY);
		rankingButton.AddComponent<Menu.ButtonRecordRanking>();
		GameObject ranking = ScrollMenu("MenuRecordRanking", L_PLAY, "Weekly Ranking");
		ranking.AddComponent<Menu.MenuRecordRanking>().btnRankingBase = Engine.Prefab(rankingButton).transform;

		GameObject shop = Obj("MenuShop", null, L_PLAY, 0, 0);
		shop.AddComponent<Menu.MenuShop>();
		Title("Shop", shop.transform, L_PLAY);
		Link("ButtonPrevious", shop.transform, L_PLAY, 0.5f, 0.1f, "ShowMain", "Back");
		GameObject noAds = Obj("ButtonNoAds", null, L_PLAY, 0, 0);
		GameObject shopButton = Tex("ShopButton", noAds.transform, L_PLAY, 0.5f, 0.6f, 0, 0);
		shopButton.AddComponent<GUIText>();
		shopButton.AddComponent<Menu.ButtonNoAds>();
		GameObject restore = Obj("ButtonRestore", null, L_PLAY, 0, 0);
		GameObject restoreBase = Tex("Base", restore.transform, L_PLAY, 0.5f, 0.35f, 0, 0);
		Label("Text", restoreBase.transform, L_PLAY, 0, 0, "Restore");
		Tex("Thumbnail", restoreBase.transform, L_PLAY, 0, 0, 0, 0);
		restoreBase.AddComponent<Menu.ButtonShopRestore>();
		GameObject shopMessage = Label("ShopMessage", null, L_PLAY, 0.5f, 0.2f, "").gameObject;

		GameObject menuBase = new GameObject("MenuBase");
		menuBase.AddComponent<AudioSource>();
		Menu.MenuBase mb = Add<Menu.MenuBase>(menuBase);
		// ButtonUsername is its own root, so it is listed with the main screen and shown and
		// hidden with it. InputUserName is in no screen list, so MenuBase never hides it.
		mb.mainScreen = Roots(main, user);
		mb.stageScreen = Roots(stage);
		mb.recordScreen = Roots(record);
		mb.rankingScreen = Roots(ranking);
		// The shop screen is four roots: the shop itself, the No Ads entry, the restore entry and
		// the message label.
		mb.shopScreen = Roots(shop, noAds, restore, shopMessage);

		Loading();
		new GameObject("PaymentBase").AddComponent<Payment.PaymentBase>();
		new GameObject("GrWww").AddComponent<GrWww>();
	}
}
