/*
 * This is the abstract base for states of an entity of type T; MechLeftShoot derives from it for
 * Enemy.
 */
namespace Selvavan
{
	public abstract class State<T>
	{
		public abstract string Name { get; }

		public abstract void Enter(T entity);
		public abstract void Execute(T entity);
		public abstract void Exit(T entity);
		public abstract bool OnMessage(T entity, Telegram msg);
	}
}
