using UnityEngine;

/// <summary>
/// One field of the grid: its grid coordinates and, when GridFacade.GetGrid made it, its world
/// position at building depth. GridInput hands it to OnSelectField listeners and keeps the last
/// one as selectedField.
/// </summary>
public class Grid
{
	public int X;
	public int Y;
	public Vector3 Position;

	public Grid()
	{
	}

	public Grid(int x, int y)
	{
		X = x;
		Y = y;
	}
}
