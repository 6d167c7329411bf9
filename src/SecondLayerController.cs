/*-----------------------------------------------------------------------------
 *  2020层UI控制脚本,需要透明背景加#3卷之类的窗口
 *  check:相关类
 *      class UINotEnough:NotEnoughBGObj,INotEnoughBulletin,INotEnoughGotoGemShop
 *      class UISale:INotEnoughGotoGemShop
 *      class UIUnlockConfirm:INotEnoughBulletin 
 *      
 *------------------------------2013/12/10------------------------------------*/

using UnityEngine;

public class SecondLayerController : MonoBehaviour {
    public UISetting SettingPage;
    public UIDaily DailyPage;
    public UINotEnough NotEnoughPage;
    public UISale SalePage;
    public UIUnlockConfirm UnlockPage;
    public UISprite BlackMask;

    /// <summary>
    /// The window last opened through Open; Close reads it to decide which page to hide.
    /// </summary>
    public SecondLayerState NowState;

    private void Awake() {
        // Starting at Null means a Close before any Open only hides the mask.
        NowState = SecondLayerState.Null;
    }

    /// <summary>
    /// Every page and the mask are hidden first, so switching from one window to another never
    /// leaves two visible. The mask is then shown for any state, so opening Null or an unlisted
    /// state shows the mask with no page.
    /// </summary>
    public void Open(SecondLayerState s) {
        InternalCloseAllWindow();
        BlackMask.gameObject.active = true;
        switch (s) {
            case SecondLayerState.Setting:
                SettingPage.Show();
                break;
            case SecondLayerState.Daily:
                DailyPage.Show();
                break;
            case SecondLayerState.NotEnough:
                NotEnoughPage.Show();
                break;
            case SecondLayerState.Sale:
                SalePage.Show();
                break;
            case SecondLayerState.UnlockConfirm:
                UnlockPage.Show();
                break;
            default:
                break;
        }
        NowState = s;
    }

    /// <summary>
    /// Hides all five pages and the mask whatever NowState says; Open turns the mask back on after
    /// this.
    /// </summary>
    private void InternalCloseAllWindow() {
        BlackMask.gameObject.active = false;
        SettingPage.Hide();
        DailyPage.Hide();
        NotEnoughPage.Hide();
        SalePage.Hide();
        UnlockPage.Hide();
    }

    public void Close() {
        // Only the window recorded in NowState gets hidden; Close with Null only hides the mask.
        switch (NowState) {
            case SecondLayerState.Null:
                BlackMask.gameObject.active = false;
                break;
            case SecondLayerState.Setting:
                SettingPage.Hide();
                BlackMask.gameObject.active = false;
                break;
            case SecondLayerState.Daily:
                DailyPage.Hide();
                BlackMask.gameObject.active = false;
                break;
            case SecondLayerState.NotEnough:
                NotEnoughPage.Hide();
                BlackMask.gameObject.active = false;
                break;
            case SecondLayerState.Sale:
                SalePage.Hide();
                BlackMask.gameObject.active = false;
                break;
            case SecondLayerState.UnlockConfirm:
                UnlockPage.Hide();
                BlackMask.gameObject.active = false;
                break;
            default:
                break;
        }
        // Reset even when nothing was open, so a second Close only hides the mask.
        NowState = SecondLayerState.Null;
    }
}
