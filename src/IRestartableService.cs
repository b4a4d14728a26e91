/*
 * A startable service that adds a Restart method returning a bool.
 */
namespace Selvavan.Microbes       
{
    public interface IRestartableService : IStartableService 
    {
        bool Restart();
    }
}
