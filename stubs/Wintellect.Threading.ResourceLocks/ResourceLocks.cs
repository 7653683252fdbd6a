// Stand-in for the resource locks of Wintellect's Power Threading library (not served by NuGet):
// only the members the Cyrarex parts call. The locks are re-entrant: a thread that holds the write
// lock may take it again and may take the read lock; other threads are kept out until it releases.
using System;
using System.Threading;

namespace Wintellect.Threading.ResourceLocks
{
    /// <summary>
    /// A lock taken for reading (shared) or writing (exclusive); the returned object releases it.
    /// </summary>
    public abstract class ResourceLock : IDisposable
    {
        public abstract IDisposable WaitToRead();

        public abstract IDisposable WaitToWrite();

        public virtual void Dispose()
        {
        }

        protected sealed class Releaser : IDisposable
        {
            private Action _release;

            public Releaser(Action release)
            {
                _release = release;
            }

            public void Dispose()
            {
                Action release = Interlocked.Exchange(ref _release, null);
                if (release != null)
                    release();
            }
        }
    }

    /// <summary>
    /// Many readers or one writer.
    /// </summary>
    public class ReaderWriterResourceLock : ResourceLock
    {
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        public override IDisposable WaitToRead()
        {
            _lock.EnterReadLock();
            return new Releaser(_lock.ExitReadLock);
        }

        public override IDisposable WaitToWrite()
        {
            _lock.EnterWriteLock();
            return new Releaser(_lock.ExitWriteLock);
        }

        public override void Dispose()
        {
            _lock.Dispose();
        }
    }

    /// <summary>
    /// Many readers or one writer (Power Threading's own implementation of the same rule).
    /// </summary>
    public class OneManyResourceLock : ReaderWriterResourceLock
    {
    }

    /// <summary>
    /// One thread at a time, readers included.
    /// </summary>
    public class MutexResourceLock : ResourceLock
    {
        private readonly object _lock = new object();

        public override IDisposable WaitToRead()
        {
            return WaitToWrite();
        }

        public override IDisposable WaitToWrite()
        {
            Monitor.Enter(_lock);
            return new Releaser(() => Monitor.Exit(_lock));
        }
    }
}
