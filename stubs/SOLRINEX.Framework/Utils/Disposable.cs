// Stand-in for the maker's SOLRINEX.Framework library, which no registry serves: the dispose-pattern base class.
using System;

namespace SOLRINEX.Framework.Utils
{
    public abstract class Disposable : IDisposable
    {
        private bool disposed;

        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        protected abstract void Dispose(bool disposing);
    }
}
