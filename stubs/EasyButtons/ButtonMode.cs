// Stand-in for EasyButtons' ButtonMode (the rest of EasyButtons is an editor extension).
namespace EasyButtons
{
    public enum ButtonMode
    {
        AlwaysEnabled,
        DisabledInPlayMode,
        EnabledInPlayMode
    }
}
