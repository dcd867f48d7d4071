/*
 * Exercises NetworkSessionStage, AvatarStage and AvatarAnimsStage through the Net and
 * GamerServices types. Most of the stages here are built with a null application. Results are read
 * back from the exact text of Info lines, so a change to any wording breaks these tests. The first
 * network test ends both stages' sessions in finally, so later searches find none.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using ObneVio.Stages;
using Xunit;

namespace ObneVio.Tests
{
    public class NetworkSessionStageTests
    {
        [Fact]
        public void NetworkSessionStage_creates_finds_and_joins_a_session()
        {
            // Both stages are built with a null application; host creates the session and guest
            // looks for it and joins.
            NetworkSessionStage host = new NetworkSessionStage(null, true);
            NetworkSessionStage guest = new NetworkSessionStage(null, true);
            try
            {
                // a second session ends the first
                NetworkSession first = host.CreateSession(NetworkSessionType.SystemLink, 1, 4);
                // Creating a second session ends the first one, which the next assertion checks.
                Assert.NotNull(host.CreateSession(NetworkSessionType.SystemLink, 1, 4));
                Assert.Equal(NetworkSessionState.Ended, first.SessionState);
                Assert.Contains("Is Host = True", host.Info());
                Assert.Contains("Network Session State = Lobby", host.Info());

                // The guest finds exactly one session, the host's second one, because the first
                // has ended.
                Assert.Single(guest.FindSessions(NetworkSessionType.SystemLink, 1, null));
                Assert.NotNull(guest.JoinSession(0));
                // joining again leaves the first join
                Assert.NotNull(guest.JoinSession(0));

                List<string> info = guest.Info();
                Assert.Contains("Network Session Type = SystemLink", info);
                Assert.Contains("Is Host = False", info);
                // After the join, each side sees two gamers: one local and one remote.
                Assert.Contains("All    Gamers = 2", info);
                Assert.Contains("Local  Gamers = 1", info);
                Assert.Contains("Remote Gamers = 1", info);
                Assert.Contains("Error message on Join Session: None.", info);
                Assert.Contains("Remote Gamers = 1", host.Info());
            }
            finally
            {
                guest.EndNetworkSessions();
                host.EndNetworkSessions();
            }
            // Once both stages have ended their sessions, a new search finds nothing.
            Assert.Empty(guest.FindSessions(NetworkSessionType.SystemLink, 1, null));
        }

        [Fact]
        public void NetworkSessionStage_reports_what_it_can_not_create_or_join()
        {
            NetworkSessionStage stage = new NetworkSessionStage(null, true);
            Assert.Contains("Network Session = null", stage.Info());

            // Joining before any search fails. The error line stays in Info even after a later
            // create succeeds.
            Assert.Null(stage.JoinSession(0));
            Assert.Contains("Error message on Join Session: You will need to call AvailableSessions() first.", stage.Info());
            // A call with 5 in place of 1 returns null, with no error text asserted, while 1
            // succeeds.
            Assert.Null(stage.CreateSession(NetworkSessionType.Local, 5, 4));
            Assert.NotNull(stage.CreateSession(NetworkSessionType.Local, 1, 4));
            Assert.Contains("Error message on Join Session: You will need to call AvailableSessions() first.", stage.Info());

            // Private slots equal to the gamer limit, 4 and 4, are refused.
            Assert.Null(stage.CreateSession(NetworkSessionType.Local, 1, 4, 4, null));
            Assert.Contains("Error message on Create Session: The _privateGamerSlots need to be < _maxGamers.", stage.Info());

            // A limit of 40 gamers is refused, and the message names maxGamers.
            Assert.Null(stage.CreateSession(NetworkSessionType.Local, new[] { new SignedInGamer("A") }, 40, 0, null));
            Assert.Contains(stage.Info(), line => line.StartsWith("Error message on Create Session: ") && line.Contains("maxGamers"));

            // A Ranked search finds nothing here, so index 0 reports a count of 0.
            stage.FindSessions(NetworkSessionType.Ranked, 1, null);
            Assert.Null(stage.JoinSession(0));
            Assert.Contains("Error message on Join Session: availableSessions.Count = 0", stage.Info());

            stage.FindSessions(NetworkSessionType.Local, 1, null);
            // Index 1 is past what the Local search found.
            Assert.Null(stage.JoinSession(1));
            Assert.Contains("Error message on Join Session: _availableSessionsIndex is out of range.", stage.Info());
            stage.EndNetworkSessions();
        }
    }

    public class AvatarTests
    {
        /// <summary>
        /// Fills all 71 bone slots with the same transform so a later check can see which bones a
        /// part takes.
        /// </summary>
        private static ReadOnlyCollection<Matrix> Bones(Matrix _transform)
        {
            Matrix[] bones = new Matrix[71];
            for (int i = 0; i < bones.Length; i++) bones[i] = _transform;
            return new ReadOnlyCollection<Matrix>(bones);
        }

        [Fact]
        public void AvatarStage_sets_a_random_avatar_or_falls_back_to_one_and_poses_the_left_arm()
        {
            AvatarStage stage = new AvatarStage(null, true, "AvatarStage");
            stage.Initialize();
            // Info is empty until an avatar is set.
            Assert.Empty(stage.Info());

            // With no gamer given, the stage still reaches Ready, and the stage's name appears
            // first in Info.
            stage.SetAvatar();
            Assert.Equal(AvatarRendererState.Ready, stage.State);
            Assert.Equal("AvatarStage", stage.Info()[0]);

            // With a gamer, the gamer's name leads Info, and a Height line is added.
            stage.SetAvatar(new SignedInGamer("Gamer"));
            Assert.Equal(AvatarRendererState.Ready, stage.State);
            Assert.Equal("Gamer", stage.Info()[0]);
            Assert.Contains(stage.Info(), line => line.StartsWith("Height"));

            Matrix moved = Matrix.CreateTranslation(1, 2, 3);
            stage.SetPosition(Bones(moved), AvatarParts.LeftArm);
            for (int i = 0; i < 71; i++)
            {
                // For LeftArm only bones 20, 25 and 33 take the new transform; every other bone
                // stays at Identity.
                Assert.Equal(i == 20 || i == 25 || i == 33 ? moved : Matrix.Identity, stage.BoneTransforms[i]);
            }
        }

        [Fact]
        public void AvatarAnimsStage_gives_presets_by_name_and_index_and_plays_a_custom_animation_into_AvatarStage()
        {
            using (TestApplication application = new TestApplication())
            {
                AvatarAnimsStage animations = new AvatarAnimsStage(application, "AvatarAnimsStage", true, TestApplication.ContentRoot);
                AvatarStage avatar = new AvatarStage(application, true, "AvatarStage");
                application.StagesManager.AddStage(animations);
                application.StagesManager.AddStage(avatar);
                application.Frames(1);

                // 31 presets are loaded, at indices 0 to 30: Celebrate is first and Wave last, so
                // index 31 is empty at first.
                Assert.Equal(31, animations.Count);
                Assert.Same(animations.GetAnimation("Wave"), animations.GetAnimation(30));
                Assert.Same(animations.GetAnimation("Celebrate"), animations.GetAnimation(0));
                Assert.Null(animations.GetAnimation(31));

                IAvatarAnimation custom = animations.GetAnimation("CustomWave");
                Assert.IsType<CustomAvatarAnimationPlayer>(custom);
                // Asking for CustomWave by name makes it available at index 31 as well.
                Assert.Same(custom, animations.GetAnimation(31));

                // After 0.6 seconds, bone 20 is at y 2, bone 25 at y 3 and the mouth is Happy. At
                // 1.2 seconds, bone 20 is at y 1, bone 25 at Identity and the mouth is Neutral.
                custom.Update(TimeSpan.FromSeconds(0.6), true);
                avatar.SetPosition(custom.BoneTransforms, custom.Expression);
                Assert.Equal(Matrix.CreateTranslation(0, 2, 0), avatar.BoneTransforms[20]);
                Assert.Equal(Matrix.CreateTranslation(0, 3, 0), avatar.BoneTransforms[25]);
                Assert.Equal(AvatarMouth.Happy, avatar.Mouth);

                custom.Update(TimeSpan.FromSeconds(0.6), true);
                avatar.SetPosition(custom.BoneTransforms, custom.Expression);
                Assert.Equal(Matrix.CreateTranslation(0, 1, 0), avatar.BoneTransforms[20]);
                Assert.Equal(Matrix.Identity, avatar.BoneTransforms[25]);
                Assert.Equal(AvatarMouth.Neutral, avatar.Mouth);

                // Called with false this time, 5 more seconds leave bone 25 at (0, 3, 0).
                custom.Update(TimeSpan.FromSeconds(5), false);
                avatar.SetPosition(custom.BoneTransforms, custom.Expression);
                Assert.Equal(Matrix.CreateTranslation(0, 3, 0), avatar.BoneTransforms[25]);
            }
        }
    }
}
