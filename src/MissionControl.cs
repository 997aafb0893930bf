/*
 * Runs one mission level of a driving game in Unity. Start reads saved settings from PlayerPrefs,
 * scales damage and time limit by difficulty, and applies a sky, fog and light preset. Other
 * scripts report progress through OnCheckpoint, AddValue, AddHit, AddHealth, HitEnemy and
 * UpdatePlayerPos, and any of these can end the mission through FinalizeLevel or FailLevel. Update
 * advances game time, writes HUD values into the names of GUI objects, checks time limits and
 * target distance, and toggles pause. MissionStatus and MenuIndex are the shared state OnGUI reads
 * to choose between messages, HUD, pause menu and end screens, whose buttons start coroutines that
 * reload the level, load a menu scene or quit.
 */
using UnityEngine;
using System.Collections;
using System;			// Math

using EVP;				// Advanced Vehicle Physics

using Heyzap; // For HeyZap network

public class MissionControl : MonoBehaviour {
	/// <summary>
	/// A value of 2 turns the timer into a goal: Update finalizes the mission when time runs out,
	/// and Start leaves TimeLimit out of the difficulty multiplier for this type.
	/// </summary>
	public int		MissionType		= 1;	// 1 - Standard, 2 - Timelimit set too short yet possible
	public bool		ShowTargetDistance	= true;
	/// <summary>
	/// Update shows "Approaching target" on the frame the horizontal distance to the active
	/// checkpoint drops from above this value to at or below it.
	/// </summary>
	public float	TargetWarningDistance	= 100;
	/// <summary>
	/// Loaded from PlayerPrefs in Start, default 2. Only 1 and 2 change DamageFactor and TimeLimit;
	/// any other value leaves both as set in the inspector.
	/// </summary>
	public static int Difficulity	= 2;
	/// <summary>
	/// 1 while playing, 0 after the player sinks below SeaLevel, and 2 while a restart or menu load
	/// is under way.
	/// </summary>
	public static int PlayerIsAlive	= 1;
	public float	AllowedCopDistance = 50;
	/// <summary>
	/// Player speed in units per second, as computed in UpdatePlayerPos, at or above which the
	/// briefing text is cut short once more than one second of game time has passed.
	/// </summary>
	public float	BriefingOffSpeed = 10.0f;		// Speed to remove briefing
	public string	MissionDescription	= string.Empty;
	public AudioClip Sound;
	/// <summary>
	/// Counts Update calls. Frames 2 and 3 trigger camera setup, and the debug overlay divides this
	/// by level time to get average FPS.
	/// </summary>
	public int		Frames			= 0;
	public static int LastMission   = 0;
	public static int LastLevel     = 0;
	/// <summary>
	/// Reset to 0 in Start and increased only by DoSomething.
	/// </summary>
	public static int NegativeHits  = 0;
	/// <summary>
	/// Points collected so far, raised by AddValue and compared with MissionRequiredValue by
	/// AddValue, ArrivedAtFinishPoint and OnCheckpoint.
	/// </summary>
	public int		MissionCurrentValue	= 0;
	public int		MissionRequiredValue = 0;
	public int		MissionNegativeValue = 0;
	/// <summary>
	/// AddHit fails the mission once MissionNegativeValue reaches this. If it is left at 0, the
	/// first AddHit call fails the mission whatever value it passes, because 0 &gt;= 0.
	/// </summary>
	public int		MissionAllowedNegativeValue = 0;
	/// <summary>
	/// With 1, collecting enough points does not end the mission and ArrivedAtFinishPoint must be
	/// called. With 0, AddValue finalizes as soon as the count is reached.
	/// </summary>
	public int		RequiresArrivalAtFinishPoint = 0;
	public int		MissionStatus	= 0;	// 0-not finished yet, 1-completed, 2-failed
	/// <summary>
	/// HitEnemy adds Value * DamageFactor, so damage arrives as a negative Value. Example: 100 with
	/// HitEnemy(-50) and DamageFactor 0.05 gives 97.5. Reaching 0 or below ends the mission as
	/// completed.
	/// </summary>
	public float	EnemyHealthX	= 0.0f;
	/// <summary>
	/// When false, AddHealth ignores every call, so Health stays at its starting value.
	/// </summary>
	public bool		IsHealthUsed	= false;
	public bool		FreeMode		= false;
	public bool		FailLevelIfWanted = false;
	/// <summary>
	/// Read from PlayerPrefs in Start. 2 is simulator mode (fixed damage factor, no time-limit
	/// ending), and 3 or 4 switch on FreeMode.
	/// </summary>
	public int		MissionMode		= 1;
	/// <summary>
	/// Copy of the sound setting, kept so that unpausing restores the volume to 1 or 0.
	/// </summary>
	private static int		SoundStatus	= 1;

	/// <summary>
	/// Only a stored value of exactly 1 counts as true. A missing key reads as GetInt's default 0
	/// and gives false.
	/// </summary>
	private static bool GetBool(string name)
	{
		int value = PlayerPrefs.GetInt (name);
		if (value == 1)
			return true;
		else
			return false;
	}

	/// <summary>
	/// The default is used only when the key is absent. A stored 0, or any other value except 1,
	/// gives false.
	/// </summary>
	private static bool GetBool(string name, bool defaultValue)
	{
		if (PlayerPrefs.HasKey(name)) 
					return GetBool (name);
		else
					return defaultValue;
	}

	/// <summary>
	/// Called once from Update after 0.1 seconds of level time. Start mutes the listener, so sound
	/// stays off until this runs.
	/// </summary>
	void UpdateSoundLevel()
	{
		SoundActive = GetBool ("SoundActive",true);
		// Resuming from the pause menu sets the volume from SoundStatus, so it follows the setting.
		SoundStatus = SoundActive ? 1 : 0;
		Debug.Log ("Sound active: " + SoundActive.ToString ());
		if (!SoundActive) 
			AudioListener.volume = 0.0f;
		if (SoundActive)
			AudioListener.volume = 1.0f;
		Debug.Log ("!!!!!!!! SOUND SET " + SoundActive.ToString ());
	}

	/// <summary>
	/// Waits 0.2 seconds of scaled time before looking up HUD and touch pad objects by name. Until
	/// the lookup runs these fields stay null, and Update skips each null one. A missing object is
	/// logged, and only the camera logs as an error.
	/// </summary>
	IEnumerator FindRequiredGuiElements()
	{
		Debug.Log ("Find Gui Elements Wait.......");
		yield return new WaitForSeconds(0.2f);
		Debug.Log ("Find Gui Elements Begin");
		MainCameraObject = GameObject.Find ("_MainCamera");
		if (MainCameraObject == null) Debug.LogError ("Cannot find MainCameraObject!!!!!!");

		guiTime = GameObject.Find ("_Time");
		guiHealth = GameObject.Find ("_Health");
		guiTarget = GameObject.Find ("_Target");
		
		fireTouchBack = GameObject.Find ("_TouchPadBack");
		fireTouchCamera = GameObject.Find ("_TouchPadCamera");
		
		if (guiTime == null) Debug.Log ("Cannot find guiTime!!!!!!");
		if (guiHealth == null) Debug.Log ("Cannot find guiHealth!!!!!!");
		if (guiTarget == null) Debug.Log ("Cannot find guiTarget!!!!!!");
		
		if (fireTouchBack == null) Debug.Log ("Cannot find fireTouchBack!!!!!!");
		if (fireTouchCamera == null) Debug.Log ("Cannot find fireTouchCamera!!!!!!");
		Debug.Log ("Find Gui Elements End");
	}

