/// <summary>
/// The three power-ups, in the order of DangerTipController's lists.
/// </summary>
public enum BigMoveTipType {
    Hammer,
    Cloud,
    Picker
}
