using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Calls a function (with its arguments) as one step of a battle show; it takes no time.
    /// </summary>
    public class CallFuncAction : BattleAction
    {
        private Callback m_Callback;
        private Callback<object> m_ObjectCallback;
        private Callback<object, object> m_TwoObjectCallback;
        private Callback<int, bool> m_IntBoolCallback;
        private object m_Arg1;
        private object m_Arg2;
        private int m_IntArg;
        private bool m_BoolArg;

        public CallFuncAction(Callback callback)
        {
            m_Callback = callback;
        }

        public CallFuncAction(Callback<object> callback, object arg)
        {
            m_ObjectCallback = callback;
            m_Arg1 = arg;
        }

        public CallFuncAction(Callback<object, object> callback, object arg1, object arg2)
        {
            m_TwoObjectCallback = callback;
            m_Arg1 = arg1;
            m_Arg2 = arg2;
        }

        public CallFuncAction(Callback<int, bool> callback, int arg1, bool arg2)
        {
            m_IntBoolCallback = callback;
            m_IntArg = arg1;
            m_BoolArg = arg2;
        }

        /// <summary>
        /// Only the first non-null callback runs, checked in the order plain, one object, two
        /// objects, int and bool. Each constructor sets just one of them, so a null callback makes
        /// Run do nothing.
        /// </summary>
        public override void Run()
        {
            if (m_Callback != null)
            {
                m_Callback();
            }
            else if (m_ObjectCallback != null)
            {
                m_ObjectCallback(m_Arg1);
            }
            else if (m_TwoObjectCallback != null)
            {
                m_TwoObjectCallback(m_Arg1, m_Arg2);
            }
            else if (m_IntBoolCallback != null)
            {
                m_IntBoolCallback(m_IntArg, m_BoolArg);
            }
        }
    }
}
