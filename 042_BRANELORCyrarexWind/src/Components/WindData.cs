/*
 * Holds the wind component's speed and shear exponent as nullable numbers. It saves and loads them
 * as XML elements and checks them in GenerateReport. Both setters go through the base
 * SetPropertyValue helper, and both values are validated through ValidateValue.
 */
using BRANELOR.Cyrarex.Wind.Components;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using BRANELOR.Cyrarex.Wind.OutputView;
using BRANELOR.Cyrarex.Util.Generic;

namespace BRANELOR.Cyrarex.Wind.Components
{
    public class WindData : BaseComponentData
    {
        #region Properties
        public override ComponentTypes ComponentType => ComponentTypes.Wind;

        public override ComponentCategories ComponentCategory { get { return ComponentCategories.Environmental; } }

        public override int Version => 1;

        /// <summary>
        /// Nullable, so an absent speed can be told apart from a speed of zero.
        /// </summary>
        public double? WindSpeed
        {
            get { return _windSpeed; }
            set { SetPropertyValue(PropWindSpeed, ref _windSpeed, value, false); }
        }

        public double? ShearExponent
        {
            get { return _shearExponent; }
            set { SetPropertyValue(PropShearExponent, ref _shearExponent, value, false); }
        }
        #endregion

        #region Construction
        public WindData() : base(null)
        {
            Name = "New Wind";
            Description = @"New Wind Component";
        }
        #endregion

        #region Save and Load
        protected override void OnSave(XElement data)
        {
            // Each value is written as its own child element named by the matching constant.
            AddToXMLElementAsElement(data, PropWindSpeed, WindSpeed);
            AddToXMLElementAsElement(data, PropShearExponent, ShearExponent);
        }

        protected override void OnLoad(XElement data)
        {
            // Both values are assigned through the property setters rather than the fields.
            WindSpeed = LoadXMLValueAsNullableDouble(data, PropWindSpeed);
            ShearExponent = LoadXMLValueAsNullableDouble(data, PropShearExponent);
        }
        #endregion

        #region Validation and Reports
        public override IEnumerable<IOutputEntry> GenerateReport()
        {
            var items = new List<IOutputEntry>();
            // The predicate is true for a negative speed and also for NaN, since NaN >= 0 is
            // false; zero and positive speeds make it false.
            ValidateValue(items, @"Wind Speed", WindSpeed, v => !(v >= 0), false);
            // No Limitation for Shear.
            ValidateValue(items, @"Wind Shear Exponent", ShearExponent, null, false);
            return items;
        }
        #endregion

        #region Constants
        /// <summary>
        /// Element names shared by OnSave and OnLoad.
        /// </summary>
        public const string PropWindSpeed = @"WindSpeed";
        public const string PropShearExponent = @"ShearExponent";
        #endregion

        #region Fields
        private double? _windSpeed;
        private double? _shearExponent;
        #endregion
    }        
}