	/// <summary>
	/// Static fields keep their values across scene loads, so each level start resets the run state
	/// here before reading settings.
	/// </summary>
	void Start () {
		PlayerIsAlive = 1;
		HideVirtualButtons = 1;
		Time.timeScale = 1.0f;
		NegativeHits = 0;
		MissionStatus = 0;
		MenuIndex = 0;
		OnRoofCounter = 0;
		GameTime = 0;
		GameTimeFloat = 0;
		CurrentCheckpoint = 0;
		
		// This is the only place IsTimeLimited is set. The difficulty scaling further down
		// multiplies TimeLimit by a positive factor, so it does not change whether the limit is
		// positive.
		if (TimeLimit > 0.0f) IsTimeLimited = 1;

		LastMission = PlayerPrefs.GetInt ("LastMission", 0);
		LastLevel = PlayerPrefs.GetInt ("LastLevel", 0);
		Difficulity = PlayerPrefs.GetInt ("Difficulity", 2);
		FreeMode = GetBool("FreeMode",false);
		// A stored or missing 0 becomes 1. Ads are shown only for VersionType 1 or 3.
		VersionType = PlayerPrefs.GetInt("VersionType",0);
		if (VersionType == 0)
			VersionType = 1;

		// Turns on the debug overlay drawn at the top of OnGUI.
		if (Application.platform == RuntimePlatform.WindowsEditor) DebugMode = 1;

		MissionMode = PlayerPrefs.GetInt("MissionMode", 1);	/// 1-normal, 2-simulator
		// FreeMode ends up decided by MissionMode alone: 3 or 4 gives true, and anything else
		// gives false whatever was read above.
		FreeMode = false;
		if ((MissionMode == 3) || (MissionMode == 4))
			FreeMode = true;

		// In free mode every checkpoint is hidden, moved far out of the play area, and the wanted
		// level is cleared.
		if (Checkpoints != null)
		if (FreeMode)
		{
			for (int i = 0; i < Checkpoints.Length; i++)
			{
				Checkpoints[i].GetComponent<Renderer>().enabled = false;
				Checkpoints[i].transform.position = new Vector3(-1000, -1000, -1000);
			}
			CopCar.WantedLevel = 0;
		}
		// With CurrentCheckpoint at 0 this shows the first marker and sets TargetPos from it,
		// except in free mode.
		UpdateCheckpoints ();

		// Muted until UpdateSoundLevel runs from Update.
		AudioListener.volume = 0.0f;

		// A ForceSky of -2, or free mode, skips the sky presets and the ad prefetch below.
		if (ForceSky != -2)
		if (FreeMode == false)
		{
			GameObject c = GameObject.Find ("_MainCamera");
			
		// 	SKYBOX AND FOG AND LIGHT COLOR

			int SkyIndex = ForceSky;
			// -1 rotates through presets across plays. Example: stored counter 8 becomes 9, giving
			// preset 9 % 9 = 0. A stored value outside 0..1000 is reset to 0 first, so the next
			// preset is 1.
			if (SkyIndex == -1)
			{
				int SkyCounter = PlayerPrefs.GetInt("SkyCounter", 0);
				if ((SkyCounter<0)||(SkyCounter>1000)) SkyCounter = 0;
				SkyCounter = SkyCounter + 1;
				Debug.Log ("! - ! - ! - ! SkyCounter --------------------------------------:: " + SkyCounter.ToString());
				PlayerPrefs.SetInt("SkyCounter",SkyCounter);
				SkyIndex = SkyCounter % 9;
			}
			
			Debug.Log ("! - ! - ! - ! SKY :: " + SkyIndex.ToString());
			
			Color LightColor = new Color(255, 255, 255);
			float LightIntensity = 0.4f;

			// Each preset block sets the light values, fog colour and density, a fresh Material
			// built from a skybox resource, and ambient light. An index with no block leaves
			// RenderSettings as the scene has them, and the light gets the defaults set above.
			if (SkyIndex == 0) 
			{
				LightColor = new Color (1, 1, 1);
				LightIntensity = 0.4f;
				RenderSettings.fogColor = new Color (200 / 255.0f, 225 / 255.0f, 255 / 255.0f);
				RenderSettings.fogDensity = 0.0015f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox2") as Material));
				RenderSettings.ambientLight = new Color (104 / 255.0f, 104 /255.0f, 104 / 255.0f);
			}
			
			if (SkyIndex == 1) 
			{
				LightColor = new Color (255 / 255.0f, 247 / 255.0f, 236/ 255.0f);
				LightIntensity = 0.5f;
				RenderSettings.fogColor = new Color (146 / 255.0f, 166 / 255.0f, 173 / 255.0f);
				RenderSettings.fogDensity = 0.0013f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox2") as Material));
				RenderSettings.ambientLight = new Color (104 / 255.0f, 104 /255.0f, 104 / 255.0f);
			}
			
			if (SkyIndex == 2)
			{
				LightColor = new Color (255 / 255.0f, 255 / 255.0f, 255/ 255.0f);
				LightIntensity = 0.6f;
				RenderSettings.fogColor = new Color (200 / 255.0f, 225 / 255.0f, 255 / 255.0f);
				RenderSettings.fogDensity = 0.0017f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox2") as Material));
				RenderSettings.ambientLight = new Color (104 / 255.0f, 94 /255.0f, 94 / 255.0f);
			}
			if (SkyIndex == 3) 
			{
				LightColor = new Color (233 / 255.0f, 147 / 255.0f, 98/ 255.0f);
				LightIntensity = 0.4f;
				RenderSettings.fogColor = new Color (254 / 255.0f, 131 / 255.0f, 86 / 255.0f);
				RenderSettings.fogDensity = 0.0021f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox3") as Material));
				RenderSettings.ambientLight = new Color (149 / 255.0f, 59 /255.0f, 20 / 255.0f);
			}
			
			if (SkyIndex == 4) 
			{
				LightColor = new Color (233 / 255.0f, 147 / 255.0f, 98/ 255.0f);
				LightIntensity = 0.4f;
				RenderSettings.fogColor = new Color (254 / 255.0f, 131 / 255.0f, 86 / 255.0f);
				RenderSettings.fogDensity = 0.0029f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox3") as Material));
				RenderSettings.ambientLight = new Color (55 / 255.0f, 39 /255.0f, 31 / 255.0f);
			}
			
			if (SkyIndex == 5) 
			{
				LightColor = new Color (255 / 255.0f, 138 / 255.0f, 85/ 255.0f);
				LightIntensity = 0.5f;
				RenderSettings.fogColor = new Color (256 / 255.0f, 143 / 255.0f, 82 / 255.0f);
				RenderSettings.fogDensity = 0.0037f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox3") as Material));
				RenderSettings.ambientLight = new Color (46 / 255.0f, 33 /255.0f, 26 / 255.0f);
			}
			
			if (SkyIndex == 6) 
			{
				LightColor = new Color (0.1f, 0.1f, 51/ 255.0f);
				LightIntensity = 0.4f;
				RenderSettings.fogColor = new Color (51 / 255.0f, 51 / 255.0f, 51 / 255.0f);
				RenderSettings.fogDensity = 0.004f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox3") as Material));
				RenderSettings.ambientLight = new Color (0.35f, 0.35f, 0.35f);
			}
			
			if (SkyIndex == 7) 
			{
				LightColor = new Color (255 / 255.0f, 247 / 255.0f, 236/ 255.0f);
				LightIntensity = 0.5f;
				RenderSettings.fogColor = new Color (146 / 255.0f, 166 / 255.0f, 173 / 255.0f);
				RenderSettings.fogDensity = 0.0018f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox1") as Material));
				RenderSettings.ambientLight = new Color (113 / 255.0f, 122 /255.0f, 129 / 255.0f);
			}
			
			if (SkyIndex == 8) 
			{
				LightColor = new Color (255 / 255.0f, 247 / 255.0f, 236/ 255.0f);
				LightIntensity = 0.5f;
				RenderSettings.fogColor = new Color (146 / 255.0f, 166 / 255.0f, 173 / 255.0f);
				RenderSettings.fogDensity = 0.0037f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox1") as Material));
				RenderSettings.ambientLight = new Color (79 / 255.0f, 85 /255.0f, 90 / 255.0f);
			}

			if (SkyIndex == 9) 
			{
				LightColor = new Color (1, 1, 1);
				LightIntensity = 0.4f;
				RenderSettings.fogColor = new Color (200 / 255.0f, 225 / 255.0f, 255 / 255.0f);
				RenderSettings.fogDensity = 0.0013f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox1") as Material));
				RenderSettings.ambientLight = new Color (74 / 255.0f, 74 /255.0f, 74 / 255.0f);
			}

			if (SkyIndex == 10) 
			{
				LightColor = new Color (1, 1, 1);
				LightIntensity = 0.1f;
				RenderSettings.fogColor = new Color (200 / 255.0f, 225 / 255.0f, 255 / 255.0f);
				RenderSettings.fogDensity = 0.0005f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox2") as Material));
				RenderSettings.ambientLight = new Color (240 / 255.0f, 240 /255.0f, 240 / 255.0f);
			}

			// Removes the skybox and clears the camera to a solid colour equal to the fog colour,
			// with much denser fog than the other presets.
			if (SkyIndex == 20)
			{
				LightColor = new Color (255 / 255.0f, 247 / 255.0f, 236/ 255.0f);
				LightIntensity = 0.5f;
				RenderSettings.fogColor = new Color (146 / 255.0f, 166 / 255.0f, 173 / 255.0f);
				RenderSettings.fogDensity = 0.05f;
				RenderSettings.skybox = null;
				RenderSettings.ambientLight = new Color (79 / 255.0f, 85 /255.0f, 90 / 255.0f);
				if (c != null)
				{
					c.GetComponent<Camera>().backgroundColor = new Color (146 / 255.0f, 166 / 255.0f, 173 / 255.0f);
					c.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
				}
			}

			if (SkyIndex == 21) 
			{
				LightColor = new Color (1, 1, 1);
				LightIntensity = 0.4f;
				RenderSettings.fogColor = new Color (200 / 255.0f, 225 / 255.0f, 255 / 255.0f);
				RenderSettings.fogDensity = 0.0004f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox2") as Material));
				RenderSettings.ambientLight = new Color (84 / 255.0f, 84 /255.0f, 84 / 255.0f);
			}

			if (SkyIndex == 30) 
			{
				LightColor = new Color (1, 1, 1);
				LightIntensity = 0.5f;
				RenderSettings.fogColor = new Color (200 / 255.0f, 225 / 255.0f, 255 / 255.0f);
				RenderSettings.fogDensity = 0.0012f;
				RenderSettings.skybox = new Material((Resources.Load("Skyboxes/skybox2") as Material));
				RenderSettings.ambientLight = new Color (140 / 255.0f, 144 /255.0f, 144 / 255.0f);
			}
			
			// The preset light values are applied only if an object with this name exists.
			GameObject l = GameObject.Find("_Directional light");
			if (l != null)
			{
				l.GetComponent<Light>().color = LightColor ;
				l.GetComponent<Light>().intensity = LightIntensity ;
			}
			
			// SKYBOX AND FOG AND LIGHT COLOR - END
			if (HZVideoAd.IsAvailable() == false)
			{
				// Fetching here lets the ads shown at the end of the mission be available by then.
				HZVideoAd.Fetch();
			}
			if (HZInterstitialAd.IsAvailable() == false)
			{
				HZInterstitialAd.Fetch();
			}
			
		}
	
		MainCameraObject = GameObject.Find ("_MainCamera");
		// MainCameraObject is set now and set again by the coroutine 0.2 seconds later.
		StartCoroutine(FindRequiredGuiElements());

		// Font is chosen by screen width: below 640 uses index 0, above 1000 uses index 2,
		// otherwise index 1. Example: 800 wide gives index 1 and a FontOffset of 28. FontOffset is
		// the line spacing between HUD lines in OnGUI.
		if (GuiFontSize.Length == 3)
		{
			if (Screen.width<640)
			{
				BigTextStyle.font = GuiFontSize[0];
				CenteredLabelStyle.font = GuiFontSize[0];
				MenuButtonStyle.font = GuiFontSize[0];
				FontOffset = 18;
			} else
			if (Screen.width>1000)
			{
				BigTextStyle.font = GuiFontSize[2];
				CenteredLabelStyle.font = GuiFontSize[2];
				MenuButtonStyle.font = GuiFontSize[2];
				FontOffset = 37;
			} 
			else
			{
				BigTextStyle.font = GuiFontSize[1];
				CenteredLabelStyle.font = GuiFontSize[1];
				MenuButtonStyle.font = GuiFontSize[1];
				FontOffset = 28;
			}
		}
	Debug.Log ("Difficulity level: " + Difficulity);
	Debug.Log ("Original damage factor: " + DamageFactor);
	Debug.Log ("Original time limit: " + TimeLimit);
	// Example with DamageFactor 0.1 and TimeLimit 300: difficulty 1 gives 0.01 and 600, and
	// difficulty 2 gives 0.05 and 360.
	if (Difficulity == 1)
	{
		DamageFactor = DamageFactor * 0.1f;
		Debug.Log ("New damage factor: " + DamageFactor);
		if (MissionType != 2) TimeLimit = TimeLimit * 2.0f;
		Debug.Log ("New time limit: " + TimeLimit);
	}
	if (Difficulity == 2)
	{
		DamageFactor = DamageFactor * 0.5f;
		Debug.Log ("New damage factor: " + DamageFactor);
		if (MissionType != 2) TimeLimit = TimeLimit * 1.2f;
		Debug.Log ("New time limit: " + TimeLimit);
	}
	// Runs after the difficulty scaling, so simulator mode replaces whatever factor that produced.
	if (MissionMode == 2)	// Simulator
	{
		DamageFactor = 0.25f;	// Damage like on Easy level
		MissionDescription = "Simulation mode:\n" + MissionDescription;
	}
	if (FreeMode == true)
	{
		MissionDescription = "Freedom mode";
	}

		// SetCamera and SetFollowCamera drive this controller from Update.
		if (vehicleCameraController == null)
			vehicleCameraController = GameObject.Find("_MainCamera").GetComponent<VehicleCameraController>();
		Debug.Log ("Start level Again--- M: " + LastMission + " L: " + LastLevel + "----------------------");
	}	
	
