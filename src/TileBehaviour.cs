/*
 * Pairs a type number with a behaviour vector; it holds no logic.
 */
using UnityEngine;

public class TileBehaviour
{
	public int type;
	public Vector2 behaviour;

	public TileBehaviour (int type, Vector2 behaviour)
	{
		this.type = type;
		this.behaviour = behaviour;
	}
}
