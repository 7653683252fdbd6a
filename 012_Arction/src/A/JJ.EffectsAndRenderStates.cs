/*
 * Builds, caches and releases the Direct3D9 effects and device-bound objects of a renderer, and
 * sets the device render states that drawing code depends on. CG hands out one cached effect per
 * effect-type flag and rebuilds it with preprocessor macros only when it is missing, disposed or
 * no longer matches the request. HG resets the device for a new back-buffer size: RG releases
 * dependent objects first, and UF(true) is called instead whenever a reset is skipped or throws.
 * JG records the current blend factors in XE and YE, so the stencil helpers UG and VG can switch
 * to a mask blend and restore the previous one afterwards. PG and QG dispose everything, with
 * effects released before the device, and XG and YG build vertex geometry, YG's clipped to the
 * margins inside ED by FD.
 */
namespace A {
    internal partial class JJ : SharpDX.Component {
        /// <summary>
        /// Tests the flags in a fixed order (A, B, F, C, H, G) and returns the effect of the first
        /// match, so a value combining several flags yields only the first one; a value matching
        /// none returns null. Each test needs all bits of that flag to be set. IC and the companion
        /// field of the chosen effect (MB, QB, OB, TB, WB or ZB) are written by SF on every
        /// rebuild.
        /// </summary>
        internal SharpDX.Direct3D9.Effect CG(JJ.h effectType, params int[] args) {
            SharpDX.Direct3D9.Macro[] macros = null;
            // When VC is false, null is returned before any cached effect is checked, disposed or
            // rebuilt.
            if (!this.VC) {
                return null;
            }
            bool createA, reuseA;
            if ((effectType & JJ.h.A) == JJ.h.A) {
                createA = false;
                // A rebuild is needed when the cached effect is null or disposed, or when AG
                // reports false for LB, the args it was built with, against the new args; only in
                // that last case is the old effect disposed here first.
                if (this.KB == null) {
                    createA = true;
                } else if (this.KB != null && this.KB.IsDisposed) {
                    createA = true;
                } else if (!this.AG(this.LB, args)) {
                    this.KB.Dispose();
                    this.KB = null;
                    createA = true;
                }
                if (createA) {
                    // The macros come from BG(args), and AG against BE picks SF's reuse flag. When
                    // reuse is chosen, LB records BE rather than args, so later calls compare new
                    // args against BE.
                    macros = this.BG(args);
                    reuseA = this.AG(this.BE, args);
                    this.KB = this.SF(global::A.DK.B(60403), out this.IC, macros, out this.MB, reuseA, global::A.DK.B(60458));
                    this.LB = args;
                    if (reuseA) {
                        this.LB = this.BE;
                    }
                }
                if (this.KB != null) {
                    // The Tag is set on every return of a live effect, not only after a rebuild.
                    this.KB.Tag = global::A.DK.B(60543);
                }
                return this.KB;
            }
            bool createB, reuseB;
            if ((effectType & JJ.h.B) == JJ.h.B) {
                createB = false;
                if (this.PB == null) {
                    createB = true;
                } else if (this.PB != null && this.PB.IsDisposed) {
                    createB = true;
                } else if (!this.AG(this.RB, args)) {
                    this.PB.Dispose();
                    this.PB = null;
                    createB = true;
                }
                if (createB) {
                    macros = this.BG(args);
                    reuseB = this.AG(this.CE, args);
                    this.PB = this.SF(global::A.DK.B(60572), out this.IC, macros, out this.QB, reuseB, global::A.DK.B(60637));
                    this.RB = args;
                    if (reuseB) {
                        this.RB = this.CE;
                    }
                }
                if (this.PB != null) {
                    this.PB.Tag = global::A.DK.B(60732);
                }
                return this.PB;
            }
            bool createF;
            // F has no argument check: its effect is rebuilt only when it is null or disposed, and
            // SF always gets true for the reuse flag.
            if ((effectType & JJ.h.F) == JJ.h.F) {
                createF = false;
                if (this.NB == null) {
                    createF = true;
                } else if (this.NB != null && this.NB.IsDisposed) {
                    createF = true;
                }
                if (createF) {
                    // macros is still null here because the A and B branches return before this
                    // point, so this effect is built without macros.
                    this.NB = this.SF(global::A.DK.B(60771), out this.IC, macros, out this.OB, true, global::A.DK.B(60824));
                }
                if (this.NB != null) {
                    this.NB.Tag = global::A.DK.B(60907);
                }
                return this.NB;
            }
            int countC;
            bool createC, reuseC;
            if ((effectType & JJ.h.C) == JJ.h.C) {
                // args must hold at least one element, since its first value is read as a count;
                // an empty array throws IndexOutOfRangeException.
                countC = args[0];
                createC = false;
                if (this.SB == null) {
                    createC = true;
                } else if (this.SB != null && this.SB.IsDisposed) {
                    createC = true;
                } else if (this.UB < countC) {
                    this.SB.Dispose();
                    this.SB = null;
                    createC = true;
                }
                if (createC) {
                    // The first macro carries the count itself. The second is the text from
                    // DK.B(28929) followed by 14 + count, so a count of 3 gives a definition
                    // ending in 17.
                    macros = new SharpDX.Direct3D9.Macro[2];
                    macros[0].Name = global::A.DK.B(59617);
                    macros[0].Definition = countC.ToString();
                    macros[1].Name = global::A.DK.B(60934);
                    macros[1].Definition = global::A.DK.B(28929) + (14 + countC).ToString();
                    // When DE already covers the count, SF is told to reuse and UB records DE
                    // instead of the count. With DE = 16 and count 3, UB becomes 16, so later
                    // requests up to 16 skip rebuilding.
                    reuseC = this.DE >= countC;
                    this.SB = this.SF(global::A.DK.B(60993), out this.IC, macros, out this.TB, reuseC, global::A.DK.B(61060));
                    this.UB = countC;
                    if (reuseC) {
                        this.UB = this.DE;
                    }
                }
                if (this.SB != null) {
                    this.SB.Tag = global::A.DK.B(61157);
                }
                return this.SB;
            }
            int countH;
            bool createH, reuseH;
            if ((effectType & JJ.h.H) == JJ.h.H) {
                // Same scheme as the C branch, with VB, XB and EE, and an offset of 7 in the
                // second macro; a count of 3 gives a value ending in 10.
                countH = args[0];
                createH = false;
                if (this.VB == null) {
                    createH = true;
                } else if (this.VB != null && this.VB.IsDisposed) {
                    createH = true;
                } else if (this.XB < countH) {
                    this.VB.Dispose();
                    this.VB = null;
                    createH = true;
                }
                if (createH) {
                    macros = new SharpDX.Direct3D9.Macro[2];
                    macros[0].Name = global::A.DK.B(59617);
                    macros[0].Definition = countH.ToString();
                    macros[1].Name = global::A.DK.B(60934);
                    macros[1].Definition = global::A.DK.B(28929) + (7 + countH).ToString();
                    reuseH = this.EE >= countH;
                    this.VB = this.SF(global::A.DK.B(61198), out this.IC, macros, out this.WB, reuseH, global::A.DK.B(61281));
                    this.XB = countH;
                    if (reuseH) {
                        this.XB = this.EE;
                    }
                }
                if (this.VB != null) {
                    this.VB.Tag = global::A.DK.B(61394);
                }
                return this.VB;
            }
            int countG;
            bool createG, reuseG;
            if ((effectType & JJ.h.G) == JJ.h.G) {
                // Same scheme again, with YB, AC and FE, separate macro names, and an offset of 5;
                // a count of 3 gives a value ending in 8.
                countG = args[0];
                createG = false;
                if (this.YB == null) {
                    createG = true;
                } else if (this.YB != null && this.YB.IsDisposed) {
                    createG = true;
                } else if (this.AC < countG) {
                    this.YB.Dispose();
                    this.YB = null;
                    createG = true;
                }
                if (createG) {
                    macros = new SharpDX.Direct3D9.Macro[2];
                    macros[0].Name = global::A.DK.B(61451);
                    macros[0].Definition = countG.ToString();
                    macros[1].Name = global::A.DK.B(61490);
                    macros[1].Definition = global::A.DK.B(28929) + (5 + countG).ToString();
                    reuseG = this.FE >= countG;
                    this.YB = this.SF(global::A.DK.B(61549), out this.IC, macros, out this.ZB, reuseG, global::A.DK.B(61622));
                    this.AC = countG;
                    if (reuseG) {
                        this.AC = this.FE;
                    }
                }
                if (this.YB != null) {
                    this.YB.Tag = global::A.DK.B(61725);
                }
                return this.YB;
            }
            // Reached only when none of the six flags is fully set in effectType.
            return null;
        }
        /// <summary>
        /// FC caches the last value set here, so the device is only called when the setting
        /// changes. Without a device, nothing is set and FC keeps its old value.
        /// </summary>
        internal void DG(bool enabled) {
            if (this.TD != null && enabled != this.FC) {
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.MultisampleAntialias, enabled);
                this.FC = enabled;
            }
        }
        /// <summary>
        /// Returns FC, the value last applied through DG, without querying the device.
        /// </summary>
        internal bool EG() {
            return this.FC;
        }
        /// <summary>
        /// Sets counter-clockwise culling and picks the vertex declaration by M: LC when M is set,
        /// otherwise KC.
        /// </summary>
        internal void FG() {
            this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.CullMode, SharpDX.Direct3D9.Cull.Counterclockwise);
            if (this.M) {
                this.TD.VertexDeclaration = this.LC;
                return;
            }
            this.TD.VertexDeclaration = this.KC;
        }
        /// <summary>
        /// The declaration OC is assigned after the FVF flags; in Direct3D9 each of these replaces
        /// the other, so OC is what the device uses. flat selects flat shading, otherwise Gouraud.
        /// </summary>
        internal void GG(System.Drawing.Color color, bool flat) {
            this.TD.VertexFormat = SharpDX.Direct3D9.VertexFormat.Position | SharpDX.Direct3D9.VertexFormat.Normal | SharpDX.Direct3D9.VertexFormat.Diffuse;
            this.TD.VertexDeclaration = this.OC;
            this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.CullMode, SharpDX.Direct3D9.Cull.Counterclockwise);
            if (flat) {
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.ShadeMode, SharpDX.Direct3D9.ShadeMode.Flat);
                return;
            }
            this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.ShadeMode, SharpDX.Direct3D9.ShadeMode.Gouraud);
        }
        internal void HG(int width, int height) {
            // J's NOC and the disposal of HB run on every call, even when the device is null or
            // the reset below is skipped.
            if (this.J != null) {
                this.J.NOC();
            }
            if (this.HB != null) {
                this.HB.G();
                this.HB = null;
            }
            if (this.TD != null) {
                // A reset is tried only when no earlier reset has failed (LE), the device is not a
                // reference device while J.EBB is set, and either KE is set or none of the five
                // macro-built effects exist. In every other case UF(true) runs instead.
                bool effectsLoaded = this.KB != null || this.PB != null || this.SB != null || this.VB != null || this.YB != null;
                bool referenceDevice = this.J.EBB && this.O == SharpDX.Direct3D9.DeviceType.Reference;
                if (!this.LE && !referenceDevice && (this.KE || !effectsLoaded)) {
                    if (this.UD) {
                        // For an extended device, CheckDeviceState is checked against the window
                        // RD, and one specific result code makes the method return without
                        // changing the size. A plain device returns early when
                        // TestCooperativeLevel reports DeviceLost.
                        if ((int)(this.TD as SharpDX.Direct3D9.DeviceEx).CheckDeviceState(this.RD) == -2005530520) {
                            return;
                        }
                    } else if (this.TD.TestCooperativeLevel() == SharpDX.Direct3D9.ResultCode.DeviceLost) {
                        return;
                    }
                    // ED and FD hold the size that SG and YG clip against, and WC carries it into
                    // Reset.
                    this.ED = width;
                    this.FD = height;
                    this.WC.BackBufferWidth = width;
                    this.WC.BackBufferHeight = height;
                    // RG releases the device-dependent objects before Reset. After Reset, ZF and
                    // IG run, and IG reapplies antialiasing and blend state.
                    this.RG();
                    try {
                        this.TD.Reset(this.WC);
                        this.ZF();
                        this.IG();
                    } catch (System.Exception) {
                        this.LE = true;
                        if (this.J != null && this.J.m_renderOptions != null) {
                            this.J.m_renderOptions.m_bForceDeviceCreateOnResize = this.LE;
                            this.J.m_renderOptions.SetCurrentValue(Arction.WPF.LightningChartUltimate.Views.RenderOptionsCommon.ForceDeviceCreateOnResizeProperty, this.LE);
                        }
                        this.UF(true);
                    }
                } else {
                    this.UF(true);
                }
            }
        }
        private void IG() {
            // Antialiasing is turned on only when CD, the sample count stored by MG, is above 1.
            if (this.CD > 1u) {
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.MultisampleAntialias, true);
            } else {
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.MultisampleAntialias, false);
            }
            // Restores the default blend through JG, which also stores the source and destination
            // factors in XE and YE.
            this.JG(1, 5, 6);
        }
        /// <summary>
        /// Takes raw integers that the device reads as a Direct3D9 blend operation and blend
        /// factors. When U is set, alpha gets its own Add blend with fixed factors 8 and 11;
        /// otherwise separate alpha blending is off. XE and YE keep the colour factors so UG and VG
        /// can put them back.
        /// </summary>
        private void JG(int blendOperation, int sourceBlend, int destinationBlend) {
            this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.AlphaBlendEnable, true);
            this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.BlendOperation, blendOperation);
            this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.SourceBlend, sourceBlend);
            this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.DestinationBlend, destinationBlend);
            if (this.U) {
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.SeparateAlphaBlendEnable, true);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.BlendOperationAlpha, SharpDX.Direct3D9.BlendOperation.Add);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.SourceBlendAlpha, 8);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.DestinationBlendAlpha, 11);
            } else {
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.SeparateAlphaBlendEnable, false);
            }
            this.XE = sourceBlend;
            this.YE = destinationBlend;
        }
        private bool KG(SharpDX.Direct3D9.Format depthFormat, SharpDX.Direct3D9.Format backBufferFormat, SharpDX.Direct3D9.MultisampleType multisampleType, out int qualityLevels, SharpDX.Direct3D9.Direct3D direct3D) {
            SharpDX.Direct3D9.AdapterInformation adapter = null;
            // Finds the adapter whose index matches DD; the loop stops at the first match.
            foreach (SharpDX.Direct3D9.AdapterInformation information in direct3D.Adapters) {
                if (information.Adapter == this.DD) {
                    adapter = information;
                    break;
                }
            }
            qualityLevels = 1;
            SharpDX.Result result;
            // Both the back-buffer format and the depth format must support the sample type in
            // windowed mode. qualityLevels ends up holding the value from the depth-format check
            // when both succeed.
            if (direct3D.CheckDeviceMultisampleType(adapter.Adapter, this.O, backBufferFormat, true, multisampleType, out qualityLevels, out result) && direct3D.CheckDeviceMultisampleType(adapter.Adapter, this.O, depthFormat, true, multisampleType, out qualityLevels, out result)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the highest supported sample count at or below the request, or 0 when
        /// multisampling is off or unsupported.
        /// </summary>
        private uint LG(SharpDX.Direct3D9.Direct3D direct3D, uint requestedSamples, out int qualityLevels) {
            qualityLevels = 1;
            uint samples = 0u;
            if (direct3D != null) {
                SharpDX.Direct3D9.Format depthFormat = SharpDX.Direct3D9.Format.D16;
                SharpDX.Direct3D9.Format backBufferFormat = SharpDX.Direct3D9.Format.A8R8G8B8;
                bool supported = false;
                // A request of 0 or 1 means no multisampling and returns 0 without asking the
                // device.
                if (requestedSamples <= 1u) {
                    samples = 0u;
                    supported = true;
                } else {
                    // Counts down from the request to 2 and takes the first count that KG accepts.
                    // For a request of 8 on a device that supports only up to 4, it tries 8, 7, 6,
                    // 5 and then returns 4.
                    for (uint count = requestedSamples; count >= 2u; count--) {
                        if (this.KG(depthFormat, backBufferFormat, (SharpDX.Direct3D9.MultisampleType)count, out qualityLevels, direct3D)) {
                            samples = count;
                            supported = true;
                            // When more than one quality level is reported and handler ak is set,
                            // an Information message formatted with the quality-level count is
                            // raised before the loop stops.
                            if (qualityLevels <= 1 || this.ak == null) {
                                break;
                            }
                            this.ak.Invoke(Arction.WPF.LightningChartUltimate.ErrorType.Information, Arction.WPF.LightningChartUltimate.ChartTools.ErrorTypeToString(Arction.WPF.LightningChartUltimate.ErrorType.Information), string.Format(global::A.DK.B(61772), qualityLevels), this, null, System.DateTime.Now);
                            break;
                        }
                    }
                }
                if (supported) {
                    return samples;
                }
                // No count from the request down to 2 passed the check, so multisampling is
                // reported as off.
                return 0u;
            }
            // Without a Direct3D object, the request is returned unchanged and qualityLevels stays
            // 1.
            return requestedSamples;
        }
        internal void MG(ref uint samples) {
            // The negotiated count is written back through samples and stored in CD, which IG
            // reads. JB gets the quality levels, and UF(true) then runs.
            samples = this.LG(this.XC, samples, out this.JB);
            this.CD = samples;
            this.UF(true);
        }
        internal void NG(bool value) {
            this.GC = value;
            this.UF(true);
        }
        internal void OG(Arction.WPF.LightningChartUltimate.FontsRenderingQuality quality) {
            // HB is released only on a change from High to another quality. The font buffers are
            // cleared on every call, but L itself is kept, unlike in RG.
            Arction.WPF.LightningChartUltimate.FontsRenderingQuality previous = this.GD;
            this.GD = quality;
            if (previous == Arction.WPF.LightningChartUltimate.FontsRenderingQuality.High && quality != Arction.WPF.LightningChartUltimate.FontsRenderingQuality.High && this.HB != null) {
                this.HB.G();
                this.HB = null;
            }
            if (this.L != null) {
                foreach (SharpDX.Direct3D9.Font font in this.L.FontBuffers.Values) {
                    this.RemoveToDispose(font);
                }
                this.L.A();
                this.L.FontBuffers.Clear();
            }
        }
        private void PG() {
            if (this.K != null) {
                // K's Source is cleared and RG releases the device-bound objects before the
                // effects and the device are disposed.
                this.K.Source = null;
            }
            this.RG();
            // These six fields are the out values SF produced next to each effect, and they are
            // disposed before the effects themselves.
            if (this.MB != null) {
                this.MB.Dispose();
                this.MB = null;
            }
            if (this.OB != null) {
                this.OB.Dispose();
                this.OB = null;
            }
            if (this.QB != null) {
                this.QB.Dispose();
                this.QB = null;
            }
            if (this.TB != null) {
                this.TB.Dispose();
                this.TB = null;
            }
            if (this.WB != null) {
                this.WB.Dispose();
                this.WB = null;
            }
            if (this.ZB != null) {
                this.ZB.Dispose();
                this.ZB = null;
            }
            if (this.KB != null) {
                this.KB.Dispose();
                this.KB = null;
            }
            if (this.NB != null) {
                this.NB.Dispose();
                this.NB = null;
            }
            if (this.PB != null) {
                this.PB.Dispose();
                this.PB = null;
            }
            if (this.SB != null) {
                this.SB.Dispose();
                this.SB = null;
            }
            if (this.VB != null) {
                this.VB.Dispose();
                this.VB = null;
            }
            if (this.YB != null) {
                this.YB.Dispose();
                this.YB = null;
            }
            // The device is disposed after everything built on it, and CF is raised only when a
            // device actually existed.
            if (this.TD != null) {
                this.TD.Dispose();
                this.TD = null;
                this.CF(System.EventArgs.Empty);
            }
            // RD is cleared, then GE and finally XC, the Direct3D object LG uses, are disposed
            // after the device.
            this.RD = System.IntPtr.Zero;
            if (this.GE != null) {
                this.GE.Dispose();
                this.GE = null;
            }
            if (this.XC != null) {
                this.XC.Dispose();
                this.XC = null;
            }
        }
        public void QG() {
            // Full teardown: PG releases the device and its resources, then AE is disposed before
            // the base Component's Dispose.
            this.PG();
            if (this.AE != null) {
                this.AE.Dispose();
                this.AE = null;
            }
            base.Dispose();
        }
        private void RG() {
            bool spritesLocked;
            int queryCount, queryIndex;
            bool queriesLocked;
            int bufferCount, bufferIndex;
            bool buffersLocked;
            object spritesLock = default;
            if (this.EB != null) {
                spritesLocked = false;
                try {
                    System.Threading.Monitor.Enter(spritesLock = this.VD, ref spritesLocked);
                    while (0 < this.EB.Count) {
                        if (this.EB[0] != null && !this.EB[0].I) {
                            this.EB[0].H = this;
                            this.EB[0].Dispose();
                        } else {
                            this.EB.RemoveAt(0);
                        }
                    }
                    this.EB.Clear();
                } finally {
                    if (spritesLocked) {
                        System.Threading.Monitor.Exit(spritesLock);
                    }
                }
            }
            object queriesLock = default;
            if (this.FB != null) {
                queriesLocked = false;
                try {
                    System.Threading.Monitor.Enter(queriesLock = this.XD, ref queriesLocked);
                    // The count is read once before the loop, so B runs on each live entry present
                    // at the start, and Clear then empties the list.
                    for (queryCount = this.FB.Count, queryIndex = 0; queryIndex < queryCount; queryIndex++) {
                        if (this.FB[queryIndex] != null && !this.FB[queryIndex].IsDisposed) {
                            this.FB[queryIndex].B();
                        }
                    }
                    this.FB.Clear();
                } finally {
                    if (queriesLocked) {
                        System.Threading.Monitor.Exit(queriesLock);
                    }
                }
            }
            object buffersLock = default;
            if (this.GB != null) {
                buffersLocked = false;
                try {
                    System.Threading.Monitor.Enter(buffersLock = this.WD, ref buffersLocked);
                    for (bufferCount = this.GB.Count, bufferIndex = 0; bufferIndex < bufferCount; bufferIndex++) {
                        if (this.GB[bufferIndex] != null && !this.GB[bufferIndex].IsDisposed) {
                            this.GB[bufferIndex].B();
                        }
                    }
                    this.GB.Clear();
                } finally {
                    if (buffersLocked) {
                        System.Threading.Monitor.Exit(buffersLock);
                    }
                }
            }
            // RemoveAndDispose takes each object out of this component's dispose tracking,
            // disposes it and clears the field.
            if (this.BD != null) {
                this.RemoveAndDispose(ref this.BD);
            }
            if (this.HB != null) {
                this.HB.G();
                this.HB = null;
            }
            if (this.BB != null) {
                this.RemoveAndDispose(ref this.BB);
            }
            if (this.DB != null) {
                this.RemoveAndDispose(ref this.DB);
            }
            if (this.L != null) {
                // The fonts are handed to RemoveToDispose, then L.A() runs and the buffers are
                // cleared; L is set to null here, unlike in OG.
                foreach (SharpDX.Direct3D9.Font font in this.L.FontBuffers.Values) {
                    this.RemoveToDispose(font);
                }
                this.L.A();
                this.L.FontBuffers.Clear();
                this.L = null;
            }
            if (this.KC != null) {
                this.RemoveAndDispose(ref this.KC);
            }
            if (this.LC != null) {
                this.RemoveAndDispose(ref this.LC);
            }
            if (this.MC != null) {
                this.RemoveAndDispose(ref this.MC);
            }
            if (this.NC != null) {
                this.RemoveAndDispose(ref this.NC);
            }
            if (this.PC != null) {
                this.RemoveAndDispose(ref this.PC);
            }
            if (this.OC != null) {
                this.RemoveAndDispose(ref this.OC);
            }
            if (this.QC != null) {
                this.RemoveAndDispose(ref this.QC);
            }
            if (this.RC != null) {
                this.RemoveAndDispose(ref this.RC);
            }
            if (this.KB != null) {
                this.RemoveAndDispose(ref this.KB);
            }
            if (this.PB != null) {
                this.RemoveAndDispose(ref this.PB);
            }
            if (this.NB != null) {
                this.RemoveAndDispose(ref this.NB);
            }
            if (this.SB != null) {
                this.RemoveAndDispose(ref this.SB);
            }
            if (this.VB != null) {
                this.RemoveAndDispose(ref this.VB);
            }
            if (this.YB != null) {
                this.RemoveAndDispose(ref this.YB);
            }
            this.KF(true);
            if (this.JE != null && !this.JE.IsDisposed) {
                this.RemoveAndDispose(ref this.JE);
                // If RemoveAndDispose left JE set, it is disposed directly.
                if (this.JE != null) {
                    this.JE.Dispose();
                }
            }
            this.RF();
        }
        internal void SG(System.Drawing.RectangleF rect) {
            // Adding 0.5 before the int cast rounds non-negative values to the nearest pixel;
            // negative left and top are clamped to 0. With X = 10.4 and Width = 100.6 on a
            // 100-pixel-wide target, left is 10 and width 101, clamped to 90.
            int left = (int)(rect.X + 0.5f);
            if (left < 0) {
                left = 0;
            }
            int top = (int)(rect.Y + 0.5f);
            if (top < 0) {
                top = 0;
            }
            int width = (int)(rect.Width + 0.5f);
            if (width + left > this.ED) {
                width = this.ED - left;
            }
            int height = (int)(rect.Height + 0.5f);
            if (height + top > this.FD) {
                height = this.FD - top;
            }
            if (this.TD != null) {
                this.TD.ScissorRect = new SharpDX.Rectangle(left, top, width, height);
                // The scissor rectangle is stored even when the test is disabled. Only a rect
                // whose width and height are both 0 or less turns scissoring off; if just one is,
                // the clamped rectangle still applies.
                if (rect.Width <= 0f && rect.Height <= 0f) {
                    this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.ScissorTestEnable, false);
                    return;
                }
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.ScissorTestEnable, true);
            }
        }
        internal System.Drawing.RectangleF TG() {
            if (this.TD != null) {
                SharpDX.Rectangle scissorRect = this.TD.ScissorRect;
                // Reads the device's current scissor rectangle back as floats, or returns an empty
                // rectangle when there is no device.
                return new System.Drawing.RectangleF(scissorRect.X, this.TD.ScissorRect.Y, (float)this.TD.ScissorRect.Width, (float)this.TD.ScissorRect.Height);
            }
            return System.Drawing.RectangleF.Empty;
        }
        /// <summary>
        /// Marks the mask area in the stencil buffer so that later drawing shows only inside it.
        /// The mask is drawn with depth writes off and a separate blend, and stencil reference 1
        /// replaces the value wherever the mask passes.
        /// </summary>
        internal void UG(XI mask) {
            if (mask != null) {
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, true);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFunc, SharpDX.Direct3D9.Compare.Always);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilRef, 1);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilMask, -1);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilWriteMask, -1);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilZFail, SharpDX.Direct3D9.StencilOperation.Keep);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFail, SharpDX.Direct3D9.StencilOperation.Keep);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilPass, SharpDX.Direct3D9.StencilOperation.Replace);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.ZWriteEnable, false);
                // XE and YE are saved before JG overwrites them, so the caller's blend factors can
                // be restored once the mask is drawn.
                int sourceBlend = this.XE;
                int destinationBlend = this.YE;
                this.JG(1, 1, 2);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.SeparateAlphaBlendEnable, false);
                this.WI(mask);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.ZWriteEnable, true);
                this.JG(1, sourceBlend, destinationBlend);
                // From here on, pixels are drawn only where the stencil equals 1, and pixels that
                // fail the test get their stencil value set to zero. WG ends this state.
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFunc, SharpDX.Direct3D9.Compare.Equal);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilZFail, SharpDX.Direct3D9.StencilOperation.Keep);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFail, SharpDX.Direct3D9.StencilOperation.Zero);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilPass, SharpDX.Direct3D9.StencilOperation.Keep);
            }
        }
        /// <summary>
        /// Inverse of UG: drawing the mask writes zero where it covers, so later tests against 1
        /// pass only outside the mask. The Fail and ZFail operations keep whatever was set before
        /// during the mask draw.
        /// </summary>
        internal void VG(XI mask) {
            if (mask != null) {
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, true);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFunc, SharpDX.Direct3D9.Compare.Always);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilRef, 1);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilMask, -1);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilWriteMask, -1);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilPass, SharpDX.Direct3D9.StencilOperation.Zero);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.ZWriteEnable, false);
                int sourceBlend = this.XE;
                int destinationBlend = this.YE;
                this.JG(1, 1, 2);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.SeparateAlphaBlendEnable, false);
                this.WI(mask);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.ZWriteEnable, true);
                this.JG(1, sourceBlend, destinationBlend);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFunc, SharpDX.Direct3D9.Compare.Equal);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilZFail, SharpDX.Direct3D9.StencilOperation.Keep);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilFail, SharpDX.Direct3D9.StencilOperation.Zero);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilPass, SharpDX.Direct3D9.StencilOperation.Keep);
            }
        }
        /// <summary>
        /// Turns the stencil test off, which ends the masking started by UG or VG.
        /// </summary>
        internal void WG() {
            this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);
        }
        /// <summary>
        /// colors must have at least as many entries as points. When points is null, the geometry
        /// is returned with only its type set.
        /// </summary>
        internal XI XG(Arction.WPF.LightningChartUltimate.PointFloat[] points, System.Drawing.Color[] colors) {
            XI geometry = new XI();
            geometry.A = global::A.DI.I;
            if (points != null) {
                int count = points.Length;
                YI[] vertices = new YI[count];
                for (int index = 0; index < count; index++) {
                    vertices[index].B = points[index].X;
                    vertices[index].C = points[index].Y;
                    vertices[index].F = colors[index].ToArgb();
                }
                // When M is set, the raw vertices are stored in C; otherwise LF.H converts them
                // and the result goes in B.
                if (this.M) {
                    geometry.C = vertices;
                } else {
                    geometry.B = global::A.LF.H(vertices);
                }
            }
            return geometry;
        }
        /// <summary>
        /// Builds a white textured quad as two triangles (six vertices) between the given corners.
        /// It is clipped to the margins HD and ID on the left and top and to ED − JD and FD − KD on
        /// the right and bottom, with the texture coordinates cut in the same proportion.
        /// </summary>
        internal XI YG(BB texture, float x1, float x2, float y1, float y2, bool mirror, bool upright) {
            XI geometry = new XI();
            geometry.A = global::A.DI.H;
            LE[] vertices = new LE[6];
            int color = System.Drawing.Color.White.ToArgb();
            float texRight = texture.A;
            float texBottom = texture.B;
            float texLeft = 0f;
            float texTop = 0f;
            float textureWidth = texRight;
            float textureHeight = texBottom;
            float spanX = System.Math.Abs(x2 - x1);
            float spanY = System.Math.Abs(y2 - y1);
            float minX = System.Math.Min(x1, x2);
            float maxX = System.Math.Max(x1, x2);
            float minY = System.Math.Min(y1, y2);
            float maxY = System.Math.Max(y1, y2);
            float clipRight = this.ED - this.JD;
            float clipBottom = this.FD - this.KD;
            // A quad starting left of the margin is moved to it, and the texture's left edge moves
            // by the same share. With a texture width of 1, minX = 40, maxX = 140 and HD = 50,
            // spanX is 100, so texLeft becomes 0.1 and x1 becomes 50.
            if (minX < this.HD) {
                texLeft = (this.HD - minX) / spanX * textureWidth;
                x1 = this.HD;
            } else {
                texLeft = 0f;
                x1 = minX;
            }
            if (minY < this.ID) {
                texTop = (this.ID - minY) / spanY * textureHeight;
                y1 = this.ID;
            } else {
                texTop = 0f;
                y1 = minY;
            }
            if (x2 < clipRight) {
                texRight = textureWidth;
                x2 = maxX;
            } else {
                texRight = (clipRight - minX) / spanX * textureWidth;
                x2 = clipRight;
            }
            if (maxY < clipBottom) {
                texBottom = textureHeight;
                y2 = maxY;
            } else {
                texBottom = (clipBottom - minY) / spanY * textureHeight;
                y2 = clipBottom;
            }
            // mirror flips the horizontal texture coordinates; upright left false flips the
            // vertical ones.
            if (mirror) {
                texLeft = textureWidth - texLeft;
                texRight = textureWidth - texRight;
            }
            if (!upright) {
                texTop = textureHeight - texTop;
                texBottom = textureHeight - texBottom;
            }
            float swap;
            // If x2 ends up left of x1 after clipping, the two are swapped and the horizontal
            // texture coordinates are exchanged with them. Each triangle lists its corners in the
            // same order: top-left, top-right, bottom-right, then top-left, bottom-right,
            // bottom-left.
            if (x2 < x1) {
                swap = x1;
                x1 = x2;
                x2 = swap;
                vertices[0] = new LE(x1, y1, 0f, 1f, color, texRight, texTop);
                vertices[1] = new LE(x2, y1, 0f, 1f, color, texLeft, texTop);
                vertices[2] = new LE(x2, y2, 0f, 1f, color, texLeft, texBottom);
                vertices[3] = new LE(x1, y1, 0f, 1f, color, texRight, texTop);
                vertices[4] = new LE(x2, y2, 0f, 1f, color, texLeft, texBottom);
                vertices[5] = new LE(x1, y2, 0f, 1f, color, texRight, texBottom);
            } else {
                vertices[0] = new LE(x1, y1, 0f, 1f, color, texLeft, texTop);
                vertices[1] = new LE(x2, y1, 0f, 1f, color, texRight, texTop);
                vertices[2] = new LE(x2, y2, 0f, 1f, color, texRight, texBottom);
                vertices[3] = new LE(x1, y1, 0f, 1f, color, texLeft, texTop);
                vertices[4] = new LE(x2, y2, 0f, 1f, color, texRight, texBottom);
                vertices[5] = new LE(x1, y2, 0f, 1f, color, texLeft, texBottom);
            }
            geometry.H = vertices;
            // The texture's G value goes with the vertices so the quad is drawn with that texture.
            geometry.I = texture.G;
            return geometry;
        }
    }
}
