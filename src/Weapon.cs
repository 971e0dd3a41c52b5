using UnityEngine;

/// <summary>
/// A melee weapon: the menu's weapon prefabs and the cars' weapon slots carry one.
/// </summary>
public class Weapon : MonoBehaviour
{
	[Header("Урон")]
	public int damage;
	[Header("Скорость атаки")]
	public int attackspeed;
	[Header("Прочность")]
	public int durability;
	public int currentdur;
	[Header("Модели оружия")]
	public GameObject[] mesh;
}
