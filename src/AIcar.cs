/*
 * Drives an enemy car that moves forward on its own, steers away from other bot cars and attacks
 * the player. Each frame, Update casts rays from three child transforms to pick a steering move
 * and then tries to fire. FixedUpdate counts down the attack cooldown and moves the car. Bullet
 * triggers and bot-car collisions lower hp and refresh the shared enemy health bar in GameManager.
 * At zero hp, or once the car falls too far from the player, it is destroyed and the MapGenerator
 * is told to spawn another car 5 or 6 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AIcar : MonoBehaviour
{

    /// <summary>
    /// Cached by Instance on first access.
    /// </summary>
    private static AIcar _instance;
    private Transform ThisTransform;
    public Transform[] wheel;
    [Header("Колеса")]
    public int Wheelspeed = 1000;
    public float speed = 7;
    private float minSpeed = 0.1f;
    [Header("Кузов")]
    public Transform body;
    [Header("Партиклы")]
    public GameObject boom;
    public GameObject fire;
    [Header("Ускорение машины")]
    public int acceleration;
    [Header("Триггерные области")]
    public GameObject boxleft;
    public GameObject boxright;
    public GameObject boxleftray;
    public GameObject boxrightray;
    [Header("Управляемость машины")]
    public int handling;
    [Header("Максимальная скорость машины")]
    public int maxSpeed;
    [Header("Престиж машины")]
    public int prestige;
    [Header("Аниматор")]
    public Animator anim;

    /// <summary>
    /// Returns the first AIcar that FindObjectOfType finds and keeps it until that object is
    /// destroyed, because Unity's null check is true for destroyed objects; with several enemy cars
    /// this is just one of them.
    /// </summary>
    public static AIcar Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AIcar>();
            }
            return _instance;
        }
    }

    GameManager gm;
    /// <summary>
    /// Set by the first death coroutine that runs, so the reward and the respawn happen once per
    /// car.
    /// </summary>
    bool crash;
    /// <summary>
    /// Body tilt in degrees, stepped by one per steering frame while inside -9..9 and eased back
    /// toward zero by 0.6 per frame.
    /// </summary>
    public float angle;
    Rigidbody rb;
    public float hp;
    public float hpmax;
    RaycastHit hit;
    public GameObject bullet;
    /// <summary>
    /// Seconds until shootbullet may act again; it can go below zero between shots.
    /// </summary>
    public float attacktimer;
    public float maneur;
    public GameObject original;
    public GameObject back;
    public float turntimer;
    public GameObject original_left;
    public GameObject original_right;
    public Weapon[] weapons;
    public int currentweapon;

    // Use this for initialization
    void Start()
    {
        StartCoroutine("LifeTime");
        // Enemy cars start with half the player's Hp, and this value becomes the 100% mark for the
        // health bar.
        hp = PlayerCarController.Instance.Hp / 2;
        // Starts 10% faster than the player so it can catch up, e.g. a player maxSpeed of 95 gives
        // 95 + 9 = 104 with integer division.
        maxSpeed = PlayerCarController.Instance.maxSpeed + PlayerCarController.Instance.maxSpeed / 10;
        hpmax = hp;
        attacktimer = 0;
        ThisTransform = transform;
        rb = GetComponent<Rigidbody>();
        gm = GameManager.Instance;
        // Random.RandomRange with ints excludes the upper bound, so this picks a valid index into
        // weapons.
        currentweapon = Random.RandomRange(0, weapons.Length);
        // After 3 seconds Speed drops the car to 10% below the player's speed, e.g. 95 - 9 = 86.
        StartCoroutine(Speed(3));
    }

    void OnDestroy()
    {
        // The map may be gone first when the scene unloads.
        if (FindObjectOfType<MapGenerator>() == null) return;
        // Tells the map generator to spawn a replacement enemy after 5 or 6 seconds, since the int
        // range excludes 7.
        FindObjectOfType<MapGenerator>().needtospawn = true;
        FindObjectOfType<MapGenerator>().timer = Random.RandomRange(5, 7);
    }

    // Update is called once per frame
    void Update()
    {
        // The forward ray counts only a bot car closer than 100 units ahead; see RayCaster.
        if (RayCaster(original.transform))
        {
            // With only the front blocked, the car picks a side at random: values 50..99 are half
            // of 0..99.
            if (!RayCaster(original_left.transform) && !RayCaster(original_right.transform))
            {
                if (Random.RandomRange(0, 100) > 49){
                    Turning(false, false);
                }else{
                    Turning(false, true);
                }
            }
            else{
                // These checks are not exclusive, so when both side rays hit, the two moves in
                // this frame cancel out sideways.
                if (RayCaster(original_left.transform))
                {
                    Turning(false, false);
                }
                if (RayCaster(original_right.transform)){
                    Turning(false, true);
                }
            }

        }else{
            // With the front clear, the car still sidesteps a bot car seen on either flank.
            if (RayCaster(original_left.transform))
            {
                Turning(false, false);
            }
            if (RayCaster(original_right.transform))
            {
                Turning(false, true);
            }
            // Runs every frame the front is clear, even after a sidestep, so the tilt keeps easing
            // back toward straight.
            Turning(true, false);
        }

        shootbullet();
    }

    void FixedUpdate(){
        // Counted down here, but it is read in Update through shootbullet.
        attacktimer -= Time.deltaTime;
        Moving();
    }

    void Turning(bool stopmaneur, bool left){
        if (stopmaneur)
        {
            if(angle>0){
                // Max and Min clamp at zero so the easing never overshoots, e.g. an angle of 0.4
                // goes to 0, not -0.2.
                angle = Mathf.Max(angle - .6f, 0f);
            }
            if(angle<0){
                angle = Mathf.Min(angle + .6f, 0f);
            }
        }
        else
        {
            // left false means a move to the right, away from an obstacle seen by the left ray.
            if(!left){
                if(angle>-9){
                    angle--;
                }
                // The bound is tested before the move, so the car can end up a little past x = 6
                // or -6.
                if(transform.position.x<6){
                    ThisTransform.Translate(Vector3.right  * Time.deltaTime * handling);
                }
            }else{
                if (angle < 9)
                {
                    angle++;
                }
                if (transform.position.x > -6)
                {
                    ThisTransform.Translate(Vector3.left * Time.deltaTime * handling);
                }
            }
        }
        // Keeps the body's pitch and sets its yaw to the negated tilt; only the body child turns,
        // because Moving resets the root's rotation.
        body.rotation = Quaternion.Euler(body.eulerAngles.x, -angle, 0);
    }

    void Moving()
    {
        // Pins the car to ground level every physics step.
        ThisTransform.position = new Vector3(ThisTransform.position.x, 0, ThisTransform.position.z);
        // minSpeed is added per fixed step without deltaTime, e.g. maxSpeed 104 with a 0.02 s step
        // moves 2.08 + 0.1 = 2.18 units.
        ThisTransform.Translate(Vector3.forward * (Time.deltaTime * maxSpeed + minSpeed));
        // Resetting the rotation and velocity stops collisions from turning or pushing the car,
        // since movement is done only through Translate.
        ThisTransform.rotation = Quaternion.identity;
        rb.velocity = Vector3.zero;

        for (int i = 0; i < wheel.Length; i++)
        {
            wheel[i].Rotate(Vector3.right, Time.deltaTime * Wheelspeed);
        }
    }

    public void SwitchMeleeLeftTrigger(bool yes)
    {
        boxleft.SetActive(yes);
    }

    public void SwitchMeleeRightTrigger(bool yes)
    {
        boxright.SetActive(yes);
    }

    IEnumerator Speed(float sec){
        yield return new WaitForSeconds(sec);
        // Runs once, 3 seconds after Start, and sets the lasting cruise speed.
        maxSpeed = PlayerCarController.Instance.maxSpeed - PlayerCarController.Instance.maxSpeed / 10;
    }

    IEnumerator BoomPart(float sec){
        // Later hits during the death wait pay nothing more.
        if (crash) yield break;
        crash = true;
        GameManager.Instance.broketext.SetActive(true);
        // The reward is 100, plus 5 per prestige point of the player and of the stored current
        // car, plus the map index + 1; e.g. prestige 2 and 3 on map 0 give 100 + 25 + 1 = 126.
        int moneyadd = 100 + 5 * (PlayerCarController.Instance.prestige + PlayerPrefs.GetInt("PrestigeCar" + PlayerPrefs.GetInt("currCar"))) + (PlayerPrefs.GetInt("currmap") + 1);
        GameManager.Instance.broketext.GetComponentInChildren<Text>().text = "Money: +" + moneyadd.ToString() + "\n the enemy killed";
        boom.SetActive(true);
        GameManager.Instance.enemykilled ++;
        GameManager.Instance.enemykilledtext.text = GameManager.Instance.enemykilled.ToString();
        GameManager.Instance.money += moneyadd;
        GameManager.Instance.Score_icone.text = GameManager.Instance.money.ToString();
        // The explosion and message stay up for sec seconds before the car is removed.
        yield return new WaitForSeconds(sec);
        boom.SetActive(false);
        GameManager.Instance.broketext.SetActive(false);
        FindObjectOfType<MapGenerator>().needtospawn = true;
        FindObjectOfType<MapGenerator>().timer = Random.RandomRange(5, 7);
        Destroy(gameObject);
    }

    IEnumerator BoomPart2(float sec)
    {
        if (crash) yield break;
        crash = true;
        GameManager.Instance.broketext.SetActive(true);
        int moneyadd = 100 + 5 * (PlayerCarController.Instance.prestige + PlayerPrefs.GetInt("PrestigeCar" + PlayerPrefs.GetInt("currCar"))) + (PlayerPrefs.GetInt("currmap") + 1);
        GameManager.Instance.broketext.GetComponentInChildren<Text>().text = "Money: +" + moneyadd.ToString() + "\n the enemy crashed";
        boom.SetActive(true);
        // Refreshes the kill counter text from its current value; this path does not increment
        // enemykilled.
        GameManager.Instance.enemykilledtext.text = GameManager.Instance.enemykilled.ToString();
        GameManager.Instance.money += moneyadd;
        GameManager.Instance.Score_icone.text = GameManager.Instance.money.ToString();
        yield return new WaitForSeconds(sec);
        boom.SetActive(false);
        GameManager.Instance.broketext.SetActive(false);
        FindObjectOfType<MapGenerator>().needtospawn = true;
        FindObjectOfType<MapGenerator>().timer = Random.RandomRange(5, 7);
        Destroy(gameObject);
    }

    void OnCollisionEnter(Collision coll)
    {
        if (coll.collider.CompareTag("botcar"))
        {
            // A bot-car hit costs 1 to 3 hp, because the int range 0..2 excludes 3.
            hp -= 1 + Random.RandomRange(0, 3);
            if (hp <= 0)
            {
                GameManager.Instance.healthbarenemy.transform.parent.gameObject.SetActive(false);
                StartCoroutine(BoomPart2(1));
            }
            else
            {
                GameManager.Instance.healthbarenemytimer = 3;
                GameManager.Instance.healthbarenemy.transform.parent.gameObject.SetActive(true);
                // E.g. 37.5 hp of 50 gives a fill of 0.75, and the label reads "75%" after
                // flooring.
                float fill = hp / hpmax;
                GameManager.Instance.healthbarenemybar.GetComponent<Image>().fillAmount = fill;
                fill = Mathf.FloorToInt(fill * 100);
                GameManager.Instance.healthbarenemy.text = fill.ToString() + "%";
                Destroy(Instantiate(gm.smokeobj, coll.transform.position, coll.transform.rotation), 2f);
                // The bot car that hit this one is removed, with a smoke effect left for 2
                // seconds.
                Destroy(coll.gameObject);
            }
        }
    }

    public void shootbullet(){
        if (attacktimer <= 0)
        {
            // Either side ray must see the player; if both do, the right side wins because its
            // check runs last.
            if ((RayCasterPlayer(boxleftray.transform) || RayCasterPlayer(boxrightray.transform)) )
            {
                int shootpos = 0;
                if (RayCasterPlayer(boxleftray.transform))
                {
                    if(currentweapon == 0){
                        // RandomRange(1, 99) gives 1..98, and dividing by 50 gives 0 or 1, so
                        // weapon 0 uses pose 1 or 2 on the left and 3 or 4 on the right; other
                        // weapons always use the first pose of that side.
                        shootpos = Random.RandomRange(1, 99) / 50 + 1;
                    }else{
                        shootpos = 1;
                    }
                }
                if (RayCasterPlayer(boxrightray.transform))
                {
                    if (currentweapon == 0)
                    {
                        shootpos = Random.RandomRange(1, 99) / 50 + 3;
                    }else{
                        shootpos = 3;
                    }
                }
                anim.SetTrigger("AttackTrigger");
                // Blend picks the attack pose for the triggered animation; a shootpos of 0 never
                // reaches here.
                switch (shootpos)
                {
                    case 1:
                        anim.SetFloat("Blend", 0.2f);
                        break;
                    case 2:
                        anim.SetFloat("Blend", 0.4f);
                        break;
                    case 3:
                        anim.SetFloat("Blend", 0.6f);
                        break;
                    case 4:
                        anim.SetFloat("Blend", 0.8f);
                        break;
                    default: break;
                }
            }
            // The cooldown restarts whenever it expires, whether or not the player was seen; e.g.
            // attackspeed 1 gives a 2 second wait.
            attacktimer = 3 - weapons[currentweapon].attackspeed;
        }
        
    }

    bool RayCaster(Transform from)
    {
        // Casts up to 100 units along the transform's forward axis and stores the result in the
        // shared hit field.
        if (Physics.Raycast(from.position
                  , from.forward, out hit, 100f))
        {
            Debug.DrawLine(from.position, hit.transform.position, Color.red);
            if (hit.transform.tag == "botcar")
            {
                // Only bot cars less than 100 units ahead count; a hit behind gives a negative
                // difference and also counts.
                if(hit.transform.position.z - transform.position.z < 100){
                    return true;
                }
            }
        }
        return false;
    }

    bool RayCasterPlayer(Transform from)
    {
        if (Physics.Raycast(from.position
                  , from.forward, out hit, 100f))
        {
            Debug.DrawLine(from.position, hit.transform.position, Color.red);
            // Unlike RayCaster, any distance within the 100-unit cast counts.
            if (hit.transform.tag == "Player")
            {
                return true;
            }
        }
        return false;
    }

    IEnumerator LifeTime(){
        yield return new WaitForSeconds(1f);
        // Checks once a second: more than 15 units behind the player or more than 250 ahead
        // removes the car.
        if(PlayerCarController.Instance.transform.position.z - transform.position.z > 15){
            // Destroy takes effect at the end of the frame, so the MapGenerator lines after it
            // still run.
            Destroy(gameObject);
            FindObjectOfType<MapGenerator>().needtospawn = true;
            FindObjectOfType<MapGenerator>().timer = Random.RandomRange(5, 7);
        }

        if (transform.position.z - PlayerCarController.Instance.transform.position.z > 250)
        {
            Destroy(gameObject);
            FindObjectOfType<MapGenerator>().needtospawn = true;
            FindObjectOfType<MapGenerator>().timer = Random.RandomRange(5, 7);
        }

        // Restarts itself by name, which gives a check loop that ends when the object is
        // destroyed.
        StartCoroutine("LifeTime");
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Bullet"))
        {//all bullets have a tag named "Bullet"
            SoundManager.Instance.Sound(4);
            // Each bullet costs a third of the player's Damage plus 0 to 2.
            hp -= PlayerCarController.Instance.Damage / 3 + Random.RandomRange(0, 3);//decrease this car's hp when hit by the bullet
            // Weapon 0 loses no durability; other weapons lose 0 or 1 per hit.
            if (PlayerCarController.Instance.currentweapon != 0)
            {
                PlayerCarController.Instance.weapons[PlayerCarController.Instance.currentweapon].currentdur -= Random.RandomRange(0, 2);
            }
            GameManager.Instance.durabilitypersent.fillAmount = (float)PlayerCarController.Instance.weapons[PlayerCarController.Instance.currentweapon].currentdur / PlayerCarController.Instance.weapons[PlayerCarController.Instance.currentweapon].durability;
            // A worn-out weapon is refilled to full durability and one spare is used up; when none
            // are left, GameManager switches weapon.
            if (PlayerCarController.Instance.weapons[PlayerCarController.Instance.currentweapon].currentdur <= 0)
            {
                StartCoroutine(GameManager.Instance.WeaponBrokes("Weapon Broken"));
                PlayerCarController.Instance.weapons[PlayerCarController.Instance.currentweapon].currentdur = PlayerCarController.Instance.weapons[PlayerCarController.Instance.currentweapon].durability;
                PlayerCarController.Instance.weaponsnum[PlayerCarController.Instance.currentweapon]--;
                GameManager.Instance.changebuttontextnum.text = PlayerCarController.Instance.weaponsnum[PlayerCarController.Instance.currentweapon].ToString();
                if (PlayerCarController.Instance.weaponsnum[PlayerCarController.Instance.currentweapon] == 0)
                {
                    GameManager.Instance.ChangeWeapon();
                }
            }

            if (hp <= 0)
            {
                GameManager.Instance.healthbarenemy.transform.parent.gameObject.SetActive(false);
                if (coll.CompareTag("botcar"))
                {
                    Destroy(Instantiate(gm.smokeobj, coll.transform.position, coll.transform.rotation), 2f);
                    Destroy(coll.gameObject);
                }
                // Hits that arrive while BoomPart is already waiting still lower hp, but the crash
                // guard stops a second reward.
                StartCoroutine(BoomPart(1));
            }
            else{
                GameManager.Instance.healthbarenemytimer = 3;
                GameManager.Instance.healthbarenemy.transform.parent.gameObject.SetActive(true);
                float fill = hp / hpmax;
                GameManager.Instance.healthbarenemybar.GetComponent<Image>().fillAmount = fill;
                fill = Mathf.FloorToInt(fill * 100);
                GameManager.Instance.healthbarenemy.text = fill.ToString() + "%";
                if (coll.CompareTag("botcar"))
                {
                    Destroy(Instantiate(gm.smokeobj, coll.transform.position, coll.transform.rotation), 2f);
                    Destroy(coll.gameObject);
                }
            }
        }
    }
}
