/// <summary>
/// What a friend did to an object of the village, as the server's friend-action types (aqtype)
/// number it; 0 is no action.
/// </summary>
public enum FriendAction_Type
{
	None = 0,
	Grow = 1,
	Harvest = 2,
	Revive = 3,
	Powder = 4,
	InstantHelp = 5,
	Monster = 6,
	Obstacle = 7,
	UseDeco = 8,
}
