/*
 * Holds an ordered list of transforms forming a path, empty by default.
 */
using UnityEngine;

public class Route : MonoBehaviour
{
    public Transform[] Path = new Transform[0];
}
