using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The game's dialog controllers driven through the UI kit's click entry.</summary>
public class DialogTests : EngineTestBase
{
	static T Control<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	[Fact]
	public void MessageDialogShowsItsTextAndCallsOnlyTheClickedButtonsDelegate()
	{
		MessegeController dialog = Control<MessegeController>("dialog");
		dialog.yesBtn = Control<UIButton>("yes");
		dialog.noBtn = Control<UIButton>("no");
		dialog.title_ = Control<SpriteText>("title");
		dialog.msg_ = Control<SpriteText>("msg");
		List<string> pressed = new List<string>();
		dialog.SetMsg("Gift", "Accept the gift?", 7);
		dialog.SetDelegate_yes(obj => pressed.Add("yes:" + ((UIButton)obj).name));
		dialog.SetDelegate_no(obj => pressed.Add("no"));

		dialog.yesBtn.Click();

		Assert.Equal("Accept the gift?", dialog.msg_.Text);
		Assert.Equal(7, dialog.Data);
		Assert.Equal(new[] { "yes:yes" }, pressed.ToArray());
	}
}
