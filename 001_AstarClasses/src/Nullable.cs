/// <summary>
/// Converts implicitly to bool, yielding true whenever the instance is not null.
/// </summary>
public class Nullable
{
	public static implicit operator bool (Nullable o) {
		
		return o != null;
	}
}
