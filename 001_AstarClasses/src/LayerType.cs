/*
 * Named integers between 8 and 30 with gaps such as 15, 16 and 29; default(LayerType) is 0, which
 * no member names.
 */
using UnityEngine;

public enum LayerType
{
    EzLayer = 8,
    VillageGround = 9,
    PathCollider = 10,
    Deco = 11,
    PlaceableTag = 12,
    Pet = 13,
    PlaceableIndicator = 14,
    MapDragCollider = 17,
    CharacterMoveCollider = 18,
    PlaceablePutonCollider = 19,
    EzOnlyOneLayer = 20,
    Nothing = 22,
    EzLayerInputThrough = 24,
    DummyCollider = 26,
    AreaCollider = 27,
    CreateBlocking = 28,

    MustUnvisible = 30,

}
