/*
 * Shows a random sprite from Sprites on Visual at start and on each RandomizeVisual call; Sprites
 * must be non-empty.
 */
using UnityEngine;

public class PassengerVisualStatic : MonoBehaviour
{
    public SpriteRenderer Visual;
    public Sprite[] Sprites;

    // Use this for initialization
    void Start ()
    {
        RandomizeVisual();
    }

    public void RandomizeVisual()
    {
        int rand = Random.Range(0, Sprites.Length);
        Visual.sprite = Sprites[rand];
    }
}
