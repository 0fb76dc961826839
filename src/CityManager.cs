/*
 * Tracks which cities are unlocked and handles buying and switching between them. Start restores
 * unlock flags from ObscuredPrefs and disables the Go button of the current city, which is kept in
 * plain PlayerPrefs. CheckCity either switches at once or remembers the index so BuyCity can act
 * after the purchase dialog. BuyCity changes only in-memory state and raises OnCityBought, so
 * unlocks persist only once SaveCity runs. ChangeCity saves clicker data, stores the index, plays
 * a button animation and loads scene 2 after two seconds.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CityManager : MonoBehaviour
{
    private static CityManager _instance;
   
    public static CityManager Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogError("City Manager Instance not assigned yet");
            }
            return _instance;
        }
    }

    public City[] Cities;
    /// <summary>
    /// Starts as an empty delegate, so BuyCity can invoke it without a null check.
    /// </summary>
    public UnityEngine.Events.UnityAction<int> OnCityBought = delegate { };

    public Spine.Unity.SkeletonGraphic CityButton;
    public string[] ButtonAnimations;

    /// <summary>
    /// Set only when CheckCity finds the city affordable, so BuyCity must follow such a call.
    /// </summary>
    private int _selectedCity;

	private void Awake()
	{
        _instance = this;
    }

	// Use this for initialization
	void Start ()
    {
        int selectedCity = PlayerPrefs.GetInt("tm_city", 0);

        Cities[selectedCity].GoButton.interactable = false;

        // City 0 is forced unlocked, so the loop below reads saved flags from index 1 onward.
        Cities[0].IsUnlocked = true;
        Cities[0].HidePrice();

        for (int i = 1; i < Cities.Length; i++)
        {
            bool isCityUnlocked = ObscuredPrefs.GetInt("tm_city_unlock_" + i, 0) == 1;

            Cities[i].IsUnlocked = isCityUnlocked;
            if (isCityUnlocked)
            {
                Cities[i].HidePrice();
            }
        }

	}

    public void CheckCity(int index)
    {
        if (Cities[index].IsUnlocked)
        {
            ChangeCity(index);
        }
        else
        {
            // Both values use the times-ten scale, so they compare in the same units.
            if(ClickerManager.Instance.CoinTimesTen >= Cities[index].PriceTimesTen)
            {
                UIManager.Instance.ShowBuyCity(true, Cities[index].CityIcon);
                _selectedCity = index;
            }
            else
            {
                UIManager.Instance.ShowCancelBuyCity(true);
            }
        }
    }

    public void BuyCity()
    {
        Cities[_selectedCity].IsUnlocked = true;
        Cities[_selectedCity].HidePrice();
        OnCityBought(_selectedCity);
    }
    public void ChangeCity(int index)
    {
        UIManager.Instance.ShowSelectCity(false);

        ClickerManager.Instance.SaveData();

        PlayerPrefs.SetInt("tm_city", index);

        CityButton.AnimationState.SetAnimation(0, ButtonAnimations[1], false);

        // The two-second wait gives the button animation time to play before the scene loads.
        StartCoroutine("WaitToChangeCity");
    }

    IEnumerator WaitToChangeCity()
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(2);
    }

    public void SaveCity()
    {
        for (int i = 0; i < Cities.Length; i++)
        {
            // City 0 is written too, though Start never reads its flag.
            int isCityUnlocked = Cities[i].IsUnlocked ? 1 : 0;

            ObscuredPrefs.SetInt("tm_city_unlock_" + i, isCityUnlocked);
        }
    }
}
