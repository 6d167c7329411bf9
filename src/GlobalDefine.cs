using UnityEngine;

// Device checks from the phone model. A model not listed here is an ordinary good phone.
public static class GlobalDefine
{
    public enum SetType
    {
        CAR_NITROL_EFFECT
    }

    // Galaxy Y models all start with this.
    private const string GalaxyYModel = "GT-S536";

    // The low-end phones that the loading scene also names.
    private static readonly string[] SmallPhoneModels = { "U8800+", "MT25i", "Z1i", "XT702" };

    public static bool IsGalaxyY()
    {
        return Platform.GetPhoneModel().StartsWith(GalaxyYModel);
    }

    public static bool IsSmallPhone()
    {
        return IsGalaxyY() || System.Array.IndexOf(SmallPhoneModels, Platform.GetPhoneModel()) >= 0;
    }

    public static bool IsGoodPhone()
    {
        return !IsSmallPhone();
    }

    // The nitro trails and tail lights are only drawn on good phones.
    public static bool GetEnableEffectType(SetType type)
    {
        return IsGoodPhone();
    }
}
