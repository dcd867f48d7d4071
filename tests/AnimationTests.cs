/*
 * Unit tests for the engine's animation pieces: Spline evaluation, looping and key editing,
 * KeyframeAnimation playback states, the 3D camera turning towards a target, and particle systems
 * on their own and inside a ParticlesStage. The Spline tests build two-key curves with the Line
 * helper so that ends, midpoints and time mapping can be checked by hand. The particle tests
 * subclass ParticleSystem to fix its parameters and to expose its used particles and SpriteBatch.
 * They then drive Update, AddParticles and Draw either directly or through a TestApplication's
 * frames, and read back counts, cells and positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObneVio.Base;
using ObneVio.Graphics2D;
using ObneVio.Stages;
using Xunit;
using Camera3D = ObneVio.Graphics3D.Camera;

namespace ObneVio.Tests
{
    public class AnimationTests
    {
        /// <summary>
        /// Builds a spline from _from at _fromTime to _to at _toTime, with zero tangents on both
        /// keys. By symmetry the midpoint is exact: Line(0, 10, 2, 4) gives 5 at time 3.
        /// </summary>
        private static Spline Line(float _from, float _to, float _fromTime, float _toTime)
        {
            Spline spline = new Spline();
            spline.AddKeyFrame(new KeyFrame(_fromTime, _from, 0, 0, CurveContinuity.Smooth));
            spline.AddKeyFrame(new KeyFrame(_toTime, _to, 0, 0, CurveContinuity.Smooth));
            return spline;
        }

        [Fact]
        public void Spline_evaluates_between_keys_and_normalized_across_their_span()
        {
            Spline spline = Line(0, 10, 2, 4);

            Assert.Equal(0f, spline.EvaluateAt(2), 3);
            Assert.Equal(5f, spline.EvaluateAt(3), 3);
            Assert.Equal(10f, spline.EvaluateAt(4), 3);
            // Normalized time maps 0..1 onto the keys' span 2..4, so 0.75 is 2 + 0.75 × 2 = 3.5.
            // The comparison is against EvaluateAt, not a number, so it holds whatever the curve's
            // shape between keys.
            Assert.Equal(spline.EvaluateAt(3.5f), spline.EvaluateAtNormalized(0.75f), 3);
        }

        [Fact]
        public void Spline_loops_past_the_end_only_when_looping_once_more_else_holds()
        {
            Spline spline = Line(0, 10, 0, 1);
            // Reference value a quarter into the one-second span, to compare with time 1.25 once
            // the spline wraps.
            float quarter = spline.EvaluateAt(0.25f);

            // With CycleOnce and Loop both set, time 1.25 wraps to 0.25 and must give the same
            // value.
            spline.SplineStates = SplineStates.CycleOnce;
            spline.Loop = true;
            Assert.Equal(quarter, spline.EvaluateAt(1.25f), 3);

            // Without Loop, the same time past the end gives the last key's value, 10.
            spline.Loop = false;
            Assert.Equal(10f, spline.EvaluateAt(1.25f), 3);

            spline.Loop = true;
            // Hold keeps the last value even with Loop set, so wrapping needs both settings.
            spline.SplineStates = SplineStates.Hold;
            Assert.Equal(10f, spline.EvaluateAt(1.25f), 3);
        }

        [Fact]
        public void Spline_Get_Set_and_RemoveAt_keep_the_keys_in_time_order()
        {
            Spline spline = new Spline();
            // Keys are added out of order, and indices afterwards are expected in time order: 0,
            // 1, 2.
            spline.AddKeyFrame(new KeyFrame(2, 20, 0, 0, CurveContinuity.Smooth));
            spline.AddKeyFrame(new KeyFrame(0, 0, 0, 0, CurveContinuity.Smooth));
            spline.AddKeyFrame(new KeyFrame(1, 10, 0, 0, CurveContinuity.Smooth));
            Assert.Equal(new[] { 0f, 1f, 2f }, new[] { spline.GetTime(0), spline.GetTime(1), spline.GetTime(2) });

            // Set at index 0 replaces the key at time 0 with one at time 5, which moves to the
            // end, so the times become 1, 2, 5.
            spline.Set(0, new KeyFrame(5, 50, 1, 2, CurveContinuity.Step));
            Assert.Equal(new[] { 1f, 2f, 5f }, new[] { spline.GetTime(0), spline.GetTime(1), spline.GetTime(2) });

            // Get fills an existing KeyFrame rather than returning one, so a blank one is made to
            // read into.
            KeyFrame read = new KeyFrame(0, 0, 0, 0, CurveContinuity.Smooth);
            spline.Get(2, read);
            Assert.Equal(new object[] { 5f, 50f, 1f, 2f, CurveContinuity.Step }, new object[] { read.Time, read.Value, read.TangentIn, read.TangentOut, read.Continuity });

            // This overload keeps the key's time: index 0 stays at time 1 and only its value
            // becomes 11.
            spline.Set(0, 11, 0, 0, CurveContinuity.Smooth);
            Assert.Equal(1f, spline.GetTime(0));
            Assert.Equal(11f, spline.GetValue(0));

            // Removing index 0, at time 1, leaves two keys with the first now at time 2.
            spline.RemoveAt(0);
            Assert.Equal(2, spline.Count);
            Assert.Equal(2f, spline.GetTime(0));
        }

        [Fact]
        public void KeyframeAnimation_plays_once_plays_in_a_loop_and_stops()
        {
            KeyframeAnimation animation = new KeyframeAnimation();
            // Over one second X goes from 0 to 10 and rotation from 0 to 90.
            animation.AddKeyFrame(0, new Vector2(0, 0), 0, 1);
            animation.AddKeyFrame(1, new Vector2(10, 20), 90, 2);
            AnimKeyframe frame = new AnimKeyframe();

            animation.Play();
            // Half a second in, both are halfway: X is 5 and rotation is 45.
            animation.EvaluateTimeStep(0.5f, frame);
            Assert.Equal(5f, frame.X, 3);
            Assert.Equal(45f, frame.Rotation, 3);
            // A further step of 1 takes time to 1.5, past the end; played once, X holds at the
            // last key's 10.
            animation.EvaluateTimeStep(1.0f, frame);
            Assert.Equal(10f, frame.X, 3);

            // Time is reset before looping; 1.5 seconds in a one-second loop wraps to 0.5, so X is
            // 5 again.
            animation.Time = 0;
            animation.PlayLoop();
            animation.EvaluateTimeStep(1.5f, frame);
            Assert.Equal(5f, frame.X, 3);
            Assert.Equal(AnimState.PlayLoop, animation.States);

            // After Stop a step leaves Time at the 1.5 reached while looping, and the frame reads
            // as held at the end, X = 10.
            animation.Stop();
            animation.EvaluateTimeStep(0.25f, frame);
            Assert.Equal(1.5f, animation.Time);
            Assert.Equal(10f, frame.X, 3);

            // A third key at time 2 makes the length 2, so normalized 0.5 is time 1, the second
            // key, and X is 10.
            animation.AddKeyFrame(2, new Vector2(0, 0), 0, 1);
            animation.EvaluateAtNormalized(0.5f, frame);
            Assert.Equal(10f, frame.X, 3);

            Assert.Equal(2f, animation.Length);
            // Length follows the last key's time, so removing the key at index 2 brings it back to
            // 1 and index 2 no longer exists.
            animation.RemoveAt(2);
            Assert.Equal(1f, animation.Length);
            Assert.Throws<ArgumentOutOfRangeException>(() => animation.Get(2, frame));
        }

        [Fact]
        public void AngleTo_turns_the_camera_towards_a_forward_an_upward_and_a_sideways_target()
        {
            // The targets are straight ahead along -Z, up at 45 degrees and along +X. Rotation X
            // is pitch and Y is yaw, in degrees. For example, (0, 10, -10) rises 10 over a run of
            // 10, so pitch is atan(1) = 45; +X is a quarter turn, yaw -90.
            Camera3D camera = new Camera3D("Camera", true, new Viewport(0, 0, 640, 480));
            Vector3[] targets = { new Vector3(0, 0, -10), new Vector3(0, 10, -10), new Vector3(10, 0, 0) };
            Vector3[] expected = { Vector3.Zero, new Vector3(45, 0, 0), new Vector3(0, -90, 0) };

            for (int i = 0; i < targets.Length; i++)
            {
                camera.Set(Vector3.Zero, targets[i]);
                Vector3 rotation = camera.CameraRotation;
                Assert.Equal(expected[i].X, rotation.X, 3);
                Assert.Equal(expected[i].Y, rotation.Y, 3);

                // A yaw-pitch matrix is rebuilt from the returned degrees and turns
                // Vector3.Forward (0, 0, -1). The result must point along the normalized target,
                // so the angles are checked by their effect as well as by value.
                Matrix turn = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(rotation.Y), MathHelper.ToRadians(rotation.X), 0);
                Vector3 forward = Vector3.Transform(Vector3.Forward, turn);
                Assert.True(Vector3.Distance(Vector3.Normalize(targets[i]), forward) < 0.001f);
            }
        }
    }

    /// <summary>
    /// A minimal particle system: three particles at a time, every two updates, each living a moment.
    /// </summary>
    public class TestParticleSystem : ParticleSystem
    {
        public TestParticleSystem(GraphicsDevice _graphicsDevice, Microsoft.Xna.Framework.Content.ContentManager _contentManager, int _bufferSize)
            : base(_graphicsDevice, _contentManager, _bufferSize) { }

        /// <summary>
        /// Exposes the base class's usedParticles and spriteBatch, so tests can inspect particles
        /// and check that the batch is disposed.
        /// </summary>
        public List<Particle> Particles { get { return usedParticles; } }
        public SpriteBatch SpriteBatch { get { return spriteBatch; } }

        public override void SetupParameters()
        {
            // The base defaults are set first so that the assignments below replace them.
            base.SetupParameters();
            NAME = "Test Particles";
            TEXTURE_FILE_NAME = "White";
            // Per the stage test below, AddParticles adds nothing until enough updates have passed
            // since the last add. It then adds exactly three, cut to the number of free slots.
            TIME_BETWEEN_PARTICLES = 2;
            MIN_ADD_PARTICLES = 3;
            MAX_ADD_PARTICLES = 3;
            // Equal minimum and maximum fix the lifetime; the stage test ends particles itself by
            // setting Lifetime to 0.
            MIN_LIFE_TIME = 60.0f;
            MAX_LIFE_TIME = 60.0f;
        }
    }

    /// <summary>
    /// The test particles on the four frames of a strip, each particle on one of them.
    /// </summary>
    public class FramesParticleSystem : TestParticleSystem
    {
        public FramesParticleSystem(GraphicsDevice _graphicsDevice, Microsoft.Xna.Framework.Content.ContentManager _contentManager, int _bufferSize)
            : base(_graphicsDevice, _contentManager, _bufferSize) { }

        public override void SetupParameters()
        {
            base.SetupParameters();
            // The Frames strip has 16-pixel cells, as the SourceArea X offsets 0, 16, 32 and 48
            // checked below show.
            TEXTURE_FILE_NAME = "Frames";
            TIME_BETWEEN_CELLS = 1;
        }
    }

    /// <summary>
    /// The same, each particle playing the strip a frame a draw.
    /// </summary>
    public class AnimatedFramesParticleSystem : FramesParticleSystem
    {
        public AnimatedFramesParticleSystem(GraphicsDevice _graphicsDevice, Microsoft.Xna.Framework.Content.ContentManager _contentManager, int _bufferSize)
            : base(_graphicsDevice, _contentManager, _bufferSize) { }

        public override void SetupParameters()
        {
            base.SetupParameters();
            IS_ANIMATED = true;
        }
    }

    public class ParticleTests
    {
        /// <summary>
        /// Each round runs three Update(0) calls before AddParticles, so each round is expected to
        /// add a batch of three while slots remain.
        /// </summary>
        private static void AddParticles(TestParticleSystem _particles, int _times)
        {
            for (int i = 0; i < _times; i++)
            {
                for (int update = 0; update < 3; update++) _particles.Update(0);
                _particles.AddParticles(Vector2.Zero);
            }
        }

        [Fact]
        public void Particles_on_a_strip_start_on_any_frame_animate_a_frame_a_draw_and_release_their_batch()
        {
            using (TestApplication application = new TestApplication())
            {
                application.Frames(1);
                Microsoft.Xna.Framework.Content.ContentManager content = new Microsoft.Xna.Framework.Content.ContentManager(application.Services, TestApplication.ContentRoot);
                Viewport viewport = application.GraphicsDevice.Viewport;

                FramesParticleSystem still = new FramesParticleSystem(application.GraphicsDevice, content, 60);
                // Twenty rounds of three fill all 60 slots, enough that each of the four cells is
                // expected to appear as a starting cell.
                AddParticles(still, 20);
                Assert.Equal(new[] { 0, 16, 32, 48 }, still.Particles.Select(particle => particle.SourceArea.X).Distinct().OrderBy(x => x));

                // two cameras draw the same frame
                AnimatedFramesParticleSystem animated = new AnimatedFramesParticleSystem(application.GraphicsDevice, content, 3);
                AddParticles(animated, 1);
                animated.AddCamera(new Camera(Vector2.Zero, viewport));
                animated.AddCamera(new Camera(new Vector2(100, 0), viewport));
                animated.Draw(0.1f);
                // Every Index is 1 after one Draw, so animated particles start together on cell 0
                // and advance once per Draw, not once per camera.
                Assert.All(animated.Particles, particle => Assert.Equal(1, particle.Index));

                // The batch is kept before Dispose so that its IsDisposed can be read afterwards.
                SpriteBatch batch = animated.SpriteBatch;
                animated.Dispose();
                Assert.True(batch.IsDisposed);
            }
        }

        [Fact]
        public void ParticlesStage_adds_ages_and_frees_particles_and_splines_drive_them()
        {
            using (TestApplication application = new TestApplication())
            {
                ParticlesStage stage = new ParticlesStage(application, true, "ParticlesStage");
                application.StagesManager.AddStage(stage);
                application.Frames(1);

                TestParticleSystem particles = new TestParticleSystem(application.GraphicsDevice,
                    new Microsoft.Xna.Framework.Content.ContentManager(application.Services, TestApplication.ContentRoot), 5);
                stage.AddParticleSystem(particles);

                // Before any frame has passed since the stage started, an add takes nothing, so
                // all five slots stay free.
                particles.AddParticles(new Vector2(100, 100));
                Assert.Equal(5, particles.FreeParticleCount);

                // After three frames an add takes three slots, leaving 2. An immediate second add
                // takes none because the interval has started again.
                application.Frames(3);
                particles.AddParticles(new Vector2(100, 100));
                Assert.Equal(2, particles.FreeParticleCount);

                particles.AddParticles(new Vector2(100, 100));
                Assert.Equal(2, particles.FreeParticleCount);

                // After three more frames only two slots remain, so the add is cut to two and none
                // are free. Info reports this under the system's NAME.
                application.Frames(3);
                particles.AddParticles(new Vector2(100, 100));
                Assert.Equal(0, particles.FreeParticleCount);
                Assert.Contains("Test Particles Free Particles 0", stage.Info());

                // One stage frame moves every particle off its start, with a Speed between 1 and
                // 5.
                application.Frames(1);
                foreach (Particle particle in particles.Particles)
                {
                    Assert.InRange(particle.Speed, 1f, 5f);
                    Assert.NotEqual(new Vector2(100, 100), particle.CurrentPosition);
                }

                // One-key splines act as constants: speed 0 freezes positions and alpha 0.5 gives
                // Color.White * 0.5.
                Spline still = new Spline();
                still.AddKeyFrame(new KeyFrame(0, 0, 0, 0, CurveContinuity.Smooth));
                Spline half = new Spline();
                half.AddKeyFrame(new KeyFrame(0, 0.5f, 0, 0, CurveContinuity.Smooth));
                particles.SpeedSpline = still;
                particles.AlphaSpline = half;
                // Positions are copied before the frame and compared after it by index, so the
                // list must keep its order across the frame.
                Vector2[] positions = particles.Particles.ConvertAll(particle => particle.CurrentPosition).ToArray();
                application.Frames(1);
                for (int i = 0; i < positions.Length; i++)
                {
                    Particle particle = particles.Particles[i];
                    Assert.Equal(positions[i], particle.CurrentPosition);
                    Assert.Equal(Color.White * 0.5f, particle.CurrentColor);
                }

                // With Lifetime zeroed, the next frame frees every particle: five slots are free
                // again and the used list is empty.
                foreach (Particle particle in particles.Particles) particle.Lifetime = 0;
                application.Frames(1);
                Assert.Equal(5, particles.FreeParticleCount);
                Assert.Empty(particles.Particles);
            }
        }
    }
}
