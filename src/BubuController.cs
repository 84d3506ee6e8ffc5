/*
 * The Bubu character of the L letter game: a single instance that plays its animations by state
 * name.
 */
using UnityEngine;

public class BubuController : MonoBehaviour
{
	public static BubuController Instance { get; private set; }

	public Animator animator;

	private void Awake()
	{
		Instance = this;
	}

	public void PlayAnimation(string name)
	{
		animator.Play(name);
	}
}
