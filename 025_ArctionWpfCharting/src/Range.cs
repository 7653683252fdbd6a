/*
 * Holds a min and max pair of any type as a chart node; each setter reports the change through
 * SDC, and values that are themselves chart nodes are linked to this range through F and TDC.
 * RangeInt, RangeRGB and RangeXYZ fix the type to int, PointRGB and PointFloatXYZ.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using A;
namespace Arction.Wpf.Charting
{
[Serializable]
[System.ComponentModel.Description("Generic Range.")]
[System.ComponentModel.TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
public class Range<T>
:ChartNode
{
public Range()
:base(null)
{}
public Range(IChartNode owner, T min, T max)
:base(owner)
{
m_min=min;
m_max=max;
}
public Range(T min, T max)
:base(null)
{
m_min=min;
m_max=max;
}
internal T m_min;
internal T m_max;
/// <summary>
/// Sets both ends with one SDC call instead of the two made by setting Min and Max separately.
/// </summary>
public void SetValues(T min, T max)
{
m_min=min;
m_max=max;
SDC(this, this, 0, DM.C(43716));
}
/// <summary>
/// After deserialization the range re-links itself and its node values by calling TDC with itself
/// as owner.
/// </summary>
[OnDeserialized]
protected void OnDeserialized(StreamingContext context)
{
TDC(this);
}
/// <summary>
/// Returns true if this node or either value changed; node-typed values get this range as owner.
/// </summary>
internal override bool TDC(A.A owner)
{
bool changed=base.TDC(owner);
if(m_max is ChartNode)
changed|=((m_max as ChartNode).TDC(this));
if(m_min is ChartNode)
changed|=((m_min as ChartNode).TDC(this));
return changed;
}
protected override void Dispose(bool disposing)
{
// Values that implement IDisposable are disposed with the range, so a range owns its values; both
// are then reset to default(T).
if(disposing)
{
IDisposable disposableMax=m_max as IDisposable;
IDisposable disposableMin=m_min as IDisposable;
if(disposableMin != null)
disposableMin.Dispose();
if(disposableMax != null)
disposableMax.Dispose();
m_max=default(T);
m_min=default(T);
}
base.Dispose(disposing);
}
[System.ComponentModel.Description("Min value")]
[DefaultValue(typeof(object), "0")]
public T Min
{
get
{
return m_min;
}
set
{
m_min=value;
// A node value takes this range's F when it differs.
if(m_min is IChartNode&&(((m_min as ChartNode).F)!=(F)))
(m_min as ChartNode).F=F;
SDC(this, this, 0, DM.C(43716));
}
}
[DefaultValue(typeof(object), "0")]
[System.ComponentModel.Description("Max value")]
public T Max
{
get
{
return m_max;
}
set
{
m_max=value;
if(m_max is IChartNode&&(((m_max as ChartNode).F)!=(F)))
(m_max as ChartNode).F=F;
SDC(this, this, 0, DM.C(43716));
}
}
public override string ToString()
{
return "";
}
}
[Serializable]
[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
public class RangeInt
:Range<int>
{
public RangeInt(){}
public RangeInt(IChartNode owner, int min, int max)
:base(owner, min, max){}
public RangeInt(int min, int max)
:base(null, min, max){}
}
[Serializable]
[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
public class RangeRGB
:Range<PointRGB>
{
public RangeRGB(){}
public RangeRGB(IChartNode owner, PointRGB min, PointRGB max)
:base(owner, min, max){}
public RangeRGB(PointRGB min, PointRGB max)
:base(null, min, max){}
}
[Serializable]
[TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
public class RangeXYZ
:Range<PointFloatXYZ>
{
public RangeXYZ(){}
public RangeXYZ(IChartNode owner, PointFloatXYZ min, PointFloatXYZ max)
:base(owner, min, max){}
public RangeXYZ(PointFloatXYZ min, PointFloatXYZ max)
:base(null, min, max){}
}
}
