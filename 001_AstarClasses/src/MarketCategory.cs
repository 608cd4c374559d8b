/*
 * Market categories numbered 1 to 15 without gaps; None is 1, not the default 0.
 */
using UnityEngine;

public enum MarketCategory
{
    None = 1,
    Special = 2,
    Crop = 3, 
    Tree = 4,
    Animal = 5,
    Building = 6,
    Decoration = 7,
    Cloth = 8,
    Food = 9,
    Invisible = 10,
    MagicCloth = 11,
    Body = 12,
    Hat = 13,
    Acc1 = 14,
    Acc2 = 15
}
