/*
 * Holds sampling-rate settings as a chart node: an enable flag, a manual rate, a target FPS, an
 * inertness value and a RangeInt of allowed rates. Each setter stores the value and reports it
 * through SDC; the owned range is disposed with these options and re-linked through TDC.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using A;
namespace Arction.Wpf.Charting
{
[Serializable]
[System.ComponentModel.Description("Sampling Rate Manager Options.")]
[System.ComponentModel.TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
public class SamplingRateOptions
:ChartNode
{
public SamplingRateOptions(IChartNode owner)
:base(owner)
{
InitializeDefaults();
}
public SamplingRateOptions()
:base(null)
{
InitializeDefaults();
}
/// <summary>
/// Both constructors run this, so new options start enabled with a rate of 256, 25 FPS, a range of
/// 128–512 and an inertness of 200, whatever the owner.
/// </summary>
private void InitializeDefaults()
{
m_enabled=true;
m_manualSamplingRate=256;
m_targetFPS=25;
// The real defaults are set here; the DefaultValue attributes below name the same values, except
// Enabled's.
m_samplingRateRange=new RangeInt(128, 512);
m_inerthness=200;
}
protected override void Dispose(bool disposing)
{
// The range is owned by these options: it is disposed with them and then dropped.
if(disposing&&m_samplingRateRange!=null)
m_samplingRateRange.Dispose();
m_samplingRateRange=null;
base.Dispose(disposing);
}
[OnDeserialized]
protected void OnDeserialized(StreamingContext context)
{
TDC(this);
}
internal override bool TDC(A.A owner)
{
bool changed=base.TDC(owner);
// A missing range is skipped; otherwise it gets these options as owner and its change result is
// OR-ed in.
if(m_samplingRateRange!=null)
changed|=m_samplingRateRange.TDC(this);
return changed;
}
public override string ToString()
{
return "";
}
internal bool m_enabled;
internal int m_manualSamplingRate;
internal int m_inerthness;
internal int m_targetFPS;
internal RangeInt m_samplingRateRange;
[DefaultValue(typeof(bool), "0")]
[System.ComponentModel.Description("Enable sampling rate")]
public bool Enabled
{
get
{
return m_enabled;
}
set
{
m_enabled=value;
SDC(this, this, 0, DM.C(43716));
}
}
[System.ComponentModel.Description("Enable sampling rate")]
[DefaultValue(typeof(int), "256")]
public int ManualSamplingRate
{
get
{
return m_manualSamplingRate;
}
set
{
m_manualSamplingRate=value;
SDC(this, this, 0, DM.C(43716));
}
}
[DefaultValue(typeof(int), "25")]
[System.ComponentModel.Description("Target FPS the of Volume rendering visualisation.")]
public int TargetFPS
{
get
{
return m_targetFPS;
}
set
{
m_targetFPS=value;
SDC(this, this, 0, DM.C(43716));
}
}
[DefaultValue(typeof(RangeInt), "128-512")]
[System.ComponentModel.Description("Settings for minimal and maximal sampling rate of the volume model")]
public RangeInt SamplingRateRange
{
get
{
return m_samplingRateRange;
}
set
{
// The assigned range takes this node's F when it differs, so both share the same F.
m_samplingRateRange=value;
if((m_samplingRateRange.F)!=(F))
m_samplingRateRange.F=F;
SDC(this, this, 0, DM.C(43716));
}
}
[System.ComponentModel.Description("Inertness rate for the sampling rate.")]
[DefaultValue(typeof(int), "200")]
public int Inerthness
{
get
{
return m_inerthness;
}
set
{
m_inerthness=value;
SDC(this, this, 0, DM.C(43716));
}
}
}
}
