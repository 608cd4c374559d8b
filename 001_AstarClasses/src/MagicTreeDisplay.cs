/*
 * Declares a tree display subtype that adds nothing to TreeDisplay.
 */
using UnityEngine;

public class MagicTreeDisplay : TreeDisplay
{
 
}
