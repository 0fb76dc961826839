using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One tile of the Onet board (the root of the card prefab). It knows its inner board coordinates,
/// shows the face of its type and raises OnClick with those coordinates when its button is pressed.
/// A hidden card keeps its slot in the board's grid layout.
/// </summary>
[RequireComponent(typeof(Button))]
public class Card : MonoBehaviour
{
    public Image Face;
    public Text TypeText;
    public GameObject Selected;

    public UnityAction<int, int> OnClick = delegate { };

    public int XCoordinate { get; set; }
    public int YCoordinate { get; set; }
    public int Type { get; private set; }

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => OnClick(XCoordinate, YCoordinate));
    }

    /// <summary>
    /// Types 1 to 20 each have their own face, Resources "Onet/card_1" to "Onet/card_20".
    /// </summary>
    public void SetType(int type)
    {
        Type = type;
        Face.sprite = Resources.Load<Sprite>("Onet/card_" + type);
        TypeText.text = type.ToString();
    }

    public void SetSelected(bool selected)
    {
        Selected.SetActive(selected);
    }

    public void Show()
    {
        SetShown(true);
    }

    public void Hide()
    {
        SetShown(false);
        SetSelected(false);
    }

    private void SetShown(bool shown)
    {
        Face.enabled = shown;
        TypeText.gameObject.SetActive(shown);
        GetComponent<Button>().interactable = shown;
    }
}
