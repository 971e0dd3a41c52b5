/*
 * Runs the menu scene: it keeps the player's money, car and weapon stats, upgrade counters and
 * unlocks in PlayerPrefs, and shows them on UI Text fields. Start fills in any missing keys, using
 * the car and weapon prefabs' component values as defaults. After that, every purchase and upgrade
 * method reads and writes the per-index keys picked by currCar or currWeapon. Next/Prev and their
 * weapon versions swap the spinning preview models, which Update turns on each frame, and then
 * call Display, which a self-restarting coroutine also calls every half second. Each successful
 * purchase or upgrade increments adscheck and on every third one, counting from the first, calls
 * GBNHZshow.Instance.ShowNow() before taking the money.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
	/// <summary>
	/// Cached instance for the static accessor. The first read searches the scene with
	/// FindObjectOfType and keeps the result. If the scene has no MenuManager, it stays null and
	/// the search repeats on each read.
	/// </summary>
	static MenuManager _instance;
	public static MenuManager Instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType<MenuManager>();
			}
			return _instance;
		}
	}

	[Header("Массив Машин Игрока")]
	public GameObject[] car;
	/// <summary>
	/// Weapon prefabs, indexed by currWeapon. Each one needs a Weapon component, whose damage,
	/// attackspeed and durability become the default "DDamage", "AttackSpeed" and "Durability"
	/// keys.
	/// </summary>
	public GameObject[] weapons; 

	[Header("Цилиндр")]
	public GameObject Cylinder;

	[Header("Текст стоимости улучшения скорости")]    
	public Text Text_speed;

	[Header("Текст стоимости улучшения хп")]    
	public Text Text_Health;

	[Header("Текст стоимости улучшения урона")]    
	public Text Text_Damage;

	[Header("Текст стоимости улучшения ускорения")]    
	public Text Text_acceleration; 

	[Header("Текст стоимости улучшения Маневренности")]    
	public Text Text_maneuver;

	[Header("Текст стоимости улучшения престижа")] 
	public Text Text_prestige; 

	[Header("Текст денег")]
	public Text Text_money;
  
  	[Header("Кнопка Прокачки")] 
	public Button btn_UpGrade;
	/// <summary>
	/// Numbers 1 to 6 match speed, health, damage, acceleration, handling and prestige.
	/// ShowPowerleveling hides each one once its upgrade counter reaches 5.
	/// </summary>
	public Button btn_UpGrade1;
	public Button btn_UpGrade2;
	public Button btn_UpGrade3;
	public Button btn_UpGrade4;
	public Button btn_UpGrade5;
	public Button btn_UpGrade6;

	[Header("Панель Прокачки")]
	public GameObject GradePanel;

	[Header("Панель Закрытой машины")]
	public GameObject LockPanel;

	[Header("Стоимость машины")]
	public Text CarCost;

	[Header("Характеристики машины")]
	public Text _speed; 
	public Text _hp;
	public Text _damage;
	public Text _acceleration;
	public Text _handleability;
	public Text _prestige;

	[Header("Характеристики оружия")]
	public Text _ddamage;
	public Text _attackspeed; 
	public Text _durability;
	public Text _numweapon;
	public Text _weaponcost;

	private float time;
	/// <summary>
	/// Index into car, carCost and BoughtCar, and the suffix on every per-car key. It starts at 0.
	/// </summary>
	private int currCar;
	private int currWeapon;
	/// <summary>
	/// These flags make Update rotate the previews and tell ToMainMenu which preview to remove.
	/// </summary>
	private bool isCarSpawned;
	private bool isWeaponSpawned;

	public GameObject[] buyBtn;
	public GameObject btn_next;
	public GameObject btn_IsWeapon;
	public GameObject btn_Isbike;
	public GameObject[] lockers;
	public GameObject[] map;
	/// <summary>
	/// A value of 1 means owned, and each entry is mirrored by the "BoughtCar" + index key. It has
	/// ten entries, the same as carCost, and Start loops over all of them whatever car.Length is.
	/// </summary>
	public int[] BoughtCar = new int[10];
	/// <summary>
	/// Price for each car index. Entry 0 is 0, and Start marks car 0 as owned anyway.
	/// </summary>
	private int[] carCost = new int[] {0,3000,6000,13500,31500,81000,100000,7000,8000,15000 } ;
	/// <summary>
	/// Unit price for each weapon index. BuyWeapon adds one to a count on each purchase, so a
	/// weapon can be bought again and again.
	/// </summary>
	private int[] WeaponCost = new int[] {200,300,400,500,600 } ;
	/// <summary>
	/// Parallel to mapCost. Map 0 costs 0 and Start marks it as owned.
	/// </summary>
	private int[] BoughtMap = new int[4];
	private int[] mapCost = new int[] {0, 10000, 20000,30000 } ;
	public GameObject arrowRight;
	public GameObject arrowLeft;
	public GameObject arrowRightWeapon;
	public GameObject arrowLeftWeapon;
	public GameObject NextArrow;
	public GameObject PrevArrow;
	/// <summary>
	/// One-based index from 1 to 4. map[currMap - 1] is the panel currently shown.
	/// </summary>
	private int currMap = 1;
	/// <summary>
	/// Counts successful purchases and upgrades since Start. ShowNow fires when the count mod 3
	/// equals 1, so on the 1st, 4th, 7th and later ones.
	/// </summary>
	public int adscheck;
	/// <summary>
	/// Live preview instances. Update rotates them, and the Destroy methods and Next/Prev remove
	/// them.
	/// </summary>
	public GameObject _car;
	public GameObject _cylinder;
	public GameObject _weapon;
	public GameObject _cylinderweapon;
	private float timer;

	// Use this for initialization
	void Start ()
	{
		// WaitForSeconds in display uses scaled time, so a time scale of 0 left from another scene
		// would stop the half-second refresh loop.
		Time.timeScale = 1;
		timer = 0;
		adscheck = 0;

		// When the "amazon" key is 1, money is overwritten with 140000 on every Start. Setting the
		// key to 1 again changes nothing.
		if(PlayerPrefs.GetInt("amazon", 0) == 1)
		{
			PlayerPrefs.SetInt("money", 140000);
			PlayerPrefs.SetInt("amazon", 1);
		}


			// Writes a weapon stat only when its key is missing. Prefab values therefore apply
			// once, and later saved values survive restarts.
			for (int j = 0; j < weapons.Length; j++)
			{
				if (!PlayerPrefs.HasKey("DDamage" + j))
				{
					PlayerPrefs.SetInt("DDamage" + j, weapons[j].GetComponent<Weapon>().damage);
				}
				if (!PlayerPrefs.HasKey("AttackSpeed" + j))
				{
					PlayerPrefs.SetInt("AttackSpeed" + j, weapons[j].GetComponent<Weapon>().attackspeed);
				}
				if (!PlayerPrefs.HasKey("Durability" + j))
				{
					PlayerPrefs.SetInt("Durability" + j, weapons[j].GetComponent<Weapon>().durability);
				}
			}

		// Base car stats come from the prefab the first time only. The upgrade methods then raise
		// these same keys in place.
		for (int j = 0; j < car.Length; j++)
			{
				if (!PlayerPrefs.HasKey("MaxSpeedCar" + j))
				{
					PlayerPrefs.SetInt("MaxSpeedCar" + j, car[j].GetComponent<PlayerCarController>().maxSpeed);
				}
				if (!PlayerPrefs.HasKey("Health" + j))
				{
					PlayerPrefs.SetInt("Health" + j, car[j].GetComponent<PlayerCarController>().Hp);
				}
				if (!PlayerPrefs.HasKey("Damage" + j))
				{
					PlayerPrefs.SetInt("Damage" + j, car[j].GetComponent<PlayerCarController>().Damage);
				}
			if (!PlayerPrefs.HasKey("AccelerationCar" + j))
				{
					PlayerPrefs.SetInt("AccelerationCar" + j, car[j].GetComponent<PlayerCarController>().acceleration);
				}
				if (!PlayerPrefs.HasKey("HandlingCar" + j))
				{
					PlayerPrefs.SetInt("HandlingCar" + j, car[j].GetComponent<PlayerCarController>().handling);
				}
				if (!PlayerPrefs.HasKey("PrestigeCar" + j))
				{
					PlayerPrefs.SetInt("PrestigeCar" + j, car[j].GetComponent<PlayerCarController>().prestige);
				}
			}

		// Upgrade counters start at 0. Every upgrade method refuses once a counter reaches 5.
		for (int j = 0; j < car.Length; j++)
			{
				if (!PlayerPrefs.HasKey("GraidCountSpeed" + j))
				{
					PlayerPrefs.SetInt("GraidCountSpeed" + j, 0);
				}
				if (!PlayerPrefs.HasKey("GraidCountAcceleration" + j))
				{
					PlayerPrefs.SetInt("GraidCountAcceleration" + j, 0);
				}
				if (!PlayerPrefs.HasKey("GraidCountHandling" + j))
				{
					PlayerPrefs.SetInt("GraidCountHandling" + j, 0);
				}
				if (!PlayerPrefs.HasKey("GraidCountPrestige" + j))
				{
					PlayerPrefs.SetInt("GraidCountPrestige" + j, 0);
				}
				if (!PlayerPrefs.HasKey("GraidCountDamage" + j))
				{
					PlayerPrefs.SetInt("GraidCountDamage" + j, 0);
				}
				if (!PlayerPrefs.HasKey("GraidCountHealth" + j))
				{
					PlayerPrefs.SetInt("GraidCountHealth" + j, 0);
				}
			}
		
		
	        // Loads each map's ownership flag into BoughtMap, writing 0 for maps seen for the
	        // first time, and seeds "maxdistance" to 0 for each map.
	        for (int j = 0; j < BoughtMap.Length; j++)
	        {
	            if (!PlayerPrefs.HasKey("maxdistance" + j))
	            {
	                PlayerPrefs.SetInt("maxdistance" + j, 0);
	            }

	            if (!PlayerPrefs.HasKey("BoughtMap" + j))
	            {
	                PlayerPrefs.SetInt("BoughtMap" + j, 0);
	                BoughtMap[j] = 0;
	            }
	            else
	            {
	                BoughtMap[j] = PlayerPrefs.GetInt("BoughtMap" + j);
	            }
	        }

	        // Loads car ownership from saved keys, writing 0 for cars that have no key yet.
	        for (int j = 0; j < BoughtCar.Length; j++)
	        {
	            if (!PlayerPrefs.HasKey("BoughtCar" + j))
	            {
	                PlayerPrefs.SetInt("BoughtCar" + j, 0);
	                BoughtCar[j] = 0;
	            }
	            else
	            {
	                BoughtCar[j] = PlayerPrefs.GetInt("BoughtCar" + j);
	            }
	        }
	        // Car 0 is always owned, whatever was saved.
	        BoughtCar[0] = 1;
	        PlayerPrefs.SetInt("BoughtCar" + 0, 1);
				
		
	        // Starts at 1 because map 0 is free and has no locker. lockers[j - 1] covers map j, so
	        // lockers needs at least three entries.
	        for (int j = 1; j < BoughtMap.Length; j++)
	        {
	            if (PlayerPrefs.GetInt("BoughtMap" + j) == 1)
	            {
	                lockers[j - 1].SetActive(false);
	            }
	        }
	        // currCar starts at 0 and currMap at 1, so both "previous" arrows start hidden.
	        arrowLeft.SetActive(false);
	        BoughtMap[0] = 1;
	        PlayerPrefs.SetInt("BoughtMap" + 0, 1);
	        PrevArrow.SetActive(false);
			// The saved selection is reset to car 0 on each Start so that it matches the preview
			// index.
			PlayerPrefs.SetInt("currCar", 0);
			ShowPowerleveling();
			// Starts the refresh loop by name. Each run waits, calls Display and then starts the
			// next run.
			StartCoroutine("display");
	}
	
	public void ShowPowerleveling()
	{   
	        // The upgrade panel appears only for an owned car. Each button is hidden when its
	        // counter equals exactly 5, the same limit the upgrade methods check.
	        if(BoughtCar[currCar] == 1)
			{
				GradePanel.SetActive(true);
			//Настройка кнопок улучшения

			//Скорость
			if (PlayerPrefs.GetInt("GraidCountSpeed" + currCar) == 5)
	        {
	            btn_UpGrade1.gameObject.SetActive(false);
	        }
	        else
	        {
	            btn_UpGrade1.gameObject.SetActive(true);
			}

			//Хп
			if (PlayerPrefs.GetInt("GraidCountHealth" + currCar) == 5)
	        {
	            btn_UpGrade2.gameObject.SetActive(false);
	        }
	        else
	        {
	            btn_UpGrade2.gameObject.SetActive(true);
	        }

	        //Урон
	        btn_UpGrade3.gameObject.SetActive(PlayerPrefs.GetInt("GraidCountDamage" + currCar) != 5);

	        //Ускорение
	        if (PlayerPrefs.GetInt("GraidCountAcceleration" + currCar) == 5)
	        {
	            btn_UpGrade4.gameObject.SetActive(false);
	        }
	        else
	        {
	            btn_UpGrade4.gameObject.SetActive(true);
			}

			//Маневренность
			if (PlayerPrefs.GetInt("GraidCountHandling" + currCar) == 5)
	        {
	            btn_UpGrade5.gameObject.SetActive(false);
	        }
	        else
	        {
	            btn_UpGrade5.gameObject.SetActive(true);
	        }

	        //Престиж
	        if (PlayerPrefs.GetInt("GraidCountPrestige" + currCar) == 5)
	        {
	            btn_UpGrade6.gameObject.SetActive(false);
	        }
	        else
	        {
	            btn_UpGrade6.gameObject.SetActive(true);
	        }
			}
			else
			{
				GradePanel.SetActive(false);
			}
	}

	private void Update()
	{
		// Counts down by frame time. Nothing in this class reads it.
		timer -= Time.deltaTime;


		
			if (isCarSpawned)
			{
				// The angle comes from absolute Time.time rather than a running sum, so the car
				// and its pedestal always share one angle, 30 degrees per second. For example, at
				// Time.time 3 both face 90 degrees.
				_car.transform.rotation = Quaternion.Euler(0, Time.time * 30, 0);
				_cylinder.transform.rotation = Quaternion.Euler(0, Time.time * 30, 0);
			}
			if (isWeaponSpawned)
			{
				_weapon.transform.rotation = Quaternion.Euler(0, Time.time * 30, 0);
				_cylinderweapon.transform.rotation = Quaternion.Euler(0, Time.time * 30, 0);
			}

	}
	public void Click_YoutubeButton() {
       
        // Hands a fixed address to Application.OpenURL, which passes it to the platform's handler.
        Application.OpenURL("https://www.youtube.com/channel/CHANNEL_ID_PLACEHOLDER?sub_confirmation=1");
    }



	
	public void SpeedUpGrade()
	{
       
        // The price is the current speed times 10, checked before the raise. For example, speed
        // 120 costs 1200, becomes 125, and the next level costs 1250. The purchase is refused when
        // money is short or the counter has reached 5.
        if (PlayerPrefs.GetInt("money") >= PlayerPrefs.GetInt("MaxSpeedCar" + currCar) * 10 && (PlayerPrefs.GetInt("GraidCountSpeed" + currCar) < 5))

        {
            // The counter and the possible ShowNow call come before the money is taken.
            adscheck++;
            if(adscheck % 3 == 1)
            {
                GBNHZshow.Instance.ShowNow();
            }
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - PlayerPrefs.GetInt("MaxSpeedCar" + currCar) * 10);
			PlayerPrefs.SetInt("MaxSpeedCar" + currCar, PlayerPrefs.GetInt("MaxSpeedCar" + currCar) + 5);
			PlayerPrefs.SetInt("GraidCountSpeed" + currCar, PlayerPrefs.GetInt("GraidCountSpeed" + currCar) + 1);
			// Shows the price of the next speed level.
			Text_speed.text = (PlayerPrefs.GetInt("MaxSpeedCar" + currCar) * 10).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
			// Display rewrites every label from PlayerPrefs, including the ones just set.
			Display();
		}
		
	}

	public void HealthUpGrade()
	{
		// Same pattern as speed: the price is health times 10 and each level adds 5. For example,
		// health 100 costs 1000 and becomes 105.
		if (PlayerPrefs.GetInt("money") >= PlayerPrefs.GetInt("Health" + currCar) * 10 && (PlayerPrefs.GetInt("GraidCountHealth" + currCar) < 5))
		{
            adscheck++;
            if(adscheck % 3 == 1)
            {
                GBNHZshow.Instance.ShowNow();
            }
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - PlayerPrefs.GetInt("Health" + currCar) * 10);
			PlayerPrefs.SetInt("Health" + currCar, PlayerPrefs.GetInt("Health" + currCar) + 5);
			PlayerPrefs.SetInt("GraidCountHealth" + currCar, PlayerPrefs.GetInt("GraidCountHealth" + currCar) + 1);
			Text_speed.text = (PlayerPrefs.GetInt("Health" + currCar) * 10).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
			Display();
		}
	}

	public void DamageUpGrade()
	{
		// The price is damage times 100 and each level adds 5. For example, damage 10 costs 1000
		// and becomes 15, so the next level costs 1500.
		if (PlayerPrefs.GetInt("money") >= PlayerPrefs.GetInt("Damage" + currCar) * 100 && (PlayerPrefs.GetInt("GraidCountDamage" + currCar) < 5))
		{
            adscheck++;
            if(adscheck % 3 == 1)
            {
                GBNHZshow.Instance.ShowNow();
            }
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - PlayerPrefs.GetInt("Damage" + currCar) * 100);
			PlayerPrefs.SetInt("Damage" + currCar, PlayerPrefs.GetInt("Damage" + currCar) + 5);
			PlayerPrefs.SetInt("GraidCountDamage" + currCar, PlayerPrefs.GetInt("GraidCountDamage" + currCar) + 1);
			Text_speed.text = (PlayerPrefs.GetInt("Damage" + currCar) * 100).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
			Display();
		}
	}

	public void AccelerationUpGrade()
	{

		// The price is acceleration times 100 and each level adds only 1. For example,
		// acceleration 8 costs 800, becomes 9, and the next level costs 900.
		if (PlayerPrefs.GetInt("money") >= PlayerPrefs.GetInt("AccelerationCar" + currCar) * 100 && (PlayerPrefs.GetInt("GraidCountAcceleration" + currCar) < 5))

		{
            adscheck++;
            if(adscheck % 3 == 1)
            {
                GBNHZshow.Instance.ShowNow();
            }
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - PlayerPrefs.GetInt("AccelerationCar" + currCar) * 100);
			PlayerPrefs.SetInt("AccelerationCar" + currCar, PlayerPrefs.GetInt("AccelerationCar" + currCar) + 1);
			PlayerPrefs.SetInt("GraidCountAcceleration" + currCar, PlayerPrefs.GetInt("GraidCountAcceleration" + currCar) + 1);
			Text_acceleration.text = (PlayerPrefs.GetInt("AccelerationCar" + currCar) * 100).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
			Display();
		}
		
	}

	public void HandlingUpGrade()
	{
		// Same as acceleration: handling times 100, plus 1 per level, at most 5 levels.
		if (PlayerPrefs.GetInt("money") >= PlayerPrefs.GetInt("HandlingCar" + currCar) * 100 && (PlayerPrefs.GetInt("GraidCountHandling" + currCar) < 5))
		{
            adscheck++;
            if(adscheck % 3 == 1)
            {
                GBNHZshow.Instance.ShowNow();
            }
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - PlayerPrefs.GetInt("HandlingCar" + currCar) * 100);
			PlayerPrefs.SetInt("HandlingCar" + currCar, PlayerPrefs.GetInt("HandlingCar" + currCar) + 1);
			PlayerPrefs.SetInt("GraidCountHandling" + currCar, PlayerPrefs.GetInt("GraidCountHandling" + currCar) + 1);
			Text_maneuver.text = (PlayerPrefs.GetInt("HandlingCar" + currCar) * 100).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
			Display();
		}
	}

	public void PrestigeUpGrade()
	{
		// Same as acceleration: prestige times 100, plus 1 per level, at most 5 levels.
		if (PlayerPrefs.GetInt("money") >= PlayerPrefs.GetInt("PrestigeCar" + currCar) * 100 && (PlayerPrefs.GetInt("GraidCountPrestige" + currCar) < 5))

		{
            adscheck++;
            if(adscheck % 3 == 1)
            {
                GBNHZshow.Instance.ShowNow();
            }
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - PlayerPrefs.GetInt("PrestigeCar" + currCar) * 100);
			PlayerPrefs.SetInt("PrestigeCar" + currCar, PlayerPrefs.GetInt("PrestigeCar" + currCar) + 1);
			PlayerPrefs.SetInt("GraidCountPrestige" + currCar, PlayerPrefs.GetInt("GraidCountPrestige" + currCar) + 1);
			Text_prestige.text = (PlayerPrefs.GetInt("PrestigeCar" + currCar) * 100).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
			Display();
		}
	}
	
	public void SpawnCar()
	{
		// The pedestal is reused while it still exists. The car is always instantiated new, so
		// callers remove the previous car first, as Next and Prev do.
		if (_cylinder == null)
		{
			_cylinder = Instantiate(Cylinder);
		}
		_car = Instantiate(car[currCar]);
		// Turns off the driving controller so the preview stays still apart from the rotation in
		// Update.
		_car.GetComponent<PlayerCarController>().enabled = false;
		
		isCarSpawned = true;
	}

    public void SpawnWeapon()
    {
		// Same as SpawnCar, but for the weapon preview and its own pedestal. No component is
		// disabled.
		if (_cylinderweapon == null)
		{
			_cylinderweapon = Instantiate(Cylinder);
		}
		 _weapon = Instantiate(weapons[currWeapon]);
		 isWeaponSpawned = true;
    }

    public void DestroyCar()
    {
    	// After Unity finishes destroying the pedestal, the field compares equal to null, so the
    	// next SpawnCar creates a new one.
    	Destroy(_cylinder);
    	Destroy(_car);
    	isCarSpawned = false;
    }
    
    public void DestroyWeapon()
    {
    	Destroy(_cylinderweapon);
    	Destroy(_weapon);
    	isWeaponSpawned = false;
    }
    
    public void ToMainMenu()
    {
		// Removes the car preview if one is active and otherwise the weapon preview. Only one of
		// the two is removed per call.
		if (isCarSpawned)
		{
			Destroy(_cylinder);
			Destroy(_car);
			isCarSpawned = false;
		}
		else
		{
			Destroy(_cylinderweapon);
			Destroy(_weapon);
			isWeaponSpawned = false;
		}
    }

	
	public void BuyACar()
	{
        // The purchase succeeds when money is at least the price. For example, 3000 money buys car
        // 1 and leaves 0. On success the car is marked owned in both the array and PlayerPrefs,
        // saved as the selection, and its upgrade panel is shown.
        if (PlayerPrefs.GetInt("money") >= carCost[currCar])

        {
            adscheck++;
            if(adscheck % 3 == 1)
            {
                GBNHZshow.Instance.ShowNow();
            }
			BoughtCar[currCar] = 1;
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - carCost[currCar]);
			LockPanel.SetActive(false);
			btn_next.SetActive(true);
			PlayerPrefs.SetInt("currCar", currCar);
			PlayerPrefs.SetInt("BoughtCar" + currCar, 1);
			ShowPowerleveling();

        }

	}

    public void BuyWeapon()
    {
        // No ownership flag is involved: each purchase adds one to "weaponnum" + index and charges
        // WeaponCost again.
        if (PlayerPrefs.GetInt("money") >= WeaponCost[currWeapon] )

        {
            adscheck++;
            if(adscheck % 3 == 1)
            {
                GBNHZshow.Instance.ShowNow();
            }
            PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - WeaponCost[currWeapon]);
            PlayerPrefs.SetInt("weaponnum" + currWeapon, PlayerPrefs.GetInt("weaponnum" + currWeapon) + 1);
            Display();
        }

    }


	public void Next()
	{
		// At the last index the guard skips the move, but the arrow visibility below is still
		// recalculated. The order matters: destroy the old car, move the index, spawn the new car,
		// then refresh the labels.
		if(currCar < car.Length - 1)
		{
			Destroy(_car.gameObject);
			currCar++;
			SpawnCar();
			Display();
			// Ownership is read from PlayerPrefs here. BuyACar and Start write it together with
			// BoughtCar.
			if (PlayerPrefs.GetInt("BoughtCar" + currCar) == 0)
			{
				// A locked car shows its price and hides the continue button and the upgrades. The
				// saved "currCar" is left unchanged, so it still points at the last owned car that
				// was viewed.
				LockPanel.SetActive(true);
				CarCost.text = carCost[currCar].ToString();
				btn_next.SetActive(false);
				GradePanel.SetActive(false);
			}
			else
			{
				LockPanel.SetActive(false);
				btn_next.SetActive(true);
				PlayerPrefs.SetInt("currCar", currCar);
				ShowPowerleveling();
			}
		}
		    // The right arrow is hidden on the last car and the left arrow on the first.
		    if(currCar == car.Length - 1)
	    {
	        arrowRight.SetActive(false);
	    }
	    else
	    {
	        arrowRight.SetActive(true);
	    }

	    if(currCar == 0)
	    {
	        arrowLeft.SetActive(false);
	    }
	    else
	    {
	        arrowLeft.SetActive(true);
	    }
	}

    public void NextWeapon()
    {
        // Weapons have no lock state, so stepping only swaps the preview and refreshes the labels.
        if (currWeapon < weapons.Length - 1)
        {
            Destroy(_weapon.gameObject);
            currWeapon++;
            SpawnWeapon();
            Display();
        }
            // Arrow visibility follows the same rule as for cars, using weapons.Length.
            if(currWeapon == weapons.Length - 1)
	    {
	        arrowRightWeapon.SetActive(false);
	    }
	    else
	    {
	        arrowRightWeapon.SetActive(true);
	    }

	    if(currWeapon == 0)
	    {
	        arrowLeftWeapon.SetActive(false);
	    }
	    else
	    {
	        arrowLeftWeapon.SetActive(true);
	    }
    }

    public void Prev()
	{
        // Mirror of Next: at index 0 it does nothing except recalculate the arrows.
        if (currCar > 0)
        {
			Destroy(_car.gameObject);
            currCar--;
            SpawnCar();
            Display();
			if (PlayerPrefs.GetInt("BoughtCar" + currCar) == 0)
			{
				LockPanel.SetActive(true);
				CarCost.text = carCost[currCar].ToString();
				btn_next.SetActive(false);
				GradePanel.SetActive(false);
			}
			else
			{
				// ShowPowerleveling and the lock panel touch different objects, so the order here
				// has no effect.
				ShowPowerleveling();
				LockPanel.SetActive(false);
				btn_next.SetActive(true);
				PlayerPrefs.SetInt("currCar", currCar);
			}
		}
	    if(currCar == car.Length - 1)
	    {
	        arrowRight.SetActive(false);
	    }
	    else
	    {
	        arrowRight.SetActive(true);
	    }

	    if(currCar == 0)
	    {
	        arrowLeft.SetActive(false);
	    }
	    else
	    {
	        arrowLeft.SetActive(true);
	    }
	}

    public void PrevWeapon()
    {
        // Mirror of NextWeapon. At index 0 only the arrows are refreshed.
        if (currWeapon > 0)
        {
            Destroy(_weapon.gameObject);
            currWeapon--;
            SpawnWeapon();
            Display();
        }

	    if(currWeapon == weapons.Length - 1)
	    {
	        arrowRightWeapon.SetActive(false);
	    }
	    else
	    {
	        arrowRightWeapon.SetActive(true);
	    }

	    if(currWeapon == 0)
	    {
	        arrowLeftWeapon.SetActive(false);
	    }
	    else
	    {
	        arrowLeftWeapon.SetActive(true);
	    }
	}

	private IEnumerator display()
	{
		// Each run starts a fresh copy of itself by name and then ends, so only one copy waits at
		// any time. StopCoroutine("display") stops the loop.
		yield return new WaitForSeconds(0.5f);
		Display();
		StartCoroutine("display");
	}
	
	public void Display()
	{
			// The price labels use the same multipliers as the upgrade methods, so they show the
			// cost of the next level.
			Text_speed.text = (PlayerPrefs.GetInt("MaxSpeedCar" + currCar) * 10).ToString();
			Text_acceleration.text = (PlayerPrefs.GetInt("AccelerationCar" + currCar) * 100).ToString();
			Text_Health.text = (PlayerPrefs.GetInt("Health" + currCar) * 10).ToString();
			Text_Damage.text = (PlayerPrefs.GetInt("Damage" + currCar) * 100).ToString();
			Text_maneuver.text = (PlayerPrefs.GetInt("HandlingCar" + currCar) * 100).ToString();
			Text_prestige.text = (PlayerPrefs.GetInt("PrestigeCar" + currCar) * 100).ToString();
			Text_money.text = PlayerPrefs.GetInt("money").ToString();
			// A counter of exactly 5 adds "(max)". For example, speed 150 at counter 5 shows
			// "150(max)".
			if (PlayerPrefs.GetInt("GraidCountSpeed" + currCar) != 5)
				{
					_speed.text = PlayerPrefs.GetInt("MaxSpeedCar" + currCar).ToString();
				}
				else
				{
					_speed.text = PlayerPrefs.GetInt("MaxSpeedCar" + currCar).ToString() + "(max)";
				}

				if (PlayerPrefs.GetInt("GraidCountHealth" + currCar) != 5)
				{
					_hp.text = PlayerPrefs.GetInt("Health" + currCar).ToString();
				}
				else
				{
					_hp.text = PlayerPrefs.GetInt("Health" + currCar).ToString() + "(max)";
				}

				if (PlayerPrefs.GetInt("GraidCountAcceleration" + currCar) != 5)
				{
					_acceleration.text = PlayerPrefs.GetInt("AccelerationCar" + currCar).ToString();
				}
				else
				{
					_acceleration.text = PlayerPrefs.GetInt("AccelerationCar" + currCar).ToString() + "(max)";
				}

				if (PlayerPrefs.GetInt("GraidCountHandling" + currCar) != 5)
				{
					_handleability.text = PlayerPrefs.GetInt("HandlingCar" + currCar).ToString();
				}
				else
				{
					_handleability.text = PlayerPrefs.GetInt("HandlingCar" + currCar).ToString() + "(max)";
				}

				if (PlayerPrefs.GetInt("GraidCountPrestige" + currCar) != 5)
				{
					_prestige.text = PlayerPrefs.GetInt("PrestigeCar" + currCar).ToString();
				}
				else
				{
					_prestige.text = PlayerPrefs.GetInt("PrestigeCar" + currCar).ToString() + "(max)";
				}

		// Weapon labels read the per-weapon keys chosen by currWeapon. The count shows how many
		// times BuyWeapon has bought that weapon.
		_ddamage.text = PlayerPrefs.GetInt("DDamage" + currWeapon).ToString();
		_durability.text = PlayerPrefs.GetInt("Durability" + currWeapon).ToString();
		_attackspeed.text = PlayerPrefs.GetInt("AttackSpeed" + currWeapon).ToString(); 
		_weaponcost.text = WeaponCost[currWeapon].ToString(); 
		_numweapon.text = PlayerPrefs.GetInt("weaponnum" + currWeapon).ToString();
	}
	
	public void Game()
	{
		// Loads the scene at build index 1 and then passes "Tap Play Game" to the LANRIDORFlurry
		// object, which is found by type on each call.
		Application.LoadLevel(1);
		FindObjectOfType<LANRIDORFlurry>().pSetEventStr("Tap Play Game");
	}
	
	public void GameMode(int n)
	{
		// Stores the chosen mode number in PlayerPrefs.
		PlayerPrefs.SetInt("GameMode",n);
	}

	public void Close()
	{
		Application.Quit();
	}

	public void BuyAMap(int numberMap)
	{
		// numberMap must be 1 to 3, because buyBtn[numberMap - 1] has no entry for the free map 0.
		// For example, map 2 costs 20000 and hides buyBtn[1]. Only the PlayerPrefs flag is written
		// here, and that flag is what SetMap checks.
		if (mapCost[numberMap] <= PlayerPrefs.GetInt("money"))
		{
            adscheck++;
            if(adscheck % 3 == 1)
            {
                GBNHZshow.Instance.ShowNow();
            }
            PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - mapCost[numberMap]);
			PlayerPrefs.SetInt("BoughtMap" + numberMap, 1);
			buyBtn[numberMap - 1].SetActive(false);
			Display();
		}
	}

	public void SetMap(int map)
	{
		// Works only for a map marked owned in PlayerPrefs. It saves "currmap", shows the "Panel"
		// child of "Canvas", and then loads the game scene through Game.
		if (PlayerPrefs.GetInt("BoughtMap" + map) == 1)
		{
			PlayerPrefs.SetInt("currmap", map);
			GameObject.Find("Canvas").transform.Find("Panel").gameObject.SetActive(true);
			Game();
		}
	}

	public void GameRegime(int n)
	{
		PlayerPrefs.SetInt("GameRegime", n);
	}

	public void MapSwitcher(int i)
	{
		// An argument of 1 steps forward and 0 steps back, limited to 1 to 4. Any other value only
		// refreshes the arrows. For example, moving from 2 to 3 shows map[2] and hides map[1].
		if (i == 1 && currMap != 4)
		{
			currMap++;
			map[currMap - 1].SetActive(true);
			map[currMap - 2].SetActive(false);
		}
		else if (i == 0 && currMap != 1)
		{
			currMap--;
			map[currMap - 1].SetActive(true);
			map[currMap].SetActive(false);
		}

		// The previous arrow is hidden on the first map and the next arrow on the fourth.
		if (currMap == 1)
		{
			PrevArrow.SetActive(false);
		}
		else
		{
			PrevArrow.SetActive(true);
		}

		if (currMap == 4)
		{
			NextArrow.SetActive(false);
		}
		else
		{
			NextArrow.SetActive(true);
		}
	}
}
