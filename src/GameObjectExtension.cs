/*
 * Extension helpers for GameObjects and Transforms: fetch a component or add it when missing,
 * and 2D look-at rotations about the Z axis.
 */
using UnityEngine;

public static class GameObjectExtension
{
	/// <summary>
	/// Returns the object's component of type T, adding one first when it has none.
	/// </summary>
	public static T GetOrAddComponent<T>(this GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		if (component == null)
		{
			component = go.AddComponent<T>();
		}
		return component;
	}

	/// <summary>
	/// The Euler angles that turn the transform's right side towards the target, about Z only.
	/// </summary>
	public static Vector3 GetLookRotaion2D(this Transform t, Vector3 target)
	{
		Vector3 diff = target - t.position;
		float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		return new Vector3(0f, 0f, angle);
	}

	/// <summary>
	/// Rotates the transform about Z so that its right side faces the target.
	/// </summary>
	public static void LookAt2D(this Transform t, Transform target)
	{
		t.eulerAngles = t.GetLookRotaion2D(target.position);
	}
}
