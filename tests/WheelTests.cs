/*
 * Checks the wheel scene (build index 4). Arrow keys drive the wheel's motion, read back as the
 * _MotionAmount float on its material. A MaterialFactory hands out one cached, named material per
 * shader and throws for an unregistered one. Loading scene 0 destroys the wheel's material along
 * with the scene.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The wheel scene and the material cache it takes its material from.
/// </summary>
public class WheelTests : GameTest
{
    [Fact]
    public void ArrowKeysSpinTheWheelAndItsMotionReachesTheMaterialClamped()
    {
        Start(4);
        Material material = Find<Renderer>("Wheel").material;
        Run("key UpArrow 3");
        Assert.Equal(0.25f, material.floats["_MotionAmount"]);
        Run("wait 1");
        Assert.Equal(0.25f, material.floats["_MotionAmount"]);
        Run("key DownArrow 2");
        // Two down presses take the clamped 0.25 to 0.2, and two more give -0.2, compared to two
        // decimals.
        Assert.Equal(0.2f, material.floats["_MotionAmount"], 2);
        Run("key DownArrow 2");
        Assert.Equal(-0.2f, material.floats["_MotionAmount"], 2);
    }

    [Fact]
    public void TheFactoryMakesOneNamedMaterialPerShaderAndDestroysThemWithTheScene()
    {
        Start(4);
        Material wheel = Find<Renderer>("Wheel").material;
        Assert.Equal("PostFX - Wheel Motion", wheel.name);
        var factory = new MaterialFactory();
        Assert.Same(factory.Get("Hidden/Post FX/Wheel Motion"), factory.Get("Hidden/Post FX/Wheel Motion"));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
        SceneManager.LoadSceneAsync(0);
        Run("wait 0.1");
        Assert.True(wheel == null);
    }
}
