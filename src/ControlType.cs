// Values of GamePreferences.ControlType: 0 steers with the on-screen buttons, 1 by tilting.
public static class ControlType
{
    public const int Gear1 = 0;
}
