/*
 * Three message kinds numbered 1 to 3; zero, the default, is unnamed.
 */
using UnityEngine;

public enum MESSAGE_TYPE
{
    NORMAL = 1,
    FREEGIFT = 2,
    TAPJOYREWARD = 3
}
