/*
 * Plays a flipbook on a model's material, choosing the frame from the local height of a separate
 * helper transform. Each TextureKeyFrameInfo splits the texture into an xCount by yCount grid. The
 * holder initializes every entry in Awake, which builds the offset table and takes the material.
 * It then updates each entry in LateUpdate, after animation has moved the helper for that frame.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class TextureKeyFrameInfo
{    

    [Tooltip("模型")]
    public Transform target;
    [Tooltip("虚拟体")]
    public Transform animate;

    public int xCount;
    public int yCount;
    [Tooltip("材质ID，从0起始，无多重材质请填0")]
    public int matIndex;    
    public int frameIndex;    

    [HideInInspector]
    public Material targetMat;
    [HideInInspector]
    public Vector2[] frames;


    const int scale = 10000;

    private int middleIndex;

    public void Update()
    {
        if (target == null || animate == null)
        {
            return;
        }
        // Each 0.01 of local y is one frame, rounded to the nearest hundredth: y = 0.03 gives 350,
        // and 350 / 100 - 1 = frame 2.
        middleIndex = (int)((animate.localPosition.y + 0.005f) * scale);
        frameIndex = middleIndex / 100 - 1;
        if (frameIndex <= 0)
        {
            frameIndex = 0;
        }
        // Heights past the last frame keep the previous offset.
        if (frameIndex >= frames.Length)
        {
            return;
        }
        targetMat.mainTextureOffset = frames[frameIndex];
    }

    public void Initialize()
    {
        if (target == null || animate == null)
        {
            return;
        }

        CreateFrames(xCount, yCount);
        
        Renderer render = target.gameObject.GetComponent<Renderer>();
        // Renderer.materials gives this renderer its own material copies, so other renderers
        // sharing the material are unaffected.
        targetMat = render.materials[matIndex];
        targetMat.mainTextureScale = new Vector2(1f / xCount, 1f / yCount);
    }

    public void CreateFrames(int argX,int argY)
    {
        frames = new Vector2[argX * argY];
        float dx = 1f / argX;
        float dy = 1f / argY;

        for (int i = 0; i < argY; i++)
        {
            for (int j = 0; j < argX; j++)
            {
                // Rows run from the top because UV y grows upward: in a 4 by 2 grid, index 0 is
                // (0, 0.5), the top-left cell.
                float y = 1 - dy * (i + 1);
                float x = j * dx;
                frames[i * argX + j] = new Vector2(x, y);
            }
        }
    }
}

public class TextureKeyFrameHolder : MonoBehaviour
{
    public TextureKeyFrameInfo[] animateInfo;

    private static List<Transform> buffTMs = new List<Transform>();

    void Awake()
    {
        InitializeAnimInfo();
    }

    void LateUpdate()
    {
        for (int i = 0; i < animateInfo.Length; i++)
        {
            animateInfo[i].Update();
        }
    }

    private void InitializeAnimInfo()
    {
        if (animateInfo.Length == 0)
        {
            return;
        }
        for (int i = 0; i < animateInfo.Length; i++)
        {
            animateInfo[i].Initialize();
        }
    }
}
