/*
 * Walks this object along the path of an EditorPathScript: each frame it moves toward
 * path_objs[CurrentWayPointID] at speed units a second and, on reaching it, takes the next one.
 * Past the last point it stays put, with CurrentWayPointID equal to the number of points.
 */
using UnityEngine;

public class MoveOnPathScript : MonoBehaviour
{
    public EditorPathScript PathToFollow;
    public int CurrentWayPointID = 0;
    public float speed;

    // Update is called once per frame
    void Update()
    {
        if (CurrentWayPointID >= PathToFollow.path_objs.Count)
        {
            return;
        }

        Vector3 target = PathToFollow.path_objs[CurrentWayPointID].position;
        float distance = Vector3.Distance(transform.position, target);
        if (distance <= speed * Time.deltaTime)
        {
            transform.position = target;
            CurrentWayPointID++;
        }
        else
        {
            transform.position += (target - transform.position) / distance * speed * Time.deltaTime;
        }
    }

    public void SetOntWayPointPosition(int id)
    {
        transform.position = PathToFollow.path_objs[id].position;
        CurrentWayPointID = id;
    }
}
