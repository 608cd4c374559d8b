/*
 * Lists the deco states and gives each one's lifetime: Recharging parses the item's RechargingTime
 * field as an int, and every other state returns -1.
 */
using UnityEngine;

public static class FDecoHelper
{
    public enum State
    {
        None,
        Usable,
        Recharging,
        NoUse
    }

    public static int StateLifeTime(GeneralItem item, State state)
    {
        if (state == State.Recharging)
        {
            return int.Parse(item.database("RechargingTime"));
        }
        else
        {
            return -1;
        }
    }
}
