/*
 * Drives the player's motorcycle along the same forward track as the car, using keys or the
 * GameManager's f, s, l and r flags. Update handles throttle and braking, while FixedUpdate moves
 * the bike and steers it between x = ±7.5. Unlike the car, it has no weapons and only reacts to
 * colliding with "botcar" objects. A collision either costs 20 health and removes the object, or,
 * when health is already at or below zero, ends the run through GameManager.Loose.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class PlayerMotoController : MonoBehaviour
{
    static PlayerMotoController _instance;
    public static PlayerMotoController Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<PlayerMotoController>();
            return _instance;
        }
    }

    public Transform[] wheel;
    Transform ThisTransform;
    [Header("Кузов")]
    public Transform body;
    [Header("Ускорение")]
    public int acceleration;
    [Header("Управляемость")]
    public int handling;
    [Header("Максимальная скорость")]
    public int maxSpeed;
    [Header("Престиж машины")]
    public int prestige;
    [Header("Колеса")]
    public int Wheelspeed = 1000;
    [Header("Скорость машины")]
    public float speed = 1f;
    GameManager gm;
    float minSpeed = 0.1f;
    bool crash;
    Rigidbody rb;
    float angle;
    Transform cam;
    SoundManager sm;

    void Start()
    {
        ThisTransform = transform;
        rb = GetComponent<Rigidbody>();
        gm = GameManager.Instance;
        cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
        sm = SoundManager.Instance;
    }

    void Update()
    {
        if (!crash)
        {
            Accelerate();
        }
    }
    /// <summary>
    /// Steering runs here in the physics step, after Moving has reset the transform's rotation.
    /// </summary>
    void FixedUpdate()
    {
        if (!crash)
        {
            Moving();
            Turning();
        }

    }
    void Turning()
    {

        if (Input.GetKey(KeyCode.D) || gm.r)
        {
            if (ThisTransform.position.x < 7.5f)
            {
                ThisTransform.Translate(Vector3.right * Time.deltaTime * handling);
                // Tilt is a fixed ±3 degrees in yaw and roll rather than a gradual lean.
                body.rotation = Quaternion.Euler(body.eulerAngles.x, 3f, 3f);
            }
        }

        if (Input.GetKey(KeyCode.A) || gm.l)
        {
            if (ThisTransform.position.x > -7.5f)
            {
                 ThisTransform.Translate(-Vector3.right * Time.deltaTime * handling);
                body.rotation = Quaternion.Euler(body.eulerAngles.x, -3f, -3f);
            }
        }
        
        // && binds tighter than ||, so this means both keys held, or both flags set, and it
        // straightens the body.
        if (Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.A)|| gm.r && gm.l)
        {
            body.rotation = Quaternion.Euler(body.eulerAngles.x, 0f, 0f);
        }

        // Releasing either key snaps the body back to no rotation. Releasing a flag does not.
        if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.A))
        {
            body.rotation = Quaternion.identity;
        }

    }

    /// <summary>
    /// Same speed rules as the car: drag whenever gm.f is off, a gain of 10·acceleration per second
    /// toward maxSpeed, and braking down to 1.
    /// </summary>
    void Accelerate()
    {
        if (speed > 1f && !gm.f)
        {
            speed -= Time.deltaTime * 10f;
        }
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

    /// <summary>
    /// Pins height to 0 and advances speed·Δt plus minSpeed per step. Rotation and velocity are
    /// cleared so physics never moves the bike.
    /// </summary>
    void Moving()
    {
        ThisTransform.position = new Vector3(ThisTransform.position.x, 0f, ThisTransform.position.z);

        ThisTransform.Translate(Vector3.forward * (Time.deltaTime * speed + minSpeed));
        ThisTransform.rotation = Quaternion.identity;

        rb.velocity = Vector3.zero;

        for (int i = 0; i < wheel.Length; i++)
            wheel[i].Rotate(Vector3.right, Time.deltaTime * Wheelspeed);
    }
    /// <summary>
    /// Health is tested before subtracting. Starting at 30, two hits leave −10, and only the third
    /// triggers the crash.
    /// </summary>
    private void OnCollisionEnter(Collision coll)
    {
        if (coll.transform.tag == "botcar")
        {
            //-----------------------финал проигрыша-------------------------
            if (GameManager.Instance.health <= 0)
            {
                FindObjectOfType<CameraController>().Speed(speed, transform.position.z);
                rb.velocity = new Vector3(0, 0, 30f);
                rb.AddForce(-Vector3.forward * 25, ForceMode.Impulse);
                crash = true;
                // Also calls Loose on the GameManager, which the car controller does not do here.
                GameManager.Instance.Loose();
                SoundManager.Instance.Sound(2);
            }
            else
            {
                SoundManager.Instance.Sound(2);
                SoundManager.Instance.Sound(1);
                // A hit at positive health costs a flat 20 and destroys the object that was hit.
                GameManager.Instance.health -= 20;
                Destroy(coll.gameObject);
            }
            //-----------------------окончание проигрыша-------------------------
        }
    }
}
