/*
 * Starts and times a networked round on the server. Update waits until every hole in
 * BaseGameManager reports ready, SpawnPlayers then sends each hole its spawn data by RPC and
 * starts the timer, and a flag keeps this from running twice. Outside battle royale a coroutine
 * counts the shared duration down, broadcasts the remaining seconds every second, and asks
 * BaseGameManager to end the game at zero.
 */
using UnityEngine;
using UnityEngine.Networking;
using MEC;

using System.Collections.Generic;
using System.Collections;

public class NetworkGameManager : NetworkBehaviour
{
    /// <summary>
    /// Instance of the Manager
    /// </summary>
    public static NetworkGameManager Instance;
    private bool _hasCallStartGame;

    /// <summary>
    /// Static and public, so it sets the length of every round and the text built by
    /// GetGameDurationAsString.
    /// </summary>
    public static int GAME_DURATION_IN_SECONDS = 120;
    private int _gameDuration;

    private void Awake()
    {
        Instance = this;
    }

    [ServerCallback]
    private void Update()
    {
        if (!NetworkServer.active)
        {
            return;
        }

        if (_hasCallStartGame)
        {
            return;
        }

        if (BaseGameManager.Instance.HasGameStarted)
        {
            return;
        }

        // Wait for all Player do be ready 
        bool ready = true;
        foreach (Hole hole in BaseGameManager.Instance.CurrentHoles)
        {
            ready &= hole.IsReady;
        }

        // If so, start the game !
        if (ready)
        {
            SpawnPlayers();
        }
    }

    #region Game Loop
    // All Holes have loaded Prefab, we can start the game
    private void SpawnPlayers()
    {
        Map map = Map.Instance;
        // One spawn group is chosen for everyone and its positions are shuffled so each hole gets
        // a distinct one; this needs at least as many positions as holes, or positionIndices[j]
        // goes out of range.
        int spawnIndex = UnityEngine.Random.Range(0, map.references.spawnPoints.Length);
        int maxPositions = map.references.spawnPoints[spawnIndex].references.spawnPosition.Length;

        List<int> positionIndices = new List<int>();
        for (int i = 0; i < maxPositions; ++i)
        {
            positionIndices.Add(i);
        }

        positionIndices = FisherYatesRandom.Fisher_Yates_CardDeck_Shuffle<int>(positionIndices);

        // Integer Range excludes the maximum, so the rotation is 0, 90, 180 or 270 degrees, shared
        // by all holes.
        int yRotation = 90 * UnityEngine.Random.Range(0, 4);
        int j = 0;
        foreach (Hole hole in BaseGameManager.Instance.CurrentHoles)
        {
            hole.RpcGameStart(yRotation, spawnIndex, positionIndices[j]);
            ++j;
        }
        GameStart();

        // Spawn Bot if in Ranked / BattleRoyale
        if (GameModeManager.Instance.IsModeBattleRoyale)
        {
            // Bots receive the same shuffled position list, so they can use the positions left
            // after the players.
            // The mode's GameManager spawns its bots while it loads (GameInit).
        }

        _hasCallStartGame = true;
    }

    public void GameStart()
    {
        if (!GameModeManager.Instance.IsModeBattleRoyale)
        {
            // CancelWith stops the timer if this GameObject is destroyed.
            Timing.RunCoroutine(GameTimerCoroutine().CancelWith(gameObject), Segment.Update);
        }
    }
    private IEnumerator<float> GameTimerCoroutine()
    {
        _gameDuration = GAME_DURATION_IN_SECONDS;
        if (GameModeManager.Instance.IsModeSpeedRun) {
            _gameDuration = GAME_DURATION_IN_SECONDS;
        }

        // The 3 second wait comes before the countdown, so a 120 second round ends about 123
        // seconds after GameStart.
        yield return Timing.WaitForSeconds(3);

        while (_gameDuration > 0)
        {
            _gameDuration--;
            foreach (Hole hole in BaseGameManager.Instance.CurrentHoles)
            {
                // The value is sent after the decrement plus one: starting at 120 the first
                // broadcast is 120, and the last, when the counter reaches 0, is 1.
                hole.RpcRemainingTime(Mathf.FloorToInt(_gameDuration) + 1);
            }

            yield return Timing.WaitForSeconds(1f);
        }

        if (GameModeManager.Instance.IsModeSpeedRun) {
            BaseGameManager.Instance.GameEnd();
        }
        else {
            BaseGameManager.Instance.GameEnd();
        }
    }

    /// <summary>
    /// Returns the seconds still left on the counter, which is 0 once the countdown has finished.
    /// </summary>
    public int EndGame()
    {
        return _gameDuration;
    }

    public static string GetGameDurationAsString()
    {
        // Worked: 120 gives 2 minutes and 0 seconds, the minutes-only text; 90 gives 1 and 30, the
        // minutes-and-seconds text; 45 falls through to seconds only.
        System.TimeSpan t = new System.TimeSpan(0, 0, GAME_DURATION_IN_SECONDS);

        if (t.Minutes > 0 && t.Seconds == 0)
        {
            return string.Format(LocalizationManager.GetTranslation("TXT_DURATION_MN"), t.Minutes);
        }

        if (t.Minutes > 0 && t.Seconds > 0)
        {
            return string.Format(LocalizationManager.GetTranslation("TXT_DURATION_MN_S"), t.Minutes, t.Seconds);
        }

        return string.Format(LocalizationManager.GetTranslation("TXT_DURATION_S"), t.Seconds);
    }

    public void ResetTime() {
        _gameDuration = GAME_DURATION_IN_SECONDS;
    }
    #endregion
}
