/*
 * Controls one placed level part. When LevelController creates it, it swaps the marker lovers in
 * the prefab for lovers made by ObjectFactory. It gives the player's spawn point from a child
 * tagged hero_spawn. When the player has moved far enough above it, it activates its closing
 * objects and sets closed, so LevelController closes it only once.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelPartController  : MonoBehaviour {
    public string id;
    public List<GameObject> closingParts;

    public List<LoverController> loversToSpawn;

    [HideInInspector]
    public bool closed = false;

    public void OnCreate ()
    {
        CreateLovers();
    }

    private void CreateLovers ()
    {
        if (loversToSpawn != null)
        {
            // Each marker is destroyed once its pose has been copied, so only the lovers made by
            // the factory remain. These lovers are removed when the level clears its objects.
            for (int i = loversToSpawn.Count - 1; i >= 0; i--)
            {
                GameObject tmpInstance = loversToSpawn[i].gameObject;
                GameObject tmpLover = ObjectFactory.instance.GetObject(MainConfig.instance.lover);
                tmpLover.transform.position = tmpInstance.transform.position;
                tmpLover.transform.rotation = tmpInstance.transform.rotation;

                Destroy(tmpInstance);
            }
        }
    }

    public Transform getRespawnPoint ()
    {
        // Only direct children are searched, so a hero_spawn object nested deeper is not found.
        foreach (Transform child in transform)
        {
            if (child.CompareTag("hero_spawn"))
            {
                return child;
            }
        }

        Debug.Log("part " + this.name + "has no respawn");
        return null;
    }

    public void closePart ()
    {
        // An empty list is only logged; the part is still marked closed.
        if (closingParts.Count == 0)
        {
            Debug.Log("Error: part " + this.gameObject.name + " has no closing");
        }

        foreach (GameObject go in closingParts)
        {
            go.SetActive(true);
        }

        closed = true;
    }
	
}