	/// <summary>
	/// Completes the mission only when the mission is set to need arrival, free mode is off, and
	/// enough points have been collected. Otherwise the call does nothing.
	/// </summary>
	public void ArrivedAtFinishPoint()
	{
		if (RequiresArrivalAtFinishPoint == 1)
		{
			// We need to require some number of points first
			if (FreeMode == false)
			{
				if (MissionCurrentValue >= MissionRequiredValue) FinalizeLevel ();
			}
		}
	}

	public void SwitchDebug()
	{
		if (DebugMode == 1) DebugMode = 0;
		else DebugMode = 1;
	}
	
	/// <summary>
	/// Returns 1 when the checkpoint is accepted and 0 when it is refused. Functions 20, 21 and 23
	/// are handled before the order check, so they act at any index and do not advance
	/// CurrentCheckpoint.
	/// </summary>
	public int OnCheckpoint(int i, string Text, int Function, bool RequiresStop) 
	{
		Debug.Log ("On Checkpoint=" + i.ToString() + " Function=" + Function.ToString() + " Speed=" + PlayerSpeed.ToString("0.000"));

		// These are recorded on every call, including calls that are refused below.
		LastCheckpoint = i;
		LastText = Text;
		LastFunction = Function;
		LastRequiresStop = RequiresStop;

		if (Function == 20) // Rest 
		{
			Health = Health + 50;
			if (Health>100) Health = 100;	// Restore health by 50
			MissionDescription = Text;
			MessageTime = GameTime + 4;
			return 1;
		}
		if (Function == 21)
            {
                Health = Health + 50;
				if (Health>100) Health = 100;	// Restore health by 50
				MissionDescription = Text;
				MessageTime = GameTime + 4;
			ShowVideoAd();
				return 1;
            }
		if (Function == 23)	// Bus teleport
		{
			MissionDescription = Text;
			MessageTime = GameTime + 4;
			GameObject.Find("BusHybrid").transform.position = new Vector3(2270, 27, 691);
			GameObject.Find("BusHybrid").GetComponent<Rigidbody>().velocity = Vector3.zero;
			return 1;
		}
		// Example: with CurrentCheckpoint 2, i = 3 is accepted and i = 5 is refused. Accepting -1
		// stores -1 in CurrentCheckpoint below, so the next expected index becomes 0.
		if ((i != (CurrentCheckpoint+1))&&(i != -1))
		{
			Debug.Log ("Not a correct checkpoint:");
			Debug.Log ("This is checkpoint = " + i);
			Debug.Log ("Needed checkpoint = " + (CurrentCheckpoint+1));		
			return 0;	// Wrong Checkpoint!
		}
		
		// Respawn is turned off before the stop and distance checks, so it stays off even if this
		// call is refused.
		if (Function == 5) CopCar.AllowGlobalRespawn = 0;
		
		// Above 3 units per second the checkpoint is refused, and "Stop" is shown for one second
		// so the player can stop and try again.
		if ((RequiresStop == true) && (PlayerSpeed > 3))
		{
			MessageTime = GameTime + 1;
			MissionDescription = "Stop";
			Debug.Log ("Need to stop");
			return 0;
		}
		
		if (Function == 4)
		{ 
			if (MissionCurrentValue < MissionRequiredValue)
			{
				MissionDescription = "Collect all";
			}
		}
		
		// A cop nearer than AllowedCopDistance refuses the checkpoint. Otherwise the checkpoint is
		// treated as Function 0, so the points check and finalizing below apply to it.
		if (Function == 5)
		{
			Debug.LogWarning ("POLICE by Checkpoint function!");
			if (CopCar.NearestCop < AllowedCopDistance) 
			{
				MissionDescription = "Loose the tail man!";
				MessageTime = GameTime + 4;
				Debug.LogWarning ("POLICE by Checkpoint function2!");
				return 0;
			} 
			else 
			{
				Function = 0;
			}
		}
		
		// Refuses a finishing checkpoint until MissionCurrentValue reaches MissionRequiredValue.
		if (Function == 0)
		{ 
			if (MissionCurrentValue < MissionRequiredValue)
			{
				MessageTime = GameTime + 1;
				MissionDescription = "You didn't pickup what is required: " + MissionCurrentValue.ToString() + "/" + MissionRequiredValue.ToString() + "!";
				Debug.Log ("Not enoungt points");
				return 0;
			}
		}
		
		Debug.Log ("DISPLAY TEXT Checkpoint " + i.ToString() + "/" + Checkpoints.Length);
		// The message lasts 2 + Text.Length/25 seconds, using integer division. Example: 60
		// characters gives 2 + 2 = 4 seconds. Positive indices get an "i/N" progress line
		// prefixed.
		MessageTime = GameTime + (2 + (Text.Length/25));
		MissionDescription = string.Empty;
		if (i>0) MissionDescription = i.ToString() + "/" + Checkpoints.Length.ToString() + "\n";
		MissionDescription = MissionDescription + Text;
		CurrentCheckpoint = i;
		Debug.Log ("Set CURR Checkpoint to " + i.ToString() + "/" + Checkpoints.Length);
		
		// With any wanted level active the mission fails. Otherwise entering this checkpoint sets
		// the wanted level to 1.
		if (Function == 2)
		{ 
			if (CopCar.WantedLevel>0) 
			{
				FailLevel("You cannot rob a bank with cops on your tail!");
			} 
			else 
			{
				Debug.LogWarning ("POLICE by Checkpoint function!");
				CopCar.SetWantedLevel(1);
			}
		}
		
		if (Function == 6)
		{ 
			if (CopCar.WantedLevel>0) 
			{
				FailLevel("You must not activate police!");
			} 
			else 
			{
				FinalizeLevel();
			}
		}
		
		// Function 0 finalizes the mission unless free mode is on, while 3 and 8 fail it. Other
		// values only advance the checkpoint.
		if (Function == 0)
		{
			if (FreeMode == false)
			{
				Debug.Log ("Finalize level -------------------------------------------!!");
				FinalizeLevel();
			}
		} 
		else 
			if (Function == 3)
		{
			FailLevel("Wrong way");
		} 
		else 
			if (Function == 8)
			{
				FailLevel("Mission Failed!");
			}

		// Moves the visible marker and TargetPos to the new CurrentCheckpoint.
		UpdateCheckpoints ();
		Debug.Log ("Return true -------------------------------------------!!");
		return 1;
	}

