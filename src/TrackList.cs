/*
 * An empty component: Start and Update have no body, so it does nothing.
 */
using UnityEngine;

public class TrackList : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }
}
