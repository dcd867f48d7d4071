/*
 * Tests for the sound and music managers, each reached through its stage after the stage is added
 * to a TestApplication and a frame has run. SoundsManager is checked for loading each name once,
 * lookup by index, its Info lines, and reloading new effects after its ContentManager unloads.
 * MediaManager is checked for loading a song once, refusing to play one not yet loaded, its player
 * states, and releasing songs when its stage is disposed.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using ObneVio.Media;
using ObneVio.Sounds;
using ObneVio.Stages;
using Xunit;

namespace ObneVio.Tests
{
    public class AudioTests
    {
        [Fact]
        public void SoundsManager_loads_a_name_once_gives_it_by_index_and_reloads_on_LoadContent()
        {
            using (TestApplication application = new TestApplication())
            {
                SoundsStage sounds = new SoundsStage(application, true, "SoundsStage", TestApplication.ContentRoot);
                application.StagesManager.AddStage(sounds);
                application.Frames(1);
                SoundsManager manager = sounds.SoundsManager;

                SoundEffect beep = manager.GetSoundEffect("Beep");
                Assert.Same(beep, manager.GetSoundEffect("Beep"));
                // Asking for an instance of Boop loads Boop as well, which brings the count to 2.
                Assert.NotNull(manager.GetSoundEffectInstance("Boop"));
                Assert.Equal(2, manager.Count);
                Assert.Same(beep, manager.GetSoundEffect(0));
                // Index -1 gives the first effect, as 0 does, while 2 throws with only two loaded.
                Assert.Same(beep, manager.GetSoundEffect(-1));
                Assert.Equal("Boop", manager.GetSoundEffect(1).Name);
                Assert.Throws<ArgumentOutOfRangeException>(() => manager.GetSoundEffect(2));
                Assert.Throws<ArgumentOutOfRangeException>(() => manager.GetSoundEffectInstance(2));
                Assert.Equal(new[] { "SoundsStage", "Sounds Effects Loaded = 2", "Beep", "Boop" }, sounds.Info());

                // This manager has its own ContentManager, so unloading that content affects only
                // this manager's effects.
                ContentManager content = new ContentManager(application.Services, TestApplication.ContentRoot);
                SoundsManager reloading = new SoundsManager(content);
                SoundEffect first = reloading.GetSoundEffect("Beep");
                // Unload disposes the loaded Beep. LoadContent must load it again as a new object,
                // still one entry and reachable by both index and name.
                content.Unload();
                reloading.LoadContent();
                Assert.Equal(1, reloading.Count);
                Assert.NotSame(first, reloading.GetSoundEffect(0));
                Assert.Same(reloading.GetSoundEffect(0), reloading.GetSoundEffect("Beep"));
                Assert.False(reloading.GetSoundEffect(0).IsDisposed);
            }
        }

        [Fact]
        public void MediaManager_loads_a_song_once_and_moves_the_player_through_its_states()
        {
            using (TestApplication application = new TestApplication())
            {
                MediaStage media = new MediaStage(application, true, "MediaStage", TestApplication.ContentRoot);
                application.StagesManager.AddStage(media);
                application.Frames(1);
                MediaManager manager = media.MediaManager;

                // Play does not load: a song not yet loaded throws SystemException and stays
                // unloaded until GetSong.
                Assert.Throws<SystemException>(() => manager.Play("Song"));
                Assert.False(manager.IsSongLoaded("Song"));
                Song song = manager.GetSong("Song");
                Assert.Same(song, manager.GetSong("Song"));
                Assert.True(manager.IsSongLoaded("Song"));

                manager.Play("Song");
                Assert.Equal(MediaState.Playing, manager.State);
                manager.Pause();
                Assert.Equal(MediaState.Paused, manager.State);
                manager.Resume();
                Assert.Equal(MediaState.Playing, manager.State);
                manager.Stop();
                Assert.Equal(MediaState.Stopped, manager.State);

                // Disposing the stage disposes the songs its manager loaded.
                media.Dispose();
                Assert.True(song.IsDisposed);
            }
        }
    }
}