	/// <summary>
	/// Hides every checkpoint renderer, then shows only the element at index CurrentCheckpoint and
	/// copies its position into TargetPos. In free mode all markers stay hidden and TargetPos is
	/// left unchanged.
	/// </summary>
	public void UpdateCheckpoints()
	{
		Debug.Log ("Update checkpoints");
		if (Checkpoints == null) return;		// This mission does not have checkpoints
		for (int i = 0; i < Checkpoints.Length; i++)
		{
		    Checkpoints[i].GetComponent<Renderer>().enabled = false;
			Debug.Log ("Checkpoint " + i + ") " + Checkpoints[i].transform.position);
			if ((i == CurrentCheckpoint)&&(FreeMode == false))
			{
				// update checkpoint position
				Checkpoints[i].GetComponent<Renderer>().enabled = true;
				TargetPos = Checkpoints[i].transform.position;
			}
		}
	}
	
	
	/// <summary>
	/// The MissionStatus guard makes completion happen once. Setting MenuIndex to 1 opens the end
	/// menu and stops GameTimeFloat in Update. Progress is saved under a two-digit key. Example:
	/// LastMission 3 and LastLevel 4 use "Mission03". A stored 2 becomes 5, while a stored 7 stays
	/// 7.
	/// </summary>
	public void FinalizeLevel()
	{
		if (MissionStatus != 0) return;	// Not requiring 
		MenuIndex = 1;					// Show Menu
		MissionStatus = 1;				// 1 - it is completed
		Debug.Log ("Finalizelevel - M: " + LastMission);
		string ReachedLevelName = "Mission" + LastMission.ToString ("00");
		int ReachedLevel = PlayerPrefs.GetInt (ReachedLevelName,1);
		Debug.Log ("LastLevel: " + LastLevel);
		Debug.Log ("ReachedLevel: " + ReachedLevel);
		Debug.Log ("MissionDef: " + ReachedLevelName);
		if (LastLevel + 1 > ReachedLevel)
		{
			PlayerPrefs.SetInt(ReachedLevelName, LastLevel + 1);
			Debug.Log ("SetTo: " + (LastLevel + 1));
		}
		
		CopCar.Terminate ();

		ShowVideoAd();
	}
	
	/// <summary>
	/// The wait is in scaled time. During it MenuIndex is still 0, so OnGUI keeps showing the
	/// failure text before the end menu opens.
	/// </summary>
	IEnumerator FailLevelDelay(float delay)
	{
		Debug.Log ("Fail Wait");
		yield return new WaitForSeconds(delay);
		Debug.Log ("Fail Now");
		MenuIndex = 1;					// Show Menu
		MissionStatus = 2;				// 2 - mission failed
		Debug.Log ("Faillevel - M: " + LastMission);
		ShowAdvertisement();
	}

	/// <summary>
	/// Sets MissionStatus at once, so any FinalizeLevel or FailLevel call during the two-second
	/// delay is ignored.
	/// </summary>
	public void FailLevel(string Description)
	{
		if (MissionStatus != 0) return;	// Not requiring 
		MissionStatus = 2;				// 2 - mission failed
		
		StartCoroutine(FailLevelDelay (2.0f));
		MissionDescription = Description;	// Needed fpr IOS - Videostart resets this value at least on 4S
		MessageTime = GameTime + 10;
	}
	
	public void ShowMessage(string Description, int Delay)
	{
		MissionDescription = Description;
		// Delay is in whole seconds of GameTime, and OnGUI shows the text while GameTime <
		// MessageTime.
		MessageTime = GameTime + Delay;
	}
	
