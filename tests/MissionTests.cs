// Mission start, checkpoints, results, HUD and menus, cameras, ads.
using System;
using System.IO;
using EVP;
using UnityEngine;
using Xunit;

public class MissionStartTests : GameTest
{
	/// <summary>
	/// In these rows, difficulty 2 raises the damage factor from 0.01 to 0.05 and cuts the limit
	/// from 240 to 144. Mission type 2 halves 240 to 120. Mode 2 lifts the factor to 0.25 but keeps
	/// the limit of 144.
	/// </summary>
	[Theory]
	[InlineData(1, 1, 1, 0.01f, 240f)]
	[InlineData(2, 1, 1, 0.05f, 144f)]
	[InlineData(1, 2, 1, 0.01f, 120f)]
	[InlineData(2, 1, 2, 0.25f, 144f)]
	public void Start_ScalesDamageAndTimeByDifficultyAndMode(int difficulty, int missionType, int missionMode, float damage, float timeLimit)
	{
		// The prefs are written before the scene's first frame, so Start reads these difficulty
		// and mode values when it runs in the Frames(1) below.
		Load("Game01_Level01", ("Difficulity", difficulty), ("MissionMode", missionMode));
		// MissionType is set after loading but before the first frame, so Start already sees the
		// chosen type when it derives the factor and limit.
		Mission.MissionType = missionType;
		Frames(1);
		Assert.Equal(damage, Mission.DamageFactor, 4);
		Assert.Equal(timeLimit, Mission.TimeLimit, 3);
		// Only mode 2 puts the simulation prefix in front of the description; the other rows must
		// lack it.
		Assert.Equal(missionMode == 2, Mission.MissionDescription.StartsWith("Simulation mode:\n"));
	}

	[Fact]
	public void Start_FreeModeHidesTheCheckpointsAndKeepsTheSky()
	{
		Load("Game01_Level01", ("MissionMode", 3));
		Frames(1);
		Assert.Equal("Freedom mode", Mission.MissionDescription);
		// Each checkpoint must be both hidden and parked at (-1000, -1000, -1000), so none can be
		// driven through in free mode.
		foreach (GameObject checkpoint in Mission.Checkpoints)
		{
			Assert.False(checkpoint.GetComponent<Renderer>().enabled);
			Assert.Equal(new Vector3(-1000, -1000, -1000), checkpoint.transform.position);
		}
		// Load clears every pref, so the missing key shows that free mode skips the sky step
		// altogether.
		Assert.False(PlayerPrefs.HasKey("SkyCounter"));
	}

	/// <summary>
	/// A counter of 8 steps to 9, and 1001 wraps back to 1. Both rows end on skybox2 but with
	/// different light intensities.
	/// </summary>
	[Theory]
	[InlineData(8, 9, 0.4f)]
	[InlineData(1001, 1, 0.5f)]
	public void Start_SkyCounterPicksTheSky(int counter, int next, float intensity)
	{
		Load("Game01_Level01", ("SkyCounter", counter));
		Frames(1);
		Assert.Equal(next, PlayerPrefs.GetInt("SkyCounter"));
		Assert.Equal(intensity, Find("_Directional light").GetComponent<Light>().intensity);
		Assert.Equal("skybox2", RenderSettings.skybox.name);
	}

	[Theory]
	[InlineData(600, 0)]
	[InlineData(800, 1)]
	[InlineData(1280, 2)]
	public void Start_PicksTheFontByScreenWidth(int width, int font)
	{
		Load("Game01_Level01");
		// Three distinct Font instances let Assert.Same tell which index Start picked: width 600
		// gives 0, 800 gives 1 and 1280 gives 2.
		Font[] fonts = { new Font(), new Font(), new Font() };
		Mission.GuiFontSize = fonts;
		Screen.width = width;
		// Screen.width is static and shared by every test. The finally restores 1280 even when a
		// frame fails, because the other tests click at 1280x720 positions.
		try { Frames(1); } finally { Screen.width = 1280; }
		Assert.Same(fonts[font], Mission.BigTextStyle.font);
	}
}

public class CheckpointTests : GameTest
{
	static bool Shown(string checkpoint) { return Find(checkpoint).GetComponent<Renderer>().enabled; }

