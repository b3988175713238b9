/// <summary>
/// Three modes with implicit values 0, 1 and 2, in declaration order.
/// </summary>
public enum AuthModeOption
{
    Auth,
    AuthOnce,
    AuthOnceWss
}