	/// <summary>
	/// Value can be negative. Only the point where the count is reached or passed triggers
	/// FinalizeLevel, and FinalizeLevel's own guard makes later calls harmless.
	/// </summary>
	public void AddValue(int Value)
	{
		MissionCurrentValue = MissionCurrentValue + Value;
		Debug.Log("MissionValue: " + MissionCurrentValue);
		if (FreeMode == false)
		{
			if (RequiresArrivalAtFinishPoint == 0)
			{
				// We need to require some number of points first
				if (MissionCurrentValue >= MissionRequiredValue) FinalizeLevel ();
			} 
		}
	}
	
	void OnPauseGame()
	{
		paused = true;
	} 
	
	void OnResumeGame()
	{
		paused = false;
	}

	/// <summary>
	/// Ignored in free mode. Otherwise the hit total is compared with the allowed total after
	/// adding Value.
	/// </summary>
	public void AddHit(int Value)
	{
		if (FreeMode == true) return;
		MissionNegativeValue = MissionNegativeValue + Value;
		Debug.Log("MissionNegativeValue: " + MissionNegativeValue);
		if (MissionNegativeValue >= MissionAllowedNegativeValue)
		{
			FailLevel("Too many negative hits");
		}
	}

	public void SetLoadingTime(int Value)
	{
		LoadingTime = Value;
	}
	
	
	public void HitEnemy(float Value)
	{
		// Value is scaled by the same DamageFactor that difficulty sets for the player's health.
		EnemyHealthX = EnemyHealthX + Value * DamageFactor;
		Debug.Log ("EnemyHealth: " + EnemyHealthX);
		if (EnemyHealthX <= 0.0f) 
		{
			EnemyHealthX = 0;	// Just in case
			if (FreeMode == false) FinalizeLevel();
		}
	}
	
	
	/// <summary>
	/// A value of 0 or below completes the mission immediately, unless free mode is on.
	/// </summary>
	public void SetEnemyHealth(float Value)
	{
		EnemyHealthX = Value;
		Debug.Log ("EnemyHealth: " + EnemyHealthX);
		if (EnemyHealthX <= 0.0f) 
		{
			EnemyHealthX = 0;	// Just in case
			if (FreeMode == false) FinalizeLevel();
		}
	}
	
	/// <summary>
	/// Negative Value is damage, scaled by DamageFactor. Example: Health 30 and AddHealth(-100)
	/// with factor 0.1 gives 20, which crosses 25 and shows "Heavy damage". A drop from 60 to 20
	/// crosses both thresholds, but the else-if shows only the heavy message.
	/// </summary>
	public void AddHealth(float Value)
	{
		if (IsHealthUsed == false) return;
		if (FreeMode == true) return;
		OldHealth = Health;
		Health = Health + Value * DamageFactor;
		if ((OldHealth > 25) && (Health <= 25))
		{
			MessageTime = GameTime + 2;
			MissionDescription = "Heavy damage\nHealth: " + Health.ToString("0") + "%";
		}
		else if ((OldHealth > 50) && (Health <= 50))
		{
			MessageTime = GameTime + 2;
			MissionDescription = "Medium damage\nHealth: " + Health.ToString("0") + "%";
		}
		if ((Health <= 0.0f) && (IsHealthUsed == true))
		{
			Health = 0;
			FailLevel("Total damage");
		}
	}
	
	public void UpdatePlayerAngle(float angle)
	{
		CompassAngle = angle;
	}

	/// <summary>
	/// Speed is the distance moved since the previous call divided by Time.deltaTime, so it is
	/// meaningful only with one call per frame. Example: 0.5 units in a 0.02 s frame gives 25 units
	/// per second. The first call measures from the origin.
	/// </summary>
	public void UpdatePlayerPos(float x,float y,float z)
	{
		OldPlayerPos = PlayerPos;
		PlayerPos = new Vector3(x, y, z);
		PlayerSpeed = Vector3.Magnitude(OldPlayerPos - PlayerPos) / Time.deltaTime;
		if (IsBriefingVisible == true)
			if (GameTime>1)
		if (PlayerSpeed >= BriefingOffSpeed) 
		{
			Debug.Log ("HIDE BRIEFING");
			IsBriefingVisible = false;
			// Setting MessageTime to the current GameTime ends the briefing display at once,
			// because OnGUI needs GameTime < MessageTime.
			MessageTime = GameTime;
		}
		
		// Check if driver is below SeaLevel - this means he swims with fishes!
		if ((y < SeaLevel)&&(PlayerIsAlive == 1))
		{
			// Clearing the flag first stops the sound and FailLevel from repeating on later frames
			// while the player is still below sea level.
			PlayerIsAlive = 0;
			Debug.Log ("You sleep with fishes");
			if (Sound != null)
			AudioSource.PlayClipAtPoint(Sound, Camera.main.transform.position);
			
			FailLevel(TextBelowSeaLevel);
		}
	}
	
	public int GetMenuIndex()
	{
		return MenuIndex;
	}

	/// <summary>
	/// Waits in scaled time, then loads the named scene, with PlayerIsAlive restored to 1
	/// beforehand.
	/// </summary>
	IEnumerator MyLoadLevel(float delay,string level)
	{
		Debug.Log ("Wait");
		yield return new WaitForSeconds(delay);
		Debug.Log ("Loadlevel");
		PlayerIsAlive = 1;	// Just in case
		Application.LoadLevel ( level );
	}
	
	IEnumerator MyShowMenu(float delay,string level)
	{
		yield return new WaitForSeconds(delay);
		// Slows the game to nearly stopped rather than setting a zero time scale.
		Time.timeScale = 0.0001f;
		
	}
	
	/// <summary>
	/// PlayerIsAlive is 2 during the load call and 1 again right after it.
	/// </summary>
	IEnumerator MyReload(float delay,string level)
	{
		yield return new WaitForSeconds(delay);
		PlayerIsAlive = 2;
		Application.LoadLevel( Application.loadedLevel );
		PlayerIsAlive = 1;
		Time.timeScale = 1.0f;
		
	}
	
	public void DoSomething()
	{
		NegativeHits = NegativeHits + 1;
	}
	
	/// <summary>
	/// Whole seconds of play, truncated from GameTimeFloat, which does not advance while MenuIndex
	/// is 1.
	/// </summary>
	public int		GameTime		= 0;
	float			GameTimeFloat	= 0;
	public int		TimeRemain		= 0;
	int				CurrentCheckpoint = 0;
	int				FirstFrame = 0;
	int				IsTimeLimited	= 0;
	/// <summary>
	/// 0 means no menu and 1 means the pause or end menu. Update and the end-of-mission paths set
	/// it.
	/// </summary>
	public int		MenuIndex		= 0;		// 1 - Game menu showed
	bool		 	paused;
	public GameObject[] Checkpoints;
	Camera			MainCamera;
	GameObject		MainCameraObject;
	/// <summary>
	/// Camera yaw published each frame by Update for other scripts.
	/// </summary>
	static public float MainCameraObjectEulerY;
	public Texture2D texture;
	public GUIStyle BigTextStyle;
	public GUIStyle MenuButtonStyle;
	public GUIStyle CenteredLabelStyle;
	public Font[]	GuiFontSize;
	
