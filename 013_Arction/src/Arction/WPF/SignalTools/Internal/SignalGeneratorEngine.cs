/*
 * Produces sampled waveforms by summing enabled sine, square, triangle, random noise and sweep
 * components and scaling the sum by an amplitude factor. A root engine keeps time with either a
 * dedicated polling thread or a DispatcherTimer. Each time the update interval passes, it turns
 * elapsed wall-clock time into a sample count and evaluates itself and every grouped engine over
 * the same absolute sample range. It then raises DataGenerated with one array per engine. Evaluate
 * splits each block into segments that run on the thread pool and write disjoint slices of one
 * shared array, and it returns only after every segment has signalled. GetData computes a block
 * from sample zero without starting anything.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using Arction.WPF.SignalTools;
using App.TriangleEditors;
using Licensing;

namespace Arction.WPF.SignalTools.Internal
{
/// <summary>
///     Signal Generator designs and defines signals using components that can be added, removed or disabled.
///     Multiple signal generators can build complex signal systems (groups).
///     Signal generators contents can be manipulated in runtime.
/// </summary>
internal sealed class SignalGeneratorEngine
{
	/// <summary>
	/// Number of segments Evaluate uses when multithreading is on: the processor count, lowered to
	/// the number of affinity-mask bits when that count is positive and smaller.
	/// </summary>
	int Cores;
	/// <summary>
	/// Timer mode only: samples already emitted, which is also the absolute sample index the next
	/// tick starts from.
	/// </summary>
	long samplesGenerated;
	/// <summary>
	/// Wall-clock ticks at timer start; every tick derives its total sample count from time elapsed
	/// since here.
	/// </summary>
	long startTicks;
	long intervalTicks;
	/// <summary>
	/// Ticks of the last emitted packet; a new packet is produced only once more than intervalTicks
	/// have passed.
	/// </summary>
	long lastTicks;
	long currentTicks;
	double sampleInterval;
	double firstSampleTime;
	/// <summary>
	/// Null while idle; otherwise holds the Thread, the DispatcherTimer or, for an owned engine, a
	/// plain object. Start returns early while it is non-null, so it also serves as the running
	/// flag.
	/// </summary>
	object threadObject=null;

	/// <summary>
	/// Special functionality for generation of signal groups.
	/// Starting one generator will automatically start the subsequent connected ones as well.
	/// These generators are considered to be in the same generator group and will be started in the same order as they were connected to each other.
	/// </summary>
	internal List<SignalGeneratorEngine> generatorGroup;
	/// <summary>
	/// When false, Start does nothing.
	/// </summary>
	[NonSerialized]
	internal bool canStart=true;
	/// <summary>
	/// Evaluate holds this lock for a whole block, from snapshotting the components until every
	/// segment has finished.
	/// </summary>
	[NonSerialized]
	internal object lockObject;
	/// <summary>
	/// When set, Start and Stop only toggle threadObject, and this engine never runs its own loop
	/// or raises Started or Stopped.
	/// </summary>
	internal SignalGenerator ownerGenerator=null;

	// Settings
	internal double amplitudeFactor=DefaultAmplitudeFactor;
	internal string name="";
	internal bool multithreading=true;
	internal uint updateIntervalMs=DefaultUpdateIntervalMs;
	internal uint samplingRateHz=DefaultSamplingRateHz;
	internal bool optionFlag=false;
	internal ThreadType threadType=DefaultThreadType;

	// Components
	internal List<RandomNoiseComponent> randomNoiseComponents;
	internal List<SquareComponent> squareComponents;
	internal List<SineComponent> sineComponents;
	internal List<TriangleComponent> triangleComponents;
	internal List<FrequencySineSweepComponent> frequencySineSweeps;
	internal List<AmplitudeSineSweepComponent> amplitudeSineSweeps;

	/// <summary>
	/// Volatile because Stop writes it while the generation thread reads it; the constructor sets
	/// it to true so a new engine counts as stopped.
	/// </summary>
	[NonSerialized]
	volatile bool stopRequested;

	internal const double DefaultAmplitudeFactor=1;
	internal const int DefaultUpdateIntervalMs=40;// 40 ms UI thread is mixture of rendering and generation -> we want to generate just enough data to be render-ready (40 ms here ~ 25fps)
	internal const bool DefaultOptionFlag=false;
	internal const ThreadType DefaultThreadType=ThreadType.Thread;
	internal const int DefaultSamplingRateHz=10000;
	internal const bool DefaultAlternateFlag=false;
	public SignalGeneratorEngine()
	{
		// Example: 8 processors with affinity mask 0b1111 gives Cores = 4. A mask read as a
		// negative long counts 0 bits, so the processor count is kept.
		Cores=Environment.ProcessorCount;
		int cores=GetExecutingCoresCount();
		if(cores>0&&cores<Cores)
			Cores=cores;

		lockObject=new object();

		samplesGenerated=0;

		generatorGroup=new List<SignalGeneratorEngine>();

		randomNoiseComponents=new List<RandomNoiseComponent>();
		squareComponents=new List<SquareComponent>();
		sineComponents=new List<SineComponent>();
		triangleComponents=new List<TriangleComponent>();
		frequencySineSweeps=new List<FrequencySineSweepComponent>();
		amplitudeSineSweeps=new List<AmplitudeSineSweepComponent>();

		stopRequested=true;
	}

	#region Events

	/// <summary>
	/// Occurs every time signal generator produces new signal.
	/// </summary>
	[field: NonSerialized]
	public event DataGeneratedEventHandler DataGenerated;

	/// <summary>
	/// Occurs when signal generation is started.
	/// </summary>
	[field: NonSerialized]
	public event StartedEventHandler Started;

	/// <summary>
	/// Occurs when signal generation is stopped.
	/// </summary>
	[field: NonSerialized]
	public event StoppedEventHandler Stopped;
	#endregion
	public override string ToString()
	{
		return "Signal Generator";
	}
	internal void AddToGroup(SignalGeneratorEngine generator)
	{
		// Duplicates are ignored, so each grouped engine contributes exactly one array per packet.
		if(!generatorGroup.Contains(generator))
		{
			generatorGroup.Add(generator);
		}
	}

	internal void RemoveFromGroup(SignalGeneratorEngine generator)
	{
		generatorGroup.Remove(generator);
	}

	private int GetThreadCount()
	{
		if(multithreading)
			return Cores;
		return 1;
	}

	private static int GetExecutingCoresCount()
	{
		// Counts the set bits by shifting right; a mask of 0b1011 gives 3.
		long affMask=(long)Process.GetCurrentProcess().ProcessorAffinity;
		int cnt=0;
		while(affMask>0)
		{
			if((affMask&1)!=0)
				cnt++;
			affMask>>=1;
		}
		return cnt;
	}

	/// <summary>
	/// Counts enabled components across all six lists and skips null lists; both start paths refuse
	/// to start when the count is zero.
	/// </summary>
	private int GetEnabledComponentCount()
	{
		int count=0;

		List<SineComponent> f1;
		if((f1=this.sineComponents)!=null)
			foreach(var v in f1)
				if(v.Enabled)
					count++;

		List<SquareComponent> f2;
		if((f2=this.squareComponents)!=null)
			foreach(var v in f2)
				if(v.Enabled)
					count++;
		
		List<TriangleComponent> f3;
		if((f3=this.triangleComponents)!=null)
			foreach(var v in f3)
				if(v.Enabled)
					count++;

		List<RandomNoiseComponent> f4;
		if((f4=this.randomNoiseComponents)!=null)
			foreach(var v in f4)
				if(v.Enabled)
					count++;
		
		List<FrequencySineSweepComponent> f5;
		if((f5 = this.frequencySineSweeps)!=null)
			foreach (var v in f5)
				if (v.Enabled)
					count++;

		List<AmplitudeSineSweepComponent> f6;
		if((f6 = this.amplitudeSineSweeps)!=null)
			foreach (var v in f6)
				if (v.Enabled)
					count++;

		return count;
	}

	internal void Start()
	{
		if(!canStart)
			return;
		// Already running, so a second Start creates no second thread or timer.
		if(threadObject!=null)
			return;
		stopRequested=false;

		if(ownerGenerator!=null)
		{
			// An owned engine only marks itself started; the root's loop calls its Evaluate
			// directly.
			threadObject=new object();
		}
		else
		{
			// Members receive the root's sampling rate and interval and are started before the
			// root's own loop, so their arrays line up with the root's sample indices.
			foreach(SignalGeneratorEngine sg in this.generatorGroup)
			{
				sg.samplingRateHz=this.samplingRateHz;
				sg.updateIntervalMs=updateIntervalMs;
				sg.Start();
			}
			// ThreadType.Thread selects the polling thread; any other value selects the dispatcher
			// timer.
			if(this.threadType==ThreadType.Thread)
				StartThread();
			else
				StartTimer();
		}
	}

	private bool StartThread()
	{
		// With no enabled component, threadObject stays null, no Started event is raised and Start
		// can be called again later.
		if(this.GetEnabledComponentCount()<1)
			return false;

		var thr=new Thread(new ThreadStart(this.ThreadProc));
		thr.Name=@"Source_Thread";
		threadObject=thr;
		thr.Start();

		return true;
	}

	private bool StartTimer()
	{
		if(threadObject!=null)
			return false;
		if(this.GetEnabledComponentCount()<1)
			return false;

		// Set internal state
		this.startTicks=DateTime.Now.Ticks;
		// At the default 40 ms this is 400000 ticks of 100 ns each.
		this.intervalTicks=TimeSpan.FromMilliseconds(updateIntervalMs).Ticks;
		this.lastTicks=this.startTicks;

		// Calculate initial time-stamp
		this.sampleInterval=1.0/samplingRateHz;
		this.samplesGenerated=0;
		// The first sample is stamped one interval after start, matching tSine = (index + 1) * dt
		// in EvaluateSegment.
		this.firstSampleTime=this.sampleInterval;

		// Create UI timer for data generation
		var timer=new DispatcherTimer();
		// An interval of 0 ms falls back to a 1 ms timer.
		if(updateIntervalMs<1)
			timer.Interval=new TimeSpan(0,0,0,0,1);
		else
			timer.Interval=new TimeSpan(0,0,0,0,(int)updateIntervalMs);

		// The first tick has its own handler so Started is raised once, on the dispatcher thread,
		// before the regular handler takes over.
		timer.Tick+=OnFirstTimerTick;
		threadObject=timer;

		timer.Start();

		return true;
	}

	/// <summary>
	/// Stopping is not synchronous. The root stops its members and sets the flag, and the running
	/// loop or timer tick later clears threadObject and raises Stopped.
	/// </summary>
	internal void Stop()
	{
		if(ownerGenerator!=null)
		{
			threadObject=null;
		}
		else
		{
			foreach(SignalGeneratorEngine sg in this.generatorGroup)
			{
				sg.Stop();
			}
			stopRequested=true;
		}
	}

	/// <summary>
	/// Body of the dedicated thread: polls every millisecond and emits a packet whenever the update
	/// interval has passed, until stopRequested is set.
	/// </summary>
	void ThreadProc()
	{
		if(ownerGenerator==null)
		{
			// Raise the Started event
			if(this.Started!=null)
				this.Started(new StartedEventArgs(this.samplingRateHz,32,this.generatorGroup.Count+1));
		}

		// Calculate initial time-stamp
		var dt1=DateTime.Now.Ticks;
		long interval=TimeSpan.FromMilliseconds(updateIntervalMs).Ticks;
		var last=dt1;

		double fs=this.samplingRateHz;
		double dt=1.0/fs;
		long sampleIndex=0;

		double time=dt;
		while(!stopRequested)
		{
			try
			{
				var dt2=DateTime.Now.Ticks;
				// Checked every loop pass; a packet is built only when more than one interval has
				// elapsed since the last one.
				if(dt2-last>interval)
				{
					// Calculate number of samples generated since the start
					long nSamples=(long)(TimeSpan.FromTicks(dt2-dt1).TotalSeconds*fs);
					int numSamples=(int)(nSamples-sampleIndex);
					
					// Calculate time stamp of the last array in the data packet
					time=(sampleIndex+1)*dt;// Generated data block starting time + first data block sample time

					// Buffer for Data Packet
					double[][] dataPacket;
					int dataPacketIndex=0;
					dataPacket=new double[1+generatorGroup.Count][];
					// Each engine starts from the same sampleIndex so that all arrays in the
					// packet cover the same time span. After each call si equals sampleIndex +
					// numSamples.
					var si=sampleIndex;
					dataPacket[dataPacketIndex++]=this.Evaluate(numSamples,ref si,dt);

					// Fetch from generators
					foreach(SignalGeneratorEngine sg in generatorGroup)
					{
						si=sampleIndex;
						dataPacket[dataPacketIndex++]=sg.Evaluate(numSamples,ref si,dt);
					}

					sampleIndex=si;

					// Raise the Data Generated event
					if(this.DataGenerated!=null&&ownerGenerator==null)
						this.DataGenerated(new DataGeneratedEventArgs(dataPacket,time,DataGeneratedStatus.Ok));

					last=dt2;
				}

				// Sleeping 1 ms keeps the poll from spinning a core; timing precision is bounded
				// by this sleep and the interval check.
				Thread.Sleep(1);
			}
			catch(ThreadAbortException)
			{
				Thread.ResetAbort();
				stopRequested=true;
			}
			catch
			{
				stopRequested=true;
			}
		}
		// Cleared before Stopped is raised, so a Start called from a Stopped handler can create a
		// new thread.
		threadObject=null;
		if(ownerGenerator==null)
		{
			// Raise the Stopped event
			if(this.Stopped!=null)
				this.Stopped();
		}
	}

	/// <summary>
	/// Runs on its own MTA thread because WaitHandle.WaitAll on several handles is not supported on
	/// an STA thread such as the UI thread.
	/// </summary>
	void WaitForEvents(object parameter)
	{
		ManualResetEvent[] doneEvents=parameter as ManualResetEvent[];
		WaitHandle.WaitAll(doneEvents);
	}

	/// <summary>
	/// Fills numSamples values for absolute samples sampleIndex .. sampleIndex + numSamples - 1 and
	/// advances sampleIndex by numSamples.
	/// </summary>
	double[] Evaluate(int numSamples,ref long sampleIndex,double dt)
	{
		// A zero or negative count returns an empty array and leaves sampleIndex unchanged.
		if(numSamples<=0)
			return new double[0];
			
		double[] data;
		try
		{
			data=new double[numSamples];
		}
		catch(OutOfMemoryException)
		{
			GC.Collect();
			data=new double[numSamples];
		}
		
		lock(lockObject)
		{
			// Enabled components are copied into fixed arrays, so worker threads iterate snapshots
			// that stay stable while they run.
			int nSineComponents=0;
			foreach(var di in this.sineComponents)
			{
				if(di.m_bEnabled)
					nSineComponents++;
			}
			SineComponent[] sineComponents=new SineComponent[nSineComponents];
			int sineComponentsIndex=0;
			foreach(var di in this.sineComponents)
			{
				if(di.m_bEnabled)
					sineComponents[sineComponentsIndex++]=di;
			}

			int nSquareComponents=0;
			foreach(var di in this.squareComponents)
			{
				if(di.m_bEnabled)
					nSquareComponents++;
			}
			SquareComponent[] squareComponents=new SquareComponent[nSquareComponents];
			int squareComponentsIndex=0;
			foreach(var di in this.squareComponents)
			{
				if(di.m_bEnabled)
					squareComponents[squareComponentsIndex++]=di;
			}

			int nTriangleComponents=0;
			foreach(var di in this.triangleComponents)
			{
				if(di.m_bEnabled)
					nTriangleComponents++;
			}
			TriangleComponent[] triangleComponents=new TriangleComponent[nTriangleComponents];
			int triangleComponentsIndex=0;
			foreach(var di in this.triangleComponents)
			{
				if(di.m_bEnabled)
					triangleComponents[triangleComponentsIndex++]=di;
			}

			int nRandomNoiseComponents=0;
			foreach(var di in this.randomNoiseComponents)
			{
				if(di.m_bEnabled)
					nRandomNoiseComponents++;
			}
			RandomNoiseComponent[] randomNoiseComponents=new RandomNoiseComponent[nRandomNoiseComponents];
			int randomNoiseComponentsIndex=0;
			foreach(var di in this.randomNoiseComponents)
			{
				if(di.m_bEnabled)
					randomNoiseComponents[randomNoiseComponentsIndex++]=di;
			}

			int nFreqSineSweepComponents=0;
			foreach(var di in this.frequencySineSweeps)
			{
				if(di.m_bEnabled)
					nFreqSineSweepComponents++;
			}
			FrequencySineSweepComponent[] freqSineSweepComponents=new FrequencySineSweepComponent[nFreqSineSweepComponents];
			int freqSineSweepComponentsIndex=0;
			foreach(var di in this.frequencySineSweeps)
			{
				if(di.m_bEnabled)
					freqSineSweepComponents[freqSineSweepComponentsIndex++]=di;
			}

			int nAmplSineSweepComponents=0;
			foreach(var di in this.amplitudeSineSweeps)
			{
				if(di.m_bEnabled)
					nAmplSineSweepComponents++;
			}
			AmplitudeSineSweepComponent[] amplSineSweepComponents=new AmplitudeSineSweepComponent[nAmplSineSweepComponents];
			int amplSineSweepComponentsIndex=0;
			foreach(var di in this.amplitudeSineSweeps)
			{
				if(di.m_bEnabled)
					amplSineSweepComponents[amplSineSweepComponentsIndex++]=di;
			}

			// Segment count equals the thread count, or numSamples when that is smaller.
			var segments=GetSegments(numSamples,this.GetThreadCount());
			int segmentsLength=segments.Length;
			var doneEvents=new ManualResetEvent[segmentsLength];
			for(int i=0;i<segmentsLength;i++)
			{
				doneEvents[i]=new ManualResetEvent(false);
			}
			// The waiter thread ends once every segment's event is set; joining it below blocks
			// this call until the whole array is filled.
			var arrayWaiter=new Thread(new ParameterizedThreadStart(this.WaitForEvents));
			arrayWaiter.SetApartmentState(ApartmentState.MTA);
			arrayWaiter.Name=@"Array_Waiter";
			arrayWaiter.Start(doneEvents);

			// Prepare arguments and queue the segments
			var parallelThreadParameters=new ChunkWorkItem[segmentsLength];
			int firstSegmentSampleIndexBase=0;
			for(int i=0;i<segmentsLength;i++)
			{
				// TimeStampCountFromStart is the absolute sample number and sets the signal time;
				// OffsetInMainDataArrayWhereToWrite is the write offset into this call's data array.
				parallelThreadParameters[i].TimeStampCountFromStart=sampleIndex+segments[i].StartIndex;
				parallelThreadParameters[i].TimeStampCount=segments[i].Count;

				// Equals segments[i].StartIndex, since both accumulate the same counts. Segments
				// therefore write disjoint, adjacent ranges of data.
				parallelThreadParameters[i].OffsetInMainDataArrayWhereToWrite=firstSegmentSampleIndexBase;
				parallelThreadParameters[i].DataArrayToWriteResult=data;
				parallelThreadParameters[i].SampleInterval=dt;
				parallelThreadParameters[i].WaveFormSinComponents=sineComponents;
				parallelThreadParameters[i].WaveFormSquareComponents=squareComponents;
				parallelThreadParameters[i].WaveFormTriangleComponents=triangleComponents;
				parallelThreadParameters[i].WaveFormRandomNoiseComponents=randomNoiseComponents;
				parallelThreadParameters[i].WaveFormFrequencySweepComponents=freqSineSweepComponents;
				parallelThreadParameters[i].WaveFormAmplitudeSweepSinComponents=amplSineSweepComponents;
				parallelThreadParameters[i].SineComponentCount=nSineComponents;
				parallelThreadParameters[i].SquareComponentCount=nSquareComponents;
				parallelThreadParameters[i].TriangleComponentCount=nTriangleComponents;
				parallelThreadParameters[i].RandomNoiseComponentCount=nRandomNoiseComponents;
				parallelThreadParameters[i].FrequencySweepComponentCount=nFreqSineSweepComponents;
				parallelThreadParameters[i].AmplitudeSweepComponentCount=nAmplSineSweepComponents;
				parallelThreadParameters[i].WaitHandle=doneEvents[i];

				// All work items share the same data array and component snapshots; only the
				// offsets, counts and wait handles differ.
				ThreadPool.QueueUserWorkItem(new WaitCallback(this.EvaluateSegment),parallelThreadParameters[i]);

				firstSegmentSampleIndexBase+=segments[i].Count;
			}

			arrayWaiter.Join();
			// Advanced only after all segments finish.
			sampleIndex=sampleIndex+numSamples;
		}

		return data;
	}

	/// <summary>
	/// Splits numSamples into near-equal contiguous segments, with the remainder spread one each
	/// over the first segments. Example: 10 samples and 4 threads give counts 3,3,2,2 at starts
	/// 0,3,6,8. Callers must pass numSamples &gt; 0, since zero would divide by zero.
	/// </summary>
	internal static ArrayProcessInfo[] GetSegments(int numSamples,int threadCount)
	{
		int segmentCount=threadCount;
		if(numSamples<segmentCount)
			segmentCount=numSamples;
		int samplesPerSegment=numSamples/segmentCount;
		int remainder=numSamples-segmentCount*samplesPerSegment;
		var segments=new ArrayProcessInfo[segmentCount];
		int startSampleIndex=0;
		for(int i=0;i<segmentCount;i++)
		{
			segments[i].Count=samplesPerSegment;
			if(remainder>0)
			{
				segments[i].Count++;
				remainder--;
			}
			segments[i].StartIndex=startSampleIndex;
			startSampleIndex+=segments[i].Count;
		}
		return segments;
	}

	/// <summary>
	/// Worker for one segment: sums every component's value at each sample time, scales the sum and
	/// writes it into the segment's slice, then signals its event.
	/// </summary>
	void EvaluateSegment(object parameter)
	{
		var p=(ChunkWorkItem)parameter;
		int numSamples1=p.TimeStampCount;
		long ssi=p.TimeStampCountFromStart;
		double dt=p.SampleInterval;
		double[] data1=p.DataArrayToWriteResult;
		int firstSegmentSampleIndex=p.OffsetInMainDataArrayWhereToWrite;

		// A single Random is created per segment call and shared by all noise components in that
		// segment.
		Random random=null;
		if(p.RandomNoiseComponentCount>0)
			random=new Random();

		#region Evaluate the signal
		double amplitudeFactor=this.amplitudeFactor;

		int nFixedValues=firstSegmentSampleIndex;
		for (int si = 0; si < numSamples1; si++)
		{
			// Absolute time of the sample in seconds; absolute index 0 maps to dt, not to 0.
			double tSine= ((ssi + si + 1) * dt);
			double dfreq=0;
			double result;

			#region Sine
			for(int i1=0;i1<p.SineComponentCount;i1++)
			{
				SineComponent c=p.WaveFormSinComponents[i1];
				// offset + A·sin(2πf(t − delay)), with the delay converted from milliseconds to
				// seconds.
				dfreq+=c.m_dOffset+c.m_dAmplitude*Math.Sin((2.0*Math.PI)*c.m_dFrequency*(tSine-c.m_dDelayMs/1000));
			}
			for(int i1=0;i1<p.RandomNoiseComponentCount;i1++)
			{
				RandomNoiseComponent c=p.WaveFormRandomNoiseComponents[i1];
				dfreq+=c.GetRandomNoiseValue(random);
			}
			#endregion
			#region Rectangular
			for(int i1=0;i1<p.SquareComponentCount;i1++)
			{
				SquareComponent c=p.WaveFormSquareComponents[i1];
				double time=(tSine-c.m_dDelayMs/1000);
				// Position within the period, with high output for the first symmetry fraction.
				// Example: f = 10 Hz and symmetry 0.25 give a period of 0.1 s, high while t <
				// 0.025. When the delay exceeds t, the remainder is negative and the output is
				// high.
				double t=time%(1.0/c.m_dFrequency);
				if(t<c.m_dSymmetry/c.m_dFrequency)
					dfreq+=c.m_dOffset+Math.Abs(c.m_dAmplitude);
				else
					dfreq+=c.m_dOffset-Math.Abs(c.m_dAmplitude);
			}
			#endregion
			#region Triangle
			for(int i1=0;i1<p.TriangleComponentCount;i1++)
			{
				TriangleComponent c=p.WaveFormTriangleComponents[i1];
				double time=(tSine-c.m_dDelayMs/1000d);
				double period=1d/c.m_dFrequency;

				double t=time%period;
				// Worked trace with amplitude 1, period 1 and symmetry 1 (T = 0.5): t = 0 gives 0
				// and t = 0.5 gives 1; just past 0.5 the value is near −1, and it rises back to 0
				// at t = 1.
				double T=c.m_dSymmetry*period/2;
				double bottomValue,topValue,newTopTime,newBottomTime;
				if(t<=T)
				{
					topValue=c.m_dAmplitude;
					bottomValue=0;
					newBottomTime=0-period/2+T;
					newTopTime=0-period/2;
				}
				else if(t<=period-T)
				{
					bottomValue=c.m_dAmplitude;
					topValue=-c.m_dAmplitude;
					newTopTime=0-period/2+T;
					newBottomTime=period/2-T;
				}
				else
				{
					bottomValue=0;
					topValue=-c.m_dAmplitude;
					newTopTime=period/2;
					newBottomTime=period/2-T;
				}
				double t2=t-period/2;
				double result2;
				// The two break times coincide, for example in the middle branch when T is half
				// the period; that case contributes 0 instead of dividing by zero.
				if(newBottomTime-newTopTime==0)
					result2=0;
				else
					result2=((topValue-bottomValue)/(newBottomTime-newTopTime)*(t2-newTopTime)+bottomValue);
				dfreq+=result2+c.m_dOffset;
			}
			#endregion
			#region Frequency Sine Sweeps
			for(int i1=0;i1<p.FrequencySweepComponentCount;i1++)
			{
				FrequencySineSweepComponent c=p.WaveFormFrequencySweepComponents[i1];
				double duration=c.m_dDurationMs/1000d;
				double time=tSine%duration;
				double fFrom = c.m_dFrequencyFrom;
				double fTo = c.m_dFrequencyTo;

				// Chirp phase π(fTo−fFrom)/D·t² + 2π·fFrom·t. Its instantaneous frequency rises
				// linearly from fFrom to fTo over D, then restarts because time wraps modulo the
				// duration. No delay is applied.
				dfreq+=c.m_dOffset+c.m_dAmplitude*Math.Sin(Math.PI*(fTo-fFrom)/duration*time*time+(2.0*Math.PI)*fFrom*time);
			}
			#endregion
			#region Amplitude Sine Sweeps
			for(int i1=0;i1<p.AmplitudeSweepComponentCount;i1++)
			{
				AmplitudeSineSweepComponent c=p.WaveFormAmplitudeSweepSinComponents[i1];
				double duration=c.m_dDurationMs/1000d;
				double time=tSine%duration;
				// Linear amplitude ramp that restarts each duration; from 0 to 2 over 1 s, t =
				// 0.25 gives 0.5. The sine phase uses the unwrapped tSine, so the carrier stays
				// continuous across restarts.
				double amplitude=c.m_dAmplitudeFrom+(c.m_dAmplitudeTo-c.m_dAmplitudeFrom)*time/duration;
				dfreq+=c.m_dOffset+amplitude*Math.Sin((2.0*Math.PI)*c.m_dFrequency*tSine);
			}
			#endregion

			// The factor scales the whole sum, offsets included.
			result=dfreq*amplitudeFactor;
			data1[nFixedValues+si]=result;
		}
		#endregion

		// Setting the event releases the waiter; once every segment has set its event, Evaluate's
		// Join returns.
		if(p.WaitHandle!=null)
			p.WaitHandle.Set();
	}

	void OnFirstTimerTick(object sender,EventArgs e)
	{
		// The cast fails once Stop has cleared threadObject, in which case this tick does nothing.
		DispatcherTimer timer=threadObject as DispatcherTimer;
		if(timer!=null)
		{
			// Raise the Started event
			if(this.Started!=null)
				this.Started(new StartedEventArgs(this.samplingRateHz,32,this.generatorGroup.Count+1));
			this.OnTimerTick(sender,e);

			timer.Tick-=this.OnFirstTimerTick;
			timer.Tick+=this.OnTimerTick;
		}
	}

	/// <summary>
	/// Timer counterpart of the ThreadProc loop body, running on the dispatcher thread. It also
	/// handles stopping: it stops the timer, detaches itself, clears threadObject and raises
	/// Stopped.
	/// </summary>
	void OnTimerTick(object sender,EventArgs e)
	{
		if(!stopRequested)
		{
			this.currentTicks=DateTime.Now.Ticks;

			if((this.currentTicks-this.lastTicks)>this.intervalTicks)
			{
				// Calculate number of samples generated since the start
				long nSamples=(long)(TimeSpan.FromTicks(this.currentTicks-this.startTicks).TotalSeconds*this.samplingRateHz);
				int numSamples=(int)(nSamples-this.samplesGenerated);

				double[][] dataPacket;
				dataPacket=new double[1+generatorGroup.Count][];

				// Calculate clock time for the current data packet
				double time=(this.samplesGenerated+1)*this.sampleInterval;

				var si=this.samplesGenerated;
				int dataPacketIndex=0;
				dataPacket[dataPacketIndex++]=this.Evaluate(numSamples,ref si,this.sampleInterval);
				foreach(SignalGeneratorEngine sg in this.generatorGroup)
				{
					si=this.samplesGenerated;
					dataPacket[dataPacketIndex++]=sg.Evaluate(numSamples,ref si,this.sampleInterval);
				}

				// Every engine advanced by the same count, so the last si holds the new total.
				this.samplesGenerated=si;

				if(this.DataGenerated!=null)
					this.DataGenerated(new DataGeneratedEventArgs(dataPacket,time,DataGeneratedStatus.Ok));

				this.lastTicks=this.currentTicks;
			}
		}
		else
		{
			DispatcherTimer timer=sender as DispatcherTimer;
			if(timer!=null)
			{
				timer.Stop();
				timer.Tick-=this.OnTimerTick;
			}
			this.threadObject=null;
			if(ownerGenerator==null)
			{
				// Raise the Stopped event
				if(this.Stopped!=null)
					this.Stopped();
			}
		}
	}
	/// <summary>
	/// Evaluates numSamples from absolute sample 0 for this engine and each grouped engine. The
	/// engine need not be running, samplesGenerated is untouched, and repeated calls give the same
	/// waveform apart from noise components.
	/// </summary>
	public double[][] GetData(int numSamples)
	{
		int dataPacketsRoot=1+generatorGroup.Count;

		double[][] ret;
		ret=new double[dataPacketsRoot][];

		int dataPacketIndex=0;

		// fixed variables
		long sampleIndex=0;
		double dt=1.0/samplingRateHz;
		{
			ret[dataPacketIndex++]=Evaluate(numSamples,ref sampleIndex,dt);
		}

		#region Query all dependent Signal Generators
		foreach(SignalGeneratorEngine sg in generatorGroup)
		{
			sampleIndex=0;
			ret[dataPacketIndex++]=sg.Evaluate(numSamples,ref sampleIndex,dt);
		}
		#endregion

		return ret;
	}
}
}
