using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the THR eggs; an inactive egg is free, so a caught or finished egg is reused as soon as
/// it hides.
/// </summary>
public class THRPool : MonoBehaviour
{
    public GameObject pooledObj;
    public GameObject parent;

    public int pooledAmount = 5;

    private List<THRObject> _pool;

    void Awake()
    {
        _pool = new List<THRObject>();
        for (int i = 0; i < pooledAmount; i++)
        {
            AddObject();
        }
    }

    private THRObject AddObject()
    {
        GameObject obj = Instantiate(pooledObj);
        obj.SetActive(false);
        obj.transform.SetParent(parent.transform, false);
        THRObject thr = obj.GetComponent<THRObject>();
        _pool.Add(thr);
        return thr;
    }

    /// <summary>
    /// The first idle egg, or a new one when all are busy.
    /// </summary>
    public THRObject GetPooledObject()
    {
        for (int i = 0; i < _pool.Count; i++)
        {
            if (!_pool[i].gameObject.activeSelf)
            {
                return _pool[i];
            }
        }
        return AddObject();
    }
}
