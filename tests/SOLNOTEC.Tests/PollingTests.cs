/*
 * Verifies that polling keeps firing after its timeout handler throws, passes that exception to
 * onException, and stops calling the handler once disposed.
 */
using System;
using System.Threading;
using SOLNOTEC.Support;
using Xunit;

namespace SOLNOTEC.Tests
{
    public class PollingTests
    {
        [Fact]
        public void PollsAgainAfterAnExceptionUntilDisposed()
        {
            int calls = 0;
            Exception reported = null;
            var polling = new SOLNOTECPolling();
            polling.onException = (context, e) => reported = e;
            polling.onTimedout = () =>
            {
                // Only the first call throws, so reaching a second call proves that polling
                // continued after the exception.
                if (Interlocked.Increment(ref calls) == 1) throw new InvalidOperationException();
            };
            polling.Start(1);
            Assert.True(SpinWait.SpinUntil(() => calls >= 2, 10000));
            polling.Dispose();
            int after = calls;
            Assert.IsType<InvalidOperationException>(reported);
            Thread.Sleep(1500);
            Assert.Equal(after, calls);
        }
    }
}
