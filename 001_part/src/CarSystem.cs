/*
 * Spawns random car prefabs at this object's position and rotation at random intervals. Each
 * spawned car is parented here and gets a CarMovement carrying the speed, road length, night flag
 * and, sometimes, horns.
 */
using UnityEngine;

public class CarSystem : MonoBehaviour 
{
	public GameObject[] Cars;
	public float Speed;
	private float Konstant = 0.5f;
	public float Business;
	public float RoadLenght;
	
	public int HornChance;
	public AudioClip[] Horns;
	
	public bool Night;
	
	private float NextSpawn;
	
	// Use this for initialization
	void Start () 
	{
		NextSpawn = Time.time;
		
		// Divides by 3.6, the km/h to m/s factor, so 36 becomes 10 units per second.
		Speed = Speed / 3.6f;
	}
	// Update is called once per frame
	void Update () 
	{
		if(Time.time > NextSpawn)
		{
			InstantiateCar();
		}
	}
	
	void InstantiateCar()
	{
		
		int randomCar = UnityEngine.Random.Range(0, Cars.Length);
		GameObject car = Instantiate(Cars[randomCar], transform.position, transform.rotation) as GameObject;
		car.transform.parent = transform;
		
		CarMovement subject = car.AddComponent<CarMovement>();
		
		subject.Night = Night;
		subject.Length = RoadLenght;
		subject.speed = Speed;
		
		// The integer range excludes HornChance, so a horn comes with odds of 1 in HornChance,
		// such as 1 in 5 for 5, and never when HornChance is 1 or less.
		randomCar = UnityEngine.Random.Range(0, HornChance);
		
		if(randomCar == 1)
		{
			subject.CarHorn = true;
			subject.Horns = Horns;
		}
		
		// The next car comes between 0.5 and Business seconds from now.
		NextSpawn = (UnityEngine.Random.Range(Konstant, Business)) + Time.time;
	}
}
