using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System;
using System.Collections.Generic;
using ObneVio.Mathematics;
using ObneVio.Base;

namespace ObneVio.Graphics2D
{
    public abstract class ParticleSystem
    {
        protected GraphicsDevice graphicsDevice = null;
        protected ContentManager contentManager = null;
        protected List<Particle> usedParticles = null;
        protected Queue<Particle> freeParticles = null;
        protected Queue<Particle> removedParticles = null;
        protected List<Camera> cameraList = null;
        protected SpriteBatch spriteBatch = null;
        protected Texture2D texture = null;
        protected Vector2 origin;
        protected int numberOfImages = 1;      // number of images in the texture
        protected long timeForNextParticle = 0;
        protected int count = 0;

        // constants
        protected string NAME = "Particles System";  // name of the effect
        protected string TEXTURE_FILE_NAME = null;   // path and name to the texture file                   
        protected int TIME_BETWEEN_PARTICLES = 5;    // milliseconds between particles
        protected bool IS_ANIMATED = false;         // if this is true the entire texture will be drawn 
        // otherwise one frame per texture                   
        protected int TIME_BETWEEN_CELLS = 5;       // Time between frame changes                  

        protected int MIN_ADD_PARTICLES;
        protected int MAX_ADD_PARTICLES;
        protected float MIN_LIFE_TIME;
        protected float MAX_LIFE_TIME;
        protected float MIN_START_ROTATION;
        protected float MAX_START_ROTATION;
        protected float MIN_START_SIZE;
        protected float MAX_START_SIZE;
        protected float MIN_SPEED;
        protected float MAX_SPEED;
        protected float MIN_VELOCITY_ON_X;
        protected float MAX_VELOCITY_ON_X;
        protected float MIN_VELOCITY_ON_Y;
        protected float MAX_VELOCITY_ON_Y;
        protected Color COLOR;
        protected float MIN_ANGULAR_VELOCITY;
        protected float MAX_ANGULAR_VELOCITY;

        protected BlendState blendState = BlendState.AlphaBlend;
        protected SamplerState samplerState = SamplerState.LinearClamp;
        protected DepthStencilState depthStencilState = DepthStencilState.Default;
        protected RasterizerState rasterizerState = RasterizerState.CullNone;
        protected SpriteSortMode spriteSortMode;
        protected Effect effect = null;

