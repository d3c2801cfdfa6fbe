/*
 * Makes the attached mesh blink forever: a coroutine started in Start flips the renderer's enabled
 * flag, holding each visible phase one second and each hidden phase a third of a second.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MeshRenderer))]
public class BlinkRenderer : MonoBehaviour 
{
    private MeshRenderer indicatorMeshRenderer;

    void Start()
    {
        indicatorMeshRenderer = GetComponent<MeshRenderer>();
        StartCoroutine(StartBlinking());
    }
    
    private IEnumerator StartBlinking()
    {
        // Waits one frame before the first flip.
        yield return null;
        while (true)
        {
            indicatorMeshRenderer.enabled = !indicatorMeshRenderer.enabled;
            if (indicatorMeshRenderer.enabled)
            {
                yield return new WaitForSeconds(1.00f);
            }
            else
            {
                yield return new WaitForSeconds(0.33f);
            }
        }
    }
}
