// The host's part (Unity's scenes and prefabs): builds, with the game's real components, what the intro scene, the
// prefabs and the "City" level hold. Engine scenes are not rebuilt; this is their plainest working stand-in.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Builds scene objects in code, and children inherit the inactive state of their root, so no
	/// component on a root's tree starts running before Wake.
	/// </summary>
	public static class Level
	{
		/// <summary>Objects whose showing and hiding the host prints (panels, mission UI).</summary>
		public static List<GameObject> watched = new List<GameObject>();
		/// <summary>
		/// Holds the roots created since the last Wake; Wake empties it, so each build activates
		/// only the roots it made itself.
		/// </summary>
		static List<GameObject> roots = new List<GameObject>();

		// A scene object: roots wait inactive until Wake, as Unity deserialises a scene before Awake.
		static GameObject Obj(string name, GameObject parent = null, float x = 0f, float z = 0f, float y = 0f)
		{
			GameObject go = new GameObject(name);
			// Only a root is deactivated; a child keeps its own active flag and waits through its
			// root instead.
			if (parent == null)
			{
				go.SetActive(false);
				roots.Add(go);
			}
			else go.transform.parent = parent.transform;
			// The arguments go into the Vector3 in the order x, y, z, but Obj takes them as x, z,
			// y; e.g. Obj("Main Camera", null, 0f, -10f, 4f) gives the local position (0, 4, -10),
			// so y is the height.
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		static void Wake()
		{
			// The list is copied and then cleared before any root is activated, so a root added
			// while activation runs is not iterated in this pass and waits for the next Wake.
			List<GameObject> list = new List<GameObject>(roots);
			roots.Clear();
			foreach (GameObject go in list) go.SetActive(true);
		}

		static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

		static UILabel Label(string name, GameObject parent)
		{
			return Add<UILabel>(Obj(name, parent));
		}

		/// <summary>
		/// Deactivates the object itself, and this holds after Wake because Wake calls
		/// SetActive(true) on roots only.
		/// </summary>
		static GameObject Hidden(GameObject go)
		{
			go.SetActive(false);
			return go;
		}

		/// <summary>A button: NGUI reaches the object whose collider is under the finger.</summary>
		static GameObject Button(GameObject go)
		{
			// Program.Button refuses to send a message to an object without a Collider, so this
			// collider is what lets the click, press and release commands reach it.
			Add<BoxCollider>(go);
			return go;
		}

		static GameObject Watch(GameObject go)
		{
			// Report treats the object as shown only when it is active in the hierarchy and its
			// renderer, if it has one, is enabled.
			watched.Add(go);
			return go;
		}

		/// <summary>
		/// Each sound gets an array that holds one clip named for it.
		/// </summary>
		static AudioClip[] Clips(string name) { return new AudioClip[] { new AudioClip(name) }; }

		/// <summary>
		/// A straight line from v0 at time 0 to v1 at time 1; e.g. Curve(1f, 0f) gives 0.5 at time
		/// 0.5.
		/// </summary>
		static AnimationCurve Curve(float v0, float v1) { return AnimationCurve.Linear(0f, v0, 1f, v1); }

		/// <summary>The intro scene, with the persistent GameManager object and its prefabs.</summary>
		public static void BuildIntro()
		{
			// Clearing the list first means that a restart through Program.Start watches only the
			// new intro's objects.
			watched.Clear();
			// BuildCity is handed to Host under the name City and not called here, so none of the
			// level's objects exist when BuildIntro returns.
			Host.RegisterLevel("City", BuildCity);

			// Every manager component and MenuRoot's panels hang from this one root, so they all
			// activate together at the Wake at the end.
			GameObject manager = Obj("GameManager");
			GameManager gm = Add<GameManager>(manager);
			Screen_Manager screens = Add<Screen_Manager>(manager);
			Add<GoogleAnalytics>(manager);
			Add<IAS_Manager>(manager);
			AdInitialiser ads = Add<AdInitialiser>(manager);
			// The ad ids are assigned while the root is still inactive, so they are set before the
			// component is activated.
			ads.bannerID = "banner-unit";
			ads.interstitialID = "interstitial-unit";
			Add<AdvertPlease>(manager);
			Add<Backscreen_Manager>(manager);

			GameObject menu = Obj("MenuRoot", manager);
			gm.uiRoot = menu;
			// Both panels start hidden. Report does not print an object that is hidden the first
			// time it sees it, so a panel's first printed line comes when it is shown.
			screens.garagePanel = Watch(Hidden(Obj("GaragePanel", menu)));
			Add<CarDisplay>(screens.garagePanel);
			screens.moreGamesPanel = Watch(Hidden(Obj("MoreGamesPanel", menu)));

			// Prefabs come from Host.Prefab and not from Obj, so they are never in roots and Wake
			// leaves their active state alone.
			gm.BackScreen_Prefab = Host.Prefab("BackScreen");
			Label("BackScreenTitle", gm.BackScreen_Prefab).text = "Paused";
			screens.hudPrefab = Hud();
			// There are nine vehicle prefabs, indices 0 to 8, which match City's nine CarButtons
			// and the 0 to 8 range that Program's trycar command accepts.
			gm.vehiclePrefabs = new GameObject[9];
			for (int i = 0; i < 9; i++) gm.vehiclePrefabs[i] = Vehicle(i);

			GameObject intro = Obj("Intro");
			// StuntMap and DriftMap differ only in isStunt. MoreGames sets isMoreGames and leaves
			// isStunt at its default.
			Add<IntroClick>(Button(Obj("StuntMap", intro))).isStunt = true;
			Add<IntroClick>(Button(Obj("DriftMap", intro))).isStunt = false;
			Add<IntroClick>(Button(Obj("MoreGames", intro))).isMoreGames = true;
			GameObject bar = Obj("LoadingBar", intro);
			Add<UISlider>(bar);
			Add<LoadingScroller>(bar);
			// Activates the GameManager and Intro roots only now, after every reference above has
			// been assigned.
			Wake();
		}

		/// <summary>The mobile HUD prefab: a mobileHUD_handler for each hudButtons value.</summary>
		static GameObject Hud()
		{
			GameObject hud = Host.Prefab("MobileHUD");
			// Adds one child per hudButtons value, named by capitalising the value's first letter;
			// e.g. speedometer becomes Speedometer.
			foreach (mobileHUD_handler.hudButtons b in System.Enum.GetValues(typeof(mobileHUD_handler.hudButtons)))
			{
				string name = b.ToString();
				GameObject button = Button(Obj(char.ToUpper(name[0]) + name.Substring(1), hud));
				// Only speedometer, debugBar and debugLarge get a UILabel, and only healthbar gets
				// a UIProgressBar. mobileHUD_handler is added after them and then told which
				// button it is.
				if (b == mobileHUD_handler.hudButtons.speedometer || b == mobileHUD_handler.hudButtons.debugBar || b == mobileHUD_handler.hudButtons.debugLarge) Add<UILabel>(button);
				if (b == mobileHUD_handler.hudButtons.healthbar) Add<UIProgressBar>(button);
				Add<mobileHUD_handler>(button).curButton = b;
			}
			return hud;
		}

		/// <summary>Vehicle prefab i: cars, but for vehicle 1, the bike.</summary>
		static GameObject Vehicle(int i)
		{
			// Index 1 is the bike and uses the prefab name Bike. Every other index i uses Car plus
			// i, so the car names are Car0 and Car2 to Car8.
			bool bike = i == 1;
			GameObject car = Host.Prefab(bike ? "Bike" : "Car" + i);
			Rigidbody body = Add<Rigidbody>(car);
			// The bike has a mass of 250 and every car a mass of 1000.
			body.mass = bike ? 250f : 1000f;
			Add<BoxCollider>(Obj("Collider", car));
			Motorcycle_Controller mc = Add<Motorcycle_Controller>(car);
			mc.body = body;
			// The seat's local position is (0.4, 0.6, 0) because of Obj's x, z, y order: 0.4 to
			// the side and 0.6 up.
			mc.seats = new Transform[] { Obj("Seat", car, 0.4f, 0f, 0.6f).transform };
			// Only cars are marked convertible.
			mc.isConvertible = !bike;
			// Wheel offsets are given as (x, z) pairs. The bike's two wheels sit on the centre
			// line, 1.2 ahead and 1.2 behind. A car's four wheels sit 0.8 to each side, 1.3 ahead
			// and 1.3 behind.
			float[][] wheels = bike ? new float[][] { new float[] { 0f, 1.2f }, new float[] { 0f, -1.2f } }
				: new float[][] { new float[] { -0.8f, 1.3f }, new float[] { 0.8f, 1.3f }, new float[] { -0.8f, -1.3f }, new float[] { 0.8f, -1.3f } };
			// Player wheels pass isAI as false; TrafficCar builds its wheels with true.
			foreach (float[] w in wheels) Wheel(car, w[0], w[1], false);
			Add<CarControl>(car);
			// The bike gets BikeControl and a car gets CarMain, each beside the CarControl added
			// just before.
			if (bike) Add<BikeControl>(car);
			else Add<CarMain>(car);
			return car;
		}

		static void Wheel(GameObject car, float x, float z, bool ai)
		{
			// Each wheel sits at a height of 0.5 at its (x, z) offset, with its own WheelCollider
			// and a newly constructed pair of friction curves.
			GameObject w = Obj("Wheel", car, x, z, 0.5f);
			Add<WheelCollider>(w);
			CarWheel cw = Add<CarWheel>(w);
			cw.ForwardWheelFriction = new CarFrictionCurve();
			cw.SidewaysWheelFriction = new CarFrictionCurve();
			cw.isAI = ai;
		}

		/// <summary>The City level: what the scene holds for driving, missions, the minefield, traffic, coins,
		/// billboards and the camera parts.</summary>
		public static void BuildCity()
		{
			Host.Ground = Add<BoxCollider>(Obj("Road"));
			Obj("PlayerSpawn");

			// The camera sits at (0, 4, -10). CamSmoothFollow's defaults also keep it 10 behind
			// and 4 above its target.
			GameObject cam = Obj("Main Camera", null, 0f, -10f, 4f);
			cam.tag = "MainCamera";
			Camera mainCam = Add<Camera>(cam);
			Add<CamEffects>(cam);
			Add<CamSmoothFollow>(cam);
			// The second camera sits 30 straight above the origin.
			GameObject cam2 = Obj("Camera2", null, 0f, 0f, 30f);
			Camera secondCam = Add<Camera>(cam2);
			cam2.SetActive(false);
			// CameraSwitch cycles through this array in order with the main camera first, and
			// CamEffects on the main camera makes that camera the current one.
			Add<CameraSwitch>(Obj("CameraSwitch")).cameras = new Camera[] { mainCam, secondCam };

			GameObject ui = Obj("UIRoot");
			Instructor ins = Add<Instructor>(Obj("Instructor", ui));
			// The Instructor's five labels are its children. Program.Tick prints line1 to line3
			// each frame while they are active.
			ins.line1 = Label("Line1", ins.gameObject);
			ins.line2 = Label("Line2", ins.gameObject);
			ins.line3 = Label("Line3", ins.gameObject);
			ins.distanceLabel = Label("DistanceLabel", ins.gameObject);
			ins.NOSLabel = Label("NOSLabel", ins.gameObject);
			GameObject[] carButtons = new GameObject[9];
			// Nine watched car buttons fill the separate fields carButton0 to carButton8 in index
			// order.
			for (int i = 0; i < 9; i++) carButtons[i] = Watch(Obj("CarButton" + i, ins.gameObject));
			ins.carButton0 = carButtons[0]; ins.carButton1 = carButtons[1]; ins.carButton2 = carButtons[2];
			ins.carButton3 = carButtons[3]; ins.carButton4 = carButtons[4]; ins.carButton5 = carButtons[5];
			ins.carButton6 = carButtons[6]; ins.carButton7 = carButtons[7]; ins.carButton8 = carButtons[8];
			// One button turns on tilt steering and the other turns it off, through
			// setAccelerometer.
			Add<SetAccelerometer>(Button(Obj("TiltButton", ui))).setAccelerometer = true;
			Add<SetAccelerometer>(Button(Obj("ButtonsButton", ui))).setAccelerometer = false;

			Add<CObjectManager>(Obj("CObjectManager"));
			for (int i = 0; i < 3; i++)
			{
				// The three props sit at x 20, 170 and 320 (20 + 150 i), all at z 20. Each is
				// watched and has a MeshRenderer, so disabling the renderer also counts as hidden.
				GameObject prop = Watch(Obj("Prop" + i, null, 20f + 150f * i, 20f));
				Add<MeshRenderer>(prop);
				Add<CObject>(prop);
			}

			// Each builder only creates roots. The single Wake after the last builder activates
			// all of City's roots in one pass.
			BuildMinimap();
			Add<BillboardManager>(Obj("BillboardManager"));
			BuildMissions();
			BuildMinefield();
			BuildTraffic();
			BuildCoins();
			BuildExtras(cam);
			Wake();
		}

		static void BuildMinimap()
		{
			GameObject map = Obj("Minimap");
			MinimapManager mm = Add<MinimapManager>(map);
			mm.MinimapContainer = Obj("MinimapContainer", map);
			// The icon template is a prefab, so Wake does not activate it.
			mm.IconTemplate = Host.Prefab("MinimapIconTemplate");
			Add<UISprite>(mm.IconTemplate);
			// Adds one sprite name for each MarkerSprites name, in the order Enum.GetNames returns
			// them.
			foreach (string s in System.Enum.GetNames(typeof(MinimapManager.MarkerSprites))) mm.MarkerSpriteNames.Add(s);
			GameObject mapCam = Obj("MinimapCamera", null, 0f, 0f, 200f);
			MinimapCamera mc = Add<MinimapCamera>(mapCam);
			mc.SelfCamera = Add<Camera>(mapCam);
			// The minimap camera sits 200 above the origin and uses an orthographic projection.
			mc.SelfCamera.orthographic = true;
			Add<PlayerMinimapIcon>(Obj("PlayerIcon", map));
			// A landmark icon sits at (60, 0, 90).
			Add<MinimapIcon>(Obj("Landmark", null, 60f, 90f));
		}

		static void BuildMissions()
		{
			GameObject mgr = Obj("MissionManager");
			MissionManager m = Add<MissionManager>(mgr);
			// Each of the six voice clips is an array with one clip.
			m.clip_hey = Clips("hey"); m.clip_letsgo = Clips("letsgo"); m.clip_ouch = Clips("ouch");
			m.clip_thanks = Clips("thanks"); m.clip_toobad = Clips("toobad"); m.clip_woo = Clips("woo");

			GameObject s = Obj("MissionStarter");
			MissionStarter st = Add<MissionStarter>(s);
			Add<AudioSource>(s).clip = new AudioClip("star_blip");
			// The start prompt and the cancel button are mission buttons whose clicks go to this
			// MissionStarter object, their parent.
			st.startObject = Watch(MissionButton(Obj("StartPrompt", s)));
			st.previewObject = Watch(Obj("Preview", s));
			Add<UISprite>(st.previewObject);
			// The results panel starts hidden, so its first printed line comes when it is shown.
			st.evalObject = Watch(Hidden(Obj("ResultsPanel", s)));
			st.cancelObject = Watch(MissionButton(Obj("CancelButton", s)));
			st.dotObject = Add<UISprite>(Obj("Dot", s));
			st.arrowObject = Obj("Arrow", s);
			st.sub_star_on = new GameObject[4]; st.sub_star_off = new GameObject[4];
			st.starSpritesOn = new GameObject[4]; st.starSpritesOff = new GameObject[4];
			// Four slots of each kind: sub-stars under the preview and star sprites under the
			// results panel, named 1 to 4 but stored at indices 0 to 3.
			for (int i = 0; i < 4; i++)
			{
				st.sub_star_on[i] = Obj("SubStarOn" + (i + 1), st.previewObject);
				st.sub_star_off[i] = Obj("SubStarOff" + (i + 1), st.previewObject);
				st.starSpritesOn[i] = Watch(Obj("StarOn" + (i + 1), st.evalObject));
				st.starSpritesOff[i] = Watch(Obj("StarOff" + (i + 1), st.evalObject));
			}
			st.infoLabel = Label("InfoLabel", s);
			st.goSprite = Label("GoLabel", s);
			// The GO label is hidden before its text is set and watched afterwards.
			Hidden(st.goSprite.gameObject);
			st.goSprite.text = "GO!";
			Watch(st.goSprite.gameObject);
			st.superPosition = Curve(0f, 1f);
			// The two x and y curves rise from 1 to 2 and the z curve falls from 1 to 0; at time
			// 0.5 they give 1.5, 1.5 and 0.5.
			st.goXCurve = Curve(1f, 2f); st.goYCurve = Curve(1f, 2f); st.goZCurve = Curve(1f, 0f);

			GameObject gps = Obj("PlayerGPS");
			PlayerGPSHandler g = Add<PlayerGPSHandler>(gps);
			Add<NavMeshAgent>(gps);
			// The player's GPS draws its trail with a LineRenderer and has a separate dot object
			// with a MeshRenderer.
			g.GPSTrail = Add<LineRenderer>(gps);
			g.DrawLines = true;
			g.dotSource = Obj("GPSDot", gps);
			Add<MeshRenderer>(g.dotSource);
			Obj("PlayerGPSNote", gps);

			// The arguments are the name, the number, the person's (x, z), the endpoint's (x, z)
			// and the allotted time. Airport's person stands at (0, 30), its endpoint is at (0,
			// 200) and its time is 60.
			Mission("Airport", 1, 0f, 30f, 0f, 200f, 60f);
			Mission("Harbour", 2, -40f, -60f, -300f, -60f, 45f);
			Mission("Station", 3, 120f, -60f, 120f, -260f, 50f);
			Mission("Stadium", 4, -120f, -200f, 100f, -200f, 50f);
		}

		/// <summary>The player's mission buttons: a click tells MissionStarter, as NGUI's UIButtonMessage does.</summary>
		static GameObject MissionButton(GameObject go)
		{
			UIButtonMessage message = Add<UIButtonMessage>(Button(go));
			// The target is the button's parent, so the button must already be parented when this
			// runs; here the parent is MissionStarter's object.
			message.target = go.transform.parent.gameObject;
			message.functionName = "OnClick";
			return go;
		}

		static void Mission(string name, int n, float x, float z, float endX, float endZ, float time)
		{
			GameObject mo = Obj("Mission" + name);
			Rigidbody body = Add<Rigidbody>(mo);
			// A kinematic rigidbody on the mission root is the attachedRigidbody of the trigger
			// colliders on its children.
			body.isKinematic = true;
			MissionHandler mh = Add<MissionHandler>(mo);
			mh.myName = name;
			mh.allotedTime = time;
			// The mission root is at the origin, so the endpoint's local offset is also its world
			// position.
			Add<BoxCollider>(Obj("endpoint", mo, endX, endZ)).isTrigger = true;
			// The start point sits 10 further along z than the person.
			Obj("startpoint", mo, x, z + 10f);
			GameObject person = Obj("personpoint" + n, mo, x, z);
			Add<CapsuleCollider>(person).isTrigger = true;
			Add<Animation>(person);
			CStartPlayer sp = Add<CStartPlayer>(person);
			SkinnedMeshRenderer skin = Add<SkinnedMeshRenderer>(Obj("body", person));
			sp.spinnyBit = Obj("spinny", person);
			sp.materialList = new Material[] { new Material("dress_red"), new Material("dress_blue"), new Material("dress_green") };
			// The person's body is the one SkinnedMeshRenderer handed to the MissionHandler.
			mh.skinnedMeshRenderers = new SkinnedMeshRenderer[] { skin };
			Obj("carperson" + n, mo);
		}

		static void BuildMinefield()
		{
			// The field's root is at (-200, 0, 120).
			GameObject field = Obj("MineField", null, -200f, 120f);
			MineField mf = Add<MineField>(field);
			mf.numMines = 12;
			mf.minDistance = 20f;
			// The bounds are local offsets, so in world space x runs from -260 to -140 and z from
			// 30 to 210.
			mf.leftPoint = Obj("left", field, -60f, 0f).transform;
			mf.rightPoint = Obj("right", field, 60f, 0f).transform;
			mf.frontPoint = Obj("front", field, 0f, 90f).transform;
			mf.backPoint = Obj("back", field, 0f, -90f).transform;
			// The respawn point is at world z 10, and the mine source below it at z 20, both
			// outside the bounds.
			mf.respawnPoint = Obj("respawn", field, 0f, -110f);
			GameObject source = Obj("mine_source", field, 0f, -100f);
			// The source mine's renderer starts disabled, so Show reports it as hidden.
			Add<MeshRenderer>(source).enabled = false;
			Add<SphereCollider>(source).isTrigger = true;
			mf.source_object = Add<Mine>(source);
			// The start trigger is at z 0 and the end trigger at z 240, on either side of the
			// field's z range of 30 to 210.
			GameObject start = Obj("MinefieldStart", null, -200f, 0f);
			Add<BoxCollider>(start).isTrigger = true;
			Add<MinefieldStartEnd>(start).isStart = true;
			GameObject end = Obj("MinefieldEnd", null, -200f, 240f);
			Add<BoxCollider>(end).isTrigger = true;
			Add<MinefieldStartEnd>(end).isStart = false;
			GameObject puff = Obj("puff_source");
			Add<MeshRenderer>(puff);
			Add<Puff>(puff);
		}

		static void BuildTraffic()
		{
			GameObject tm = Obj("TrafficManager");
			TrafficManager traffic = Add<TrafficManager>(tm);
			// MaxActiveTraffic is 4.
			traffic.MaxActiveTraffic = 4;
			// The template comes from a prefab and takes the uncut branch of TrafficCar, so it
			// gets CarDamage and no CVehicle.
			traffic.TrafficTemplates.Add(TrafficCar(Host.Prefab("TrafficCar"), false));
			for (int i = 0; i < 5; i++)
			{
				// Group 0's five waypoints lie on x 250 at z -200, -100, 0, 100 and 200, with
				// PosID 0 to 4.
				WaypointHandler w = Add<WaypointHandler>(Obj("Waypoint0_" + i, tm, 250f, -200f + 100f * i));
				w.GroupID = 0;
				w.transform.eulerAngles = new Vector3(0f, -90f, 0f);	// with the spawn's 90 a car faces +z, along the road (group 1's 0 gives +x)
				w.PosID = i;
			}
			for (int i = 0; i < 5; i++)
			{
				// Group 1's five waypoints lie on z 300 at x -200 to 200, left at the default
				// rotation.
				WaypointHandler w = Add<WaypointHandler>(Obj("Waypoint1_" + i, tm, -200f + 100f * i, 300f));
				w.GroupID = 1;
				w.PosID = i;
			}
			// The two parked cars take the culled branch of TrafficCar.
			TrafficCar(Obj("ParkedCarA", null, 60f, 60f), true);
			TrafficCar(Obj("ParkedCarB", null, -60f, -300f), true);
		}

		/// <summary>An AI car: the traffic template, or a CVehicle that CObjectManager culls.</summary>
		static GameObject TrafficCar(GameObject car, bool culled)
		{
			car.tag = "AIVehicle";
			Rigidbody body = Add<Rigidbody>(car);
			body.mass = 1000f;
			// Even i puts a wheel on the left at -0.8 and odd i on the right at 0.8. i of 0 or 1
			// puts it in front at 1.3, and 2 or 3 at the back at -1.3. Every wheel has isAI set to
			// true.
			for (int i = 0; i < 4; i++) Wheel(car, i % 2 == 0 ? -0.8f : 0.8f, i < 2 ? 1.3f : -1.3f, true);
			CarControl cc = Add<CarControl>(car);
			NavMeshAgent agent = Add<NavMeshAgent>(car);
			AIGPSHandler gps = Add<AIGPSHandler>(car);
			gps.NavAgent = agent;
			gps.GPSTrail = Add<LineRenderer>(car);
			AIHandler ai = Add<AIHandler>(car);
			ai.NavAgent = agent;
			ai.NavGPS = gps;
			ai.CarControlScript = cc;
			ai.FireParticles = Hidden(Obj("Fire", car));
			ai.SmokeParticles = Hidden(Obj("Smoke", car));
			ai.PositionLabelMesh = Add<TextMesh>(Obj("Position", car));
			// The GPS handler and the AI handler each hold the other.
			gps.SelfAI = ai;
			GameObject hi = Obj("HighQuality", car);
			GameObject lo = Obj("LowQuality", car);
			// Only a culled car's quality objects are watched. Their parent has CVehicle, so
			// Report prints them under the car's name, e.g. ParkedCarA/HighQuality.
			if (culled) { Watch(hi); Watch(lo); }
			MeshFilter hiMesh = Add<MeshFilter>(hi);
			hiMesh.sharedMesh = new Mesh();
			MeshFilter loMesh = Add<MeshFilter>(lo);
			// The uncut template gets CarDamage over its high-quality mesh and returns before the
			// CVehicle setup.
			if (!culled)
			{
				CarDamage damage = Add<CarDamage>(car);
				damage.meshes = new MeshFilter[] { hiMesh };
				ai.CarDamageScript = damage;
				return car;
			}
			CVehicle v = Add<CVehicle>(car);
			Add<CarScaler>(car);
			// The AI handler runs at every quality level and the GPS handler only at high quality.
			// The low-quality script list is empty.
			v.allQualityScripts = new Behaviour[] { ai };
			v.highQualityScripts = new Behaviour[] { gps };
			v.lowQualityScripts = new Behaviour[0];
			v.highQualityObjects = new GameObject[] { hi };
			v.lowQualityObjects = new GameObject[] { lo };
			v.hiMeshFilters = new MeshFilter[] { hiMesh };
			v.loMeshFilters = new MeshFilter[] { loMesh };
			v.hiSharedMeshes = new Mesh[] { new Mesh() };
			v.loSharedMeshes = new Mesh[] { new Mesh() };
			v.meshCollider = Add<MeshCollider>(car);
			return car;
		}

		static void BuildCoins()
		{
			// There are five coin types with three coins each. i sets x = -30 + 30 i and type sets
			// z = 60 + 40 type; e.g. Coin2_1 sits at (0, 0, 140).
			for (int type = 0; type < 5; type++)
				for (int i = 0; i < 3; i++)
				{
					GameObject coin = Obj("Coin" + type + "_" + i, null, -30f + 30f * i, 60f + 40f * type);
					Add<MeshRenderer>(coin);
					Add<SphereCollider>(coin).isTrigger = true;
					Add<CollectyCoin>(coin).coinType = type;
				}
		}

		static void BuildExtras(GameObject mainCam)
		{
			// The billboard is watched and has a trigger collider, with an AudioSource that
			// BillboardTrigger holds as myClip.
			GameObject board = Watch(Obj("Billboard", null, 30f, -30f));
			Add<MeshRenderer>(board);
			Add<BoxCollider>(board).isTrigger = true;
			Add<Billboarder>(board);
			BillboardTrigger trigger = Add<BillboardTrigger>(board);
			trigger.myClip = Add<AudioSource>(board);
			trigger.myClip.clip = new AudioClip("billboard_smash");

			Add<Foggy>(mainCam);
			GameObject car = Obj("MirrorRig");
			// The mirror is at local (0, 1, 0.5) and its target at (0, 1, 3), so the target lies
			// 2.5 further along z at the same height.
			GameObject mirror = Obj("Mirror", car, 0f, 0.5f, 1f);
			RearLookAt look = Add<RearLookAt>(mirror);
			look.target = Obj("MirrorTarget", car, 0f, 3f, 1f).transform;
			GameObject keeper = Obj("Keeper");
			// The keeper holds the street lamp, its watched child.
			Add<KeepObjectAwake>(keeper).targetObject = Watch(Obj("StreetLamp", keeper));
			// The gizmo marker sits at (10, 0, 10).
			Add<GizmoObject>(Obj("GizmoMarker", null, 10f, 10f));
		}
	}
}
