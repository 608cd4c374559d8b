/*
 * Subcategories numbered 1 to 14 in sequence; default 0 has no name.
 */
using UnityEngine;

public enum MarketSubCategory
{
    None = 1,
    Sex = 2,
    Skin = 3,
    Hair = 4,
    HairColor = 5,
    Face = 6,
    Hat = 7,
    Cloth = 8,
    Acc1 = 9,
    Acc2 = 10,
    Rural = 11,
    Urban = 12,
    Functional = 13,
    Road = 14
}
