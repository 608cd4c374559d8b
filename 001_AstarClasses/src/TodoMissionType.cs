/// <summary>
/// Two mission kinds, Quest as 1 and Event as 2.
/// </summary>
public enum TodoMissionType
{
	Quest = 1,
	Event = 2,
}
