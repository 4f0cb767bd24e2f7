/// <summary>
/// Enumerates dialogue callback kinds, where None is zero, the default value.
/// </summary>
public enum DialogueCallback {
    None,

    Debug,

    Wait,
    RevealPreference,
}