	[Fact]
	public void Checkpoints_AreTakenInOrderAndShownOneAtATime()
	{
		// OnCheckpoint returns 1 when it accepts the checkpoint and 0 when it refuses it; the
		// refused call below leaves the order unchanged.
		MissionControl m = Started();
		Assert.True(Shown("Checkpoint1") && !Shown("Checkpoint2"));
		Assert.Equal(0, m.OnCheckpoint(2, "Too soon", 1, false));
		Assert.Equal(1, m.OnCheckpoint(1, "First", 1, false));
		// The description pairs the progress count, one of three, with the checkpoint's own
		// message.
		Assert.Equal("1/3\nFirst", m.MissionDescription);
		Assert.True(!Shown("Checkpoint1") && Shown("Checkpoint2"));
		Frames(1);
		// After one frame, the target distance is expected to be the distance from the origin to
		// (120, 0, 260), about 286.36.
		Assert.Equal(Vector3.Distance(Vector3.zero, new Vector3(120, 0, 260)), m.TargetDistance, 2);
	}

	[Fact]
	public void Checkpoint_RequiringAStopIsRefusedWhileMoving()
	{
		MissionControl m = Started();
		// The stop rule checks PlayerSpeed. At 5 the checkpoint is refused with "Stop", and at 0
		// the same call is accepted.
		m.PlayerSpeed = 5;
		Assert.Equal(0, m.OnCheckpoint(1, "Stop here", 1, true));
		Assert.Equal("Stop", m.MissionDescription);
		m.PlayerSpeed = 0;
		Assert.Equal(1, m.OnCheckpoint(1, "Stop here", 1, true));
	}

	[Fact]
	public void Checkpoint_FunctionZeroNeedsThePointsThenFinishes()
	{
		MissionControl m = Started();
		// Function 0 checks the collected points against MissionRequiredValue. With 0 of 2, it
		// refuses and reports the count.
		m.MissionRequiredValue = 2;
		m.RequiresArrivalAtFinishPoint = 1;
		Assert.Equal(0, m.OnCheckpoint(1, "Deliver", 0, false));
		Assert.Equal("You didn't pickup what is required: 0/2!", m.MissionDescription);
		// Reaching the two points does not finish the level, because RequiresArrivalAtFinishPoint
		// is 1. The level finishes only at the accepted checkpoint that follows.
		m.AddValue(2);
		Assert.Equal(0, m.MissionStatus);
		Assert.Equal(1, m.OnCheckpoint(1, "Deliver", 0, false));
		Assert.Equal(1, m.MissionStatus);
	}

	// The target moves on even when the function fails the level.
	[Theory]
	[InlineData(3, 0, 2, "Wrong way")]
	[InlineData(8, 0, 2, "Mission Failed!")]
	[InlineData(6, 0, 1, "1/3\nGo")]
	[InlineData(6, 1, 2, "You must not activate police!")]
	[InlineData(2, 1, 2, "You cannot rob a bank with cops on your tail!")]
	public void Checkpoint_FunctionsFinishOrFailTheLevel(int function, int wanted, int status, string description)
	{
		MissionControl m = Started();
		// Each row sets the static wanted level before the checkpoint. Function 6 fails only when
		// it is 1, and function 2 fails with it too.
		CopCar.WantedLevel = wanted;
		Assert.Equal(1, m.OnCheckpoint(1, "Go", function, false));
		Assert.Equal(status, m.MissionStatus);
		Assert.Equal(description, m.MissionDescription);
		// The next checkpoint is shown in every row, including the rows where the level failed.
		Assert.True(Shown("Checkpoint2"));
	}

	[Fact]
	public void Checkpoint_RestAndBusWorkAtAnyCheckpoint()
	{
		MissionControl m = Started();
		m.Health = 70;
		// Checkpoint 3 is accepted here before 1 and 2, so functions 20, 21 and 23 are not held to
		// the order. Function 20 takes health from 70 to 100.
		Assert.Equal(1, m.OnCheckpoint(3, "Rest", 20, false));
		Assert.Equal(100, m.Health);
		m.Health = 30;
		// Function 21 takes health from 30 to 80.
		Assert.Equal(1, m.OnCheckpoint(2, "Rest", 21, false));
		Assert.Equal(80, m.Health);
		GameObject bus = Find("BusHybrid");
		bus.GetComponent<Rigidbody>().velocity = Vector3.one;
		// Function 23 moves BusHybrid to (2270, 27, 691) and zeroes its velocity, which was set to
		// one beforehand so the reset shows.
		Assert.Equal(1, m.OnCheckpoint(3, "Bus", 23, false));
		Assert.Equal(new Vector3(2270, 27, 691), bus.transform.position);
		Assert.Equal(Vector3.zero, bus.GetComponent<Rigidbody>().velocity);
	}
}

