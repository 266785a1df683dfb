/*
 * Gives the VideoPlayer and RawImage their own copy of a base RenderTexture, which is released
 * when this object is destroyed.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class VideoManager : MonoBehaviour
{
    [SerializeField] VideoPlayer player;
    [SerializeField] RawImage image;
    [SerializeField] RenderTexture baseTexture;
    RenderTexture tex;
    void Start()
    {
        tex = new RenderTexture(baseTexture);
        player.targetTexture = tex;
        image.texture = tex;
    }

    void Update()
    {
        
    }

    void OnDestroy()
    {
        Destroy(tex);
    }
}
