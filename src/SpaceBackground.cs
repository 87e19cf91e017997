/*
 * Scrolls a UI texture's material offset in a loop: every 0.01 seconds val grows by 0.001 and the
 * offset becomes (1, -0.1) times val, so after 100 steps it is (0.1, -0.01).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpaceBackground : MonoBehaviour
{
    public UITexture thisTexture;

    private float val;
    private Vector2 uvAnimationRate = new Vector2(1.0f, -0.1f);
    private Vector2 uvOffset = Vector2.zero;

    public void ScrollBackground()
    {
        StartCoroutine(Move());
    }

    public IEnumerator Move()
    {
        while (true)
        {
            val += 0.001f;
            uvOffset = (uvAnimationRate*val);
            thisTexture.material.mainTextureOffset = uvOffset;
            yield return new WaitForSeconds(0.01f);
        }
    }
}
