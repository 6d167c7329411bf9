using UnityEngine;

// A money counter on a label: AddMoney adds to the amount it holds, shown at once or counted up (or down)
// on the label over countTime seconds.
public class CoinAdder : MonoBehaviour
{
    public float countTime = 0.5f;

    private int money;
    private float shown;
    private float step;

    public void AddMoney(int money, bool animate)
    {
        this.money += money;
        if (!animate)
        {
            shown = this.money;
        }
        step = (this.money - shown) / countTime;
        Show();
    }

    void Update()
    {
        if (shown != money)
        {
            shown += step * Time.deltaTime;
            shown = step > 0 ? Mathf.Min(shown, money) : Mathf.Max(shown, money);
            Show();
        }
    }

    private void Show()
    {
        GetComponent<UILabel>().text = "" + (int)shown;
    }
}
