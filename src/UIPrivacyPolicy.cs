/*
 * Shows the GDPR object only when DalmevanSauce reports that GDPR applies, and the button opens
 * DalmevanSauce's GDPR settings.
 */
using UnityEngine;

public class UIPrivacyPolicy : MonoBehaviour
{
    public GameObject GDPRObject;
    
    void Start()
	{
        DalmevanSauce.RequestGdprApplicability(OnGDPRApplicabiliy);
	}
	
	public void OnGDPRApplicabiliy(bool b)
    {
        GDPRObject.SetActive(b);
    }

    public void CALLBACK_BUTTON_OnShow()
    {
        DalmevanSauce.ShowGDPRSettings(null);
    }
}
