using UnityEngine;

/// <summary>
/// Base of the linkers that show one part of an item (icon, name, price, grade, ...) on a row or
/// popup. The row's controller hands every linker in its `refreshs` the item; each linker overrides
/// the kinds of item it shows and ignores the others. A null item clears what a linker shows.
/// </summary>
public class ItemLinkerBase : MonoBehaviour
{
	public virtual void SetItem(GeneralItem item)
	{
	}

	/// <summary>
	/// Used for rows of a scroll list: a linker that adds objects to the row registers them with
	/// rootContainer. The others show the item as SetItem(item) does.
	/// </summary>
	public virtual void SetItem(GeneralItem item, UIListItemContainer rootContainer)
	{
		SetItem(item);
	}

	public virtual void SetTodoItem(TodoInvenItem item)
	{
	}

	/// <summary>
	/// index picks one of the to-do's steps; a linker without per-step display shows the whole
	/// to-do as SetTodoItem(item) does.
	/// </summary>
	public virtual void SetTodoItem(TodoInvenItem item, int index)
	{
		SetTodoItem(item);
	}
}
