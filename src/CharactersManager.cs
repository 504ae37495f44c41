/*
 * Picks random spawn parameters for walking characters: a spline index from the configured
 * splines, plus a skin index and an animation index from the character prefab's arrays. The static
 * Instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

// This class takes care of spawning characters in the game

public class CharactersManager : RespawnableMovingObjectManager
{

	public static CharactersManager Instance;
	
	[SerializeField]
	public EditorReferences references = new EditorReferences();

	void Awake(){
		Instance = this;
	}

	public CharacterSpawnInfos GetRandomCharacter()
	{

		CharacterSpawnInfos info = new CharacterSpawnInfos();
		info.splineIndex = Random.Range(0, references.splines.Length);
		info.skinIndex = Random.Range(
			0, references.characterPrefab.references.skins.Length);
		// The animation is drawn independently of the skin, so any skin can pair with any
		// animation. Integer Random.Range excludes its upper bound, so five animations give an
		// index from 0 to 4.
		info.animationIndex = Random.Range(
			0, references.characterPrefab.references.animations.Length);

		return info;
	}


	void OnDestroy(){
		Instance = null;
	}

	[System.Serializable]
	public class EditorReferences{
        public CurvySpline[] splines;
		public WalkingCharacter characterPrefab;

		public GameObject[] idleCharacterPrefab;

	}

	public struct CharacterSpawnInfos
	{
		public int splineIndex;
		public int skinIndex;
		public int animationIndex;
	}
}
