/*
 * Sets _Alpha on this object's MeshRenderer material: 0.5 when see-through, 1 otherwise.
 */
using UnityEngine;

public class TransportTree : MonoBehaviour
{
    public TransportTree()
    {
    }

    public void SetTransport(bool bTransport)
    {
        MeshRenderer component = base.gameObject.GetComponent<MeshRenderer>();
        component.material.SetFloat("_Alpha", bTransport ? 0.5f : 1f);
    }
}
