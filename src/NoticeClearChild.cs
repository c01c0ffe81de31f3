/*
 * Destroys every child of this object when it is disabled, so it starts empty the next time it is
 * enabled.
 */
using Fish;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NoticeClearChild : MonoBehaviour
{
    private void OnDisable()
    {
        // Destroy is deferred until the end of the frame, so indexing with the original count
        // stays valid.
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            if (transform.GetChild(i))
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }

    private void Start()
    {
    }
    
    private void Update()
    {
    }
}