public class ResultTests : GameTest
{
	/// <summary>
	/// LastMission 2 picks the Mission02 key, and LastLevel 4 offers level 5. An unset key becomes
	/// 5, while an already reached 7 is kept rather than lowered.
	/// </summary>
	[Theory]
	[InlineData(0, 5)]
	[InlineData(7, 7)]
	public void EnoughPoints_FinishAndUnlockTheNextLevelOnlyUpward(int reached, int unlocked)
	{
		Load("Game01_Level01", ("LastMission", 2), ("LastLevel", 4));
		// The key is written only for positive values, so the first row starts with no Mission02
		// pref at all.
		if (reached > 0) PlayerPrefs.SetInt("Mission02", reached);
		Frames(1);
		// The requirement is set after Start. Two points leave the status at 0, and the third
		// point finishes with status 1.
		Mission.MissionRequiredValue = 3;
		Mission.AddValue(2);
		Assert.Equal(0, Mission.MissionStatus);
		Mission.AddValue(1);
		Assert.Equal(1, Mission.MissionStatus);
		Assert.Equal(unlocked, PlayerPrefs.GetInt("Mission02"));
	}

	[Fact]
	public void ArrivedAtFinishPoint_NeedsThePointsFirst()
	{
		MissionControl m = Started();
		m.RequiresArrivalAtFinishPoint = 1;
		m.MissionRequiredValue = 1;
		// Arriving before the points are in leaves no lasting effect. After AddValue(1) the status
		// is still 0, and only a second arrival finishes the level.
		m.ArrivedAtFinishPoint();
		m.AddValue(1);
		Assert.Equal(0, m.MissionStatus);
		m.ArrivedAtFinishPoint();
		Assert.Equal(1, m.MissionStatus);
	}

	[Fact]
	public void AddHit_FailsAtTheAllowedCount()
	{
		MissionControl m = Started();
		m.MissionAllowedNegativeValue = 2;
		// With two hits allowed, the first hit keeps the level running, and the second reaches the
		// allowed count and fails it with status 2.
		m.AddHit(1);
		Assert.Equal(0, m.MissionStatus);
		m.AddHit(1);
		Assert.Equal(2, m.MissionStatus);
		Assert.Equal("Too many negative hits", m.MissionDescription);
	}

	[Fact]
	public void HitEnemy_IsScaledByTheDamageFactorAndFinishesAtZero()
	{
		MissionControl m = Started();
		m.SetEnemyHealth(100);
		// With the damage factor of 0.05 the collision test also uses, -1000 becomes -50, leaving
		// 50 of 100. The second hit reaches 0 and finishes the level.
		m.HitEnemy(-1000);
		Assert.Equal(50, m.EnemyHealthX, 3);
		Assert.Equal(0, m.MissionStatus);
		m.HitEnemy(-1000);
		Assert.Equal(0, m.EnemyHealthX);
		Assert.Equal(1, m.MissionStatus);
	}

	[Fact]
	public void AddHealth_WarnsAtHalfAndQuarterThenFailsAtZero()
	{
		MissionControl m = Started();
		// Health drops 50, then 30, then 20 (each raw value times 0.05). That gives 50%, 20% and
		// 0, and the warnings follow those thresholds.
		m.AddHealth(-1000);
		Assert.Equal("Medium damage\nHealth: 50%", m.MissionDescription);
		m.AddHealth(-600);
		Assert.Equal("Heavy damage\nHealth: 20%", m.MissionDescription);
		m.AddHealth(-400);
		Assert.Equal("Total damage", m.MissionDescription);
		Assert.Equal(2, m.MissionStatus);
	}

	[Fact]
	public void SinkingBelowSeaLevel_FailsTheLevel()
	{
		MissionControl m = Started();
		// One frame with the truck at a height of -20 clears the static PlayerIsAlive and fails
		// the level.
		Find("Truck").transform.position = new Vector3(0, -20, 0);
		Frames(1);
		Assert.Equal(0, MissionControl.PlayerIsAlive);
		Assert.Equal("Sleeping with the fishes", m.MissionDescription);
		Assert.Equal(2, m.MissionStatus);
	}

	/// <summary>
	/// Sixty frames run past a limit of 1. Type 1 fails on the timeout, while type 2 counts
	/// surviving it as success.
	/// </summary>
	[Theory]
	[InlineData(1, 2)]
	[InlineData(2, 1)]
	public void TimeLimit_FailsOrFinishesForMissionType2(int missionType, int status)
	{
		Load("Game01_Level01");
		Mission.MissionType = missionType;
		Mission.TimeLimit = 1;
		Frames(60);
		Assert.Equal(status, Mission.MissionStatus);
	}

