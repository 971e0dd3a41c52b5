/*
 * Drives the player's car along a forward track and lets it fire at the AI car. Update counts down
 * the attack cooldown and applies throttle, braking and lane steering, from keys or from the
 * GameManager's f, s, l and r flags. FixedUpdate moves the car and mirrors the cooldown onto the
 * shoot button and its fill sprite. Start loads owned weapon counts from PlayerPrefs before any
 * weapon switching. Enemy bullets and obstacles lower the shared GameManager health. At zero or
 * below, the crash flag stops all further driving.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class PlayerCarController : MonoBehaviour
{
    static PlayerCarController _instance;
    /// <summary>
    /// Looks the controller up with FindObjectOfType on first access, caches it, and returns null
    /// if none is in the scene.
    /// </summary>
    public static PlayerCarController Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<PlayerCarController>();
            return _instance;
        }
    }
    Transform ThisTransform;
    public Transform[] wheel;
    [Header("Кузов")]
    public Transform body;
    [Header("Партиклы")]
    public GameObject boom; 
    [Header("Триггерные области")]
    public GameObject boxleft, boxright, boxleftray, boxrightray;
    public Weapon[] weapons;
    /// <summary>
    /// Runs parallel to weapons: an entry above zero means that weapon is owned and can be selected
    /// by ChangeWeapon.
    /// </summary>
    public int[] weaponsnum;
    public int currentweapon;
    [Header("Ускорение машины")]
    public int acceleration;
    [Header("Управляемость машины")]
    public int handling;
    [Header("Максимальная скорость машины")]
    public int maxSpeed;
    [Header("Жизни")]
    public int Hp;
    [Header("Урон")]
    public int Damage;
    [Header("Престиж машины")]
    public int prestige;
    [Header("Колеса")]
    public int Wheelspeed = 1000;
    [Header("Аниматор")]
    public Animator anim;
    /// <summary>
    /// Forward speed in units per second; Moving adds minSpeed on top of it each physics step.
    /// </summary>
    public float speed = 1f;
    GameManager gm;
    RaycastHit hit;
    float minSpeed = 0.1f;
    bool crash;
    /// <summary>
    /// Steering lean, moved one step per frame toward ±9 and multiplied by 2 into body yaw and
    /// roll.
    /// </summary>
    public float angle;
    Rigidbody rb;
    public GameObject bullet;
    /// <summary>
    /// attacktimer counts down in Update; attacktimermax keeps the starting value so the cooldown
    /// can be shown as a fraction.
    /// </summary>
    public float attacktimer, attacktimermax;

    /// <summary>
    /// Hides both meshes of every weapon, then steps currentweapon forward to the next owned
    /// weapon, wrapping to 0 when it runs past the end, and copies that weapon's damage into
    /// Damage.
    /// </summary>
    public void ChangeWeapon()
    {
        foreach (Weapon w in weapons)
        {
            w.mesh[0].gameObject.SetActive(false);
            w.mesh[1].gameObject.SetActive(false);
        }
        // Stops at the first later index with a nonzero count. With weaponsnum {1,0,2} and
        // currentweapon 0, it skips index 1 and lands on 2.
        for (int i = currentweapon; i < weapons.Length; i++)
        {
            currentweapon++;
            if (currentweapon >= weapons.Length)
            {
                currentweapon = 0;
                break;
            }
            if (weaponsnum[currentweapon] > 0)
                break;
        }
        if (currentweapon == weapons.Length && weaponsnum[currentweapon] == 0)
        {
            currentweapon = 0;
        }

        Damage = weapons[currentweapon].damage;
    }
    /// <summary>
    /// Casts 100 units along the transform's forward axis against layer 8 only (mask 1&lt;&lt;8).
    /// The result is written into the shared hit field.
    /// </summary>
    bool RayCaster(Transform from)
    {
        if (Physics.Raycast(from.position, from.forward, out hit, 100f, 1 << 8))
        {
            Debug.DrawLine(from.position, hit.transform.position, Color.red);

            Debug.Log(hit.collider.name);

            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Does nothing until the cooldown has run out and an AI car exists. It picks an attack
    /// position from the AI car's side, then sets the animator trigger and blend.
    /// </summary>
    public void shootbullet()
    {
        if (attacktimer <= 0f && AIcar.Instance != null)
        {
            int shootpos;
            if (AIcar.Instance.transform.position.x < transform.position.x)
            {
                if (currentweapon == 0)
                {
                    // RandomRange(1,99) on ints yields 1..98, so dividing by 50 gives 0 or 1. This
                    // picks position 1 or 2 with the default weapon, and 3 or 4 on the other side.
                    shootpos = (UnityEngine.Random.RandomRange(1, 99) / 50) + 1;
                }
                else
                {
                    shootpos = 1;
                }
            }
            else
            {
                if (currentweapon == 0)
                {
                    shootpos = (UnityEngine.Random.RandomRange(1, 99) / 50) + 3;
                }
                else
                {
                    shootpos = 3;
                }
            }

            anim.SetTrigger("AttackTrigger");
            // Positions 1 to 4 map to blend values 0.2, 0.4, 0.6 and 0.8.
            switch (shootpos)
            {
                case (1):
                    anim.SetFloat("Blend", 0.2f);
                    break;
                case (2):
                    anim.SetFloat("Blend", 0.4f);
                    break;
                case (3):
                    anim.SetFloat("Blend", 0.6f);
                    break;
                case (4):
                    anim.SetFloat("Blend", 0.8f);
                    break;
            }
            // A higher attackspeed shortens the cooldown: attackspeed 1 gives a 2-second wait.
            attacktimer = 3 - (weapons[currentweapon].attackspeed);
            attacktimermax = attacktimer;
        }
    }
    void Start()
    {
        attacktimer = 0f;
        ThisTransform = transform;
        rb = GetComponent<Rigidbody>();
        gm = GameManager.Instance;
        currentweapon = 0;
        // The first weapon is always owned. Slot i reads key "weaponnum" + (i-1), so slot 1 uses
        // "weaponnum0".
        weaponsnum[0] = 1;
        for (int i = 1; i < weapons.Length; i++)
        {
            weaponsnum[i] = PlayerPrefs.GetInt("weaponnum" + (i - 1), 0);
        }

        foreach (Weapon w in weapons)
        {
            w.mesh[0].gameObject.SetActive(false);
            w.mesh[1].gameObject.SetActive(false);
        }
        gm.changebuttontextnum.gameObject.SetActive(false);
        int owned = 0;
        foreach (int i in weaponsnum)
        {
            if (i > 0)
                owned++;
        }
        // Calls the GameManager's ChangeWeapon once per owned weapon beyond the first; three owned
        // weapons give two calls.
        for (int i = 0; i < owned - 1; i++)
        {
            gm.ChangeWeapon();
        }
        gm.durabilitypersent.fillAmount = 1f;
    }
    void Update()
    {
        attacktimer -= Time.deltaTime;
        if (!crash)
        {
            Accelerate();
            Turning();
        }
    }
    void FixedUpdate()
    {
        if (!crash)
        {
            Moving();
            // The button unlocks once the timer is negative. Until then the sprite shows the
            // remaining share, e.g. 1 s left of 2 s gives 0.5.
            if(attacktimer<0)
            {
            gm.shootbutton.GetComponent<Button>().interactable = true;
		    gm.attacktimersprite.fillAmount = 0;
            }
            else
            {
            gm.attacktimersprite.fillAmount = attacktimer / attacktimermax;
            gm.shootbutton.GetComponent<Button>().interactable = false;
            }
             
        }

    }
    /// <summary>
    /// Steering shifts the car sideways at handling units per second. Lateral position is only
    /// checked against ±7.5 before each move.
    /// </summary>
    void Turning()
    {
        if (Input.GetKey(KeyCode.D) || gm.r)
        {
            if (ThisTransform.position.x < 7.5f)
            {
                if (angle > -9f) angle--;
                ThisTransform.Translate(Vector3.right * Time.deltaTime * handling);
            }
        }
        if (Input.GetKey(KeyCode.A) || gm.l)
        {
            if (ThisTransform.position.x > -7.5f)
            {
                if (angle < 9f) angle++;
                ThisTransform.Translate(-Vector3.right * Time.deltaTime * handling);
            }
        }

        if (!Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.D) && !gm.r && !gm.l)
        {
            // With no steering input, the lean eases back toward zero by 0.6 per frame without
            // overshooting.
            if (angle > 0f)
                angle = Mathf.Max(angle - 0.6f, 0f);
            if (angle < 0f)
                angle = Mathf.Min(angle + 0.6f, 0f);
        }
        // Keeps the pitch set earlier in the frame by Accelerate and applies the lean as yaw
        // -2·angle and roll 2·angle, at most 18 degrees.
        body.rotation = Quaternion.Euler(body.eulerAngles.x, -angle * 2, angle * 2);
    }

    void Accelerate()
    {
        // This drag runs whenever gm.f is off, even while W is held. With W alone, the net gain is
        // 10·(acceleration−1) per second.
        if (speed > 1f && !gm.f)
        {
            speed -= Time.deltaTime * 10f;
        }
        // Pitch is reset each frame and only tilted back to −2 or +2 while speed is actually
        // changing.
        body.rotation = Quaternion.Euler(0f, body.eulerAngles.y, body.eulerAngles.z);

        if (Input.GetKey(KeyCode.W) || gm.f)
        {
            if (speed < maxSpeed)
            {
                speed += Time.deltaTime * 10f * acceleration;
                body.rotation = Quaternion.Euler(-2f, body.eulerAngles.y, body.eulerAngles.z);
            }
            SoundManager.Instance.Sound(1);
        }


        if (Input.GetKey(KeyCode.S) || gm.s)
        {
            if (speed > 1f)
            {
                speed -= Time.deltaTime * 10f * acceleration;
                body.rotation = Quaternion.Euler(2f, body.eulerAngles.y, body.eulerAngles.z);
            }
        }
    }
    void Moving()
    {
        // Pins height to 0 so collisions cannot lift or sink the car.
        ThisTransform.position = new Vector3(ThisTransform.position.x, 0f, ThisTransform.position.z);

        // minSpeed is added per step, not per second, so the car creeps forward even at zero
        // speed.
        ThisTransform.Translate(Vector3.forward * (Time.deltaTime * speed + minSpeed));
        ThisTransform.rotation = Quaternion.identity;

        // Zeroing velocity and rotation each step keeps physics from steering the car. The
        // transform moves only through Translate.
        rb.velocity = Vector3.zero;

        for (int i = 0; i < wheel.Length; i++)
            wheel[i].Rotate(Vector3.right, Time.deltaTime * Wheelspeed);
    }
    public void SwitchMeleeLeftTrigger(bool yes)
    {
        boxleft.SetActive(yes);
    }

    public void SwitchMeleeRightTrigger(bool yes)
    {
        boxright.SetActive(yes);
    }

    /// <summary>
    /// Shows the hit effect for sec seconds, then hides it again.
    /// </summary>
    IEnumerator BoomPart(float sec)
    {
        boom.SetActive(true);

        yield return new WaitForSeconds(sec);

        boom.SetActive(false);
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("BulletEnemy"))
        {
            // Integer division: enemy damage 20 gives 5, and RandomRange(0,2) adds 0 or 1.
            GameManager.Instance.health -= AIcar.Instance.weapons[AIcar.Instance.currentweapon].damage / 4 + UnityEngine.Random.RandomRange(0, 2);

            if (GameManager.Instance.health <= 0)
            {
                // Death path: hands speed and position to the camera and pushes the rigidbody.
                // Setting crash stops Update and FixedUpdate from driving or resetting velocity.
                CameraController.Instance.Speed(speed, transform.position.z);
                rb.velocity = new Vector3(0, 0, 30f);
                rb.AddForce(-Vector3.forward * 25, ForceMode.Impulse);
                crash = true;
                SoundManager.Instance.Sound(2);
            }
            else
            {
                StartCoroutine(BoomPart(0.5f));
                SoundManager.Instance.Sound(2);
                SoundManager.Instance.Sound(1);
                GameManager.Instance.healthtext.text = GameManager.Instance.health.ToString();
                // The float cast makes the ratio fractional, e.g. 30 of 100 gives 0.3.
                GameManager.Instance.healthbar.GetComponent<Image>().fillAmount = (float)GameManager.Instance.health / GameManager.Instance.healthmax;
            }
        }
    }
    private void OnCollisionEnter(Collision coll)
    {
        // Both branches need the "botcar" tag; the object name decides whether it is treated as a
        // car or as an obstacle.
        if ((coll.transform.tag == "botcar") && (coll.gameObject.name.Contains("Bot")))
        {

            // Reverses the current velocity and scales it to a fifth.
            rb.velocity /= -5f;
        }
        else if ((coll.transform.tag == "botcar") && (coll.gameObject.name.Contains("Obst")))
        {
            // The smoke copy is destroyed after 2 seconds.
            Destroy(Instantiate(gm.smokeobj, coll.collider.transform.position, coll.collider.transform.rotation), 2f);
            // Loss ranges from 5 to 14, because the int RandomRange excludes its upper bound.
            int healthloss = 5 + UnityEngine.Random.RandomRange(0, 10);
            GameManager.Instance.health -= healthloss;
            StartCoroutine(GameManager.Instance.WeaponBrokes("- " + healthloss + " health"));

            if (GameManager.Instance.health <= 0)
            {
                CameraController.Instance.Speed(speed, transform.position.z);
                rb.velocity = new Vector3(0, 0, 30f);
                rb.AddForce(-Vector3.forward * 25, ForceMode.Impulse);
                crash = true;
                SoundManager.Instance.Sound(2);
            }
            else
            {
                StartCoroutine(BoomPart(0.5f));
                SoundManager.Instance.Sound(2);
                SoundManager.Instance.Sound(1);
                GameManager.Instance.healthtext.text = GameManager.Instance.health.ToString();
                GameManager.Instance.healthbar.GetComponent<Image>().fillAmount = (float)GameManager.Instance.health / GameManager.Instance.healthmax;

                // The obstacle is removed only when the player survives the hit.
                Destroy(coll.gameObject);
            }
        }
    }

}
