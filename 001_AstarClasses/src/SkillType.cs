/// <summary>
/// Skill kinds numbered 1 to 17 with None as 1; each value is explicit, so reordering members
/// changes nothing.
/// </summary>
public enum SkillType
{
    None = 1,
    MaxStamina = 2,
    Speed = 3,
    MaxPlanting = 4,
    InstantGrow = 5,
    RecoveryTime = 6,
    ToolMaster = 7,
    ObtainmentExp = 8,
    ObtainmentGold = 9,
    BoxDrop = 10,
    SeedDrop = 11,
    StaminaUp = 12,
    SteakDrop = 13,
	GreetingReward = 14,
	OlympusTree = 15,
	CollectionDrop = 16,
	ChocolateDrop = 17,
}
