/*
 * On Awake, copies each configured queue value onto the renderer's material at the same index,
 * stopping at the shorter array, so surplus materials or values are left alone.
 */
using UnityEngine;

/// <summary>
/// Simple example script showing how to set the render queue for a renderer's material at run-time.
/// </summary>

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
	[SerializeField] protected int[] m_queues = { 3000 };

	protected void Awake()
	{
		Material[] materials = GetComponent<Renderer>().materials;
		for (int i = 0; i < materials.Length && i < m_queues.Length; ++i)
		{
			materials[i].renderQueue = m_queues[i];
			Debug.Log("Set Render Queue : " + materials[i].renderQueue);
		}
	}
}
