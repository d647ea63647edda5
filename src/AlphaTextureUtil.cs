/*
 * Builds a new RGBA texture from a greyscale mask. Every pixel becomes white, and its alpha is the
 * inverse of the source red channel.
 */
using UnityEngine;

public class AlphaTextureUtil
{
    public static Texture2D MakeWhiteTexture(Texture2D theAlphaTexture)
    {
        Texture2D maskAlphaTexture = new(theAlphaTexture.width, theAlphaTexture.height, TextureFormat.RGBA32, false);

        Color32[] theColors = theAlphaTexture.GetPixels32();
        var       pixelCount = theColors.Length;
        Color32   theWork = new(255, 255, 255, 255);
        for (var pos = 0; pixelCount > pos; ++pos)
        {
            // Red 0 gives alpha 255 (opaque) and red 255 gives alpha 0. The source's green, blue
            // and alpha are ignored.
            theWork.a      = (byte)(255 - theColors[pos].r);
            theColors[pos] = theWork;
        }

        maskAlphaTexture.SetPixels32(theColors);
        maskAlphaTexture.Apply();

        return maskAlphaTexture;
    }

}