	[Fact]
	public void FailLevel_ShowsTheReasonThenTheMenuTwoSecondsLater()
	{
		MissionControl m = Started();
		m.FailLevel("Crashed");
		// After 90 frames the reason is still drawn and no menu is open. Twenty more frames open
		// the failure menu, which offers no Resume.
		Frames(90);
		Assert.Equal(0, m.MenuIndex);
		Assert.True(Drawn("Crashed"));
		Frames(20);
		Assert.Equal(1, m.MenuIndex);
		Assert.True(Drawn("Mission 0 Level  0 failed!"));
		Assert.False(Drawn("Resume"));
	}
}

public class HudTests : GameTest
{
	[Fact]
	public void Hud_PublishesTheNameAndScaleChannels()
	{
		Load("Game01_Level01");
		// The HUD objects' names carry values as text: time as two numbers joined by ";", health
		// as a percentage, and the target with its second part.
		Frames(20);
		Assert.Equal("144;144", Mission.guiTime.name);
		Assert.Equal("100", Mission.guiHealth.name);
		Assert.EndsWith(";150", Mission.guiTarget.name);
		// Renaming _Main is read on the next frame: a plain name becomes the description, while
		// "Menu" opens the menu and flattens _Main's scale to (0, 1, 0).
		Find("_Main").name = "Hello";
		Frames(1);
		Assert.Equal("Hello", Mission.MissionDescription);
		Find("_Main").name = "Menu";
		Frames(1);
		Assert.Equal(1, Mission.MenuIndex);
		Assert.Equal(new Vector3(0, 1, 0), Find("_Main").transform.localScale);
	}

	[Fact]
	public void Hud_ShowsTheMessageThenTheMissionRows()
	{
		Load("Game01_Level01");
		// The required and allowed values are set before Start, so the rows show 0/3 and 0/2.
		Mission.MissionRequiredValue = 3;
		Mission.MissionAllowedNegativeValue = 2;
		Frames(1);
		Assert.True(Drawn("Drive through the three checkpoints"));
		// Until a message is shown, the intro text is drawn. ShowMessage with 0 switches the HUD
		// to the mission rows.
		Mission.ShowMessage("Go", 0);
		Frames(1);
		Assert.True(Drawn("Points: 0/3"));
		Assert.True(Drawn("Hits: 0/2"));
		// Drawn matches the end of each entry after a space, so the trailing space here belongs to
		// the expected row text.
		Assert.True(Drawn("Enemy health: 100% "));
	}

	[Fact]
	public void Hud_WarnsWhenApproachingTheTarget()
	{
		Started();
		Mission.ShowMessage(string.Empty, -1);
		Find("Truck").transform.position = new Vector3(0, 0, 45);
		Frames(1);
		Find("Truck").transform.position = new Vector3(0, 0, 55);
		// The mission reads the position the truck reported in the frame before.
		Frames(2);
		Assert.Equal("Approaching target", Mission.MissionDescription);
	}

	[Fact]
	public void Pause_EscapeAndTheBackButtonToggleTheMenu()
	{
		Load("Game01_Level01");
		Frames(12);
		Key(KeyCode.Escape);
		Assert.Equal(1, Mission.MenuIndex);
		// Pausing sets the time scale to 0.0001 rather than 0, and resuming puts it back to 1.
		Assert.Equal(0.0001f, Time.timeScale);
		foreach (string button in new[] { "Resume", "Restart", "Menu", "Quit" }) Assert.True(Drawn(button));
		Key(KeyCode.Escape);
		Assert.Equal(0, Mission.MenuIndex);
		Assert.Equal(1, Time.timeScale);
		// The touch stays held, and after three frames the back button has opened the pause menu
		// too.
		Touch("_TouchPadBack");
		Frames(3);
		Assert.Equal(1, Mission.MenuIndex);
		// With sound off in the settings, resuming keeps the listener muted.
		Load("Game01_Level01", ("SoundActive", 0));
		Frames(12);
		Key(KeyCode.Escape);
		Key(KeyCode.Escape);
		Assert.Equal(0, AudioListener.volume);
	}