	public float	TimeLimit;
	public int		DebugMode		= 0;
	public float	PlayerSpeed;
	public Vector3	PlayerPos		= new Vector3(0,0,0);
	public Vector3	OldPlayerPos	= new Vector3(0,0,0);
	/// <summary>
	/// Position of the currently shown checkpoint. Only UpdateCheckpoints sets it, and Update
	/// measures TargetDistance and TargetAngle from it.
	/// </summary>
	Vector3			TargetPos		= new Vector3(0,0,0);
	public float	TargetDistance	= 0;
	public float	TargetAngle		= 0;
	float			TargetSize		= 10;
	public float	CompassAngle	= 0;
	float			OldTargetDistance = 0;
	public float	SeaLevel		= 0;
	public string	TextBelowSeaLevel = "Sleeping with the fishes";
	int		LastCheckpoint = 0;
	int		LastFunction = 0;
	bool	LastRequiresStop = false;
	string	LastText = string.Empty;
	bool	SoundActive = true;
	/// <summary>
	/// -1 rotates through presets via the SkyCounter preference, and values of 0 or more pick a
	/// preset directly.
	/// </summary>
	public int	ForceSky = -1;	// Force a specific sky (-2 to disable)
	/// <summary>
	/// The HUD objects receive their data through their object names, which Update rewrites each
	/// frame as "value;value" strings.
	/// </summary>
	public GameObject guiTime;
	public GameObject guiHealth;
	public GameObject guiTarget;
	bool	CameraPress;
	bool	OldCameraPress;
	bool	BackPress;
	bool	OldBackPress;
	GameObject	fireTouchBack;
	GameObject	fireTouchCamera;
	VehicleCameraController vehicleCameraController;
	int		LoadingTime;
	float	OnRoofCounter;
	float	OldHealth		= 100;
	public float	Health		= 100;
	public float	DamageFactor	= 0.1f;
	public int		VersionType		= 1;
	public string	HeyZapLog		= "HZ";
	public string	HeyZapNetwork	= "HNet";
	/// <summary>
	/// The starting value keeps the briefing on screen until speed hides it or another message
	/// replaces it.
	/// </summary>
	int		MessageTime		= 10000;
	bool	IsBriefingVisible = true;
	int		FontOffset		= 30;
	/// <summary>
	/// Cleared once the six camera buttons have been hidden, so the lookups in Update run only
	/// once.
	/// </summary>
	int		HideVirtualButtons = 1;

	
	/*****************************************************************
	 * PROGRESS
	 *****************************************************************/
	
	void Update () {
		// Game time + menus
		if (MenuIndex != 1) GameTimeFloat += Time.deltaTime;

		// Touch pads are read only when the delayed lookup found them. OldBackPress and
		// OldCameraPress at the end of Update turn these into press edges.
		if (fireTouchBack != null) BackPress = fireTouchBack.GetComponent<Joystick>().IsFingerDown;
		if (fireTouchCamera != null) CameraPress = fireTouchCamera.GetComponent<Joystick>().IsFingerDown;
		GameTime = (int)GameTimeFloat;		
		
		Frames = Frames + 1;
		// Runs UpdateSoundLevel once, after the level has been running for 0.1 seconds.
		if ((Time.timeSinceLevelLoad) > 0.1f) if (FirstFrame == 0)
		{
			UpdateSoundLevel();
			FirstFrame = 1;
		}
		
		if (Frames == 2) 
		{
			// Frame 2 picks the "CamL2" static view, then frame 3 switches to the follow camera.
			SetCamera("CamL2");
		}
		
		// We need to set asap, because PlayerEnter in CopCar.cs is needed for LookAtCar
		if (Frames == 3) 
		{
			SetFollowCamera();
		}

		// Each of the six camera buttons must exist once GameTime passes 1, because the GUITexture
		// is fetched without a null check.
		if (GameTime > 1)
			if (HideVirtualButtons == 1)
			{
				GameObject.Find("_fireTouchCamL1").GetComponent<GUITexture>().enabled = false;
				GameObject.Find("_fireTouchCamL2").GetComponent<GUITexture>().enabled = false;
				GameObject.Find("_fireTouchCamC1").GetComponent<GUITexture>().enabled = false;
				GameObject.Find("_fireTouchCamC2").GetComponent<GUITexture>().enabled = false;
				GameObject.Find("_fireTouchCamR1").GetComponent<GUITexture>().enabled = false;
				GameObject.Find("_fireTouchCamR2").GetComponent<GUITexture>().enabled = false;
				HideVirtualButtons = 0;
			}
		
		// With no time limit this goes negative, but IsTimeLimited stays 0, so no failure follows.
		TimeRemain = (int)TimeLimit - GameTime;
		
		if (guiTime != null) {
			guiTime.name = TimeRemain.ToString("0") + ";" + TimeLimit.ToString("0");
		}
		
		if (guiHealth != null) {
			guiHealth.name = Health.ToString("0");
		}
		
		// Checkpoint missions report target angle and distance, missions without checkpoints
		// report the nearest enemy when any exist, and the rest report "No target".
		if (guiTarget != null)
		{
			if (Checkpoints.Length>0)
			{
				guiTarget.name = TargetAngle.ToString("0") + ";" + TargetDistance.ToString("0");
			}
			else
			if ((Checkpoints.Length==0)&&(CopCar.EnemyCount>0))
			{
				guiTarget.name = CopCar.NearestEnemyAngle.ToString("0") + ";" + CopCar.NearestEnemyDistance.ToString("0");
			} 
			else
			{
				guiTarget.name = "No target";
			}
		}
		
		// This runs before the time-up failure check. For a MissionType 2 mission, finalizing sets
		// MissionStatus to 1 first, so the failure check below is skipped.
		if (MissionStatus == 0) if (MissionType == 2) if (TimeRemain <= 0) if (FreeMode == false) if (MissionMode != 2)
		{
			FinalizeLevel();
		}
		
		if (MissionStatus == 0) if (IsTimeLimited == 1) if (TimeRemain <= 0) if (FreeMode == false) if (MissionMode != 2)
		{
			FailLevel("Time's up!");
		}

		if (MainCameraObject != null)
			MainCameraObjectEulerY = MainCameraObject.transform.eulerAngles.y;
		
		// Process min max values
		
		///////
		
		if ((Checkpoints.Length>0)&&(FreeMode==false))
		{
			OldTargetDistance = TargetDistance;
			TargetDistance = Vector3.Distance(new Vector3(PlayerPos.x,0,PlayerPos.z), new Vector3(TargetPos.x,0,TargetPos.z));

			// Returning here skips the rest of Update, including key handling, pause and the
			// press-edge bookkeeping.
			if (MainCameraObject == null) 
			{
				Debug.Log ("Cannot Find Camera in this loop");
				return;
			}
			
			// Combines the world bearing from target to player with the camera yaw, wraps the
			// result into 0..360 and shifts it to -180..180. Example: player at the origin, target
			// at z = 10 and camera yaw 0 give atan2(-10, 0) = -90, then -90 - 90 = -180, then +360
			// = 180, then -180 = 0, meaning straight ahead.
			TargetAngle = (float)(Math.Atan2(PlayerPos.z - TargetPos.z, PlayerPos.x - TargetPos.x) * 180 / Math.PI) + MainCameraObject.transform.eulerAngles.y - 90;
			if (TargetAngle > 360) TargetAngle = TargetAngle - 360;
			if (TargetAngle < 0) TargetAngle = TargetAngle + 360;
			TargetAngle = TargetAngle - 180;
			
			// Show distance to target, if it close enough
			
			if (GameTime>MessageTime)
				if (OldTargetDistance > TargetWarningDistance)
					if (TargetDistance <= TargetWarningDistance)
			{
				MessageTime = GameTime + 2;
				MissionDescription = "Approaching target"; 
				
			}
		}
		
		
		// KEYS 
		
		if (MissionStatus == 0) if (OldCameraPress == false)
			if (CameraPress == true)
		{
			ShowMessage ("Driver view",3);
			SetCamera ("Driver View");	
		}

			// Keyboard shortcuts select named static camera views, the follow camera or the driver
			// view.
			if (Input.GetKeyDown(KeyCode.F))
			{
				SetCamera("CamL1");
			}
			if (Input.GetKeyDown(KeyCode.G))
			{
				SetCamera("CamR1");
			}	
		if (Input.GetKeyDown(KeyCode.H))
		{
			SetCamera("CamL2");
		}	
		if (Input.GetKeyDown(KeyCode.J))
		{
			SetCamera("CamR2");
		}	
		if (Input.GetKeyDown(KeyCode.K))
		{
			SetCamera("CamC1");
		}	
		if (Input.GetKeyDown(KeyCode.L))
		{
			SetFollowCamera();
		}	
		if (Input.GetKeyDown(KeyCode.D))
		{
			SetCamera ("Driver View");
		}	
		
		// Other code can send this object a message by renaming it. "Menu" acts as a back press,
		// and any other text is shown for 2 + length/20 seconds (example: 40 characters gives 4
		// seconds). The name is then reset, so each rename is handled once.
		if (name != "_Main") 
		{
			if (name == "Menu")
			{
				BackPress = true;
			} 
			else 
			{
				MissionDescription = name;
				MessageTime = GameTime + 2 + MissionDescription.Length / 20;
			}
			name = "_Main";
		}
		
		// Pause toggles on Escape or on a back-pad press edge, and only while the mission is
		// running.
		if (MissionStatus == 0)
		// PAUSE
		if (Input.GetKeyDown(KeyCode.Escape)||((OldBackPress == false)&&(BackPress == true)))
		{
			if (MenuIndex == 0)
			{
				MenuIndex = 1; 
			}
			else
			{
				MenuIndex = 0;
			}
			if (MenuIndex == 1) 
			{
				Time.timeScale = 0.0001f;
				AudioListener.volume = 0.0f;
			}
			else 
			{
				Time.timeScale = 1.0f;
				if (SoundStatus == 0) AudioListener.volume = 0.0f;
				if (SoundStatus == 1) AudioListener.volume = 1.0f;
			}
		}
		// Exposes mission status, menu state and points through the transform scale. A scale
		// component is 0 while MissionStatus or MenuIndex is 0.
		transform.localScale = new Vector3 (MissionStatus,MenuIndex,MissionCurrentValue);
		///////////////////////
		
		OldBackPress = BackPress;
		// Keeping this frame's press states lets the next Update detect new presses.
		OldCameraPress = CameraPress;
	}

