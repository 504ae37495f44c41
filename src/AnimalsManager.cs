using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy;

// This class takes care of spawning animals in the game

public class AnimalsManager : MovingObjectManager
{

	public static AnimalsManager Instance;
	
	[SerializeField]
	public EditorReferences references = new EditorReferences();

	void Awake(){
		Instance = this;
	}

	/// <summary>
	/// Picks a random spline and an animal, preferring prefabs not yet captured; with no prefabs
	/// Random.Range(0, 0) returns 0, an out-of-range index.
	/// </summary>
	public AnimalSpawnInfos GetRandomAnimal()
	{

		AnimalSpawnInfos info = new AnimalSpawnInfos();
		// Random.Range with ints excludes the max, so with 4 splines the index is 0 to 3.
		info.splineIndex = Random.Range(0, references.splines.Length);


		// Choose an animal by selecting among animals that haven't been collected yet
		List<int> availableAnimalsIndices = new List<int>();
		for (int i = 0; i < references.animalPrefabs.Length; i++)
		{
			Animal animalPrefab = references.animalPrefabs[i];
			if (animalPrefab.IsCaptured == false)
				availableAnimalsIndices.Add(i);
		}

		// If all animals were collected, just pick one randomly
		if (availableAnimalsIndices.Count == 0)
			info.animalIndex = Random.Range(0, references.animalPrefabs.Length);
		else
			info.animalIndex = availableAnimalsIndices[Random.Range(0, availableAnimalsIndices.Count)];


		return info;
	}

	// For debug only
	// Returns one info for each existing animal
	public AnimalSpawnInfos[] TestSpawnAll()
	{

		List<AnimalSpawnInfos> infosList = new List<AnimalSpawnInfos>();

		for (int i = 0; i < references.animalPrefabs.Length; i++)
		{
			AnimalSpawnInfos info = new AnimalSpawnInfos();
			info.splineIndex = Random.Range(0, references.splines.Length);
			info.animalIndex = i;

			infosList.Add(info);
		}

		return infosList.ToArray();
	}

    /// <summary>
    /// Marks the animal captured, then recounts every captured prefab so the Zoo value is a total,
    /// not an increment.
    /// </summary>
    public void OnCaptureAnimal(Animal a)
	{
		a.AddCaptured();

		int res = 0;
		foreach(Animal animal in references.animalPrefabs)
		{
			if(animal.IsCaptured)
			{
				res += 1;
			}
		}

		// With 3 of 10 prefabs captured this stores 3.
		AchievementManager.instance.SetPersistentData(AchievementKeys.Zoo, res);
	}


	void OnDestroy(){
		Instance = null;
	}

	[System.Serializable]
	public class EditorReferences{
        public CurvySpline[] splines;
		public Animal[] animalPrefabs;
		public Animal[] bigAnimalPrefabs;

	}

	public struct AnimalSpawnInfos
	{
		public int splineIndex;
		public int animalIndex;
	}
}
