// Vehicle input, the player's position and heading, collisions.
using System;
using EVP;
using UnityEngine;
using Xunit;

public class VehicleInputTests : GameTest
{
	static VehicleController Truck { get { return Find("Truck").GetComponent<VehicleController>(); } }

	[Fact]
	public void TouchButtons_DriveSteerAndBrakeTheTruck()
	{
		Started();
		// Touch replaces the whole touches array, so each later Touch also releases the previous
		// button. After 50 frames of accelerating, the truck must be past z 1.
		Touch("_TouchPadAccelerate");
		Frames(50);
		Assert.Equal(1, Truck.throttleInput);
		Assert.True(Find("Truck").transform.position.z > 1);
		Touch("_TouchPadWheelL");
		Frames(2);
		Assert.Equal(-1, Truck.steerInput);
		Touch("_TouchPadBrake");
		Frames(2);
		Assert.Equal(1, Truck.brakeInput);
		// The rear light LightBackCR is on with the brake and off with the handbrake.
		Assert.True(Find("LightBackCR").GetComponent<Renderer>().enabled);
		Touch("_TouchPadHandbrake");
		Frames(2);
		Assert.Equal(1, Truck.handbrakeInput);
		Assert.False(Find("LightBackCR").GetComponent<Renderer>().enabled);
	}

	/// <summary>
	/// Forward at speed 5, down on the axis throttles. Up on the axis brakes instead. At rest, up
	/// means reverse throttle. Reversing at -5, down on the axis brakes.
	/// </summary>
	[Theory]
	[InlineData(5f, 1f, 1f, 0f)]
	[InlineData(5f, -1f, 0f, 1f)]
	[InlineData(0f, -1f, -1f, 0f)]
	[InlineData(-5f, 1f, 0f, 1f)]
	public void Axis_GivesThrottleBrakeOrReverseBySpeed(float speed, float axis, float throttle, float brake)
	{
		Started();
		Truck.speed = speed;
		Input.SetAxis("Vertical", axis);
		Frames(1);
		Assert.Equal(throttle, Truck.throttleInput);
		Assert.Equal(brake, Truck.brakeInput);
	}

	[Fact]
	public void ControlKey_ReversesWhenNotContinuous()
	{
		Started();
		// When this flag is off, up on the axis only brakes, even at rest. Holding LeftControl
		// turns it into reverse throttle with no brake.
		Find("Truck").GetComponent<VehicleStandardInput>().continuousForwardAndReverse = false;
		Input.SetAxis("Vertical", -1);
		Frames(1);
		Assert.Equal(1, Truck.brakeInput);
		Input.SetKey(KeyCode.LeftControl, true);
		// The finally releases the key even if the frame fails, because key state is static and
		// would leak into later tests.
		try { Frames(1); } finally { Input.SetKey(KeyCode.LeftControl, false); }
		Assert.Equal(-1, Truck.throttleInput);
		Assert.Equal(0, Truck.brakeInput);
	}

	[Fact]
	public void MirrorButton_TogglesBothMirrorsOncePerPress()
	{
		Started();
		// Five frames of holding toggle the mirrors only once. A second press after release turns
		// both off again.
		Touch("_TouchPadMirror");
		Frames(5);
		Assert.True(Find("MirrorL-Cam").activeSelf && Find("MirrorR-Cam").activeSelf);
		Untouch();
		Frames(2);
		Touch("_TouchPadMirror");
		Frames(2);
		Assert.False(Find("MirrorL-Cam").activeSelf || Find("MirrorR-Cam").activeSelf);
	}

	[Fact]
	public void CameraGridButtonAndResetKey()
	{
		Load("Game01_Level01");
		Frames(3);
		// A grid touch button sets the controller's driver view to its own camera point.
		Touch("_fireTouchCamR1");
		Frames(2);
		Untouch();
		Assert.Same(Find("CamR1").transform, Find("_MainCamera").GetComponent<VehicleCameraController>().viewConfig.driverView);
		Truck.speed = 10;
		Find("Truck").transform.rotation = Quaternion.Euler(30, 90, 10);
		// Return zeroes the speed and levels the truck while keeping its yaw of 90.
		Key(KeyCode.Return);
		Assert.Equal(0, Truck.speed);
		Vector3 upright = Find("Truck").transform.eulerAngles;
		Assert.Equal(0, upright.x, 3);
		Assert.Equal(90, upright.y, 3);
		Assert.Equal(0, upright.z, 3);
	}

	[Fact]
	public void PlayerPositionAndHeading_ReachTheMission()
	{
		Started();
		Find("Truck").transform.position = new Vector3(10, 0, 20);
		Find("Truck").transform.rotation = Quaternion.Euler(0, 90, 0);
		Frames(1);
		Assert.Equal(new Vector3(10, 0, 20), Mission.PlayerPos);
		// A yaw of 90 gives a compass angle of 270.
		Assert.Equal(270, Mission.CompassAngle, 3);
	}
}

public class CollisionTests : GameTest
{
	[Fact]
	public void PlayerDamage_CostsHealthAndVibratesWhenAsked()
	{
		Load("Game01_Level01", ("OptionVibrate", 1));
		Frames(1);
		// The vibration count is static and grows across tests, so it is read just before the
		// collision.
		int vibrations = Handheld.VibrateCount;
		EngineHost.Collide(Find("Truck"), Find("Wall"), 10);
		// With vibration enabled, a strength-10 hit on the wall costs 0.5 health and one
		// vibration.
		Assert.Equal(99.5f, Mission.Health, 3);
		Assert.Equal(vibrations + 1, Handheld.VibrateCount);
	}

	[Fact]
	public void EnemyCollision_HurtsTheEnemyFromBothSides()
	{
		Started();
		Mission.SetEnemyHealth(100);
		EngineHost.Collide(Find("Truck"), Find("EnemyCar"), 10);
		// PlayerDamage takes 10 * 6, EnemyDamage 10 * 2, each times the damage factor 0.05.
		Assert.Equal(96, Mission.EnemyHealthX, 3);
		Assert.Equal(100, Mission.Health);
		// The enemy car itself loses 10 * 2 * 0.05, shown in its HUD row; a police car loses none.
		Assert.Equal(99, Find("EnemyCar").GetComponent<CopCar>().Health, 3);
		EngineHost.Collide(Find("Truck"), Find("PoliceCar"), 10);
		Assert.Equal(100, Find("PoliceCar").GetComponent<CopCar>().Health);
		Mission.ShowMessage("Go", 0);
		Frames(1);
		Assert.True(Drawn("Enemy health: 99% "));
	}

	[Fact]
	public void NegativeHit_CountsOncePerObject()
	{
		Started();
		Mission.MissionAllowedNegativeValue = 3;
		// Two hits on the same cone count as one negative value.
		EngineHost.Collide(Find("Truck"), Find("Cone"), 5);
		EngineHost.Collide(Find("Truck"), Find("Cone"), 5);
		Assert.Equal(1, Mission.MissionNegativeValue);
	}

	[Fact]
	public void Cargo_IsReleasedOnlyByAnUntaggedObject()
	{
		Started();
		GameObject cargo = Find("Cargo");
		// A collision with the tagged truck leaves the cargo attached. The untagged wall releases
		// it and disables its LoadTrigger.
		EngineHost.Collide(cargo, Find("Truck"), 5);
		Assert.NotNull(cargo.transform.parent);
		EngineHost.Collide(cargo, Find("Wall"), 5);
		Assert.Null(cargo.transform.parent);
		Assert.False(cargo.GetComponent<LoadTrigger>().enabled);
	}
}
