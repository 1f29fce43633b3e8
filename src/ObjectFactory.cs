/*
 * Instantiates prefabs and keeps a list of every object it creates, so ClearObjects can destroy
 * them all in one call when a level ends. DestroyObject removes an object from that list before
 * destroying it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectFactory : MonoBehaviour  {

    public static ObjectFactory instance;

    private List<GameObject> list;

    void Awake ()
    {
        instance = this;
        list = new List<GameObject>();
    }

    public GameObject GetObject (GameObject prefab)
    {
        GameObject tmp = GameObject.Instantiate(prefab);
        this.list.Add(tmp);
        return tmp;
    }

    public void DestroyObject (GameObject go)
    {
        if (list.Contains(go))
        {
            // Objects this factory never created are still destroyed; they just have nothing to
            // remove from the list.
            list.Remove(go);
        }
        Destroy(go);
    }

    public void ClearObjects ()
    {
        for (int i = list.Count - 1; i >= 0; i--)
        {
            Destroy(list[i]);
        }
        list.Clear();
    }
}
