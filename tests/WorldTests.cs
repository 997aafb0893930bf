// The level's moving parts, the road driver, police and enemies, the world editor.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldObjectTests : GameTest
{
	[Fact]
	public void Traffic_JumpsAheadOfThePlayerOntoALane()
	{
		Started();
		// From x 200 the traffic car lands 140 to 150 ahead, on the lane at z 247 or 253, facing
		// 180.
		Find("Truck").transform.position = new Vector3(200, 0, 0);
		Frames(2);
		Transform car = Find("TrafficCar").transform;
		Assert.InRange(car.position.x, 340, 350);
		Assert.True(Math.Abs(car.position.z - 247) < 0.01f || Math.Abs(car.position.z - 253) < 0.01f);
		Assert.Equal(180, car.eulerAngles.y, 3);
	}

	[Fact]
	public void Platform_SlidesAndGravity_FollowsTheTilt()
	{
		Started();
		float x = Find("Platform").transform.position.x;
		// Gravity follows the tilt at 9.8 per unit: x 0.5 gives 4.9, and y 1 gives z 9.8.
		// Acceleration is static, so it is reset in finally.
		Input.acceleration = new Vector3(0.5f, 1, 0);
		try { Frames(10); } finally { Input.acceleration = Vector3.zero; }
		// Ten frames of this tilt slide the platform 0.2 along -x.
		Assert.Equal(x - 0.2f, Find("Platform").transform.position.x, 3);
		Assert.Equal(new Vector3(4.9f, 0, 9.8f), Physics.gravity);
	}

	[Fact]
	public void SireneButton_TogglesTheSoundAndThePulsingLights()
	{
		Started();
		AudioSource siren = Find("Truck").GetComponent<AudioSource>();
		Transform light = Find("RotationLight").transform;
		// Each press toggles the siren and the lights. The light pulses in scale only while on.
		Touch("_SireneButton");
		Frames(3);
		Untouch();
		Frames(2);
		Assert.True(siren.isPlaying && light.GetComponent<Renderer>().enabled);
		float scale = light.localScale.x;
		Frames(5);
		Assert.NotEqual(scale, light.localScale.x);
		Touch("_SireneButton");
		Frames(3);
		Untouch();
		Assert.False(siren.isPlaying || light.GetComponent<Renderer>().enabled);
		scale = light.localScale.x;
		Frames(5);
		Assert.Equal(scale, light.localScale.x);
		// H toggles the sound alone, without the lights.
		Key(KeyCode.H);
		Assert.True(siren.isPlaying);
		Assert.False(light.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void LevelOfDetail_DropsTheMeshesFarAwayAndRestoresThem()
	{
		Load("Game01_Level01");
		// An empty grouping parent, with no MeshFilter, between the building and one part.
		GameObject group = new GameObject("Group");
		group.transform.parent = Find("Building").transform;
		Find("BuildingPart2").transform.parent = group.transform;
		// After 55 frames at the start, the building parts have no mesh. At z 380 they get them
		// back, including the part under the group.
		Frames(55);
		Assert.Null(Find("BuildingPart1").GetComponent<MeshFilter>().mesh);
		Assert.Null(Find("BuildingPart2").GetComponent<MeshFilter>().mesh);
		Find("Truck").transform.position = new Vector3(0, 0, 380);
		Frames(55);
		Assert.NotNull(Find("BuildingPart1").GetComponent<MeshFilter>().mesh);
		Assert.NotNull(Find("BuildingPart2").GetComponent<MeshFilter>().mesh);
	}

	[Fact]
	public void RoadCar_FollowsTheLinksAndTakesBothWaysAtTheFork()
	{
		Started();
		RoadManager roads = Find("_Roads").GetComponent<RoadManager>();
		// Each road point has up to four next links, stored from its index times 4, with
		// NextPointCount giving how many are used.
		Assert.Equal(10, roads.PointsFrom.Count);
		int at = roads.PointsFrom.IndexOf(Find("RoadCar").transform.position);
		bool[] visited = new bool[roads.PointsFrom.Count];
		for (int frame = 0; frame < 400; frame++)
		{
			// Every frame the car stands exactly on a road point, one linked from the last.
			Frames(1);
			int next = roads.PointsFrom.IndexOf(Find("RoadCar").transform.position);
			Assert.Contains(next, roads.NextPointIndex.Skip(at * 4).Take(roads.NextPointCount[at]));
			visited[next] = true;
			at = next;
		}
		// In 400 frames both branches of the fork, points 3 and 8, are taken.
		Assert.True(visited[3] && visited[8]);
	}
}

public class PoliceTests : GameTest
{
	[Fact]
	public void Police_ChaseAfterABankRobberyAndMustBeLostBeforeTheGetaway()
	{
		Started();
		MissionControl m = Mission;
		// Robbing the bank, function 2, sets the wanted level to 1. The cops close in by over 50
		// in 200 frames.
		Assert.Equal(1, m.OnCheckpoint(1, "Bank", 2, false));
		Assert.Equal(1, CopCar.WantedLevel);
		float start = CopCar.NearestCop;
		Frames(200);
		Assert.True(CopCar.NearestCop < start - 50);
		// The getaway, function 5, is refused while wanted. At z 500 the tail is lost, and taking
		// it finishes the level and clears the wanted level.
		Assert.Equal(0, m.OnCheckpoint(2, "Getaway", 5, false));
		Assert.Equal("Loose the tail man!", m.MissionDescription);
		Find("Truck").transform.position = new Vector3(0, 0, 500);
		Frames(1);
		Assert.Equal(1, m.OnCheckpoint(2, "Getaway", 5, false));
		Assert.Equal(1, m.MissionStatus);
		Assert.Equal(0, CopCar.WantedLevel);
	}

	[Fact]
	public void NearestEnemy_IsTheTargetWithoutCheckpoints()
	{
		Started();
		Load("Game01_Level01");
		// Cleared before the first frame, so Start sees no checkpoints and the nearest enemy
		// becomes the target.
		Mission.Checkpoints = new GameObject[0];
		Frames(12);
		Assert.Equal(2, CopCar.Cars.Count);
		Assert.Equal(1, CopCar.EnemyCount);
		// Of two cars, one is an enemy, at 100,300: about 316.2 away, shown as 316.
		Assert.Equal(Vector2.Distance(Vector2.zero, new Vector2(100, 300)), CopCar.NearestEnemyDistance, 2);
		Assert.EndsWith(";316", Mission.guiTarget.name);
	}
}

public class EditorTests : GameTest
{
	[Fact]
	public void Editor_PlacesRotatesPicksSavesAndLoadsCells()
	{
		// Turned off first so the test sees the editor turn wireframe on.
		GL.wireframe = false;
		Load("Editor");
		Frames(1);
		Assert.True(GL.wireframe);
		EditorCamera editor = Find("_EditorCamera").GetComponent<EditorCamera>();
		WorldGenerator world = Find("_Scene").GetComponent<WorldGenerator>();
		// A temporary world file, deleted in finally.
		world.WorldFileName = Path.GetTempFileName();
		try
		{
			Click(750, 705);
			Assert.True(Drawn("Taxi start"));
			Click(50, 537);
			Assert.Equal(1920, editor.TemplateIndex);
			Frames(31);
			// The middle of the screen looks down on cell 5,5: the 10x25 template lies turned from there.
			Click(640, 360);
			// The far corner 29,14 lies 24 and 9 cells from 5,5, 25 by 10 cells in all. Its value
			// exceeds the corner's by 2409.
			Assert.Equal(19200000, world.GetCell(5, 5));
			Assert.Equal(19202409, world.GetCell(29, 14));
			Key(KeyCode.F);
			Assert.Equal(1, editor.DefaultRotation);
			Assert.Equal(10, editor.TemplateSizeX);
			Key(KeyCode.Q);
			Frames(31);
			Click(640, 200);
			Assert.Equal(1822, world.GetCell(5, 2));
			Assert.Equal(1, world.GetRotation(5, 2));
			Key(KeyCode.S);
			// S saves the world. After the click clears cell 5,5, L loads it back with the
			// rotations.
			Click(50, 55);
			Assert.Equal(0, world.GetCell(5, 5));
			Key(KeyCode.L);
			Assert.Equal(19200000, world.GetCell(5, 5));
			Assert.Equal(1, world.GetRotation(5, 2));
			editor.DefaultRotation = 0;
			Input.SetKey(KeyCode.LeftShift, true);
			// Shift-click picks the cell's template and rotation into the editor.
			try { Click(640, 200); } finally { Input.SetKey(KeyCode.LeftShift, false); }
			Assert.Equal(1822, editor.TemplateIndex);
			Assert.Equal(1, editor.DefaultRotation);
		}
		finally { File.Delete(world.WorldFileName); }
	}

	[Fact]
	public void PickingACellWithoutAFile_GivesAOneCellTemplate()
	{
		Load("Editor");
		// Clicks count from the 31st frame after Start sets the template.
		Frames(32);
		// A cell not from a file gives a one-by-one template.
		Find("_Scene").GetComponent<WorldGenerator>().SetCell(5, 5, 1234, 0);
		Input.SetKey(KeyCode.LeftShift, true);
		try { Click(640, 360); } finally { Input.SetKey(KeyCode.LeftShift, false); }
		EditorCamera editor = Find("_EditorCamera").GetComponent<EditorCamera>();
		Assert.Equal(1234, editor.TemplateIndex);
		Assert.Equal(1, editor.TemplateSizeX);
		Assert.Equal(1, editor.TemplateSizeZ);
	}

	[Fact]
	public void RotateCell_WrapsWithinFourSteps()
	{
		Load("Editor");
		WorldGenerator world = Find("_Scene").GetComponent<WorldGenerator>();
		world.SetCell(3, 4, 1925, 0);
		// Rotation wraps: -1 from 0 gives 3, and +1 from 3 gives 0. A cell outside the grid reads
		// 0.
		world.RotateCell(3, 4, -1);
		Assert.Equal(3, world.GetRotation(3, 4));
		world.RotateCell(3, 4, 1);
		Assert.Equal(0, world.GetRotation(3, 4));
		Assert.Equal(0, world.GetCell(-1, 4));
	}
}
