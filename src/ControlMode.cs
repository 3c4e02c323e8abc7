/// <summary>
/// Two input modes, numbered from one, so no member is zero.
/// </summary>
public enum ControlMode
{
    simple = 1,
    touch = 2
}
