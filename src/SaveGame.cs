/*
 * XML-serializable save data: overall statistics, a 12-slot per-level Statistics array, the
 * highest level reached, and the level where spit was unlocked.
 */
namespace Selvavan.Microbes
{
  using System.Xml.Serialization;

  [XmlInclude(typeof(Statistics))]
  public class SaveGame
  {
    public SaveGame()
    {
      LevelStatistics = new Statistics[12];
    }

    public Statistics TotalStatistics { get; set; }
    public Statistics[] LevelStatistics { get; set; }
    public int HighestLevelReached { get; set; }
    public int LevelSpitUnlocked { get; set; }
  }
}
