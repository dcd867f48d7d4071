/*
 * Caches sound effects loaded through an XNA ContentManager, reachable both by asset name and by
 * integer index. The name-based getters load an asset on its first request and append it to a
 * dictionary and a parallel list, so later requests reuse the cached effect. The index-based
 * getters read only from that list and never load anything. LoadContent reloads every cached name
 * through the ContentManager and rebuilds both collections.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;


namespace ObneVio.Sounds
{
    public class SoundsManager
    {
        ContentManager contentManager;
        Dictionary<string, SoundEffect> soundEffects;
        /// <summary>
        /// Holds the same effects as the dictionary, in the order they were added, so they can be
        /// fetched by index.
        /// </summary>
        List<SoundEffect> soundEffectsList;

        public int Count { get { return this.soundEffectsList.Count; } }

        public SoundsManager(ContentManager _contentManager)
        {
            if (_contentManager == null)
            {
                throw new ArgumentNullException("_contentManager = NULL on SoundsManager Contructor");
            }

            this.contentManager = _contentManager;
            // A capacity of 5 is only the starting size, and both collections grow as needed.
            this.soundEffects = new Dictionary<string, SoundEffect>(5);
            this.soundEffectsList = new List<SoundEffect>(5);
        }

        public void Dispose()
        {
            if (this.soundEffects != null)
            {
                this.soundEffects.Clear();
                this.soundEffects = null;
            }

            if (this.soundEffectsList != null)
            {
                this.soundEffectsList.Clear();
                this.soundEffectsList = null;
            }

            this.contentManager = null;
        }

        public void LoadContent()
        {
            // With an empty cache there is nothing to reload, so both collections are left as they
            // are.
            if (this.soundEffects.Count > 0)
            {
                this.soundEffectsList.Clear();

                // A new dictionary is built because changing the one being enumerated inside the
                // foreach can throw. The list is refilled in that dictionary's enumeration order.
                Dictionary<string, SoundEffect> _newSoundEffects = new Dictionary<string, SoundEffect>(5);

                foreach(var _tmpValue in this.soundEffects)
                {
                    SoundEffect _tmpSoundEffect = this.contentManager.Load<SoundEffect>(_tmpValue.Key);
                    _newSoundEffects.Add(_tmpValue.Key, _tmpSoundEffect);
                    this.soundEffectsList.Add(_tmpSoundEffect);
                }

                this.soundEffects.Clear();
                this.soundEffects = _newSoundEffects;
            }
        }

        public void UnloadContent()
        {
        }

        public void Update(float _time)
        {
        }     

        public SoundEffectInstance GetSoundEffectInstance(string _name)
        {
            // If "a" and then "b" are requested first, "b" sits at index 1. Each call returns a
            // new instance, so the caller can play it separately from other instances.
            if (!this.soundEffects.ContainsKey(_name))
            {
                SoundEffect _tmpSoundEffect = this.contentManager.Load<SoundEffect>(_name);

                this.soundEffects.Add(_name, _tmpSoundEffect);
                this.soundEffectsList.Add(_tmpSoundEffect);

                return _tmpSoundEffect.CreateInstance();
            }

            return this.soundEffects[_name].CreateInstance();
        }

        public SoundEffect GetSoundEffect(string _name)
        {
            if (!this.soundEffects.ContainsKey(_name))
            {
                SoundEffect _tmpSoundEffect = this.contentManager.Load<SoundEffect>(_name);

                this.soundEffects.Add(_name, _tmpSoundEffect);
                this.soundEffectsList.Add(_tmpSoundEffect);

                return _tmpSoundEffect;
            }

            return this.soundEffects[_name];
        }

        public SoundEffectInstance GetSoundEffectInstance(int _index)
        {
            // A negative index is clamped to 0, so -3 returns the first effect. Any index at or
            // above Count throws, which includes every index when the cache is empty.
            if (_index < 0)
            {
                _index = 0;
            }

            if (_index >= this.soundEffectsList.Count)
            {
                throw new ArgumentOutOfRangeException("_index", "_index out of range on SoundsManager Get()");
            }

            return this.soundEffectsList[_index].CreateInstance();
        }

        public SoundEffect GetSoundEffect(int _index)
        {
            // Uses the same clamping and range check as the instance overload, but returns the
            // shared cached effect itself.
            if (_index < 0)
            {
                _index = 0;
            }

            if (_index >= this.soundEffectsList.Count)
            {
                throw new ArgumentOutOfRangeException("_index", "_index out of range on SoundsManager Get()");
            }

            return this.soundEffectsList[_index];
        }
    }
}
