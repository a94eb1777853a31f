using UnityEngine;
using Xunit;

public class AnimatedTextureUVTest
{
    [Fact]
    public void ShowsTheFrameOfTheGameTime()
    {
        var sheet = new GameObject("Sheet");
        var renderer = sheet.AddComponent<Renderer>();
        var animation = sheet.AddComponent<AnimatedTextureUV>();
        // 2.35 s at 10 fps is frame 23: of 4 cells cell 3, in row 0 at offset y 0.75.
        Time.time = 2.35f;
        animation.Update();
        Assert.Equal(new Vector2(0.75f, 0.75f), renderer.material.mainTextureOffset);
        Assert.Equal(new Vector2(0.25f, 0.25f), renderer.material.mainTextureScale);
        Assert.True(renderer.enabled);

        // Of 16 cells frame 23 is cell 7, column 3 of row 1.
        animation.totalCells = 16;
        animation.Update();
        Assert.Equal(new Vector2(0.75f, 0.5f), renderer.material.mainTextureOffset);

        animation.showAnimate = false;
        animation.Update();
        Assert.False(renderer.enabled);
    }
}
