// -----------------------------------------------------------------------------------------
//  LightMapModelsRenderable.cs
// -----------------------------------------------------------------------------------------
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ObneVio.Graphics3D;

namespace ObneVio.Graphics3D
{
    /// <summary>
    /// Loads a model through the content manager and draws it once per queued frame with its
    /// dual-texture effects, reusing one bone transform array. The constructor builds depth-tested,
    /// counterclockwise-culling device states and takes the shared opaque blend state. Draw applies
    /// each state only when the device holds a different object. It then sets world, camera view,
    /// projection and fog from the render manager on every effect before drawing each mesh. Dispose
    /// releases only the states this object created.
    /// </summary>
    public class LightMapModelsRenderable : Renderable
    {
        #region Fields
            private Model model;
            private Matrix[] boneTransforms;

            private BlendState blendState;
            private RasterizerState rasterizerState;
            private DepthStencilState depthStencilState;
        #endregion

        #region Properties
            public float Alpha { get; set; }
            public Vector3 EmissiveColor { get; set; }
            public Vector3 DiffuseColor { get; set; }
            public Vector3 SpecularColor { get; set; }
            public float SpecularPower { get; set; }
            public bool LightingEnabled { get; set; }
            public bool PreferPerPixelLighting { get; set; }
            public bool TextureEnabled { get; set; }
            public bool VertexColorEnabled { get; set; }
        #endregion

        public LightMapModelsRenderable(GraphicsDevice _graphicsDevice, string _name, ContentManager _content) : base(_graphicsDevice)
        {
            if (_content == null)
                throw new ArgumentNullException("_content = NULL");

            name = _name;

            // The element name is also the content asset name, so both must match.
            model = _content.Load<Model>(_name);
            // The array is sized once from the bone count and refilled on each draw rather than
            // reallocated.
            boneTransforms = new Matrix[model.Bones.Count];

            blendState = BlendState.Opaque;

            rasterizerState = new RasterizerState();
                // Counterclockwise faces are culled, which matches XNA's clockwise front-face
                // winding.
                rasterizerState.CullMode = CullMode.CullCounterClockwiseFace;
                rasterizerState.FillMode = FillMode.Solid;

            depthStencilState = new DepthStencilState();
                depthStencilState.DepthBufferEnable = true;
                depthStencilState.DepthBufferWriteEnable = true;

            Alpha = 1.0f;
            EmissiveColor = new Vector3(0.0f, 0.0f, 0.0f);
            DiffuseColor = new Vector3(1.0f, 1.0f, 1.0f);
            SpecularColor = new Vector3(1.0f, 1.0f, 1.0f);
            SpecularPower = 0.75f;

            LightingEnabled = false;
            PreferPerPixelLighting = false;
            TextureEnabled = true;
            VertexColorEnabled = false;

            // Bounds come from the first mesh's sphere alone; a model with no meshes makes this
            // index throw.
            localAABB = BoundingBox.CreateFromSphere(model.Meshes[0].BoundingSphere);
        }

        public override void Dispose()
        {
            // blendState is the shared BlendState.Opaque instance, so only the two states created
            // here are disposed.
            rasterizerState.Dispose();
            depthStencilState.Dispose();

            base.Dispose();
        }

        public override void Draw(RenderManager _renderManager)
        {
            if (enable)
            {
                // Reference comparisons skip device state changes when another renderable already
                // set the same object.
                if (graphicsDevice.BlendState != blendState)
                    graphicsDevice.BlendState = blendState;

                if (graphicsDevice.RasterizerState != rasterizerState)
                    graphicsDevice.RasterizerState = rasterizerState;
                
                if (graphicsDevice.DepthStencilState != depthStencilState)
                    graphicsDevice.DepthStencilState = depthStencilState;

                if (graphicsDevice.SamplerStates[0] != SamplerState.LinearWrap)
                    graphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

                for (int i = 0; i < frameList.Count; i++)
                {
                    // Each frame entry repositions the root bone, and copying absolute transforms
                    // then folds that instance transform into every bone, so one model draws at
                    // many places.
                    model.Root.Transform = frameList[i].World;
                    model.CopyAbsoluteBoneTransformsTo(boneTransforms);

                    foreach (ModelMesh mesh in model.Meshes)
                    {
                        foreach (Effect effect in mesh.Effects)
                        {
                            // Each mesh effect must be a DualTextureEffect; any other effect type
                            // makes this cast throw InvalidCastException.
                            DualTextureEffect basicEffect = (DualTextureEffect)effect;

                            basicEffect.World = boneTransforms[mesh.ParentBone.Index];
                            basicEffect.View = _renderManager.Camera.View;
                            basicEffect.Projection = _renderManager.Camera.Projection;

                            // Every effect gets fog set explicitly, so its state follows the
                            // render manager on each draw.
                            if (_renderManager.FogEnabled)
                            {
                                basicEffect.FogEnabled = true;
                                basicEffect.FogStart = _renderManager.FogStart;
                                basicEffect.FogEnd = _renderManager.FogEnd;
                                basicEffect.FogColor = _renderManager.FogColor;
                            }
                            else
                                basicEffect.FogEnabled = false;

                            if (basicEffect.VertexColorEnabled != VertexColorEnabled)
                                basicEffect.VertexColorEnabled = VertexColorEnabled;
                        }
                        // Draws the mesh once per frame entry, after all its effects are updated.
                        mesh.Draw();
                    }
                }
            }

            // The base draw runs whether or not this renderable is enabled.
            base.Draw(_renderManager);
        }
    }
}
