using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Xunit;

namespace Arction.SignalTools.Tests
{
    public class SpectrumCalculatorTests
    {
        // Stand-ins for the native MathCore library (not here): the forward FFT copies its input, so the spectrum of a
        // window is its samples, and abs and add work element by element.
        private static int CreateDescriptor(ref IntPtr descriptor, int precision, int domain, int dimensions, int length) => 0;
        private static int SetValue(IntPtr descriptor, int key, int value) => 0;
        private static int CommitDescriptor(IntPtr descriptor) => 0;
        private static int FreeDescriptor(ref IntPtr descriptor) => 0;
        private static int ComputeForward(IntPtr descriptor, double[] input, double[] output)
        {
            Array.Copy(input, output, input.Length);
            return 0;
        }
        private static void Abs(int n, double[] y, double[] result)
        {
            for (int i = 0; i < n; i++)
                result[i] = Math.Abs(y[i]);
        }
        private static void Add(int n, double[] a, double[] b, double[] result)
        {
            for (int i = 0; i < n; i++)
                result[i] = a[i] + b[i];
        }

        /// <summary>
        /// The shared MathCore is given the stand-ins above (its constructor loads the native library); the calculator
        /// starts behind its licence check (the checker refuses every key).
        /// </summary>
        private static SpectrumCalculator NewCalculator()
        {
            const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
            var core = (MathCore.MathCore)FormatterServices.GetUninitializedObject(typeof(MathCore.MathCore));
            GC.SuppressFinalize(core);
            foreach (var (field, stand) in new[] {
                ("fnMathCoreFFT_CreateDescriptor", nameof(CreateDescriptor)), ("fnMathCoreFFT_SetValue_Int", nameof(SetValue)),
                ("fnMathCoreFFT_CommitDescriptor", nameof(CommitDescriptor)), ("fnMathCoreFFT_FreeDescriptor", nameof(FreeDescriptor)),
                ("fnMathCoreFFT_ComputeForward_F64", nameof(ComputeForward)), ("fnMathCoreVAbs_F64", nameof(Abs)), ("fnMathCoreVAdd_F64", nameof(Add)) })
            {
                FieldInfo f = typeof(MathCore.MathCore).GetField(field, Private);
                f.SetValue(core, Delegate.CreateDelegate(f.FieldType, typeof(SpectrumCalculatorTests).GetMethod(stand, BindingFlags.Static | BindingFlags.NonPublic)));
            }
            typeof(MathCore.MKLObject).GetField("s_mathCore", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, core);
            var calculator = new SpectrumCalculator();
            typeof(SpectrumCalculator).GetField("m_bLicenseOk", Private).SetValue(calculator, true);
            return calculator;
        }

        [Fact]
        public void PowerSpectrumOverlappedWithZeroWindowReturnsFalse()
        {
            SpectrumCalculator calculator = NewCalculator();
            bool result = true;
            var call = new Thread(() => result = calculator.PowerSpectrumOverlapped(new double[] { 1, 2, 3, 4 }, 0, 50, out double[] fft, out int count)) { IsBackground = true };
            call.Start();
            Assert.True(call.Join(5000), "the call did not return");
            Assert.False(result);
        }

        [Fact]
        public void PowerSpectrumOverlappedSumsEveryWindowThatFits()
        {
            // Window 4 at 50 percent over 8 samples: windows start at 0, 2 and 4.
            Assert.True(NewCalculator().PowerSpectrumOverlapped(new double[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 4, 50, out double[] fft, out int count));
            Assert.Equal(new double[] { 9, 12, 15, 18 }, fft);
            Assert.Equal(7, count);
        }
    }
}