        /// <summary>
        /// Name of the particle system.
        /// </summary>
        public string Name
        {
            get { return NAME; }
        }
        /// <summary>
        /// Number of free particles.
        /// </summary>
        public int FreeParticleCount
        {
            get { return freeParticles.Count; }
        }
        /// <summary>
        /// Sort mode for all the particles system.
        /// </summary>
        public SpriteSortMode SpriteSortMode
        {
            get { return spriteSortMode; }
            set { spriteSortMode = value; }
        }
        /// <summary>
        /// Blend mode for all the particles system.
        /// </summary>
        public BlendState BlendState
        {
            get { return blendState; }
            set { blendState = value; }
        }
        /// <summary>
        /// Sampler mode for all the particles system.
        /// </summary>
        public SamplerState SamplerState
        {
            get { return samplerState; }
            set { samplerState = value; }
        }
        /// <summary>
        /// Depth mode for all the particles system, you can choose backface culling.
        /// </summary>
        public DepthStencilState DepthStencilState
        {
            get { return depthStencilState; }
            set { depthStencilState = value; }
        }
        /// <summary>
        /// Rasterizer mode for all the particles system, sets front or back face culling.
        /// </summary>
        public RasterizerState RasterizerState
        {
            get { return rasterizerState; }
            set { rasterizerState = value; }
        }
        /// <summary>
        /// Effect for all the particles system.
        /// </summary>
        public Effect Effect
        {
            get { return effect; }
            set { effect = value; }
        }
        /// <summary>
        /// If it's set, it will affect to all the particles.
        /// </summary>
        public Vector2 GlobalAcceleration
        {
            get;
            set;
        }
        /// <summary>
        /// Sets a predefined speed curve. If NULL the speed of the particles will 
        /// be always the initial random speed.
        /// </summary>
        public Spline SpeedSpline
        {
            get;
            set;
        }
        /// <summary>
        /// Sets a predefined velocity curve. If NULL the velocity on X axis of the particles 
        /// will be always the initial random velocity.
        /// </summary>
        public Spline VelocityOnXSpline
        {
            get;
            set;
        }
        /// <summary>
        /// Sets a predefined velocity curve. If NULL the velocity on Y axis of the particles 
        /// will be always the initial random velocity.
        /// </summary>
        public Spline VelocityOnYSpline
        {
            get;
            set;
        }
        /// <summary>
        /// Sets a predefined rotation curve. If NULL the rotation of the particles will 
        /// be always the initial random rotation.
        /// </summary>
        public Spline RotationSpline
        {
            get;
            set;
        }
        /// <summary>
        /// Sets a predefined scale on X axis curve. If NULL the particles will be growing
        /// until its life time is done.
        /// </summary>
        public Spline ScaleSplineOnX
        {
            get;
            set;
        }
        /// <summary>
        /// Sets a predefined scale on Y axis curve. If NULL the particles will be growing
        /// until its life time is done.
        /// </summary>
        public Spline ScaleSplineOnY
        {
            get;
            set;
        }
        /// <summary>
        /// Sets a predefined color curve for the texture. If NULL the particles will 
        /// be always the initial assigned color.
        /// </summary>
        public SplineColor ColorSpline
        {
            get;
            set;
        }
        /// <summary>
        /// Sets a predefined alpha curve for the texture. If NULL the particles will 
        /// be always between a sinusoidal curve.
        /// </summary>
        public Spline AlphaSpline
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_graphicsDevice">Can't be null.</param>
        /// <param name="_contentManager">Can't be null.</param>
        /// <param name="_particleBufferSize">Maximum number of particles at the same time.</param>
        public ParticleSystem(GraphicsDevice _graphicsDevice, ContentManager _contentManager, int _particleBufferSize)
        {
            if (_graphicsDevice == null)
            {
                throw new ArgumentNullException("_graphicsDevice = null on ParticleSystem()");
            }
            graphicsDevice = _graphicsDevice;

            if (_contentManager == null)
            {
                throw new ArgumentNullException("_contentManager = null on ParticleSystem()");
            }
            contentManager = _contentManager;

            cameraList = new List<Camera>(2);

            // parameters of particles, we need to do this here, because the constructor of
            // all derived classes is the previous of this constructor.
            SetupParameters();

            spriteBatch = new SpriteBatch(graphicsDevice);

            // the texture
            if (string.IsNullOrEmpty(TEXTURE_FILE_NAME))
            {
                const string message = "textureFilename wasn't set properly, so the particle system doesn't know what texture to load. Make sure your particle system's InitializeConstants function properly sets textureFilename.";
                throw new InvalidOperationException(message);
            }
            texture = contentManager.Load<Texture2D>(TEXTURE_FILE_NAME);

            // calculate the number of images betwen the texture
            numberOfImages = texture.Bounds.Width / texture.Bounds.Height;

            count = 0;

            // the used particles
            usedParticles = new List<Particle>(_particleBufferSize);

            // the removed particles
            removedParticles = new Queue<Particle>(_particleBufferSize);

            // the free particles, we create particles as much as the particle buffer size,
            // then we hide them in memory, when we need a new particle number we just take one
            // of the _particleBufferSize particles available.
            freeParticles = new Queue<Particle>(_particleBufferSize);

            // all particles will have the same size, so we need to set the origen only once
            for (int i = 0; i < _particleBufferSize; ++i)
            {
                Particle particle = new Particle();

                // only if we have more than one image
                if (numberOfImages > 1)
                {
                    // the particle is animated
                    if (IS_ANIMATED)
                    {
                        particle.SourceArea = new Rectangle(0, 0, texture.Height, texture.Height);
                    }
                    else
                    {
                        particle.SourceArea = new Rectangle(count * texture.Height, 0, texture.Height, texture.Height);
                        count++;
                        if (count >= numberOfImages)
                        {
                            count = 0;
                        }
                    }
                }
                else  // only 1 image
                {
                    particle.SourceArea = new Rectangle(0, 0, texture.Height, texture.Height);
                }

                freeParticles.Enqueue(particle);

                // origen on the middle of the texture
                if (i == 0)
                {
                    origin.X = particle.SourceArea.Width / 2;
                    origin.Y = particle.SourceArea.Height / 2;
                }
            }
        }

