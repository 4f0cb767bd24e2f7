/// <summary>
/// A contract for types that refresh their UI whenever UpdateUI is called.
/// </summary>
public interface IUpdatableUI {
	void UpdateUI();
}
