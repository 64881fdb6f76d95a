/*
 * Holds a one-way cancellation flag that any thread can set with Cancel and read through
 * IsCancelling, both under one lock.
 */
namespace QuaneFen {
    class AsyncContext {
        private readonly object _sync = new object();
        private bool _isCancelling = false;

        public bool IsCancelling {
            get {
                lock(_sync)
                    return _isCancelling;  
            }
        }

        public void Cancel() {
            lock(_sync)            
                _isCancelling = true;            
        }
    }
}