        /// <summary>
        /// Unload contents of the particle.
        /// </summary>
        public void Dispose()
        {
            graphicsDevice = null;
            texture = null;

            if (spriteBatch != null)
            {
                spriteBatch.Dispose();
                spriteBatch = null;
            }

            if (usedParticles != null)
            {
                usedParticles.Clear();
                usedParticles = null;
            }

            if (removedParticles != null)
            {
                removedParticles.Clear();
                removedParticles = null;
            }

            if (freeParticles != null)
            {
                freeParticles.Clear();
                freeParticles = null;
            }

            if (cameraList != null)
            {
                cameraList.Clear();
                cameraList = null;
            }

            if (contentManager != null)
            {
                contentManager.Unload();
                contentManager = null;
            }
        }

        /// <summary>
        /// Update all the particles.
        /// </summary>
        public void Update(float _timeStep)
        {
            timeForNextParticle++;

            for (int i = 0; i < usedParticles.Count; i++)
            {
                // particle aging
                usedParticles[i].TimeSinceStart += _timeStep;
                if (usedParticles[i].TimeSinceStart > usedParticles[i].Lifetime)
                {
                    usedParticles[i].Active = false;

                    freeParticles.Enqueue(usedParticles[i]);

                    removedParticles.Enqueue(usedParticles[i]);
                }
                else // move the particle
                {
                    float normalizedLifetime = usedParticles[i].TimeSinceStart / usedParticles[i].Lifetime;

                    // set the speed of the particle, if we have a predefined speed curve
                    // then we use it to set the speed
                    float particleSpeed = 0.0f;
                    if (SpeedSpline == null)
                    {
                        particleSpeed = usedParticles[i].Speed;
                    }
                    else
                    {
                        particleSpeed = SpeedSpline.EvaluateAtNormalized(normalizedLifetime);
                    }

                    // velocity on X axis
                    if (VelocityOnXSpline == null)
                    {
                        usedParticles[i].VelocityOnX += GlobalAcceleration.X * _timeStep;
                        usedParticles[i].CurrentPosition.X += particleSpeed * (usedParticles[i].VelocityOnX * _timeStep);
                    }
                    else
                    {
                        usedParticles[i].CurrentPosition.X += particleSpeed * (VelocityOnXSpline.EvaluateAtNormalized(normalizedLifetime));
                    }

                    // velocity on Y axis
                    if (VelocityOnYSpline == null)
                    {
                        usedParticles[i].VelocityOnY += GlobalAcceleration.Y * _timeStep;
                        usedParticles[i].CurrentPosition.Y += particleSpeed * (usedParticles[i].VelocityOnY * _timeStep);
                    }
                    else
                    {
                        usedParticles[i].CurrentPosition.Y += particleSpeed * (VelocityOnYSpline.EvaluateAtNormalized(normalizedLifetime));
                    }

                    // rotation
                    if (RotationSpline == null)
                    {
                        usedParticles[i].Rotation += usedParticles[i].AngularVelocity * _timeStep;
                        usedParticles[i].CurrentRotation = MathHelper.ToRadians(usedParticles[i].Rotation);
                    }
                    else
                    {
                        usedParticles[i].CurrentRotation = MathHelper.ToRadians(RotationSpline.EvaluateAtNormalized(normalizedLifetime));
                    }

                    // scale
                    if (ScaleSplineOnX == null)
                    {
                        usedParticles[i].CurrentScale.X = usedParticles[i].Scale.X * (0.75f + 0.25f * normalizedLifetime);
                    }
                    else
                    {
                        usedParticles[i].CurrentScale.X = ScaleSplineOnX.EvaluateAtNormalized(normalizedLifetime) * usedParticles[i].Scale.X;
                    }

                    if (ScaleSplineOnY == null)
                    {
                        usedParticles[i].CurrentScale.Y = usedParticles[i].CurrentScale.X;
                    }
                    else
                    {
                        usedParticles[i].CurrentScale.Y = ScaleSplineOnY.EvaluateAtNormalized(normalizedLifetime) * usedParticles[i].Scale.X;
                    }

                    // calculate the alpha value of the particle, if we have a predefined alpha curve
                    // we use the curve
                    float alphaValue = 0.0f;
                    if (AlphaSpline == null)
                    {
                        alphaValue = (4 * normalizedLifetime) * (1 - normalizedLifetime);
                    }
                    else
                    {
                        alphaValue = AlphaSpline.EvaluateAtNormalized(normalizedLifetime);
                    }

                    // set the color
                    if (ColorSpline == null)
                    {
                        usedParticles[i].CurrentColor = usedParticles[i].Color * alphaValue;
                    }
                    else
                    {
                        usedParticles[i].CurrentColor = ColorSpline.EvaluateAtNormalized(normalizedLifetime) * alphaValue;
                    }

                }
            }

            // remove particles
            while (removedParticles.Count != 0)
            {
                usedParticles.Remove(removedParticles.Dequeue());
            }
            removedParticles.Clear();
        }

