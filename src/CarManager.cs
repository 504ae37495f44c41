/*
 * Picks random spawn parameters for cars: a spline index from the configured splines and a skin
 * index from the car prefab's skins. The static Instance points at this manager from Awake until
 * OnDestroy.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

// This class takes care of spawning cars in the game

public class CarManager : RespawnableMovingObjectManager
{

	public static CarManager Instance;
	
	[SerializeField]
	public EditorReferences references = new EditorReferences();

	void Awake(){
		Instance = this;
	}

	public CarSpawnInfos GetRandomCar()
	{

		CarSpawnInfos info = new CarSpawnInfos();
		info.splineIndex = Random.Range(0, references.splines.Length);
		// Integer Random.Range excludes its upper bound, so four skins give an index from 0 to 3.
		info.carIndex = Random.Range(
			0, references.carPrefab.references.skins.Length);

			

		return info;
	}


	void OnDestroy(){
		Instance = null;
	}

	[System.Serializable]
	public class EditorReferences{
        public CurvySpline[] splines;
		public MovingCar carPrefab;
	}

	public struct CarSpawnInfos
	{
		public int splineIndex;
		public int carIndex;
	}
}
