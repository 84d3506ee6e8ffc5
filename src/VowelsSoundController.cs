/*
 * A MonoBehaviour whose Start and Update bodies are both empty.
 */
using UnityEngine;

public class VowelsSoundController : MonoBehaviour 
{
	void Start () 
	{
		
	}

	void Update () 
	{
		
	}
}
