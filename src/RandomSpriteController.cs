/*
 * Sends a random sprite from Sprites across the screen between x 5 and x -5 on a repeating timer,
 * mirroring its scale to face the direction of travel. The first spawn comes after 10 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class RandomSpriteController : MonoBehaviour
{
    public GameObject[] Sprites;

    private float _waitingTime;
    private int _index;

    public float SpriteSpeed = 8f;

    void Start()
    {
        _waitingTime = 10f;
        Invoke("SpawnSprite", _waitingTime);
    }

    private void SpawnSprite()
    {
        // The same sprite can be picked again, even while its previous tween is still running.
        _index = UnityEngine.Random.Range(0, Sprites.Length);

        // Randomize Direction
        var right = UnityEngine.Random.Range(0, 2) == 0;

        var pos = Sprites[_index].transform.position;
        var scale = Sprites[_index].transform.localScale;
        if (right)
        {
            if (scale.x < 0)
            {
                scale.x *= -1;
            }
            pos.x = 5f;
        }
        else
        {
            if (scale.x > 0)
            {
                scale.x *= -1;
            }
            pos.x = -5f;
        }
        Sprites[_index].transform.position = pos;
        Sprites[_index].transform.localScale = scale;

        pos.x *= -1;

        // The tween lasts SpriteSpeed seconds, and the next spawn comes 10 to 20 seconds past
        // that, so with 8 it lands between 18 and 28 seconds.
        Sprites[_index].transform.DOMove(pos, SpriteSpeed).SetEase(Ease.Linear);

        _waitingTime = Random.Range(SpriteSpeed + 10, SpriteSpeed + 20);
        Invoke("SpawnSprite", _waitingTime);
    }
}
