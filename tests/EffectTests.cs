/*
 * Drives particle and sheet-animation components through the engine loop and checks what they
 * leave on the scene and in materials. The particle test plays by resource id and watches the
 * returned object's active flag. The ripple test presses the mouse at screen centre and counts
 * sloped pixels in the normal texture. The three sheet tests step fixed-length frames and read
 * texture offsets, tile scale and the frame counter. Each test builds its own objects, and the
 * particle and ripple tests end by clearing the cache or freeing the ripple.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EffectTests : EngineTest
    {
        [Fact]
        public void ACachedEffectGoesBackToItsPoolWhenItsTimeIsUpAndAnUncachedOneIsDestroyed()
        {
            Scene.LoadConfig();
            // Resource 35127 is played for 0.2 s; it must be active at once and go inactive once
            // its time has passed.
            var first = ParticleManager.instance.PlayParticle(35127, 0.2f);
            Assert.True(first.activeSelf);
            Assert.True(RunUntil(() => !first.activeSelf));
            var again = ParticleManager.instance.PlayParticle(35127, 0.2f);
            // Assert.Same compares references, so only the very same instance coming back from the
            // pool passes, not an equal-looking new one.
            Assert.Same(first, again);
            Assert.True(again.activeSelf);

            // Resource 40001 is not cached: the played copy is destroyed after its time.
            var once = ParticleManager.instance.PlayParticle(40001, 0.2f);
            // Unity's overloaded == reports a destroyed object as null, which is how this wait
            // sees the destruction.
            Assert.True(RunUntil(() => once == null));
            // Empties the pool so the cached 35127 instance does not carry over into later tests.
            ParticleManager.instance.ClearCache();
        }

        [Fact]
        public void MilaDorRipplesTheNormalTextureWhereThePlayerPresses()
        {
            // The camera gets the MainCamera tag, and the test expects adding MilaDor to bring a
            // Camera component along with it.
            var go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            var ripple = go.AddComponent<MilaDor>();
            Assert.NotNull(go.GetComponent<Camera>());
            ripple.material = new Material(Shader.Find("Water"));

            // Still water: the timer writes flat gradients.
            Assert.True(RunUntil(() => ripple.material.GetTexture("_NorTex") != null));
            // The baseline is counted only after 100 ms of wall-clock time and one more 1/30 s
            // frame, since the texture is written on a timer and not on every frame.
            System.Threading.Thread.Sleep(100);
            EngineLoop.Frame(1f / 30f);
            int still = Sloped((Texture2D)ripple.material.GetTexture("_NorTex"));

            // Holding the left button at the screen centre is the press; the wait passes once more
            // pixels slope than in the still baseline.
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            Input.SetKey(KeyCode.Mouse0, true);
            try
            {
                Assert.True(RunUntil(() => Sloped((Texture2D)ripple.material.GetTexture("_NorTex")) > still));
            }
            finally
            {
                // Released and freed in finally so a failed wait leaves no key held; the last
                // assert then checks that every temporary render texture was given back.
                Input.SetKey(KeyCode.Mouse0, false);
                ripple.FreeRipple();
            }
            Assert.Equal(0, RenderTexture.temporaryCount);
        }

        /// <summary>
        /// Counts pixels whose red or green channel is above zero, so the count grows as ripples
        /// spread over the flat texture.
        /// </summary>
        private static int Sloped(Texture2D tex)
        {
            int n = 0;
            foreach (var c in tex.GetPixels()) if (c.r > 0f || c.g > 0f) n++;
            return n;
        }

        [Fact]
        public void BramevelSpeedIACStepsThroughTheSheetOnItsTimer()
        {
            var go = new GameObject("coin");
            var mat = new Material(Shader.Find("Sheet"));
            go.AddComponent<MeshRenderer>().sharedMaterial = mat;
            var anim = go.AddComponent<BramevelSpeedIAC>();

            // Offsets are collected on every loop tick until (0, 0.5) appears: with 0.25 tiles,
            // frame 4 is column 0 of the second row, at u = 0 and v = 1 - 0.25 * 2 = 0.5.
            var seen = new HashSet<Vector2>();
            Assert.True(RunUntil(() =>
            {
                var o = mat.GetTextureOffset("_MainTex");
                seen.Add(o);
                return seen.Contains(new Vector2(0f, 0.5f));
            }));
            // Vector2.zero is also accepted by the check below, since the offset may be read
            // before the first step sets it.
            Assert.Equal(new Vector2(0.25f, 0.25f), mat.GetTextureScale("_MainTex"));
            // Frames 0 to 4 of a 4 by 4 sheet: the top row, then the first of the second.
            foreach (var o in seen)
                Assert.Contains(o, new[] { Vector2.zero, new Vector2(0f, 0.75f), new Vector2(0.25f, 0.75f), new Vector2(0.5f, 0.75f), new Vector2(0.75f, 0.75f), new Vector2(0f, 0.5f) });
            anim.enabled = false;
        }

        [Fact]
        public void BramevelIACWaitsItsDelayThenPlaysFramesAndLoops()
        {
            var go = new GameObject("eff");
            var mr = go.AddComponent<MeshRenderer>();
            mr.sharedMaterial = new Material(Shader.Find("Sheet"));
            var anim = go.AddComponent<bramevel_IAC>();
            anim.MR = mr;
            // A 0.1 s start delay against 0.04 s frames keeps the renderer hidden for the first
            // frames before any tile shows.
            anim.startframedelaytime = 0.1f;

            // This first 0.04 s frame falls inside the delay, so the renderer is still off, yet
            // the 0.25 tile scale is already set.
            EngineLoop.Frame(0.04f);
            Assert.False(mr.enabled);
            Assert.Equal(new Vector2(0.25f, 0.25f), mr.sharedMaterial.GetTextureScale("_MainTex"));
            var offsets = new List<Vector2>();
            // Offsets are recorded only while the renderer is on, so hidden delay frames before
            // and after the run add nothing.
            for (int i = 0; i < 10; i++)
            {
                EngineLoop.Frame(0.04f);
                if (mr.enabled) offsets.Add(mr.sharedMaterial.GetTextureOffset("_MainTex"));
            }
            // 25 frames a second at 0.04 s a frame: one tile a frame; past frame 4 it hides and waits again.
            Assert.Equal(new[] { new Vector2(0.25f, 0.75f), new Vector2(0.5f, 0.75f), new Vector2(0.75f, 0.75f), new Vector2(0f, 0.5f) }, offsets.GetRange(0, 4));
            // Exactly four visible frames, tiles 1 to 4, before it hides again; tile 0 is never
            // recorded.
            Assert.Equal(4, offsets.Count);
            Assert.False(mr.enabled);
        }

        [Fact]
        public void BramevelIACPingPongTurnsBackAtTheLastFrame()
        {
            var go = new GameObject("eff");
            var mr = go.AddComponent<MeshRenderer>();
            mr.sharedMaterial = new Material(Shader.Find("Sheet"));
            var anim = go.AddComponent<bramevel_IAC>();
            anim.playMode = bramevel_IAC.PlayMode.PingPong;
            var frames = new List<int>();
            for (int i = 0; i < 14; i++)
            {
                EngineLoop.Frame(0.04f);
                // indexCout climbs to 5, one past the last frame 4, reads 3 as it turns, runs down
                // to -1, one before frame 0, and reads 2 as it turns up again.
                frames.Add(anim.indexCout);
            }
            // Up to the last frame, back down to the first, then up again; the frame past either end turns it.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 3, 2, 1, 0, -1, 2, 3, 4, 5 }, frames);
        }
    }
}
