/*
 * Spawns a random passerby after a first 30 second wait, then again every SpineSpeed plus 30 to 40
 * seconds. Each spawn moves the chosen character and plays its voice if it has one.
 */
using UnityEngine;

public class RandomPasserbyController : MonoBehaviour
{
    public RandomCharacterMover[] RandomCharacters;

    private float _waitingTime;
    private int _index;

    public float SpineSpeed = 8f;
    public float LebaranChance = 0.5f;

    void Start()
    {
        _waitingTime = 30f;
        Invoke("SpawnCharacter", _waitingTime);
    }

    /// <summary>
    /// Also runs from the inspector context menu, and each call schedules another, so a manual call
    /// adds a second timer chain.
    /// </summary>
    [ContextMenu("Spawn Random Character")]
    public void SpawnCharacter()
    {
        SelectCharacter(RandomCharacters);
    }

    private void SelectCharacter(RandomCharacterMover[] charList)
    {
        _index = UnityEngine.Random.Range(0, charList.Length);
        charList[_index].Move();

        if(charList[_index].LebaranVoice != null)
            charList[_index].LebaranVoice.PlayVoice();

        _waitingTime = Random.Range(SpineSpeed + 30, SpineSpeed + 40);
        Invoke("SpawnCharacter", _waitingTime);
    }
}
