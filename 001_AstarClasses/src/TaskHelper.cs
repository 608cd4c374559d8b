using UnityEngine;

/// <summary>
/// States of the crop, tree and animal tasks, numbered as the server's cur_st (ObjectState.O_Grw is
/// Growing, O_Fin the end of growth, Harvesting), and the item table columns that time them.
/// </summary>
public static class TaskHelper
{
	public enum State
	{
		None = 0,
		Growing = 1,
		Ready = 2,
		Harvesting = 3,
		Fruition = 4,
		Rot = 5,
		Removable = 6,
	}

	/// <summary>
	/// Ticks a state lasts: Growing one grow step (GrowingTime), Harvesting until the fruit is ripe
	/// (CollectTime), Fruition until the fruit rots (RotTime). Ready, Rot and Removable wait for an
	/// action and return -1. int.Parse throws if the column is not a number.
	/// </summary>
	public static int StateLifeTime(GeneralItem item, State state)
	{
		switch (state) {
		case State.Growing:
			return int.Parse(item.database("GrowingTime"));
		case State.Harvesting:
			return int.Parse(item.database("CollectTime"));
		case State.Fruition:
			return int.Parse(item.database("RotTime"));
		default:
			return -1;
		}
	}
}
