/// <summary>
/// Whether an item may be sent as a gift, as the GiftAvailable column numbers it. Yes is the value
/// of items whose row has no such column.
/// </summary>
public enum GiftAvailable
{
	Disable = 1,
	Enable = 2,
	Yes = Enable,
}
