/*
 * Runs one driving session's HUD and flow. Start spawns the car chosen by the saved "currCar"
 * index, copies its stats from PlayerPrefs, and starts the Scorer coroutine, plus Timer when
 * "GameRegime" is 2. Scorer and Timer each restart themselves every tick, and Loose stops both by
 * name, saves weapon counts and money, shows the crash panel and freezes time. UI buttons feed
 * input through F, S, R, L and Shoot, which set fields that Update and other scripts use. Update
 * fires while shooting is held and calls Loose once health drops to zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
private static GameManager _instance;
	
	[Header("Машины Игрока")]	
	public GameObject[] PlayerCars;	
	[Header("Иконка Скорости")]
	public Text Speed_icone;
	[Header("Иконка Дистанции")]
	public Text Distance_icone;
	[Header("Иконка Очков")]
	public Text Score_icone;
	[Header("Иконка Комбо")]
	public Text Combo_icone;
	[Header("Иконка общий счет")]
	public Text totalScore;
	[Header("Иконка Дистанции")]
	public Text totaltDist;
	[Header("Иконка очков обгонов")]
	public Text TextOverTakes;
	[Header("Иконка заработанных денег")]
	public Text earnMoney;
	[Header("Панели")]
	public GameObject panel_Game;
	public GameObject panel_Win;
	public GameObject panel_Win_Crash;
	public GameObject panel_Win_Time;
	[Header("Кнопки С Задержкой")]
	public GameObject btn_menu;
	public GameObject btn_replay;
	[Header("Таймер")]
	public GameObject Panel_Timer;
	public Text Text_Timer;
	public Text Text_maxDistance;
	public Text winlostDist;
	int maxDistance;
	[Header("Панель Таймера")]
	public Text Time_totaldistance;
	public Text Time_hightDist;
	public Text Time_newCallenge;
	public Text Time_money;
	[Header("Панель Крэша")]
	public Text YourScore;
	[Header("Панель иконок на кнопку смены оружия")]
	public Sprite[] spr;
	[Header("Панель Жизней")]
	public int health;
	public int healthmax;
	public Text healthtext;
	public GameObject healthbar;
	public Text healthbarenemy;
	public GameObject healthbarenemybar;
	public float healthbarenemytimer;
	public GameObject smokeobj;
	public GameObject blood;
	public GameObject shootbutton;
	public GameObject changebutton;
	
	public Text changebuttontextname;
	public Text changebuttontextnum;
	public Text changebuttontextpersent;
	public Image durabilitypersent;
	public Image durabilitsprite;
	public Image currentsprite;
	public Image attacktimersprite;
	public GameObject broketext;


	GameObject player;	
	public int money;
	public int enemykilled;
	public Text enemykilledtext;
	public Text doubleMoney;
	
	bool HightSpeed = false;
	float _hightSpeed;
	int AdditionalScore;
	byte alpha = 0;
	
	float pos = 0;
	
	/// <summary>
	/// Searches the scene for a GameManager on first access and caches it, so later reads skip the
	/// search.
	/// </summary>
	public static GameManager Instance
	{
	get
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<GameManager>();
		}
 
		return _instance;
	}
	}
	
	/// <summary>
	/// The controller switches weapon first, then the button is synced to its new index: the icon
	/// comes from spr at that index, so spr needs one sprite per weapon. Any index above 0 shows
	/// its count and durability fill, while index 0 hides the count and shows a full bar.
	/// </summary>
	public void ChangeWeapon(){
		PlayerCarController.Instance.ChangeWeapon();
		currentsprite.sprite = spr[PlayerCarController.Instance.currentweapon];
		if(PlayerCarController.Instance.currentweapon>0){
		durabilitsprite.enabled = true;
		changebuttontextnum.gameObject.SetActive(true);
			changebuttontextnum.text = PlayerCarController.Instance.weaponsnum[PlayerCarController.Instance.currentweapon].ToString();
			// The fill is the current durability as a fraction of the maximum, e.g. 30/120 = 0.25;
			// the float cast keeps it from truncating to 0.
			durabilitypersent.fillAmount = (float)PlayerCarController.Instance.weapons[PlayerCarController.Instance.currentweapon].currentdur/PlayerCarController.Instance.weapons[PlayerCarController.Instance.currentweapon].durability;
		}else{
			durabilitypersent.fillAmount = 1;
			durabilitsprite.enabled = false;
		changebuttontextnum.gameObject.SetActive(false);
		}
		
	}
	void Start(){
		// When the key has never been saved, the countdown starts at 90.
		adscheck = PlayerPrefs.GetInt("adscheck",90);
		first = true;
		pausecount= 0;
		enemykilled = 0;
		// This is reset because Loose leaves timeScale at 0 and Replay reloads this scene.
		Time.timeScale = 1; 
		player = Instantiate(PlayerCars[PlayerPrefs.GetInt("currCar")], new Vector3 (0f, 0f, 10f), Quaternion.identity);
		
		// Stat keys append the car index, so car 2 reads "MaxSpeedCar2"; PlayerPrefs returns 0 for
		// a missing key.
		PlayerCarController.Instance.maxSpeed = PlayerPrefs.GetInt("MaxSpeedCar" + PlayerPrefs.GetInt("currCar"));
		PlayerCarController.Instance.Hp = PlayerPrefs.GetInt("Health" + PlayerPrefs.GetInt("currCar"));
		PlayerCarController.Instance.Damage = PlayerPrefs.GetInt("Damage" + PlayerPrefs.GetInt("currCar"));
		PlayerCarController.Instance.acceleration = PlayerPrefs.GetInt("AccelerationCar" + PlayerPrefs.GetInt("currCar"));
		PlayerCarController.Instance.handling = PlayerPrefs.GetInt("HandlingCar" + PlayerPrefs.GetInt("currCar"));
		PlayerCarController.Instance.prestige = PlayerPrefs.GetInt("PrestigeCar" + PlayerPrefs.GetInt("currCar"));
		health = PlayerCarController.Instance.Hp;
		// healthmax is fixed at the starting health for the rest of the session.
		healthmax = health;
		
	
		healthbarenemytimer = 0;
		healthtext.text = health.ToString();
		healthbar.GetComponent<Image>().fillAmount = health/healthmax;
		
		StartCoroutine("Scorer");
		if (PlayerPrefs.GetInt("GameRegime") ==2 ){			
			Panel_Timer.SetActive(true);
			// With no saved record for the current map the target is 1000; otherwise it is the
			// record plus 100, e.g. a saved 2500 gives 2600.
			maxDistance = (PlayerPrefs.GetInt("maxdistance" + PlayerPrefs.GetInt("currmap")) == 0) ? PlayerPrefs.GetInt("maxdistance" + PlayerPrefs.GetInt("currmap"))+1000 : PlayerPrefs.GetInt("maxdistance" + PlayerPrefs.GetInt("currmap"))+100;
			StartCoroutine("Timer");
		}
		else{
			Panel_Timer.SetActive(false);
		}
		
	
	}
	float totalDistance;
	float totalscore;
	
	float initialDistance;
	/// <summary>
	/// Every 0.1 s it refreshes the HUD. The shown speed is the controller speed plus 24, rounded.
	/// Distance is shown in km with one decimal, e.g. z = 2370 gives 23.7, rounded to 24, then 2.4
	/// Km.
	/// </summary>
	IEnumerator Scorer(){
		yield return new WaitForSeconds(0.1f);
		totalDistance = player.transform.position.z;
		Speed_icone.text = Mathf.RoundToInt(PlayerCarController.Instance.speed + 24f) + " Km/h";
		Distance_icone.text = (Mathf.Round(player.transform.position.z/100f)/10f) + " Km";
		Text_maxDistance.text = Mathf.RoundToInt(player.transform.position.z-initialDistance) +" / "+maxDistance;
		
		// Instead of looping, it starts a fresh copy, which is why Loose must stop it by its
		// string name.
		StartCoroutine("Scorer");
	}
	public float adscheck;
	/// <summary>
	/// Shows the message for 1.5 s of scaled game time, then hides it.
	/// </summary>
	public IEnumerator WeaponBrokes(string text){
		broketext.SetActive(true);
		broketext.GetComponentInChildren<Text>().text  = text;
		yield return new WaitForSeconds(1.5f);
		
		broketext.SetActive(false);
	}
	public void Overtaking(){
		
	}
	
	bool trueshoot;
	/// <summary>
	/// Only stores the pressed state; Update fires once per frame while it stays true.
	/// </summary>
	public void Shoot(bool yes){
		trueshoot = yes;
	}
	
	int totalMoney;
	float overheat;
	public Text overheattext;
	public GameObject overheatbar;
	
	int pausecount;
	
	bool first;
	public GameObject doublemoneytext;
	
	public void Loose(){
		StopCoroutine("Scorer");
		StopCoroutine("Timer");		
		// adscheck counts down in Update. Below zero it calls ShowNow and saves 90 again;
		// otherwise the remaining whole seconds are saved, so the countdown carries over to the
		// next session.
		if(adscheck<0){
			GBNHZshow.Instance.ShowNow();
			PlayerPrefs.SetInt("adscheck" , 90);
		}else
		PlayerPrefs.SetInt("adscheck" , Mathf.FloorToInt(adscheck));
				
		// Slot 0 is skipped; slot i is stored under "weaponnum" + (i-1), so slot 1 becomes
		// weaponnum0.
		for(int i = 1; i <PlayerCarController.Instance.weapons.Length;++i){
			PlayerPrefs.SetInt("weaponnum"+(i-1), PlayerCarController.Instance.weaponsnum[i]);
		}
		
		panel_Game.SetActive(false);		
		panel_Win.SetActive(true);
		blood.SetActive(true);
		Time.timeScale = 0;
		panel_Win_Crash.SetActive(true);
		totaltDist.text =enemykilledtext.text ;
		
		// totalMoney is kept so DoubleMoney can add the same amount again after money is cleared.
		totalMoney = money ; 
		earnMoney.text = totalMoney.ToString();
		PlayerPrefs.SetInt("money" , totalMoney + PlayerPrefs.GetInt("money"));
		// Already saved, so Menu does not add it a second time.
		money = 0;
		btn_menu.SetActive(true);
		btn_replay.SetActive(true);
		
	}
	public void DoubleMoney(){
		GBNHZshow.Instance.ShowNow();
		doublemoneytext.SetActive(true);
		// It adds totalMoney to the saved money a second time, so the earnings count twice and the
		// text shows 2*totalMoney.
		PlayerPrefs.SetInt("money" , totalMoney + PlayerPrefs.GetInt("money"));
		doubleMoney.text = "+"+totalMoney + "\nTotal: " + 2*totalMoney;
	}
	/// <summary>
	/// Waits 1.6 s of scaled time and then freezes the game.
	/// </summary>
	IEnumerator Delay(){		
		yield return new WaitForSeconds(1.6f);
		Time.timeScale = 0;
	}
	
	public void Replay(){
		Application.LoadLevel(1);	
	}
	
	public void Menu(){
		// It saves weapon counts the same way Loose does, then adds any money not saved yet before
		// loading scene 0.
		for(int i = 1; i <PlayerCarController.Instance.weapons.Length;++i){
			PlayerPrefs.SetInt("weaponnum"+(i-1), PlayerCarController.Instance.weaponsnum[i]);
		}
		PlayerPrefs.SetInt("money" , money+ +PlayerPrefs.GetInt("money"));
		Application.LoadLevel(0);
		
	}
	
	public void TimeSetter(int t){
		// 0 freezes scaled time and 1 restores normal speed.
		Time.timeScale = t;
	}
	
	public void Pause(){
		// An ad is shown on the 2nd, 5th, 8th… pause, since pausecount starts at 0 and is checked
		// before the increment.
		if(pausecount%3==1){
			GBNHZshow.Instance.ShowNow();
		}
		pausecount++;
}

	
    public void F(bool b)
    {
        // Gas sets the Gas animation and clears Break; S only sets Break.
        player.GetComponent<PlayerCarController>().anim.SetBool("Break", !b);
        player.GetComponent<PlayerCarController>().anim.SetBool("Gas", b);
        f = b;
    }
    public void S(bool b)
    {
        player.GetComponent<PlayerCarController>().anim.SetBool("Break", b);
        s = b;
    }
    public void R(bool b)
    {
        r = b;
    }
    public void L(bool b)
    {
        l = b;
    }
	
	public bool f, s, r, l;
	public bool reload;
	void Update(){
		
		// Both countdowns use scaled deltaTime, so they stop while timeScale is 0.
		adscheck-=Time.deltaTime;
		healthbarenemytimer -= Time.deltaTime;
		// The enemy health bar stays up until its timer runs out.
		if(healthbarenemytimer < 0 && healthbarenemy.transform.parent.gameObject.activeSelf){
			healthbarenemy.transform.parent.gameObject.SetActive(false);
		}
		 if (trueshoot){
			PlayerCarController.Instance.shootbullet();			
			SoundManager.Instance.Sound(3);
		}
		if (health <= 0)
        {
            Loose();
            // Refilling health stops the next frame from calling Loose again.
            health = 100;
        }
	}
	
	 IEnumerator OpenBtn()
    {
		yield return new WaitForSeconds(1.5f);
		    // After 1.5 s it looks up the SoundManager and stops its sound.
		    FindObjectOfType<SoundManager>().StopSound();
    }
	
	 /// <summary>
	 /// Timer starts at 20 s and subtracts exactly 1 per tick from a whole number, so the equality
	 /// test with 0 is reached.
	 /// </summary>
	 float time = 20f;
    bool WinLost;
    IEnumerator Timer()
    {
        // Each tick shows the remaining time, waits one second, and subtracts one. At zero it
        // calls Loose and ends; otherwise it starts a fresh copy of itself.
        Text_Timer.text = time.ToString();
        yield return new WaitForSeconds(1f);
        time -= 1;
        if (time == 0 && !WinLost)
        {
            WinLost = false;
            Loose();
            yield break;
        }
        StartCoroutine("Timer");
    }
}
