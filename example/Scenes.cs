// The game's scenes, built in code with the names the scripts look up. Under Unity they would
// come from scene files; here the host registers them with the stand-in engine.
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	/// <summary>
	/// Registration order gives the build indices used by LoadScene(int): 0 is the level, 1 the
	/// main menu and 2 the editor.
	/// </summary>
	public static void Register()
	{
		// Each builder runs every time its scene is loaded, so reloading gives fresh objects.
		SceneManager.AddScene("Game01_Level01", Level01);
		SceneManager.AddScene("Game01_MainMenu", MainMenuScene);
		SceneManager.AddScene("Editor", EditorScene);
	}

	static GameObject Make(string name, float x, float y, float z, Transform parent = null)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		o.transform.position = new Vector3(x, y, z);
		return o;
	}

	/// <summary>
	/// EngineHost.Collide refuses an object without a Collider, so any object that a collide
	/// command names must be made through this helper.
	/// </summary>
	static GameObject Solid(string name, float x, float y, float z, Transform parent = null)
	{
		GameObject o = Make(name, x, y, z, parent);
		o.AddComponent<Collider>();
		return o;
	}

	static void Level01()
	{
		// Each row of the table below is an x, z pair: Checkpoint1 stands at (0, 0, 150),
		// Checkpoint2 at (120, 0, 260) and Checkpoint3 at (250, 0, 100).
		GameObject[] checkpoints = new GameObject[3];
		float[,] at = { { 0, 150 }, { 120, 260 }, { 250, 100 } };
		for (int i = 0; i < 3; i++)
		{
			checkpoints[i] = Make("Checkpoint" + (i + 1), at[i, 0], 0, at[i, 1]);
			checkpoints[i].AddComponent<Renderer>();
		}
		// The name must be _Main, because CopCar.Start finds that object to reach its
		// MissionControl.
		MissionControl mission = Make("_Main", 0, 0, 0).AddComponent<MissionControl>();
		mission.Checkpoints = checkpoints;
		mission.TimeLimit = 120;
		mission.IsHealthUsed = true;
		mission.SeaLevel = -10;
		mission.MissionDescription = "Drive through the three checkpoints";
		mission.texture = (Texture2D)Resources.Load("Textures/back");
		// Blank placeholder fonts for narrow, middle and wide screens.
		mission.GuiFontSize = new[] { new Font { name = "FontSmall" }, new Font { name = "FontMedium" }, new Font { name = "FontLarge" } };

		GameObject cam = Make("_MainCamera", 0, 5, -12);
		// The MainCamera tag lets Camera.main find this camera.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<VehicleCameraController>();
		Make("_Directional light", 0, 100, 0).AddComponent<Light>();

		// The Player-tagged truck gets a Collider through Solid, so it can take part in collide
		// commands.
		GameObject truck = Solid("Truck", 0, 0, 0);
		truck.tag = "Player";
		truck.AddComponent<Rigidbody>();
		truck.AddComponent<VehicleController>();
		truck.AddComponent<VehicleStandardInput>();
		truck.AddComponent<ObjectToMissionControl>();
		truck.AddComponent<PlayerDamage>();
		// The AudioSource is added to the truck itself and handed to SireneSound in the same
		// statement.
		truck.AddComponent<SireneSound>().sirenesound = truck.AddComponent<AudioSource>();
		Make("CamLookAt", 0, 2, 0, truck.transform);
		// Like the lights and mirror cameras below, this is a child of the truck, so show or call
		// can reach it by name; "Driver View" must be typed with its space.
		Make("Driver View", -0.5f, 2.5f, 1.5f, truck.transform);
		foreach (string light in new[] { "LightBackCR", "LightBackCL", "LightBackTR", "LightBackTL" })
			Make(light, 0, 1, -4, truck.transform).AddComponent<Renderer>();
		Make("MirrorL-Cam", -1.2f, 2, 1, truck.transform).AddComponent<Camera>();
		Make("MirrorR-Cam", 1.2f, 2, 1, truck.transform).AddComponent<Camera>();
		GameObject rotationLight = Make("RotationLight", 0, 3, 0, truck.transform);
		rotationLight.AddComponent<Renderer>();
		rotationLight.AddComponent<RotationLight>();
		GameObject cargo = Solid("Cargo", 0, 1.5f, -2, truck.transform);
		cargo.tag = "Load";
		cargo.AddComponent<LoadTrigger>();

		Make("CamL1", -15, 4, -10);
		Make("CamL2", -25, 8, -20);
		Make("CamC1", 0, 12, -25);
		Make("CamR1", 15, 4, -10);
		Make("CamR2", 25, 8, -20);
		Make("_Time", 0, 0, 0);
		Make("_Health", 0, 0, 0);
		Make("_Target", 0, 0, 0);
		// The siren button sits in the top-right corner, clear of the buttons the truck adds.
		Make("_SireneButton", 0, 0, 0).AddComponent<Joystick>().RealRect = new Rect(1180, 20, 90, 90);

		GameObject traffic = Solid("TrafficCar", 60, 0, 247);
		traffic.AddComponent<Rigidbody>();
		traffic.AddComponent<MoveVehicle>();
		GameObject enemy = Solid("EnemyCar", 100, 0, 300);
		enemy.tag = "Enemy";
		enemy.AddComponent<EnemyDamage>();
		// EnemyMode 1 makes this CopCar an enemy car. It loses health on collisions and is counted
		// in EnemyCount.
		enemy.AddComponent<CopCar>().EnemyMode = 1;
		// EnemyMode stays 0, so this is a police car: it takes no damage and drives toward the
		// player while WantedLevel is above 0.
		Solid("PoliceCar", 0, 0, -120).AddComponent<CopCar>();
		Solid("Cone", 10, 0, 40).AddComponent<NegativeHit>();
		Solid("Wall", -20, 0, 60);
		Make("Platform", 50, 0, 50).AddComponent<MyPlatform>();
		Make("GravityZone", 0, 0, 0).AddComponent<Gravity>();

		GameObject building = Make("Building", 0, 0, 400);
		building.AddComponent<MeshFilter>().mesh = new Mesh();
		for (int i = 1; i <= 2; i++)
			Make("BuildingPart" + i, i * 5, 0, 400, building.transform).AddComponent<MeshFilter>().mesh = new Mesh();
		// LevelOfDetail is added only after the building's own mesh and both child parts exist.
		building.AddComponent<LevelOfDetail>();

		Make("_Roads", 0, 0, 0).AddComponent<RoadManager>();
		Make("RoadCar", 0, 0, 0).AddComponent<RoadDriver>();
		Make("BusHybrid", 300, 0, 300).AddComponent<Rigidbody>();
	}

	static void MainMenuScene()
	{
		Make("MainMenu", 0, 0, 0).AddComponent<MainMenu>();
	}

	static void EditorScene()
	{
		Make("_Scene", 0, 0, 0).AddComponent<WorldGenerator>();
		GameObject marker = Make("Marker", 0, 0, 0);
		// The marker needs a MeshFilter, because WorldGenerator.CreateTemplateMesh writes its quad
		// into the marker's MeshFilter.
		marker.AddComponent<MeshFilter>().mesh = new Mesh();
		marker.AddComponent<Renderer>();

		// Above the ground, looking straight down.
		GameObject cam = Make("_EditorCamera", 100, 200, 100);
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		cam.AddComponent<Camera>();
		cam.AddComponent<SelectBox>();
		EditorCamera editor = cam.AddComponent<EditorCamera>();
		// EditorCamera is given the marker twice, once as its transform and once as its object.
		editor.markerObject = marker.transform;
		editor.markerObj = marker;
	}
}
