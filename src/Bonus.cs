using UnityEngine;
using UnityEngine.UI;
using ScottGarland;

/// <summary>
/// One bonus row in the bonus panel: its name, the coins it pays, two icons, and the button that
/// gives way to a done mark once a one-time bonus is taken.
/// </summary>
public class Bonus : MonoBehaviour
{
    [SerializeField] public Text bonusNameDisplay;
    [SerializeField] public Text priceDisplay;
    [SerializeField] public Image[] Icons;
    [Space(5)]
    [SerializeField] public GameObject BonusButton;
    [SerializeField] public GameObject DoneIcon;

    public void SetBonusName(string name)
    {
        bonusNameDisplay.text = name;
    }

    /// <summary>
    /// The price is the whole-coin reward as a decimal string, shown shortened (1,5JT).
    /// </summary>
    public void SetBonusPrice(string price)
    {
        priceDisplay.text = NumberModifier.ModifyNumber(price, true);
    }

    public void SetBonusPrice(BigInteger price)
    {
        SetBonusPrice(price.ToString());
    }

    public void SetIcon(int index, Sprite icon)
    {
        Icons[index].sprite = icon;
    }
}
