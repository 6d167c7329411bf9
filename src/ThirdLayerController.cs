/*
 * Shows one page of the third layer at a time behind a shared black mask. Open hides both pages
 * and the mask, then shows the mask and the requested page and stores it in NowState. Close hides
 * just the stored page along with the mask, then resets NowState to Null.
 */
using UnityEngine;
/*-----------------------------------------------------------------------------
 * 30层UI控制脚本
 * check:相关类
 *  class UIVideoReward:UIPage
 * -----------------------2013/12/16--------------------------------------------*/
/// <summary>
/// Controls the 30 layer and follows the same rules as SecondLayerController: one window at a time,
/// with a shared mask.
/// </summary>
public class ThirdLayerController : MonoBehaviour {
    public UIStaff StaffPage;
    public UIVideoReward VideoRewardPage;
    public UISprite BlackMask;
    public ThirdLayerState NowState;

    private void Awake() {
        NowState = ThirdLayerState.Null;
    }
    public void Open(ThirdLayerState s) {
        InternalCloseAllWindow();
        BlackMask.gameObject.active = true;
        switch (s) {
            case ThirdLayerState.Staff:
                StaffPage.Show();
                break;
            case ThirdLayerState.VideoReward:
                VideoRewardPage.Show();
                break;
            default:
                break;
        }
        NowState = s;
    }

    private void InternalCloseAllWindow() {
        BlackMask.gameObject.active = false;
        StaffPage.Hide();
        VideoRewardPage.Hide();
    }

    public void Close() {
        switch (NowState) {
            // Unlike SecondLayerController, Close with Null leaves the mask as it is, so a mask
            // shown by Open with Null stays up.
            case ThirdLayerState.Null:
                break;
            case ThirdLayerState.Staff:
                StaffPage.Hide();
                BlackMask.gameObject.active = false;
                break;
            case ThirdLayerState.VideoReward:
                VideoRewardPage.Hide();
                BlackMask.gameObject.active = false;
                break;
            default:
                break;
        }
        NowState = ThirdLayerState.Null;
    }
}
