/*
 * MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class LevelHint : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
