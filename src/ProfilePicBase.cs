using UnityEngine;

public class ProfilePicBase
{
    protected enum BG
    {
        BG_0,
        BG_1,
        BG_2,
        BG_3,
        BG_4,
        BG_COUNT
    }
    protected BG _thisBG;
    protected Texture2D bgTexture;
    protected Texture2D newTexture;

    /// <summary>
    /// Tints a layer by multiplying with c, then blends it onto newTexture by the layer's own
    /// alpha; a null layer is skipped.
    /// </summary>
    protected void AddToTexture(Texture2D texture, Color c)
    {
        //make sure we arent adding an empty passing - some ppl might not have something in a specific spot
        if (texture != null)
        {

            Color[] adder = texture.GetPixels();
            for (int i = 0; i < adder.Length; i++)
            {
                // Color multiplication also scales alpha, so a tint with alpha below 1 makes the
                // layer more transparent.
                adder[i] *= c;
            }

            // GetPixels returns pixels in order, so both textures must be 128x128 like newTexture
            // or the indexes will not match.
            Color[] main = newTexture.GetPixels();
            for (int i = 0; i < main.Length; i++)
            {
                // Color.Lerp seems to be lerping with alpha, I'm assuming for blurring, but this destroys
                // my render textures; so I make sure that whatever resulting pixel will take at least as much
                // alpha as either of the parents
                float maxAlpha = main[i].a;
                Color Lerped = Color.Lerp(main[i], adder[i], adder[i].a);
                Lerped.a = Mathf.Max(Lerped.a, maxAlpha);
                main[i] = Lerped;
            }
            newTexture.SetPixels(main);
            newTexture.Apply();
        }
    }
}
