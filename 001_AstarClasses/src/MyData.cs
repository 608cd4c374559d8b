/*
 * Value type holding a single private int field, unreachable from outside.
 */
using UnityEngine;

struct MyData
{
    int i;
}
