/*
 * Sets the main texture of this object's renderer material and ignores null textures.
 */
using UnityEngine;

public class ReplaceTexture : MonoBehaviour 
{
    public void SetMainTex(Texture tex)
    {
        if (tex)
        {
            this.GetComponent<Renderer>().material.mainTexture = tex;
        }
    }
}
