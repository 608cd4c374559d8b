/// <summary>
/// Values of a village object's cur_st as the server sends them: O_Grw is a crop or tree that is
/// growing (read back as TaskHelper.State), O_Fin a finished building (HouseHelper.State.Complete).
/// </summary>
public static class ObjectState
{
	public const int O_Grw = (int)TaskHelper.State.Growing;
	public const int O_Fin = (int)HouseHelper.State.Complete;
}
