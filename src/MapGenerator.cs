using UnityEngine;

public class MapGenerator : MonoBehaviour
{
	[Header("Машина соперника")]
	public GameObject rival;

	[Header("Таймер появления соперника")]
	public bool needtospawn = true;
	public float timer = 3f;

	void Update()
	{
		if (!needtospawn)
		{
			return;
		}
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			needtospawn = false;
			// A random lane within ±6, a few units behind the player; AIcar starts faster and catches up.
			float z = PlayerCarController.Instance.transform.position.z - 5f;
			Instantiate(rival, new Vector3(Random.RandomRange(-2, 3) * 3f, 0f, z), Quaternion.identity);
		}
	}
}
