/*
 * Always is 1 and Mon through Sun take 2 to 8, in order.
 */
using UnityEngine;

public enum Rotation
{
    Always = 1,
    Mon = 2,
    Tue = 3,
    Wed = 4,
    Thu = 5,
    Fri = 6,
    Sat = 7,
    Sun = 8,
}
