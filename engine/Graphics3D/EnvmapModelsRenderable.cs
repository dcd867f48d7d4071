#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace ObneVio.Graphics3D
{
    /// <summary>
    /// ENVMAPMODEL
    /// </summary>
    public class EnvmapModelsRenderable : Renderable
    {
        // Model.
        Model model;

        // Bones.
        Matrix[] boneTransforms;

        // Render states.
        BlendState blendState;
        RasterizerState rasterizerState;
        DepthStencilState depthStencilState;

        /// <summary>
        /// Gets or sets alpha value.
        /// </summary>
        public float Alpha { get; set; }

        /// <summary>
        /// Gets or sets effect emissive color.
        /// </summary>
        public Vector3 EmissiveColor { get; set; }

        /// <summary>
        /// Gets or sets effect diffuse color.
        /// </summary>
        public Vector3 DiffuseColor { get; set; }

        /// <summary>
        /// Gets or sets effect specular color.
        /// </summary>
        public Vector3 SpecularColor { get; set; }

        /// <summary>
        /// Gets or sets effect specular power.
        /// </summary>
        public float SpecularPower { get; set; }

        /// <summary>
        /// Gets or sets lighting is enabled.
        /// </summary>
        public bool LightingEnabled { get; set; }

        /// <summary>
        /// Gets or sets prefers per-pixel lighting.
        /// </summary>
        public bool PreferPerPixelLighting { get; set; }

        /// <summary>
        /// Gets or sets texture is enabled.
        /// </summary>
        public bool TextureEnabled { get; set; }

        /// <summary>
        /// Gets or sets vertex color is enabled.
        /// </summary>
        public bool VertexColorEnabled { get; set; }

        /// <summary>
        /// EnvmapModels renderable constructor.
        /// </summary>
        /// <param name="_graphicsDevice">Graphics device.</param>
        /// <param name="_name">Model name.</param>
        /// <param name="_content">Content manager.</param>
        public EnvmapModelsRenderable(GraphicsDevice _graphicsDevice, string _name, ContentManager _content)
            : base(_graphicsDevice)
        {// Check arguments.
            if (_content == null) throw new ArgumentNullException("_content = NULL");

            // Set parameters.
            this.name = _name;
            // _name is both the asset loaded and the name of this renderable.
            this.model = _content.Load<Model>(_name);
            // Sized once to the bone count; CopyAbsoluteBoneTransformsTo needs an array at least
            // this long.
            this.boneTransforms = new Matrix[this.model.Bones.Count];
            this.blendState = BlendState.Opaque;
            // The rasterizer and depth states are created by this object and disposed in Dispose.
            // BlendState.Opaque is a shared built-in state and is not disposed.
            this.rasterizerState = new RasterizerState();
            this.rasterizerState.CullMode = CullMode.CullCounterClockwiseFace;
            this.rasterizerState.FillMode = FillMode.Solid;
            this.depthStencilState = new DepthStencilState();
            this.depthStencilState.DepthBufferEnable = true;
            this.depthStencilState.DepthBufferWriteEnable = true;
            this.Alpha = 1.0f;
            this.EmissiveColor = new Vector3(0.0f, 0.0f, 0.0f);
            this.DiffuseColor = new Vector3(1.0f, 1.0f, 1.0f);
            this.SpecularColor = new Vector3(1.0f, 1.0f, 1.0f);
            this.SpecularPower = 0.75f;
            this.LightingEnabled = false;
            this.PreferPerPixelLighting = false;
            this.TextureEnabled = true;
            this.VertexColorEnabled = false;
        }

        /// <summary>
        /// Dispose all unmanaged resources owned by the object model.
        /// </summary>
        public override void Dispose()
        {
            // Only the two states created in the constructor are disposed here; the model stays
            // with the content manager.
            this.rasterizerState.Dispose();
            this.depthStencilState.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Allow to actually draw an object model.
        /// </summary>
        /// <param name="_renderManager">Its parameters are used in Draw the object model.</param>
        public override void Draw(RenderManager _renderManager)
        {
            if (this.enable == true)
            {
                // Each state is set only when it differs, which avoids redundant device state
                // changes.
                if (this.graphicsDevice.BlendState != this.blendState) { this.graphicsDevice.BlendState = this.blendState; }
                if (this.graphicsDevice.RasterizerState != this.rasterizerState) { this.graphicsDevice.RasterizerState = this.rasterizerState; }
                if (this.graphicsDevice.DepthStencilState != this.depthStencilState) { this.graphicsDevice.DepthStencilState = this.depthStencilState; }
                if (this.graphicsDevice.SamplerStates[0] != SamplerState.LinearWrap) this.graphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;


                // Get all frames in the mesh of this model.
                for (int i = 0; i < this.frameList.Count; i++)
                {// Set position and model bone transform.
                    // The one model is shared by every frame entry, so its root transform is
                    // overwritten per entry and keeps the last entry's world after Draw.
                    this.model.Root.Transform = this.frameList[i].World;

                    // Copy model's bone transforms.
                    this.model.CopyAbsoluteBoneTransformsTo(this.boneTransforms);

                    // Render each model mesh.
                    foreach (ModelMesh mesh in this.model.Meshes)
                    {// Set each mesh effect.
                        // The foreach casts each effect, so a mesh whose effect is not an
                        // EnvironmentMapEffect throws InvalidCastException.
                        foreach (EnvironmentMapEffect effect in mesh.Effects)
                        {// Use parameters.
                            effect.World = this.boneTransforms[mesh.ParentBone.Index];
                            effect.View = _renderManager.Camera.View;
                            effect.Projection = _renderManager.Camera.Projection;
                            #region Enable Fog
                            // Fog is set explicitly either way because the effect keeps its
                            // settings from earlier draws.
                            if (_renderManager.FogEnabled == true)
                            {
                                effect.FogEnabled = true;
                                effect.FogStart = _renderManager.FogStart;
                                effect.FogEnd = _renderManager.FogEnd;
                                effect.FogColor = _renderManager.FogColor;
                            }
                            else
                            {
                                effect.FogEnabled = false;
                            }
                            #endregion
                            effect.AmbientLightColor = _renderManager.AmbientLightColor;
                            effect.Alpha = this.Alpha;
                            effect.EmissiveColor = this.EmissiveColor;
                            effect.DiffuseColor = this.DiffuseColor;
                        }

                        // Draw each mesh.
                        mesh.Draw();
                    }
                }
            }

            // The base Draw runs even when this renderable is disabled.
            base.Draw(_renderManager);
        }
    }
}
