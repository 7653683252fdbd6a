/*
 * Part of a Direct3D 11 rendering engine built on SharpDX. It covers mesh index and normal
 * helpers, and texture creation from masks, byte arrays and bitmaps. It forwards effect calls to
 * the current effect and switches that effect between preset instances, trims vertex data by an X
 * limit, releases buffers, textures and surfaces, and draws a checkbox from colored triangles.
 * Texture creators register each texture in m_TextureUVContainer and return the integer index from
 * AddItem, which CurrentEffectSetTexture later looks up. Every effect call works on the single
 * current effect in kmkhj, and CurrentEffectBegin and CurrentEffectEnd change the kmkht counter in
 * opposite directions, so they must be called in pairs. The checkbox reuses one cached DrawData11
 * held in kmkiv across calls.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;
using System;
using MessageSeverity = Arction.RenderingDefinitions.MessageSeverity;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11 : RenderingEngineBase, IDebugRE
    {
        /// <summary>
        /// Updates the colors of triangles in mesh drawData
        /// </summary>
        /// <param name="mesh"></param>
        /// <param name="colors"></param>
        public override void UpdateMeshColors(EngineMesh mesh, int[] colors)
        {
            // A null mesh is ignored. Otherwise the new colors are applied to the mesh first, and
            // only then is its draw data refreshed from it, so the refresh works on the updated
            // mesh.
            if (mesh != null)
            {
                EngineMesh engineMesh = mesh;
                engineMesh.UpdateColors(colors);
                UpdateMeshDrawData(engineMesh);
            }
        }

        /// <summary>
        /// Builds the identity index list 0, 1, …, count-1; for example, count 4 gives [0, 1, 2,
        /// 3], and count 0 gives an empty array.
        /// </summary>
        private uint[] CreateSequentialIndices(int count)
        {
            uint[] array = new uint[count];
            for (uint num = 0u; num < count; num++)
            {
                array[(int)num] = num;
            }
            return array;
        }

        /// <summary>
        /// Maps each vertex, in its original order, to its position in sortedVertices through
        /// FindVertexIndex, so the result has exactly one index per input vertex and can index into
        /// the sorted array. A vertex that cannot be found maps to 0.
        /// </summary>
        private uint[] BuildIndices(VertexPositionNormal[] vertices, VertexPositionNormal[] sortedVertices)
        {
            System.Collections.Generic.List<uint> list = new System.Collections.Generic.List<uint>();
            VertexPositionNormal[] array = vertices;
            for (int i = 0; i < array.Length; i++)
            {
                VertexPositionNormal vertex = array[i];
                list.Add(this.FindVertexIndex(sortedVertices, vertex));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Binary search on Position.X. The search is only correct when sortedVertices is ordered
        /// by ascending X. Because several vertices may share an X, a hit on X is followed by a
        /// full Equals test and a linear scan of the neighbouring entries with the same X. For
        /// example, with X values [1, 2, 2, 2, 5] and a target equal to the entry at index 1: the
        /// first midpoint is 2, its X matches but Equals fails, and the downward scan then finds
        /// index 1. A search that finds nothing returns 0.
        /// </summary>
        private uint FindVertexIndex(VertexPositionNormal[] sortedVertices, VertexPositionNormal vertex)
        {
            int i = 0;
            int num = sortedVertices.Length - 1;
            try
            {
                // The range i..num is inclusive. It shrinks by one past the midpoint on each X
                // mismatch, so the loop ends once i passes num.
                while (i <= num)
                {
                    int num2 = this.Midpoint(i, num);
                    if (sortedVertices[num2].Position.X == vertex.Position.X)
                    {
                        if (sortedVertices[num2].Equals(vertex))
                        {
                            return (uint)num2;
                        }
                        // Walks left from the midpoint while X stays equal, never going below the
                        // current lower bound i.
                        for (int j = num2 - 1; j >= i && sortedVertices[num2].Position.X == sortedVertices[j].Position.X; j--)
                        {
                            if (sortedVertices[j].Equals(vertex))
                            {
                                return (uint)j;
                            }
                        }
                        // Walks right from the midpoint while X stays equal, never going above the
                        // current upper bound num.
                        for (int k = num2 + 1; k <= num && sortedVertices[num2].Position.X == sortedVertices[k].Position.X; k++)
                        {
                            if (sortedVertices[k].Equals(vertex))
                            {
                                return (uint)k;
                            }
                        }
                        // Once the block of equal X values has been searched without a full match,
                        // no other part of the sorted array can hold the vertex, so the search
                        // stops and falls through to return 0.
                        break;
                    }
                    else
                    {
                        if (sortedVertices[num2].Position.X < vertex.Position.X)
                        {
                            i = num2 + 1;
                        }
                        else
                        {
                            num = num2 - 1;
                        }
                    }
                }
            }
            catch (IndexOutOfRangeException)
            {
                // An out-of-range access during the search is reported the same way as a vertex
                // that was not found, as index 0.
                return 0u;
            }
            return 0u;
        }

        /// <summary>
        /// Adds half the distance to low rather than halving low plus high, so the intermediate sum
        /// never exceeds high and cannot overflow int. For example, low 4 and high 9 give 5 / 2 + 4
        /// = 6.
        /// </summary>
        private int Midpoint(int low, int high)
        {
            return (high - low) / 2 + low;
        }

        /// <summary>
        /// Reads three consecutive vertices starting at index, so index + 2 must be inside the
        /// array. Returns the unit normal of the cross product of the two edges (v1 - v0) × (v2 -
        /// v0). For example, (0,0,0), (1,0,0) and (0,1,0) give (1,0,0) × (0,1,0) = (0,0,1).
        /// Swapping the vertex order flips the sign of the normal.
        /// </summary>
        private Vector3 CalculateNormal(ref VertexPositionNormal[] vertices, int index)
        {
            Vector3 position = vertices[index].Position;
            Vector3 vector = new Vector3(vertices[index + 1].Position.X - position.X, vertices[index + 1].Position.Y - position.Y, vertices[index + 1].Position.Z - position.Z);
            Vector3 vector2 = new Vector3(vertices[index + 2].Position.X - position.X, vertices[index + 2].Position.Y - position.Y, vertices[index + 2].Position.Z - position.Z);
            return Vector3.Normalize(Vector3.Cross(vector, vector2));
        }

        /// <summary>
        /// Creates new render target texture
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <returns>The new rendering target</returns>
        public override int CreateNewRenderTarget(int width, int height)
        {
            // Produces exactly the same container handle as CreateRenderTargetTexture, because it
            // only delegates to it.
            return this.CreateRenderTargetTexture(width, height);
        }

        /// <summary>
        /// Creates new render target DX11 texture
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns>pointer to texture</returns>
        public override int CreateRenderTargetTexture(int width, int height)
        {
            // drhlq supplies the Direct3D texture of the requested size. The texture is then
            // wrapped in a TextureUV11 bound to this engine.
            Texture2D texture = this.drhlq(width, height);
            TextureUV11 item = new TextureUV11(this, texture, false);
            // The returned int is the index AddItem assigns in m_TextureUVContainer. Callers use
            // it later as the texture handle, for example in CurrentEffectSetTexture and
            // DisposeTexture(int).
            return this.m_TextureUVContainer.AddItem(item, true);
        }

        /// <summary>
        /// Creates texture from a pixel mask, set pixels get the given color
        /// </summary>
        /// <param name="pixels"></param>
        /// <param name="color"></param>
        /// <param name="targetRectangle"></param>
        /// <returns></returns>
        public override int CreateTexture(bool[] pixels, ColorRD color, RectangleRD targetRectangle)
        {
            // A null mask produces the same -1 failure value that the other texture creators
            // return.
            if (pixels == null)
            {
                return -1;
            }
            // The target rectangle size is truncated to whole pixels; for example, a width of 10.7
            // becomes 10. The mask length is not compared with width times height here.
            int width = (int)targetRectangle.Width;
            int height = (int)targetRectangle.Height;
            int num = pixels.Length;
            // Four bytes per mask entry. The new array starts zeroed, so pixels that are not set
            // stay fully transparent black.
            byte[] array = new byte[num * 4];
            byte a = color.A;
            byte r = color.R;
            byte g = color.G;
            byte b = color.B;
            color.ToArgb();
            // Each set pixel i is written at byte offset 4*i in B, G, R, A order. For example, the
            // mask [true, false] with A=255, R=10, G=20, B=30 gives [30, 20, 10, 255, 0, 0, 0, 0].
            for (int i = 0; i < num; i++)
            {
                if (pixels[i])
                {
                    int num2 = 4 * i;
                    array[num2] = b;
                    array[num2 + 1] = g;
                    array[num2 + 2] = r;
                    array[num2 + 3] = a;
                }
            }
            // Goes through the byte-array overload, so the texture gets alpha level 255 and the
            // same size checks as the other texture creators.
            return this.CreateTexture(array, width, height);
        }

        /// <summary>
        /// Creates texture from byte array
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public override int CreateTexture(byte[] bytes, int width, int height)
        {
            // Uses alpha level 255, which CreateTextureFromBytes turns into m_fAlpha = 1.
            return this.CreateTextureFromBytes(bytes, width, height, 255);
        }

        /// <summary>
        /// Shared path for every byte-based texture creator. It validates the input, creates the
        /// GPU texture, fills it, stores the UV and alpha values, and registers the texture in
        /// m_TextureUVContainer. It returns the container index, or -1 after emitting an engine
        /// error message.
        /// </summary>
        private int CreateTextureFromBytes(byte[] bytes, int width, int height, int alphaLevel)
        {
            int result;
            int num = this.MaxTextureSize();
            // Rejects creation when kmkcn, which is later passed as the device to the Texture2D
            // constructor, is null, when either size is not positive, or when either size exceeds
            // MaxTextureSize. For example, with a maximum of 8192, a 10000x100 request fails here
            // with -1.
            if (this.kmkcn == null || width <= 0 || height <= 0 || num < width || num < height)
            {
                this.EmitEngineMessage(MessageSeverity.Error, EngineMessageType.Creating, SharedExtensions.ToString(EngineMessageType.Creating), "bad surface description, byte array size given, texture creation failed", this, null, DateTime.Now);
                result = -1;
            }
            else
            {
                TextureUV11 textureUV;
                try
                {
                    // Describes a single texture with one mip level and no multisampling, usable
                    // as a shader resource, in the pixel format held in kmkcp.
                    Texture2DDescription texture2DDescription = default(Texture2DDescription);
                    texture2DDescription.ArraySize = 1;
                    texture2DDescription.BindFlags = BindFlags.ShaderResource;
                    // Dynamic usage together with CPU write access lets the texture be written
                    // from the CPU after creation, which the drhlk step below relies on.
                    texture2DDescription.CpuAccessFlags = CpuAccessFlags.Write;
                    texture2DDescription.OptionFlags = ResourceOptionFlags.None;
                    texture2DDescription.MipLevels = 1;
                    texture2DDescription.Format = this.kmkcp;
                    texture2DDescription.SampleDescription.Count = 1;
                    texture2DDescription.SampleDescription.Quality = 0;
                    texture2DDescription.Usage = ResourceUsage.Dynamic;
                    texture2DDescription.Width = width;
                    texture2DDescription.Height = height;
                    Texture2D texture = new Texture2D(this.kmkcn, texture2DDescription);
                    textureUV = new TextureUV11(this, texture, false);
                    textureUV.m_renderDevice = this;
                    // drhlk receives the new wrapper and the caller's bytes before the UV and
                    // alpha fields are set. An exception from it other than SharpDXException is
                    // not caught here.
                    this.drhlk(textureUV, bytes);
                    textureUV.m_fU = 1f;
                    textureUV.m_fV = 1f;
                    // Maps the 0..255 alpha level onto 0..1. For example, 255 gives 1.0 and 128
                    // gives about 0.502.
                    textureUV.m_fAlpha = alphaLevel / 255f;
                }
                catch (SharpDXException ex)
                {
                    // A Direct3D failure is reported as an engine error message that includes the
                    // exception text, and -1 is returned. Nothing is added to the container in
                    // that case.
                    this.EmitEngineMessage(MessageSeverity.Error, EngineMessageType.Creating, SharedExtensions.ToString(EngineMessageType.Creating), "texture creation Failed, DirectX Texture error. " + ex.ToString(), this, null, DateTime.Now);
                    result = -1;
                    return result;
                }
                // The texture is registered only after creation and filling have both succeeded,
                // so a failed creation never takes up a container index.
                result = this.m_TextureUVContainer.AddItem(textureUV, true);
            }
            return result;
        }

        /// <summary>
        /// Create texture from <see cref="IBitmapData"/>
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="alphaLevel">The alpha level of the texture: be careful, 255 is spposed to be fully visible, unlike other applicaitons which use 0 as fully visible</param>
        /// <returns>The newly created texture or -1 on failure</returns>
        public override int CreateTexture(IBitmapData source, int alphaLevel)
        {
            int result;
            if (source != null)
            {
                // The bitmap size is truncated to whole pixels and passed with its data to
                // CreateTextureFromBytes, so bitmaps go through the same size limits and -1
                // failure value as byte arrays. A null source returns -1 without emitting a
                // message.
                SizeFloat size = source.GetSize();
                result = this.CreateTextureFromBytes(source.GetData(true), (int)size.Width, (int)size.Height, alphaLevel);
            }
            else
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Enables current effect. Remember to disable effect by calling <see cref="IRenderingEngine.CurrentEffectEnd"/> when you are finished.
        /// </summary>
        public override void CurrentEffectBegin()
        {
            // All effect calls below go to the current effect in kmkhj and do nothing when it is
            // null.
            if (kmkhj != null)
            {
                kmkhj.CurrentEffectBegin();
            }
            // The counter rises even when no effect is set, so it reflects how many Begin calls
            // are still open, not how many effects actually began. CurrentEffectEnd lowers it
            // again.
            kmkht++;
        }

        /// <summary>
        /// Begin active pass (call only after CurrentEffectBegin())
        /// </summary>
        /// <param name="pass">the pass number</param>
        public override void CurrentEffectBeginPass(int pass)
        {
            if (kmkhj != null)
            {
                kmkhj.CurrentEffectBeginPass(pass);
            }
        }

        /// <summary>
        /// Applies all parameters to current effect.
        /// </summary>
        public override void CurrentEffectCommitChanges()
        {
            if (kmkhj != null)
            {
                kmkhj.CurrentEffectCommitChanges();
            }
        }


        /// <summary>
        /// Disables the current effect
        /// </summary>
        public override void CurrentEffectEnd()
        {
            if (kmkhj != null)
            {
                kmkhj.CurrentEffectEnd();
            }
            // Mirrors the increment in CurrentEffectBegin. An End without a matching Begin drives
            // the counter below its starting value.
            kmkht--;
        }

        /// <summary>
        /// Ends active pass. Call this after done drawing with the active pass (only need to call this when beginning new pass, or after finished drawing with current effect).
        /// Forgetting to call this may cause unpredictable behaviour</summary>
        public override void CurrentEffectEndPass()
        {
            if (kmkhj != null)
            {
                kmkhj.CurrentEffectEndPass();
            }
        }

        /// <summary>
        /// Returns whether current effects is loaded (true) or invalid (false)
        /// </summary>
        /// <returns></returns>
        public override bool CurrentEffectLoaded()
        {
            // Reports false both when there is no current effect and when the current effect's
            // effectLoaded flag is false.
            return this.kmkhj != null && this.kmkhj.effectLoaded;
        }

        /// <summary>
        /// Sets effect to be current effect
        /// </summary>
        /// <param name="effect"></param>
        public override void CurrentEffectSet(object effect)
        {
            // The object must be an Effect11 or null. Any other type throws InvalidCastException
            // from the cast. Setting null makes every other CurrentEffect* call a no-op.
            this.kmkhj = (Effect11)effect;
        }
        /// <summary>
        /// Sets technique as current technique.
        /// </summary>
        /// <param name="technique"></param>
        public override void CurrentEffectSetTechnique(string technique)
        {
            // The technique name is always stored. The current effect changes only for the names
            // "Default" and "LineTechnique" under the effect modes k1D, k3D and k3DThickness, each
            // pair choosing one of six preset effect fields. Any other name or mode leaves kmkhj
            // unchanged.
            this.kmkjx = technique;
            // Under k1D, "Default" selects kmkhk and "LineTechnique" selects kmkhl.
            if (this.kmkhs == EffectFlags.k1D)
            {
                if (this.kmkjx == "Default")
                {
                    if (this.kmkhj != this.kmkhk && this.kmkhj != null)
                    {
                        // When switching away from a different, non-null effect, every entry of
                        // the old effect's allTexts is copied into the new one through
                        // CopyParameter, so parameters already set carry over to the newly
                        // selected effect. Re-selecting the same effect skips the copy.
                        foreach (object parameter in this.kmkhj.allTexts)
                        {
                            this.kmkhk.CopyParameter(parameter);
                        }
                    }
                    this.kmkhj = this.kmkhk;
                    return;
                }
                if (this.kmkjx == "LineTechnique")
                {
                    if (this.kmkhj != this.kmkhl && this.kmkhj != null)
                    {
                        foreach (object parameter in this.kmkhj.allTexts)
                        {
                            this.kmkhl.CopyParameter(parameter);
                        }
                    }
                    this.kmkhj = this.kmkhl;
                    return;
                }
            }
            else
            {
                // Under k3D, "Default" selects kmkho and "LineTechnique" selects kmkhp.
                if (this.kmkhs == EffectFlags.k3D)
                {
                    if (this.kmkjx == "Default")
                    {
                        if (this.kmkhj != this.kmkho && this.kmkhj != null)
                        {
                            foreach (object parameter in this.kmkhj.allTexts)
                            {
                                this.kmkho.CopyParameter(parameter);
                            }
                        }
                        this.kmkhj = this.kmkho;
                        return;
                    }
                    if (this.kmkjx == "LineTechnique")
                    {
                        if (this.kmkhj != this.kmkhp && this.kmkhj != null)
                        {
                            foreach (object parameter in this.kmkhj.allTexts)
                            {
                                this.kmkhp.CopyParameter(parameter);
                            }
                        }
                        this.kmkhj = this.kmkhp;
                        return;
                    }
                }
                // Under k3DThickness, "Default" selects kmkhq and "LineTechnique" selects kmkhr.
                if (this.kmkhs == EffectFlags.k3DThickness)
                {
                    if (this.kmkjx == "Default")
                    {
                        if (this.kmkhj != this.kmkhq && this.kmkhj != null)
                        {
                            foreach (object parameter in this.kmkhj.allTexts)
                            {
                                this.kmkhq.CopyParameter(parameter);
                            }
                        }
                        this.kmkhj = this.kmkhq;
                        return;
                    }
                    if (this.kmkjx == "LineTechnique")
                    {
                        if (this.kmkhj != this.kmkhr && this.kmkhj != null)
                        {
                            foreach (object parameter in this.kmkhj.allTexts)
                            {
                                this.kmkhr.CopyParameter(parameter);
                            }
                        }
                        this.kmkhj = this.kmkhr;
                    }
                }
            }
        }

        /// <summary>
        /// Sets texture as effect parameter
        /// </summary>
        /// <param name="valueDescription"></param>
        /// <param name="texture"></param>
        public override void CurrentEffectSetTexture(string valueDescription, int texture)
        {
            if (this.kmkhj != null)
            {
                // The handle is looked up in m_TextureUVContainer. An item that is not a
                // TextureUV11 reaches the effect as null.
                this.kmkhj.SetEffectValue(valueDescription, m_TextureUVContainer.GetItem(texture) as TextureUV11);
            }
        }

        /// <summary>
        /// Sets matrix as effect parameter
        /// </summary>
        /// <param name="valueDescription"></param>
        /// <param name="value"></param>
        public override void CurrentEffectSetValue(string valueDescription, Matrix value)
        {
            if (this.kmkhj != null)
            {
                this.kmkhj.SetEffectValue(valueDescription, value);
            }
        }
        /// <summary>
        /// Sets 3D Vector as effect parameter
        /// </summary>
        /// <param name="valueDescription"></param>
        /// <param name="value"></param>
        public override void CurrentEffectSetValue(string valueDescription, Vector3 value)
        {
            if (this.kmkhj != null)
            {
                this.kmkhj.SetEffectValue(valueDescription, value);
            }
        }
        /// <summary>
        /// Sets bool as effect parameter
        /// </summary>
        /// <param name="valueDescription"></param>
        /// <param name="value"></param>
        public override void CurrentEffectSetValue(string valueDescription, bool value)
        {
            if (this.kmkhj != null)
            {
                this.kmkhj.SetEffectValue(valueDescription, value);
            }
        }
        /// <summary>
        /// Sets integer as effect parameter
        /// </summary>
        /// <param name="valueDescription"></param>
        /// <param name="value"></param>
        public override void CurrentEffectSetValue(string valueDescription, int value)
        {
            if (this.kmkhj != null)
            {
                // "LineWidth" and "PointSize" go to dedicated setters instead of SetEffectValue. A
                // negative value for either of them is ignored and nothing is set.
                if ("LineWidth" == valueDescription)
                {
                    if (0 <= value)
                    {
                        this.kmkhj.setLineWidth(value);
                        return;
                    }
                }
                else
                {
                    if ("PointSize" == valueDescription)
                    {
                        if (0 <= value)
                        {
                            this.kmkhj.SetPointSize(value);
                            return;
                        }
                    }
                    else
                    {
                        // "LineTechnique" passed as an int makes kmkhq the current effect, the
                        // same effect k3DThickness uses for "Default", copying parameters over as
                        // CurrentEffectSetTechnique does. The int is then used as the line width,
                        // with no check for negative values.
                        if ("LineTechnique" == valueDescription)
                        {
                            if (this.kmkhj != this.kmkhq && this.kmkhj != null)
                            {
                                foreach (object parameter in this.kmkhj.allTexts)
                                {
                                    this.kmkhq.CopyParameter(parameter);
                                }
                            }
                            this.kmkhj = this.kmkhq;
                            this.kmkhj.setLineWidth(value);
                            return;
                        }
                        // Any other parameter name is passed straight through as an int effect
                        // value.
                        this.kmkhj.SetEffectValue(valueDescription, value);
                    }
                }
            }
        }
        /// <summary>
        /// Sets float as effect parameter
        /// </summary>
        /// <param name="valueDescription"></param>
        /// <param name="value"></param>
        public override void CurrentEffectSetValue(string valueDescription, float value)
        {
            if (this.kmkhj != null)
            {
                this.kmkhj.SetEffectValue(valueDescription, value);
            }
        }
        /// <summary>
        /// Sets Color as effect parameter
        /// </summary>
        /// <param name="valueDescription"></param>
        /// <param name="value"></param>
        public override void CurrentEffectSetValue(string valueDescription, Color4 value)
        {
            if (this.kmkhj != null)
            {
                // Color4 is converted field by field into the RawColor4 that the effect accepts,
                // keeping the red, green, blue and alpha order.
                this.kmkhj.SetEffectValue(valueDescription, new RawColor4(value.Red, value.Green, value.Blue, value.Alpha));
            }
        }

        public override void CurrentEffectSetValue<StructType>(string valueDescription, StructType value)
        {
            if (this.kmkhj != null)
            {
                this.kmkhj.SetEffectValue(valueDescription, value);
            }
        }

        /// <summary>
        /// Deletes leading data whose x coordinate is above the given limit (for non-static data only)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="xLimit"></param>
        public override void DeleteRenderingDataAfterX(DrawData data, float xLimit)
        {
            // Only DrawData11 instances are handled; anything else, including null, returns with
            // no change. Whichever vertex array is present (Points, NormalVertices, ColorVertices)
            // is checked in that order, and only the first non-null one is trimmed.
            var drawData = data as DrawData11;
            if (drawData == null)
            {
                return;
            }
            PrimitiveTopology primitiveTopology = drawData.Topology;
            if (drawData.Points != null)
            {
                PointFloat[] array = drawData.Points;
                int num = array.Length;
                int i = 0;
                // Drops only a leading run of entries whose X is above xLimit and stops at the
                // first entry at or below it. For example, X values [9, 8, 3, 7] with limit 5 keep
                // [3, 7].
                while (i < num && array[i].X > xLimit)
                {
                    i++;
                }
                int num2 = num - i;
                drawData.Points = new PointFloat[num2];
                Array.Copy(array, i, drawData.Points, 0, num2);
                // Fast draw data keeps one color per point, so Colors is trimmed by the same count
                // to stay aligned with Points.
                if (drawData is DrawDataFast11)
                {
                    DrawDataFast11 drawDataFast = (DrawDataFast11)drawData;
                    int[] colors = drawDataFast.Colors;
                    drawDataFast.Colors = new int[num2];
                    Array.Copy(colors, i, drawDataFast.Colors, 0, num2);
                }
            }
            else
            {
                if (drawData.NormalVertices != null)
                {
                    VertexPositionNormalSingle[] array2 = drawData.NormalVertices;
                    int num3 = array2.Length;
                    int j = 0;
                    // Point and line topologies are trimmed one vertex at a time. Unlike the
                    // color-vertex branch below, this branch does not adjust for LineList pairs.
                    if (primitiveTopology == PrimitiveTopology.PointList || primitiveTopology == PrimitiveTopology.LineList || primitiveTopology == PrimitiveTopology.LineStrip)
                    {
                        while (j < num3 && array2[j].X > xLimit)
                        {
                            j++;
                        }
                        int num4 = num3 - j;
                        VertexPositionNormalSingle[] array3 = new VertexPositionNormalSingle[num4];
                        Array.Copy(array2, j, array3, 0, num4);
                        drawData.NormalVertices = array3;
                    }
                    else
                    {
                        // Every other topology is trimmed in whole groups of three. A triangle is
                        // dropped only when all three of its vertices are above xLimit. Trailing
                        // vertices that do not fill a group of three are never dropped.
                        int num5 = array2.Length;
                        int num6 = num5 / 3;
                        int num7 = 0;
                        while (num7 < num6 && array2[num7 * 3].X > xLimit && array2[num7 * 3 + 1].X > xLimit && array2[num7 * 3 + 2].X > xLimit)
                        {
                            num7++;
                        }
                        // For example, 10 vertices with the first two triangles fully above the
                        // limit leave 10 - 6 = 4 vertices.
                        int num8 = num5 - num7 * 3;
                        VertexPositionNormalSingle[] array4 = new VertexPositionNormalSingle[num8];
                        Array.Copy(array2, num7 * 3, array4, 0, num8);
                        drawData.NormalVertices = array4;
                    }
                    // VertexCount follows the new array length, so drawing never reads past the
                    // trimmed data.
                    drawData.VertexCount = drawData.NormalVertices.Length;
                }
                else
                {
                    if (drawData.ColorVertices != null)
                    {
                        VertexPositionColorSingle[] array5 = drawData.ColorVertices;
                        int num9 = array5.Length;
                        int k = 0;
                        if (primitiveTopology == PrimitiveTopology.PointList || primitiveTopology == PrimitiveTopology.LineList || primitiveTopology == PrimitiveTopology.LineStrip)
                        {
                            while (k < num9 && array5[k].X > xLimit)
                            {
                                k++;
                            }
                            // For LineList, an odd count would split a segment's two vertices.
                            // Stepping back by one keeps the remaining data starting on a segment
                            // boundary. For example, a count of 3 becomes 2, so the vertex at
                            // index 2 is kept.
                            if (primitiveTopology == PrimitiveTopology.LineList && k % 2 != 0)
                            {
                                k--;
                            }
                            int num10 = num9 - k;
                            VertexPositionColorSingle[] array6 = new VertexPositionColorSingle[num10];
                            Array.Copy(array5, k, array6, 0, num10);
                            drawData.ColorVertices = array6;
                        }
                        else
                        {
                            if (primitiveTopology == PrimitiveTopology.LineListWithAdjacency)
                            {
                                // LineListWithAdjacency uses four vertices per primitive, so whole
                                // groups of four are dropped, and only when all four are above the
                                // limit.
                                int num11 = num9 / 4;
                                int num12 = 0;
                                while (num12 < num11 && array5[num12 * 4].X > xLimit && array5[num12 * 4 + 1].X > xLimit && array5[num12 * 4 + 2].X > xLimit && array5[num12 * 4 + 3].X > xLimit)
                                {
                                    num12++;
                                }
                                int num17 = num9 - num12 * 4;
                                VertexPositionColorSingle[] array8 = new VertexPositionColorSingle[num17];
                                Array.Copy(array5, num12 * 4, array8, 0, num17);
                                drawData.ColorVertices = array8;
                            }
                            else
                            {
                                // Any remaining topology is trimmed in whole triangles, the same
                                // way as the normal-vertex case.
                                int num13 = array5.Length;
                                int num14 = num13 / 3;
                                int num15 = 0;
                                while (num15 < num14 && array5[num15 * 3].X > xLimit && array5[num15 * 3 + 1].X > xLimit && array5[num15 * 3 + 2].X > xLimit)
                                {
                                    num15++;
                                }
                                int num16 = num13 - num15 * 3;
                                VertexPositionColorSingle[] array9 = new VertexPositionColorSingle[num16];
                                Array.Copy(array5, num15 * 3, array9, 0, num16);
                                drawData.ColorVertices = array9;
                            }
                        }
                        drawData.VertexCount = drawData.ColorVertices.Length;
                    }
                    else
                    {
                        // Data holding only PrimitiveVertices cannot be trimmed and raises an
                        // exception. Data with no vertex array at all passes through and is only
                        // marked dirty.
                        if (drawData.PrimitiveVertices != null)
                        {
                            throw new Exception("This operation is not valid for Fast data. You must not call DeleteRenderingDataAfterX to FAST type of DrawData");
                        }
                    }
                }
            }
            // Marking the vertex data dirty after the arrays are replaced lets the new arrays be
            // picked up on the next draw, in every path that does not throw.
            drawData.MarkVertexDataDirty();
        }

        /// <summary>
        /// Deletes data before given x coordinate (for non-static data only)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="xLimit"></param>
        public override void DeleteRenderingDataBeforeX(DrawData data, float xLimit)
        {
            // Mirror of DeleteRenderingDataAfterX. It drops leading entries whose X is below
            // xLimit and checks Points, then NormalVertices, then ColorVertices, trimming only the
            // first one present.
            var drawData = data as DrawData11;
            if (drawData == null)
            {
                return;
            }
            PrimitiveTopology primitiveTopology = drawData.Topology;
            if (drawData.Points != null)
            {
                PointFloat[] array = drawData.Points;
                int num = array.Length;
                int i = 0;
                // For example, X values [1, 2, 6, 3] with limit 5 drop the first two entries and
                // keep [6, 3].
                while (i < num && array[i].X < xLimit)
                {
                    i++;
                }
                int num2 = num - i;
                drawData.Points = new PointFloat[num2];
                Array.Copy(array, i, drawData.Points, 0, num2);
                if (drawData is DrawDataFast11)
                {
                    DrawDataFast11 drawDataFast = (DrawDataFast11)drawData;
                    int[] colors = drawDataFast.Colors;
                    drawDataFast.Colors = new int[num2];
                    Array.Copy(colors, i, drawDataFast.Colors, 0, num2);
                }
            }
            else
            {
                if (drawData.NormalVertices != null)
                {
                    VertexPositionNormalSingle[] array2 = drawData.NormalVertices;
                    int num3 = array2.Length;
                    int j = 0;
                    if (primitiveTopology == PrimitiveTopology.PointList || primitiveTopology == PrimitiveTopology.LineList || primitiveTopology == PrimitiveTopology.LineStrip)
                    {
                        while (j < num3 && array2[j].X < xLimit)
                        {
                            j++;
                        }
                        // For LineList, an odd count steps back by one so the kept data starts on
                        // a segment boundary. For example, a count of 5 becomes 4.
                        if (primitiveTopology == PrimitiveTopology.LineList && j % 2 != 0)
                        {
                            j--;
                        }
                        int num4 = num3 - j;
                        drawData.NormalVertices = new VertexPositionNormalSingle[num4];
                        Array.Copy(array2, j, drawData.NormalVertices, 0, num4);
                    }
                    else
                    {
                        // Only TriangleList is trimmed here, in whole triangles whose three
                        // vertices all lie below the limit. Normal vertices in any other
                        // non-point, non-line topology are left unchanged but still marked dirty.
                        if (primitiveTopology == PrimitiveTopology.TriangleList)
                        {
                            int arrayLength = array2.Length;
                            int num5 = arrayLength / 3;
                            int num6 = 0;
                            while (num6 < num5 && array2[num6 * 3].X < xLimit && array2[num6 * 3 + 1].X < xLimit && array2[num6 * 3 + 2].X < xLimit)
                            {
                                num6++;
                            }
                            int num7 = arrayLength - num6 * 3;
                            drawData.NormalVertices = new VertexPositionNormalSingle[num7];
                            Array.Copy(array2, num6 * 3, drawData.NormalVertices, 0, num7);
                        }
                    }
                    drawData.VertexCount = drawData.NormalVertices.Length;
                }
                else
                {
                    if (drawData.ColorVertices != null)
                    {
                        VertexPositionColorSingle[] array3 = drawData.ColorVertices;
                        int num8 = array3.Length;
                        int k = 0;
                        if (primitiveTopology == PrimitiveTopology.PointList || primitiveTopology == PrimitiveTopology.LineList || primitiveTopology == PrimitiveTopology.LineStrip)
                        {
                            while (k < num8 && array3[k].X < xLimit)
                            {
                                k++;
                            }
                            if (primitiveTopology == PrimitiveTopology.LineList && k % 2 != 0)
                            {
                                k--;
                            }
                            int num9 = num8 - k;
                            drawData.ColorVertices = new VertexPositionColorSingle[num9];
                            Array.Copy(array3, k, drawData.ColorVertices, 0, num9);
                        }
                        else
                        {
                            if (primitiveTopology == PrimitiveTopology.TriangleList)
                            {
                                int num10 = array3.Length;
                                int num11 = num10 / 3;
                                int num12 = 0;
                                while (num12 < num11 && array3[num12 * 3].X < xLimit && array3[num12 * 3 + 1].X < xLimit && array3[num12 * 3 + 2].X < xLimit)
                                {
                                    num12++;
                                }
                                int num13 = num10 - num12 * 3;
                                drawData.ColorVertices = new VertexPositionColorSingle[num13];
                                Array.Copy(array3, num12 * 3, drawData.ColorVertices, 0, num13);
                            }
                            else
                            {
                                // LineListWithAdjacency drops whole groups of four only when all
                                // four vertices lie below the limit. Other topologies not handled
                                // above keep their color vertices as they are.
                                if (primitiveTopology == PrimitiveTopology.LineListWithAdjacency)
                                {
                                    int num14 = array3.Length / 4;
                                    int num15 = 0;
                                    while (num15 < num14 && array3[num15 * 4].X < xLimit && array3[num15 * 4 + 1].X < xLimit && array3[num15 * 4 + 2].X < xLimit && array3[num15 * 4 + 3].X < xLimit)
                                    {
                                        num15++;
                                    }
                                    // num8 is the full original length, so the kept part is
                                    // everything after the dropped groups of four, including any
                                    // trailing remainder.
                                    int num16 = num8 - num15 * 4;
                                    VertexPositionColorSingle[] array4 = new VertexPositionColorSingle[num16];
                                    Array.Copy(array3, num15 * 4, array4, 0, num16);
                                    drawData.ColorVertices = array4;
                                }
                            }
                        }
                        drawData.VertexCount = drawData.ColorVertices.Length;
                    }
                    else
                    {
                        // As in DeleteRenderingDataAfterX, data holding only PrimitiveVertices
                        // raises an exception instead of being trimmed.
                        if (drawData.PrimitiveVertices != null)
                        {
                            throw new Exception("This operation is not valid for Fast data. You must not call DeleteRenderingDataBeforeX to FAST type of DrawData");
                        }
                    }
                }
            }
            drawData.MarkVertexDataDirty();
        }

        public override void DisableAuxDepthStencilSurface()
        {
        }

        public override void DisableLights()
        {
        }

        /// <summary>
        /// Disables stencil
        /// </summary>
        public override void DisableStencil()
        {
            // Starts from the description of the existing depth-stencil state in kmkbw when there
            // is one, otherwise from an all-default description, so every field except the one set
            // below is kept.
            DepthStencilStateDescription depthStencilStateDescription = default(DepthStencilStateDescription);
            if (kmkbw != null)
            {
                depthStencilStateDescription = kmkbw.Description;
            }
            // Only the depth write mask is changed; the other depth and stencil fields come from
            // the previous state.
            depthStencilStateDescription.DepthWriteMask = DepthWriteMask.All;
            // The old state is released only after its description has been read. Reading it
            // afterwards would use a released object.
            DisposeItem(ref kmkbw);
            // The replacement state comes from drhml with fjtov.tkpds and the edited description,
            // and is stored back in kmkbw so the next call can start from it.
            kmkbw = this.drhml(fjtov.tkpds, depthStencilStateDescription);
            // The new state is bound on kmkbn's output merger with a stencil reference value of 0.
            kmkbn.OutputMerger.SetDepthStencilState(kmkbw, 0);
            // After the state change, the render targets held in kmkbo are bound again on the
            // output merger.
            kmkbn.OutputMerger.SetRenderTargets(kmkbo);
        }

        /// <summary>
        /// Desposes DrawData (mesh) object.
        /// </summary>
        /// <param name="mesh">Mesh to be disposed</param>
        public override void DisposeMesh(ref object mesh)
        {
            // Both disposing the mesh and clearing the caller's reference are left to
            // DrawData.DisposeAndNull.
            DrawData.DisposeAndNull(ref mesh);
        }
        

        public override void DisposeIndexBuffer(ref object buffer)
        {
            // A buffer that does not implement IDisposable reaches DisposeItem as null.
            // DisposeItem receives a local copy, so the caller's buffer variable is not changed
            // here.
            var disposable = buffer as IDisposable;
            DisposeItem(ref disposable);
            
        }

        /// <summary>
        /// Releases the surface texture
        /// </summary>
        /// <param name="surface"></param>
        public override void DisposeSurface(object surface)
        {
            TextureUV11 texture = surface as TextureUV11;
            // Only TextureUV11 surfaces have their resources released, with the argument false.
            // Any other object, or null, is ignored.
            texture?.ReleaseResources(false);
        }

        /// <summary>
        /// Disposes TextureUV -object container
        /// </summary>
        /// <param name="t"></param>
        public override void DisposeTexture(ref TextureUVBase t)
        {
            // Disposes the texture and clears the caller's variable through ref. A null reference
            // does nothing.
            if (t != null)
            {
                t.Dispose();
                t = null;
            }
        }

        /// <summary>
        /// Release texture from container
        /// </summary>
        /// <param name="texture">pointer to texture (index)</param>
        public override void DisposeTexture(int texture)
        {
            // The base class releases the container entry first. The steps below only clear cached
            // objects whose TextureIndex matches. A negative index, or a call made while kmkjy is
            // already true, stops after the base release.
            base.DisposeTexture(texture);
            if (0 > texture || this.kmkjy)
            {
                return;
            }
            bool flag = false;
            // kmkja is entered with a ref flag and exited in finally only when the flag reports
            // that the lock was actually taken.
            this.kmkja.Enter(ref flag);
            // kmkjy stays true while the cached objects are disposed, so a nested call to this
            // method made during one of those Dispose calls returns right after the base release.
            this.kmkjy = true;
            try
            {
                // Each of kmkix, kmkiy and kmkiw is checked on its own, so several of them can be
                // disposed and cleared when they use the same texture index.
                if (this.kmkix != null && texture == this.kmkix.TextureIndex)
                {
                    this.kmkix.Dispose();
                    this.kmkix = null;
                }
                if (this.kmkiy != null && texture == this.kmkiy.TextureIndex)
                {
                    this.kmkiy.Dispose();
                    this.kmkiy = null;
                }
                if (this.kmkiw != null && texture == this.kmkiw.TextureIndex)
                {
                    this.kmkiw.Dispose();
                    this.kmkiw = null;
                }
            }
            finally
            {
                // kmkjy is reset in finally so that an exception from a Dispose call does not
                // leave later calls permanently skipped.
                this.kmkjy = false;
                if (flag)
                {
                    this.kmkja.Exit(false);
                }
            }
        }

        /// <summary>
        /// Desposes vertex buffer object.
        /// </summary>
        /// <param name="buffer">Vertex buffer to be disposed</param>
        public override void DisposeVertexBuffer(ref object buffer)
        {
            // As with index buffers, objects that do not implement IDisposable reach DisposeItem
            // as null, and only the local copy is passed by ref.
            var disposable = buffer as IDisposable;
            DisposeItem(ref disposable);
        }

        /// <summary>
        /// Draw a flat shaded checkbox on a X,Y display, W,H size, starting at left-top corner.
        /// </summary>
        /// <param name="x">Left coordinate of checkbox</param>
        /// <param name="y">Top coordinate of checkbox</param>
        /// <param name="size">size of checkbox</param>
        /// <param name="borderWidth">width of border lines (pixels)</param>
        /// <param name="isChecked">true for checked checkbox</param>
        /// <param name="colorCheckBox">CheckBoxColor</param>
        /// <param name="colorCheckMark">CheckMarkColor</param>
        public override void DrawCheckBox(int x, int y, int size, int borderWidth, bool isChecked, ColorRD colorCheckBox, ColorRD colorCheckMark)
        {
            if (this.kmkcn == null)
            {
                return;
            }
            // The frame always uses 24 vertices, made of four bars of two triangles each. The
            // check mark adds 12 vertices (four triangles), so the array holds 24 vertices
            // unchecked and 36 checked. Nothing is drawn when kmkcn is null.
            int num = 24;
            int num2 = 12;
            int num3 = num;
            if (isChecked)
            {
                num3 += num2;
            }
            float num4 = x;
            float num5 = y;
            float num6 = size;
            float num7 = borderWidth;
            VertexPositionColorSingle[] array;
            // The cached array in kmkiv is reused only when its length matches. Toggling between
            // checked and unchecked changes the length and allocates a new array. Every position
            // and color in the array is rewritten below either way.
            if (this.kmkiv == null)
            {
                array = new VertexPositionColorSingle[num3];
            }
            else
            {
                if (this.kmkiv.ColorVertices.Length == num3)
                {
                    array = this.kmkiv.ColorVertices;
                }
                else
                {
                    array = new VertexPositionColorSingle[num3];
                }
            }
            int num8 = 0;
            int num9 = colorCheckBox.ToArgb();
            int num10 = colorCheckMark.ToArgb();
            // The first 24 vertices take the box color; only X, Y and Color are written.
            for (int i = 0; i < num; i++)
            {
                array[num8 + i].Color = num9;
            }
            // Top bar: two triangles covering x to x+size and y to y+border. For example, at
            // (10,10) with size 20 and border 2 it spans x 10..30 and y 10..12.
            array[num8].X = num4;
            array[num8++].Y = num5;
            array[num8].X = num4 + num6;
            array[num8++].Y = num5 + num7;
            array[num8].X = num4;
            array[num8++].Y = num5 + num7;
            array[num8].X = num4 + num6;
            array[num8++].Y = num5;
            array[num8].X = num4 + num6;
            array[num8++].Y = num5 + num7;
            array[num8].X = num4;
            array[num8++].Y = num5;
            // Bottom bar: y+size-border to y+size across the full width, which is y 28..30 in the
            // same example.
            array[num8].X = num4;
            array[num8++].Y = num5 + num6 - num7;
            array[num8].X = num4 + num6;
            array[num8++].Y = num5 + num6;
            array[num8].X = num4;
            array[num8++].Y = num5 + num6;
            array[num8].X = num4 + num6;
            array[num8++].Y = num5 + num6 - num7;
            array[num8].X = num4 + num6;
            array[num8++].Y = num5 + num6;
            array[num8].X = num4;
            array[num8++].Y = num5 + num6 - num7;
            // Left bar: x to x+border between the top and bottom bars, which is x 10..12 and y
            // 12..28 in the example.
            array[num8].X = num4;
            array[num8++].Y = num5 + num7;
            array[num8].X = num4 + num7;
            array[num8++].Y = num5 + num7;
            array[num8].X = num4;
            array[num8++].Y = num5 + num6 - num7;
            array[num8].X = num4 + num7;
            array[num8++].Y = num5 + num7;
            array[num8].X = num4 + num7;
            array[num8++].Y = num5 + num6 - num7;
            array[num8].X = num4;
            array[num8++].Y = num5 + num6 - num7;
            // Right bar: x+size-border to x+size between the top and bottom bars, which is x
            // 28..30 and y 12..28 in the example.
            array[num8].X = num4 + num6 - num7;
            array[num8++].Y = num5 + num7;
            array[num8].X = num4 + num6;
            array[num8++].Y = num5 + num7;
            array[num8].X = num4 + num6 - num7;
            array[num8++].Y = num5 + num6 - num7;
            array[num8].X = num4 + num6;
            array[num8++].Y = num5 + num7;
            array[num8].X = num4 + num6;
            array[num8++].Y = num5 + num6 - num7;
            array[num8].X = num4 + num6 - num7;
            array[num8++].Y = num5 + num6 - num7;
            // The check mark is placed at fixed fractions of size from the box's top-left corner.
            // For example, with size 20, 0.15 lies 3 pixels and 0.85 lies 17 pixels in.
            if (isChecked)
            {
                for (int i = 0; i < num2; i++)
                {
                    array[num8 + i].Color = num10;
                }
                // Short stroke: two triangles, (0.15,0.25)-(0.45,0.55)-(0.45,0.85) and
                // (0.15,0.25)-(0.45,0.85)-(0.15,0.55), in size fractions.
                array[num8].X = num4 + num6 * 0.15f;
                array[num8++].Y = num5 + num6 * 0.25f;
                array[num8].X = num4 + num6 * 0.45f;
                array[num8++].Y = num5 + num6 * 0.55f;
                array[num8].X = num4 + num6 * 0.45f;
                array[num8++].Y = num5 + num6 * 0.85f;
                array[num8].X = num4 + num6 * 0.15f;
                array[num8++].Y = num5 + num6 * 0.25f;
                array[num8].X = num4 + num6 * 0.45f;
                array[num8++].Y = num5 + num6 * 0.85f;
                array[num8].X = num4 + num6 * 0.15f;
                array[num8++].Y = num5 + num6 * 0.55f;
                // Long stroke: two triangles, (0.45,0.55)-(0.85,0.1)-(0.45,0.85) and
                // (0.45,0.85)-(0.85,0.1)-(0.85,0.4), in size fractions.
                array[num8].X = num4 + num6 * 0.45f;
                array[num8++].Y = num5 + num6 * 0.55f;
                array[num8].X = num4 + num6 * 0.85f;
                array[num8++].Y = num5 + num6 * 0.1f;
                array[num8].X = num4 + num6 * 0.45f;
                array[num8++].Y = num5 + num6 * 0.85f;
                array[num8].X = num4 + num6 * 0.45f;
                array[num8++].Y = num5 + num6 * 0.85f;
                array[num8].X = num4 + num6 * 0.85f;
                array[num8++].Y = num5 + num6 * 0.1f;
                array[num8].X = num4 + num6 * 0.85f;
                array[num8++].Y = num5 + num6 * 0.4f;
            }
            // On the first call the cached DrawData11 is created as a colored-position triangle
            // list. Later calls only swap in the array and set the dirty flag, so the vertices are
            // picked up again.
            if (this.kmkiv == null)
            {
                this.kmkiv = new DrawData11(this);
                this.kmkiv.Topology = PrimitiveTopology.TriangleList;
                this.kmkiv.ColorVertices = array;
                this.kmkiv.VertexCount = array.Length;
                // PrimitiveCount is set to 12 only when the cache is created, and later calls do
                // not change it.
                this.kmkiv.PrimitiveCount = 12;
                this.kmkiv.VertexKind = DrawData11.VertexType.PositionColor;
            }
            else
            {
                this.kmkiv.ColorVertices = array;
                this.kmkiv.VertexCount = array.Length;
                this.kmkiv.VertexDataDirty = true;
            }
            // Each call draws immediately with the cached draw data instead of returning it to the
            // caller.
            DrawWithDrawData(this.kmkiv);
        }

        /// <summary>
        /// Returns whether a drawdata object holds primitive vertices.
        /// </summary>
        /// <param name="drawData"></param>
        /// <returns></returns>
        public override bool DrawData3DContainsPrimitiveVerticesWithNormals(DrawData drawData)
        {
            var drawData3D = drawData as DrawData11;
            // True only for a DrawData11 whose PrimitiveVertices array exists and is non-empty.
            // Null, other DrawData types and empty arrays all give false.
            return drawData3D != null && drawData3D.PrimitiveVertices != null && drawData3D.PrimitiveVertices.Length != 0;
        }
    }
}
