/*
 * Keeps a pool of effect objects split into idle and active lists. Start creates pooledAmount
 * inactive copies under parent; GetPooledObject hands out the oldest idle one or, when none are
 * left and willGrow is set, a new one, and otherwise returns null. Returned objects go back under
 * parent, deactivated, for reuse.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class TerminalUpgradeVFXPool : MonoBehaviour {
   
    public GameObject pooledObj;
    public GameObject parent;
    private List<GameObject> poolIdle;
    private List<GameObject> poolActive;
    public int pooledAmount = 5;

    public bool willGrow = true;

    private void Awake()
    {
        // The lists are created in Awake so they exist before Start fills them.
        poolIdle = new List<GameObject>();
        poolActive = new List<GameObject>();
    } 

    void Start()
    {
        InitObjectList();
    }

    public void InitObjectList()
    {
    
        for(int i = 0; i < pooledAmount; i++)
        {
            GameObject obj = Instantiate(pooledObj);
            obj.SetActive(false);
            obj.transform.SetParent(parent.transform, false);
            poolIdle.Add(obj);
        }
    }

    public GameObject GetPooledObject()
    {
        if(poolIdle.Count > 0)
        {
            poolActive.Add(poolIdle[0]);
            GameObject obj = poolIdle[0];
            poolIdle.RemoveAt(0);
            obj.SetActive(true);
            
            return obj;
        }
        else
        {
            if(willGrow)
            {
                GameObject obj = Instantiate(pooledObj);

                // Objects made on demand go straight to the active list and join the idle list
                // once returned, so the pool keeps its grown size.
                obj.SetActive(true);
                obj.transform.SetParent(parent.transform, false);              
                poolActive.Add(obj);

                return obj;
            }
            
        }

        return null;
    }

    public GameObject ReturnPooledObject(GameObject obj)
    {
        // Returns the given object; one that is not active returns null and changes nothing.
        if (poolActive.Contains(obj))
        {
            poolIdle.Add(obj);
            poolActive.Remove(obj);
            obj.transform.SetParent(parent.transform);
            obj.SetActive(false);

            return obj;
        }

        return null;
    }
} 