	/// <summary>
	/// Converts screen fractions into pixels. Example: on a 1000 by 500 screen, (0.1, 0.2, 0.5,
	/// 0.1) gives x 100, y 100, width 500 and height 50.
	/// </summary>
	Rect ScrRect (float x, float y, float wd, float ht) 
	{
		return new Rect (x*Screen.width, y*Screen.height, wd*Screen.width, ht*Screen.height);
	}

	/*****************************************************************
	 * PROGRESS - End
	 *****************************************************************/

	IEnumerator ReplayNow()
	{
		// Status 3 makes OnGUI draw the "Please wait" screen. The time scale is restored first
		// because WaitForSeconds uses scaled time, and at 0.0001 the 0.1 s wait would take about
		// 1000 real seconds.
		MissionStatus = 3;
		Debug.Log ("Replay Wait");
		Time.timeScale = 1.0f;
		yield return new WaitForSeconds(0.1f);
		PlayerIsAlive = 2;
		Debug.Log ("Replay Now");
		Application.LoadLevel(Application.loadedLevel);
		PlayerIsAlive = 1;
	}
	
	
	IEnumerator MainMenuNow()
	{
		// The menu scene is chosen from the first six characters of the current scene name.
		// "Game01" to "Game05" load "<prefix>_MainMenu", and any other name loads "_MainMenu".
		MissionStatus = 3;
		Debug.Log ("Menu Wait");
		Time.timeScale = 1.0f;
		yield return new WaitForSeconds(0.1f);
		PlayerIsAlive = 2;		// Not really alive ;)

		Debug.Log ("Menu Now: " + Application.loadedLevelName.Substring(0,5));
		string Prefix = string.Empty;
		if (Application.loadedLevelName.Substring(0,6) == "Game01") Prefix = "Game01";
		if (Application.loadedLevelName.Substring(0,6) == "Game02") Prefix = "Game02";
		if (Application.loadedLevelName.Substring(0,6) == "Game03") Prefix = "Game03";
		if (Application.loadedLevelName.Substring(0,6) == "Game04") Prefix = "Game04";
		if (Application.loadedLevelName.Substring(0,6) == "Game05") Prefix = "Game05";
		
		Debug.Log ("LoadLevel:" + Prefix + "_MainMenu");
		Application.LoadLevel(Prefix + "_MainMenu");
		PlayerIsAlive = 1;
	}
	
	IEnumerator QuitNow()
	{
		// Status 4 makes OnGUI draw the closing screen while the wait runs at normal time scale.
		MissionStatus = 4;
		Debug.Log ("Quit Wait");
		Time.timeScale = 1.0f;
		yield return new WaitForSeconds(0.1f);
		Application.Quit();
	}

	public void ShowMediationTestSuite()
	{
		// Opens the Heyzap mediation test screen.
		HeyzapAds.ShowMediationTestSuite();
	}

	/// <summary>
	/// Requires the "CamLookAt" object to exist. Before it does, the call logs an error and changes
	/// nothing. It uses a closer view distance and height than SetCamera, and then steps the
	/// controller from static mode to its next mode.
	/// </summary>
	public void SetFollowCamera()
	{
		if (vehicleCameraController != null)
		{
			GameObject LookAtCam = GameObject.Find("CamLookAt");
			if (LookAtCam == null) 
			{
				Debug.LogError ("No CamLookCamera, player is not ready");
			    return;
			}
			vehicleCameraController.target = LookAtCam.transform;

			// Now specific settings
			VehicleViewConfig viewConfig = new VehicleViewConfig();
			
			viewConfig.driverView = LookAtCam.transform;
			viewConfig.viewDistance = 11.0f;
			viewConfig.viewHeight = 4.0f;
			viewConfig.viewDamping = 1.0f;
			viewConfig.viewMinDistance = 4.0f;
			viewConfig.viewMinHeight = 0.0f;
			
			vehicleCameraController.SetViewConfig(viewConfig);
			vehicleCameraController.StaticCameraMode();	
			vehicleCameraController.NextCameraMode();
		}
	}

	/// <summary>
	/// Shown only for VersionType 1 or 3. It prefers an interstitial and falls back to a video,
	/// then refetches both so the next call has content. Any exception from the ad calls is logged
	/// and the game continues.
	/// </summary>
	public void ShowAdvertisement()
	{
		Debug.Log ("Show Interstitial Ad");
		if ((VersionType == 1)||(VersionType == 3))
		{
			try 
			{
				if (HZInterstitialAd.IsAvailable()) HZInterstitialAd.Show();
				else if (HZVideoAd.IsAvailable()) HZVideoAd.Show();
				HZVideoAd.Fetch();
				HZInterstitialAd.Fetch();
			} 
			catch (System.Exception) 
			{ 
				Debug.Log ("Show fail");
			}
			Debug.Log ("Show done");
		}
	}

	/// <summary>
	/// Same as ShowAdvertisement, but it prefers the video ad and falls back to the interstitial.
	/// </summary>
	public void ShowVideoAd()
	{
		Debug.Log ("Show Video Ad");
		if ((VersionType == 1)||(VersionType == 3))
		{
			try 
			{
				if (HZVideoAd.IsAvailable()) HZVideoAd.Show();
				else if (HZInterstitialAd.IsAvailable()) HZInterstitialAd.Show();
				HZVideoAd.Fetch();
				HZInterstitialAd.Fetch();
			} 
			catch (System.Exception) 
			{ 
				Debug.Log ("Show fail");
			}
			Debug.Log ("Show done");
		}
	}
	// CAMERAS!

	public void SetCamera(string id)
	{
		// An unknown camera name returns without changing the view. A found one becomes a static
		// view with a wider distance and height than the follow camera, and the camera is reset to
		// it.
		GameObject CamObject = GameObject.Find(id);
		if (CamObject == null) return;
		VehicleViewConfig viewConfig = new VehicleViewConfig();
		
		viewConfig.driverView = CamObject.transform;
		viewConfig.viewDistance = 14.0f;
		viewConfig.viewHeight = 10.0f;
		viewConfig.viewDamping = 1.0f;
		viewConfig.viewMinDistance = 5.0f;
		viewConfig.viewMinHeight = 0.0f;
		
		vehicleCameraController.SetViewConfig(viewConfig);
		vehicleCameraController.StaticCameraMode();	

		vehicleCameraController.ResetCamera();
	}

