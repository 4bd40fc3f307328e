/*
 * Draws a gizmo path in the editor through this object's descendant transforms in hierarchy order.
 * It draws a line between each consecutive pair and a wire sphere of radius 0.3 on every point
 * after the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditorPathScript : MonoBehaviour
{

    public Color rayColor = Color.white;
    Transform[] theArray;
    public List<Transform> path_objs = new List<Transform>();

    void OnDrawGizmos()
    {

        Gizmos.color = rayColor;
        theArray = gameObject.GetComponentsInChildren<Transform>();

        // The list is rebuilt on every gizmo draw, so adding, removing or reordering children
        // changes the path at once.
        path_objs.Clear();
        foreach (Transform path_obj in theArray)
        {
            //transform itself is being counted, we want just childs
            if (path_obj != transform)
            {
                path_objs.Add(path_obj);
            }
        }

        for (int i = 0; i < path_objs.Count; i++)
        {
            Vector3 position = path_objs[i].position;
            if (i > 0)
            {
                Vector3 previous = path_objs[i - 1].position;
                Gizmos.DrawLine(previous, position);
                Gizmos.DrawWireSphere(position, 0.3f);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

}
