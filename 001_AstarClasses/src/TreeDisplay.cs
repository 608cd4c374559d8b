using UnityEngine;

/// <summary>
/// The tree display that MagicTreeDisplay uses: the one MagicTreeDisplay_oldbackup holds.
/// </summary>
public class TreeDisplay : MagicTreeDisplay_oldbackup
{
}
