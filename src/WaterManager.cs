using UnityEngine;

// Water splashed on the screen: StartShowWater shows the water sprite, which fades out over
// showTime seconds.
public class WaterManager : MonoBehaviour
{
    public UISprite waterSprite;
    public float showTime = 2f;

    public void StartShowWater()
    {
        NGUITools.SetActive(waterSprite.gameObject, true);
        waterSprite.alpha = 1;
    }

    void Update()
    {
        if (waterSprite.gameObject.active)
        {
            waterSprite.alpha -= Time.deltaTime / showTime;
            if (waterSprite.alpha <= 0)
            {
                NGUITools.SetActive(waterSprite.gameObject, false);
            }
        }
    }
}
