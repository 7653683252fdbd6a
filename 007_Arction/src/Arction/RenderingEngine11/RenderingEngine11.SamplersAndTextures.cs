/*
 * Keeps one Direct3D 11 sampler object in kmkbx up to date and moves texture data to the GPU. Each
 * SetSamplerState overload reads the description of the current sampler, or starts from a zeroed
 * one when none exists, and works out the new address mode or filter. Only when that value differs
 * does it dispose kmkbx and create a new sampler on kmkcn, so calls that repeat the current
 * setting allocate nothing. Filter changes merge the requested value into the current combined
 * D3D11 filter through three lookup methods, one for each filter part. SetTexture either records
 * the chosen texture in kmkiu or clears pixel shader slot 0 on kmkbn, and SetTextureBytes rewrites
 * a texture's pixels under a lock on kmkbn.
 */
using System;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11
    {
        #region =>SetSamplerStates<==
        /// <summary>
        /// The sampler index is never read, so every call edits the same kmkbx object. Changing one
        /// axis keeps the other two axes from the current description, but resets the filter to
        /// point sampling.
        /// </summary>
        public override void SetSamplerState(int sampler, Arction.RenderingDefinitions.SamplerState state, TextureAddress value)
        {
            // This cast converts by numeric value, so each TextureAddress member must have the
            // same underlying number as the D3D11 mode it stands for.
            SharpDX.Direct3D11.TextureAddressMode ps = (SharpDX.Direct3D11.TextureAddressMode)value;
            if (state == Arction.RenderingDefinitions.SamplerState.AddressU)
            {
                // When no sampler exists yet, the description stays zeroed, and 0 is not a defined
                // D3D11 address mode. A first call with any valid mode therefore always differs
                // and creates the sampler.
                SharpDX.Direct3D11.SamplerStateDescription d = new SharpDX.Direct3D11.SamplerStateDescription();
                //Get current values
                if (this.kmkbx != null) d = this.kmkbx.Description;
                //Test if changed
                if (d.AddressU != ps)
                {
                    //Dispose
                    RenderingEngineBase.DisposeItem(ref kmkbx);
                    //Change
                    d.AddressU = ps;
                    // An axis that is still 0 comes from a fresh description and gets Clamp,
                    // because D3D11 address modes start at 1.
                    if (d.AddressV == 0) d.AddressV = SharpDX.Direct3D11.TextureAddressMode.Clamp;
                    if (d.AddressW == 0) d.AddressW = SharpDX.Direct3D11.TextureAddressMode.Clamp;
                    // Any filter chosen earlier through the TextureFilter overload is replaced by
                    // point sampling whenever an address mode changes here.
                    d.Filter = SharpDX.Direct3D11.Filter.MinMagMipPoint;

                    //Create new
                    this.kmkbx = new SharpDX.Direct3D11.SamplerState(this.kmkcn, d);
                }
            }
            else if (state == Arction.RenderingDefinitions.SamplerState.AddressV)
            {
                // This is the same read, compare and recreate sequence as for AddressU, applied to
                // the V axis.
                SharpDX.Direct3D11.SamplerStateDescription d = new SharpDX.Direct3D11.SamplerStateDescription();
                //Get current values
                if (this.kmkbx != null) d = this.kmkbx.Description;
                //Test if changed
                if (d.AddressV != ps)
                {
                    //Dispose
                    RenderingEngineBase.DisposeItem(ref kmkbx);
                    //Change
                    d.AddressV = (SharpDX.Direct3D11.TextureAddressMode)value;
                    // A fresh description leaves U and W at 0, so both fall back to Clamp.
                    if (d.AddressU == 0) d.AddressU = SharpDX.Direct3D11.TextureAddressMode.Clamp;
                    if (d.AddressW == 0) d.AddressW = SharpDX.Direct3D11.TextureAddressMode.Clamp;
                    d.Filter = SharpDX.Direct3D11.Filter.MinMagMipPoint;

                    //Create new
                    this.kmkbx = new SharpDX.Direct3D11.SamplerState(this.kmkcn, d);
                }
            }
            else if (state == Arction.RenderingDefinitions.SamplerState.AddressW)
            {
                // This is the same read, compare and recreate sequence as for AddressU, applied to
                // the W axis.
                SharpDX.Direct3D11.SamplerStateDescription d = new SharpDX.Direct3D11.SamplerStateDescription();
                //Get current values
                if (this.kmkbx != null) d = this.kmkbx.Description;
                //Test if changed
                if (d.AddressW != ps)
                {
                    //Dispose
                    RenderingEngineBase.DisposeItem(ref kmkbx);
                    //Change
                    d.AddressW = (SharpDX.Direct3D11.TextureAddressMode)value;
                    // A fresh description leaves U and V at 0, so both fall back to Clamp.
                    if (d.AddressU == 0) d.AddressU = SharpDX.Direct3D11.TextureAddressMode.Clamp;
                    if (d.AddressV == 0) d.AddressV = SharpDX.Direct3D11.TextureAddressMode.Clamp;
                    d.Filter = SharpDX.Direct3D11.Filter.MinMagMipPoint;

                    //Create new
                    this.kmkbx = new SharpDX.Direct3D11.SamplerState(this.kmkcn, d);
                }
            }
        }
        /// <summary>
        /// A D3D11 sampler holds the min, mag and mip choices as one combined Filter value. Each
        /// branch therefore asks a lookup method for the full filter that results from changing one
        /// part. The sampler index is ignored, as in the address overload.
        /// </summary>
        public override void SetSamplerState(int sampler, Arction.RenderingDefinitions.SamplerState state, TextureFilter value)
        {
            if (state == Arction.RenderingDefinitions.SamplerState.MinFilter)
            {
                // With no sampler, d.Filter is 0, which is MinMagMipPoint in D3D11, so the lookup
                // starts from all-point sampling. For example, MinFilter Linear then gives
                // MinLinearMagMipPoint, which differs from 0 and causes a sampler to be created.
                SharpDX.Direct3D11.SamplerStateDescription d = new SharpDX.Direct3D11.SamplerStateDescription();
                //Get current values
                if (this.kmkbx != null) d = this.kmkbx.Description;
                //Test if changed
                SharpDX.Direct3D11.Filter ps = this.GetCorrespondingFilterForChangingDirection(d, value);
                // If the lookup returns the current filter, the old sampler is kept. For example,
                // Point on a MinMagMipPoint sampler does nothing.
                if (ps != d.Filter)
                {
                    //Dispose
                    RenderingEngineBase.DisposeItem(ref kmkbx);
                    //Select filter
                    SharpDX.Direct3D11.Filter filter = ps;

                    //Change
                    d.Filter = filter;
                    // These Clamp fallbacks only matter for a fresh description. A live sampler
                    // already has valid address modes.
                    if (d.AddressU == 0) d.AddressU = SharpDX.Direct3D11.TextureAddressMode.Clamp;
                    if (d.AddressV == 0) d.AddressV = SharpDX.Direct3D11.TextureAddressMode.Clamp;
                    if (d.AddressW == 0) d.AddressW = SharpDX.Direct3D11.TextureAddressMode.Clamp;

                    //Create new
                    this.kmkbx = new SharpDX.Direct3D11.SamplerState(this.kmkcn, d);
                }
            }
            else if (state == Arction.RenderingDefinitions.SamplerState.MagFilter)
            {
                // Example: the current filter is MinLinearMagMipPoint and the request is MagFilter
                // Linear. GetCorrespondingFilterForMag returns MinMagLinearMipPoint, so the
                // sampler is rebuilt with min and mag both linear.
                SharpDX.Direct3D11.SamplerStateDescription d = new SharpDX.Direct3D11.SamplerStateDescription();
                //Get current values
                if (this.kmkbx != null) d = this.kmkbx.Description;
                //Test if changed
                SharpDX.Direct3D11.Filter ps = this.GetCorrespondingFilterForMag(d, value);
                if (ps != d.Filter)
                {
                    //Dispose
                    RenderingEngineBase.DisposeItem(ref kmkbx);
                    //Select filter
                    SharpDX.Direct3D11.Filter filter = ps;

                    //Change
                    d.Filter = filter;
                    if (d.AddressU == 0) d.AddressU = SharpDX.Direct3D11.TextureAddressMode.Clamp;
                    if (d.AddressV == 0) d.AddressV = SharpDX.Direct3D11.TextureAddressMode.Clamp;
                    if (d.AddressW == 0) d.AddressW = SharpDX.Direct3D11.TextureAddressMode.Clamp;

                    //Create new
                    this.kmkbx = new SharpDX.Direct3D11.SamplerState(this.kmkcn, d);
                }
            }
            else if (state == Arction.RenderingDefinitions.SamplerState.MipFilter)
            {
                // Example: the current filter is MinMagMipPoint and the request is MipFilter
                // Linear. GetCorrespondingFilterForMip returns MinMagPointMipLinear.
                SharpDX.Direct3D11.SamplerStateDescription d = new SharpDX.Direct3D11.SamplerStateDescription();
                //Get current values
                if (this.kmkbx != null) d = this.kmkbx.Description;
                //Test if changed
                SharpDX.Direct3D11.Filter ps = this.GetCorrespondingFilterForMip(d, value);
                if (ps != d.Filter)
                {
                    //Dispose
                    RenderingEngineBase.DisposeItem(ref kmkbx);
                    //Select filter
                    SharpDX.Direct3D11.Filter filter = ps;

                    //Change
                    d.Filter = filter;
                    if (d.AddressU == 0) d.AddressU = SharpDX.Direct3D11.TextureAddressMode.Clamp;
                    if (d.AddressV == 0) d.AddressV = SharpDX.Direct3D11.TextureAddressMode.Clamp;
                    if (d.AddressW == 0) d.AddressW = SharpDX.Direct3D11.TextureAddressMode.Clamp;

                    //Create new
                    this.kmkbx = new SharpDX.Direct3D11.SamplerState(this.kmkcn, d);
                }
            }
            else
            {
                // Only MinFilter, MagFilter and MipFilter are accepted with a TextureFilter value.
                // Address states go through the TextureAddress overload instead.
                throw new Exception("(!)SetSamplerState(). Unexpected state = " + state.ToString() + ".");
            }
        }

        /// <summary>
        /// Used for MinFilter. The outer switch groups current filters by their mag and mip parts,
        /// and the inner switch picks the min part from the request. None and Point give the same
        /// result in every case, and Anisotropic always returns Anisotropic whatever the current
        /// filter is.
        /// </summary>
        private SharpDX.Direct3D11.Filter GetCorrespondingFilterForChangingDirection(SharpDX.Direct3D11.SamplerStateDescription current, TextureFilter given)
        {
            // A current filter that is not listed below, such as a comparison filter, goes to the
            // default case. The default returns MinMagMipPoint without checking the given value.
            switch (current.Filter)
            {
                // For these two, Linear gives MinLinearMagMipPoint and None or Point gives
                // MinMagMipPoint. Mip is point sampling in both results, even when the current
                // filter has mip linear.
                case SharpDX.Direct3D11.Filter.MinLinearMagMipPoint:
                case SharpDX.Direct3D11.Filter.MinLinearMagPointMipLinear:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinLinearMagMipPoint;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForChangingDirection(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Mag is kept linear. Point gives MinPointMagLinearMipPoint, while None gives
                // MinPointMagMipLinear, which also makes mip linear.
                case SharpDX.Direct3D11.Filter.MinMagLinearMipPoint:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinMagLinearMipPoint;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinPointMagMipLinear;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinPointMagLinearMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForChangingDirection(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Leaving any of these, including Anisotropic, keeps mag and mip linear. Linear
                // gives MinMagMipLinear and None or Point gives MinPointMagMipLinear.
                case SharpDX.Direct3D11.Filter.MinMagMipLinear:
                case SharpDX.Direct3D11.Filter.MinPointMagMipLinear:
                case SharpDX.Direct3D11.Filter.Anisotropic:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinMagMipLinear;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinPointMagMipLinear;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinPointMagMipLinear;
                            default: throw new Exception("(!)GetCorrespondingFilterForChangingDirection(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // From all-point sampling, only Linear changes anything, giving
                // MinLinearMagMipPoint.
                case SharpDX.Direct3D11.Filter.MinMagMipPoint:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinLinearMagMipPoint;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForChangingDirection(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Linear keeps mip linear and gives MinLinearMagPointMipLinear. None or Point
                // gives MinMagMipPoint, which drops mip linear as well.
                case SharpDX.Direct3D11.Filter.MinMagPointMipLinear:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinLinearMagPointMipLinear;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForChangingDirection(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Linear gives MinMagLinearMipPoint. None or Point gives MinMagMipPoint, so mag
                // linear is not kept.
                case SharpDX.Direct3D11.Filter.MinPointMagLinearMipPoint:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinMagLinearMipPoint;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForChangingDirection(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Unlisted current filters collapse to all-point sampling.
                default: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
            }
        }
        /// <summary>
        /// Used for MagFilter. Each pair of current filters differs only in its mag part, so the
        /// result keeps min and mip and sets mag linear for Linear or point for None and Point.
        /// Example: MinMagPointMipLinear with Linear gives MinPointMagMipLinear.
        /// </summary>
        private SharpDX.Direct3D11.Filter GetCorrespondingFilterForMag(SharpDX.Direct3D11.SamplerStateDescription current, TextureFilter given)
        {
            // Current filters not handled below, such as comparison filters, go to the default
            // case and become MinMagMipPoint.
            switch (current.Filter)
            {
                // Min is linear and mip is point. Linear gives MinMagLinearMipPoint and None or
                // Point gives MinLinearMagMipPoint.
                case SharpDX.Direct3D11.Filter.MinLinearMagMipPoint:
                case SharpDX.Direct3D11.Filter.MinMagLinearMipPoint:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinMagLinearMipPoint;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinLinearMagMipPoint;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinLinearMagMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForMag(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Min and mip are linear. Linear gives MinMagMipLinear and None or Point gives
                // MinLinearMagPointMipLinear.
                case SharpDX.Direct3D11.Filter.MinLinearMagPointMipLinear:
                case SharpDX.Direct3D11.Filter.MinMagMipLinear:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinMagMipLinear;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinLinearMagPointMipLinear;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinLinearMagPointMipLinear;
                            default: throw new Exception("(!)GetCorrespondingFilterForMag(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Min and mip are point. Linear gives MinPointMagLinearMipPoint and None or Point
                // gives MinMagMipPoint.
                case SharpDX.Direct3D11.Filter.MinMagMipPoint:
                case SharpDX.Direct3D11.Filter.MinPointMagLinearMipPoint:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinPointMagLinearMipPoint;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForMag(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Min is point and mip is linear. Linear gives MinPointMagMipLinear and None or
                // Point gives MinMagPointMipLinear.
                case SharpDX.Direct3D11.Filter.MinMagPointMipLinear:
                case SharpDX.Direct3D11.Filter.MinPointMagMipLinear:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinPointMagMipLinear;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinMagPointMipLinear;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinMagPointMipLinear;
                            default: throw new Exception("(!)GetCorrespondingFilterForMag(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // When leaving Anisotropic, min and mip become point sampling and only the mag part
                // follows the requested value.
                case SharpDX.Direct3D11.Filter.Anisotropic:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinPointMagLinearMipPoint;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForMag(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Unlisted current filters become all-point sampling, whatever the given value is.
                default: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
            }
        }
        /// <summary>
        /// Used for MipFilter. Each pair of current filters differs only in its mip part, so the
        /// result keeps min and mag and sets mip linear for Linear or point for None and Point.
        /// Anisotropic is handled separately below.
        /// </summary>
        private SharpDX.Direct3D11.Filter GetCorrespondingFilterForMip(SharpDX.Direct3D11.SamplerStateDescription current, TextureFilter given)
        {
            switch (current.Filter)
            {
                // Min is linear and mag is point. Linear gives MinLinearMagPointMipLinear and None
                // or Point gives MinLinearMagMipPoint.
                case SharpDX.Direct3D11.Filter.MinLinearMagMipPoint:
                case SharpDX.Direct3D11.Filter.MinLinearMagPointMipLinear:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinLinearMagPointMipLinear;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinLinearMagMipPoint;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinLinearMagMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForMip(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Min and mag are linear. Linear gives MinMagMipLinear and None or Point gives
                // MinMagLinearMipPoint.
                case SharpDX.Direct3D11.Filter.MinMagLinearMipPoint:
                case SharpDX.Direct3D11.Filter.MinMagMipLinear:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinMagMipLinear;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinMagLinearMipPoint;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinMagLinearMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForMip(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Min and mag are point. Linear gives MinMagPointMipLinear and None or Point gives
                // MinMagMipPoint.
                case SharpDX.Direct3D11.Filter.MinMagMipPoint:
                case SharpDX.Direct3D11.Filter.MinMagPointMipLinear:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinMagPointMipLinear;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForMip(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Min is point and mag is linear. Linear gives MinPointMagMipLinear and None or
                // Point gives MinPointMagLinearMipPoint.
                case SharpDX.Direct3D11.Filter.MinPointMagLinearMipPoint:
                case SharpDX.Direct3D11.Filter.MinPointMagMipLinear:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinPointMagMipLinear;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinPointMagLinearMipPoint;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinPointMagLinearMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForMip(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Leaving Anisotropic through the mip part sets all three parts together. Linear
                // gives MinMagMipLinear and None or Point gives MinMagMipPoint. The mag lookup
                // handles this case differently.
                case SharpDX.Direct3D11.Filter.Anisotropic:
                    {
                        switch (given)
                        {
                            case TextureFilter.Anisotropic: return SharpDX.Direct3D11.Filter.Anisotropic;
                            case TextureFilter.Linear: return SharpDX.Direct3D11.Filter.MinMagMipLinear;
                            case TextureFilter.None: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            case TextureFilter.Point: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
                            default: throw new Exception("(!)GetCorrespondingFilterForMip(). Unexpected given. given = " + given.ToString());
                        }
                    }
                // Unlisted current filters become all-point sampling.
                default: return SharpDX.Direct3D11.Filter.MinMagMipPoint;
            }
        }

        /// <summary>
        /// This overload has an empty body, so integer sampler states leave kmkbx and its
        /// description unchanged.
        /// </summary>
        public override void SetSamplerState(int sampler, Arction.RenderingDefinitions.SamplerState state, int value)
        {
        }
        #endregion

        /// <summary>
        /// This only stores the flag in kmkdp. No resources are created or released here.
        /// </summary>
        public override void SetSizeChanged(bool value)
        {
            kmkdp = value;
        }

        /// <summary>
        /// The stage argument is ignored. A non-negative handle only records the texture in kmkiu
        /// and binds nothing to the pixel shader in this method.
        /// </summary>
        public override void SetTexture(int stage, int texture)
        {
            // A negative handle clears sampler slot 0 and resource slot 0 of the pixel shader on
            // kmkbn, and also nulls kmkjs and kmkiu.
            if (texture < 0)
            {
                kmkbn.PixelShader.SetSampler(0, null);
                kmkjs = null;
                kmkbn.PixelShader.SetShaderResource(0, null);
                kmkiu = null;
                return;
            }
            // Because of the as cast, kmkiu becomes null when the container item is not a
            // _RE_TextureUV.
            kmkiu = m_TextureUVContainer.GetItem(texture) as _RE_TextureUV;
        }

        /// <summary>
        /// The width and height arguments are not used. ChangeTextureBytes takes the size from the
        /// texture's own description, so bytes must hold at least Width * 4 * Height tightly packed
        /// bytes.
        /// </summary>
        public override void SetTextureBytes(int texture, byte[] bytes, int width, int height)
        {
            // The as cast yields null when the item is not a _RE_TextureUV, and ChangeTextureBytes
            // reads a member of texture before any check.
            this.ChangeTextureBytes(m_TextureUVContainer.GetItem(texture) as _RE_TextureUV, bytes);
        }

        /// <summary>
        /// Rewrites mip level 0 of the texture from data, assuming 4 bytes per pixel and rows with
        /// no padding in the source array.
        /// </summary>
        private void ChangeTextureBytes(_RE_TextureUV texture, byte[] data)
        {
            // A _RE_TextureUV without a D3D11 texture is skipped, and data is not read.
            if (texture._Texture == null) return;
            SharpDX.Direct3D11.Texture2D di = texture._Texture;
            // The lock on kmkbn keeps this map and unmap pair from interleaving with other code
            // that locks the same object.
            lock (kmkbn)
            {
                // WriteDiscard throws away the previous contents, so the whole image must be
                // rewritten. In Direct3D 11 this map mode needs a texture created with dynamic
                // usage and CPU write access.
                SharpDX.DataBox dataBox = kmkbn.MapSubresource(di, 0, SharpDX.Direct3D11.MapMode.WriteDiscard, SharpDX.Direct3D11.MapFlags.None);

                SharpDX.Direct3D11.Texture2DDescription d = di.Description;

                int sourceIndex = 0;
                // Each destination row holds Width * 4 bytes. For example, a width of 100 gives
                // 400 bytes per row.
                int rgbLength = d.Width * 4;
                // The driver may pad each mapped row, so the row pitch can be larger than
                // rgbLength.
                int textureRowPitch = dataBox.RowPitch;
                // With a positive pitch, rows are copied one by one. For example, with width 100
                // and a pitch of 512, each step copies 400 bytes, moves the destination ahead by
                // 512 and moves the source ahead by 400.
                if (0 < textureRowPitch)
                {
                    System.IntPtr textureDataPtr = dataBox.DataPointer;
                    for (int row = d.Height, i = 0; i < row; i++)
                    {
                        // Marshal.Copy reads rgbLength bytes from data starting at sourceIndex and
                        // throws if the array is too short for the current row.
                        System.Runtime.InteropServices.Marshal.Copy(data, sourceIndex, textureDataPtr, rgbLength);
                        textureDataPtr += textureRowPitch;
                        sourceIndex += rgbLength;
                    }
                }
                else
                {
                    // When the reported pitch is not positive, the image is copied as one block of
                    // Height * rgbLength bytes.
                    System.Runtime.InteropServices.Marshal.Copy(data, 0, dataBox.DataPointer, d.Height * rgbLength);
                }

                // Unmapping releases the CPU pointer so the GPU can use the updated texture. It
                // has to come after the copy, and it stays inside the same lock.
                kmkbn.UnmapSubresource(di, 0);
            }
        }
        
    }
}
