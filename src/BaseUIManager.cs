/*
 * Button handlers that fade in the black screen and, once it is shown, hand off to the game
 * manager to return home. One goes through a full-screen ad, the other through a rewarded ad.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class BaseUIManager : MonoBehaviour
{
    public UIBlackScreen blackScreen;

    // Animations et gestions du passage a la scene suivante
    public void CALLBACK_BUTTON_ReloadGame() 
    {
        blackScreen.Show(() => { BaseGameManager.Instance.LoadHome(); });
    }
    
    public void CALLBACK_BUTTON_ReloadGameWithRewarded()
    {
        blackScreen.Show(() => { BaseGameManager.Instance.LoadHomeWithRewarded(); });
    }
}
