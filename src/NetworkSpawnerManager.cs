/*
 * Drives ambient traffic for a networked round from the server. Once the game has loaded it
 * prespawns characters, cars and an optional animal and repositions prespawned objects; while the
 * game runs it keeps spawning characters and cars on timers. The server only picks random spawn
 * data from the managers and sends it through ClientRpc methods, and every client, a host
 * included, builds the object from its own pools, prefabs and spline arrays. Indexes sent over the
 * network therefore address arrays that must be in the same order on server and clients.
 */
using UnityEngine;
using UnityEngine.Networking;

using System;

public class NetworkSpawnerManager : NetworkBehaviour
{
    #region Unity Methods
    /// <summary>
    /// Time.time values after which the next character or car may spawn; both start at 1, so the
    /// first timed spawns happen no earlier than about a second into play.
    /// </summary>
    private float _nextCharacterSpawnTime;
    private float _nextCarSpawnTime;

    /// <summary>
    /// Set once the prespawn pass has run, so it happens a single time per instance.
    /// </summary>
    bool hasPrespawn = false;

    /// <summary>
    /// ServerCallback already skips the method on clients; the NetworkServer.active check also
    /// stops it when no server is running.
    /// </summary>
    [ServerCallback]
    private void Start()
    {
        if (!NetworkServer.active)
        {
            return;
        }
        _nextCharacterSpawnTime = 1f;
        _nextCarSpawnTime = 1f;
    }

    [ServerCallback]
    private void Update()
    {
        if (!NetworkServer.active)
        {
            return;
        }

        // Prespawn runs on the first frame after loading, before the start check below, so the
        // scenery is in place while the round waits to begin.
        if (GameManager.Instance.HasGameLoaded && !hasPrespawn)
        {
            if (CharactersManager.Instance != null)
            {
                for (int i = 0; i < CharactersManager.Instance.references.splines.Length; ++i)
                {
                    // Integer Range excludes 4, so each character spline gets 0 to 3 characters.
                    int amount = UnityEngine.Random.Range(0, 4);
                    for (int j = 0; j < amount; ++j)
                    {
                        CharactersManager.CharacterSpawnInfos info = CharactersManager.Instance.GetRandomCharacter();
                        SplineParameters.SplineInfos sp = CharactersManager.Instance.GetSplineParameters().GetRandomSplineInfos();

                        // Overrides the random spline choice so prespawned characters are spread
                        // over every spline in turn.
                        info.splineIndex = i;
                        RpcSpawnCharacter(sp, info);
                    }
                }
            }
            if (CarManager.Instance != null)
            {
                // One car per car spline.
                for (int i = 0; i < CarManager.Instance.references.splines.Length; ++i)
                {
                    CarManager.CarSpawnInfos info = CarManager.Instance.GetRandomCar();
                    SplineParameters.SplineInfos sp = CarManager.Instance.GetSplineParameters().GetRandomSplineInfos();
                     
                    info.splineIndex = i;
                    RpcSpawnCar(sp, info);
                }
            }
            
            if (AnimalsManager.Instance != null)
            {
                // An animal spawns only in ranked games with achievements enabled, and at most one
                // per pass.
                if (HoleLobbyManager.Instance.EnableAchievements && HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.Ranked)
                {
                    AnimalsManager.AnimalSpawnInfos info = AnimalsManager.Instance.GetRandomAnimal();
                    SplineParameters.SplineInfos sp = CarManager.Instance.GetSplineParameters().GetRandomSplineInfos();

                    RpcSpawnAnimal(sp, info);
                }
            }

            if (PrespawnMovingObjectManager.Instance != null)
            {
                // The loop index is sent instead of the object, and the client looks up the same
                // entry in its own prespawnObjects array.
                for (int i = 0; i < PrespawnMovingObjectManager.Instance.references.prespawnObjects.Length; ++i)
                {
                    PrespawnObject prespawn = PrespawnMovingObjectManager.Instance.references.prespawnObjects[i];
                    SplineParameters.SplineInfos sp = prespawn.splineParameters.GetRandomSplineInfos();
                    PrespawnMovingObjectManager.SpawnInfos info = PrespawnMovingObjectManager.Instance.GetRandomSpawnInfos(prespawn);

                    RpcPrespawnMovingObject(i, sp, info);
                }
            }
            hasPrespawn = true;
        }

        // Timed spawning stops outside a running game and, below, in speed run mode.
        if (!GameManager.Instance.HasGameStarted || GameManager.Instance.HasGameEnded)
        {
            return;
        }

        if (HoleLobbyManager.Instance.CurrentGameMode != HoleLobbyManager.GameMode.SpeedRun)
        {
            // Time.time minus the next time above 0 means the scheduled time has passed; the next
            // time is then set from the manager's interval, so at most one character and one car
            // spawn per frame.
            if (CharactersManager.Instance != null && Time.time - _nextCharacterSpawnTime > 0f)
            {
                CharactersManager.CharacterSpawnInfos info = CharactersManager.Instance.GetRandomCharacter();
                SplineParameters.SplineInfos sp = CharactersManager.Instance.GetSplineParameters().GetRandomSplineInfos();

                RpcSpawnCharacter(sp, info);
                _nextCharacterSpawnTime = Time.time + CharactersManager.Instance.GetNextSpawnTime();
            }

            if (CarManager.Instance != null && Time.time - _nextCarSpawnTime > 0f)
            {
                CarManager.CarSpawnInfos info = CarManager.Instance.GetRandomCar();
                SplineParameters.SplineInfos sp = CarManager.Instance.GetSplineParameters().GetRandomSplineInfos();

                RpcSpawnCar(sp, info);
                _nextCarSpawnTime = Time.time + CarManager.Instance.GetNextSpawnTime();
            }
        }
    }

