/// <summary>
/// Enumerates dialogue node kinds, and Start is zero, so default(DialogueNodeType) is Start.
/// </summary>
public enum DialogueNodeType {
    Start,

    Text,

    Branch,
    BranchCondition,
    BranchOption,

    PlayerInput,

    Callback,
    Modifier,

    End,
}
