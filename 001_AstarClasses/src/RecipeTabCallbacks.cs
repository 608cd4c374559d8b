/*
 * Shows the magic recipes one at a time inside the magic tree UI. Initialize gathers each recipe's
 * product id in table order and keeps the parent callbacks. TabOpen and the next and previous
 * buttons call Refresh, which fills the page label, shows the matching item container and enables
 * shaking per recipe. Shaking is handed to the parent with the recipe's three seeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecipeTabCallbacks : MonoBehaviour
{
	public CaseController magic_container;

	public CaseController seed_container;

	public SpriteText page_label;

	public UIButton shakeBtn;

	public SpriteText hint_label;

	/// <summary>
	/// Position in recipeItems; the arrow buttons wrap it so it stays within 0 to Length - 1.
	/// </summary>
	private int current_index;

	private int[] recipeItems;

	private MagicTreeUICallbacks parentCallbacks;

	/// <summary>
	/// Must run before TabOpen, since Refresh reads recipeItems and parentCallbacks.
	/// </summary>
	public void Initialize(MagicTreeUICallbacks callbacks)
	{
		parentCallbacks = callbacks;
		MagicRecipe[] recipeTable = MagicsInventory.instance.GetRecipeTable();
		List<int> list = new List<int>();
		MagicRecipe[] array = recipeTable;
		foreach (MagicRecipe magicRecipe in array)
		{
			list.Add(magicRecipe.productId);
		}
		recipeItems = list.ToArray();
	}

	public void TabOpen()
	{
		Refresh();
	}

	public void Refresh()
	{
		// Shows a one-based position, so index 2 of 5 recipes reads "3/5". The lookup below needs
		// at least one recipe in the table.
		page_label.Text = string.Empty + (current_index + 1) + "/" + recipeItems.Length;
		InvItem invItem = MagicsInventory.instance.GetInvItem(recipeItems[current_index]);
		GeneralItem generalItem = MarketDataInterface.GetGeneralItem(invItem.iid);
		generalItem.space = InvSpace.Magic;
		generalItem.budget = invItem.budget;
		CaseController caseController = null;
		// MagicTree items go in the magic container and all other types in the seed container.
		// Only the chosen one stays active and gets the item and the plant delegate.
		if (generalItem.type == MainType.MagicTree)
		{
			magic_container.gameObject.SetActiveRecursively(true);
			seed_container.gameObject.SetActiveRecursively(false);
			caseController = magic_container;
		}
		else
		{
			magic_container.gameObject.SetActiveRecursively(false);
			seed_container.gameObject.SetActiveRecursively(true);
			caseController = seed_container;
		}
		caseController.SetItem(generalItem);
		caseController.SetDelegate_plant(parentCallbacks.Click_MagicPlant);
		MagicRecipe magicRecipe = MagicsInventory.instance.FindRecipe(invItem.iid);
		if (magicRecipe.ShakeEnaled)
		{
			shakeBtn.controlIsEnabled = true;
		}
		else
		{
			shakeBtn.controlIsEnabled = false;
		}
	}

	private void SetCurrentItem(GeneralItem item)
	{
	}

	/// <summary>
	/// Wraps around: with 5 recipes, next from index 4 goes to 0.
	/// </summary>
	public void OnClick_RecipeNext()
	{
		current_index++;
		if (current_index >= recipeItems.Length)
		{
			current_index = 0;
		}
		Refresh();
	}

	public void OnClick_RecipePre()
	{
		// With 5 recipes, previous from index 0 goes to 4.
		current_index--;
		if (current_index < 0)
		{
			current_index = recipeItems.Length - 1;
		}
		Refresh();
	}

	public void OnClick_Shake()
	{
		InvItem invItem = MagicsInventory.instance.GetInvItem(recipeItems[current_index]);
		MagicRecipe magicRecipe = MagicsInventory.instance.FindRecipe(invItem.iid);
		parentCallbacks.OnShakeFromOtherTab(magicRecipe.seed1, magicRecipe.seed2, magicRecipe.seed3);
	}

	/// <summary>
	/// Blocks input and event sequences, runs the mix, then waits for a valid result and for the
	/// inventory to unblock. It refreshes only when an item was mixed, and both exits release the
	/// same blocks.
	/// </summary>
	private IEnumerator DoShake_(MagicRecipe recipe)
	{
		int key = InputDataManagerReal.instance.BlockInput();
		EventSequenceManager.instance.SetBlock(true);
		SoundPoolManager.instance.SoundOneShot("UI_Mix_ShakeOn");
		MixResult res = InvenInterface.RunMix(recipe.seed1.iid, recipe.seed2.iid, recipe.seed3.iid);
		while (!res.isValid)
		{
			yield return 0;
		}
		while (MagicsInventory.instance.Blocked)
		{
			yield return 0;
		}
		if (res.MixedItem == 0)
		{
			EventSequenceManager.instance.SetBlock(false);
			InputDataManagerReal.instance.UnBlockInput(key);
			yield break;
		}
		Refresh();
		EventSequenceManager.instance.SetBlock(false);
		InputDataManagerReal.instance.UnBlockInput(key);
	}
}
