using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin counter the buy panels show while they are in; it reads the "cur" key.
/// </summary>
public class GameCurrency : MonoBehaviour
{
    public Text AmountText;

    public void Show()
    {
        UpdateAmount();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateAmount()
    {
        AmountText.text = PlayerPrefs.GetInt("cur").ToString();
    }
}
