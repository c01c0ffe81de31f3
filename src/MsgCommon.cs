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

  public class MsgArtifactAddition
  {
    public int itemId;
    public int ratio;

    public MsgArtifactAddition() { }
  }
}
