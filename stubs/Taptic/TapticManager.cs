// Stand-in for the Taptic haptics plugin: a device without a motor, so nothing happens.
public enum ImpactFeedback
{
    Light,
    Medium,
    Heavy
}

public enum TapticNotification
{
    Warning
}

public static class TapticManager
{
    public static void Impact(ImpactFeedback feedback)
    {
    }

    public static void Notification(TapticNotification notification)
    {
    }
}
