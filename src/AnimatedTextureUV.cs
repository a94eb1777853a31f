/*
 * Plays a sprite-sheet animation by setting the renderer's main texture scale to one grid cell and
 * moving its offset to a cell picked from elapsed time and fps, with rowNumber and colNumber
 * shifting the starting cell.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimatedTextureUV : MonoBehaviour
{
    public bool showAnimate = true;
    public int colCount = 4;
    public int rowCount = 4;
    public int rowNumber;
    public int colNumber;
    public int totalCells = 4;
    public int fps = 10;
    public Vector2 offset;

    //Update
    public virtual void Update()
    {
        renderer.enabled = showAnimate;
        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
    }

    public virtual void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
    {
        int index = (int)(Time.time * fps);
        index = index % totalCells;

        Vector2 size = new Vector2(1.0f / colCount, 1.0f / rowCount);

        int uIndex = index % colCount;
        int vIndex = index / colCount;

        // V runs from the bottom, so row 0 is the top row; in a 4x4 grid, index 6 gives uIndex 2
        // and vIndex 1, so the offset is (0.5, 0.5).
        offset = new Vector2((uIndex + colNumber) * size.x, 1.0f - size.y - (vIndex + rowNumber) * size.y);

        renderer.material.SetTextureOffset("_MainTex", offset);
        renderer.material.SetTextureScale("_MainTex", size);
    }
}
