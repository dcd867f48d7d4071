// Stand-in for the CustomAvatarAnimation sample library (an XNA 4.0 sample outside this project that can't be had):
// the animation data loaded from content, its keyframes and a player that really plays them into IAvatarAnimation.
// Written from AvatarAnimsStage's calls; the .xnb layout is the one CustomAvatarAnimationDataReader below reads.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// The transform of one bone from a time on.
    /// </summary>
    public class Keyframe
    {
        public int Bone { get; private set; }
        public TimeSpan Time { get; private set; }
        public Matrix Transform { get; private set; }

        public Keyframe(int _bone, TimeSpan _time, Matrix _transform)
        {
            Bone = _bone;
            Time = _time;
            Transform = _transform;
        }
    }

    /// <summary>
    /// The expression of the avatar from a time on.
    /// </summary>
    public class AvatarExpressionKeyFrame
    {
        public TimeSpan Time { get; private set; }
        public AvatarExpression Expression { get; private set; }

        public AvatarExpressionKeyFrame(TimeSpan _time, AvatarExpression _expression)
        {
            Time = _time;
            Expression = _expression;
        }
    }

    public class CustomAvatarAnimationData
    {
        public string Name { get; private set; }
        public TimeSpan Length { get; private set; }
        public List<Keyframe> Keyframes { get; private set; }
        public List<AvatarExpressionKeyFrame> ExpressionKeyframes { get; private set; }

        public CustomAvatarAnimationData(string _name, TimeSpan _length, List<Keyframe> _keyframes, List<AvatarExpressionKeyFrame> _expressionKeyframes)
        {
            Name = _name;
            Length = _length;
            Keyframes = _keyframes;
            ExpressionKeyframes = _expressionKeyframes;
        }
    }

    /// <summary>
    /// Reads CustomAvatarAnimationData: name, length in ticks, the keyframes (bone, ticks, matrix)
    /// and the expression keyframes (ticks, left eye, left eyebrow, mouth, right eye, right eyebrow), each list after its count.
    /// </summary>
    public class CustomAvatarAnimationDataReader : ContentTypeReader<CustomAvatarAnimationData>
    {
        protected override CustomAvatarAnimationData Read(ContentReader _input, CustomAvatarAnimationData _existingInstance)
        {
            string name = _input.ReadString();
            TimeSpan length = TimeSpan.FromTicks(_input.ReadInt64());

            int count = _input.ReadInt32();
            List<Keyframe> keyframes = new List<Keyframe>(count);
            for (int i = 0; i < count; i++)
            {
                int bone = _input.ReadInt32();
                TimeSpan time = TimeSpan.FromTicks(_input.ReadInt64());
                keyframes.Add(new Keyframe(bone, time, _input.ReadMatrix()));
            }

            count = _input.ReadInt32();
            List<AvatarExpressionKeyFrame> expressionKeyframes = new List<AvatarExpressionKeyFrame>(count);
            for (int i = 0; i < count; i++)
            {
                TimeSpan time = TimeSpan.FromTicks(_input.ReadInt64());
                AvatarExpression expression = new AvatarExpression();
                expression.LeftEye = (AvatarEye)_input.ReadInt32();
                expression.LeftEyebrow = (AvatarEyebrow)_input.ReadInt32();
                expression.Mouth = (AvatarMouth)_input.ReadInt32();
                expression.RightEye = (AvatarEye)_input.ReadInt32();
                expression.RightEyebrow = (AvatarEyebrow)_input.ReadInt32();
                expressionKeyframes.Add(new AvatarExpressionKeyFrame(time, expression));
            }

            return new CustomAvatarAnimationData(name, length, keyframes, expressionKeyframes);
        }
    }

    /// <summary>
    /// Plays custom keyframes: each bone takes the transform of its latest keyframe, the expression its latest expression keyframe.
    /// </summary>
    public class CustomAvatarAnimationPlayer : IAvatarAnimation
    {
        private TimeSpan length;
        private TimeSpan currentPosition = TimeSpan.Zero;
        private List<Keyframe> keyframes;
        private List<AvatarExpressionKeyFrame> expressionKeyframes;
        private Matrix[] boneTransforms = new Matrix[AvatarRenderer.BoneCount];
        private AvatarExpression expression = new AvatarExpression();

        public CustomAvatarAnimationPlayer(string _name, TimeSpan _length, List<Keyframe> _keyframes, List<AvatarExpressionKeyFrame> _expressionKeyframes)
        {
            length = _length;
            keyframes = new List<Keyframe>(_keyframes);
            keyframes.Sort((a, b) => a.Time.CompareTo(b.Time));
            expressionKeyframes = new List<AvatarExpressionKeyFrame>(_expressionKeyframes);
            expressionKeyframes.Sort((a, b) => a.Time.CompareTo(b.Time));
            Pose();
        }

        public ReadOnlyCollection<Matrix> BoneTransforms { get { return new ReadOnlyCollection<Matrix>(boneTransforms); } }
        public AvatarExpression Expression { get { return expression; } }

        /// <summary>
        /// Advances the position, wrapping when looping, else stopping at the length.
        /// </summary>
        public void Update(TimeSpan _elapsedAnimationTime, bool _loop)
        {
            currentPosition += _elapsedAnimationTime;
            if (currentPosition > length)
            {
                currentPosition = (_loop && length > TimeSpan.Zero) ? TimeSpan.FromTicks(currentPosition.Ticks % length.Ticks) : length;
            }
            Pose();
        }

        private void Pose()
        {
            for (int i = 0; i < boneTransforms.Length; i++) boneTransforms[i] = Matrix.Identity;
            for (int i = 0; i < keyframes.Count && keyframes[i].Time <= currentPosition; i++)
            {
                boneTransforms[keyframes[i].Bone] = keyframes[i].Transform;
            }

            expression = new AvatarExpression();
            for (int i = 0; i < expressionKeyframes.Count && expressionKeyframes[i].Time <= currentPosition; i++)
            {
                expression = expressionKeyframes[i].Expression;
            }
        }
    }
}
