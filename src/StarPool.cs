/*
 * Keeps star instances in an idle list and an active list under parent. GetPooledObject moves the
 * first idle star to the active list or, when none remain and willGrow is set, makes a new one.
 * ReturnPooledObject moves the oldest active star back. Neither call changes a star's visible
 * state, so callers activate or deactivate it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarPool : MonoBehaviour
{
    public GameObject pooledObj;
    public GameObject parent;

    public int pooledAmount = 5;
    public bool willGrow = true;

    private List<StarMover> poolIdle;
    private List<StarMover> poolActive;

    void Awake()
    {
        // The lists are made in Awake so they exist before InitObjectList fills them in Start.
        poolIdle = new List<StarMover>();
        poolActive = new List<StarMover>();
    }

    void Start()
    {
        InitObjectList();
    }

    public void InitObjectList()
    {
        for (int i = 0; i < pooledAmount; i++)
        {
            GameObject obj = Instantiate(pooledObj);
            obj.SetActive(false);
            // Passing false keeps the prefab's local position rather than its world position when
            // parenting.
            obj.transform.SetParent(parent.transform, false);
            poolIdle.Add(obj.GetComponent<StarMover>());
        }
    }

    public StarMover GetPooledObject()
    {

        if (poolIdle.Count > 0)
        {
            poolActive.Add(poolIdle[0]);
            StarMover star = poolIdle[0];
            poolIdle.RemoveAt(0);
            return star;
        }

        else if (willGrow)
        {
            GameObject obj = Instantiate(pooledObj);
            obj.SetActive(false);
            obj.transform.SetParent(parent.transform, false);
            StarMover star = obj.GetComponent<StarMover>();
            poolActive.Add(star);
            return star;
        }

        // Null when the idle list is empty and the pool may not grow.
        return null;
    }

    public StarMover ReturnPooledObject()
    {
        if (poolActive.Count > 0)
        {
            // First in, first out: the star taken earliest is returned first.
            StarMover star = poolActive[0];
            poolIdle.Add(poolActive[0]);
            poolActive.RemoveAt(0);
            return star;
        }
        return null;
    }
}
