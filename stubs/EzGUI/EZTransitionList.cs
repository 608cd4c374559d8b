// Stand-in for the EZ GUI style UI kit's EZTransitionList: a panel's transitions, 0/1 bring in forwards/backwards, 2/3 dismiss forwards/backwards.
[System.Serializable]
public class EZTransitionList
{
	public EZTransition[] list = new EZTransition[] { new EZTransition(), new EZTransition(), new EZTransition(), new EZTransition() };
}
