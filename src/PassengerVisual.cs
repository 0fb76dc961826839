/*
 * Rolls one type, 0 or 1 by default, and passes it to every element so all parts match.
 */
using UnityEngine;

public class PassengerVisual : MonoBehaviour
{
    public PassengerVisualElmt[] Element;
    public int MaxType = 2;

	void Start ()
	{
        RandomizeVisual();
	}

    public void RandomizeVisual()
    {
        int randVisual = Random.Range(0, MaxType);

        for (int i = 0; i < Element.Length; i++)
        {
            Element[i].Randomize(randVisual);
        }
    }
}
