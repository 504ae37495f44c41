/*
 * Runs the lobby scene, reachable through the static Instance set in Awake. A MEC coroutine
 * started in Start waits a frame, adjusts the camera and cross-promo layout, waits 0.2 s more,
 * refreshes meshes under low graphics and requests the ad banner. SetBackgroundMap swaps the
 * visible background and enables play only for a playable map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MEC;

public class HoleLobby : MonoBehaviour 
{
    public static HoleLobby Instance;

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        Timing.RunCoroutine(_Start(), Segment.Update);
    }

    private IEnumerator<float> _Start()
    {
        // Defers the setup below to the next frame.
        yield return 0f;

        if (HoleLobbyManager.Instance.EnableMapSelector)
            references.cameraTransform.localPosition = new Vector3(0.1f, 20.9f, -47f);

        // Aspect is width over height, so a 1080 x 2400 screen gives 0.45 and takes this layout.
        if (Camera.main.aspect < 0.5f)
            references.crossPromoObject.anchoredPosition = new Vector2(-202f, 200f);

        yield return Timing.WaitForSeconds(0.2f);

        if (PlayerData.Instance.LowGraphicSettings)
            HoleLobbyManager.Instance.UpdateAllMeshes();

        AdManager.Instance.ShowBanner(ShowBannerCallback);
    }

    void ShowBannerCallback(float height)
    {
        Debug.Log("ShowBanner complete");
    }

    #region Background Map

    public void SetBackgroundMap(string id)
    {
        foreach(LobbyBackgroundMap mapObj in references.backgroundMaps)
        {
            if(mapObj)
                mapObj.ActivateMap(mapObj.MapId == id);
        }

        // Development mode treats every map as unlocked.
        if (PlayerData.Instance.IsMapUnlocked(id) || HoleLobbyManager.Instance.MapUnlock == HoleLobbyManager.MapUnlockMode.DevelopmentMode)
        {
            HoleLobbyManager.Instance.EnablePlayButton(true);
            HomeManager.Instance.references.play.UpdateBestScore();

            // Only a playable map is stored and saved as the last map.
            PlayerData.Instance.LastMap = id;
            PlayerData.Instance.SaveData();
        }
        else
        {
            HoleLobbyManager.Instance.EnablePlayButton(false);
        }
    }

    #endregion

    [System.Serializable]
    public class EditorReferences
    {
        public Transform cameraTransform;

        public LobbyBackgroundMap[] backgroundMaps;
        public RectTransform crossPromoObject;
    }
}
