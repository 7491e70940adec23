/*
 * Base fields for a square grid lenth wide, split into cells stepLen long; Awake and Update are
 * empty virtual hooks.
 */
using UnityEngine;

public class TestTransportTrees : MonoBehaviour
{
    protected int steps;

    protected int x;

    protected int y;
    
    [SerializeField]
    protected int[,] p;

    protected float stepLen = 1.0f;

    protected float lenth = 40.0f;


    public virtual void Awake() {
    }

    public virtual void Update() {
    }
}
