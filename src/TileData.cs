/*
 * Turns one integer tile code from a level map into a tile's flags and a list of TileBehaviour
 * entries, each built from an integer and a pair of numbers. The constructor chooses the entries
 * with a separate check for 0 and two if-chains, one for codes 1 to 30 and one for 31 to 61. These
 * ranges do not overlap, so each code takes at most one branch. Callers then read the entries
 * through getData and getLength.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileData {

	/// <summary>
	/// The start and end flags are set only by codes that also make the tile immovable.
	/// </summary>
	public bool isEnd = false;
	public bool isStart = false;
	public bool isWall = false;
	public bool isEmpty = false;

	public Vector2 initPos;

	/// <summary>
	/// Codes 25 to 30 and 55 to 60 add two entries each; every other handled code adds one.
	/// </summary>
	private List< TileBehaviour > behaviours = new List< TileBehaviour >();
	
	/// <summary>
	/// True by default. Codes 7, 8, 15, 16, 23, 24 and every code from 31 to 61 set it to false.
	/// </summary>
	public bool canMove = true;

	public TileData (int n)
	{

		// Code 0 marks an empty tile with a single entry of -1 and (-1,-1). No later branch
		// matches 0, so it gets nothing more.
		if(n == 0)
		{
			isEmpty = true;
			Add(new TileBehaviour(-1, new Vector2(-1,-1)));
		}

		if(n == 1)
		{
			// Codes 1 to 8, 9 to 16 and 17 to 24 form three groups that differ only in the first
			// constructor argument: 0, 1 or 2. Within each group, the first six codes use the same
			// six vector pairs in the same order, the seventh is a start and the eighth an end.
			Add(new TileBehaviour(0, new Vector2(1,3)));
		}
		else if(n == 2)
		{
			Add(new TileBehaviour(0, new Vector2(0,2)));
		}
		else if(n == 3)
		{
			Add(new TileBehaviour(0, new Vector2(0,1)));
		}
		else if(n == 4)
		{
			Add(new TileBehaviour(0, new Vector2(1,2)));
		}
		else if(n == 5)
		{
			Add(new TileBehaviour(0, new Vector2(2,3)));
		}
		else if(n == 6)
		{
			Add(new TileBehaviour(0, new Vector2(0,3)));
		}
		else if(n == 7)
		{
			Add(new TileBehaviour(0, new Vector2(0,-1)));
			canMove = false;
			isStart = true;
		}
		else if(n == 8)
		{
			Add(new TileBehaviour(0, new Vector2(2,-1)));
			canMove = false;
			isEnd = true;
		}
		
		
		else if(n == 9)
		{
			Add(new TileBehaviour(1, new Vector2(1,3)));
		}
		else if(n == 10)
		{
			Add(new TileBehaviour(1, new Vector2(0,2)));
		}
		else if(n == 11)
		{
			Add(new TileBehaviour(1, new Vector2(0,1)));
		}
		else if(n == 12)
		{
			Add(new TileBehaviour(1, new Vector2(1,2)));
		}
		else if(n == 13)
		{
			Add(new TileBehaviour(1, new Vector2(2,3)));
		}
		else if(n == 14)
		{
			Add(new TileBehaviour(1, new Vector2(0,3)));
		}
		else if(n == 15)
		{
			Add(new TileBehaviour(1, new Vector2(0,-1)));
			canMove = false;
			isStart = true;
		}
		else if(n == 16)
		{
			Add(new TileBehaviour(1, new Vector2(2,-1)));
			canMove = false;
			isEnd = true;
		}
			
			
		else if(n == 17)
		{
			Add(new TileBehaviour(2, new Vector2(1,3)));
		}
		else if(n == 18)
		{
			Add(new TileBehaviour(2, new Vector2(0,2)));
		}
		else if(n == 19)
		{
			Add(new TileBehaviour(2, new Vector2(0,1)));
		}
		else if(n == 20)
		{
			Add(new TileBehaviour(2, new Vector2(1,2)));
		}
		else if(n == 21)
		{
			Add(new TileBehaviour(2, new Vector2(2,3)));
		}
		else if(n == 22)
		{
			Add(new TileBehaviour(2, new Vector2(0,3)));
		}
		else if(n == 23)
		{
			Add(new TileBehaviour(2, new Vector2(0,-1)));
			canMove = false;
			isStart = true;
		}
		else if(n == 24)
		{
			Add(new TileBehaviour(2, new Vector2(2,-1)));
			canMove = false;
			isEnd = true;
		}
			
			
		else if(n == 25)
		{
			// Codes 25 to 30 give two entries each, pairing the vectors (0,2) and (1,3) across two
			// of the first-argument values, in both orders.
			Add(new TileBehaviour(0, new Vector2(0,2)));
			Add(new TileBehaviour(1, new Vector2(1,3)));
		}
		else if(n == 26)
		{
			Add(new TileBehaviour(0, new Vector2(1,3)));
			Add(new TileBehaviour(1, new Vector2(0,2)));
		}
			
			
		else if(n == 27)
		{
			Add(new TileBehaviour(1, new Vector2(0,2)));
			Add(new TileBehaviour(2, new Vector2(1,3)));
		}
		else if(n == 28)
		{
			Add(new TileBehaviour(1, new Vector2(1,3)));
			Add(new TileBehaviour(2, new Vector2(0,2)));
		}
			
			
		else if(n == 29)
		{
			Add(new TileBehaviour(2, new Vector2(0,2)));
			Add(new TileBehaviour(0, new Vector2(1,3)));
		}
		else if(n == 30)
		{
			Add(new TileBehaviour(2, new Vector2(1,3)));
			Add(new TileBehaviour(0, new Vector2(0,2)));
		}
			
		// This chain begins with a plain if, but codes 1 to 30 match none of its tests, so they
		// keep what the first chain set. Codes outside 0 to 61 match nothing at all: the tile has
		// no entries, getLength returns 0 and canMove stays true.
		if(n == 31)
		{
			// Codes 31 to 36, 39 to 44, 47 to 52 and 55 to 60 repeat the entries of codes 1 to 6,
			// 9 to 14, 17 to 22 and 25 to 30, but make the tile immovable.
			Add(new TileBehaviour(0, new Vector2(1,3)));
			canMove = false;
		}
		else if(n == 32)
		{
			Add(new TileBehaviour(0, new Vector2(0,2)));
			canMove = false;
		}
		else if(n == 33)
		{
			Add(new TileBehaviour(0, new Vector2(0,1)));
			canMove = false;
		}
		else if(n == 34)
		{
			Add(new TileBehaviour(0, new Vector2(1,2)));
			canMove = false;
		}
		else if(n == 35)
		{
			Add(new TileBehaviour(0, new Vector2(2,3)));
			canMove = false;
		}
		else if(n == 36)
		{
			Add(new TileBehaviour(0, new Vector2(0,3)));
			canMove = false;
		}
		else if(n == 37)
		{
			// The start and end codes in this chain use different vector pairs from 7 and 8:
			// (1,-1) and (3,-1) instead of (0,-1) and (2,-1).
			Add(new TileBehaviour(0, new Vector2(1,-1)));
			canMove = false;
			isStart = true;
		}
		else if(n == 38)
		{
			Add(new TileBehaviour(0, new Vector2(3,-1)));
			canMove = false;
			isEnd = true;
		}
		
		
		else if(n == 39)
		{
			Add(new TileBehaviour(1, new Vector2(1,3)));
			canMove = false;
		}
		else if(n == 40)
		{
			Add(new TileBehaviour(1, new Vector2(0,2)));
			canMove = false;
		}
		else if(n == 41)
		{
			Add(new TileBehaviour(1, new Vector2(0,1)));
			canMove = false;
		}
		else if(n == 42)
		{
			Add(new TileBehaviour(1, new Vector2(1,2)));
			canMove = false;
		}
		else if(n == 43)
		{
			Add(new TileBehaviour(1, new Vector2(2,3)));
			canMove = false;
		}
		else if(n == 44)
		{
			Add(new TileBehaviour(1, new Vector2(0,3)));
			canMove = false;
		}
		else if(n == 45)
		{
			Add(new TileBehaviour(1, new Vector2(1,-1)));
			canMove = false;
			isStart = true;
		}
		else if(n == 46)
		{
			Add(new TileBehaviour(1, new Vector2(3,-1)));
			canMove = false;
			isEnd = true;
		}
			
			
		else if(n == 47)
		{
			Add(new TileBehaviour(2, new Vector2(1,3)));
			canMove = false;
		}
		else if(n == 48)
		{
			Add(new TileBehaviour(2, new Vector2(0,2)));
			canMove = false;
		}
		else if(n == 49)
		{
			Add(new TileBehaviour(2, new Vector2(0,1)));
			canMove = false;
		}
		else if(n == 50)
		{
			Add(new TileBehaviour(2, new Vector2(1,2)));
			canMove = false;
		}
		else if(n == 51)
		{
			Add(new TileBehaviour(2, new Vector2(2,3)));
			canMove = false;
		}
		else if(n == 52)
		{
			Add(new TileBehaviour(2, new Vector2(0,3)));
			canMove = false;
		}
		else if(n == 53)
		{
			Add(new TileBehaviour(2, new Vector2(1,-1)));
			canMove = false;
			isStart = true;
		}
		else if(n == 54)
		{
			Add(new TileBehaviour(2, new Vector2(3,-1)));
			canMove = false;
			isEnd = true;
		}
			
			
		else if(n == 55)
		{
			Add(new TileBehaviour(0, new Vector2(0,2)));
			Add(new TileBehaviour(1, new Vector2(1,3)));
			canMove = false;
		}
		else if(n == 56)
		{
			Add(new TileBehaviour(0, new Vector2(1,3)));
			Add(new TileBehaviour(1, new Vector2(0,2)));
			canMove = false;
		}
			
			
		else if(n == 57)
		{
			Add(new TileBehaviour(1, new Vector2(0,2)));
			Add(new TileBehaviour(2, new Vector2(1,3)));
			canMove = false;
		}
		else if(n == 58)
		{
			Add(new TileBehaviour(1, new Vector2(1,3)));
			Add(new TileBehaviour(2, new Vector2(0,2)));
			canMove = false;
		}
			
			
		else if(n == 59)
		{
			Add(new TileBehaviour(2, new Vector2(0,2)));
			Add(new TileBehaviour(0, new Vector2(1,3)));
			canMove = false;
		}
		else if(n == 60)
		{
			Add(new TileBehaviour(2, new Vector2(1,3)));
			Add(new TileBehaviour(0, new Vector2(0,2)));
			canMove = false;
		}
		else if(n == 61)
		{
			// Code 61 is a wall: immovable, flagged, and given the same -1 entry as an empty tile.
			canMove = false;
			isWall = true;
			Add(new TileBehaviour(-1, new Vector2(-1,-1)));
		}
	}
	
	public void Add(TileBehaviour behaviour)
	{
		if(behaviours != null)
		behaviours.Add(behaviour);
	}
	public List< TileBehaviour > getData()
	{
		// Returns the live list, so changes the caller makes alter this tile's entries.
		return behaviours;
	}

	public int getLength()
	{
		return behaviours.Count;
	}

	public void Clear()
	{
		// Empties the entries but leaves the flags and canMove as they were set.
		if(behaviours != null)
		behaviours.Clear();
	}
}
