/*
 * Tests the race scene. Each test sets saved values, starts a race through the GameTest helpers,
 * then drives it with key presses, button handlers and timed engine runs. It checks the player
 * car, the AIcar rival, the GameManager's money, health and weapon slots, the UI texts, and what
 * the race writes back to PlayerPrefs. Menu weapons sit one slot higher in the race, and slot 0 is
 * always stocked.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : GameTest
{
	[Fact]
	public void RaceStartsWithTheCurrentCarsSavedStatsAndWeapons()
	{
		// Buying car 1 takes the whole 3000. Weaponnum0 (2) fills race slot 1 and weaponnum2 (1)
		// fills slot 3, while slot 0 holds one. Car 1 brings speed 50 and health 150, and the race
		// starts on the highest stocked slot, 3.
		PlayerPrefs.SetInt("money", 3000);
		Menu.SpawnCar();
		Menu.Next();
		Menu.BuyACar();
		PlayerPrefs.SetInt("weaponnum0", 2);
		PlayerPrefs.SetInt("weaponnum2", 1);
		Race();
		Assert.Equal(50, Player.maxSpeed);
		Assert.Equal("150", Text("healthtext"));
		Assert.Equal(new[] { 1, 2, 0, 1, 0, 0 }, Player.weaponsnum);
		Assert.Equal(3, Player.currentweapon);
		Engine.Run(0.2f);
		Assert.Equal("25 Km/h", Text("Speed_icone"));
		Assert.Equal("0 Km", Text("Distance_icone"));
	}

	[Fact]
	public void DrivingAcceleratesBrakesAndSteersWithinTheRoad()
	{
		Race();
		// Holding W tilts the body by about −2 degrees on x, read back as 358 because eulerAngles
		// wraps to 0–360. After 2 s in all the car reaches top speed, and 0.5 s of S brakes it
		// under 30.
		Input.Press(KeyCode.W);
		Engine.Run(0.2f);
		Assert.InRange(Player.body.eulerAngles.x, 357.9f, 358.1f);
		Engine.Run(1.8f);
		Assert.True(Player.speed >= Player.maxSpeed);
		Input.Release(KeyCode.W);
		Input.Press(KeyCode.S);
		Engine.Run(0.5f);
		Assert.True(Player.speed < 30);
		Input.Release(KeyCode.S);
		// Steering right through R(true) brings angle to −9 or below in 0.5 s. Three more seconds
		// leave x between 7.5 and 7.7, so the car stops at that edge instead of going on.
		Game.R(true);
		Engine.Run(0.5f);
		Assert.True(Player.angle <= -9);
		Engine.Run(3);
		float x = Player.transform.position.x;
		Assert.InRange(x, 7.5f, 7.7f);
		// After R(false), key A moves the car more than 2 units left in 0.5 s. The camera trails 8
		// units behind on z, to 2 decimals.
		Game.R(false);
		Input.Press(KeyCode.A);
		Engine.Run(0.5f);
		Assert.True(Player.transform.position.x < x - 2);
		Assert.Equal(Player.transform.position.z - 8, CameraController.Instance.transform.position.z, 2);
	}

	[Fact]
	public void AttackHitsTheRivalAndShowsItsHealth()
	{
		Race();
		AIcar rival = Rival();
		// One swing takes 10 to 12 health. The enemy bar shows the rest as a floored whole
		// percent, and its fill uses the same ratio.
		Game.Shoot(true);
		Beside(0.3f);
		Game.Shoot(false);
		Assert.InRange(rival.hp, rival.hpmax - 12, rival.hpmax - 10);
		Assert.Equal(Mathf.FloorToInt(rival.hp / rival.hpmax * 100) + "%", Text("healthbarenemy"));
		Assert.Equal(rival.hp / rival.hpmax, GameObject.Find("healthbarenemybar").GetComponent<Image>().fillAmount);
	}

	[Fact]
	public void AttackCooldownLocksTheShootButton()
	{
		Race();
		AIcar rival = Rival();
		Game.Shoot(true);
		// After 0.6 s of a 1 s cooldown about 0.4 remains, which is what the sprite fill is
		// checked against. Another 0.5 s passes the full second, so the button comes back and the
		// fill returns to 0.
		Beside(0.6f);
		// Slot 0's attack speed 2 gives one swing a second, however long the button is held.
		Assert.Equal(1f, Player.attacktimermax);
		Assert.InRange(rival.hp, rival.hpmax - 12, rival.hpmax - 10);
		Assert.False(GameObject.Find("shootbutton").GetComponent<Button>().interactable);
		Assert.InRange(GameObject.Find("attacktimersprite").GetComponent<Image>().fillAmount, 0.3f, 0.5f);
		Game.Shoot(false);
		Beside(0.5f);
		Assert.True(GameObject.Find("shootbutton").GetComponent<Button>().interactable);
		Assert.Equal(0f, GameObject.Find("attacktimersprite").GetComponent<Image>().fillAmount);
	}

	[Fact]
	public void HitsWearTheWeaponAndABrokenOneUsesASpareThenSwitches()
	{
		PlayerPrefs.SetInt("weaponnum0", 2);
		Race();
		AIcar rival = Rival();
		Weapon weapon = Player.weapons[1];
		Assert.Equal(1, Player.currentweapon);
		// The rival cannot die here, and durability is set to 1 before each swing so every hit
		// breaks a weapon. The loop stops once slot 1 is left, or after 100 rounds. Both spares
		// go, then the car falls back to slot 0, slot 1's count is 0 and its durability is full
		// again.
		rival.hp = 100000;
		for (int i = 0; i < 100 && Player.currentweapon == 1; i++)
		{
			weapon.currentdur = 1;
			Game.Shoot(true);
			Beside(1.1f);
		}
		Assert.Equal(0, Player.currentweapon);
		Assert.Equal(0, Player.weaponsnum[1]);
		Assert.Equal(weapon.durability, weapon.currentdur);
		Assert.Equal("Weapon Broken", GameObject.Find("broketext").GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void ChangeWeaponCyclesOwnedWeaponsAndSkipsEmptyOnes()
	{
		// Slots 1 and 3 hold 1 and 3 weapons. ChangeWeapon goes 3, 0, 1, 3, skipping the empty
		// slots, and slot 0 shows no count. Three more changes go round once to slot 3, whose bar
		// reads 10 of its durability of 40.
		PlayerPrefs.SetInt("weaponnum0", 1);
		PlayerPrefs.SetInt("weaponnum2", 3);
		Race();
		Assert.Equal(3, Player.currentweapon);
		Game.ChangeWeapon();
		Assert.Equal(0, Player.currentweapon);
		Assert.Equal("Weapon0", Game.currentsprite.sprite.name);
		Assert.False(Shown("changebuttontextnum"));
		Game.ChangeWeapon();
		Assert.Equal(1, Player.currentweapon);
		Assert.Equal("1", Text("changebuttontextnum"));
		Game.ChangeWeapon();
		Assert.Equal(3, Player.currentweapon);
		Assert.Equal("3", Text("changebuttontextnum"));
		Player.weapons[3].currentdur = 10;
		Game.ChangeWeapon();
		Game.ChangeWeapon();
		Game.ChangeWeapon();
		Assert.Equal(10f / 40, Game.durabilitypersent.fillAmount);
	}

	[Fact]
	public void KilledRivalPaysAndCountsAKillThenAnotherComes()
	{
		Race();
		// Holding the button before the rival comes swings at nothing.
		Game.Shoot(true);
		Engine.Run(2);
		Game.Shoot(false);
		// No rival exists at first. Once one comes, it starts with x between −6 and 6.
		Assert.Null(AIcar.Instance);
		AIcar rival = Rival();
		Assert.InRange(rival.transform.position.x, -6, 6);
		// With 1 health a single hit kills the rival, and the money and message follow within the
		// short runs after.
		rival.hp = 1;
		Game.Shoot(true);
		Beside(0.3f);
		Game.Shoot(false);
		Beside(0.03f, 20);
		Beside(0.03f);
		// 100 + 5 × (car prestige 1 + saved prestige 1) + (map 0 + 1)
		Assert.Equal(111, Game.money);
		Assert.Equal(1, Game.enemykilled);
		Assert.Equal("Money: +111\n the enemy killed", GameObject.Find("broketext").GetComponentInChildren<Text>().text);
		// The killed rival is gone a second later, and a new one comes within 6.5 s more.
		Engine.Run(1);
		Assert.Null(AIcar.Instance);
		Engine.Run(6.5f);
		Assert.NotNull(AIcar.Instance);
	}

	[Fact]
	public void RivalDodgesAndLosesHealthToTrafficAndPaysWhenItCrashes()
	{
		Race();
		AIcar rival = Rival();
		GameObject bot = GameObject.Find("Bot4");
		// Placed 20 units behind Bot4, the rival moves sideways within 0.2 s.
		rival.transform.position = bot.transform.position - new Vector3(0, 0, 20);
		Engine.Run(0.2f);
		Assert.NotEqual(bot.transform.position.x, rival.transform.position.x);
		// Touching Bot4 costs the rival 1 to 3 health, removes Bot4 and shows the enemy health
		// panel. At 1 health, a crash into Bot14 pays the same 111 as a kill but counts no kill.
		rival.hp = 20;
		rival.transform.position = bot.transform.position;
		Engine.Frame(0.02f);
		Assert.InRange(rival.hp, 17, 19);
		Assert.Null(GameObject.Find("Bot4"));
		Assert.True(Shown("EnemyHealth"));
		rival.hp = 1;
		rival.transform.position = GameObject.Find("Bot14").transform.position;
		Engine.Frame(0.02f);
		Assert.Equal(111, Game.money);
		Assert.Equal(0, Game.enemykilled);
	}

	[Fact]
	public void RivalDespawnsFarBehindOrFarAhead()
	{
		Race();
		Rival();
		// 30 units behind the player the rival is removed and MapGenerator flags a new spawn,
		// which comes within 7 s. Being 300 units ahead removes it as well.
		Beside(1.1f, 0, -30);
		Assert.Null(AIcar.Instance);
		Assert.True(Object.FindObjectOfType<MapGenerator>().needtospawn);
		Engine.Run(7);
		Assert.NotNull(AIcar.Instance);
		Beside(1.1f, 0, 300);
		Assert.Null(AIcar.Instance);
	}

	[Fact]
	public void RivalHitsAndObstaclesCostHealthUntilTheRaceEnds()
	{
		Race();
		// Rival(true) lets the rival attack, and 2.5 s beside it costs 5 to 30 health, shown
		// exactly in the text.
		Rival(true);
		Beside(2.5f);
		int health = Game.health;
		Assert.InRange(health, 70, 95);
		Assert.Equal(health.ToString(), Text("healthtext"));
		GameObject obstacle = GameObject.Find("Obst9");
		// Placed 2 units short of Obst9, the car reaches it in one 0.02 s frame. It loses 5 to 14
		// health, shown as "- n health", the bar fills to health/100 and the obstacle goes.
		Player.transform.position = obstacle.transform.position - new Vector3(0, 0, 2);
		Engine.Frame(0.02f);
		Assert.InRange(Game.health, health - 14, health - 5);
		Assert.Equal("- " + (health - Game.health) + " health", GameObject.Find("broketext").GetComponentInChildren<Text>().text);
		Assert.Equal(Game.health / 100f, GameObject.Find("healthbar").GetComponent<Image>().fillAmount);
		Assert.Null(GameObject.Find("Obst9"));
		// At 5 health the next obstacle ends the race, and steering with A no longer changes
		// angle.
		Game.health = 5;
		Player.transform.position = GameObject.Find("Obst11").transform.position - new Vector3(0, 0, 2);
		Engine.Frame(0.02f);
		Assert.True(Shown("panel_Win"));
		Input.Press(KeyCode.A);
		Engine.Run(0.5f);
		Assert.Equal(0f, Player.angle);
	}

	[Fact]
	public void RaceEndSavesEarningsAndWeaponsAndDoubleMoneyAddsThemAgain()
	{
		PlayerPrefs.SetInt("money", 1000);
		Race();
		// The race ends with 500 earned. The panels swap, time stops, and 1000 + 500 = 1500 is
		// saved. Race slot 2 goes back to weaponnum1, and no ad shows. DoubleMoney adds the 500
		// again (2000) and shows one ad, and going to the menu afterwards adds nothing more.
		Game.money = 500;
		Player.weaponsnum[2] = 4;
		Game.health = 0;
		Engine.Frame();
		Assert.True(Shown("panel_Win") && Shown("btn_menu") && Shown("btn_replay"));
		Assert.False(Shown("panel_Game"));
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("500", Text("earnMoney"));
		Assert.Equal(1500, Money);
		Assert.Equal(4, PlayerPrefs.GetInt("weaponnum1"));
		Assert.Equal(0, GBNHZshow.shown);
		Game.DoubleMoney();
		Assert.Equal(2000, Money);
		Assert.Equal("+500\nTotal: 1000", Text("doubleMoney"));
		Assert.Equal(1, GBNHZshow.shown);
		Game.Menu();
		Engine.Frame();
		Assert.Equal(2000, Money);
	}

	[Fact]
	public void AnAdEndsARaceOnlyAfterNinetySecondsOfPlay()
	{
		Race();
		// Adscheck counts down from 90, so 30 s of play leaves 60 (59 with frame steps) and no ad.
		// Set to 10, 11 s of play passes it, so the next loss shows an ad and resets it to 90.
		Engine.Run(30);
		Game.Loose();
		Assert.Equal(0, GBNHZshow.shown);
		Assert.InRange(PlayerPrefs.GetInt("adscheck"), 59, 60);
		PlayerPrefs.SetInt("adscheck", 10);
		Game.Replay();
		Engine.Frame();
		Engine.Run(11);
		Game.Loose();
		Assert.Equal(1, GBNHZshow.shown);
		Assert.Equal(90, PlayerPrefs.GetInt("adscheck"));
	}

	[Fact]
	public void TimerRegimeCountsDownToADistanceTargetAndEndsTheRace()
	{
		// Regime 2 starts a 20 s timer and ends the race between 19.5 and 20.5 s. With no saved
		// record the distance target is 1000, and a record of 2500 for map 0 makes it 2600.
		Race(2);
		Assert.Equal("20", Text("Text_Timer"));
		Engine.Run(1);
		Assert.EndsWith(" / 1000", Text("Text_maxDistance"));
		Engine.Run(18.5f);
		Assert.False(Shown("panel_Win"));
		Engine.Run(1);
		Assert.True(Shown("panel_Win"));
		PlayerPrefs.SetInt("maxdistance0", 2500);
		Game.Replay();
		Engine.Frame();
		Engine.Run(0.2f);
		Assert.EndsWith(" / 2600", Text("Text_maxDistance"));
	}

	[Fact]
	public void PauseReplayAndMenu()
	{
		Race();
		// The first Pause shows no ad and the second shows one. TimeSetter(0) stops the car, and
		// Replay builds a new GameManager. Menu then saves money 300 and race slot 1 as
		// weaponnum0.
		Game.Pause();
		Assert.Equal(0, GBNHZshow.shown);
		Game.Pause();
		Assert.Equal(1, GBNHZshow.shown);
		Game.TimeSetter(0);
		float z = Player.transform.position.z;
		Engine.Run(1);
		Assert.Equal(z, Player.transform.position.z);
		Game.TimeSetter(1);
		GameManager first = Game;
		Game.Replay();
		Engine.Frame();
		Assert.NotSame(first, Game);
		Engine.Frame();
		Game.money = 300;
		Player.weaponsnum[1] = 2;
		Game.Menu();
		Engine.Frame();
		Assert.NotNull(Menu);
		Assert.Equal(300, Money);
		Assert.Equal(2, PlayerPrefs.GetInt("weaponnum0"));
	}

	[Fact]
	public void WeaponBoughtInTheMenuIsRaceSlotOneAndIsSavedBack()
	{
		// The menu weapon bought for 200 is race slot 1. Emptied during the race, it is saved back
		// as 0, which the menu shows after Reload(0).
		PlayerPrefs.SetInt("money", 200);
		Menu.BuyWeapon();
		Race();
		Assert.Equal(1, Player.currentweapon);
		Player.weaponsnum[1] = 0;
		Game.health = 0;
		Engine.Frame();
		Reload(0);
		Engine.Run(0.6f);
		Assert.Equal("0", Text("_numweapon"));
	}

	[Fact]
	public void MotorbikeRidesSteersAndCrashesAtZeroHealth()
	{
		Race();
		// The bike is built by hand as a Player-tagged object with a Rigidbody, a collider and no
		// wheels. Holding W with D for 1 s gives a speed over 20, moves x from −3 to near 3 and
		// leans the body 3 degrees. Releasing D levels it within one frame.
		GameObject bike = new GameObject("Bike") { tag = "Player" };
		bike.transform.position = new Vector3(-3, 0, 0);
		Rigidbody rb = bike.AddComponent<Rigidbody>();
		bike.AddComponent<Collider>().size = new Vector3(1, 2, 2);
		PlayerMotoController moto = bike.AddComponent<PlayerMotoController>();
		moto.body = new GameObject("body").transform;
		moto.wheel = new Transform[0];
		moto.maxSpeed = 40;
		moto.acceleration = 3;
		moto.handling = 6;
		Input.Press(KeyCode.W);
		Input.Press(KeyCode.D);
		Engine.Run(1);
		Assert.True(moto.speed > 20);
		Assert.InRange(bike.transform.position.x, 2.5f, 3.1f);
		Assert.InRange(moto.body.eulerAngles.z, 2.9f, 3.1f);
		Input.Release(KeyCode.D);
		Engine.Frame();
		Assert.Equal(0f, moto.body.rotation.z);
		// Hitting Bot4 takes health from 100 to 80 and removes the bot. At 0 health, Bot14 stays
		// in place, the bike's z velocity is set to 5 and the race ends.
		GameObject bot = GameObject.Find("Bot4");
		bike.transform.position = bot.transform.position;
		Engine.Frame(0.02f);
		Assert.Equal(80, Game.health);
		Assert.Null(GameObject.Find("Bot4"));
		Game.health = 0;
		bike.transform.position = GameObject.Find("Bot14").transform.position;
		Engine.Frame(0.02f);
		Assert.Equal(5f, rb.velocity.z);
		Assert.True(Shown("Bot14"));
		Assert.True(Shown("panel_Win"));
	}
}
