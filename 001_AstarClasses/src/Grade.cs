/// <summary>
/// Item grade as the Grade column numbers it; 2 to 5 show the C, B, A and S marks.
/// </summary>
public enum Grade
{
	Normal = 1,
	C = 2,
	B = 3,
	A = 4,
	S = 5,
}
