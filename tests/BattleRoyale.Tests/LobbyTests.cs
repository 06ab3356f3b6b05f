using Battle_Royale;
using UnityEngine;
using Xunit;

namespace BattleRoyale.Tests
{
	public class LobbyTests : GameTest
	{
		[Fact]
		public void StartShowsMainMenuWithStartMoney()
		{
			Assert.True(Battle_Royale.Boot.UIRoot.GetMenuState == UIRoot.MenuState.Main, Log.ToString()); Assert.Equal(UIRoot.MenuState.Main, Battle_Royale.Boot.UIRoot.GetMenuState);
			Assert.True(Shown("UIMain/btnPlay"));
			Assert.Equal(Battle_Royale.Boot.Data.Game.startProfile.money, Battle_Royale.Boot.Data.Profile.money);
		}
	}
}
