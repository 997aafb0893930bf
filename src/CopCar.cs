using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A police car (EnemyMode 0) or an enemy car of the mission (EnemyMode above 0). The static
/// members are what MissionControl reads and commands: the wanted level, and the nearest cop and
/// enemy as seen from the player.
/// </summary>
public class CopCar : MonoBehaviour
{
	public static int WantedLevel = 0;
	public static int AllowGlobalRespawn = 1;
	public static float NearestCop = 100000;
	public static int EnemyCount = 0;
	public static float NearestEnemyAngle = 0;
	public static float NearestEnemyDistance = 100000;
	public static List<CopCar> Cars = new List<CopCar>();

	public int EnemyMode = 0;
	public float Health = 100;
	public float ChaseSpeed = 20;

	private MissionControl MainMissionControl;

	public static void SetWantedLevel(int Level)
	{
		WantedLevel = Level;
	}

	// Ends the chase.
	public static void Terminate()
	{
		WantedLevel = 0;
	}

	void Start()
	{
		// Cars destroyed with their scene test as null; a new level starts without a chase.
		Cars.RemoveAll(car => car == null);
		if (Cars.Count == 0) WantedLevel = 0;
		Cars.Add(this);
		GameObject MainObject = GameObject.Find("_Main");
		if (MainObject != null) MainMissionControl = MainObject.GetComponent<MissionControl>();
	}

	void Update()
	{
		if (MainMissionControl == null) return;
		Vector3 PlayerPos = MainMissionControl.PlayerPos;

		// The first car of the list works out the shared values once a frame; Start has removed
		// the cars of the level before.
		if (Cars[0] == this) UpdateNearest(PlayerPos);

		// While wanted, police cars drive toward the player on the ground plane.
		if ((EnemyMode == 0) && (WantedLevel > 0))
		{
			Vector3 Target = new Vector3(PlayerPos.x, transform.position.y, PlayerPos.z);
			if (Vector3.Distance(transform.position, Target) > 0.01f)
			{
				transform.rotation = Quaternion.LookRotation(Target - transform.position);
			}
			transform.position = Vector3.MoveTowards(transform.position, Target, ChaseSpeed * Time.deltaTime);
		}
	}

	// An enemy car loses health by the rule EnemyDamage applies to the mission: twice the impact
	// speed, scaled by the mission's damage factor. Police cars take no damage.
	void OnCollisionEnter(Collision collision)
	{
		if ((EnemyMode == 0) || (MainMissionControl == null)) return;
		Health = Health - collision.relativeVelocity.magnitude * 2 * MainMissionControl.DamageFactor;
		if (Health < 0) Health = 0;
	}

	static void UpdateNearest(Vector3 PlayerPos)
	{
		NearestCop = 100000;
		NearestEnemyDistance = 100000;
		EnemyCount = 0;
		foreach (CopCar car in Cars)
		{
			Vector3 p = car.transform.position;
			float Distance = Vector2.Distance(new Vector2(PlayerPos.x, PlayerPos.z), new Vector2(p.x, p.z));
			if (car.EnemyMode == 0)
			{
				if (Distance < NearestCop) NearestCop = Distance;
				continue;
			}
			EnemyCount++;
			if (Distance < NearestEnemyDistance)
			{
				NearestEnemyDistance = Distance;
				// The same compass angle as MissionControl's TargetAngle, relative to the camera's yaw.
				float Angle = Mathf.Atan2(PlayerPos.z - p.z, PlayerPos.x - p.x) * 180 / Mathf.PI + MissionControl.MainCameraObjectEulerY - 90;
				if (Angle > 360) Angle = Angle - 360;
				if (Angle < 0) Angle = Angle + 360;
				NearestEnemyAngle = Angle - 180;
			}
		}
	}
}
