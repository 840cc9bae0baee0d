/*
 * Reuses GameObjects instantiated from one prefab under one parent. Pooled objects are kept
 * inactive; GetObject hands one back active, and AddObject returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectsPool
{
    private List<GameObject> _objectsPool;
    private GameObject _prefab;
    Transform _parentNode;

    public ObjectsPool(int startSize, GameObject prefab, GameObject parentNode)
    {
        _prefab = prefab;
        _parentNode = parentNode.transform;
        _objectsPool = new List<GameObject>();
        for (int i = 0; i < startSize; i++)
        {
            AddObject(InstantiateNewObject());
        }
    }
    private GameObject InstantiateNewObject()
    {
        return GameObject.Instantiate(_prefab, _parentNode);
    }


    public void AddObject(GameObject gameObject)
    {
        gameObject.SetActive(false);
        _objectsPool.Add(gameObject);
    }
    public GameObject GetObject()
    {
        if (_objectsPool.Count == 0)
        {
            // When the pool is empty, a fresh instance is returned without being pooled, with its
            // active state taken from the prefab. It joins the pool only when passed to AddObject.
            return InstantiateNewObject();
        }

        // Takes the oldest entry, so objects come back in first-in, first-out order.
        var result = _objectsPool[0];
        result.SetActive(true);
        _objectsPool.RemoveAt(0);

        return result;
    }
}
