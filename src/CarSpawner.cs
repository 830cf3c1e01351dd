using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends a copy of carPrefab along this object's forward direction every interval seconds while
/// spawning; each car is removed after lifetime seconds.
/// </summary>
public class CarSpawner : MonoBehaviour
{
	public GameObject carPrefab;
	public float interval = 4f;
	public float carSpeed = 30f;
	public float lifetime = 10f;

	readonly List<Transform> cars = new List<Transform>();
	readonly List<float> carEnds = new List<float>();
	bool spawning;
	float nextSpawn;

	public void StartSpawn()
	{
		spawning = true;
		nextSpawn = Time.time;
	}

	public void EndSpawn()
	{
		spawning = false;
		foreach (Transform car in cars)
		{
			Destroy(car.gameObject);
		}
		cars.Clear();
		carEnds.Clear();
	}

	void Update()
	{
		if (spawning && Time.time >= nextSpawn)
		{
			cars.Add(Instantiate(carPrefab, transform.position, transform.rotation).transform);
			carEnds.Add(Time.time + lifetime);
			nextSpawn = Time.time + interval;
		}
		for (int i = cars.Count - 1; i >= 0; i--)
		{
			if (Time.time >= carEnds[i])
			{
				Destroy(cars[i].gameObject);
				cars.RemoveAt(i);
				carEnds.RemoveAt(i);
			}
			else
			{
				cars[i].position += transform.forward * carSpeed * Time.deltaTime;
			}
		}
	}
}
