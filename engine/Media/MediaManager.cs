/*
 * Wraps the static MediaPlayer in an instance that also caches Song assets loaded through a
 * ContentManager, keyed by asset name. Each player call sits in a try/catch. Setters and commands
 * swallow failures. Getters retry the read once in the catch and let a second failure propagate.
 * Play(string) only finds songs that GetSong has already loaded.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace ObneVio.Media
{
    public class MediaManager
    {
        private ContentManager contentManager;
        /// <summary>
        /// Keyed by the asset name given to GetSong, and an entry exists only after a successful
        /// load.
        /// </summary>
        private Dictionary<string, Song> songs;

        public bool IsRepeating
        {
            get
            {
                // If the read throws, the catch repeats it once and a second failure reaches the
                // caller, as in every getter below.
                try { return MediaPlayer.IsRepeating; }
                catch { return MediaPlayer.IsRepeating; }
            }
            set
            {
                // Write failures are discarded, so the caller gets no sign that the player kept
                // its old value.
                try { MediaPlayer.IsRepeating = value; }
                catch { }
            }
        }

        public bool IsShuffled
        {
            get
            {
                try { return MediaPlayer.IsShuffled; }
                catch { return MediaPlayer.IsShuffled; }
            }
            set
            {
                try { MediaPlayer.IsShuffled = value; }
                catch { }
            }
        }

        public bool IsVisualizationEnabled
        {
            get
            {
                try { return MediaPlayer.IsVisualizationEnabled; }
                catch { return MediaPlayer.IsVisualizationEnabled; }
            }
            set
            {
                try { /* MonoGame has no visualizer: MediaPlayer.IsVisualizationEnabled can not be set */ }
                catch { }
            }
        }

        public bool IsMuted
        {
            get
            {
                try { return MediaPlayer.IsMuted; }
                catch { return MediaPlayer.IsMuted; }
            }
            set
            {
                try { MediaPlayer.IsMuted = value; }
                catch { }
            }
        }

        public float Volume
        {
            get
            {
                try { return MediaPlayer.Volume; }
                catch { return MediaPlayer.Volume; }
            }
            set
            {
                try { MediaPlayer.Volume = value; }
                catch { }
            }
        }

        public TimeSpan PlayPosition
        {
            get
            {
                try { return MediaPlayer.PlayPosition; }
                catch { return MediaPlayer.PlayPosition; }
            }
        }

        public MediaQueue Queue
        {
            get
            {
                try { return MediaPlayer.Queue; }
                catch { return MediaPlayer.Queue; }
            }
        }

        public MediaState State
        {
            get
            {
                try { return MediaPlayer.State; }
                catch { return MediaPlayer.State; }
            }
        }

        public bool GameHasControl
        {
            get
            {
                try { return MediaPlayer.GameHasControl; }
                catch { return MediaPlayer.GameHasControl; }
            }
        }


        public MediaManager(ContentManager _contentManager)
        {
            if (_contentManager == null) { throw new ArgumentNullException("_contentManager = NULL on SoundsManager Contructor"); }
            contentManager = _contentManager;
            // 5 is only the starting capacity, and the dictionary grows as more songs are cached.
            songs = new Dictionary<string, Song>(5);
        }

        public void Dispose()
        {
            contentManager = null;

            // Clearing the cache drops these references without unloading the songs, which stay
            // with the ContentManager that loaded them.
            if (songs != null)
            {
                songs.Clear();
                songs = null;
            }
        }

        /// <summary>No cargada, spamer el GetSong antes de Play</summary>
        public Song GetSong(string _name)
        {
            // On a miss the asset is loaded and cached, so two calls with "theme" load once and
            // return the same Song. If Load throws, nothing is cached.
            if (!songs.ContainsKey(_name))
            {
                Song song = contentManager.Load<Song>(_name);
                songs.Add(_name, song);
                return song;
            }
            else
            {
                return songs[_name];
            }
        }

        /// <summary>Indica si la musica esta cargada o no</summary>
        public bool IsSongLoaded(string _name)
        {
            // Reports only songs cached by this instance's GetSong, not assets the ContentManager
            // loaded by other means.
            if (!songs.ContainsKey(_name)) { return false; }
            return true;
        }

        public void Play(Song _song)
        {
            // Plays the given Song without adding it to the cache.
            try { MediaPlayer.Play(_song); }
            catch { }
        }

        public void Play(string _name)
        {
            // The name check throws before the player is touched, so an unloaded name fails loudly
            // while playback errors below are swallowed.
            if (!songs.ContainsKey(_name)) { throw new SystemException("This song " + _name + "it is not loaded."); }

            try { MediaPlayer.Play(songs[_name]); }
            catch { }
        }

        public void Pause()
        {
            // A player exception is discarded here as in the other commands, so State is the way
            // to confirm the change.
            try { MediaPlayer.Pause(); }
            catch { }
        }

        public void Resume()
        {
            try { MediaPlayer.Resume(); }
            catch { }
        }

        public void Stop()
        {
            try { MediaPlayer.Stop(); }
            catch { }
        }

        public void MoveNext()
        {
            // Steps through MediaPlayer's own queue, not the song cache, and failures are ignored.
            try { MediaPlayer.MoveNext(); }
            catch { }
        }

        public void MovePrevious()
        {
            try { MediaPlayer.MovePrevious(); }
            catch { }
        }
    }
}
