/*
 * Keeps the name field and the saved player name in step: an empty edit restores the stored name,
 * and any other value is stored and saved at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomePseudo : MonoBehaviour
{
    public InputField pseudoField;

    public void SetPseudo(string pseudo)
    {
        pseudoField.text = pseudo;
    }

    public void SetColor(Color color)
    {
        pseudoField.textComponent.color = color;
    }

    public void CALLBACK_EVENT_OnChangePseudo(string newPseudo)
    {
        //check nullorempty
        if (string.IsNullOrEmpty(newPseudo))
        {
            // Putting the old text back keeps an empty name from being saved.
            pseudoField.text = PlayerData.Instance.Pseudo;
            
            return;
        }
        
        PlayerData.Instance.Pseudo = newPseudo;
        PlayerData.Instance.SaveData();
    }
}
