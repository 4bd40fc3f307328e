/*
 * Reapplies the configured queue values to the renderer's materials every frame, index by index,
 * up to the shorter of the two arrays.
 */
using UnityEngine;

public class SetRenderQueueTest : MonoBehaviour
{
	[SerializeField] protected int[] m_queues = { 3000 };

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		Material[] materials = GetComponent<Renderer>().materials;
		for (int i = 0; i < materials.Length && i < m_queues.Length; ++i)
		{
			materials[i].renderQueue = m_queues[i];

		}

	}
}
