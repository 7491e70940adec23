/*
 * Spins the object about its local Y axis at rotateSpeed degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

public class SpinEx : MonoBehaviour {

    public float rotateSpeed =2f;

    void Start () {
	
	}

    void Update () {
        transform.Rotate(0, rotateSpeed * Time.deltaTime, 0);
    }
}