    #endregion

    #region Client Callbacks
    /// <summary>
    /// Runs on every client: takes the next pooled character, resets it and detaches it from its
    /// parent before applying skin, animation and spline settings.
    /// </summary>
    [ClientRpc]
    public void RpcSpawnCharacter(SplineParameters.SplineInfos spline, CharactersManager.CharacterSpawnInfos spawnInfos)
    {
        WalkingCharacter newCharacter = CharactersManager.Instance.GetPool().GetNext().GetComponent<WalkingCharacter>();
        newCharacter.ResetObject();
        newCharacter.transform.SetParent(null);

        newCharacter.SetSkinIndex(spawnInfos.skinIndex);
        newCharacter.SplineAdapter.SetWalkDirection(spline.movingDirection);
        newCharacter.SetAnimationIndex(spawnInfos.animationIndex);
        newCharacter.SplineAdapter.SetInitialPosition(spline.initialPosition);
        newCharacter.SplineAdapter.SetXOffset(spline.offset);
        // The spline comes from the spawn info's index, which must be valid for
        // CharactersManager's splines on the client.
        newCharacter.SplineAdapter.SetSpline(CharactersManager.Instance.references.splines[spawnInfos.splineIndex]);
    }

    [ClientRpc]
    public void RpcSpawnCar(SplineParameters.SplineInfos spline, CarManager.CarSpawnInfos spawnInfos)
    {
        // Unlike characters, cars are reset after all spline settings are applied, and their speed
        // comes from the spline info.
        MovingCar newCar = CarManager.Instance.GetPool().GetNext().GetComponent<MovingCar>();
        newCar.transform.SetParent(null);

        newCar.SetSkinIndex(spawnInfos.carIndex);
        newCar.SplineAdapter.SetWalkDirection(spline.movingDirection);
        newCar.SplineAdapter.SetSpeed(spline.speed);
        newCar.SplineAdapter.SetInitialPosition(spline.initialPosition);
        newCar.SplineAdapter.SetSpline(CarManager.Instance.references.splines[spawnInfos.splineIndex]);
        newCar.SplineAdapter.SetXOffset(spline.offset);
        newCar.ResetObject();
    }

    [ClientRpc]
    public void RpcSpawnAnimal(SplineParameters.SplineInfos spline, AnimalsManager.AnimalSpawnInfos spawnInfos)
    {
        // Animals are instantiated, not pooled, and the prefab array depends on the client's
        // bigger-animals setting, so both arrays need an entry at animalIndex.
        Animal animal = HoleLobbyManager.Instance.EnableBiggerAnimals ? AnimalsManager.Instance.references.bigAnimalPrefabs[spawnInfos.animalIndex] : AnimalsManager.Instance.references.animalPrefabs[spawnInfos.animalIndex];
        Animal animalInstantiated = Instantiate(animal);
        animalInstantiated.SplineAdapter.SetWalkDirection(spline.movingDirection);
        // Speed comes from the animal's own references rather than from the spline info.
        animalInstantiated.SplineAdapter.SetSpeed(animalInstantiated.references.speed);
        animalInstantiated.SplineAdapter.SetInitialPosition(spline.initialPosition);
        animalInstantiated.SplineAdapter.SetXOffset(spline.offset);
        animalInstantiated.SplineAdapter.SetSpline(AnimalsManager.Instance.references.splines[spawnInfos.splineIndex]);
    }

    [ClientRpc]
    public void RpcPrespawnMovingObject(int objectIndex, SplineParameters.SplineInfos spline, PrespawnMovingObjectManager.SpawnInfos si)
    {
        // Prespawned objects already exist in the scene; this only resets and repositions them,
        // resetting whichever of WalkingCharacter or MovingCar the object carries and setting its
        // animation or skin index to 0.
        PrespawnObject prespawn = PrespawnMovingObjectManager.Instance.references.prespawnObjects[objectIndex];
        prespawn.movingObject.SplineAdapter.SetWalkDirection(spline.movingDirection);
        WalkingCharacter walkingCharacter = prespawn.movingObject.GetComponent<WalkingCharacter>();
        if (walkingCharacter) {
            walkingCharacter.ResetObject();
            walkingCharacter.SetAnimationIndex(0);
        }
        MovingCar movingCar = prespawn.movingObject.GetComponent<MovingCar>();
        if (movingCar) {
            movingCar.ResetObject();
            movingCar.SetSkinIndex(0);
        }
        prespawn.movingObject.SplineAdapter.SetInitialPosition(spline.initialPosition);
        prespawn.movingObject.SplineAdapter.SetXOffset(spline.offset);
        // Uses the object's own spline list and picks the entry chosen on the server.
        prespawn.movingObject.SplineAdapter.SetSpline(prespawn.splines[si.splineIndex]);
    }
    #endregion
}