	// Button centres at 1280x720, from the bottom-left: Resume 256, Restart 512, Menu 768, Quit 1024.
	[Fact]
	public void Menu_RestartReloadsTheLevelAndMenuLeavesIt()
	{
		Started();
		Key(KeyCode.Escape);
		// Restart at x 512. Ten frames later Mission belongs to a new MissionControl, showing that
		// the scene was loaded again.
		Click(512, 367);
		MissionControl before = Mission;
		Frames(10);
		Assert.NotSame(before, Mission);
		Assert.Equal("Game01_Level01", Application.loadedLevelName);
		Key(KeyCode.Escape);
		// Menu at x 768 leaves for the main menu scene.
		Click(768, 367);
		Frames(10);
		Assert.Equal("Game01_MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void Menu_ResumeGoesOnAndQuitEndsTheGame()
	{
		Started();
		Key(KeyCode.Escape);
		// Resume at x 256 closes the menu within the Click's own two frames.
		Click(256, 367);
		Assert.Equal(0, Mission.MenuIndex);
		bool quit = false;
		Action onQuit = () => quit = true;
		// Application.quitting is static. The finally removes the handler so that later tests do
		// not keep flagging quits.
		Application.quitting += onQuit;
		try
		{
			Key(KeyCode.Escape);
			Click(1024, 367);
			Frames(10);
		}
		finally { Application.quitting -= onQuit; }
		Assert.True(quit);
		// Quitting also leaves the mission with status 4.
		Assert.Equal(4, Mission.MissionStatus);
	}

	[Fact]
	public void Menu_AfterSuccessOffersNext()
	{
		Started();
		// FinalizeLevel completes the level, and the next frame draws the success menu with a Next
		// button.
		Mission.FinalizeLevel();
		Frames(1);
		Assert.True(Drawn("Mission 0 Level  0 completed!"));
		Assert.True(Drawn("Next"));
	}
}

public class CameraTests : GameTest
{
	static VehicleCameraController Controller { get { return Find("_MainCamera").GetComponent<VehicleCameraController>(); } }

	[Fact]
	public void Cameras_StaticOnFrame2_FollowOnFrame3_AndTheKeys()
	{
		Load("Game01_Level01");
		// The camera is static at CamL2 after frame 2 and follows CamLookAt from frame 3. F moves
		// it to CamL1, D sets the driver view, and L returns to smooth follow.
		Frames(2);
		Assert.Equal(VehicleCameraController.Mode.Static, Controller.mode);
		Assert.Equal(Find("CamL2").transform.position, Find("_MainCamera").transform.position);
		Frames(1);
		Assert.Equal(VehicleCameraController.Mode.SmoothFollow, Controller.mode);
		Assert.Same(Find("CamLookAt").transform, Controller.target);
		Key(KeyCode.F);
		Assert.Equal(Find("CamL1").transform.position, Find("_MainCamera").transform.position);
		Key(KeyCode.D);
		Assert.Same(Find("Driver View").transform, Controller.viewConfig.driverView);
		Key(KeyCode.L);
		Assert.Equal(VehicleCameraController.Mode.SmoothFollow, Controller.mode);
	}

	[Fact]
	public void CameraButton_SwitchesToTheDriverView()
	{
		Load("Game01_Level01");
		Frames(12);
		Touch("_TouchPadCamera");
		// Two frames with the camera pad held switch to the driver view and put "Driver view" into
		// the description.
		Frames(2);
		Assert.Equal("Driver view", Mission.MissionDescription);
		Assert.Same(Find("Driver View").transform, Controller.viewConfig.driverView);
	}

	[Fact]
	public void CameraTouchButtons_AreHiddenAfterOneSecond()
	{
		string[] buttons = { "_fireTouchCamL1", "_fireTouchCamL2", "_fireTouchCamC1", "_fireTouchCamC2", "_fireTouchCamR1", "_fireTouchCamR2" };
		Load("Game01_Level01");
		// The six grid buttons are still enabled after 50 frames and all disabled after 110.
		Frames(50);
		Assert.All(buttons, b => Assert.True(Find(b).GetComponent<GUITexture>().enabled));
		Frames(60);
		Assert.All(buttons, b => Assert.False(Find(b).GetComponent<GUITexture>().enabled));
	}
}

public class AdTests : GameTest
{
	[Theory]
	[InlineData(0, true)]
	[InlineData(2, false)]
	[InlineData(3, true)]
	public void Ads_AreAskedForOnlyInVersionTypes1And3(int versionType, bool asked)
	{
		// VersionType 0 and 3 fetch a video ad, and 2 does not.
		Load("Game01_Level01", ("VersionType", versionType));
		Frames(1);
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// The ad calls report through the console, so Console.Out is redirected to capture them.
		// The finally restores it even if a call throws.
		Console.SetOut(log);
		try
		{
			Mission.ShowAdvertisement();
			Mission.ShowVideoAd();
		}
		finally { Console.SetOut(console); }
		Assert.Equal(asked, log.ToString().Contains("HZVideoAd.Fetch"));
	}
}
