/*
 * Contract with two calls: show a GeneralItem array as needs, and refresh.
 */
using UnityEngine;

public interface TreasureNote
{
	void ShowNeeds(GeneralItem[] items);
	void Refresh();
}
