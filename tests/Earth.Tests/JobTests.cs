using Earth.Example;
using Earth.States;
using UnityEngine;
using Xunit;

// The tests share Unity's static state (Time, Input, EarthManager.Instance), so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Earth.Tests
{
    // Each test loads the example's scene afresh and plays the example's commands on it, as the start does.
    public class JobTests
    {
        private readonly EarthScene scene;

        public JobTests()
        {
            PlayerLoop.Unload();
            scene = new EarthScene();
        }

        private void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Assert.True(scene.Run(command), command);
            }
        }

        [Fact]
        public void Start_ShowsScreenSizedRenderTextureFromTheCameraAndSpins()
        {
            Run("frames 1");

            var texture = Assert.IsType<RenderTexture>(scene.Image.texture);
            Assert.Equal((Screen.width, Screen.height), (texture.width, texture.height));
            Assert.Same(texture, scene.Manager.EarthCamera.Camera.targetTexture);
            Assert.IsType<IdleRotationState>(scene.Manager.Earth.CurrentState);
        }
    }
}
