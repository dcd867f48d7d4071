// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices (Xbox LIVE): MonoGame has no such namespace and
// no package serves it. Sign-in, gamer profiles and the avatar renderer are Xbox LIVE's and are not rebuilt here:
// only the members the engine calls, written from its callers. No profile is ever had, so a gamer's avatar
// is not valid and the callers fall back to a random one; the renderer keeps its settings and draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The game component of the gamer services; there is no sign-in service behind it here.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game _game) : base(_game) { }
    }

    public class Gamer
    {
        public string DisplayName { get; private set; }

        public Gamer(string _displayName)
        {
            DisplayName = _displayName;
        }
    }

    public class SignedInGamer : Gamer
    {
        public SignedInGamer(string _displayName) : base(_displayName) { }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        public GamerCollection(IList<T> _gamers) : base(_gamers) { }
    }

    public enum AvatarBodyType { Female = 0, Male = 1 }

    public enum AvatarRendererState { Loading = 0, Ready = 1, Unavailable = 2 }

    public enum AvatarEye { Neutral = 0, Angry, Confused, Happy, Laughing, Sad, Shocked, Sleeping, Yawning }

    public enum AvatarEyebrow { Neutral = 0, Angry, Confused, Raised, Sad }

    public enum AvatarMouth { Neutral = 0, Angry, Confused, Happy, Laughing, Sad, Shocked, Yawning }

    public struct AvatarExpression
    {
        public AvatarEye LeftEye { get; set; }
        public AvatarEyebrow LeftEyebrow { get; set; }
        public AvatarMouth Mouth { get; set; }
        public AvatarEye RightEye { get; set; }
        public AvatarEyebrow RightEyebrow { get; set; }
    }

    public class AvatarDescription
    {
        private static readonly Random random = new Random();

        public bool IsValid { get; private set; }
        public AvatarBodyType BodyType { get; private set; }
        public float Height { get; private set; }

        private AvatarDescription(bool _isValid, AvatarBodyType _bodyType, float _height)
        {
            IsValid = _isValid;
            BodyType = _bodyType;
            Height = _height;
        }

        public static AvatarDescription CreateRandom()
        {
            return CreateRandom(random.Next(2) == 0 ? AvatarBodyType.Female : AvatarBodyType.Male);
        }

        public static AvatarDescription CreateRandom(AvatarBodyType _bodyType)
        {
            return new AvatarDescription(true, _bodyType, 0.8f + (float)random.NextDouble() * 0.4f);
        }

        /// <summary>
        /// Completes at once: there is no gamer profile here, so the description it gives is not valid.
        /// </summary>
        public static IAsyncResult BeginGetFromGamer(Gamer _gamer, AsyncCallback _callback, object _asyncState)
        {
            IAsyncResult result = new CompletedResult(_asyncState);
            if (_callback != null) _callback(result);
            return result;
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult _result)
        {
            return new AvatarDescription(false, AvatarBodyType.Female, 0.0f);
        }

        private sealed class CompletedResult : IAsyncResult
        {
            public CompletedResult(object _asyncState) { AsyncState = _asyncState; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    /// <summary>
    /// Keeps what it is given; the avatar renderer itself is not rebuilt, so Draw draws nothing.
    /// </summary>
    public class AvatarRenderer : IDisposable
    {
        /// <summary>
        /// The number of bones of an avatar.
        /// </summary>
        public const int BoneCount = 71;

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public Vector3 LightColor { get; set; }
        public Vector3 LightDirection { get; set; }
        /// <summary>
        /// Always Ready here, so callers never wait, whereas XNA's renderer reports Loading until
        /// its avatar has loaded.
        /// </summary>
        public AvatarRendererState State { get { return AvatarRendererState.Ready; } }

        public AvatarRenderer(AvatarDescription _avatarDescription)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public void Draw(IList<Matrix> _bones, AvatarExpression _expression) { }

        public void Dispose() { }
    }

    public interface IAvatarAnimation
    {
        ReadOnlyCollection<Matrix> BoneTransforms { get; }
        AvatarExpression Expression { get; }
        void Update(TimeSpan _elapsedAnimationTime, bool _loop);
    }

    public enum AvatarAnimationPreset
    {
        Celebrate = 0, Clap, FemaleAngry, FemaleConfused, FemaleCry, FemaleIdleCheckNails, FemaleIdleFixShoe,
        FemaleIdleLookAround, FemaleIdleShiftWeight, FemaleLaugh, FemaleShocked, FemaleYawn, MaleAngry,
        MaleConfused, MaleCry, MaleIdleCheckHand, MaleIdleLookAround, MaleIdleShiftWeight, MaleIdleStretch,
        MaleLaugh, MaleSurprised, MaleYawn, Stand0, Stand1, Stand2, Stand3, Stand4, Stand5, Stand6, Stand7, Wave
    }

    /// <summary>
    /// A preset animation: the preset motions are console data, so its 71 bones stay identity while its clock advances.
    /// </summary>
    public class AvatarAnimation : IAvatarAnimation
    {
        private TimeSpan currentPosition = TimeSpan.Zero;
        private ReadOnlyCollection<Matrix> boneTransforms;

        public AvatarAnimation(AvatarAnimationPreset _preset)
        {
            Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
            for (int i = 0; i < AvatarRenderer.BoneCount; i++) bones[i] = Matrix.Identity;
            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
        }

        public ReadOnlyCollection<Matrix> BoneTransforms { get { return boneTransforms; } }
        /// <summary>
        /// Always the default expression, with every part Neutral, where XNA gives the preset's
        /// current face.
        /// </summary>
        public AvatarExpression Expression { get { return new AvatarExpression(); } }

        /// <summary>
        /// The loop flag is ignored and the clock never wraps or stops at the animation's end,
        /// unlike XNA's.
        /// </summary>
        public void Update(TimeSpan _elapsedAnimationTime, bool _loop)
        {
            currentPosition += _elapsedAnimationTime;
        }
    }
}
