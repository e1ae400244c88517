/*
 * Fills one entry in an igloo level list: SetNode picks the sprite for the given level and, if
 * that level needs a stage to unlock, shows a localized unlock label with the stage name.
 */
using UnityEngine;
using UnityEngine.UI;

public class IglooNode : MonoBehaviour
{
    public Image imageIgloo;
    public Sprite[] sprIgloo;
    public Sprite[] sprIglooAlready;
    public Text textUnlock;
    public Text textUnlockStage;

    public void SetNode(int level)
    {
        int curIgloo = DataManager.instance.userData.igluLevel.GetValue();

        // Levels up to the player's current igloo level use sprIgloo and higher levels use
        // sprIglooAlready. Both arrays are indexed by level, so each must hold an entry for it.
        if(curIgloo >= level)
        {
            this.imageIgloo.sprite = this.sprIgloo[level];
            this.imageIgloo.SetNativeSize();
        }
        else
        {
            this.imageIgloo.sprite = this.sprIglooAlready[level];
            this.imageIgloo.SetNativeSize();
        }

        // A stage requirement of zero means no unlock text, and both labels are then cleared.
        if (Iglu.needStageforUpgrade[level] != 0)
        {
            // 언어별 폰트 적용
            this.textUnlock.font = TextLocalization.GetFont();
            this.textUnlockStage.font = TextLocalization.GetFont();

            switch (TextLocalization.GetCurLanguage())
            {
                case TextLocalization.LANGUAGE_CODE.JP:
                    // Japanese gets a smaller font size; the stage name itself is wrapped in a
                    // larger rich-text size tag.
                    this.textUnlock.fontSize = 25;
                    this.textUnlockStage.fontSize = 25;
                    break;
                default:
                    this.textUnlock.fontSize = 40;

                    this.textUnlockStage.fontSize = 40;
                    break;
            }

            this.textUnlock.text = TextLocalization.GetLocalText("UI_UNLOCK");
            this.textUnlockStage.text = "<size=60>" + GameManager.instance.MakeStageName(Iglu.needStageforUpgrade[level]) + "</size> " + TextLocalization.GetLocalText("UI_STAGE");
        }
        else
        {
            this.textUnlock.text = string.Empty;
            this.textUnlockStage.text = string.Empty;
        }
    }
}
