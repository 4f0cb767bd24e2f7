/// <summary>
/// Lists character identifiers, with None as the default zero value.
/// </summary>
public enum CharacterEnum {
	None,

	test_character,
}
