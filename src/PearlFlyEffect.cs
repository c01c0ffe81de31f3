/*
 * Animates one pearl flying from ptFrom to ptTo in its parent's local space: after a two-second
 * pause it moves with a quadratic ease-in while shrinking to half scale, calls actionFinish, then
 * removes itself. ptFrom, ptTo and actionFinish must be set before Start runs.
 */
using Fish;
using UnityEngine;

public class PearlFlyEffect : MonoBehaviour
{
    [HideInInspector] public Vector2 ptFrom;
    [HideInInspector] public Vector2 ptTo;
    [HideInInspector] public int seatId;
    public System.Action actionFinish;
    [HideInInspector] public int showNum;
    public GameObject showAddNumText;

    private void Start()
    {
        gameObject.transform.localPosition = ptFrom;
        // Flight time grows with the log of distance, so far targets take only a little longer:
        // 999 units gives log10(1000)/3.5, about 0.86 seconds, and zero distance gives 0.
        float t = Mathf.Log10(Vector2.Distance(ptFrom, ptTo) + 1f) / 3.5f;
        gameObject.RunAction(GAction.Sequence(GAction.DelayTime(2f),
        GAction.Spawn(
            GAction.MoveTo(t, ptTo).Ease(EaseType.QuadIn),
            GAction.ScaleTo(t, 0.5f, 0.5f)
        ),
        GAction.CallFunc(() =>
        {
            // Called without a null check, so actionFinish must be assigned.
            actionFinish.Invoke();
        }),
         GAction.RemoveSelf())
        );
    }

    void DropCrystal(Vector2 fromPos, Vector2 desPos)
    {
        // Bounce point: x up to 100 to either side and y up to 100 above the start, then a second
        // point a smaller step further the same way; both go through Utils.Clamp with the given
        // corner bounds.
        float xx = UnityEngine.Random.Range(-1f, 1f);
        float yy = UnityEngine.Random.Range(0f, 1f);
        Vector2 midPos = new Vector2(fromPos.x + xx * 100f, fromPos.y + (yy) * 100f);
        Vector2 pos1 = new Vector2(midPos.x + xx * 40f, midPos.y + (yy) * 20f);
        Utils.Clamp(ref midPos, new Vector2(150f, 150f), new Vector2(Position.uiWidth - 150f, Position.uiHeight - 100));
        Utils.Clamp(ref pos1, new Vector2(150f, 150f), new Vector2(Position.uiWidth - 150f, Position.uiHeight - 100));
        // After half a second it shows and pops through scales 0.6, 1.2 and 1 while hopping to the
        // two points, waits 2.5 seconds, then shrinks to half while moving to desPos and removes
        // itself.
        gameObject.RunAction(GAction.Sequence(GAction.DelayTime(0.5f), GAction.Show(), GAction.CallFunc(() =>
        {

        }), GAction.Spawn(GAction.Sequence(GAction.ScaleTo(0.1f, 0.6f, 0.6f),
                            GAction.ScaleTo(0.12f, 1.2f, 1.2f),
                            GAction.ScaleTo(0.1f, 1f, 1f)),
                            GAction.Sequence(GAction.MoveTo(0.25f, midPos), GAction.MoveTo(0.1f, pos1), GAction.DelayTime(2.5f),
                            GAction.Spawn(
                            GAction.ScaleTo(0.3f, 0.5f, 0.5f),
                            GAction.Sequence(GAction.MoveTo(0.3f, desPos), GAction.RemoveSelf()))))));
    }
}
