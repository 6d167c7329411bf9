using UnityEngine;

// Mud on the screen: drifting splashes it on a little at each step, and it dries off by itself.
// The mud sprite's alpha shows how thick it is.
public class MudManager : MonoBehaviour
{
    public UISprite mudSprite;
    public float splash = 0.01f;
    public float drySpeed = 0.2f;

    private float mud;

    public void IncreaseMud()
    {
        SetInstantMud(mud + splash);
    }

    public void SetInstantMud(float mud)
    {
        this.mud = Mathf.Clamp01(mud);
        mudSprite.alpha = this.mud;
    }

    void Update()
    {
        SetInstantMud(mud - drySpeed * Time.deltaTime);
    }
}
