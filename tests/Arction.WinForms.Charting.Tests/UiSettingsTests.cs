using A;
using Xunit;

namespace Arction.WinForms.Charting.Tests
{
    public class UiSettingsTests
    {
        private sealed class Settings : UiSettings
        {
        }

        /// <summary>A receiver that registers another receiver of the same settings when it is told of a change.</summary>
        private sealed class Receiver : F
        {
            internal int Notified;
            internal Receiver Next;

            public void OEC(K settings)
            {
                Notified++;
                if (Next != null)
                    settings.F(Next);
            }
        }

        /// <summary>
        /// A receiver that registers another one from inside its change callback: the notification reaches the first,
        /// and the next one registered hears the next change.
        /// </summary>
        [Fact]
        public void AReceiverRegisteringAnotherWhileNotifiedIsServed()
        {
            var settings = new Settings();
            var second = new Receiver();
            var first = new Receiver { Next = second };
            ((K)settings).F(first);

            settings.NotifyReceivers();
            first.Next = null;
            settings.NotifyReceivers();

            Assert.Equal(2, first.Notified);
            Assert.Equal(1, second.Notified);
        }
    }
}
