/*
 * Checks the vertex stream that a circle outline builds for a world label.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldPanelsTests : AppTest
{
    [Fact]
    public void CircleOutlineDrawsTenShadowCopiesBeforeTheQuad()
    {
        Do("find 2");
        var label = Get<Text>("PumpLabel");
        label.text = "Cytropac";

        // The 66 vertices are ten six-vertex copies at alpha 128, offset from the quad, followed
        // by the opaque 100-unit quad at index 60.
        var quad = label.vertexStream.GetRange(60, 6);
        Assert.Equal(66, label.vertexStream.Count);
        Assert.Equal(new Vector3(-50, -50), quad[0].position);
        Assert.Equal(new Vector3(50, 50), quad[2].position);
        Assert.Equal(255, quad[0].color.a);
        Assert.NotEqual(quad[0].position, label.vertexStream[0].position);
        Assert.Equal(128, label.vertexStream[0].color.a);
    }
}
