/*
 * Global state for the player with no behaviour: Enter, Execute and Exit do nothing, and OnMessage
 * reports every message as unhandled. Like the enemy states, it is a lazily created singleton
 * whose constructor throws if called a second time.
 */
namespace Selvavan.Microbes
{
  using System;

  public class MicrobeGlobalState : State<Gork>
  {
    #region Singleton

    private static MicrobeGlobalState _instance;

    private MicrobeGlobalState()
    {
      if (_instance != null)
        throw new Exception("Singleton already created.");

      _instance = this;
    }

    #endregion

    public static MicrobeGlobalState Instance
    {
      get
      {
        if (_instance == null)
          new MicrobeGlobalState();
        return _instance;
      }
    }

    public override string Name
    {
      get { return "Gork Global State"; }
    }

    public override void Enter(Gork gork)
    {
    }

    public override void Execute(Gork gork)
    {
    }

    public override void Exit(Gork gork)
    {
    }

    public override bool OnMessage(Gork gork, Telegram msg)
    {
      return false;
    }
  }
}
