/*
 * Drives the bankrupt gift button: a click during play opens the bankrupt pearl gift popup and
 * marks it opened, while a one-second repeat counts down msgPearlBankruptGift.countdown and writes
 * each new value back to it.
 */
using Fish;
using UnityEngine.UI;
using UnityEngine;

public class PearlBankruptBtn : MonoBehaviour
{
    public Text timeText;
    private int remainTime;

    public void OnBtnPearlGift()
    {
        if (Game.playing)
        {
            Popup.Show("ui_activity_pearlgift", "activity_pearlgift_bankrupt");
            PearlGiftData.inst.isOpenBankruptGift = true;
        }
    }

    private void OnEnable()
    {
        InvokeRepeating("RefrushTime", 0f, 1f);
    }

    private void OnDisable()
    {
        CancelInvoke("RefrushTime");
    }

    void RefrushTime()
    {
        remainTime = PearlGiftData.inst.msgPearlBankruptGift.countdown;
        // At zero, an opened popup only pins the countdown to 0; otherwise
        // ZHENZHU_BANKRUPT_FINISH_GIFT is raised and the button hides, which stops the repeat
        // through OnDisable.
        if (remainTime <= 0)
        {
            if (PearlGiftData.inst.isOpenBankruptGift)
            {
                PearlGiftData.inst.msgPearlBankruptGift.countdown = 0;
            }
            else
            {
                EventCenter.Trigger("ZHENZHU_BANKRUPT_FINISH_GIFT");
                gameObject.SetActive(false);
            }
        }
        else
        {           
            remainTime -= 1;
            // Hours are not wrapped, so 90000 seconds left after the decrement shows 25:00:00.
            timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                remainTime / 3600, remainTime / 60 % 60, remainTime % 60);
            PearlGiftData.inst.msgPearlBankruptGift.countdown = remainTime;
        }
    }
}
