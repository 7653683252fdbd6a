// tgkye is the effect base under its obfuscated name (the engine's list of loaded effects).
global using tgkye = Arction.RenderingEngine11.Effect11;

using System;
using System.Collections.Generic;
using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine11
{
    /// <summary>
    /// An effect the chart loads (LoadEffect), makes current (CurrentEffectSet) and feeds with named values: it keeps
    /// those values and the begin/pass state of a draw. Its shaders are the engine's shader resources, which are not
    /// in the source, so no effect counts as loaded (effectLoaded stays false).
    /// </summary>
    internal class Effect11 : IDisposable
    {
        /// <summary>One named value of the effect.</summary>
        internal sealed class Parameter
        {
            internal string Name;
            internal object Value;
        }

        protected readonly RenderingEngine11 m_engine;
        internal readonly EffectFlags Flags;
        internal string Name;
        internal bool effectLoaded;
        internal readonly List<Parameter> allTexts = new List<Parameter>();
        internal int[] TableAllocCounts;
        internal bool UsesConstantBuffers;
        internal bool IsActive;
        internal int ActivePass = -1;
        internal int LineWidth = 1;
        internal int PointSize = 1;

        internal Effect11(RenderingEngine11 engine, EffectFlags flags, int[] tableAllocCounts)
        {
            m_engine = engine;
            Flags = flags;
            Name = flags.ToString();
            TableAllocCounts = tableAllocCounts;
        }

        internal void SetEffectValue<T>(string name, T value)
        {
            foreach (Parameter parameter in allTexts)
            {
                if (parameter.Name == name)
                {
                    parameter.Value = value;
                    return;
                }
            }
            allTexts.Add(new Parameter { Name = name, Value = value });
        }

        /// <summary>Takes over a value of another effect (a Parameter of its allTexts).</summary>
        internal void CopyParameter(object parameter)
        {
            if (parameter is Parameter p)
                SetEffectValue(p.Name, p.Value);
        }

        internal void UseConstantBuffers()
        {
            UsesConstantBuffers = true;
        }

        /// <summary>Table sizes the effect reserves; null keeps the present ones.</summary>
        internal void AllocateTableEntries(int[] tableAllocCounts)
        {
            if (tableAllocCounts != null)
                TableAllocCounts = tableAllocCounts;
        }

        internal void setLineWidth(int width)
        {
            LineWidth = width;
        }

        internal void SetPointSize(int size)
        {
            PointSize = size;
        }

        internal void CurrentEffectBegin()
        {
            IsActive = true;
        }

        internal void CurrentEffectBeginPass(int pass)
        {
            ActivePass = pass;
        }

        /// <summary>The values would go to the effect's shader constants; its shaders are not in the source.</summary>
        internal void CurrentEffectCommitChanges()
        {
            // No effect holds shaders or constant buffers (not in the source): the values have nowhere to go.
        }

        internal void CurrentEffectEndPass()
        {
            ActivePass = -1;
        }

        internal void CurrentEffectEnd()
        {
            ActivePass = -1;
            IsActive = false;
        }

        public virtual void Dispose()
        {
            allTexts.Clear();
            effectLoaded = false;
        }
    }

    /// <summary>The color effect; the engine keeps two, told apart by <see cref="Variant"/>.</summary>
    internal class CompiledEffect11 : Effect11
    {
        /// <summary>Default table sizes of the color effect; the engine sets entry 3 before each load.</summary>
        internal static int[] DefaultTableAllocCounts = new int[] { 0, 0, 0, 0 };

        internal readonly bool Variant;

        internal CompiledEffect11(RenderingEngine11 engine, EffectFlags flags, int[] tableAllocCounts, bool variant)
            : base(engine, flags, tableAllocCounts)
        {
            Variant = variant;
        }
    }

    internal class Alpha11 : Effect11
    {
        internal Alpha11(RenderingEngine11 engine, EffectFlags flags, int[] tableAllocCounts) : base(engine, flags, tableAllocCounts)
        {
        }
    }

    internal class AttribAlpha11 : Effect11
    {
        internal AttribAlpha11(RenderingEngine11 engine, EffectFlags flags, int[] tableAllocCounts) : base(engine, flags, tableAllocCounts)
        {
        }
    }

    /// <summary>The texture effect; the engine keeps two, told apart by <see cref="Variant"/>.</summary>
    internal class Texture11 : Effect11
    {
        internal readonly bool Variant;

        internal Texture11(RenderingEngine11 engine, EffectFlags flags, int[] tableAllocCounts, bool variant) : base(engine, flags, tableAllocCounts)
        {
            Variant = variant;
        }
    }

    /// <summary>The combined effect; the engine keeps two, told apart by <see cref="Variant"/>.</summary>
    internal class Combined11 : Effect11
    {
        internal readonly bool Variant;

        internal Combined11(RenderingEngine11 engine, EffectFlags flags, bool variant, int[] tableAllocCounts) : base(engine, flags, tableAllocCounts)
        {
            Variant = variant;
        }
    }
}
