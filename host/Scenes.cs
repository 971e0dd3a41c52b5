// The two levels as an editor scene would hold them, built on the engine stand-in; art is blank placeholders.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public static void Register()
	{
		Engine.Levels[0] = Menu;
		Engine.Levels[1] = Race;
	}

	// Menu (level 0): the garage, the shops and the maps.
	static void Menu()
	{
		// Engine.Load calls Start on these scripts as soon as the builder returns, so every field
		// they read must be set before then.
		MenuManager mm = new GameObject("MenuManager").AddComponent<MenuManager>();
		mm.car = Cars();
		mm.weapons = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			// Integer division gives weapon i damage 25+10i, attack speed 1 for i 0-2 and 2 for i
			// 3-4, and durability 20+10i, so Weapon1 is 25/1/20 and Weapon5 is 65/2/60.
			mm.weapons[i] = Engine.Prefab(WeaponSlot("Weapon" + (i + 1), null, 25 + 10 * i, 1 + i / 3, 20 + 10 * i).gameObject);
		}
		mm.Cylinder = Engine.Prefab(new GameObject("Cylinder"));
		Transform canvas = Obj("Canvas", null).transform;
		Obj("Panel", canvas).SetActive(false);
		mm.LockPanel = Obj("LockPanel", canvas);
		mm.LockPanel.SetActive(false);
		// Named Fill calls put those fields under their own panel, so hiding the panel hides them;
		// the unnamed Fill at the end takes only the fields still null.
		Fill(mm, mm.LockPanel.transform, "CarCost");
		mm.GradePanel = Obj("GradePanel", canvas);
		Fill(mm, mm.GradePanel.transform, "btn_UpGrade", "btn_UpGrade1", "btn_UpGrade2", "btn_UpGrade3", "btn_UpGrade4", "btn_UpGrade5", "btn_UpGrade6");
		mm.map = new GameObject[4];
		mm.buyBtn = new GameObject[3];
		mm.lockers = new GameObject[3];
		for (int i = 0; i < 4; i++)
		{
			mm.map[i] = Obj("Map" + i, canvas);
			mm.map[i].SetActive(i == 0);
			// Map 0 is shown and has no buy button or locker, so map i's are stored at i - 1: Map2
			// gets buyBtn[1] and lockers[1].
			if (i == 0) continue;
			mm.buyBtn[i - 1] = Obj("BuyMap" + i, mm.map[i].transform);
			mm.lockers[i - 1] = Obj("Locker" + i, mm.map[i].transform);
		}
		Fill(mm, canvas);
		new GameObject("Ads").AddComponent<GBNHZshow>();
		new GameObject("Analytics").AddComponent<LANRIDORFlurry>();
	}

	// Race (level 1): the player's car comes from GameManager, the rival from MapGenerator.
	static void Race()
	{
		GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
		// Load clears every object, prefabs included, so each level builds its own car prefabs.
		gm.PlayerCars = Cars();
		gm.spr = new Sprite[6];
		for (int i = 0; i < 6; i++)
		{
			gm.spr[i] = new Sprite { name = "Weapon" + i };
		}
		gm.smokeobj = Engine.Prefab(new GameObject("Smoke"));
		Transform canvas = Obj("Canvas", null).transform;
		gm.panel_Game = Obj("panel_Game", canvas);
		gm.healthbar = Obj("healthbar", gm.panel_Game.transform);
		gm.healthbar.AddComponent<Image>();
		GameObject enemyPanel = Obj("EnemyHealth", gm.panel_Game.transform);
		enemyPanel.SetActive(false);
		Fill(gm, enemyPanel.transform, "healthbarenemy");
		gm.healthbarenemybar = Obj("healthbarenemybar", enemyPanel.transform);
		gm.healthbarenemybar.AddComponent<Image>();
		gm.shootbutton = Obj("shootbutton", gm.panel_Game.transform);
		gm.shootbutton.AddComponent<Button>();
		Fill(gm, gm.shootbutton.transform, "attacktimersprite");
		gm.changebutton = Obj("changebutton", gm.panel_Game.transform);
		Fill(gm, gm.changebutton.transform, "changebuttontextname", "changebuttontextnum", "changebuttontextpersent", "durabilitypersent", "durabilitsprite", "currentsprite");
		gm.Panel_Timer = Obj("Panel_Timer", gm.panel_Game.transform);
		Fill(gm, gm.Panel_Timer.transform, "Text_Timer", "Text_maxDistance");
		gm.panel_Win = Obj("panel_Win", canvas);
		Fill(gm, gm.panel_Win.transform, "panel_Win_Crash", "panel_Win_Time", "totalScore", "totaltDist", "TextOverTakes", "earnMoney", "YourScore", "doubleMoney", "doublemoneytext", "btn_menu", "btn_replay",
			"winlostDist", "Time_totaldistance", "Time_hightDist", "Time_newCallenge", "Time_money");
		Fill(gm, canvas, "blood");
		gm.broketext = Obj("broketext", canvas);
		Obj("Message", gm.broketext.transform).AddComponent<Text>();
		Fill(gm, gm.panel_Game.transform);
		// Obj makes every object active, so these are hidden only after the Fill calls have
		// created them.
		foreach (GameObject hidden in new[] { gm.panel_Win, gm.panel_Win_Crash, gm.panel_Win_Time, gm.doublemoneytext, gm.btn_menu, gm.btn_replay, gm.broketext, gm.blood })
		{
			hidden.SetActive(false);
		}

		SoundManager sm = new GameObject("SoundManager").AddComponent<SoundManager>();
		sm.sounds = new AudioSource[5];
		for (int i = 0; i < 5; i++)
		{
			sm.sounds[i] = sm.gameObject.AddComponent<AudioSource>();
		}
		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<CameraController>();
		new GameObject("MapGenerator").AddComponent<MapGenerator>().rival = Rival();
		new GameObject("Ads").AddComponent<GBNHZshow>();

		// Traffic: bot cars and obstacles in the five lanes, 40 apart, for a few minutes of driving.
		for (int i = 0; i < 400; i++)
		{
			// i*3 % 5 steps through 0, 3, 1, 4, 2, so the lanes x = -6, 3, -3, 6, 0 repeat every
			// five; rows are 40 apart from z 60 to z 16020, with bots on even i and obstacles on
			// odd i.
			GameObject t = Obj((i % 2 == 0 ? "Bot" : "Obst") + i, null, -6 + 3 * (i * 3 % 5), 60 + 40 * i);
			t.tag = "botcar";
			t.AddComponent<Collider>().size = new Vector3(2, 2, i % 2 == 0 ? 4 : 2);
		}
	}

	static GameObject[] Cars()
	{
		GameObject[] cars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject car = Vehicle("Car" + i, "Player", "Bullet");
			PlayerCarController pc = car.AddComponent<PlayerCarController>();
			// Car i has speed 40+10i, Hp 100+50i, damage 30+5i, acceleration 3+i, handling 6+i and
			// prestige 1+i, so Car2 is 60, 200, 40, 5, 8 and 3.
			pc.maxSpeed = 40 + 10 * i;
			pc.Hp = 100 + 50 * i;
			pc.Damage = 30 + 5 * i;
			pc.acceleration = 3 + i;
			pc.handling = 6 + i;
			pc.prestige = 1 + i;
			Wire(pc, car);
			// Slot 0 is the default weapon; slots 1-5 are the menu's five weapons.
			pc.weapons = new Weapon[6];
			pc.weapons[0] = WeaponSlot("Slot0", car.transform, 30, 2, 100);
			for (int k = 1; k < 6; k++)
			{
				// Slot k uses menu weapon k-1's formula, so Slot k has the same stats as Weapon k.
				pc.weapons[k] = WeaponSlot("Slot" + k, car.transform, 25 + 10 * (k - 1), 1 + (k - 1) / 3, 20 + 10 * (k - 1));
			}
			pc.weaponsnum = new int[6];
			// Prefab marks only the objects in the tree at this moment, so it comes after every
			// child and weapon is attached.
			cars[i] = Engine.Prefab(car);
		}
		return cars;
	}

	static GameObject Rival()
	{
		// Untagged, so the camera's search for the Player tag never finds the rival; its side
		// boxes take BulletEnemy where the player's take Bullet.
		GameObject car = Vehicle("Rival", "Untagged", "BulletEnemy");
		AIcar ai = car.AddComponent<AIcar>();
		ai.handling = 6;
		Wire(ai, car);
		ai.fire = Obj("fire", car.transform);
		ai.fire.SetActive(false);
		ai.original = Obj("original", car.transform, 0, 3);
		ai.original_left = Obj("original_left", car.transform, -3, 3);
		ai.original_right = Obj("original_right", car.transform, 3, 3);
		ai.back = Obj("back", car.transform, 0, -3);
		ai.weapons = new[] { WeaponSlot("Slot0", car.transform, 20, 1, 100), WeaponSlot("Slot1", car.transform, 24, 2, 100) };
		return Engine.Prefab(car);
	}

	// A car body with its collider, attack animation, wheels and the trigger boxes reaching into the next lanes.
	static GameObject Vehicle(string name, string tag, string bulletTag)
	{
		GameObject car = new GameObject(name) { tag = tag };
		car.AddComponent<Rigidbody>();
		car.AddComponent<Collider>().size = new Vector3(2, 2, 4);
		Animator anim = car.AddComponent<Animator>();
		foreach (string side in new[] { "SwitchMeleeLeftTrigger", "SwitchMeleeRightTrigger" })
		{
			// Adds events to AttackTrigger for each of the two side switches, with true at 0.1 and
			// false at 0.4.
			anim.AddEvent("AttackTrigger", 0.1f, side, true);
			anim.AddEvent("AttackTrigger", 0.4f, side, false);
		}
		GameObject body = Obj("body", car.transform);
		Obj("boom", car.transform).SetActive(false);
		for (int i = 0; i < 4; i++)
		{
			// Wheels sit at x ±1 and z ±1.5 under body: wheel0 at (-1, 1.5) and wheel3 at (1,
			// -1.5).
			Obj("wheel" + i, body.transform, i % 2 == 0 ? -1 : 1, i < 2 ? 1.5f : -1.5f);
		}
		for (int x = -3; x <= 3; x += 6)
		{
			// x is -3 and then 3; the 4x2x8 trigger centred 3 to the side spans 1 to 5 from the
			// car's centre, past its 2-wide body into the lane 3 over.
			GameObject box = Obj(x < 0 ? "boxleft" : "boxright", car.transform, x);
			box.tag = bulletTag;
			Collider c = box.AddComponent<Collider>();
			c.size = new Vector3(4, 2, 8);
			c.isTrigger = true;
			box.SetActive(false);
			Obj(x < 0 ? "boxleftray" : "boxrightray", car.transform).transform.forward = new Vector3(x, 0, 0);
		}
		return car;
	}

	// Points the script's fields at the car's children of the same name.
	static void Wire(MonoBehaviour script, GameObject car)
	{
		Transform t = car.transform;
		Transform body = t.Find("body");
		// GetField gives null for a name the script lacks, and SetValue then throws, so each
		// script wired here needs public fields anim, body, wheel, boom and the four box fields.
		Set(script, "anim", car.GetComponent<Animator>());
		Set(script, "body", body);
		Set(script, "wheel", new[] { body.Find("wheel0"), body.Find("wheel1"), body.Find("wheel2"), body.Find("wheel3") });
		foreach (string child in new[] { "boom", "boxleft", "boxright", "boxleftray", "boxrightray" })
		{
			Set(script, child, t.Find(child).gameObject);
		}
	}

	static void Set(object target, string field, object value) => target.GetType().GetField(field).SetValue(target, value);

	static Weapon WeaponSlot(string name, Transform parent, int damage, int attackspeed, int durability)
	{
		Weapon w = Obj(name, parent).AddComponent<Weapon>();
		w.damage = damage;
		w.attackspeed = attackspeed;
		w.durability = durability;
		w.currentdur = durability;
		w.mesh = new[] { Obj("mesh0", w.transform), Obj("mesh1", w.transform) };
		return w;
	}

	static GameObject Obj(string name, Transform parent, float x = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		// The parent is set before localPosition, so x and z are relative to the parent; the world
		// position the setter keeps is then overwritten.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, 0, z);
		return go;
	}

	// Fills the script's empty UI fields (all, or those named) with a placeholder object of that name under the parent.
	static void Fill(MonoBehaviour script, Transform parent, params string[] names)
	{
		foreach (FieldInfo f in script.GetType().GetFields())
		{
			// && binds tighter than ||, so the underscore rule skips only GameObject fields; a
			// field already set, or one not among the names when names are given, is also left
			// alone.
			if (f.GetValue(script) != null || (names.Length > 0 && System.Array.IndexOf(names, f.Name) < 0) || f.Name.StartsWith("_") && f.FieldType == typeof(GameObject))
			{
				continue;
			}
			if (f.FieldType == typeof(GameObject))
			{
				f.SetValue(script, Obj(f.Name, parent));
			}
			else if (f.FieldType == typeof(Text) || f.FieldType == typeof(Image) || f.FieldType == typeof(Button))
			{
				f.SetValue(script, Obj(f.Name, parent).AddComponent(f.FieldType));
			}
		}
	}
}
