/*
 * Makes the camera follow the first live object tagged Player at a fixed offset until Speed is
 * called; after that it coasts forward along z, losing 10 units per second of speed each second
 * until it stops.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	static CameraController _instance;
	public static CameraController Instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType<CameraController>();
			}
			return _instance;
		}
	}

	[Header("Смещение от игрока")]
	public Vector3 offset = new Vector3(0f, 4f, -8f);

	Transform player;
	bool crash;
	float speed;

	void Update()
	{
		if (crash)
		{
			// After a crash the camera glides on and slows as the car does without gas.
			if (speed > 0f)
			{
				transform.position += Vector3.forward * (Time.deltaTime * speed);
				speed -= Time.deltaTime * 10f;
			}
			return;
		}
		if (player == null)
		{
			GameObject p = GameObject.FindGameObjectWithTag("Player");
			if (p == null)
			{
				return;
			}
			player = p.transform;
		}
		transform.position = player.position + offset;
	}

	public void Speed(float speed, float z)
	{
		crash = true;
		this.speed = speed;
		// Only z moves: the camera lands offset.z from the given z.
		transform.position = new Vector3(transform.position.x, transform.position.y, z + offset.z);
	}
}
