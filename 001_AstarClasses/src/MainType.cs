/*
 * Item kinds numbered 1 to 25 without gaps, None being 1, so default(MainType) is 0 and matches no
 * member.
 */
using UnityEngine;

public enum MainType
{
	None = 1,
	General = 2,
	Collection = 3,
	Tree = 4,
	MagicSeed = 5,
	MagicTree = 6,
	Crop = 7,
	Animal = 8,
	Cloth = 9,
	Decoration = 10,
	Food = 11,
	Treasure = 12,
	Fish = 13,
	Box = 14,
	Building = 15,
	Trophy = 16,
	FunctionalityDeco = 17,
	Tool = 18,
	Obstacle = 19,
	StarDust = 20,
	Monster = 21,
	MagicCloth = 22,
	MagicMaterial = 23,
	Set = 24,
	Package = 25
}
