/// <summary>
/// Completion conditions numbered 1 to 39 without gaps, None being 1, followed by End_Of_Type at
/// 40; the values are explicit, so member order does not affect them.
/// </summary>
public enum TodoCompleteType
{
    None = 1,
    UserLevel = 2,
    CountLogin = 3,
    FriendAdd = 4,
    VisitFriends = 5,
    Grow_FV = 6,
    Harvest_FV = 7,
    Revive_FV = 8,
    DestroyObstacle_FV = 9,
    MagicPowder_FV = 10,
    CreateObject = 11,
    GrowObject = 12,
    HarvestObject = 13,
    HaveBuildingComplete = 14,
    CreateDecoration = 15,
    DestroyObstacle = 16,
    CollectionTrade = 17,
    Mix = 18,
    TutorialScene1 = 19,
    TutorialScene2 = 20,
    TutorialScene3 = 21,
    TutorialScene4 = 22,
    TutorialScene5 = 23,
    TutorialScene6 = 24,
    GetItem = 25,
    FreeGift = 26,
    HaveItem = 27,
    Social_Action = 28,
    Destroy_Monster = 29,
    Use_Bag_Item = 30,
    Hit_Monster_FV = 31,
	Boost_FV = 32,
	SendGift = 33,
	RequestAccept = 34,
	HelpAccept = 35,
	WriteReview = 36,
	VisitMoota = 37,
	FindTreasure = 38,
	TreasureTrade = 39,
	/// <summary>
	/// Holds 40, one above the highest other value, TreasureTrade's 39, so it stays last only while
	/// no larger value is added.
	/// </summary>
	End_Of_Type = 40,
}
