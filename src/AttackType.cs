/// <summary>
/// Enumerates five attack kinds; None is zero, so an unset value means no attack.
/// </summary>
public enum AttackType {
    None,
    Change,
    GoBack,
    Stop,
    Hidden
}
