// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent (listeners added in code only).
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>
    /// Unlike Unity's UnityEvent, this stub has no RemoveListener or RemoveAllListeners.
    /// </summary>
    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }

    public class UnityEvent<T0, T1, T2>
    {
        private UnityAction<T0, T1, T2> calls;

        public void AddListener(UnityAction<T0, T1, T2> call)
        {
            calls += call;
        }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            calls?.Invoke(arg0, arg1, arg2);
        }
    }
}
