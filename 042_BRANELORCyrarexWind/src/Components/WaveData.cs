/*
 * Holds the wave component's two lists, one of regular waves and one of JONSWAP waves, and keeps
 * each wave's parent link and the dirty flag in step with list edits. The collection handlers set
 * the parent to this component on add and clear it on removal or reset, then mark the component
 * dirty and call Touch. Saving writes each list under its own element. Loading rebuilds both lists
 * with the handlers detached, and GenerateReport joins the reports of every wave, regular ones
 * first.
 */
using System.Linq;
using System.Xml.Linq;
using BRANELOR.Cyrarex.Wind.OutputView;
using BRANELOR.Cyrarex.Util;
using System.Collections.Specialized;
using System.Collections.Generic;
using System;

namespace BRANELOR.Cyrarex.Wind.Components
{
    public class WaveData : BaseComponentData
    {
        #region Properties
        public override ComponentTypes ComponentType { get { return ComponentTypes.Wave; } }

        public override ComponentCategories ComponentCategory { get { return ComponentCategories.Environmental; } }

        public override int Version { get { return 1; } }

        public ObservableCollectionEx<RegularWave> RegularWaves { get; }

        public ObservableCollectionEx<JonswapWave> JonswapWaves { get; }

        #endregion

        #region Construction
        public WaveData() : base(null)
        {
            Name = "New Wave";
            Description = @"New Wave Component";
            RegularWaves = new ObservableCollectionEx<RegularWave>();
            // Subscribed in the constructor so later Add and Remove calls go through the parent
            // and dirty bookkeeping. OnDispose removes this subscription, and OnLoad removes and
            // then restores it.
            RegularWaves.CollectionChanged += OnRegularWavesCollectionChanged;
            JonswapWaves = new ObservableCollectionEx<JonswapWave>();
            JonswapWaves.CollectionChanged += OnJonswapWavesCollectionChanged;
        }                          

        private void OnRegularWavesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset :
                {
                    // A Reset carries no item lists, so the waves currently in the collection are
                    // unparented instead.
                    foreach (var wave in RegularWaves)
                        wave.SetParent(null);
                    break;
                }
                default :
                {
                    // Add and Remove supply only one of the two lists. Replace supplies both, so
                    // the incoming wave is parented and the outgoing one unparented.
                    if (e.NewItems != null)
                    {
                        foreach (var wave in e.NewItems.OfType<RegularWave>())
                            wave.SetParent(this);
                    }
                    if (e.OldItems != null)
                    {
                        foreach (var wave in e.OldItems.OfType<RegularWave>())
                            wave.SetParent(null);
                    }
                    break;
                }
            }
            // Every kind of change marks the component dirty and calls Touch.
            IsDirty = true;
            Touch();
        }

        private void OnJonswapWavesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Same bookkeeping for the JONSWAP list; the OfType filter skips any item that is not
            // a JonswapWave.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset :
                {
                    foreach (var wave in JonswapWaves)
                        wave.SetParent(null);
                    break;
                }
                default :
                {
                    if (e.NewItems != null)
                    {
                        foreach (var wave in e.NewItems.OfType<JonswapWave>())
                            wave.SetParent(this);
                    }
                    if (e.OldItems != null)
                    {
                        foreach (var wave in e.OldItems.OfType<JonswapWave>())
                            wave.SetParent(null);
                    }
                    break;
                }
            }
            IsDirty = true;
            Touch();
        }

        protected override void OnClearDirtyFlag()
        {
            // Resets IsDirty on every wave in both lists, so clearing the component's flag leaves
            // no dirty child waves.
            foreach (var wave in RegularWaves)
                wave.IsDirty = false;
            foreach (var wave in JonswapWaves)
                wave.IsDirty = false;
        }

        protected override void OnDispose()
        {
            // Each list is emptied before its handler is detached, and base disposal runs last.
            RegularWaves.Clear();
            RegularWaves.CollectionChanged -= OnRegularWavesCollectionChanged;
            JonswapWaves.Clear();
            JonswapWaves.CollectionChanged -= OnJonswapWavesCollectionChanged;
            base.OnDispose();
        }
        #endregion

        #region Save and Load
        protected override void OnSave(XElement data)
        {
            // Each list becomes a wrapper element holding one saved element per wave, in list
            // order. An empty list still writes its wrapper.
            data.Add(
                new XElement(PropRegularWaves, RegularWaves.Select(w => w.Save())),
                new XElement(PropJonswapWaves, JonswapWaves.Select(w => w.Save()))
            );
        }

        protected override void OnLoad(XElement data)
        {
            // While the handler is detached, adding loaded waves neither marks the component dirty
            // nor calls Touch. The parent link is set by hand instead, and the handler is
            // reattached once the list is rebuilt.
            RegularWaves.Clear();
            RegularWaves.CollectionChanged -= OnRegularWavesCollectionChanged;
            var regularWaves = data.Element(PropRegularWaves);
            if (regularWaves != null)
            {
                // A missing RegularWaves element leaves the list empty. Only children named
                // RegularWave are read; others are ignored.
                foreach (var waveElement in regularWaves.Elements("RegularWave"))
                {
                    var wave = new RegularWave();
                    RegularWaves.Add(wave);
                    wave.Load(waveElement);
                    wave.SetParent(this);
                }
            }
            RegularWaves.CollectionChanged += OnRegularWavesCollectionChanged;
            JonswapWaves.Clear();
            JonswapWaves.CollectionChanged -= OnJonswapWavesCollectionChanged;
            var jonswapWaves = data.Element(PropJonswapWaves);
            if (jonswapWaves != null)
            {
                // Only children named JonswapWave are read, and a missing wrapper leaves the list
                // empty.
                foreach (var waveElement in jonswapWaves.Elements("JonswapWave"))
                {
                    var wave = new JonswapWave();
                    JonswapWaves.Add(wave);
                    wave.Load(waveElement);
                    wave.SetParent(this);
                }
            }
            JonswapWaves.CollectionChanged += OnJonswapWavesCollectionChanged;
        }
        #endregion

        #region Validation and Reports
        public override IEnumerable<IOutputEntry> GenerateReport()
        {
            // Regular-wave entries come first, then JONSWAP ones, each in list order. With no
            // waves the report is empty.
            var items = new List<IOutputEntry>();
            foreach (var wave in RegularWaves)
            {
                items.AddRange(wave.GenerateReport());
            }
            foreach (var wave in JonswapWaves)
            {
                items.AddRange(wave.GenerateReport());
            }
            return items;
        }
        #endregion
        #region Constants

        #region Properties
        /// <summary>
        /// Element names used by both OnSave and OnLoad; renaming one stops files saved under the
        /// old name from loading that list.
        /// </summary>
        public const string PropRegularWaves = @"RegularWaves";
        public const string PropJonswapWaves = @"JonswapWaves";
        #endregion

        #endregion
    }
}
