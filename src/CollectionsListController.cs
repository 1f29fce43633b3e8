/*
 * When the scene starts, fills a scroll list with one element for each collection in the main
 * config, then scrolls to the top. It needs a ScrollRect on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionsListController : MonoBehaviour
{
    public GameObject listContainer;
    public GameObject listElementPrefab;

    private ScrollRect scrollRect;

    public CollectionsListController()
    {}

    // Start is called before the first frame update
    void Start()
    {
        scrollRect = gameObject.GetComponent<ScrollRect>();

        var config = MainConfig.instance.collections;
        for (int i = 0; i < config.collections.Count; i++)
        {
            GameObject obj = GameObject.Instantiate(listElementPrefab);
            CollectionsWindowListElement controller = obj.GetComponent<CollectionsWindowListElement>();
            controller.SetData(config.collections[i]);
            // Setting transform.parent keeps the world scale, so the local scale is set back to
            // one afterwards.
            obj.transform.parent = listContainer.transform;
            obj.transform.localScale = Vector3.one;
        }

        scrollRect.verticalNormalizedPosition = 1.0f;
    }
}
