// Stand-in for the RSG promise library: a promise settles once; handlers attached later run at once.
// Whoever settles it (RestClient) does so on the frame loop, so the handlers run there too.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<PromisedT>
    {
        IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected = null);
    }

    public class Promise : IPromise
    {
        private enum State { Pending, Resolved, Rejected }

        private State m_State;
        private Exception m_Error;
        private readonly List<(Action resolved, Action<Exception> rejected)> m_Handlers = new List<(Action, Action<Exception>)>();

        public void Resolve() { Settle(State.Resolved, null); }

        public void Reject(Exception ex) { Settle(State.Rejected, ex); }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            Done(result.Resolve, ex => result.Run(() => onRejected(ex)));
            return result;
        }

        protected void Done(Action onResolved, Action<Exception> onRejected)
        {
            if (m_State == State.Pending) m_Handlers.Add((onResolved, onRejected));
            else if (m_State == State.Resolved) onResolved();
            else onRejected(m_Error);
        }

        // Runs a handler; the promise resolves when it returns and rejects with what it throws.
        internal void Run(Action handler)
        {
            try { handler?.Invoke(); }
            catch (Exception ex) { Reject(ex); return; }
            Resolve();
        }

        private void Settle(State state, Exception ex)
        {
            // A second Resolve or Reject is silently ignored here; RSG's Promise throws a
            // PromiseStateException when a settled promise is settled again.
            if (m_State != State.Pending) return;
            m_State = state;
            m_Error = ex;
            foreach (var (resolved, rejected) in m_Handlers)
            {
                if (state == State.Resolved) resolved();
                else rejected(ex);
            }
            m_Handlers.Clear();
        }
    }

    public class Promise<PromisedT> : Promise, IPromise<PromisedT>
    {
        private PromisedT m_Value;

        public void Resolve(PromisedT value)
        {
            m_Value = value;
            Resolve();
        }

        public IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected = null)
        {
            var result = new Promise();
            Done(() => result.Run(() => onResolved?.Invoke(m_Value)),
                ex => { if (onRejected == null) result.Reject(ex); else result.Run(() => onRejected(ex)); });
            return result;
        }
    }
}