        /// <summary>
        /// Draw the particle sistem
        /// </summary>
        public void Draw(float _timeStep)
        {
            // cameraList empty means no camera is added to the particle system
            if (cameraList.Count == 0)
            {
                if (spriteBatch != null)
                {
                    spriteBatch.Begin(spriteSortMode, blendState, samplerState, depthStencilState, rasterizerState, effect);

                    for (int i = 0; i < usedParticles.Count; ++i)
                    {
                        Particle p = usedParticles[i];
                        if (p.Active)
                        {
                            if (IS_ANIMATED)
                            {
                                p.FramesCounter++;
                                if (p.FramesCounter >= TIME_BETWEEN_CELLS)
                                {
                                    p.FramesCounter = 0;
                                    p.Index++;
                                    if (p.Index >= numberOfImages)
                                    {
                                        p.Index = 0;
                                    }
                                    p.SourceArea.X = p.Index * p.SourceArea.Width;
                                }
                            }// end if animated

                            // draw the texture
                            spriteBatch.Draw(texture, p.CurrentPosition, p.SourceArea, p.CurrentColor, p.CurrentRotation, origin, p.CurrentScale, SpriteEffects.None, 0.0f);
                        }
                    }// end for

                    spriteBatch.End();
                }
            }
            else  // there is at least one camera in the list
            {
                // global viewpport that must be restored after drawing the particles
                // because this is needed for the rest of the managers.
                Viewport originalViewport = graphicsDevice.Viewport;

                // loop thought the camera list
                for (int j = 0; j < cameraList.Count; ++j)
                {
                    // configure the graphic device for this camera
                    graphicsDevice.Viewport = cameraList[j].ScreenViewport;

                    if (spriteBatch != null)
                    {
                        spriteBatch.Begin(spriteSortMode, blendState, samplerState, depthStencilState, rasterizerState, effect, cameraList[j].Matrix);

                        for (int i = 0; i < usedParticles.Count; ++i)
                        {
                            Particle p = usedParticles[i];
                            if (p.Active)
                            {
                                // the frame advances once a draw, with the first camera
                                if (IS_ANIMATED && j == 0)
                                {
                                    p.FramesCounter++;
                                    if (p.FramesCounter >= TIME_BETWEEN_CELLS)
                                    {
                                        p.FramesCounter = 0;
                                        p.Index++;
                                        if (p.Index >= numberOfImages)
                                        {
                                            p.Index = 0;
                                        }
                                        p.SourceArea.X = p.Index * p.SourceArea.Width;
                                    }
                                }// end if animated

                                // draw the texture
                                spriteBatch.Draw(texture, p.CurrentPosition, p.SourceArea, p.CurrentColor, p.CurrentRotation, origin, p.CurrentScale, SpriteEffects.None, 0.0f);
                            }
                        }// end for

                        spriteBatch.End();
                    }// end if spritebatch

                }// end for
                // restore the global Viewport
                graphicsDevice.Viewport = originalViewport;

                cameraList.Clear();
            }
        }
        /// <summary>
        /// Add cameras that will be in use.
        /// </summary>
        /// <param name="_camera">Can't be null.</param>
        public void AddCamera(Camera _camera)
        {
            if (_camera == null)
            {
                throw new ArgumentNullException("_camera = null");
            }

            cameraList.Add(_camera);
        }
        /// <summary>
        /// Removes all active particles.
        /// </summary>
        public void ClearActiveParticles()
        {
            for (int i = 0; i < usedParticles.Count; ++i)
            {
                usedParticles[i].Active = false;
                freeParticles.Enqueue(usedParticles[i]);
                removedParticles.Enqueue(usedParticles[i]);
            }

            while (removedParticles.Count != 0)
            {
                usedParticles.Remove(removedParticles.Dequeue());
            }
            removedParticles.Clear();
        }
        /// <summary>
        /// Override this to setup the constants of the particle
        /// </summary>
        public virtual void SetupParameters()
        {
            NAME = "Particle System";            // name of the effect
            TEXTURE_FILE_NAME = "Particles\\Particle"; // path and name to the texture file                   
            IS_ANIMATED = false;                 // if this is true the entire texture will be drawn 
            // otherwise one frame per texture                                           
            TIME_BETWEEN_PARTICLES = 5;          // milliseconds between particles
            TIME_BETWEEN_CELLS = 5;             // Time between frame changes                  

            MIN_ADD_PARTICLES = 3;
            MAX_ADD_PARTICLES = 6;
            MIN_LIFE_TIME = 2.0f;
            MAX_LIFE_TIME = 5.0f;
            MIN_START_ROTATION = 0.0f;
            MAX_START_ROTATION = 0.0f;
            MIN_START_SIZE = 0.5f;
            MAX_START_SIZE = 1.5f;
            MIN_SPEED = 1.0f;
            MAX_SPEED = 5.0f;
            MIN_VELOCITY_ON_X = -10.0f;
            MAX_VELOCITY_ON_X = 10.0f;
            MIN_VELOCITY_ON_Y = -10.0f;
            MAX_VELOCITY_ON_Y = 10.0f;
            COLOR = Color.White;
            MIN_ANGULAR_VELOCITY = -0.1f;
            MAX_ANGULAR_VELOCITY = 0.1f;
        }
        /// <summary>
        /// If you want a different kind of emitters, just override this method.
        /// </summary>
        /// <param name="_position">Middle of particle texture.</param>
        /// <returns>The new position of the emmiter.</returns>
        public virtual Vector2 GetEmitterPosition(Vector2 _position)
        {
            return _position;
        }
        /// <summary>
        /// Adds particles to the particle effect.   
        /// </summary>
        /// <param name="_position">Position for all particles.</param>
        public virtual void AddParticles(Vector2 _position)
        {
            // to control the number of particles added, we use the timeForNextParticle variable.	
            if (timeForNextParticle > TIME_BETWEEN_PARTICLES)
            {
                timeForNextParticle = 0;

                _position = this.GetEmitterPosition(_position);

                // how many particle we need to add
                int numberToAdd = Mathematics.Mathematics.Random.Next(MIN_ADD_PARTICLES, MAX_ADD_PARTICLES);

                for (int i = 0; i < numberToAdd && freeParticles.Count > 0; ++i)
                {
                    // get the new particle
                    Particle particle = freeParticles.Dequeue();

                    // initial values
                    particle.Active = true;
                    particle.TimeSinceStart = 0.0f;
                    particle.Lifetime = Mathematics.Mathematics.RandomBetween(MIN_LIFE_TIME, MAX_LIFE_TIME);
                    particle.Index = 0;

                    // the texture indexing
                    // if there is at least one animation frame we set the frame to start
                    // with between the start and end
                    if (numberOfImages > 1 && !IS_ANIMATED)
                    {
                        int frameToStart = Mathematics.Mathematics.Random.Next(0, numberOfImages);
                        particle.SourceArea.X = frameToStart * particle.SourceArea.Width;
                    }

                    particle.Position = _position;
                    particle.CurrentPosition = particle.Position;

                    // generate a random value between the low and high value we set
                    particle.Rotation = Mathematics.Mathematics.RandomBetween(MIN_START_ROTATION, MAX_START_ROTATION);
                    // convert to radians as the spritebatch only understands radians
                    // but we supply input as degrees
                    particle.CurrentRotation = MathHelper.ToRadians(particle.Rotation);

                    // generate a random value between the low and high value we set
                    particle.Scale.X = Mathematics.Mathematics.RandomBetween(MIN_START_SIZE, MAX_START_SIZE);
                    particle.Scale.Y = particle.Scale.X;
                    particle.CurrentScale = particle.Scale;

                    // generate a random value between the low and high value we set
                    particle.VelocityOnX = Mathematics.Mathematics.RandomBetween(MIN_VELOCITY_ON_X, MAX_VELOCITY_ON_X);
                    particle.VelocityOnY = Mathematics.Mathematics.RandomBetween(MIN_VELOCITY_ON_Y, MAX_VELOCITY_ON_Y);
                    particle.Speed = Mathematics.Mathematics.RandomBetween(MIN_SPEED, MAX_SPEED);

                    particle.Color = COLOR;

                    particle.AngularVelocity = Mathematics.Mathematics.RandomBetween(MIN_ANGULAR_VELOCITY, MAX_ANGULAR_VELOCITY);

                    // add the particle to the used list
                    usedParticles.Add(particle);
                }
            }
        }
    }
}
