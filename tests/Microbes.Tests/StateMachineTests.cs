/*
 * Drives StateMachine and MessageDispatcher through a Probe whose states append each call to the
 * probe's Log, so every test checks the exact order of calls. RegisteredProbe builds a probe,
 * gives it a global state that always handles messages and a current state whose handling the test
 * chooses, and registers it in the shared Microbes.ObjectManager. It then clears the log so only
 * the test's own calls remain. MessageDispatcher.Instance finds its receiver by Id through that
 * object manager, so a probe must be registered before a message can reach it.
 */
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;

namespace Selvavan.Microbes.Tests
{
    /// <summary>
    /// StateMachine and MessageDispatcher driven as Enemy and Gork use them. Enemy, Gork and
    /// Camera load their textures in their constructors, which needs a GraphicsDevice, so the
    /// receiver is a plain GameObject that owns a state machine and hands it its messages the
    /// way Enemy.HandleMessage does, registered in the game's Microbes.ObjectManager.
    /// </summary>
    public class StateMachineTests
    {
        /// <summary>
        /// Each telegram goes straight to the probe's own state machine, so the dispatcher gets
        /// back whatever the current or global state reports.
        /// </summary>
        private class Probe : GameObject
        {
            /// <summary>
            /// Holds the calls in the order they happened; tests compare it with an expected
            /// sequence.
            /// </summary>
            public readonly List<string> Log = new List<string>();

            public Probe() : base(Vector2.Zero, 0f, 1f)
            {
                // The probe is the owner, so every state call receives this probe and writes to
                // its Log.
                StateMachine = new StateMachine<Probe>(this);
            }

            public StateMachine<Probe> StateMachine { get; private set; }

            public override bool HandleMessage(Telegram msg)
            {
                return StateMachine.HandleMessage(msg);
            }
        }

        /// <summary>
        /// The fixed handlesMessages flag is what OnMessage returns, and that result decides
        /// whether the machine offers the message to the global state too.
        /// </summary>
        private class LoggingState : State<Probe>
        {
            private readonly string _name;
            private readonly bool _handlesMessages;

            public LoggingState(string name, bool handlesMessages)
            {
                _name = name;
                _handlesMessages = handlesMessages;
            }

            public override string Name { get { return _name; } }
            public override void Enter(Probe probe) { probe.Log.Add("Enter " + _name); }
            public override void Execute(Probe probe) { probe.Log.Add("Execute " + _name); }
            public override void Exit(Probe probe) { probe.Log.Add("Exit " + _name); }

            public override bool OnMessage(Probe probe, Telegram msg)
            {
                // A null ExtraInfo adds nothing, so the entry ends in a space, as in "Current got
                // ArrivedAtTarget ".
                probe.Log.Add(_name + " got " + msg.MessageType + " " + msg.ExtraInfo);
                return _handlesMessages;
            }
        }

        // Microbes.ObjectManager has a protected setter; the game sets it in its constructor,
        // which opens a window. This never-built subclass sets it without one.
        private class GameStatics : Microbes
        {
            /// <summary>
            /// Creates an object manager only when none is set, so later tests reuse the one
            /// already there.
            /// </summary>
            public static void UseObjectManager()
            {
                if (ObjectManager == null)
                    ObjectManager = new ObjectManager();
            }
        }

        private static Probe RegisteredProbe(bool currentHandles)
        {
            GameStatics.UseObjectManager();
            Probe probe = new Probe();
            probe.StateMachine.SetGlobalState(new LoggingState("Global", true));
            probe.StateMachine.ChangeState(new LoggingState("Current", currentHandles));
            Microbes.ObjectManager.AddObject(probe);
            // Setting the states logs Enter entries; clearing them leaves the log empty at the
            // start of each test.
            probe.Log.Clear();
            return probe;
        }

        [Fact]
        public void ChangeStateExitsTheOldStateThenEntersTheNewAndKeepsTheOld()
        {
            Probe probe = RegisteredProbe(true);
            State<Probe> first = probe.StateMachine.CurrentState;
            LoggingState second = new LoggingState("Second", true);

            probe.StateMachine.ChangeState(second);

            // The old state is exited before the new one is entered, and the machine keeps the old
            // state as PreviousState.
            Assert.Equal(new[] { "Exit Current", "Enter Second" }, probe.Log);
            Assert.Same(second, probe.StateMachine.CurrentState);
            Assert.Same(first, probe.StateMachine.PreviousState);
        }

        /// <summary>
        /// When the current state handles the message, the global state never sees it; when it
        /// declines, the message reaches both, current first.
        /// </summary>
        [Theory]
        [InlineData(true, new[] { "Current got PlayerSighted 7" })]
        [InlineData(false, new[] { "Current got PlayerSighted 7", "Global got PlayerSighted 7" })]
        public void MessageGoesToCurrentStateThenToGlobalWhenUnhandled(bool currentHandles, string[] expected)
        {
            Probe probe = RegisteredProbe(currentHandles);

            // Zero delay delivers at once, and the extra info 7 shows up in the log as "7".
            MessageDispatcher.Instance.DispatchMsg(0f, 0, probe.Id, MessageTypes.PlayerSighted, 7);

            Assert.Equal(expected, probe.Log);
        }

        [Fact]
        public void MessageToAnIdTheObjectManagerDoesNotKnowIsDropped()
        {
            Probe probe = RegisteredProbe(true);
            // The probe keeps its Id, but the dispatcher can no longer find a receiver for it, so
            // nothing is logged.
            Microbes.ObjectManager.RemoveObject(probe);

            MessageDispatcher.Instance.DispatchMsg(0f, 0, probe.Id, MessageTypes.SecurityAlert, null);

            Assert.Empty(probe.Log);
        }

        [Fact]
        public void DelayedMessageIsDeliveredOnlyOnceItsTimeHasCome()
        {
            Probe probe = RegisteredProbe(true);

            MessageDispatcher.Instance.DispatchMsg(0.5f, 0, probe.Id, MessageTypes.ArrivedAtTarget, null);
            // The 0.5 delay has not passed yet, so this call must leave the message queued.
            MessageDispatcher.Instance.DispatchDelayedMessages();
            Assert.Empty(probe.Log);

            // Sleeping 600 ms carries the clock past the 0.5 delay, so the next dispatch delivers
            // the message.
            Thread.Sleep(600);
            MessageDispatcher.Instance.DispatchDelayedMessages();
            Assert.Equal(new[] { "Current got ArrivedAtTarget " }, probe.Log);
        }
    }
}
