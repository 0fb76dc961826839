/*
 * Sends the offline kenek across the screen on a repeating random timer once the current city has
 * an offline upgrade. Start reads the saved level: city 0 uses the bare key, and other cities add
 * the city number to it. At level 0 it waits for the shop's upgrade event, unsubscribes on the
 * first one and starts the loop.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;

public class KenekOfflineManager : MonoBehaviour
{
    public RandomCharacterMover KenekOffline;

    private float _waitingTime;

    public float SpineSpeed = 8f;


    void Start()
    {
        string city = PlayerPrefs.GetInt("tm_city", 0) != 0 ? PlayerPrefs.GetInt("tm_city", 0).ToString() : string.Empty;
        var offlineLevel = ObscuredPrefs.GetInt("tm_olv" + city, 0);

        if (offlineLevel > 0)
        {
            SpawnCharacter();
        }
        else
        {
            UIManager.Instance.ShopController.OnOfflineUpgraded += SpawnOnUpgrade;
        }
    }

    private void SpawnOnUpgrade()
    {
        UIManager.Instance.ShopController.OnOfflineUpgraded -= SpawnOnUpgrade;
        SpawnCharacter();
    }

    private void SpawnCharacter()
    {
        KenekOffline.Move();
        // The next pass comes 10 to 15 seconds past SpineSpeed, so with 8 it lands between 18 and
        // 23 seconds.
        _waitingTime = Random.Range(SpineSpeed + 10, SpineSpeed + 15);
        Invoke(nameof(SpawnCharacter), _waitingTime);
    }
}
