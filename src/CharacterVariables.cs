/// <summary>
/// None is value zero, so an unset variable field selects nothing.
/// </summary>
public enum CharacterVariables {
	None,

	// Basic Information //
	eid,					// Unique ID
	display_name,			// Local Display Name

	// Gameplay Variables //
	irritation,				// Levels of irritation relating to a specific character
}
