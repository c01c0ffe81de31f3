/*
 * Field-only item and artifact-bonus shapes that other messages nest. Building a MsgGiftItem
 * registers a player property event as a side effect.
 */
namespace Fish
{
  public class MsgCommonItem
  {
    public int itemId;
    public int itemCount;
    public int gain;

    public MsgCommonItem() { }
    public MsgCommonItem(int id, int count)
    {
      itemId = id;
      itemCount = count;
    }
  }

  public class MsgGiftItem
  {
    public int _id;
    public int _count;
    public int _evtId;
    public MsgGiftItem(int id, int count, int evtId = -1)
    {
      _id = id;
      _count = count;
      // Every construction registers an event with HandlerPlayerProperty.inst and keeps the id it
      // returns.
      _evtId = HandlerPlayerProperty.inst.RegisterPropertyEvent(40, count, id);
    }
  }

  public class MsgArtifactAddition
  {
    public int itemId;
    public int ratio;

    public MsgArtifactAddition() { }
  }
}
