// Stand-in for the EZ GUI style UI kit's IUIObject: what every control and list item is to the delegates and lists that take it.
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
}