	void OnGUI () 
	{
		// The FPS shown is the average over the whole level (Frames divided by level time), while
		// Smooth is the instantaneous rate from smoothDeltaTime.
		if (DebugMode == 1)
		GUI.Label(new Rect(10, Screen.height*0.2f, Screen.width, 30), "[MC] Frames=" + Frames + " Time=" + (int)Time.timeSinceLevelLoad + " FPS=" + (int)(Frames/Time.timeSinceLevelLoad) + " Smooth=" + (int)(1.0f / Time.smoothDeltaTime) + " Time=" + TimeRemain.ToString() + " Compass=" + CompassAngle + " TargetDist=" + TargetDistance + " TargetAngle=" + TargetAngle);
		
		// Branch priority is the reloading screen, then the quitting screen, then the in-game view
		// when MenuIndex is 0, then the menu. An ended mission therefore shows its menu only after
		// MenuIndex becomes 1.
		if (MissionStatus == 3)	// Reloading
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture, ScaleMode.StretchToFill, true, 0);
			GUI.Label(new Rect(0, Screen.height*0.35f, Screen.width, 80), "Please wait...", CenteredLabelStyle);
		} 
		else 
			if (MissionStatus == 4)	// Quiting
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture, ScaleMode.StretchToFill, true, 0);
			GUI.Label(new Rect(0, Screen.height*0.15f, Screen.width, 80), "Thank you for playing Duty Truck!", CenteredLabelStyle);
			GUI.Label(new Rect(0, Screen.height*0.25f, Screen.width, 80), "Download our other free and paid games:", CenteredLabelStyle);
			GUI.Label(new Rect(0, Screen.height*0.35f, Screen.width, 80), "Duty Driver", CenteredLabelStyle);
			GUI.Label(new Rect(0, Screen.height*0.45f, Screen.width, 80), "Duty Driver Taxi", CenteredLabelStyle);
			GUI.Label(new Rect(0, Screen.height*0.55f, Screen.width, 80), "Duty Driver Police", CenteredLabelStyle);
			GUI.Label(new Rect(0, Screen.height*0.65f, Screen.width, 80), "Search Google Play for more new games and updates!", CenteredLabelStyle);
		} 
		else 
			if (MenuIndex == 0)	// No menu
		{
			if (GameTime < MessageTime)
			{
				// Drawing the text four times in black at one-pixel offsets, then once in white,
				// gives the message an outline that stays readable on any background.
				CenteredLabelStyle.normal.textColor = Color.black;
				GUI.Label(new Rect(Screen.width*0.1f - 1, -1, Screen.width*0.8f, Screen.height), MissionDescription, CenteredLabelStyle);
				GUI.Label(new Rect(Screen.width*0.1f + 1, -1, Screen.width*0.8f, Screen.height), MissionDescription, CenteredLabelStyle);
				GUI.Label(new Rect(Screen.width*0.1f - 1, +1, Screen.width*0.8f, Screen.height), MissionDescription, CenteredLabelStyle);
				GUI.Label(new Rect(Screen.width*0.1f + 1, +1, Screen.width*0.8f, Screen.height), MissionDescription, CenteredLabelStyle);
				CenteredLabelStyle.normal.textColor = Color.white;
				GUI.Label(new Rect(Screen.width*0.1f, 0, Screen.width*0.8f, Screen.height), MissionDescription, CenteredLabelStyle);
			} 
			else 
			{
				// HUD lines start at 23% of the screen height and each shown line moves the next
				// one down by FontOffset.
				int y = (int)(0.23f * Screen.height);
				if ((MissionRequiredValue>0))
				{
					GUI.Label(new Rect(3, y, 300, 300), "Points: " + MissionCurrentValue + "/" + MissionRequiredValue, BigTextStyle);
					y = y + FontOffset;
				}
				if ((MissionAllowedNegativeValue>0))
				{
					GUI.Label(new Rect(3, y, 300, 300), "Hits: " + MissionNegativeValue + "/" + MissionAllowedNegativeValue, BigTextStyle);
					y = y + FontOffset;
				}
				if ((EnemyHealthX>0))
				{
					GUI.Label(new Rect(3, y, 500, 100), "Enemy: " + EnemyHealthX.ToString("0") + "%", BigTextStyle);
					y = y + FontOffset;
				}
				// Lists the health of each car whose EnemyMode is above 0, on a single line.
				if ((CopCar.EnemyCount>0)&&(CopCar.Cars.Count>0))
				{
					string EnemyHealthText = "Enemy health: ";
					for (int i=0;i<CopCar.Cars.Count;i++)
					{
						if (CopCar.Cars[i].EnemyMode > 0) EnemyHealthText = EnemyHealthText + CopCar.Cars[i].Health.ToString("0") + "% ";
					}
					GUI.Label(new Rect(3, y, 500, 100), EnemyHealthText, BigTextStyle);
					y = y + FontOffset;
				}
			}
		}
		else 
			if ((MenuIndex == 1)||(MissionStatus == 1)||(MissionStatus == 2))	// Menu
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture, ScaleMode.StretchToFill, true, 0);
			float ButtonSize = 0.125f;
			// Buttons are squares 2 * ButtonSize of the screen width wide. Example: a
			// 1000-pixel-wide screen gives 180-pixel buttons with left edges at 110, 310, 510 and
			// 710 before the offset.
			ButtonSize = 0.09f;
			if ((MissionStatus==0)||(MissionStatus==2)||(MissionStatus==1)) 
			{
				float offs = 0;
				// Once the mission has ended the Resume button is hidden, so the remaining three
				// buttons shift left by 10% of the width.
				if (MissionStatus>0) offs = -Screen.width*0.1f;
				
				if (MissionStatus == 1)
					GUI.Label(new Rect(0, Screen.height*0.18f, Screen.width, 50), "Mission " + MissionControl.LastMission + " Level  " + MissionControl.LastLevel + " completed!", CenteredLabelStyle);
				if (MissionStatus == 2)
					GUI.Label(new Rect(0, Screen.height*0.18f, Screen.width, 50), "Mission " + MissionControl.LastMission + " Level  " + MissionControl.LastLevel + " failed!", CenteredLabelStyle);
				
				if (MissionStatus == 0) 
				if (GUI.Button(new Rect(Screen.width*(0.20f - ButtonSize) + offs , Screen.height*(0.42f - ButtonSize) , Screen.width*2.0f*ButtonSize, Screen.width*2.0f*ButtonSize), "Resume",MenuButtonStyle))
				{
					MenuIndex = 0;	
					Time.timeScale = 1.0f;
					if (SoundStatus == 0) AudioListener.volume = 0.0f;
					if (SoundStatus == 1) AudioListener.volume = 1.0f;
				}

				if (GUI.Button (new Rect (Screen.width * (0.4f - ButtonSize) + offs, Screen.height * (0.42f - ButtonSize), Screen.width * 2.0f * ButtonSize, Screen.width * 2.0f * ButtonSize), "Restart", MenuButtonStyle))
				{
					PlayerIsAlive = 2;		// Not really alive - no monetary prize
					StartCoroutine (ReplayNow ());	
				}
				
				string MenuName = "Menu";
				// "Next" and "Menu" both run MainMenuNow. Only the label changes after a completed
				// mission.
				if (MissionStatus==1) MenuName = "Next";
				if (GUI.Button(new Rect(Screen.width*(0.6f - ButtonSize) + offs , Screen.height*(0.42f - ButtonSize) , Screen.width*2.0f*ButtonSize, Screen.width*2.0f*ButtonSize), MenuName,MenuButtonStyle))
				{
					PlayerIsAlive = 2;		// Not really alive - no monetary prize
					AudioListener.volume = 0.0f;
					StartCoroutine (MainMenuNow ());	
				}
				if (GUI.Button(new Rect(Screen.width*(0.8f - ButtonSize) + offs , Screen.height*(0.42f - ButtonSize) , Screen.width*2.0f*ButtonSize, Screen.width*2.0f*ButtonSize), "Quit",MenuButtonStyle))
				{
					Time.timeScale = 1.0f;
					AudioListener.volume = 0.0f;
					StartCoroutine (QuitNow ());	
				}
			}
		}
	}

}
