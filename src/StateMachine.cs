namespace Selvavan.Microbes
{
    /// <summary>
    /// Runs the states of one game object: a current state, the state before it and an optional
    /// global state that runs alongside whichever state is current.
    /// </summary>
    public class StateMachine<T>
    {
        private readonly T _owner;
        private State<T> _globalState;

        public StateMachine(T owner)
        {
            _owner = owner;
        }

        public State<T> CurrentState { get; private set; }

        /// <summary>
        /// The state that was current before the last ChangeState.
        /// </summary>
        public State<T> PreviousState { get; private set; }

        /// <summary>
        /// Sets the current state without calling its Enter.
        /// </summary>
        public void SetCurrentState(State<T> state)
        {
            CurrentState = state;
        }

        /// <summary>
        /// Sets the global state without calling its Enter.
        /// </summary>
        public void SetGlobalState(State<T> state)
        {
            _globalState = state;
        }

        /// <summary>
        /// Runs the global state's Execute, then the current state's.
        /// </summary>
        public void Update()
        {
            if (_globalState != null)
                _globalState.Execute(_owner);

            if (CurrentState != null)
                CurrentState.Execute(_owner);
        }

        /// <summary>
        /// Exits the current state (if any) and enters the new one. Enter may itself change state
        /// again.
        /// </summary>
        public void ChangeState(State<T> newState)
        {
            PreviousState = CurrentState;

            if (CurrentState != null)
                CurrentState.Exit(_owner);

            CurrentState = newState;
            CurrentState.Enter(_owner);
        }

        /// <summary>
        /// Offers the message to the current state, then to the global state.
        /// </summary>
        /// <returns>True if one of them handled it.</returns>
        public bool HandleMessage(Telegram msg)
        {
            if (CurrentState != null && CurrentState.OnMessage(_owner, msg))
                return true;

            return _globalState != null && _globalState.OnMessage(_owner, msg);
        }
    }
}
