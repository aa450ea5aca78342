/*
 * Reuses child GameObjects of this object instead of creating and destroying them. The pool is
 * captured once in Awake. PoolDestroy only deactivates members. PoolInstantiate reactivates the
 * first inactive member at the given pose.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool : MonoBehaviour
{
    private List<GameObject> list = new List<GameObject>();

    private void Awake()
    {
        foreach (Transform t in transform)
        {
            list.Add(t.gameObject);
        }
    }

    public bool PoolDestroy(GameObject go)
    {
        if (list.Contains(go))
        {
            go.SetActive(false);
            return true;
        }
        else
        {
            return false;
        }
    }

    public GameObject PoolInstantiate(Vector3 position, Quaternion rotation)
    {
        foreach (GameObject go in list)
        {
            if (go != null)
            {
                if (!go.activeSelf)
                {
                    go.SetActive(true);
                    go.transform.position = position;
                    go.transform.rotation = rotation;
                    return go;
                }
            }
        }

        // Returned when every non-null member is already active or the pool is empty, so callers
        // must handle null.
        return null;
    }
}
