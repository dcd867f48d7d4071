using Microsoft.Xna.Framework;

namespace ObneVio.Base
{
    /// <summary>
    /// What a Spline does past its last keyframe.
    /// </summary>
    public enum SplineStates
    {
        /// <summary>Holds the end values.</summary>
        Hold = 0,
        /// <summary>Starts again from the first keyframe when Loop is on.</summary>
        CycleOnce
    }

    /// <summary>
    /// One keyframe of a Spline.
    /// </summary>
    public sealed class KeyFrame
    {
        public float Time { get; set; }
        public float Value { get; set; }
        public float TangentIn { get; set; }
        public float TangentOut { get; set; }
        public CurveContinuity Continuity { get; set; }

        public KeyFrame(float _time, float _value, float _tangentIn, float _tangentOut, CurveContinuity _continuity)
        {
            Time = _time;
            Value = _value;
            TangentIn = _tangentIn;
            TangentOut = _tangentOut;
            Continuity = _continuity;
        }
    }

    /// <summary>
    /// A curve of keyframes kept in time order, evaluated by XNA's Curve.
    /// </summary>
    public sealed class Spline
    {
        #region Class Fields

        /// <summary>
        /// The Curve keeps its keys sorted by position. Indexes therefore follow time order, and
        /// adding a keyframe can shift the index of later ones.
        /// </summary>
        private Curve curve = new Curve();
        private bool loop = false;
        /// <summary>
        /// The field initializers don't call UpdatePostLoop, so PostLoop keeps the Curve's own
        /// setting until Loop or SplineStates is assigned. PreLoop is never changed here.
        /// </summary>
        private SplineStates splineStates = SplineStates.Hold;

        #endregion

        #region Properties

        public int Count { get { return curve.Keys.Count; } }

        public bool Loop
        {
            get { return loop; }
            set { loop = value; UpdatePostLoop(); }
        }

        public SplineStates SplineStates
        {
            get { return splineStates; }
            set { splineStates = value; UpdatePostLoop(); }
        }

        public float Time { get; set; }

        #endregion

        #region Class Methods

        public void Clear()
        {
            curve.Keys.Clear();
        }

        public void AddKeyFrame(KeyFrame _keyFrame)
        {
            // The values are copied into a new CurveKey, so changing the KeyFrame afterwards
            // leaves the curve as it is.
            curve.Keys.Add(new CurveKey(_keyFrame.Time, _keyFrame.Value, _keyFrame.TangentIn, _keyFrame.TangentOut, _keyFrame.Continuity));
        }

        /// <summary>
        /// Value of the curve at the given time.
        /// </summary>
        public float EvaluateAt(float _time)
        {
            return curve.Evaluate(_time);
        }

        /// <summary>
        /// Value of the curve at a point from 0 to 1 across the keyframes' span.
        /// </summary>
        public float EvaluateAtNormalized(float _at)
        {
            if (curve.Keys.Count == 0) return 0f;

            float first = curve.Keys[0].Position;
            float last = curve.Keys[curve.Keys.Count - 1].Position;

            // Maps 0..1 onto the first and last key times: keys at 2 and 6 with _at = 0.25 give
            // time 3. Values outside 0..1 fall before or after the keys and follow PreLoop or
            // PostLoop.
            return curve.Evaluate(first + _at * (last - first));
        }

        /// <summary>
        /// Fills the caller's KeyFrame instead of making a new one. An index out of range throws.
        /// </summary>
        public void Get(int _index, KeyFrame _keyFrame)
        {
            CurveKey key = curve.Keys[_index];

            _keyFrame.Time = key.Position;
            _keyFrame.Value = key.Value;
            _keyFrame.TangentIn = key.TangentIn;
            _keyFrame.TangentOut = key.TangentOut;
            _keyFrame.Continuity = key.Continuity;
        }

        /// <summary>
        /// Replaces a keyframe; it takes its place by its time.
        /// </summary>
        public void Set(int _index, KeyFrame _keyFrame)
        {
            // The new key is inserted by its own time, so it may end up at a different index than
            // _index.
            curve.Keys.RemoveAt(_index);
            AddKeyFrame(_keyFrame);
        }

        /// <summary>
        /// Changes a keyframe and keeps its time.
        /// </summary>
        public void Set(int _index, float _value, float _tangentIn, float _tangentOut, CurveContinuity _continuity)
        {
            // CurveKey is a reference type, so these writes change the key held by the curve. Its
            // position has no setter, which is why the time stays.
            CurveKey key = curve.Keys[_index];

            key.Value = _value;
            key.TangentIn = _tangentIn;
            key.TangentOut = _tangentOut;
            key.Continuity = _continuity;
        }

        public void RemoveAt(int _index)
        {
            curve.Keys.RemoveAt(_index);
        }

        /// <summary>
        /// Recomputes the tangents of every key, overwriting those given by the keyframes.
        /// </summary>
        public void ComputeTangent(CurveTangent _tangentType)
        {
            curve.ComputeTangents(_tangentType);
        }

        public void ComputeTangent(int _keyframeIndex, CurveTangent _tangentInType, CurveTangent _tangentOutType)
        {
            curve.ComputeTangent(_keyframeIndex, _tangentInType, _tangentOutType);
        }

        public float GetTime(int _index) { return curve.Keys[_index].Position; }
        public float GetValue(int _index) { return curve.Keys[_index].Value; }
        public float GetTangentIn(int _index) { return curve.Keys[_index].TangentIn; }
        public float GetTangentOut(int _index) { return curve.Keys[_index].TangentOut; }
        public CurveContinuity GetContinuity(int _index) { return curve.Keys[_index].Continuity; }

        // past the last keyframe the curve cycles only when looping once more is asked, else it holds
        private void UpdatePostLoop()
        {
            curve.PostLoop = (loop && splineStates == SplineStates.CycleOnce) ? CurveLoopType.Cycle : CurveLoopType.Constant;
        }

        #endregion
    }
}
