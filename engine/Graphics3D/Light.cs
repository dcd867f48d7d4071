/*
 * Shared state for lights: colors, spot cone angles, range, the view and projection matrices a
 * subclass derives from them, and shadow-map settings. The cone and range setters raise updated,
 * which the subclass's Update checks before rebuilding matrices, and also changed, the Element
 * flag; the color and shadow setters raise neither.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObneVio.Graphics3D
{
    public abstract class Light : Element
    {
        #region Interface

        /// <summary>
        /// Setting the diffuse color also overwrites Frame.color, so Color and ColorRGB report the
        /// light's diffuse color.
        /// </summary>
        public Vector4 DiffuseColor { get { return diffuseColor; } set { diffuseColor = value; color = diffuseColor; } }
        public Color DiffuseColorRGB
        {
            get { return new Color((byte)(DiffuseColor.X * 255), (byte)(DiffuseColor.Y * 255), (byte)(DiffuseColor.Z * 255)); }
            // Leaves the alpha of diffuseColor unchanged and, like the Vector4 setter, copies the
            // result into color.
            set { diffuseColor.X = value.R / 255f; diffuseColor.Y = value.G / 255f; diffuseColor.Z = value.B / 255f; color = diffuseColor; }
        }

        public Vector4 SpecularColor { get { return specularColor; } set { specularColor = value; } }
        public Color SpecularColorRGB
        {
            get { return new Color((byte)(SpecularColor.X * 255), (byte)(SpecularColor.Y * 255), (byte)(SpecularColor.Z * 255)); }
            set { specularColor.X = value.R / 255f; specularColor.Y = value.G / 255f; specularColor.Z = value.B / 255f; }
        }

        public float SpotInnerConeRadians { get { return spotInnerConeRadians; } set { spotInnerConeRadians = value; updated = true; changed = true; } }
        public float SpotOuterConeRadians { get { return spotOuterConeRadians; } set { spotOuterConeRadians = value; updated = true; changed = true; } }

        /// <summary>
        /// Degree views of the same radian fields: setting 15 stores about 0.2618 radians.
        /// </summary>
        public float SpotInnerConeDegrees { get { return MathHelper.ToDegrees(spotInnerConeRadians); } set { spotInnerConeRadians = MathHelper.ToRadians(value); updated = true; changed = true; } }
        public float SpotOuterConeDegrees { get { return MathHelper.ToDegrees(spotOuterConeRadians); } set { spotOuterConeRadians = MathHelper.ToRadians(value); updated = true; changed = true; } }

        public float Range { get { return range; } set { range = value; updated = true; changed = true; } }

        /// <summary>
        /// Set only by a subclass's Update; until it runs they are all-zero matrices and a null
        /// frustum.
        /// </summary>
        public Matrix View { get { return view; } }
        public Matrix Projection { get { return projection; } }
        public Matrix ViewProjection { get { return viewProjection; } }

        public BoundingFrustum BoundingFrustum { get { return boundingFrustum; } }

        public Texture2D ShadowMap { get { return shadowMap; } set { shadowMap = value; } }
        public float ShadowFactor { get { return shadowFactor; } set { shadowFactor = value; } }
        public float SoftShadowTexelSize { get { return softShadowTexelSize; } set { softShadowTexelSize = value; } }

        #endregion

        #region Implementation

        protected Vector4 diffuseColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
        protected Vector4 specularColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);

        protected float spotInnerConeRadians = MathHelper.ToRadians(90.0f);
        protected float spotOuterConeRadians = MathHelper.ToRadians(90.0f);

        protected float range = 100.0f;

        protected Texture2D shadowMap;

        protected Matrix view;
        protected Matrix projection;
        protected Matrix viewProjection;
        protected BoundingFrustum boundingFrustum;

        protected float shadowFactor = 100.0f;
        protected float softShadowTexelSize = (1.0f / 1024.0f);

        /// <summary>
        /// Raised by the cone and range setters and cleared by a subclass once its matrices are
        /// rebuilt.
        /// </summary>
        protected bool updated;

        #endregion
    }
}
