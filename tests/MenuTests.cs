/*
 * Tests the main menu. Each test drives the menu through its button handlers and engine frames. It
 * then checks the money and stats saved in PlayerPrefs, the text and visibility of named scene
 * objects, and the GBNHZshow and LANRIDORFlurry counters. The menu opens on fresh saved data
 * before each test, so every test starts with default stats and ownership.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Nothing is set before the first checks, so keys such as MaxSpeedCar2 and BoughtCar0 must
	/// already be written when the menu opens. Car 0 and map 0 start owned, and map 1 does not. The
	/// money set here shows only after the 0.6 s run, and car 0 starts at speed 40 and health 100.
	/// </summary>
	[Fact]
	public void OpeningTheMenuSeedsTheSaveAndShowsMoneyAndStats()
	{
		Assert.Equal(60, PlayerPrefs.GetInt("MaxSpeedCar2"));
		Assert.Equal(65, PlayerPrefs.GetInt("DDamage4"));
		Assert.True(PlayerPrefs.HasKey("GraidCountPrestige2"));
		Assert.Equal(1, PlayerPrefs.GetInt("BoughtCar0"));
		Assert.Equal(1, PlayerPrefs.GetInt("BoughtMap0"));
		Assert.Equal(0, PlayerPrefs.GetInt("BoughtMap1"));
		PlayerPrefs.SetInt("money", 1234);
		Engine.Run(0.6f);
		Assert.Equal("1234", Text("Text_money"));
		Assert.Equal("40", Text("_speed"));
		Assert.Equal("100", Text("_hp"));
	}

	[Fact]
	public void UpgradeTakesThePriceAndRaisesTheStat()
	{
		// Raising speed from 40 to 45 costs 400, leaving 1000 − 400 = 600. Car 0's grade counter
		// goes from 0 to 1. The first purchase also adds one to GBNHZshow.shown.
		PlayerPrefs.SetInt("money", 1000);
		Menu.SpeedUpGrade();
		Assert.Equal(600, Money);
		Assert.Equal(45, PlayerPrefs.GetInt("MaxSpeedCar0"));
		Assert.Equal(1, PlayerPrefs.GetInt("GraidCountSpeed0"));
		Assert.Equal("45", Text("_speed"));
		Assert.Equal(1, GBNHZshow.shown);
	}

	[Fact]
	public void UpgradePriceFollowsTheStatAndStopsAtFive()
	{
		// With only 100 money the first step still goes through and raises the stat to 3, so that
		// step costs at most 100.
		PlayerPrefs.SetInt("money", 100);
		Menu.AccelerationUpGrade();
		Assert.Equal(3, PlayerPrefs.GetInt("AccelerationCar0"));
		PlayerPrefs.SetInt("money", 100000);
		for (int i = 0; i < 6; i++) Menu.AccelerationUpGrade();
		// 300 + 400 + 500 + 600 + 700: each step is priced on the raised stat; the sixth does nothing.
		Assert.Equal(100000 - 2500, Money);
		Assert.Equal(8, PlayerPrefs.GetInt("AccelerationCar0"));
		Assert.Equal("8(max)", Text("_acceleration"));
		// With acceleration at its cap, btn_UpGrade4 is hidden while btn_UpGrade1 stays.
		Menu.ShowPowerleveling();
		Assert.False(Shown("btn_UpGrade4"));
		Assert.True(Shown("btn_UpGrade1"));
		// Ads on the 1st and 4th purchase.
		Assert.Equal(2, GBNHZshow.shown);
	}

	[Fact]
	public void ShowroomShowsTurningCarsAndThePriceOfOnesNotOwned()
	{
		// Each change below is checked after Engine.Frame. Between two 1 s runs the spawned car's
		// forward vector changes.
		Menu.SpawnCar();
		Engine.Run(1);
		Transform car = GameObject.Find("Car0(Clone)").transform;
		Vector3 facing = car.forward;
		Engine.Run(1);
		Assert.NotEqual(facing.x, car.forward.x);
		// Car 1 is not owned, so its price of 3000 shows and the grade panel hides. Back on the
		// owned car 0, the lock panel stays hidden.
		Menu.Next();
		Engine.Frame();
		Assert.False(Shown("Car0(Clone)"));
		Assert.True(Shown("Car1(Clone)"));
		Assert.Equal("3000", Text("CarCost"));
		Assert.False(Shown("GradePanel"));
		Menu.Prev();
		Engine.Frame();
		Assert.True(Shown("Car0(Clone)"));
		Assert.True(Shown("GradePanel"));
		Assert.False(Shown("LockPanel"));
		// Destroying removes both the car clone and any Cylinder clone. Going back to the main
		// menu below also removes a spawned car.
		Menu.DestroyCar();
		Engine.Frame();
		Assert.False(Shown("Car0(Clone)") || Shown("Cylinder(Clone)"));
		Menu.SpawnCar();
		Menu.ToMainMenu();
		Engine.Frame();
		Assert.False(Shown("Car0(Clone)"));
	}

	[Fact]
	public void BuyingACarOwnsItAndMakesItCurrent()
	{
		PlayerPrefs.SetInt("money", 5000);
		Menu.SpawnCar();
		Menu.Next();
		// 5000 − 3000 = 2000, so the price is the CarCost shown for car 1, and the bought car
		// becomes currCar.
		Menu.BuyACar();
		Assert.Equal(2000, Money);
		Assert.Equal(1, PlayerPrefs.GetInt("BoughtCar1"));
		Assert.Equal(1, PlayerPrefs.GetInt("currCar"));
		Assert.True(Shown("GradePanel"));
		Assert.False(Shown("LockPanel"));
	}

	[Fact]
	public void WeaponShopShowsEachWeapon()
	{
		Menu.SpawnWeapon();
		// The shop opens on Weapon1(Clone). One step forward shows Weapon2 with its damage, attack
		// speed, durability, price and an owned count of 0.
		Menu.NextWeapon();
		Engine.Frame();
		Assert.False(Shown("Weapon1(Clone)"));
		Assert.True(Shown("Weapon2(Clone)"));
		Assert.Equal("35", Text("_ddamage"));
		Assert.Equal("1", Text("_attackspeed"));
		Assert.Equal("30", Text("_durability"));
		Assert.Equal("300", Text("_weaponcost"));
		Assert.Equal("0", Text("_numweapon"));
		Menu.PrevWeapon();
		Engine.Frame();
		Assert.True(Shown("Weapon1(Clone)"));
		Menu.DestroyWeapon();
		Engine.Frame();
		Assert.False(Shown("Weapon1(Clone)"));
	}

	[Fact]
	public void BoughtWeaponsStack()
	{
		// Each buy costs 200. Two buys leave 100, and the third is refused since 100 is less than
		// 200. The count goes to weaponnum0, the first shop weapon.
		PlayerPrefs.SetInt("money", 500);
		Menu.BuyWeapon();
		Menu.BuyWeapon();
		Menu.BuyWeapon();
		Assert.Equal(100, Money);
		Assert.Equal(2, PlayerPrefs.GetInt("weaponnum0"));
		Assert.Equal("2", Text("_numweapon"));
	}

	[Fact]
	public void MapsPageBuyAndOnlyOwnedOnesStart()
	{
		// MapSwitcher(1) steps forward and MapSwitcher(0) steps back. PrevArrow shows once off
		// Map0, and Map3 is the last map, where NextArrow hides.
		Menu.MapSwitcher(1);
		Assert.True(Shown("Map1") && Shown("PrevArrow"));
		Assert.False(Shown("Map0"));
		Menu.MapSwitcher(1);
		Menu.MapSwitcher(1);
		Menu.MapSwitcher(1);
		Assert.True(Shown("Map3"));
		Assert.False(Shown("NextArrow"));
		Menu.MapSwitcher(0);
		Assert.True(Shown("Map2") && Shown("NextArrow"));
		// Map 2 is not owned, so choosing it keeps the menu scene after a frame and leaves Panel
		// hidden.
		Menu.SetMap(2);
		Engine.Frame();
		Assert.NotNull(Menu);
		Assert.False(Shown("Panel"));
		PlayerPrefs.SetInt("money", 25000);
		// Buying map 2 costs 20000 (25000 − 20000 = 5000) and hides its BuyMap2 button.
		Menu.BuyAMap(2);
		Assert.Equal(5000, Money);
		Assert.Equal(1, PlayerPrefs.GetInt("BoughtMap2"));
		Assert.False(Shown("BuyMap2"));
	}

	[Fact]
	public void StartingARaceStoresTheModeAndLoadsTheRace()
	{
		// Regime 2 and mode 1 are saved together with currmap 0 once the owned map 0 is chosen.
		// Panel shows and one "Tap Play Game" event is recorded at once, but the race scene exists
		// only after the next frame.
		Menu.GameRegime(2);
		Menu.GameMode(1);
		Menu.SetMap(0);
		Assert.True(Shown("Panel"));
		Assert.Equal(new[] { "Tap Play Game" }, LANRIDORFlurry.events);
		Engine.Frame();
		Assert.NotNull(Game);
		Assert.Equal(2, PlayerPrefs.GetInt("GameRegime"));
		Assert.Equal(1, PlayerPrefs.GetInt("GameMode"));
		Assert.Equal(0, PlayerPrefs.GetInt("currmap"));
	}

	[Fact]
	public void YoutubeOpensTheChannelAndCloseQuits()
	{
		// Both checks go through the stub Application: the console line written by OpenURL and the
		// quit flag set by Quit.
		Menu.Click_YoutubeButton();
		Assert.Contains("Opened https://www.youtube.com/channel/", output.ToString());
		Menu.Close();
		Assert.True(Engine.quit);
	}
}
