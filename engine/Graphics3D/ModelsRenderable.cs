/*
 * Draws a content-pipeline Model with BasicEffect once for each Frame queued on it, using that
 * frame's world matrix, the render manager's camera, fog and ambient color, and its first
 * directional light. The constructor loads the model and fixes its render states. Per-material
 * settings live in public properties copied onto every effect at each draw. After drawing, the
 * base class empties the frame queue.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ObneVio.Graphics3D
{
    public class ModelsRenderable : Renderable
    {
        private Model model;

        public float Alpha { get; set; }
        public Vector3 EmissiveColor { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 SpecularColor { get; set; }
        public float SpecularPower { get; set; }
        public bool LightingEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }
        public bool TextureEnabled { get; set; }
        public bool VertexColorEnabled { get; set; }

        private Matrix[] boneTransforms;

        BlendState blendState;
        RasterizerState rasterizerState;
        DepthStencilState depthStencilState;

        #region Interface

        public ModelsRenderable(GraphicsDevice _graphicsDevice, string _name, ContentManager _content) : base(_graphicsDevice)
        {
            // Checked here because the load below needs it; the base constructor has already
            // rejected a null device.
            if (_content == null)
            {
                throw new ArgumentNullException("_content = NULL");
            }

            name = _name;

            // The name doubles as the content asset name; boneTransforms gets one slot per bone
            // for the absolute transforms computed at each draw.
            model = _content.Load<Model>(_name);
            boneTransforms = new Matrix[model.Bones.Count];
            
            // BlendState.Opaque is a shared built-in object, so unlike the two states created
            // below it is not disposed in Dispose.
            blendState = BlendState.Opaque;

            rasterizerState = new RasterizerState()
            {
                CullMode      = CullMode.CullCounterClockwiseFace,
                FillMode      = FillMode.Solid,
            };           

            depthStencilState = new DepthStencilState()
            {
                DepthBufferEnable = true,
                DepthBufferWriteEnable = true,
            };
            
            // Default Alpha is 1 (No transparency);
            Alpha = 1.0f;
            
            EmissiveColor = new Vector3(0.0f, 0.0f, 0.0f);
            DiffuseColor = new Vector3(1.0f, 1.0f, 1.0f);
            SpecularColor = new Vector3(1.0f, 1.0f, 1.0f);
            SpecularPower = 0.75f;
            LightingEnabled = false;
            PreferPerPixelLighting = false;
            TextureEnabled = true;
            VertexColorEnabled = false;

            // Only the first mesh's bounding sphere is used, enclosed in a box: centre (0,1,0) and
            // radius 2 give Min (-2,-1,-2) and Max (2,3,2).
            localAABB = BoundingBox.CreateFromSphere(model.Meshes[0].BoundingSphere);
        }
  
        public override void Dispose ()
        {
            // Disposes only the states this class created, then lets the base release the frame
            // list and device reference.
            rasterizerState.Dispose();
            depthStencilState.Dispose();

            base.Dispose ();
        }

        public override void Draw (RenderManager _renderManager)
        {
            if (enable)
            {
                // Each device state is assigned only when it differs, which skips redundant state
                // changes when many draws share the same objects.
                if (graphicsDevice.BlendState != blendState)
                    graphicsDevice.BlendState = blendState;

                if (graphicsDevice.RasterizerState != rasterizerState)
                    graphicsDevice.RasterizerState = rasterizerState;

                if (graphicsDevice.DepthStencilState != depthStencilState)
                    graphicsDevice.DepthStencilState = depthStencilState;

                if (graphicsDevice.SamplerStates[0] != SamplerState.LinearWrap)
                    graphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

                for (int a = 0; a < frameList.Count; a++)
                {

                    // Setting the root bone to the frame's world before copying absolute
                    // transforms places every mesh relative to that frame; the root keeps the last
                    // frame's matrix afterwards.
                    model.Root.Transform = frameList[a].World;
                    model.CopyAbsoluteBoneTransformsTo(boneTransforms);

                    foreach (ModelMesh mesh in model.Meshes)
                    {
                        // The foreach casts each effect to BasicEffect, so a model built with
                        // another effect type throws InvalidCastException here.
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.World = boneTransforms[mesh.ParentBone.Index];
                            effect.View = _renderManager.Camera.View;
                            effect.Projection = _renderManager.Camera.Projection;

                            // Fog is switched on or off on every effect each time, because the
                            // same effects serve every frame and every draw.
                            if (_renderManager.FogEnabled)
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

                            effect.AmbientLightColor = _renderManager.AmbientLightColor;

                            effect.Alpha = Alpha;
                            effect.EmissiveColor = EmissiveColor;
                            effect.DiffuseColor = DiffuseColor;
                            effect.SpecularColor = SpecularColor;
                            effect.SpecularPower = SpecularPower;

                            // This flag and the ones below are written only when they differ from
                            // the effect's current value.
                            if (effect.LightingEnabled != LightingEnabled)
                            {
                                effect.LightingEnabled = LightingEnabled;
                            }

                            // the scene's light can change from one draw to the next
                            if (_renderManager.DirectionalLights.Count > 0)
                            {
                                // Only the first directional light is used, with its alpha dropped
                                // and its specular zeroed; with none, DirectionalLight0 keeps
                                // whatever it held before.
                                effect.DirectionalLight0.Direction = _renderManager.DirectionalLights[0].Direction;
                                effect.DirectionalLight0.DiffuseColor = new Vector3(_renderManager.DirectionalLights[0].DiffuseColor.X,_renderManager.DirectionalLights[0].DiffuseColor.Y, _renderManager.DirectionalLights[0].DiffuseColor.Z);
                                effect.DirectionalLight0.SpecularColor = Vector3.Zero;
                            }

                            if (effect.PreferPerPixelLighting != PreferPerPixelLighting)
                            {
                                effect.PreferPerPixelLighting = PreferPerPixelLighting;
                            }

                            if (effect.TextureEnabled != TextureEnabled)
                            {
                                effect.TextureEnabled = TextureEnabled;
                            }

                            if (effect.VertexColorEnabled != VertexColorEnabled)
                            {
                                effect.VertexColorEnabled = VertexColorEnabled;
                            }
                        } // foreach Effect

                        mesh.Draw();
                    } // foreach Mesh
                } // foreach frame
            }

            // Clear the Frame List. No longer need it.
            base.Draw(_renderManager);
        }

        #endregion
    }
}
